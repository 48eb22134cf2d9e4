/*
 * A fixed-size About dialog shows the product name and the version from
 * Application.ProductVersion. The OK button's DialogResult closes the dialog when it is shown with
 * ShowDialog, and AcceptButton lets Enter do the same. The labels are public so callers can change
 * their text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace 東方萃氾紀ステージエディタ
{
    /// <summary>
    /// バージョン情報
    /// </summary>
    public class AboutBox1 : Form
    {
        public Label labelProductName = new Label();
        public Label labelVersion = new Label();
        private Button okButton = new Button();

        public AboutBox1()
        {
            labelProductName.Text = "東方萃氾紀ステージエディタ";
            labelProductName.SetBounds(12, 12, 260, 20);
            labelVersion.Text = "バージョン " + Application.ProductVersion;
            labelVersion.SetBounds(12, 40, 260, 20);
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(197, 72, 75, 23);

            this.Controls.AddRange(new Control[] { labelProductName, labelVersion, okButton });
            this.AcceptButton = okButton;
            this.ClientSize = new Size(284, 107);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "バージョン情報";
        }
    }
}
