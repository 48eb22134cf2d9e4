/*
 * Main map editing window: it builds the menus, turns mouse drags into tile edits or range
 * selections, and paints the layers with a grid and cursors. Every tile edit goes through
 * changeMapChip, which pairs a setter for the new cells with a setter for a snapshot of the old
 * cells and hands both to the undo manager. Copy and paste work through the current layer's
 * copyData, copyPos and pastable flag. Saving, opening and closing share C.mapDataPath and
 * C.mapName, which also set the window title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Timers;
using System.Windows.Forms;
using static mapEditor.mapEditor;

namespace mapEditor
{
	public class FormM : BasicForm{
		/*
		 *フィールド
		 */
		int scw, sch;//画面サイズ
		public UndoRedoManager undoRedoManager;
		public MenuItem mi34, mi33, mi23, mi24;
		FormN formN;
		MenuItem[] mi4b = new MenuItem[4];

		public bool isGridVisible = true;//グリッドを描画するかどうか

		/*
		 * コンストラクタ
		 */
		public FormM(int sw, int sh):base(sw, sh){//コンストラクタ
			undoRedoManager = new UndoRedoManager();
			scw = sw;
			sch = sh;

			//ファイルボタン
			MenuItem mi1 = new MenuItem("新規作成(&N)");
			mi1.Click += onClick_N;
			MenuItem mi2 = new MenuItem("マップデータを開く(&O)");
			mi2.Click += onClick_Om;
			MenuItem mi3 = new MenuItem("上書き保存(&S)");
			mi3.Click += onClick_S;
			MenuItem mi4 = new MenuItem("名前を付けて保存(&A)");
			mi4.Click += onClick_A;
			MenuItem mi5 = new MenuItem("終了(&X)");
			mi5.Click += onExit;

			//編集ボタン
			MenuItem mi21 = new MenuItem("元に戻す(&Z)");
			mi21.Click += onClick_undo;
			mi21.Enabled = false;
			MenuItem mi22 = new MenuItem("やり直し(&Y)");
			mi22.Click += onClick_redo;
			mi22.Enabled = false;
			mi23 = new MenuItem("選択範囲をコピー");
			mi23.Click += onClick_Copy;
			mi23.Enabled = false;
			mi24 = new MenuItem("ペースト");
			mi24.Click += onClick_Paste;
			mi24.Enabled = false;
			MenuItem mi25 = new MenuItem("マップサイズ変更");
			mi25.Click += mapEditor.formL.onClick_changeMapSize;
			MenuItem mi26 = new MenuItem("マップチップサイズ変更");
			mi26.Click += mapEditor.formL.onClick_changeChipSize;

			//ツールボタン
			MenuItem mi32 = new MenuItem("消しゴム(&D)");
			mi32.Click += onClick_EraserTool;
			MenuItem mi31 = new MenuItem("表示倍率");
			mi31.Click += onClick;
			mi31.MenuItems.AddRange(mi31b);

			//表示ボタン
			MenuItem mi41 = new MenuItem("グリッド(&G)");
			mi41.Click += onClick_grid;
			mi41.Checked = isGridVisible;
			mi33 = new MenuItem("マップ画像ウィンドウ");
			mi33.Click += onClick_mapImgWindow;
			mi33.Checked = true;
			mi34 = new MenuItem("レイヤーウィンドウ");
			mi34.Click += onClick_layerWindow;
			mi34.Checked = true;

			//トップボタン
			MenuItem mi11 = new MenuItem("ファイル(&F)");
			MenuItem mi12 = new MenuItem("編集(&E)");
			MenuItem mi13 = new MenuItem("表示(&V)");
			MenuItem mi14 = new MenuItem("ツール(&l)");

			//ファイルボタン
			mi11.MenuItems.AddRange(new MenuItem[]{mi1, mi2, mi3, mi4, mi5});
			//編集ボタン
			mi12.MenuItems.AddRange(new MenuItem[]{mi21, mi22, new MenuItem("-"), mi23, mi24, mi25, mi26});
			//表示ボタン
			mi13.MenuItems.AddRange(new MenuItem[]{mi31, mi41, mi33, mi34});
			//ツールボタン
			mi14.MenuItems.AddRange(new MenuItem[]{mi32});

			//全体
			mainMenu.MenuItems.AddRange(new MenuItem[]{mi11, mi12, mi13, mi14});
			
			Menu = mainMenu;
			Closing += onClosing;

			changeTitle(C.mapName);

			// The undo and redo menu items follow the manager's state, so both start disabled
			// until the first edit.
			undoRedoManager.CanUndoChange+=delegate{mi21.Enabled=undoRedoManager.CanUndo;};
			undoRedoManager.CanRedoChange+=delegate{mi22.Enabled=undoRedoManager.CanRedo;};
		}
		
		/*
		 * 各種イベント処理
		 */
		protected override void winClick(object sender, MouseEventArgs e){//マウスクリック時の処理
		}

		//マウスから指が離れたとき
		protected override void winMouseUp(object sender, MouseEventArgs e){
			FormM f = sender as FormM;                   //sender as ほにゃほにゃ で形を取れる
			if(!f.Focused) return;                         //フォーカスが外されたなら処理せえへん・・・

			// stPos comes from the mouse-down handler, so stPos and enPos are the two tile corners
			// of the drag.
			enPos = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);

			Rectangle rec = getCursorRect(stPos, enPos, C.col, C.row);

			// A left drag edits tiles and drops any range selection. A right drag only marks a
			// range and enables Copy. Any other state clears the selection.
			if(isMouseDown == FormClick.Left){
				rangeRect = null;
				mi23.Enabled = false;
				if(C.isKesigom){
					// -1 is written as the erased cell value.
					changeMapChip(rec, -1);
				}else{
					// A single selected chip fills the whole rectangle with one value. A larger
					// chip block is tiled across it by createIdxData.
					if(C.idxRec.Width == 1 && C.idxRec.Height == 1){
						changeMapChip(rec, C.idx);
					}else{
						int[,] sa = createIdxData(rec);
						changeMapChip(rec, sa);
					}
				}
			}else if(isMouseDown == FormClick.Right){
				rangeRect = rec;
				mi23.Enabled = true;
			}else{
				rangeRect = null;
				mi23.Enabled = false;
			}
			
			isMouseDown = FormClick.None;
			repaint();
		}

		//マウスが来たとき
		protected override void winMouseDown(object sender, MouseEventArgs e){//マウスクリック時の処理
			mouseDown(sender, e, 0, 0, C.col, C.row);
		}

		/// <summary>
		/// Fills the rectangle with one value, skipping cells past the map's right or bottom edge.
		/// mapData is indexed [row, column].
		/// </summary>
		void setMapData(int ln, Rectangle rec, int val){
			for(int i=0; i<rec.Height; i++){
				for(int j=0; j<rec.Width; j++){
					if(rec.X+j < C.col && rec.Y+i < C.row){
						C.mapDataList[ln].mapData[rec.Y+i, rec.X+j] = val;
					}
				}
			}
		}

		/// <summary>
		/// Loops over the larger of data's and rec's extents, so a pattern bigger than the dragged
		/// rectangle is still written in full, clipped at the map edge.
		/// </summary>
		void setMapData(int ln, Rectangle rec, int[,] data){
			int row = data.GetLength(0);
			int col = data.GetLength(1);
			int _col = Math.Max(col, rec.Width);
			int _row = Math.Max(row, rec.Height);

			for(int i=0; i<_row; i++){
				for(int j=0; j<_col; j++){
					if(rec.X+j < C.col && rec.Y+i < C.row){
						C.mapDataList[ln].mapData[rec.Y+i, rec.X+j] = data[i, j];
					}
				}
			}
		}

		/// <summary>
		/// Snapshot of a rectangle of the layer. Cells that fall outside the map stay at the int
		/// default of 0.
		/// </summary>
		int[,] getMapData(int ln, Rectangle rec){
			int[,] ret = new int[rec.Height, rec.Width];
			for(int i=0; i<rec.Height; i++){
				for(int j=0; j<rec.Width; j++){
					if(rec.X+j < C.col && rec.Y+i < C.row){
						ret[i, j] = C.mapDataList[ln].mapData[rec.Y+i, rec.X+j];
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Tiles the selected chip block over the rectangle. With gCol 8, idx 10 and a 2x2 block on
		/// a 3x3 drag, row 0 is 10,11,10, row 1 is 18,19,18 and row 2 is 10,11,10. The result is at
		/// least the block's size, so a one-tile click still stamps the whole block.
		/// </summary>
		int[,] createIdxData(Rectangle rec){
			int colMax = C.mapDataList[C.layerNum].gCol;
			int c = Math.Max(rec.Width, C.idxRec.Width);
			int r = Math.Max(rec.Height, C.idxRec.Height);
			int[,] ret = new int[r, c];
			for(int i=0; i<r; i++){
				for(int j=0; j<c; j++){
					ret[i, j] = C.idx+j%C.idxRec.Width+(colMax*(i%C.idxRec.Height));
				}
			}
			return ret;
		}

		void changeMapChip(Rectangle rec, int val){
			object[] o1 = new object[3]{C.layerNum, rec, val};
			Action<int, Rectangle, int>a1 = delegate(int ln, Rectangle re, int va){setMapData(ln, re, va);};

			// The old cells are read before Do runs, so the second setter can write back what the
			// rectangle held before the edit.
			object[] o2 = new object[3]{C.layerNum, rec, getMapData(C.layerNum, rec)};
			Action<int, Rectangle, int[,]>a2 = delegate(int ln, Rectangle re, int[,] dat){setMapData(ln, re, dat);};

			undoRedoManager.Do(a1, o1, a2, o2);
		}

		void changeMapChip(Rectangle rec, int[,] data){
			object[] o1 = new object[3]{C.layerNum, rec, data};
			Action<int, Rectangle, int[,]>a1 = delegate(int lm, Rectangle re, int[,] idxD){setMapData(lm, re, idxD);};
			
			// The snapshot uses the data's size, not rec's, because the pattern may reach past the
			// dragged rectangle. setMapData widens rec to the data's size when restoring.
			Rectangle srec = new Rectangle(rec.X, rec.Y, data.GetLength(1), data.GetLength(0)); //size record
			int[,] befData = getMapData(C.layerNum, srec);

			object[] o2 = new object[3]{C.layerNum, rec, befData};
			Action<int, Rectangle, int[,]>a2 = delegate(int ln, Rectangle re, int[,] dat){setMapData(ln, re, dat);};

			undoRedoManager.Do(a1, o1, a2, o2);
		}
		
		//スクロールした時の処理
		protected override void ScrollBar_Scroll(object sender, ScrollEventArgs e){
			base.ScrollBar_Scroll(sender, e);
		}
		
		//paint
		protected override void OnPaint(PaintEventArgs e){
			// vScreen holds the unscaled layer images and is stretched by mag, while vScreen2
			// holds the grid and cursors at window size.
			Graphics g1 = Graphics.FromImage(vScreen);
			Graphics g2 = Graphics.FromImage(vScreen2);
			
			DoubleBuffered = true;

			g1.Clear(Color.Empty);

			Pen[] pnA = new Pen[4]{Pens.Red, Pens.Blue, Pens.Yellow, Pens.Green};
			for(int i = 0; i < C.layerCnt; i++){
				// Layers are drawn from index 0 up, so higher-index layers cover lower ones.
				C.mapDataList[i].drawMap(g1, slideX, slideY);
			}

			g2.Clear(Color.Empty);
			if(isGridVisible){
				// The grid is drawn on the unscaled overlay, so the scroll offsets are multiplied
				// by mag here.
				drawGrid(g2, (int)(slideX*mag), (int)(slideY*mag), pnA[0]);
			}
			drawCursorChip(g1);
			
			if(mouseOver && isMouseDown != FormClick.None){
				drawCursor(g2, getCursorRect(stPos, enPos, C.col, C.row), 0);
			}
			// Outlines where the current layer's copied block came from, in cursor style 2, while
			// a paste is available.
			if (C.mapDataList[C.layerNum].getPastable()){
				Point pos = C.mapDataList[C.layerNum].copyPos;
				Rectangle r = new Rectangle(pos.X, pos.Y, C.mapDataList[C.layerNum].copyData.GetLength(1), C.mapDataList[C.layerNum].copyData.GetLength(0));
				drawCursor(g2, r, 2);
			}
			if(rangeRect != null){
				drawCursor(g2, (Rectangle)rangeRect, 0);
			}
			e.Graphics.DrawImage(vScreen, 0, 0, vScreen.Width*mag, vScreen.Height*mag);
			e.Graphics.DrawImage(vScreen2, 0, 0, winWidth, winHeight);
			g1.Dispose();
			g2.Dispose();
		}

		/// <summary>
		/// Draws row+1 horizontal and col+1 vertical lines, so the outer border of the map is
		/// included. Coordinates are in window pixels scaled by mag.
		/// </summary>
		void drawGrid(Graphics g, int sx, int sy, Pen sPn){
			for(int i=0; i<=C.row; i++){//横線
				g.DrawLine(sPn, -sx, -sy+i*C.tileHeight*mag, -sx+C.tileWidth*C.col*mag, -sy+i*C.tileHeight*mag);
			}    
			for(int i=0; i<=C.col; i++){ //縦線
				g.DrawLine(sPn, -sx+i*C.tileWidth*mag, -sy, -sx+i*C.tileWidth*mag, -sy+C.tileHeight*C.row*mag);
			}
		}

		/// <summary>
		/// Previews the selected chip block under the mouse tile on the unscaled layer image. The
		/// eraser shows no preview.
		/// </summary>
		void drawCursorChip(Graphics g){
			int colMax = C.mapDataList[C.layerNum].gCol;
			int rowMax = C.mapDataList[C.layerNum].gRow;
			Point idxPos = C.getPosFromIdx(C.idx, colMax);

			Bitmap bitmap1 = C.mapDataList[C.layerNum].bm;
			
			if(mouseOver){
				if(cursor.X < C.col && cursor.Y < C.row){
					int pX = -slideX+cursor.X*C.tileWidth;//cursor.Xは位置、かつC.tileWidth*C.col以下　slideXとかも同じ感じだから省略
					int pY = -slideY+cursor.Y*C.tileHeight;
					int wi = C.tileWidth*C.idxRec.Width;
					int he = C.tileHeight*C.idxRec.Height;

					// The chip index must lie inside this layer's tileset. Otherwise it is clamped
					// to the last chip, and this frame draws nothing.
					if(C.idx < colMax*rowMax){
						if(C.isKesigom){
						}else{
							// The cloned piece of the tileset is disposed right after drawing, so
							// each paint allocates and frees one bitmap.
							Bitmap bitmap2 = bitmap1.Clone(new Rectangle(C.tileWidth*idxPos.X, C.tileHeight*idxPos.Y, C.tileWidth*C.idxRec.Width, C.tileHeight*C.idxRec.Height), bitmap1.PixelFormat);
							g.DrawImage(bitmap2, new Rectangle(pX, pY, wi, he), 0, 0, wi, he, GraphicsUnit.Pixel, ia);
							bitmap2.Dispose();
						}
					}else{
						C.idx = colMax*rowMax-1;
					}
				}
			}
		}

		/// <summary>
		/// Updates the shared tile size and map dimensions, then resizes the scroll range to the
		/// map's pixel size.
		/// </summary>
		public void changeGrid(int sWidth, int sHeight, int sCol, int sRow){
			C.tileWidth = sWidth;
			C.tileHeight = sHeight;
			C.col = sCol;
			C.row = sRow;
			initScrollBar(sCol*sWidth, sRow*sHeight);
		}

		protected override void OnLoad(EventArgs e){
			ClientSize = new Size(scw, sch);
			// The scroll range is the whole map in unscaled pixels.
			this.initScrollBar(C.col*C.tileWidth, C.row*C.tileHeight);
			}

		void onClick_undo(object sender, EventArgs e){
			undoRedoManager.Undo();
			repaint();
		}

		void onClick_redo(object sender, EventArgs e){
			undoRedoManager.Redo();
			repaint();
		}

		void onClick_grid(object sender, EventArgs e){
			MenuItem mi = sender as MenuItem;
			// The menu check and the flag are flipped together, so they stay equal only while this
			// handler is the only writer.
			mi.Checked = !mi.Checked;
			isGridVisible = !isGridVisible;
			repaint();
		}

		void onClick_mapImgWindow(object sender, EventArgs e){
			MenuItem mi = sender as MenuItem;
			mi.Checked = !mi.Checked;
			if(mi.Checked){
				mapEditor.formS.Show();
			}else{
				mapEditor.formS.Hide();
			}
		}

		void onClick_layerWindow(object sender, EventArgs e){
			MenuItem mi = sender as MenuItem;
			mi.Checked = !mi.Checked;
			if(mi.Checked){
				mapEditor.formL.Show();
			}else{
				mapEditor.formL.Hide();
			}
		}
		
		void onClick_N(object sender, EventArgs e){//新規作成
			formN = new FormN();
			formN.Show();
		}

		void onClick_EraserTool(object sender, EventArgs e){//消しゴムツール
			MenuItem mi = sender as MenuItem;
			mi.Checked = !mi.Checked;
			// The eraser state lives in C, which winMouseUp and drawCursorChip read.
			C.isKesigom = mi.Checked;
			if(C.isKesigom){
				this.Cursor = C.kesiImg;
			}else{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Copies the right-dragged range of the current layer into copyData, remembers its
		/// top-left as copyPos, marks the layer pastable, and clears the selection.
		/// </summary>
		void onClick_Copy(object sender, EventArgs e){//コピー
			if(rangeRect==null) return;
			Rectangle r = (Rectangle)rangeRect;
			C.mapDataList[C.layerNum].copyData = new int[r.Height, r.Width];
			for(int i=0; i<r.Height; i++){
				for(int j=0; j<r.Width; j++){
					// Reads mapData directly, without the map-edge check the other helpers use.
					C.mapDataList[C.layerNum].copyData[i, j] = C.mapDataList[C.layerNum].mapData[r.Y+i, r.X+j];
				}
			}
			C.mapDataList[C.layerNum].copyPos = new Point(r.X, r.Y);
			C.mapDataList[C.layerNum].changePastable();
			rangeRect = null;
			mi23.Enabled = false;
		}
			
		/// <summary>
		/// Pasting needs both copied data on the current layer and a right-drag selection. The copy
		/// lands at the selection's top-left at the copied size, through changeMapChip, so it can
		/// be undone.
		/// </summary>
		void onClick_Paste(object sender, EventArgs e){//ペースト
			if (!C.mapDataList[C.layerNum].getPastable()){
				return;
			}
			if(rangeRect == null) return;
			Rectangle re = (Rectangle)rangeRect;
			Rectangle r = new Rectangle(re.X, re.Y, C.mapDataList[C.layerNum].copyData.GetLength(1), C.mapDataList[C.layerNum].copyData.GetLength(0));
			changeMapChip(r, C.mapDataList[C.layerNum].copyData);
			repaint();
		}
		
		void onClick_Om(object sender, EventArgs e){//開く
			func fn = new func(openMapDataFile);
			C.openFile(fn, "txtファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*", "読み込むマップデータファイルを選択してください");
		}

		void openMapDataFile(String fn){
			// newCreate, run by setMapData, marks the map unsaved and clears the history, since
			// earlier actions refer to the replaced map's data; the path is set afterwards.
			C.setMapData(fn, "utf-8");

			// The title is set from the file name part of the path.
			C.mapDataPath = fn;

			C.mapName = Path.GetFileName(C.mapDataPath);
			changeTitle(C.mapName);
		}
		
		public void changeTitle(String str){
			this.Text = str + "  -  マップエディター";
		}

		void onClick(object sender, EventArgs e){
		}

		void onClick_S(object sender, EventArgs e){
			saveChange();
		}
		
		void onClick_A(object sender, EventArgs e){//名前を付けて保存およびダイアログ
			writeNewFile();	
		}
		
		bool saveChange(){
			bool ret = true;
			// This placeholder path means the map has not been saved yet, so saving falls back to
			// Save As. The result is false only when that dialog is cancelled.
			if(C.mapDataPath == "未"){
				ret = writeNewFile();
			}else{
				C.writeTxtFile(C.mapDataPath, "utf-8");
			}
			return ret;
		}
		
		bool writeNewFile(){
			bool ret = true;
			SaveFileDialog sfd = new SaveFileDialog();
			
			/*はじめのファイル名を指定する*/
			sfd.FileName = "無題.txt";
			
			/*はじめに表示されるフォルダを指定する*/
			sfd.InitialDirectory = @"C:\";
			
			/*[ファイルの種類]に表示される選択肢を指定する*/
			sfd.Filter = "マップデータファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*";
			
			/*[ファイルの種類]ではじめに選択されるものを指定する*/
			sfd.FilterIndex = 1;
			
			/*ダイアログボックスのタイトルを指定する*/
			sfd.Title = "保存先のファイルを選択してください";
			
			/*ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする*/
			sfd.RestoreDirectory = true;
			
			/*既に存在するファイル名を指定したとき警告する*/
			/*デフォルトでTrueなので指定する必要はない*/
			sfd.OverwritePrompt = true;
			
			/*存在しないパスが指定されたとき警告を表示する*/
			/*デフォルトでTrueなので指定する必要はない*/
			sfd.CheckPathExists = true;
			
			/*ダイアログを表示する*/
			DialogResult result = sfd.ShowDialog();
			
			if(result == DialogResult.OK){
				/*OKボタンがクリックされたとき、選択されたファイルに保存する*/
				C.mapDataPath = sfd.FileName;
				C.writeTxtFile(C.mapDataPath, "utf-8");
				
				C.mapName = Path.GetFileName(C.mapDataPath);
				changeTitle(C.mapName);
			}else if(result == DialogResult.Cancel){
				/*キャンセルされたとき*/
				ret = false;
			}
			// Returns false only on Cancel; other dialog results count as success.
			return ret;
		}
		
		/// <summary>
		/// Yes saves and keeps the window open if the save dialog is cancelled. No closes without
		/// saving. Cancel keeps the window open.
		/// </summary>
		protected void onClosing(object sender, CancelEventArgs e){
			bool cl = false;
			DialogResult result = MessageBox.Show(C.mapName+"への変更を保存しますか？","mapEditor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if(result == DialogResult.Cancel)cl = true;
			if(result == DialogResult.Yes)cl = !saveChange();//falseが帰って来たらキャンセル
			e.Cancel = cl;
		}
		
		protected void onExit(object sender, EventArgs e){//終了
			Close();
		}
	}
}
