/*
 * A panel that scrolls and zooms, turns mouse positions into tile cells and draws frames that line
 * up with the tiles. Derived panels specialise it through its virtual handlers and InitImg. Scroll
 * offsets slideX and slideY are kept in unscaled content pixels, and the conversions in this class
 * multiply or divide by mag. A resize or zoom change runs setScrollMax and then InitImg before
 * vScreen is rebuilt. A scroll event copies the bar values into the offsets, then calls InitImg
 * and Repaint. A press records the pressed tile in stPos and enPos, moves update cursor and enPos,
 * and getCursorRect turns that pair into the rectangle drawCursor outlines.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace mapEditor
{
    public class BasicPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Client size cached by OnSizeChanged and floored at 8 pixels there; used for scroll
        /// limits and bitmap sizes.
        /// </summary>
        public int winWidth;
        public int winHeight;

        /// <summary>
        /// Zoom factor, where 2.0 doubles content pixels on screen; change it through
        /// ChangeMagnification so scroll limits and images follow.
        /// </summary>
        public float mag = 1.0f;

        /// <summary>
        /// Bitmap covering the visible area in content pixels, recreated at the window size divided
        /// by mag.
        /// </summary>
        public Bitmap vScreen;
        public Bitmap vScreen2;
        /// <summary>
        /// Scroll offset in unscaled content pixels, copied from the scroll bar values.
        /// </summary>
        public int slideX = 0;
        public int slideY = 0;
        public event EventHandler ChangeCurSor;
        public int slideMaxY;
        public int slideMaxX;

        public HScrollBar hScrollBar;
        public VScrollBar vScrollBar;
        /// <summary>
        /// Button held since a press inside the grid; a press outside is recorded as Right, so
        /// handlers that act only on Left ignore that drag.
        /// </summary>
        public MouseButtons isMouseDown;
        /// <summary>
        /// Tile coordinates where the current drag started and where it now ends; either corner may
        /// be the larger one.
        /// </summary>
        public Point stPos;
        public Point enPos;
        public Point rangeStPos;
        public Point rangeEnPos;
        public Point cursor;
        public bool mouseOver = false;
        public bool rangeMode = false;

        public Rectangle? rangeRect = null;

        /// <summary>
        /// Keeps the colour channels and halves alpha, for drawing at half transparency.
        /// </summary>
        public ImageAttributes ia;

        public BasicPanel()
        {
            InitializeComponent(40, 40);
        }

        public BasicPanel(int w, int h)
        {
            InitializeComponent(w, h);
        }

        private void InitializeComponent(int w, int h)
        {
            this.SuspendLayout();

            hScrollBar = new HScrollBar() { Dock = DockStyle.Bottom };
            vScrollBar = new VScrollBar() { Dock = DockStyle.Right };
            this.Controls.Add(hScrollBar);
            this.Controls.Add(vScrollBar);

            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.AllowDrop = true;
            this.ClientSize = new Size(w, h);
            this.Name = "BasicForm";
            this.MouseClick += new MouseEventHandler(winClick);
            this.MouseDown += new MouseEventHandler(winMouseDown);
            this.MouseEnter += new EventHandler(winMouseEnter);
            this.MouseLeave += new EventHandler(winMouseLeave);
            this.MouseMove += new MouseEventHandler(winMouseMove);
            this.MouseUp += new MouseEventHandler(winMouseUp);
            this.ChangeCurSor += new EventHandler(ChangeCursor_Eh);

            this.ResumeLayout(false);

            vScreen = new Bitmap(w, h);
            vScreen2 = new Bitmap(w, h);

            ia = new ImageAttributes();
            ColorMatrix cm = new ColorMatrix();
            cm.Matrix00 = 1.0f;
            cm.Matrix11 = 1.0f;
            cm.Matrix22 = 1.0f;
            cm.Matrix33 = 0.5f; //アルファ値の指定
            cm.Matrix44 = 1.0f;
            ia.SetColorMatrix(cm);

            this.hScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
            this.vScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            winWidth = ClientSize.Width;
            winHeight = ClientSize.Height;
            vScrollBar.Left = ClientSize.Width;
            hScrollBar.Top = ClientSize.Height;
            // The 8-pixel floor keeps the bitmaps below and the LargeChange values in setScrollMax
            // (size shifted right by 3) above zero.
            winWidth = Math.Max(winWidth, 8);
            winHeight = Math.Max(winHeight, 8);
            vScrollBar.Left = Math.Max(vScrollBar.Left, 8);
            hScrollBar.Top = Math.Max(hScrollBar.Top, 8);

            // Re-applies the current zoom so scroll limits, the derived image and vScreen match
            // the new size; vScreen2 is then rebuilt at the full window size.
            ChangeMagnification(mag);
            vScreen2 = new Bitmap(winWidth, winHeight);
            this.Repaint();
        }

        public virtual void InitImg() { }

        public void ChangeMagnification(float sMag)
        {
            mag = sMag;
            this.setScrollMax();
            this.InitImg();
            // Sized in content pixels: a 400 by 300 window at mag 2 gives 200 by 150, with the int
            // cast truncating.
            vScreen = new Bitmap((int)(winWidth / mag), (int)(winHeight / mag));
        }

        public void Repaint()
        {
            this.Invalidate();
        }
        protected virtual void winClick(object sender, MouseEventArgs e) 
        { }
        protected virtual void winMouseDown(object sender, MouseEventArgs e) 
        {
            mouseDown(sender, e, 0,0, C.col, C.row);
        }
        
        public void mouseDown(object sender, MouseEventArgs e, int x1, int y1, int x2, int y2)
        {
            // Presses are ignored until MouseEnter has set mouseOver.
            if (!mouseOver) return;

            this.isMouseDown = e.Button;
            Point mouseOnCanvasPoint = new Point(e.X, e.Y);
            Console.WriteLine(mouseOnCanvasPoint);
            Point clickedPos = C.getTileCoordinate(mouseOnCanvasPoint, slideX, slideY, mag);
            // With x1 and y1 of 0 the tile must lie in columns 0 to x2-1 and rows 0 to y2-1;
            // otherwise the press counts as Right and the selection corners stay put.
            if (!this.isContainsRect(clickedPos, x1, y1, x2 - x1, y2 - y1))
            {
                isMouseDown = MouseButtons.Right;
                return;
            }
            stPos = clickedPos;
            enPos = clickedPos;
            Repaint();
        }

        protected virtual void winMouseUp(object sender, MouseEventArgs e) 
        { }

        protected virtual void winMouseMove(object sender, MouseEventArgs e) 
        {
            PanelM sPane = sender as PanelM;
            Point tPos = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);
            // Clears the right status text when the pointer is off the C.col by C.row grid and no
            // button is held.
            if (!isContainsRect(tPos, 0, 0, C.col, C.row) && isMouseDown == MouseButtons.None) form1.SetStatusBarRightText("");

            // The status event and repaint fire only when the tile under the pointer changes, the
            // pointer is over the panel and the sender is a PanelM.
            if (cursor != tPos && mouseOver && sPane != null)
            {
                cursor = tPos;
                enPos = tPos;
                ChangeCurSor(this, EventArgs.Empty);
                Repaint();
            }
            cursor = tPos;
            enPos = tPos;
        }

        protected virtual void winMouseEnter(object sender, EventArgs e) 
        {
            this.mouseOver = true;
            Repaint();
        }

        protected virtual void winMouseLeave(object sender, EventArgs e) 
        {
            form1.SetStatusBarRightText("");
            this.mouseOver = false;
            Repaint();
        }

        /// <summary>
        /// Takes corners, not a size: Rectangle.Contains excludes the right and bottom edges, so
        /// (0,0,10,8) holds (9,7) but not (10,7).
        /// </summary>
        public bool isContainsRect(Point pos, int x1, int y1, int x2, int y2)
        {
            Rectangle rect = new Rectangle(new Point(x1, y1), new Size((x2 - x1), (y2 - y1)));
            return rect.Contains(pos);
        }

        /// <summary>
        /// Turns a drag in any direction into a whole-tile rectangle clamped to 0..maxCol-1 and
        /// 0..maxRow-1. For example, st (5,2), en (3,4) with maxCol
        /// 4 and maxRow 8 gives (3,2,1,3).
        /// </summary>
        public Rectangle getCursorRect(Point st, Point en, int maxCol, int maxRow)
        {
            //キャンバスのマップチップ座標を算出
            int xmax = Math.Max(Math.Max(en.X, st.X), 0);
            int xmin = Math.Max(Math.Min(en.X, st.X), 0);
            int ymax = Math.Max(Math.Max(en.Y, st.Y), 0);
            int ymin = Math.Max(Math.Min(en.Y, st.Y), 0);
            xmin = Math.Min(xmin, maxCol - 1);
            ymin = Math.Min(ymin, maxRow - 1);
            xmax = Math.Min(xmax, maxCol - 1);
            ymax = Math.Min(ymax, maxRow - 1);

            // Both ends are inclusive, so a click without a drag gives a 1 by 1 rectangle.
            int col = xmax - xmin + 1;
            int row = ymax - ymin + 1;

            return new Rectangle(xmin, ymin, col, row);
        }

        public void drawCursor(Graphics g, Rectangle rec, int Pn)
        {
            int recPosX = rec.X;
            int recPosY = rec.Y;
            int recWidth = rec.Width;
            int recHeight = rec.Height;
            Pen[] pens = new Pen[]{ Pens.Cyan, Pens.Red, Pens.Yellow, Pens.Cyan };

            // Rect (2,1,3,2) with 32-pixel tiles, slideX 16, slideY 0 and mag 2 is drawn at
            // (96,64), 192 by 128 pixels. Pn picks the pen and must be 0 to 3.
            g.DrawRectangle(pens[Pn], (-this.slideX + recPosX * C.tileWidth) * this.mag,
                (-this.slideY + recPosY * C.tileHeight) * this.mag,
                recWidth * C.tileWidth * this.mag,
                recHeight * C.tileHeight * this.mag);
        }

        public void InitScrollBar(int sw, int sh)
        {
            slideMaxX = sw;
            slideMaxY = sh;
            // Both bars and offsets go back to the origin before the limits are recomputed for the
            // new extent.
            hScrollBar.Value = slideX = 0;
            vScrollBar.Value = slideY = 0;
            setScrollMax();
        }

        public void ChangeCursor_Eh(object sender, EventArgs e)
        {
            form1.SetStatusBarRightText(cursor);
        }

        protected void setScrollMax()
        {
            int margin = 50;

            // The limit is worked out in screen pixels with a 50-pixel margin, then converted
            // back: extent 1000, mag 2 and height 400 give (2000-400+50)/2 = 825.
            float mY = slideMaxY * mag - winHeight + margin;
            float mX = slideMaxX * mag - winWidth + margin;

            int maxScrollY = Math.Max((int)(mY / mag), 0);
            int maxScrollX = Math.Max((int)(mX / mag), 0);

            // 垂直スクロールバーの設定
            vScrollBar.Minimum = 0;                                // 数値範囲の最小値
            // Value is lowered before Maximum shrinks so it stays in range, and slideY follows the
            // clamped position.
            vScrollBar.Value = Math.Min(vScrollBar.Value, maxScrollY);
            slideY = vScrollBar.Value;
            vScrollBar.Maximum = maxScrollY;    // 数値範囲の最大値
            vScrollBar.LargeChange = winHeight >> 3;             // プレススケールをクリックした場合の移動量
            vScrollBar.SmallChange = 1;                            // 矢印をクリックした場合の移動量
            // A scroll bar thumb only reaches Maximum - LargeChange + 1, so adding LargeChange
            // lets it reach the limit; in the example LargeChange is 400>>3 = 50 and Maximum
            // becomes 875.
            vScrollBar.Maximum += vScrollBar.LargeChange;

            // 水平スクロールバーの設定
            hScrollBar.Minimum = 0;                                // 数値範囲の最小値
            hScrollBar.Value = Math.Min(hScrollBar.Value,maxScrollX); 
            slideX = hScrollBar.Value;
            hScrollBar.Maximum = maxScrollX;
            hScrollBar.LargeChange = winWidth >> 3;              // プレススケールをクリックした場合の移動量
            hScrollBar.SmallChange = 1;                            // 矢印をクリックした場合の移動量
            hScrollBar.Maximum += hScrollBar.LargeChange;
        }
        protected virtual void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            slideX = hScrollBar.Value;
            slideY = vScrollBar.Value;
            InitImg();
            Repaint();
        }
    }
}
