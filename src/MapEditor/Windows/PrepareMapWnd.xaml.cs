/*
 * Collects the player's faction for a new game. Clicking a faction button selects that faction and
 * disables the other buttons; clicking it again clears the choice. Start is enabled only while a
 * faction is chosen. The caller reads the map size, faction count and mob spawn sliders after the
 * dialog closes with a true result.
 */
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using MapEditor.Entity;


namespace MapEditor.Windows
{
    /// <summary>
    /// Interaction logic for PrepareMapWnd.xaml
    /// </summary>
    public partial class PrepareMapWnd : Window
    {
        public Territory Faction { get; set; }
        /// <summary>
        /// One toggle shared by all five faction buttons. It stays consistent because, while it is
        /// true, only the selected button is enabled, so the next click always deselects.
        /// </summary>
        private bool isFactionSelected;

        /// <summary>
        /// Foreground of btnHumans as first created, used to restore the colour of whichever button
        /// is deselected.
        /// </summary>
        private Brush oldColor;

        public PrepareMapWnd()
        {
            InitializeComponent();
            isFactionSelected = false;
            oldColor = btnHumans.Foreground;
            // Neutral stands for no faction chosen, so Start begins disabled.
            Faction = Territory.Neutral;
            btnStart.IsEnabled = false;
        }    

        /// <summary>
        /// This can only be reached once a faction is set, because the button is disabled
        /// otherwise.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }


        /// <summary>
        /// Disables all five faction buttons, then re-enables the chosen one and colours it dark
        /// red. The order matters, because the chosen button is also in the disabled set.
        /// </summary>
        private void BlockAllButtons(System.Windows.Controls.Button notBlockButton)
        {
            btnHumans.IsEnabled = false;
            btnDemons.IsEnabled = false;
            btnDraco.IsEnabled = false;
            btnUndead.IsEnabled = false;
            btnMages.IsEnabled = false;

            notBlockButton.IsEnabled = true;
            notBlockButton.Foreground = Brushes.DarkRed;
        }

        /// <summary>
        /// Enables all five buttons again and gives the deselected button back the saved colour.
        /// </summary>
        private void UnblockAllButtons(System.Windows.Controls.Button UnblockButton)
        {
            btnHumans.IsEnabled = true;
            btnDemons.IsEnabled = true;
            btnDraco.IsEnabled = true;
            btnUndead.IsEnabled = true;
            btnMages.IsEnabled = true;

            UnblockButton.Foreground = oldColor;
        }

        /// <summary>
        /// Every faction handler follows the same steps: flip the toggle, then select its faction
        /// or reset to Neutral, then enable Start only for a non-Neutral faction.
        /// </summary>
        private void btnHumans_Click(object sender, RoutedEventArgs e)
        {
            isFactionSelected = !isFactionSelected;
            if (isFactionSelected)
            {
                BlockAllButtons(btnHumans);
                Faction = Territory.Humans;
            }
            else
            {
                UnblockAllButtons(btnHumans);
                Faction = Territory.Neutral;
            }
            if (Faction == Territory.Neutral)
                btnStart.IsEnabled = false;
            else
                btnStart.IsEnabled = true;
        }

        private void btnDemons_Click(object sender, RoutedEventArgs e)
        {
            isFactionSelected = !isFactionSelected;
            if (isFactionSelected)
            {
                BlockAllButtons(btnDemons);
                Faction = Territory.Demons;
            }
            else
            {
                UnblockAllButtons(btnDemons);
                Faction = Territory.Neutral;
            }
            if (Faction == Territory.Neutral)
                btnStart.IsEnabled = false;
            else
                btnStart.IsEnabled = true;
        }

        private void btnDraco_Click(object sender, RoutedEventArgs e)
        {
            isFactionSelected = !isFactionSelected;
            if (isFactionSelected)
            {
                BlockAllButtons(btnDraco);
                Faction = Territory.Dragons;
            }
            else
            {
                UnblockAllButtons(btnDraco);
                Faction = Territory.Neutral;
            }
            if (Faction == Territory.Neutral)
                btnStart.IsEnabled = false;
            else
                btnStart.IsEnabled = true;
        }

        private void btnUndead_Click(object sender, RoutedEventArgs e)
        {
            isFactionSelected = !isFactionSelected;
            if (isFactionSelected)
            {
                BlockAllButtons(btnUndead);
                Faction = Territory.Undead;
            }
            else
            {
                UnblockAllButtons(btnUndead);
                Faction = Territory.Neutral;
            }
            if (Faction == Territory.Neutral)
                btnStart.IsEnabled = false;
            else
                btnStart.IsEnabled = true;
        }

        private void btnMages_Click(object sender, RoutedEventArgs e)
        {
            isFactionSelected = !isFactionSelected;
            if (isFactionSelected)
            {
                BlockAllButtons(btnMages);
                Faction = Territory.Mages;
            }
            else
            {
                UnblockAllButtons(btnMages);
                Faction = Territory.Neutral;
            }
            if (Faction == Territory.Neutral)
                btnStart.IsEnabled = false;
            else
                btnStart.IsEnabled = true;
        }
    }
}
