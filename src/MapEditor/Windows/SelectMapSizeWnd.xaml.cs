/*
 * Asks for a map width and height for the editor and checks that each is a whole number from 1 to
 * 64. The window closes with a true result only when both pass; otherwise a single message lists
 * the problems with both fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace MapEditor.Windows
{
    public partial class SelectMapSizeWnd : Window
    {
        public int MapWidth { get; set; }
        public int MapHeight { get; set; }

        /// <summary>
        /// Recomputed on every Create click, so a field corrected after an error is accepted.
        /// </summary>
        private bool widthReady, heightReady;
        public SelectMapSizeWnd()
        {
            InitializeComponent();

            widthReady = false;
            heightReady = false;
        }

        /// <summary>
        /// Both fields are always checked, so one message can report errors in both. MapWidth is
        /// stored as soon as the width passes, even if the height then fails. For example, width 10
        /// and height 70 sets MapWidth to 10, shows the height range message and leaves the window
        /// open.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            string ErrorMessage1 = string.Empty, 
                ErrorMessage2 = string.Empty;
            int result = 0;
            if (string.IsNullOrWhiteSpace(txtWidth.Text))
            {
                ErrorMessage1 += "Поле Ширини не повине бути пустим!";
                widthReady = false;
            }
            else if(int.TryParse(txtWidth.Text, out result))
            {
                if(result <= 64 && result >= 1)
                {
                    MapWidth = result;
                    result = 0;
                    widthReady = true;
                }                    
                else
                {
                    ErrorMessage1 += "В поле Ширини був введений не допустимий розмір!";
                    widthReady = false;
                }
                    
            }
            else
            {
                ErrorMessage1 += "В поле Ширини повинні вводитися лише цифри!";
                widthReady = false;
            }

            if (string.IsNullOrWhiteSpace(txtHeight.Text))
            {
                ErrorMessage2 += "Поле Висоти не повине бути пустим!";
                heightReady = false;
            }
            else if (int.TryParse(txtHeight.Text, out result))
            {
                if (result <= 64 && result >= 1)
                {
                    MapHeight = result;
                    result = 0;
                    heightReady = true;
                }
                else
                {
                    ErrorMessage2 += "В поле Висоти був введений не допустимий розмір!";
                    heightReady = false;
                }
            }
            else
            {
                ErrorMessage2 += "В поле Висоти повинні вводитися лише цифри!";
                heightReady = false;
            }

            if (heightReady && widthReady)
            {
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                // A field that passed leaves its message empty, so its part of the text is blank.
                MessageBox.Show(ErrorMessage1 + "\n" +ErrorMessage2, "Помилка вводу даних", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
