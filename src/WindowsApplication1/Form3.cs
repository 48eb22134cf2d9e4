/*
 * An empty form that only sets its title; it has no controls or behaviour of its own.
 */
using System.Windows.Forms;

namespace WindowsApplication1
{
    /// <summary>
    /// Form1 が作るだけで表示しないフォーム
    /// </summary>
    public class Form3 : Form
    {
        public Form3()
        {
            this.Text = "Form3";
        }
    }
}
