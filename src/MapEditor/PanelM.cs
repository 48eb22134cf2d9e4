/*
 * Map canvas that edits the tile indices of the current layer. A left drag paints the selected
 * chip block or erases with -1, and a right drag marks a selection used by copy and paste. Each
 * edit goes through undoRedoManager together with a snapshot of the cells it overwrites, so it can
 * be reverted. Painting draws the layers into vScreen, scales it by mag with nearest-neighbor
 * sampling, and overlays the grid and cursor rectangles from vScreen2. Map size, tile size,
 * selected chip and layer all live in the shared static C, which this panel both reads and writes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace mapEditor
{
    public class PanelM : BasicPanel
    {
        //アンドゥ、リドゥ管理クラス
        public UndoRedoManager undoRedoManager;
        //グリッドの表示
        public bool isGridVisible = true;
        public PanelM()
        {
            //アンドゥリドゥ管理
            this.undoRedoManager = new UndoRedoManager();

            // The scroll extents are the map's full pixel size at scale 1, that is col*tileWidth
            // by row*tileHeight.
            this.InitScrollBar(C.col * C.tileWidth, C.row * C.tileHeight);
            //バインド
            this.undoRedoManager.CanUndoChange += new EventHandler((sender, e) => { C.undoMenu.Enabled = undoRedoManager.CanUndo; });
            this.undoRedoManager.CanRedoChange += new EventHandler((sender, e) => { C.redoMenu.Enabled = undoRedoManager.CanRedo; });
        }
        /// <summary>
        /// RangeRectプロパティを変更する
        /// </summary>
        /// <param name="sRec">RangeRectプロパティに設定する値　null以外の値だと有効</param>
        public void SetRangeRect(Rectangle? sRec)
        {
            // A null rectangle clears the selection and disables Copy and its linked button, and
            // any value enables them.
            rangeRect = sRec;
            if (!sRec .HasValue) {
                C.copyMenu.SetEnabled(false);
                return;
            }
            C.copyMenu.SetEnabled(true);
        }
        protected override void winClick(object sender, MouseEventArgs e)
        {
        }
        protected override void winMouseUp(object sender, MouseEventArgs e)
        {
            // A release outside the panel is ignored, and isMouseDown is left as it was.
            if (!mouseOver)
                return;
            enPos = C.getTileCoordinate(new Point(e.X,e.Y), this.slideX, this.slideY,this.mag); //マウスいま座標
            // The tile rectangle runs from stPos, set when the button went down, to the release
            // tile.
            Rectangle rect = getCursorRect(stPos, enPos, C.col, C.row);//カーソル領域算出
            if (isMouseDown == MouseButtons.Left)
            {
                // Painting drops any selection and the paste marker before it writes.
                SetRangeRect(null);
                C.mapDataList[C.layerNum].SetPastable(false);
                // The eraser writes -1, a single selected chip fills the rectangle with one index,
                // and a larger chip block is tiled across it by CreateIdxData.
                if (C.isKesigom)
                    ChangeMapChip(rect, -1);
                else
                {
                    if (C.idxRec.Width == 1 && C.idxRec.Height == 1)
                        ChangeMapChip(rect, C.idx);
                    else
                    {
                        int[,] data = CreateIdxData(rect);
                        ChangeMapChip(rect, data);
                    }
                }
            }
            else if (isMouseDown == MouseButtons.Right)
                SetRangeRect(rect);
            else
                SetRangeRect(null);
            isMouseDown = MouseButtons.None;
            Repaint();
        }
        protected override void winMouseDown(object sender, MouseEventArgs e)
        {
            mouseDown(sender, e, 0, 0,C.col, C.row);
        }
        void setMapData(int a,Rectangle b,int c)
        {
            // Fills each cell of b on layer a with c and skips cells past the map's right or
            // bottom edge.
            for (int y = 0; y < b.Height; y++)
            {
                for (int x = 0; x < b.Width; x++)
                {
                    if (b.X + x < C.col && b.Y + y < C.row)
                        C.mapDataList[a].mapData[b.Y + y, b.X + x] = c;
                }
            }
        }
        void setMapData(int ln, Rectangle b,int[,] c)
        {
            // The loop covers the larger of the array and the rectangle in each direction, and it
            // writes c[y, x] only into cells inside the map.
            int allowIdxRow = c.GetLength(0);
            int allowIdxColumn = Math.Max(c.GetLength(1), b.Width);
            int row = Math.Max(allowIdxRow, b.Height);
            for (int y = 0; y < row; y++)
            {
                for (int x = 0; x < allowIdxColumn; x++)
                {
                    if (b.X + x < C.col && b.Y + y < C.row)
                        C.mapDataList[ln].mapData[b.Y + y, b.X + x] = c[y, x];
                }
            }
        }
        int[,] GetMapData(int ln, Rectangle rec)
        {
            // Snapshot of layer ln under rec. Cells that lie outside the map stay 0 in the result.
            int[,] temp = new int[rec.Height, rec.Width];
            for (int y = 0; y < rec.Height; y++)
            {
                for (int x = 0; x < rec.Width; x++)
                {
                    if (rec.X + x < C.col && rec.Y + y < C.row)
                        temp[y, x] = C.mapDataList[ln].mapData[rec.Y + y, rec.X + x];
                }
            }
            return temp;
        }
        /// <summary>
        /// マップチップのインデックスを元に、二次元配列にマップチップのインデックスを入れ、返す
        /// </summary>
        /// <param name="rec">長方形領域</param>
        /// <returns></returns>
        int[,] CreateIdxData(Rectangle rec)
        {
            // Tiles the selected chip block across the rectangle by wrapping with modulo. Example:
            // idx 10, a 2×2 block, gCol 8 and a 3×3 rect give rows 10,11,10 / 18,19,18 / 10,11,10.
            // The array takes the larger size in each direction, so a block bigger than the drag
            // is still written whole.
            int gCol = C.mapDataList[C.layerNum].gCol;
            int needIdxColumn = Math.Max(rec.Width, C.idxRec.Width);
            int needIdxRow = Math.Max(rec.Height, C.idxRec.Height);
            int[,] idx = new int[needIdxRow, needIdxColumn];
            for (int by = 0; by < needIdxRow; by++)
            {
                for (int bx = 0; bx < needIdxColumn; bx++)
                {
                    idx[by, bx] = C.idx + bx % C.idxRec.Width + gCol * (by % C.idxRec.Height);
                }
            }
            return idx;
        }
        private void ChangeMapChip(Rectangle rec, int val)//引数:長方形領域
        {
            //実行する
            object[] argsf = { C.layerNum, rec, val };//do
            // The argument arrays go to the manager with the actions, and their order matches the
            // action parameters: layer, rectangle, value.
            Action<int, Rectangle, int> doAction = (a, b, c) =>
            {
                setMapData(a, b, c);
            };
            //元に戻すデータ作る
            object[] argsb = { C.layerNum, rec, GetMapData(C.layerNum, rec) };//undo
            // The old cells are copied before Do is called, so the undo data holds the indices
            // from before the change.
            Action<int, Rectangle, int[,]> undoAction = (a, b, c) => { setMapData(a, b, c); };

            undoRedoManager.Do(doAction, argsf, undoAction, argsb);
        }
        private void ChangeMapChip(Rectangle rec,int[,] data)//引数:長方形領域,二次元配列
        {
            //実行する
            object[] argdo = { C.layerNum, rec, data };//do
            Action<int, Rectangle, int[,]> doaction = (lm, re, idxD) => { this.setMapData(lm, re, idxD); };
            //元に戻すデータ作る
            Rectangle doRect = new Rectangle(rec.X,rec.Y,data.GetLength(1),data.GetLength(0));
            int[,] undoData = GetMapData(C.layerNum, doRect);
            object[] argundo = { C.layerNum, rec, undoData };//undo
            Action<int, Rectangle, int[,]> undoaction = (a, b, c) => { this.setMapData(a, b, c); };
            
            undoRedoManager.Do(doaction, argdo, undoaction, argundo);
        }
        protected override void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            base.ScrollBar_Scroll(sender, e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics vsg = Graphics.FromImage(vScreen);
            Graphics vsg2 = Graphics.FromImage(vScreen2);
            DoubleBuffered = true;

            //vScreenをクリア
            vsg.Clear(Color.Empty);
            Pen[] usPen ={ Pens.Red, Pens.Blue, Pens.Yellow, Pens.Green };
            vsg2.Clear(Color.Empty);
            // Layers are drawn in index order, so later layers cover earlier ones.
            for (int n = 0; n < C.layerCnt; n++)
                C.mapDataList[n].drawMap(vsg,slideX,slideY,mag);
            //グリッド描画
            if(isGridVisible)
                DrawGrid(vsg2, (int)(slideX * mag), (int)(slideY * mag),usPen[0]);
            //↓これでカーソルを描画　
            drawCursorChip(vsg);
            // The drag rectangle is shown only while a button is held over the panel.
            if(mouseOver && isMouseDown !=MouseButtons.None)
                drawCursor(vsg2, getCursorRect(stPos, enPos, C.col, C.row), 0);
            //コピー用のやつの描画
            if (C.mapDataList[C.layerNum].GetPastable())
            {
                // Marks where the copied block was taken from, sized by the columns and rows of
                // copyData.
                Point p = C.mapDataList[C.layerNum].copyPos;
                Rectangle rec = new Rectangle(p.X,p.Y,C.mapDataList[C.layerNum].copyData.GetLength(1), C.mapDataList[C.layerNum].copyData.GetLength(0));
                drawCursor(vsg2, rec, 2);
            }
            if(rangeRect.HasValue)//選択領域
                drawCursor(vsg2, (Rectangle)rangeRect, 0);

            // vScreen is enlarged by mag with nearest-neighbor so tiles stay sharp. vScreen2
            // already uses scaled coordinates and is drawn at window size.
            Bitmap tempVScreen = C.ResizeBitmap(vScreen, (int)(vScreen.Width * mag), (int)(vScreen.Height * mag), InterpolationMode.NearestNeighbor);
            e.Graphics.DrawImage(tempVScreen, 0, 0, tempVScreen.Width, tempVScreen.Height);
            e.Graphics.DrawImage(vScreen2, 0, 0, winWidth, winHeight);
            //vScreenの画像を描画
            tempVScreen.Dispose();
            vsg.Dispose();
            vsg2.Dispose();
        }
        private void DrawGrid(Graphics g, int sx, int sy, Pen sPn)
        {
            // Draws row+1 horizontal and col+1 vertical lines so the grid is closed on every side.
            // sx and sy are scroll offsets that are already multiplied by mag.
            for (int i = 0; i <= C.row; i++)
                g.DrawLine(sPn, -sx, -sy + i * C.tileHeight * mag, -sx + C.tileWidth * C.col * mag, -sy + i * C.tileHeight * mag);
            for (int i = 0; i <= C.col; i++)
                g.DrawLine(sPn, -sx + i * C.tileWidth * mag, -sy, -sx + i * C.tileWidth * mag, -sy + C.tileHeight * C.row * mag);
        }
        private void drawCursorChip(Graphics g)
        {
            int gCol;
            int gRow;
            
            gCol = C.mapDataList[C.layerNum].gCol;
            gRow = C.mapDataList[C.layerNum].gRow;
            
            //マップチップ画像から選択したマップチップを切り取り
            Point idxPoint = C.GetPosFromIdx(C.idx, gCol);
            Bitmap tempBm = C.mapDataList[C.layerNum].bm;
            //vscreenに切り取ったマップチップを描画
            if (mouseOver) //マウスポインタがウィンドウ内に入っている
            {
                if (cursor.X >= C.col || cursor.Y >= C.row)
                    return;
                // The preview position is in unscaled vScreen pixels, because OnPaint scales
                // vScreen afterwards.
                int j = -slideX + cursor.X * C.tileWidth;
                int k = -slideY + cursor.Y * C.tileHeight;
                int w = C.tileWidth * C.idxRec.Width;
                int h = C.tileHeight * C.idxRec.Height;
                // An index past the last chip in the image is pulled back to gCol*gRow-1, and
                // nothing is drawn on that pass.
                if (C.idx < gCol * gRow)
                {
                    if (!C.isKesigom)
                    {
                        // Cuts the whole selected block, idxRec chips wide and high, from the chip
                        // image and draws it with the image attributes ia.
                        Bitmap cursorBitmap = tempBm.Clone(new Rectangle(C.tileWidth * idxPoint.X, C.tileHeight * idxPoint.Y, C.tileWidth * C.idxRec.Width, C.tileHeight * C.idxRec.Height), tempBm.PixelFormat);
                        g.DrawImage(cursorBitmap, new Rectangle(j, k, w, h), 0, 0, w, h, GraphicsUnit.Pixel, ia);
                        cursorBitmap.Dispose();
                    }
                }
                else
                    C.idx = gCol * gRow - 1;
            }
        }
        /// <summary>
        /// 外部からマップのグリッド変更を扱う
        /// </summary>
        /// <param name="sWidth">マップチップのx軸方向の長さ</param>
        /// <param name="sHeight">マップチップのy軸方向の長さ</param>
        /// <param name="sCol">何マス</param>
        /// <param name="sRow">何行あるか</param>
        public void ChangeGrid(int sWidth, int sHeight, int sCol, int sRow)
        {
            // Updates the shared tile and map dimensions in C and resets the scroll extents to the
            // new pixel size.
            C.tileWidth = sWidth;
            C.tileHeight = sHeight;
            C.col = sCol;
            C.row = sRow;
            this.InitScrollBar(sCol * sWidth, sRow * sHeight);
        }
        /// <summary>
        /// グリッドの可視不可視を切り替え
        /// </summary>
        public void ChangeGridVisible()
        {
            isGridVisible = !isGridVisible;
        }
        /// <summary>
        /// 消しゴムツールを切り替え
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EraserTool(object sender,EventArgs e)
        {
            // The menu check is the source of the eraser flag, which keeps the menu, its linked
            // button and C.isKesigom in step.
            C.EraserToolMenu.SetChecked(!C.EraserToolMenu.Checked);
            C.isKesigom = C.EraserToolMenu.Checked;
            if (C.isKesigom)
                Cursor = C.kesiImg;
            else
                Cursor = Cursors.Default;
        }
        public void Copy()
        {
            // A selection from a right drag is required.
            if (rangeRect == null)
                return;
            Rectangle temp = (Rectangle)rangeRect;
            // The copy is stored on the current layer, so each layer keeps its own copied block
            // and origin.
            C.mapDataList[C.layerNum].copyData = new int[temp.Height, temp.Width];
            for (int y = 0; y < temp.Height; y++)
            {
                for (int x = 0; x < temp.Width; x++)
                {
                    C.mapDataList[C.layerNum].copyData[y, x] = C.mapDataList[C.layerNum].mapData[temp.Y + y, temp.X + x];
                }
            }
            C.mapDataList[C.layerNum].copyPos = new Point(temp.X, temp.Y);
            C.mapDataList[C.layerNum].SetPastable(true);
            // Clearing the selection also disables Copy until a new range is chosen.
            SetRangeRect(null);
        }
        public void Paste()
        {
            // Paste needs both copied data on this layer and a selection. The selection's top-left
            // is the target, and the copied size sets the area.
            if (!C.mapDataList[C.layerNum].GetPastable())
                return;
            if (rangeRect == null)
                return;
            Rectangle temp = (Rectangle)rangeRect;
            Rectangle newRec = new Rectangle(temp.X, temp.Y, C.mapDataList[C.layerNum].copyData.GetLength(1), C.mapDataList[C.layerNum].copyData.GetLength(0));
            // Going through ChangeMapChip makes the paste undoable.
            ChangeMapChip(newRec, C.mapDataList[C.layerNum].copyData);
            // The selection is set directly to the pasted area, bypassing SetRangeRect, so Copy's
            // enabled state is left as it is.
            rangeRect = newRec;
        }
    }
}
