/*
 * A fixed-size dialog for renaming one layer. The text box opens with the current title. OK writes
 * the edited text into the layer at position id in C.mapDataList, setting both its title label and
 * layerName, then passes it to formL.changeTitle and closes. The cancel button closes without
 * changing anything.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace mapEditor
{
    class InputBox : Form
    {
        TextBox textBox;
        Label label;
        Button buttonOK, buttonC;
        /// <summary>
        /// Position of the layer in C.mapDataList. It is read only when OK is clicked, so it must
        /// still point at the same layer at that moment.
        /// </summary>
        int id;

        public InputBox(string sTitle,int sId)
        {
            id = sId;
            textBox = new TextBox();
            label = new Label();
            buttonOK = new Button();
            buttonC = new Button();

            buttonOK.Text = "OK";
            buttonC.Text = "キャンセル";
            textBox.Text = sTitle;
            buttonOK.Location = new Point(10,42);
            buttonC.Location = new Point(150,42);
            buttonOK.Size = new Size(130,40);
            buttonC.Size = new Size(130,40);
            buttonOK.Click += new EventHandler(onClick_buttonOK);
            buttonC.Click += new EventHandler(onClick_buttonC);

            textBox.Bounds = new Rectangle(120, 17, 125, 65);
            label.Text = "レイヤータイトル　：";
            label.Location = new Point(20, 20);


            this.Controls.Add(textBox);
            this.Controls.Add(label);
            this.Controls.Add(buttonOK);
            this.Controls.Add(buttonC);
            this.Text = "レイヤータイトルの変更";
            this.Size = new Size(303, 120);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // ControlBox starts true on a new Form, so negating it hides the title-bar buttons,
            // including the close box.
            this.ControlBox= !ControlBox;

        }
        private void closeForm()
        {
            Close();
        }
        private void onClick_buttonOK(object sender, EventArgs e)
        {
            C.mapDataList[id].laLayerTitle.Text = textBox.Text;
            C.mapDataList[id].layerName = textBox.Text;
            mapEditor.formL.changeTitle(textBox.Text);
            this.Close();
        }
        private void onClick_buttonC(object sender, EventArgs e)
        {
            this.Close();
        }


    }
}
