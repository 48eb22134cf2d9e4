/*
 * Builds a toolbar row of image controls with tooltips. PanelMenu places each IMenu item from left
 * to right with 10-pixel gaps and passes the same array to MyToolTip, which attaches each item's
 * ToolTipText. PanelMag offers zoom percentages in a drop-down and passes the chosen factor to
 * ChangeMagnification on the first control of its form. ButtonGrid toggles the grid on the PanelM
 * of its FormM. ButtonTool and MenuButton only store their image and tip text and are not
 * selectable.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace mapEditor
{
    public class PanelMenu : Panel
    {
        private int x;
        private int margin = 10;

        public PanelMenu(IMenu[] co)
        {
            // Each item starts after the previous one's width plus the margin: widths 32 and 90
            // put items at x 10 and 52, and the next would go at 152.
            x = margin;
            for (int i = 0; i < co.Length; i++)
            {
                Control c = co[i] as Control;
                if (c == null)
                {
                    // Items before the first one that is not a Control have already been added
                    // when this throws.
                    throw new ArgumentException();
                }
                c.Location = new Point(x, 0);
                Controls.Add(c);
                x += margin + c.Width;
            }
            new MyToolTip(co);

        }
    }




    public class PanelMag : Panel, IMenu
    {
        private string[] st;
        private string selectStr;
        private Image img;
        private string toolTipText;

        public Image Img
        {
            get { return img; }
            set
            {
                img = value;
            }
        }

        public event EventHandler SelectedIndexChanged;

        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        public PanelMag(Image sImg, string sTipText)
        {
            Panel draw = new Panel();
            draw.Bounds = new Rectangle(2, 10, 16, 16);
            draw.BackgroundImage = sImg;
            toolTipText = sTipText;

            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.Bounds = new Rectangle(22, 8, 64, 16);
            // Keeps the panel itself from taking focus.
            this.SetStyle(ControlStyles.Selectable, false);
            st = new string[] { "25%", "50%", "75%", "100%", "150%", "200%", "300%", "400%" };
            //リストに追加
            for (int i = 0; i < st.Length; i++)
            {
                box.Items.Add(st[i]);
            }

            //Boxの初期位置を「100%」に
            box.SelectedIndex = 3;
            // The 100% choice is made before the change handler is attached, so it fires nothing
            // and selectStr stays null until the user picks an entry.
            Size = new Size(90, 32);

            //リスト変更時に発生
            box.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged_box);

            this.Controls.Add(draw);

            this.Controls.Add(box);
            SelectedIndexChanged += new EventHandler(OnSelectChange_Mag);
        }
        void OnSelectedIndexChanged_box(System.Object sender, EventArgs e)
        {
            // Stores the chosen text, then raises SelectedIndexChanged, which the constructor
            // routes to OnSelectChange_Mag.
            selectStr = ((System.Windows.Forms.ComboBox)sender).Text;
            SelectedIndexChanged(this, e);
        }

        protected void OnSelectChange_Mag(System.Object sender, EventArgs e)
        {
            // Expects the form's first control to be a BasicPanel; the cast throws otherwise.
            BasicPanel b_panel = (BasicPanel)this.FindForm().Controls[0];

            // Drops the percent sign and divides by 100: "150%" gives 1.5.
            float newMag = (float.Parse(selectStr.Substring(0, selectStr.Length - 1))) / 100;
            b_panel.ChangeMagnification(newMag);

            b_panel.Repaint();
        }
    }

    public class ButtonGrid : RadioButton, IMenu
    {
        private Image img;
        private string toolTipText;

        public Image Img
        {
            get { return img; }
            set
            {
                img = value;
            }
        }
        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        public ButtonGrid(Image sImg, string sTipText)
        {
            // Starts checked; with AutoCheck off, Checked changes only in the click handler.
            Checked = true;
            Size = new Size(32, 32);
            Appearance = Appearance.Button;
            AutoCheck = false;
            Image = sImg;
            img = sImg;
            toolTipText = sTipText;
            Click += new EventHandler(OnClick_buttonGrid);
            this.SetStyle(ControlStyles.Selectable, false);
        }

        private void OnClick_buttonGrid(System.Object sender, EventArgs e)
        {
            // Needs the form to be a FormM whose first control is a PanelM; the grid is toggled,
            // then the button state flips and the form repaints.
            FormM f_m = (FormM)this.FindForm();
            PanelM p_M = (PanelM)f_m.Controls[0];
            p_M.ChangeGridVisible();
            this.Checked = !this.Checked;
            f_m.repaint();
        }
    }

    public class ButtonTool : RadioButton, IMenu
    {
        private Image img;
        private string toolTipText;

        public Image Img
        {
            get { return img; }
            set
            {
                img = value;
            }
        }
        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        public ButtonTool(Image sImg, string sTipText)
        {
            Size = new Size(32, 32);
            Appearance = Appearance.Button;
            // With AutoCheck off, a click does not change Checked by itself.
            AutoCheck = false;
            Image = sImg;
            img = sImg;
            toolTipText = sTipText;
            this.SetStyle(ControlStyles.Selectable, false);
        }
    }

    public class MenuButton : Button, IMenu
    {
        private string toolTipText;
        private Image img;

        public Image Img
        {
            get { return img; }
            set
            {
                img = value;
            }
        }
        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        public MenuButton(Image sImg, string sStr)
        {
            Size = new Size(32, 32);
            toolTipText = sStr;
            img = sImg;
            Image = sImg;
            this.SetStyle(ControlStyles.Selectable, false);
        }
    }

    public class MyToolTip : ToolTip
    {
        public MyToolTip(IMenu[] sCo)
        {
            // Tips show even when the form is not active.
            ShowAlways = true;
            for (int i = 0; i < sCo.Length; i++)
            {
                Control c = sCo[i] as Control;
                SetToolTip(c, sCo[i].ToolTipText);
            }
        }
    }
}
