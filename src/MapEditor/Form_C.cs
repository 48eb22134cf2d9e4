/*
 * Two panels built on BasicPanel that share C.mapDataList, C.layerCnt and C.layerNum. PanelL
 * stacks one Layer control per list entry, with the last entry on top. It handles selecting,
 * reordering, deleting and renaming layers and resizing the map or its chips. List position
 * follows each Layer's order value, and the current layer is the one painted Aqua. PanelS shows
 * the current layer's bitmap, cropped at the scroll offset and scaled by mag, and turns a left
 * drag over it into a tile range stored in C.idx and C.idxRec. Selecting a layer resets that range
 * and calls init_A on Form1.formS.panelS.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace mapEditor
{
    public class PanelL : BasicPanel
    {
        /// <summary>
        /// Each layer row is 52 pixels tall, and the scroll extent is this times the layer count.
        /// </summary>
        public readonly int PANEL_WIDTH = 256;
        public readonly int PANEL_HEIGHT = 52;

        public PanelL()
        {
            // Creates the first layer and paints it Aqua, the colour by which the current layer is
            // found later.
            AddLayer();

            C.mapDataList[0].BackColor = System.Drawing.Color.Aqua;

            Controls.Remove(hScrollBar);
        }

        public void AddLayer()
        {
            // The count goes up first: with two layers the new one gets count 3, title suffix 3
            // and order 2, the index it takes in the list.
            C.layerCnt++;
            string title = "レイヤー" + C.layerCnt;
            Layer mData = new Layer(PANEL_WIDTH, PANEL_HEIGHT, title, C.layerCnt - 1);
            C.mapDataList.Add(mData);
            
            for (int i = 0; i < C.layerCnt; i++)
            {
                // Rows are laid out from the bottom: with three layers and slideY 0, entries 0, 1
                // and 2 sit at y 104, 52 and 0.
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
            }
            
            // Handlers go only on the new control; a click on either the row or its title label
            // selects the layer.
            this.Controls.Add(C.mapDataList[C.mapDataList.Count - 1]);
            C.mapDataList[C.mapDataList.Count - 1].Click += new EventHandler(OnClick_layer);
            C.mapDataList[C.mapDataList.Count - 1].buTrash.Click += new EventHandler(OnClick_buTrash);
            C.mapDataList[C.mapDataList.Count - 1].buUp.Click += new EventHandler(OnClick_buUpDown);
            C.mapDataList[C.mapDataList.Count - 1].buDown.Click += new EventHandler(OnClick_buUpDown);
            C.mapDataList[C.mapDataList.Count - 1].laLayerTitle.DoubleClick += new EventHandler(onDoubleClick_laLayerTitle);
            C.mapDataList[C.mapDataList.Count - 1].laLayerTitle.Click += new EventHandler(OnClick_layer);

            // Resets the scroll position and sets the extent to one row per layer.
            this.InitScrollBar(7, PANEL_HEIGHT * C.layerCnt);
            
        }

        /// <summary>
        /// Scrolling here moves the layer controls rather than redrawing an image.
        /// </summary>
        protected override void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            slideX = hScrollBar.Value;
            slideY = vScrollBar.Value;

            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
            }
            this.Repaint();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.InitScrollBar(7, PANEL_HEIGHT * C.layerCnt);
            Repaint();
        }

        private void OnClick_layer(object sender, EventArgs e)
        {
            // The sender is either the row or its title label, so the id comes from order or from
            // the label.
            Layer layer = sender as Layer;
            MyLabel laTitle = sender as MyLabel;
            int lyId;
            if (layer == null)
            {
                lyId = laTitle.getId();
            }
            else
            {
                lyId = layer.order;
            }
            // Clicking the current layer does nothing, so its selection is kept.
            if (C.layerNum == lyId) return;

            C.layerNum = lyId;
            // A newly chosen layer starts with the first tile selected, no range rectangle and
            // pasting off; PanelS is then rebuilt for its bitmap and the map repainted.
            C.idx = 0;
            C.idxRec = new Rectangle(0, 0, 1, 1);
            Form1.formM.SetRangeRect(null);
            C.mapDataList[C.layerNum].SetPastable(false);
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].BackColor = SystemColors.Control;
            }

            C.mapDataList[C.layerNum].BackColor = Color.Aqua;
            Form1.formL.ChangeTitle(C.mapDataList[C.layerNum].layerName);
            Form1.formS.panelS.init_A();
            Form1.formM.repaint();
            Form1.formS.ChangeTitle(C.layerNum);
        }

        /// <summary>
        /// Moves the highlight and titles to sLayerNum without resetting the tile selection or
        /// rebuilding PanelS.
        /// </summary>
        public void SetlayerFocus(int sLayerNum)
        {
            C.layerNum = sLayerNum;
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].BackColor = SystemColors.Control;
            }
            C.mapDataList[sLayerNum].BackColor = Color.Aqua;
            Form1.formL.ChangeTitle(C.mapDataList[sLayerNum].layerName);
            Form1.formS.ChangeTitle(C.layerNum);
        }
     
        private void OnClick_buUpDown(object sender, EventArgs e)
        {
            MyButton myBu = sender as MyButton;
            int myId = myBu.getId();
            bool isUp = myBu.isUp;

            // The top entry (index layerCnt-1) cannot move up and entry 0 cannot move down.
            if (myId == C.layerCnt - 1 & isUp == true) return;
            if (myId == 0 && isUp == false) return;

            int sa = 0;
            if (isUp) sa = 1;
            else sa = -1;

            // Swaps the two order values, then layerSort puts the list back in order sequence;
            // pressing up on entry 1 of three swaps entries 1 and 2.
            C.mapDataList[myId].changeOrder(myId + sa);
            C.mapDataList[myId + sa].changeOrder(myId);

            layerSort();
            
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
                // After the swap, C.layerNum is recovered from the Aqua highlight, which moves
                // with its layer.
                if (C.mapDataList[i].BackColor == Color.Aqua)
                {
                    C.layerNum = i;
                }
            }
            Form1.formM.repaint();
        }

        public void AllPanelDelete()
        {
            // Detaches the controls only; the list and count are left as they are.
            for (int i = 0; i < C.layerCnt; i++)
            {
                Controls.Remove(C.mapDataList[i]);
            }
        }

        private void OnClick_buTrash(object sender, EventArgs e)
        {
            MyButton myBu = sender as MyButton;
            if (C.layerCnt == 1) return;//レイヤーが１つしかない時は何もしない

            int myId = myBu.getId();
            this.Controls.Remove(C.mapDataList[myId]);

            C.mapDataList.RemoveAt(myId);
            C.layerCnt--;

            // Entries after the removed one shift down by one, so each gets an order matching its
            // new index.
            for (int i = myId; i < C.layerCnt; i++)
            {
                C.mapDataList[i].changeOrder(i);
            }
            this.InitScrollBar(7, PANEL_HEIGHT * C.layerCnt);
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
            }
            // Focus goes to entry 0, PanelS is rebuilt and the edit history is cleared.
            SetlayerFocus(0);
            Form1.formS.panelS.init_A();
            Form1.formM.repaint();
            Form1.formM.DeleteHistory();
        }

        protected void onClosing(object sender, CancelEventArgs e)
        {
            // Cancels the close and hides instead.
            this.Hide();
            e.Cancel = true;
        }

        public void ChangeMapSize(object sender, EventArgs e)
        {
            // The dialog lists rows before columns and calls back the int[] overload of
            // ChangeMapSize, so size[0] is the row count and size[1] the column count.
            String[] strs = new String[] { "マップサイズ変更", "マ ッ プ 行 数　", "マ ッ プ 列 数", "マップサイズを変更" };
            int[] numInit = new int[] { C.row, C.col };
            FormResize formResize = new FormResize(ChangeMapSize, strs, numInit);
            formResize.Show();
        }
        public void ChangeChipSize(object sender, EventArgs e)
        {
            String[] strs = new String[] { "マップチップサイズ変更", "マップチップ幅　", "マップチップ高さ", "マップチップサイズを変更" };
            int[] numInit = new int[] { C.tileWidth, C.tileHeight };
            // Starts from the current chip width and height and calls back the int[] overload on
            // Form1.formL.panelL.
            FormResize formResize = new FormResize(Form1.formL.panelL.ChangeChipSize, strs, numInit);
            formResize.Show();
        }

        public void ChangeChipSize(int[] size)
        {
            int tmpW = size[0];
            int tmpH = size[1];
            // Shrinks the request to the smallest layer bitmap, and refuses if that changed it:
            // bitmaps 256 and 128 wide with width 200 requested give 128, so an error is shown.
            for (int i = 0; i < C.layerCnt; i++)
            {
                tmpW = Math.Min(tmpW, C.mapDataList[i].bm.Width);
                tmpH = Math.Min(tmpH, C.mapDataList[i].bm.Height);
            }
            if (tmpW != size[0] || tmpH != size[1])
            {
                C.ErrorMessage("マップ画像サイズより大きいサイズを指定することはできません。");
                return;
            }

            C.tileWidth = size[0];
            C.tileHeight = size[1];
            for (int i = 0; i < C.layerCnt; i++)
            {
                // Every layer rebuilds its chips at the new size, then the edit history is
                // dropped.
                C.mapDataList[i].CreateMapChip();
            }
            Form1.formM.DeleteHistory();
        }

        public void ChangeMapSize(int[] size)
        {
            for (int i = 0; i < C.layerCnt; i++)
            {
                // changeMapSize takes columns then rows; C.col and C.row are updated only after
                // every layer has been resized.
                C.mapDataList[i].changeMapSize(size[1], size[0]);
            }
            C.col = size[1];
            C.row = size[0];
            Form1.formM.DeleteHistory();
        }
        
        private void onDoubleClick_laLayerTitle(object sender, EventArgs e)
        {
            MyLabel la = sender as MyLabel;
            int myId = la.getId();
            // Opens a rename box holding the current name and the layer index.
            InputBox input = new InputBox(C.mapDataList[myId].layerName, myId);
            input.Show();
        }

        private void layerSort()
        {
            Comparison<Layer> cm = Compare;
            C.mapDataList.Sort(cm);
        }

        private int Compare(Layer a, Layer b)
        {
            // Sorts ascending by order value.
            return a.order - b.order;
        }
    }//PanelL Class
    public class PanelS : BasicPanel
    {
        /// <summary>
        /// Visible part of the current layer's bitmap, already scaled by mag; w and h hold its
        /// scaled size for OnPaint.
        /// </summary>
        private Bitmap displayImg;
        private RectangleF rectSrc;
        private int h;
        private int w;

        public PanelS()
        {
            MenuItem subMenuItem1 = new MenuItem("マップ画像ファイルを読み込む(&C)");
            subMenuItem1.Click += new EventHandler(onClick_Og);
            MenuItem subMenuItem2 = new MenuItem("menu 2.1(&D)");
            subMenuItem2.Click += new EventHandler(onClick);
            MenuItem subMenuItem3 = new MenuItem("menu 2.2(&E)");
            subMenuItem3.Click += new EventHandler(onClick);

            MenuItem imageSizeT = new MenuItem("表示倍率");
            imageSizeT.Click += new EventHandler(onClick);

            MenuItem parentMenuItem1 = new MenuItem("ファイル(&F)");
            parentMenuItem1.MenuItems.AddRange(new MenuItem[] {
                            subMenuItem1});

            MenuItem parentMenuItem3 = new MenuItem("表示(&V)");
            parentMenuItem3.MenuItems.AddRange(new MenuItem[] {
                            imageSizeT});
        }

        /// <summary>
        /// Selection goes back to the single top-left tile.
        /// </summary>
        public void resetCursor()
        {
            C.idx = 0;
            C.idxRec = new Rectangle(0, 0, 1, 1);
            stPos = new Point(0, 0);
            enPos = stPos;
        }
        
        /// <summary>
        /// Resets selection and scrolling, sizes the scroll range to the current layer's bitmap and
        /// rebuilds the image.
        /// </summary>
        public void init_A()
        {
            resetCursor();
            slideX = 0;
            slideY = 0;
            this.InitScrollBar(C.mapDataList[C.layerNum].bm.Width, C.mapDataList[C.layerNum].bm.Height);
            InitImg();
            Repaint();
        }

        public override void InitImg()
        {
            // The source size is the window divided by mag when the scaled bitmap is larger, else
            // the whole bitmap, then cut at the bitmap edge past the offset. A 512 by 384 bitmap
            // in a 300 by 200 window at mag 2 with slide (100,0) gives source (100,0,150,100),
            // shown at 300 by 200.
            if ((int)(C.mapDataList[C.layerNum].bm.Width * mag) > winWidth)
            {
                w = (int)(winWidth / mag);
            }
            else
            {
                w = C.mapDataList[C.layerNum].bm.Width;
            }
            if ((int)(C.mapDataList[C.layerNum].bm.Height * mag) > winHeight)
            {
                h = (int)(winHeight / mag);
            }
            else
            {
                h = C.mapDataList[C.layerNum].bm.Height;
            }
            w = Math.Min(C.mapDataList[C.layerNum].bm.Width - slideX, w);
            h = Math.Min(C.mapDataList[C.layerNum].bm.Height - slideY, h);
            if (w > 0 && h > 0)
            {
                rectSrc = new RectangleF(slideX / 1, slideY / 1, w, h);
            }
            else
            {
                // An offset past the bitmap falls back to a 1 by 1 crop at the origin, so Clone
                // and the resize still get a valid area.
                rectSrc = new RectangleF(0, 0, 1, 1);
                w = h = 1;
            }
            // The old image is disposed before it is replaced, and the clone and the resized copy
            // are disposed once copied, so only displayImg stays alive.
            if (displayImg != null) displayImg.Dispose();
            displayImg = C.mapDataList[C.layerNum].bm.Clone(rectSrc, C.mapDataList[C.layerNum].bm.PixelFormat);
            w = (int)(w * mag);
            h = (int)(h * mag);
            // Nearest-neighbour scaling keeps pixels sharp when zoomed.
            Bitmap resized = C.ResizeBitmap(displayImg, w, h, InterpolationMode.NearestNeighbor);
            displayImg.Dispose();
            displayImg = new Bitmap(resized);
            resized.Dispose();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            InitImg();
            Repaint();
        }

        private void onClick(object sender, EventArgs e)
        {
            MessageBox.Show(((MenuItem)sender).Text + "が選択されました", "Menu選択");
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int l_col = C.mapDataList[C.layerNum].gCol;
            int l_row = C.mapDataList[C.layerNum].gRow;

            // Draws into the window-sized back buffer, then copies it to the screen in one call;
            // the frame is clamped to the layer's own grid and uses pen 0.
            Graphics g = Graphics.FromImage(vScreen2);
            DoubleBuffered = true;

            g.Clear(Color.Empty);
            g.DrawImage(displayImg, 0, 0, w, h);

            drawCursor(g, this.getCursorRect(stPos, enPos, l_col, l_row), 0);
            e.Graphics.DrawImage(vScreen2, 0, 0, winWidth, winHeight);
            g.Dispose();
        }

        protected override void winClick(object sender, MouseEventArgs e){}

        protected override void winMouseUp(object sender, MouseEventArgs e)
        {
            int l_col = C.mapDataList[C.layerNum].gCol;
            int l_row = C.mapDataList[C.layerNum].gRow;
            if (!mouseOver) return;
            // Only finishes a left drag that began inside the grid; clearing isMouseDown stops
            // later moves from updating enPos.
            if (isMouseDown != MouseButtons.Left) return;
            isMouseDown = MouseButtons.None;
            Point pos = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);
            // A release outside the grid keeps the last inside tile, which the move handler
            // recorded, as the end.
            if (pos.X >= 0 && pos.Y >= 0 && pos.X < l_col && pos.Y < l_row)
            {
                enPos = pos;
                Rectangle senText = this.getCursorRect(stPos, enPos, l_col, l_row);
                // The range's top-left tile becomes C.idx and the whole rectangle becomes
                // C.idxRec.
                C.idx = C.GetIdxFromPos(new Point(senText.X, senText.Y), l_col);
                C.idxRec = senText;
                mapEditor.form1.SetStatusBarLeftText(C.idxRec);
            }

            Repaint();
        }

        protected override void winMouseDown(object sender, MouseEventArgs e)
        {
            int l_col = C.mapDataList[C.layerNum].gCol;
            int l_row = C.mapDataList[C.layerNum].gRow;
            // Presses must land inside the current layer's gCol by gRow grid rather than the C.col
            // by C.row grid.
            mouseDown(sender, e, 0, 0, l_col, l_row);
        }

        protected override void winMouseMove(object sender, MouseEventArgs e)
        {
            // Tracks only left drags, and enPos moves only while the pointer is inside the grid;
            // the base status-bar update is not used here.
            if (isMouseDown != MouseButtons.Left) return;
            Point tS;
            int l_col = C.mapDataList[C.layerNum].gCol;
            int l_row = C.mapDataList[C.layerNum].gRow;
            tS = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);
            if (tS.X >= 0 && tS.Y >= 0 && tS.X < l_col && tS.Y < l_row)
            {
                this.cursor = tS;
                this.enPos = tS;
            }

            this.Repaint();
        }

        protected override void winMouseLeave(object sender, EventArgs e)
        {
            int l_col = C.mapDataList[C.layerNum].gCol;
            int l_row = C.mapDataList[C.layerNum].gRow;
            // Leaving commits the current corners as the selection, even in mid-drag, and leaves
            // isMouseDown unchanged.
            this.mouseOver = false;

            Rectangle senText = this.getCursorRect(stPos, enPos, l_col, l_row);
            C.idx = C.GetIdxFromPos(new Point(senText.X, senText.Y), l_col);
            C.idxRec = senText;

            mapEditor.form1.SetStatusBarLeftText(C.idxRec);
            Repaint();
        }

        private void onClick_Og(object sender, EventArgs e)
        {
            C.mapDataList[C.layerNum].ChangeImg2();
        }
        protected void onClosing(object sender, CancelEventArgs e)
        {
            this.Hide();
            e.Cancel = true;
        }
    }//PanelS Class
}//Namespace mapEditor
