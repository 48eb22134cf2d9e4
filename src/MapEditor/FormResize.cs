/*
 * A two-field dialog built on FormN: it shows the two integers in defVal under captions st[1] and
 * st[2], puts st[0] on the confirm button, and uses st[3] as the window title, so st needs four
 * entries and defVal two. The third and fourth text boxes and labels are taken off the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C = mapEditor.C;

namespace mapEditor
{
    class FormResize:FormN
    {
        public FormResize(func2 sFn, string[] st, int[] defVal)
        {
            buttonN.Text = st[0];
            buttonC.Text = "キャンセル";
            buttonN.Location = new Point(10, 60);
            buttonC.Location = new Point(150, 60);
            buttonN.Size = new Size(130, 40);
            buttonC.Size = new Size(130, 40);

            textBox[0].Bounds = new Rectangle(102, 17, 25, 65);
            textBox[1].Bounds = new Rectangle(233, 17, 25, 65);
            textBox[0].Text = defVal[0] + "";
            textBox[1].Text = defVal[1] + "";

            label[0].Text = st[1];
            label[1].Text = st[2];
            label[0].Location = new Point(20, 20);
            label[1].Location = new Point(150, 20);

            this.Controls.Remove(textBox[2]);
            this.Controls.Remove(textBox[3]);
            this.Controls.Remove(label[2]);
            this.Controls.Remove(label[3]);

            this.Text = st[3];
            Size = new Size(303, 150);

            // Keeps the callback that checkAllTextBox receives when the confirm button is pressed.
            fn = sFn;
        }

        protected override void buttonN_Click(object sender, EventArgs e)
        {
            string[] st = {this.textBox[0].Text,
                        this.textBox[1].Text};
            // Validation and the call to fn are left to checkAllTextBox. The main window is
            // repainted afterwards whatever the outcome.
            checkAllTextBox(fn, st);
            mapEditor.form.repaint();

        }

    }
}
