/*
 * A map-image window that shows the current layer's source image at the shared zoom and scroll,
 * and lets the user drag-select a block of tiles from it. initImg copies only the visible part of
 * C.mapDataList[C.layerNum].bm into displayImg; it runs on load, layer change, scroll and resize.
 * OnPaint draws that copy into vScreen, stretches it by mag, and lays the selection outline from
 * vScreen2 over it. Mouse handlers track stPos and enPos within the layer's gCol by gRow tile
 * grid, and mouse up and mouse leave store the selection in C.idx and C.idxRec.
 */
using C = mapEditor.C;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace mapEditor
{
    public class FormS : BasicForm
    {
        /// <summary>
        /// displayImg holds the visible part of the layer image, rectSrc is where that part came
        /// from, and w and h are its size in unscaled pixels.
        /// </summary>
        private Bitmap displayImg;
        private RectangleF rectSrc;
        private int h;
        private int w;
        private int scw;
        private int sch;

        public FormS(int sw, int sh): base(sw, sh)
        {
            scw = sw;
            sch = sh;
            MenuItem ogCtrlO = new MenuItem("マップ画像ファイルを読み込む(&C)");

            //イベント登録
            //デリゲートnewが呼出し：Handlerは独自なので設計者で登録
            ogCtrlO.Click += new EventHandler(onClick_Og);

            //イベントハンドラと項目orサブ項目の文字列をMenuItemオブジェクトに渡して生成
            MenuItem mi21 = new MenuItem("menu 2.1(&D)");
            mi21.Click += new EventHandler(onClick);
            MenuItem mi22 = new MenuItem("menu 2.2(&E)");
            mi22.Click += new EventHandler(onClick);


            MenuItem mi3B = new MenuItem("表示倍率");
            mi3B.Click += new EventHandler(onClick);
            // Adds the shared zoom items from the base class to this window's View menu.
            mi3B.MenuItems.AddRange(mi31b);

            //イベントハンドラと項目orサブ項目の文字列をMenuItemオブジェクトに渡して生成　PART2
            MenuItem mi1 = new MenuItem("ファイル(&F)");

            mi1.MenuItems.AddRange(new MenuItem[] { ogCtrlO });

            MenuItem mi2 = new MenuItem("編集(&E)");

            MenuItem mi3 = new MenuItem("表示(&V)");
            mi3.MenuItems.AddRange(new MenuItem[] { mi3B });

            //mainMenuをphasesで初期化、オブジェクト生成
            mainMenu.MenuItems.AddRange(new MenuItem[] { mi1, mi2, mi3 });
            //Menuプロパティにmainmenuをくっつける
            Menu = mainMenu;

            //右上に表記するレイヤ
            changeTitle("初期画像.bmp");
            Closing += new CancelEventHandler(onClosing);
        }

        protected override void OnLoad(EventArgs e)
        {
            ClientSize = new Size(scw, sch);
            // The scroll range comes from the current layer's image size, in unscaled pixels.
            initScrollBar(C.mapDataList[C.layerNum].bm.Width, C.mapDataList[C.layerNum].bm.Height);
            initImg();
        }

        public void resetCursor(){
            //初期化
            C.idx = 0;
            C.idxRec = new Rectangle(0, 0, 1, 1);
            stPos = new Point(0, 0);
            enPos = stPos;
        }

        //画像ウィンドウ更新
        public void init_A(){
            // Called when the active layer changes: the selection and scroll position go back to
            // the origin, and the visible area is copied again from the new layer's image.
            resetCursor();
            slideX = 0;
            slideY = 0;
            initScrollBar(C.mapDataList[C.layerNum].bm.Width, C.mapDataList[C.layerNum].bm.Height);
            initImg();
            repaint();
        }

        /// <summary>
        /// Example: an image 1000 wide, winWidth 600 and mag 2 give 2000 &gt; 600, so w = 300; with
        /// slideX 800, w becomes min(200, 300) = 200.
        /// </summary>
        public void initImg()
        {
            //仮想スクリーンよりマップが大きいとき
            if ((int)(C.mapDataList[C.layerNum].bm.Width * mag) > winWidth)
            {
                w = (int)(winWidth / mag);
            }
            else
            { //マップのほうが小さいときはマップを表示
                w = C.mapDataList[C.layerNum].bm.Width;
            }
            //同上、マップ高さ高すぎ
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

            //幅や高さが0の時は(1,1)のデータになるようにした。
            if (w > 0 && h > 0)
            {
                rectSrc = new RectangleF(slideX, slideY, w, h);
            }
            else
            {
                // If the scroll reaches past the image edge, w or h drops to zero or below, and a
                // 1x1 area at the origin is copied instead, because Clone needs a non-empty
                // rectangle.
                rectSrc = new RectangleF(0, 0, 1, 1);
            }
            // The previous copy is released before it is replaced.
            if (displayImg != null) displayImg.Dispose();
            displayImg = C.mapDataList[C.layerNum].bm.Clone(rectSrc, C.mapDataList[C.layerNum].bm.PixelFormat);
        }
	

        //横　縦のスクロールバー動かした後の処理
        protected override void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            base.ScrollBar_Scroll(sender, e);
            initImg();
            repaint();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            initImg();
            repaint();
        }
        
        private void onClick(object sender, EventArgs e)
        {
            //押されたメニュー項目の表示文字列とともに、名前を付けて表示
            MessageBox.Show(((MenuItem)sender).Text + "が選択されました", "Menu選択");
        }
        //右上に今選択されているレイヤ名表示
        public void changeTitle(string str)
        {
            this.Text = str + "  -  マップ画像ウィンドウ";
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //graphic　offscreen
            int mapWidth = C.mapDataList[C.layerNum].gCol;
            int mapHeight = C.mapDataList[C.layerNum].gRow;
            Graphics g = Graphics.FromImage(vScreen);
            Graphics g2 = Graphics.FromImage(vScreen2);
            this.DoubleBuffered = true;
            //BackColorと違って再描画の度に画面を黒くする必要はない。
            g.FillRectangle(Brushes.Black, 0, 0, winWidth, winHeight);

            // vScreen:合成後の画像

            g.DrawImage(displayImg, 0, 0, w, h);
            // Color.Empty has zero alpha, so the overlay stays transparent except where the cursor
            // is drawn.
            g2.Clear(Color.Empty);

            // drawCursor already scales by mag, which is why vScreen2 is drawn below at window
            // size without any further scaling.
            drawCursor(g2, getCursorRect(stPos, enPos, mapWidth, mapHeight), 0);

            e.Graphics.DrawImage(vScreen,
            0,
            0,
            vScreen.Width * mag,
            vScreen.Height * mag);

            e.Graphics.DrawImage(vScreen2, 0, 0, winWidth, winHeight);
            g.Dispose();
            g2.Dispose();
        }

        protected override void winClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Ends a drag. The release tile becomes enPos only when it lies inside the gCol by gRow
        /// grid; otherwise the selection stays as it is, and C.idx is not updated here.
        /// </summary>
        protected override void winMouseUp(object sender, MouseEventArgs e)
        {
			int mapWidth = C.mapDataList[C.layerNum].gCol;
			int mapHeight = C.mapDataList[C.layerNum].gRow;
			
			FormS f = sender as FormS;
			if (!f.Focused) return;
            if (isMouseDown == FormClick.None) return;
            isMouseDown = FormClick.None;

			Point p = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);
			if(p.X >= 0 && p.Y >= 0 && p.X < mapWidth && p.Y < mapHeight){
				enPos = p;
			
			Rectangle rec = getCursorRect(stPos,enPos,mapWidth,mapHeight);
            Console.WriteLine(stPos + "と" + enPos + "レクタングル" + rec.ToString());
			
			// The selection's top-left tile is turned into the index stored in C.idx.
			C.idx = C.getIdxFromPos(new Point(rec.X,rec.Y), mapWidth);
			C.idxRec = rec;
			}
			repaint();
        }

        protected override void winMouseDown(object sender, MouseEventArgs e)
        {
            int mapWidth = C.mapDataList[C.layerNum].gCol;
            int mapHeight = C.mapDataList[C.layerNum].gRow;
            // Bounds the press by the current layer's image grid rather than the map's column and
            // row counts.
            mouseDown(sender, e, 0, 0, mapWidth, mapHeight);
        }

        protected override void winMouseMove(object sender, MouseEventArgs e)
        {
            int mapWidth = C.mapDataList[C.layerNum].gCol;
            int mapHeight = C.mapDataList[C.layerNum].gRow;
            // Tracks only during a press; tiles outside the grid are ignored, so the cursor stays
            // on the last valid tile.
            if (isMouseDown == FormClick.None) return;
            Point pos;
            pos = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);

			if(pos.X >= 0 && pos.Y >= 0 && pos.X < mapWidth && pos.Y < mapHeight){
			cursor = pos;
			enPos = pos;
			}
            repaint();
        }

        protected override void winMouseLeave(object sender, EventArgs e)
        {
			int mapWidth = C.mapDataList[C.layerNum].gCol;
            int mapHeight = C.mapDataList[C.layerNum].gRow;
            // Stores the current selection even without a mouse up, so a drag that leaves the
            // window still sets C.idx and C.idxRec. isMouseDown is not cleared here.
            mouseOver = false;
            Rectangle rec = getCursorRect(stPos,enPos,mapWidth,mapHeight);
			
			C.idx = C.getIdxFromPos(new Point(rec.X,rec.Y), mapWidth);
			C.idxRec = rec;
            repaint();

        }

        private void onClick_Og(object sender, EventArgs e)
        {
            // Loading a new image is handed to the current layer.
            C.mapDataList[C.layerNum].changeImg2();
        }

        protected void onClosing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled and the window is hidden instead, and main-window item mi33 is
            // unchecked to match.
            mapEditor.form.mi33.Checked = false;
            this.Hide();
            e.Cancel = true;
        }
    }
}
