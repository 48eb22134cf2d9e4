/*
 * One map layer as a panel: a row of controls (title label, visibility toggle, up/down, image and
 * trash buttons) plus the layer's tile grid and the tileset image that grid refers to. The
 * constructor loads the embedded default tileset, builds the controls, fills the grid with -1 and
 * cuts the tileset into tile-sized chips. mapData stores, for each row and column, an index into
 * mapChipImg, and drawMap paints those chips offset by the scroll position. Tile size and grid
 * size come from the shared static C, and image changes refresh the other windows through the
 * static forms on mapEditor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace mapEditor {
    public class Layer : Panel {
        /// <summary>
        /// Indexed [row, column]. A value of -1 marks an empty cell; any other value is an index
        /// into mapChipImg.
        /// </summary>
        public int[,] mapData;
        public int[,] copyData;
        public Point copyPos;
        /// <summary>
        /// The tileset after readImg, stretched where needed to at least two tiles wide and one
        /// tile high.
        /// </summary>
        public Bitmap bm;
        /// <summary>
        /// Chips in row-major order: the chip at tile row r, column c of bm sits at gCol * r + c.
        /// </summary>
        public Bitmap[] mapChipImg;
        public string layerName;
        /// <summary>
        /// Position among the layers. changeOrder copies it into the ids of the child controls.
        /// </summary>
        public int order;
        private int w;
        private int h;

        public MyButton buImgLoad;
        public MyLabel laLayerTitle;
        public MyButton buTrash;
        public MyButton buUp;
        public MyButton buDown;


        /// <summary>
        /// Set only by changePastable and read through getPastable; nothing in this class resets it
        /// to false.
        /// </summary>
        public bool existsCopyData = false;
        /// <summary>
        /// Chip columns and rows of bm. These defaults are replaced as soon as createMapChip runs
        /// in the constructor.
        /// </summary>
        public int gCol = 2;
        public int gRow = 1;

        /// <summary>
        /// The value kara.bmp acts as a marker rather than a file: readImg loads the embedded
        /// resource for it, and changeImg shows a fixed title instead of the name.
        /// </summary>
        public string imgName = "kara.bmp";

        public string imgPath = "kara.bmp";
        /// <summary>
        /// When false, drawMap paints nothing for this layer, while the grid data stays as it is.
        /// </summary>
        public bool isVisible = true;

        /// <summary>
        /// レイヤーを１枚分作る
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="sh"></param>
        /// <param name="sName"></param>
        /// <param name="sOrder"></param>
        public Layer(int sw,int sh,string sName,int sOrder)
        {
            w = sw;
            h = sh;
            order = sOrder;
            // imgPath still holds the marker at this point, so this loads the embedded default
            // tileset into bm.
            readImg(imgPath);


            layerName = sName;

            Assembly assm = Assembly.GetExecutingAssembly();
            Bitmap icon = new Bitmap(assm.GetManifestResourceStream("mapEditor.trash.png"));
            icon = ResizeBitmap(icon, 20, 20, InterpolationMode.NearestNeighbor);

            //フォームクラスのインスタンスを作成する
            RadioButton rbVisible;
            // Every id-carrying control starts with sOrder as its id. The two-argument MyButton
            // constructor also sets isUp, which is true only for the up button.
            laLayerTitle = new MyLabel(sOrder);
            rbVisible = new RadioButton();
            buUp = new MyButton(sOrder, true);
            buDown = new MyButton(sOrder, false);
            buImgLoad = new MyButton(sOrder, false);
            buTrash = new MyButton(sOrder);

            laLayerTitle.Text = layerName;
            rbVisible.Text = "可視";
            buUp.Text = "▲";
            buDown.Text = "▼";
            buImgLoad.Text = imgName;
            rbVisible.Appearance = Appearance.Button;

            // With AutoCheck off, a click does not flip Checked by itself; onClick_raVisible flips
            // it along with the caption and isVisible.
            rbVisible.AutoCheck = false;

            laLayerTitle.Location = new Point(76,20);
            buUp.Location = new Point(192,5);
            buDown.Location = new Point(192,25);

            buImgLoad.Location = new Point(5,5);
            buTrash.Location = new Point(217,8);

            buUp.Size = new Size(20,20);
            buDown.Size = new Size(20,20);
            buTrash.Size = new Size(32,32);
            buTrash.Image = icon;

            rbVisible.Location = new Point(5,25);
            rbVisible.Size = new Size(64,20);

            buImgLoad.Size = new Size(64,20);


            //フォームにコントロールを追加する
            Controls.Add(laLayerTitle);
            Controls.Add(rbVisible);
            Controls.Add(buUp);
            Controls.Add(buDown);
            Controls.Add(buImgLoad);
            Controls.Add(buTrash);


            BackColor = SystemColors.Control;
            Size = new Size(w, h);
            BorderStyle = BorderStyle.FixedSingle;

            rbVisible.Click +=new EventHandler(onClick_raVisible);
            buImgLoad.Click += new EventHandler(onClick_buImgLoad);

            // The grid is sized from C.row and C.col first. createMapChip then reads the image at
            // imgPath again before slicing it into chips.
            initMapData();
            createMapChip(imgPath);
        }

        /// <summary>
        /// レイヤーのコピーが貼り付けられるかどうかのフラグを変更し，編集メニューのコピーの活性を変更
        /// </summary>
        public void changePastable()
        {
            // A copy always leaves copy data behind, so the flag and the Paste item are set, not
            // toggled: copying again keeps Paste enabled.
            existsCopyData = true;
            mapEditor.form.mi24.Enabled = true;
        }
        public bool getPastable()
        {
            return existsCopyData;
        }
        /// <summary>
        /// 当該レイヤーの画像の列数と行数を登録する
        /// </summary>
        /// <param name="sCol"></param>
        /// <param name="sRow"></param>
        public void setgColRow( int sCol,int sRow)
        {
            // These values last only until the next createMapChip, which recomputes both from the
            // size of bm.
            gCol = sCol;
            gRow = sRow;
            Console.WriteLine("gCOl" + gCol + "gRow" + gRow);
        }

        /// <summary>
        /// レイヤー順，下から何番目かの情報も変えてあげる
        /// </summary>
        /// <param name="sOrder"></param>
        public void changeOrder(int sOrder)
        {
            // All five id-carrying controls are updated together, because their handlers look up
            // the layer by id, as onClick_buImgLoad does with getId.
            order = sOrder;
            buTrash.setId(sOrder);
            buUp.setId(sOrder);
            buImgLoad.setId(sOrder);
            buDown.setId(sOrder);
            laLayerTitle.setId(sOrder);
        }


        /// <summary>
        /// ビットマップを読み込む画像が，マップチップ2枚分の幅未満だったらその幅にリサイズして，
        /// マップチップ1枚分の高さ未満だったらその高さにリサイズする．
        /// </summary>
        /// <param name="imgPath"></param>
        private void readImg(string imgPath)
        {
            int w,h;
            // The marker string selects the embedded resource; any other value is opened as a file
            // path. If new Bitmap throws because the file cannot be read as an image, bm is left
            // as it was.
            if (imgPath == "kara.bmp")
            {
                Assembly assm = Assembly.GetExecutingAssembly();
                bm = new Bitmap(assm.GetManifestResourceStream("mapEditor.kara.bmp"));

            }
            else
            {
                bm = new Bitmap(imgPath);
            }
            // Example with 32 by 32 tiles: a 48 by 20 image becomes max(48, 64) = 64 by max(20,
            // 32) = 32 and is stretched to that size. createMapChip therefore gets at least two
            // columns and one row.
            w = Math.Max(bm.Width, C.tileWidth*2);
            h = Math.Max(bm.Height, C.tileHeight);
            bm = ResizeBitmap(bm, w, h, InterpolationMode.NearestNeighbor);
        }
        /// <summary>
        /// マップデータを初期化する，ようはマップの大きさを変える．
        /// </summary>
        private void initMapData(){
            // Every cell is filled with -1 because 0 is a valid chip index. The previous grid is
            // replaced, not resized.
            mapData = new int[C.row, C.col];
            for (int r = 0; r < C.row; r++)
            {
                for (int c = 0; c < C.col; c++)
                {
                    mapData[r, c] = -1;
                }
            }
        }

        private void sizeChange()
        {
            int xLen = mapData.GetLength(0);
            int yLen = mapData.GetLength(1);
        }

        /// <summary>
        /// 画像ファイルを指定してマップチップを作成
        /// </summary>
        /// <param name="file"></param>
        public void createMapChip(string file)
        {
            //画像ファイルを読み込む
            readImg(file);
            createMapChip();
        }
        /// <summary>
        /// Integer division drops partial tiles: a 100-pixel-wide image with 32-pixel tiles gives 3
        /// columns, and the rightmost 4 pixels are never cut.
        /// </summary>
        public void createMapChip()
        {
            //画像の横と縦のマップチップ数を登録
            gCol = bm.Width / C.tileWidth;
            gRow = bm.Height / C.tileHeight;
            //配列を作り，切り取った画像をそこに突っ込む
            mapChipImg = new Bitmap[gCol * gRow];
            for (int r = 0; r < gRow; r++)
            {
                for (int c = 0; c < gCol; c++)
                {
                    // Each chip is a separate copy of one tile-sized rectangle in the tileset's
                    // pixel format. For example, r = 1 and c = 2 with gCol = 4 lands at index 6.
                    mapChipImg[gCol * r + c] = bm.Clone(new Rectangle(C.tileWidth * c,
                                                                        C.tileHeight * r,
                                                                        C.tileWidth,
                                                                        C.tileHeight),
                                                                        bm.PixelFormat);
                }
            }
        }

        /// <summary>
        /// レイヤータイトルをラベルの書き換えと共に書き換える
        /// </summary>
        /// <param name="sln"></param>
        public void changeLayerName(string sln)
        {
            layerName = sln;
            laLayerTitle.Text = sln;
        }


        /// <summary>
        /// 実際にマップ画像を描いてマップデータに応じて各マップチップを貼り付ける．再描画時に実行
        /// </summary>
        /// <param name="g"></param>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        public void drawMap(Graphics g,int sx,int sy)
        {
            if (!isVisible)
            {
                return;
            }
            // mapData must have at least C.row rows and C.col columns here, or indexing throws.
            for  (int r = 0; r < C.row; r++)
            {
                for (int c = 0; c < C.col; c++)
                {
                    if (mapData[r, c] == -1)
                    {
                        continue;
                    }
                    // Indices past the last chip can remain after switching to a smaller tileset.
                    // They are skipped but kept in mapData, so they show again if a large enough
                    // tileset is loaded.
                    if (mapData[r, c] < gCol * gRow)
                    {
                        // The cell position minus the scroll offset: with 32-pixel tiles, column 3
                        // and sx = 40, the chip is drawn at x = 96 - 40 = 56, scaled to exactly
                        // one tile.
                        g.DrawImage(mapChipImg[mapData[r, c]], -sx+c * C.tileWidth, -sy+r * C.tileHeight,C.tileWidth,C.tileHeight);
                    }
                   
                }
            }

        }

        /// <summary>
        /// グリッドの行数、列数を与えたら、マップデータコピーしておいて、その後グリッドサイズを変更する->対象行、列に合致すれば、コピーした値を突っ込む
        /// </summary>
        /// <param name="sCol"></param>
        /// <param name="sRow"></param>
        public void changeMapSize(int sCol,int sRow)
        {
            // The new grid starts as all -1, so cells beyond the overlap with the old grid come
            // out empty.
            int[,] copy = new int[sRow, sCol];
            for (int r = 0; r < sRow; r++)
            {
                for (int c = 0; c < sCol; c++)
                {
                    copy[r, c] = -1;
                }
            }
            // Only the overlap of the requested size with C.row by C.col is copied, and C.row by
            // C.col is read as the current size of mapData.
            int cols = Math.Min(sCol, C.col);
            int rows = Math.Min(sRow, C.row);
            
            // Example: a map of 10 columns and 8 rows resized to 6 columns and 12 rows copies
            // columns 0-5 of rows 0-7. Rows 8-11 stay -1 and columns 6-9 are dropped.
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    copy[r, c] = mapData[r, c];
                }
            }
            mapData = copy;
        }

        /// <summary>
        /// 画像を換える
        /// </summary>
        /// <param name="fn"></param>
        public void changeImg(string fn)
        {
            // Path, name and button caption are set before loading. If loading throws, the
            // exception is only written to the console, the caption shows the new name, and bm and
            // the chips may keep their previous content.
            imgPath = fn;
            imgName = Path.GetFileName(imgPath);
            buImgLoad.Text = imgName;
            try
            {
                createMapChip(imgPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            
            // The FormS scroll range comes from the bitmap of the layer at C.layerNum. The main
            // form's range is the full map in pixels: columns times tile width by rows times tile
            // height.
            mapEditor.formS.initScrollBar(C.mapDataList[C.layerNum].bm.Width, C.mapDataList[C.layerNum].bm.Height);
            mapEditor.form.initScrollBar(C.col * C.tileWidth, C.row * C.tileHeight);
            mapEditor.form.repaint();
            mapEditor.formS.init_A();
            // The marker path gets a fixed default title; any other file shows its file name.
            if (imgPath == "kara.bmp")
            {
                mapEditor.formS.changeTitle("初期画像");
            }
            else
            {
                mapEditor.formS.changeTitle(imgName);
            }
        }

        private void onClick_raVisible(object sender,EventArgs sa)
        {
            // The current caption text decides which way the toggle goes, and isVisible is set to
            // match it.
            RadioButton rbVisible = sender as RadioButton;
            rbVisible.Checked = !rbVisible.Checked;
            if (rbVisible.Text == "可視")
            {
                rbVisible.Text = "不可視";
                isVisible = false;
                mapEditor.form.repaint();
            }
            else
            {
                rbVisible.Text = "可視";
                isVisible = true;
                // Both branches repaint the main form so that drawMap runs again with the new
                // isVisible.
                mapEditor.form.repaint();

            }
        }

        private void onClick_buImgLoad(object sender,EventArgs e)
        {
            // The button's id is this layer's order, and that layer is focused before the file
            // dialog is opened.
            MyButton mb = sender as MyButton;
            mapEditor.formL.setlayerFocus(mb.getId());
            changeImg2();
        }
        public void changeImg2()
        {
            // changeImg is wrapped in the func delegate and passed to C.openFile with the image
            // filter and dialog title, and it receives the chosen file name.
            func cImg = changeImg;
            C.openFile(cImg, 
                        "画像ファイル(*.bmp;*.gif;*.png)|*.bmp;*.gif;*.png|すべてのファイル(*.*)|*.*", 
                        "読み込む画像ファイルを選択してください");
        }

        /// <summary>
        /// ビットマップを指定サイズにリサイズする．8bppインデックス画像の場合は同じ形式・パレットのビットマップを返す
        /// </summary>
        /// <param name="original"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="interpolationMode"></param>
        /// <returns></returns>
        private Bitmap ResizeBitmap(Bitmap original, int width, int height, InterpolationMode interpolationMode)
        {
            // Draws original scaled into a new bitmap. For 8bpp indexed input, the drawn image is
            // then converted back to 8bpp using the source palette.
            Bitmap result, resized;
            Graphics g = null;
            try
            {
                PixelFormat format = original.PixelFormat;
                if ((original.PixelFormat & PixelFormat.Indexed) != 0)
                {
                    // Graphics.FromImage cannot draw onto an indexed bitmap, so indexed sources are
                    // first drawn into a 24bpp image.
                    format = PixelFormat.Format24bppRgb;
                }
                resized = new Bitmap(width, height, format);
                RectangleF destRect = new RectangleF(0f, 0f, width, height);
                // The half-pixel offset on the source rectangle aligns nearest-neighbour sampling
                // with pixel centres, so scaled pixels at the edges keep the same size as the
                // rest.
                RectangleF srcRect = new RectangleF(-0.5f, -0.5f, original.Width, original.Height);
                g = Graphics.FromImage(resized);
                g.Clear(Color.Transparent);
                g.InterpolationMode = interpolationMode;
                g.DrawImage(original, destRect, srcRect, GraphicsUnit.Pixel);
            }
            finally
            {
                // g is released even when drawing throws, and the exception still reaches the
                // caller.
                if (g != null)
                {
                    g.Dispose();
                }
            }
            if (original.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                result = new Bitmap(resized.Width, resized.Height, PixelFormat.Format8bppIndexed);
                ColorPalette palette = result.Palette;
                // Copies the source palette, which may hold fewer than 256 colours, into the 8bpp
                // result entry by entry.
                Color[] entries = original.Palette.Entries;
                for (int i = 0; i < entries.Length; i++)
                {
                    palette.Entries[i] = entries[i];
                }
                result.Palette = palette;
                // Both bitmaps are locked in their own formats. Pixels are processed in managed
                // byte arrays that are copied in and out with Marshal.Copy.
                BitmapData srcData = resized.LockBits(new Rectangle(0, 0, resized.Width, resized.Height), ImageLockMode.ReadWrite, resized.PixelFormat);
                BitmapData dstData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.ReadWrite, result.PixelFormat);
                // Each 24bpp pixel becomes the index of the nearest palette colour.
                byte[] src = new byte[srcData.Stride * resized.Height];
                byte[] dst = new byte[dstData.Stride * result.Height];
                Marshal.Copy(srcData.Scan0, src, 0, src.Length);
                // Maps each ARGB value to its chosen index, so each distinct colour searches the
                // palette only once.
                Dictionary<int, byte> indexOf = new Dictionary<int, byte>();
                for (int y = 0; y < result.Height; y++)
                {
                    for (int x = 0; x < result.Width; x++)
                    {
                        // Each 24bpp row is stride bytes long, with pixels stored as blue, green,
                        // red. With stride 196, pixel x = 2, y = 1 starts at 196 + 6 = 202.
                        int p = y * srcData.Stride + x * 3;
                        Color c = Color.FromArgb(src[p + 2], src[p + 1], src[p]);
                        byte index;
                        if (!indexOf.TryGetValue(c.ToArgb(), out index))
                        {
                            // Uses squared RGB distance with a strict less-than, so the lower
                            // palette index wins a tie. A distance of zero is an exact match.
                            int best = int.MaxValue;
                            for (int i = 0; i < palette.Entries.Length; i++)
                            {
                                Color e = palette.Entries[i];
                                int d = (e.R - c.R) * (e.R - c.R) + (e.G - c.G) * (e.G - c.G) + (e.B - c.B) * (e.B - c.B);
                                if (d < best)
                                {
                                    best = d;
                                    index = (byte)i;
                                }
                            }
                            indexOf[c.ToArgb()] = index;
                        }
                        // The 8bpp rows use their own stride, with one byte per pixel.
                        dst[y * dstData.Stride + x] = index;
                    }
                }
                Marshal.Copy(dst, 0, dstData.Scan0, dst.Length);
                result.UnlockBits(dstData);
                resized.UnlockBits(srcData);
                resized.Dispose();
            }
            else
            {
                // Any format other than 8bpp indexed returns the drawn bitmap itself, so 1bpp or
                // 4bpp indexed input comes back as 24bpp.
                result = resized;
            }
            return result;
        }

    }
}
