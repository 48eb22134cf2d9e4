/*
 * Runs the start menu. It opens the map editor or a new game after that window's setup dialog,
 * hides itself while the opened window runs, and reappears once it closes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace MapEditor.Windows
{
    /// <summary>
    /// Interaction logic for MenuWnd.xaml
    /// </summary>
    public partial class MenuWnd : Window
    {
        public MenuWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the given window modally and returns only when it closes; the in-game menu uses
        /// this to start a replacement game.
        /// </summary>
        public void ShowWindow(Window window)
        {
            window.ShowDialog();
        }

        /// <summary>
        /// Loads the background image from Images\Backgrounds under the working directory. If that
        /// raises an IOException, the user is told and the menu closes before the brush's Stretch
        /// is set.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuGrid.Background = new ImageBrush(new BitmapImage(new global::System.Uri(Directory.GetCurrentDirectory() + "\\Images\\Backgrounds\\menubg.jpg")));
            }
            catch (IOException notFound)
            {
                System.Windows.MessageBox.Show("Каталог Images пошкоджений!\nНе вдалося знайти файл menubg.jpg" +
                    "\nБудь ласка, оновіть клієнт, або запустіть GameChecker.exe", "Відсутній файл у каталозі Images",
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                this.Close();
                return;
            }
            (MenuGrid.Background as ImageBrush).Stretch = System.Windows.Media.Stretch.Fill;
        }

        /// <summary>
        /// The editor opens only when the size dialog returns true, using the width and height that
        /// dialog checked.
        /// </summary>
        private void btnEditor_Click(object sender, RoutedEventArgs e)
        {
            SelectMapSizeWnd selectSizeWnd = new SelectMapSizeWnd();
            if (selectSizeWnd.ShowDialog() == true)
            {
                EditorWnd editorWnd = new EditorWnd(selectSizeWnd.MapWidth, selectSizeWnd.MapHeight);
                this.Hide();
                // The menu is shown again however the editor was closed, unless the application
                // is shutting down.
                editorWnd.ShowDialog();
                if (!Dispatcher.HasShutdownStarted) this.Show();

            }
        }

        private void btnNewGame_Click(object sender, RoutedEventArgs e)
        {
            PrepareMapWnd prepareMapWnd = new PrepareMapWnd();
            if (prepareMapWnd.ShowDialog() == true)
            {
                Territory playerFaction = prepareMapWnd.Faction;
                // The slider values are read after the setup dialog has closed and are truncated
                // to int. The single map size is used for both the width and the height.
                int mapSize = (int)prepareMapWnd.sliderMapSize.Value;
                int factionsCount = (int)prepareMapWnd.sliderFactionsCount.Value;
                int mobSpawnSpeed = (int)prepareMapWnd.sliderMobSpeed.Value;
                GameWnd gameWnd = new GameWnd(mapSize, mapSize , playerFaction , factionsCount , mobSpawnSpeed, this);
                this.Hide();
                gameWnd.ShowDialog();
                if (!Dispatcher.HasShutdownStarted) this.Show();
            }
                
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
