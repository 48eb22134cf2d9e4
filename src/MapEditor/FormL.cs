/*
 * A layer panel window that shows one Layer control for each entry of C.mapDataList, stacked so
 * that the highest list index sits at the top. Adding, deleting and reordering layers update
 * C.layerCnt, each layer's order and the panel positions together, and each of these recomputes
 * Location from slideY so the panels follow the vertical scroll bar. Clicking a panel or its title
 * sets C.layerNum, highlights that panel in aqua, and refreshes the image window (formS) and the
 * main window (form). The window also opens the map-size and chip-size dialogs and applies their
 * results to every layer. Closing it only hides it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C = mapEditor.C;

namespace mapEditor
{
    public class FormL : BasicForm
    {
        /// <summary>
        /// Size of each layer panel; PANEL_HEIGHT is also the vertical step between stacked panels.
        /// </summary>
        public readonly int PANEL_WIDTH = 256;
        public readonly int PANEL_HEIGHT = 52;
        /// <summary>
        /// The client size requested at construction, applied again in OnLoad.
        /// </summary>
        private int scw;
        private int sch;
        public FormL(int sw, int sh) : base(sw, sh)
        {
            scw = sw;
            sch = sh;

            MenuItem rEdit = new MenuItem("レイヤーを追加");
            mainMenu.MenuItems.AddRange(new MenuItem[] { rEdit });

            Menu = mainMenu;
            changeTitle("レイヤー１");

            rEdit.Click += new EventHandler(onClick_AddLayer);

            // Creates the first layer, so mapDataList has an entry at index 0 when the next line
            // highlights it.
            AddLayer();

            C.mapDataList[0].BackColor = Color.Aqua;
            // Only vertical scrolling is used here, so the horizontal bar is taken off the form.
            this.Controls.Remove(hScrollBar);
        }

        private void onClick_AddLayer(object sender, EventArgs e)
        {
            AddLayer();
        }

        /// <summary>
        /// レイヤーを追加する。
        /// </summary>
        public void AddLayer()
        {
            // The count goes up first, so the name number and the zero-based order C.layerCnt-1
            // match the new entry. That order equals the entry's list index only while the list
            // length equals C.layerCnt before the call.
            C.layerCnt++;
            string layerName = "レイヤー" + C.layerCnt;

            Layer layer = new Layer(PANEL_WIDTH, PANEL_HEIGHT, layerName, C.layerCnt - 1);
            C.mapDataList.Add(layer);
            for (int i = 0; i < C.layerCnt; i++)
            {
                // Index i is placed at PANEL_HEIGHT*(layerCnt-i-1)-slideY. Example: with 3 layers
                // and no scroll, index 2 sits at y=0 and index 0 at y=104.
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
            }

            // Only the new panel is added and wired here; earlier panels got their handlers when
            // they were created.
            this.Controls.Add(C.mapDataList[C.mapDataList.Count - 1]);
            C.mapDataList[C.mapDataList.Count - 1].Click += new EventHandler(onClick_layer);
            C.mapDataList[C.mapDataList.Count - 1].buTrash.Click += new EventHandler(onClick_buTrash);
            C.mapDataList[C.mapDataList.Count - 1].buUp.Click += new EventHandler(onClick_buUpDown);
            C.mapDataList[C.mapDataList.Count - 1].buDown.Click += new EventHandler(onClick_buUpDown);
            C.mapDataList[C.mapDataList.Count - 1].laLayerTitle.DoubleClick += new EventHandler(onDoubleClick_laLayerTitle);
            //レイヤー名をクリックするとレイヤー番号変えるように -> レイヤー切り替え
            C.mapDataList[C.mapDataList.Count - 1].laLayerTitle.Click += new EventHandler(onClick_layer);

            // The scroll content height is the number of panels times PANEL_HEIGHT.
            initScrollBar(7, PANEL_HEIGHT * C.layerCnt);

            Closing += new CancelEventHandler(onClosing);
        }

        /// <summary>
        /// Applies the constructor's size again when the window is first shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            ClientSize = new Size(scw, sch);
        }

        /// <summary>
        /// Besides updating the offsets, this moves every panel with the same formula AddLayer
        /// uses, so the stack follows the bar.
        /// </summary>
        protected override void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            slideX = hScrollBar.Value;
            slideY = vScrollBar.Value;

            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
            }

            repaint();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // After the base resize, the vertical range is reset to the height of the panel stack,
            // which also scrolls back to the top.
            initScrollBar(7, PANEL_HEIGHT * C.layerCnt); // 横縦 変更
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
            this.Text = str + "  -  レイヤーウィンドウ";
        }

        /// <summary>
        /// Only the black background is painted here; the layer panels are child controls and draw
        /// themselves.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = Graphics.FromImage(vScreen);
            this.DoubleBuffered = true;
            //BackColorと違って再描画の度に画面を黒くする必要はない。
            g.FillRectangle(Brushes.Black, 0, 0, winWidth, winHeight);

            e.Graphics.DrawImage(vScreen,
            0,
            0,
            (winWidth) * mag,
            (winHeight) * mag);
            g.Dispose();
        }

        private void onClick_Og(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// レイヤー名クリック、レイヤーパネルクリックでフォーカスをつける。
        /// </summary>
        private void onClick_layer(object sender, EventArgs e)
        {
            // Both the panel and its title label call this handler, so the layer number comes from
            // the label's id or from the panel's order.
            int layerNum;
            Layer lay = sender as Layer;
            MyLabel ml = sender as MyLabel;

            if (lay == null) layerNum = ml.getId();
            else layerNum = lay.order;
            
            //いま選択しているレイヤーだったらなんもしない
            if (C.layerNum == layerNum)
                return;

            // Switching layers resets the selected tile to the first one with a 1x1 rectangle,
            // clears rangeRect, disables main-window items mi23 and mi24, and clears the new
            // layer's existsCopyData.
            C.layerNum = layerNum;
            C.idx = 0;
            C.idxRec = new Rectangle(0, 0, 1, 1);
            rangeRect = null;

            mapEditor.form.mi23.Enabled = false;
            mapEditor.form.mi24.Enabled = false;

            C.mapDataList[C.layerNum].existsCopyData = false;
            // All panels are reset to the default color before the chosen one is painted aqua;
            // onClick_buUpDown later uses that aqua color to find C.layerNum again.
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].BackColor = SystemColors.Control;
            }
            C.mapDataList[C.layerNum].BackColor = Color.Aqua;
            

            changeTitle(C.mapDataList[C.layerNum].layerName);
            mapEditor.formS.init_A();
            mapEditor.form.repaint();


            // 画像表示するとこ
            if (C.mapDataList[C.layerNum].imgPath == "kara.bmp")
            {
                mapEditor.formS.changeTitle("初期画像");
            }
            else {
                mapEditor.formS.changeTitle(C.mapDataList[C.layerNum].imgName);
            }
        }

        /// <summary>
        /// Sets the same highlight and titles as onClick_layer, but does not reset the tile
        /// selection or refresh the other windows.
        /// </summary>
        public void setlayerFocus(int sLayerNum)
        {
            C.layerNum = sLayerNum;
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].BackColor = SystemColors.Control;
            }
            C.mapDataList[sLayerNum].BackColor = Color.Aqua;
            changeTitle(C.mapDataList[sLayerNum].layerName);

            if (C.mapDataList[C.layerNum].imgPath == "kara.bmp")
            {
                mapEditor.formS.changeTitle("初期画像");
            }
            else
            {
                mapEditor.formS.changeTitle(C.mapDataList[C.layerNum].imgName);
            }
        }



        /// <summary>
        /// レイヤー順序をUP・DOWN。
        /// </summary>
        private void onClick_buUpDown(object sender, EventArgs e)
        {
            MyButton bu = sender as MyButton;
            int order = bu.getId();
            bool up = bu.isUp;
            
            //ひとつ前のレイヤーから上に持ってくる時は無視する
            //ひとつ後のレイヤーから下にいくときは無視する
            if (order == C.layerCnt - 1 && up) return;
            if (order == 0 && !up) return;

            int wn;
            if (up) { wn = 1; }
            else { wn = -1; }

            //レイヤーのオーダー変更
            C.mapDataList[order].changeOrder(order + wn);
            // This pair of swaps relies on each layer's order equaling its list index before the
            // call.
            C.mapDataList[order + wn].changeOrder(order);

            layerSort();

            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
                //アクア色のレイヤNumを更新
                if (C.mapDataList[i].BackColor == Color.Aqua)
                {
                    // The selection is found again by color, so C.layerNum follows the highlighted
                    // layer to its new index.
                    C.layerNum = i;
                }
            }
            mapEditor.form.repaint();

            // The undo history is cleared after every reorder.
            mapEditor.form.undoRedoManager.deleteHistory();
        }

        /// <summary>
        /// Takes the panels off the form but leaves C.mapDataList and C.layerCnt unchanged.
        /// </summary>
        public void allPanelDelete()
        {
            for (int i = 0; i < C.layerCnt; i++)
            {
                this.Controls.Remove(C.mapDataList[i]);
            }

        }

        /// <summary>
        /// レイヤーを削除。
        /// </summary>
        private void onClick_buTrash(object sender, EventArgs e)
        {
            MyButton bu = sender as MyButton;
            //1レイヤーだけの時ゴミ箱クリックしてもスルー
            if (C.layerCnt == 1) return;
            //ゴミ箱のIDを取得
            int order = bu.getId();
            //削除するレイヤを含むパネルを削除
            this.Controls.Remove(C.mapDataList[order]);
            //削除するレイヤを含むパネルをリストから削除
            C.mapDataList.RemoveAt(order);
            //レイヤー数を清算
            C.layerCnt--;
            //削除したレイヤー以降の順番を詰める
            for (int i = order; i < C.layerCnt; i++)
            {
                // Renumbers the later layers so order equals index again. Example: deleting order
                // 1 of 4 renumbers the old orders 2 and 3 to 1 and 2.
                C.mapDataList[i].changeOrder(i);
            }
            

            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].Location = new Point(0, -slideY + PANEL_HEIGHT * (C.layerCnt - i - 1));
            }

            // The selection always moves to layer 0 after a delete, whichever layer was removed.
            setlayerFocus(0);

            mapEditor.formS.init_A();
            mapEditor.form.repaint();

            mapEditor.form.undoRedoManager.deleteHistory();
        }

        /// <summary>
        /// レイヤーウィンドウを非表示にする
        /// </summary>
        protected void onClosing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled and the window is hidden instead, and main-window item mi34 is
            // unchecked so its check mark stays in step.
            mapEditor.form.mi34.Checked = false;
            this.Hide();
            e.Cancel = true;
        }

        public void onClick_changeMapSize(object sender, EventArgs e)
        {
            string[] st =
            {
                "マップサイズ変更",
                "マ ッ プ 行 数　",
                "マ ッ プ 列 数",
                "マップサイズを変更"
            };
            // Rows come first, so the callback receives arr[0] as rows and arr[1] as columns.
            int[] defVal = { C.row,
                             C.col };
            FormResize f = new FormResize(mapEditor.formL.changeMapSize,
                st, defVal);
            f.Show();
        }

        public void onClick_changeChipSize(object sender, EventArgs e)
        {
            string[] st =
            {
                "マップチップサイズ変更",
                "マップチップ幅　",
                "マップチップ高さ",
                "マップチップサイズを変更"
            };
            int[] defVal = {
                C.tileWidth,
                C.tileHeight};
            FormResize f = new FormResize(mapEditor.formL.changeChipSize,
                st, defVal);
            f.Show();
        }

        //全層変化に対応させる。
        public void changeChipSize(int[] arr)
        {
            // Each requested size is lowered to the smallest layer image size. Any change means
            // the request is too big. Example: asking for 64x32 when one layer image is 48 wide
            // gives w = 48, which is not 64, so an error is shown and nothing changes.
            int w = arr[0];
            int h = arr[1];
            for (int i = 0; i < C.layerCnt; i++)
            {
                w = Math.Min(w, C.mapDataList[i].bm.Width);
                h = Math.Min(h, C.mapDataList[i].bm.Height);
            }

            if (w != arr[0] || h != arr[1])
            {
                C.ErrorMessage("マップ画像サイズより大きいサイズを指定することはできません。");
                return;
            }

            //画像生成
            C.tileWidth = arr[0];
            C.tileHeight = arr[1];
            for (int i = 0; i < C.layerCnt; i++)
            {
                C.mapDataList[i].createMapChip();
            }
            mapEditor.form.initScrollBar(C.col * C.tileWidth, C.row * C.tileHeight);
            mapEditor.form.undoRedoManager.deleteHistory();
        }

        public void changeMapSize(int[] arr)
        {
            for (int i = 0; i < C.layerCnt; i++)
            {
                // The layer method takes columns first, while arr holds rows in arr[0].
                C.mapDataList[i].changeMapSize(arr[1], arr[0]);
            }
            //マップサイズ変更
            C.col = arr[1];
            C.row = arr[0];
            mapEditor.form.initScrollBar(C.col * C.tileWidth, C.row * C.tileHeight);
            mapEditor.form.undoRedoManager.deleteHistory();
        }

        /// <summary>
        /// レイヤーの名前を変更する
        /// </summary>
        private void onDoubleClick_laLayerTitle(object sender, EventArgs e)
        {
            MyLabel laLayerTitle = sender as MyLabel;
            int id = laLayerTitle.getId();
            // Passes the current name and the layer id; the rename itself is left to InputBox.
            InputBox form = new InputBox(C.mapDataList[id].layerName, id);
            form.Show();
        }

        /// <summary>
        /// mapDataList[C.layerCnt]をレイヤーの順序に基づきソートする
        /// </summary>
        private void layerSort()
        {
            Comparison<Layer> c = new Comparison<Layer>(Compare);
            // Sorts ascending by order. The orders are distinct after a swap, so the result does
            // not depend on sort stability.
            C.mapDataList.Sort(c);
        }

        /// <summary>
        /// Sortで利用するメソッド。
        /// </summary>
        private int Compare(Layer left, Layer right)
        {
            return left.order - right.order;
        }

    }
}
