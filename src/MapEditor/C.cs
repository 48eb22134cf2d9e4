/*
 * Holds the map chip editor's shared state: window sizes, the layer list and its counts, the map's
 * size in chips, the picked chip block, the map file path and the eraser switch. Every window
 * reads and writes the same static fields. The coordinate helpers turn screen pixels into chip
 * positions and chip positions into row-major indexes and back. setMapData reads a text map file
 * into the layers by driving the editor's windows, and writeTxtFile writes the same line layout
 * back. Tests reset these fields by hand because they outlive any window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace mapEditor
{
    /// <summary>
    /// プログラム全体で共有する状態、大きさ、補助メソッド。
    /// </summary>
    public static class C
    {
        //ウィンドウのクライアントサイズ
        public const int W_WIDTH = 640;
        public const int W_HEIGHT = 480;
        public const int SW_WIDTH = 380;
        public const int SW_HEIGHT = 280;
        public const int LW_WIDTH = 280;
        public const int LW_HEIGHT = 260;

        //レイヤー
        public static List<Layer> mapDataList = new List<Layer>();
        /// <summary>
        /// Index into mapDataList of the layer being edited.
        /// </summary>
        public static int layerNum = 0;
        /// <summary>
        /// Number of layers that are written out; writeTxtFile loops up to this count, not up to
        /// mapDataList.Count.
        /// </summary>
        public static int layerCnt = 0;

        //マップの列数・行数とマップチップの大きさ
        public static int col = 20;
        public static int row = 15;
        public static int tileWidth = 32;
        public static int tileHeight = 32;

        //選択中のマップチップ
        public static int idx = 0;
        /// <summary>
        /// The picked block in chip units on the sheet. A drag from chip (3,1) back to (1,0) gives
        /// the top-left corner (1,0), width 3 and height 2.
        /// </summary>
        public static Rectangle idxRec = new Rectangle(0, 0, 1, 1);

        //マップデータファイル　"未" は一度も保存していない
        public static string mapDataPath = "未";
        public static string mapName = "無題";

        //消しゴム
        public static bool isKesigom = false;
        /// <summary>
        /// Cursor that the map window takes while the eraser is on.
        /// </summary>
        public static Cursor kesiImg = Cursors.Cross;

        /// <summary>
        /// 画面上の座標をマップチップの位置に変換する。BasicForm.drawCursor の逆。
        /// </summary>
        public static Point getTileCoordinate(Point p, int slideX, int slideY, float mag)
        {
            // Dividing by mag first undoes the zoom, slide adds the scroll offset in map pixels,
            // and the tile size gives the chip. Floor keeps positions left of or above the map at
            // -1 rather than rounding them to 0. Example: p.X = 70, mag = 2, slideX = 0, tileWidth
            // = 32 gives 35 / 32, so column 1.
            int x = (int)Math.Floor((p.X / mag + slideX) / tileWidth);
            int y = (int)Math.Floor((p.Y / mag + slideY) / tileHeight);
            return new Point(x, y);
        }

        /// <summary>
        /// Row-major order. Chip (2,1) on a sheet 4 chips wide gives 1 * 4 + 2 = 6.
        /// </summary>
        public static int getIdxFromPos(Point p, int colCount)
        {
            return p.Y * colCount + p.X;
        }

        public static Point getPosFromIdx(int sIdx, int colCount)
        {
            // Inverse of getIdxFromPos: 6 with 4 columns gives (2,1). A colCount of 0 throws
            // DivideByZeroException.
            return new Point(sIdx % colCount, sIdx / colCount);
        }

        public static void ErrorMessage(string str)
        {
            MessageBox.Show(str, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// すべての文字列が１以上の整数なら true。
        /// </summary>
        public static bool checkAllText(string[] text)
        {
            foreach (string t in text)
            {
                int v;
                if (!int.TryParse(t, out v) || v < 1) return false;
            }
            return true;
        }

        /// <summary>
        /// Expects text that checkAllText has accepted; otherwise int.Parse throws FormatException.
        /// </summary>
        public static int[] convertAllTextToInt(string[] text)
        {
            int[] ret = new int[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                ret[i] = int.Parse(text[i]);
            }
            return ret;
        }

        /// <summary>
        /// ファイルを開くダイアログを出し、選ばれたファイル名を fn に渡す。
        /// </summary>
        public static void openFile(func fn, string filter, string title)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = filter;
            ofd.Title = title;
            // Puts the process's current directory back after the dialog, so relative paths used
            // later resolve as before.
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                fn(ofd.FileName);
            }
        }

        /// <summary>
        /// マップデータファイルを読み込む。
        /// 1行目: マップチップ幅,マップチップ高さ,列数,行数　2行目: レイヤー数
        /// 以降レイヤーごとに: レイヤー名、マップ画像のパス、行数分のマップチップ番号（-1 は空）
        /// </summary>
        public static void setMapData(string path, string encodingName)
        {
            // An encoding name the platform does not know makes GetEncoding throw before the file
            // is read.
            string[] lines = File.ReadAllLines(path, Encoding.GetEncoding(encodingName));
            // The first line holds chip width, chip height, columns and rows in that order.
            // newCreate rebuilds the map from it, and the loops below then rely on row and col as
            // it set them.
            mapEditor.newCreate(convertAllTextToInt(lines[0].Split(',')));
            int cnt = int.Parse(lines[1]);
            int n = 2;
            for (int i = 0; i < cnt; i++)
            {
                // The new map already has layer 0; every later layer is appended first so that
                // mapDataList[i] exists.
                if (i > 0) mapEditor.formL.AddLayer();
                mapEditor.formL.setlayerFocus(i);
                // The name line and then the image path line, each consumed by advancing n.
                mapDataList[i].changeLayerName(lines[n++]);
                mapDataList[i].changeImg(lines[n++]);
                for (int r = 0; r < row; r++)
                {
                    // A line with fewer than col cells throws IndexOutOfRangeException, and extra
                    // cells are ignored. A value of -1 marks an empty cell.
                    string[] cells = lines[n++].Split(',');
                    for (int c = 0; c < col; c++)
                    {
                        mapDataList[i].mapData[r, c] = int.Parse(cells[c]);
                    }
                }
            }
            // Focus returns to the first layer before the sheet window is refreshed and the map
            // repainted.
            mapEditor.formL.setlayerFocus(0);
            mapEditor.formS.init_A();
            mapEditor.form.repaint();
        }

        /// <summary>
        /// マップデータファイルを書き出す。形式は setMapData と同じ。
        /// </summary>
        public static void writeTxtFile(string path, string encodingName)
        {
            // The false argument overwrites any existing file instead of appending to it.
            using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding(encodingName)))
            {
                sw.WriteLine(tileWidth + "," + tileHeight + "," + col + "," + row);
                // Writes layerCnt, the same count the loop below uses, so the reader's count
                // matches the blocks that follow.
                sw.WriteLine(layerCnt);
                for (int i = 0; i < layerCnt; i++)
                {
                    sw.WriteLine(mapDataList[i].layerName);
                    sw.WriteLine(mapDataList[i].imgPath);
                    for (int r = 0; r < row; r++)
                    {
                        string[] cells = new string[col];
                        for (int c = 0; c < col; c++)
                        {
                            // Empty cells are written as "-1", so a row can read
                            // "-1,-1,-1,-1,-1,0,...".
                            cells[c] = mapDataList[i].mapData[r, c].ToString();
                        }
                        sw.WriteLine(string.Join(",", cells));
                    }
                }
            }
        }
    }
}
