/*
 * Builds the editor's main window. The constructor creates the three docked child forms, a status
 * strip and a menu bar, and each menu command is routed to a child form or to the static helper C.
 * The child forms are created before the menu because menu entries hold references to buttons on
 * those forms and share click handlers with them. OnLoad docks the forms and stores chosen menu
 * items in C so that other code can enable, disable or check them. The status strip shows the
 * selected chip indices on the left and a row and column position on the right. Closing asks
 * whether to save, and the window stays open if the user cancels or the save fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using WeifenLuo.WinFormsUI.Docking;

namespace mapEditor
{
    public class Form1 : Form
    {
        private DockPanel dockPanel;
        /// <summary>
        /// These are static so the menu handlers and other classes can reach the single menu bar
        /// and the child forms without a Form1 reference.
        /// </summary>
        public static MenuStrip ms;
        public static FormM formM;
        public static FormS formS;
        public static FormL formL;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private StatusStrip statusStrip1;
        public Form1()
        {
            // The child forms must exist before InitMenu runs, because menu entries bind to their
            // buttons, such as buttonNewCreate and buttonAddLayer.
            formL = new FormL();
            formS = new FormS();
            formM = new FormM();
            InitDockPanel();
            InitStatusBar();
            ClientSize = new Size(C.MAIN_WIDTH, C.MAIN_HEIGHT);
            IsMdiContainer = true;
            Text = "はいぎあマップエディタ";
            InitMenu();
            Closing += new CancelEventHandler(OnClosing);
        }
        public void SetStatusBarRightText(Point p)
        {
            // Shows a zero-based tile point as a one-based row (Y) and column (X), so point (0,0)
            // reads as row 1, column 1.
            toolStripStatusLabel2.Text = "行：" + (p.Y + 1) + "　列：" + (p.X + 1) + "　";
        }
        public void SetStatusBarRightText(string str)
        {
            toolStripStatusLabel2.Text = str;
        }
        public void SetStatusBarLeftText(Rectangle p)
        {
            // Converts the selection rectangle into chip indices in the current layer's chip
            // image, which is gCol chips wide, with C.idx as the top-left chip. Example: idx 5,
            // gCol 8 and a 3×2 block give top-right 7, bottom-left 13 and bottom-right 15.
            int gCol = C.mapDataList[C.layerNum].gCol;
            int topRight = C.idx + p.Width - 1;
            int bottomLeft = C.idx + (p.Height - 1) * gCol;
            int bottomRight = C.idx + (p.Height - 1) * gCol + p.Width - 1 ;
            if (p.Width == 1 && p.Height == 1)
            {
                toolStripStatusLabel1.Text = "マップチップインデックス：" + C.idx;
                return;
            }
            // For a one-column or one-row selection, the second index shown is bottomRight, which
            // is the last chip of that column or row.
            if (p.Width == 1)
            {
                toolStripStatusLabel1.Text = "マップチップインデックス：｛　上：" + C.idx + "　下：" + bottomRight + "　}";
                return;
            }
            if (p.Height == 1)
            {
                toolStripStatusLabel1.Text = "マップチップインデックス：｛　左：" + C.idx + "　右：" + bottomRight + "　}";
                return;
            }
            toolStripStatusLabel1.Text = "マップチップインデックス：｛　左上：" + C.idx + "　右上：" + topRight + "　左下：" + bottomLeft + "　右下：" + bottomRight + "　}";
        }
        public void SetStatusBarLeftText(string str)
        {
            toolStripStatusLabel1.Text = str;
        }
        private void InitStatusBar()
        {
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.statusStrip1 = new StatusStrip();
            // Layout is suspended while the strip and labels are set up and resumed at the end, so
            // the form lays out once.
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = DockStyle.Bottom;
            this.statusStrip1.GripStyle = ToolStripGripStyle.Visible;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {this.toolStripStatusLabel1, this.toolStripStatusLabel2});
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.Stretch = false;
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Spring = true;
            this.toolStripStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Text = "マップチップインデックス" + C.idx;
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Text = "行：0列：23";
            // 
            // Form1
            // 
            this.Controls.Add(this.statusStrip1);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void InitDockPanel()
        {
            VS2015LightTheme theme = new VS2015LightTheme();
            dockPanel = new DockPanel();
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            dockPanel.Theme = theme;
            // The side portions of 0.2 give the left and right docked windows a fifth of the panel
            // width each.
            dockPanel.DockLeftPortion = 0.2;
            dockPanel.DockRightPortion = 0.2;
            this.Controls.Add(dockPanel);
        }
        void InitMenu()
        {
            ms = new MenuStrip();

            // msStr and msAc are parallel arrays: entry i of msAc fills the drop-down of top menu
            // i. OnLoad reads items by these positions, so reordering the top menus or the Edit,
            // View and Tool entries breaks its casts.
            string[] msStr = new string[] { "ファイル(&F)", "編集(&E)", "表示(&V)", "ツール(&T)", "レイヤー(&L)" };
            // Each entry gives text, icon, handler, initial enabled and checked state, shortcut
            // and a linked form button, and "-" makes a separator. Undo, redo, copy and paste
            // start disabled and are enabled later through the items cached in C.
            MenuParameter[][] msAc = new MenuParameter[][]
            {
                new MenuParameter[]{
                    new MenuParameter("新規作成(&N)",C.newCreateImg,new EventHandler(OnClick_createNew),true,false,null,formM.buttonNewCreate),
                    new MenuParameter("マップデータを開く(&O)",C.openFileImg,new EventHandler(OnClick_openMap),true,false,null,formM.buttonOpenFile),
                    new MenuParameter("画像ファイルを開く(&G)",C.openImgImg,new EventHandler(OnClick_openImg),true,false,null,formS.buttonOpenImg),
                    new MenuParameter("上書き保存(&S)",C.writeImg,new EventHandler(OnClick_write),true,false,Keys.S|Keys.Control,formM.buttonWrite),
                    new MenuParameter("名前を付けて保存(&A)",null,new EventHandler(OnClick_writeNew),true,false,null,null),
                    new MenuParameter("終了(&X)",null,new EventHandler(OnClick_exit),true,false,null,null),
                },
                new MenuParameter[]{
                    new MenuParameter("元に戻す(&Z)", null, new EventHandler(OnClick_undo),false, false,Keys.Z | Keys.Control,null),
                    new MenuParameter("やり直し(&Y)",　null, new EventHandler(OnClick_redo), false,false,Keys.Y | Keys.Control,null),
                    new MenuParameter("-"),
                    new MenuParameter("選択範囲をコピー(&C)",C.copyImg, new EventHandler(OnClick_copy),false,false,Keys.C|Keys.Control,formM.buttonCopy),
                    new MenuParameter("ペースト(&V)",C.pasteImg,new EventHandler(OnClick_paste),false,false,Keys.V|Keys.Control,formM.buttonPaste),
                    new MenuParameter("-"),
                    new MenuParameter("マップサイズ変更", null, new EventHandler(OnClick_resizeMap),true, false,null,null),
                    new MenuParameter("マッチップサイズ変更", null, new EventHandler(OnClick_resizeChip),true, false,null,null),
                },
                new MenuParameter[]{
                    new MenuParameter("メインウィンドウ(&M)", null, new EventHandler(OnClick_displayW),true, true,null,null),
                    new MenuParameter("マップ画像ウインドウ(&S)", null, new EventHandler(OnClick_displayW), true, true,null,null),
                    new MenuParameter("レイヤーウィンドウ(&L)", null, new EventHandler(OnClick_displayW),true, true,null,null)
                },
                new MenuParameter[]
                {
                    new MenuParameter("消しゴム(&E)",C.kesigomuImg2,new EventHandler(OnClick_EraserTool), true, false, null,formM.buttonEraserTool)
                },
                new MenuParameter[]
                {
                    new MenuParameter("レイヤーの追加",C.addLayerImg,new EventHandler(OnClick_addlayer), true, false,null,formL.buttonAddLayer)
                }
            };
            ToolStripMenuItem[] msF = new ToolStripMenuItem[msStr.Length];
            for (int i = 0; i < msStr.Length; i++)
            {
                msF[i] = new ToolStripMenuItem(msStr[i]);
                // The SetDropDownItem instance is discarded, and its constructor runs only to fill
                // the drop-down of msF[i].
                new SetDropDownItem(msF[i], msAc[i]);
                ms.Items.Add(msF[i]);
            }

            ms.Dock = DockStyle.Top;
            MainMenuStrip = ms;
            Controls.Add(ms);
        }
        protected override void OnLoad(EventArgs e)
        {
            formM.Font = this.Font;
            formS.Font = this.Font;
            formL.Font = this.Font;
            // Showing each form with the DockPanel puts formM in the document area and the others
            // on the left and right, which matches the View items that start checked.
            formM.Show(dockPanel);
            formS.Show(dockPanel,DockState.DockLeft);
            formL.Show(dockPanel,DockState.DockRight);
            // Caches menu items by position for use elsewhere; PanelM, for example, enables undo,
            // redo and copy through them. Item 2 of Edit is the separator, so copy and paste sit
            // at 3 and 4.
            C.editMenu = (ToolStripMenuItem)ms.Items[1];
            C.undoMenu = (MyToolStripMenuItem)C.editMenu.DropDownItems[0];
            C.redoMenu = (MyToolStripMenuItem)C.editMenu.DropDownItems[1];
            C.copyMenu = (MyToolStripMenuItem)C.editMenu.DropDownItems[3];
            C.pasteMenu = (MyToolStripMenuItem)C.editMenu.DropDownItems[4];
            C.displayMenu = (ToolStripMenuItem)ms.Items[2];
            C.formMMenu = (MyToolStripMenuItem)C.displayMenu.DropDownItems[0];
            C.formSMenu = (MyToolStripMenuItem)C.displayMenu.DropDownItems[1];
            C.formLMenu = (MyToolStripMenuItem)C.displayMenu.DropDownItems[2];
            C.toolMenu = (ToolStripMenuItem)ms.Items[3];
            C.EraserToolMenu= (MyToolStripMenuItem)C.toolMenu.DropDownItems[0];
        }
        #region メニューコマンド
        /// <summary>
        /// Show opens the new-map form without blocking, so the main window stays usable while it
        /// is open.
        /// </summary>
        public void OnClick_createNew(object sender, EventArgs e)//---新規作成メニュコマンド
        {
            FormN f = new FormN();
            f.Show();
        }
        public void OnClick_displayW(object sender, EventArgs e)
        {
            MyToolStripMenuItem mi = sender as MyToolStripMenuItem;
            string[] titles = { "メインウィンドウ(&M)","マップ画像ウインドウ(&S)","レイヤーウィンドウ(&L)" };
            // The clicked item's text picks the window by its position in titles, so these strings
            // must match the View menu texts exactly.
            int num = Array.IndexOf<string>(titles, mi.Text);
            // The current check becomes 0 or 1 and picks the action before the check is flipped. A
            // checked item (1) closes its window, and an unchecked one (0) shows it.
            var isCheckedInt = Convert.ToInt32(mi.Checked);
            BasicForm[] forms = { formM, formS, formL };
            Action[] actions = { forms[num].Show, forms[num].Close };
            mi.SetChecked(!mi.Checked);
            actions[isCheckedInt].Invoke();
        }
        private void OnClick_openMap(object sender, EventArgs e)//---マップファイルを開くメニューコマンド
        {
            //ダイアログを表示する
            // A newly opened map starts with empty undo and redo history.
            C.OpenFile(fn => { C.OpenMapDataFile(fn); formM.DeleteHistory(); },
                "txtファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*",
                "読み込むマップデータファイルを選択してください");
        }
        public void OnClick_write(object sender, EventArgs e)//---上書き保存メニューコマンド
        {
            C.SaveChange();
        }
        private void OnClick_writeNew(object sender, EventArgs e)//---名前をつけて保存メニューコマンド
        {
            C.WriteNewFile();
        }
        protected void OnClosing(object sender, CancelEventArgs e)//---閉じるボタン押下時に呼ばれる
        {
            // Yes saves and keeps the window open only if SaveChange returns false. No closes
            // without saving, and Cancel keeps the window open.
            bool cancel = false;
            var result = MessageBox.Show(C.mapName+"への変更を保存しますか？", "mapEditor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            cancel = (result == DialogResult.Cancel);
            if (result == DialogResult.Yes)
            {
                cancel = !C.SaveChange();
            }
            e.Cancel = cancel;
        }
        protected void OnClick_exit(object sender, EventArgs e)// --- 終了メニューのイベント
        {
            // Close raises Closing, so exiting from the menu also goes through the save prompt in
            // OnClosing.
            Close();
        }
        private void OnClick_undo(object sender, EventArgs e)
        {
            //元に戻す
            formM.Undo();
        }
        private void OnClick_redo(object sender, EventArgs e)
        {
            //やり直し
            formM.Redo();
        }
        private void OnClick_resizeChip(object sender, EventArgs e)
        {
            //マップチップのサイズを変える
            formL.ChangeChipSize(sender, e);
        }
        private void OnClick_resizeMap(object sender,EventArgs e)
        {
            //マップのサイズを変える
            formL.ChangeMapSize(sender, e);
        }
        /// <summary>
        /// The image load is handed to the data object at C.layerNum, so it targets the layer
        /// selected at the time of the click.
        /// </summary>
        private void OnClick_openImg(object sender, EventArgs e)
        {
            //元になる画像を開く
            C.mapDataList[C.layerNum].OnClick_buImgLoad(this, EventArgs.Empty);
        }
        private void OnClick_EraserTool(object sender, EventArgs e)
        {
            //消しゴムツール
            formM.EraserTool(sender, e);
        }
        private void OnClick_copy(object sender,EventArgs e)
        {
            //コピー
            formM.Copy();
        }
        private void OnClick_paste(object sender,EventArgs e)
        {
            //ペースト
            formM.Paste();
        }
        private void OnClick_addlayer(object sender,EventArgs e)
        {
            //レイヤーを追加
            formL.Addlayer();
        }
        #endregion
    }
    /// <summary>
    /// Its work is done in the constructor, which adds items to the drop-down of main.
    /// </summary>
    class SetDropDownItem : ToolStripMenuItem
    {
        public SetDropDownItem(ToolStripMenuItem main, MenuParameter[] sMp)
        {
            MyToolStripMenuItem[] sub = new MyToolStripMenuItem[sMp.Length];
            for (int i = 0; i < sMp.Length; i++)
            {
                // A "-" entry adds a separator and leaves its slot in sub null, so sub keeps the
                // same indices as sMp.
                if (sMp[i].str == "-")
                    main.DropDownItems.Add("-");
                else
                {
                    sub[i] = new MyToolStripMenuItem(sMp[i].str, sMp[i].img, sMp[i].eh, sMp[i].co);
                    sub[i].SetEnabled(sMp[i].enable);
                    sub[i].SetChecked(sMp[i].check);
                    // Only entries with a key value get a shortcut, and null leaves the item
                    // without one.
                    if (sMp[i].keys.HasValue)
                        sub[i].ShortcutKeys = (Keys)sMp[i].keys;
                    main.DropDownItems.Add(sub[i]);
                }
            }
        }
    }
    /// <summary>
    /// Holds plain data for one menu entry. The one-argument constructor sets only str and leaves
    /// handler, image, keys and control null and both flags false, which is how separators are
    /// built.
    /// </summary>
    class MenuParameter
    {
        public string str;
        public EventHandler eh;
        public bool enable;
        public bool check;
        public Image img;
        public Keys? keys;
        public Control co;
        public MenuParameter(string sStr,Image sImg, EventHandler sEh,bool sEnable,bool sCheck, Keys? sKeys,Control sCo)
        {
            str = sStr;
            img = sImg;
            eh = sEh;
            enable = sEnable;
            check = sCheck;
            keys = sKeys;
            co = sCo;
        }
        public MenuParameter(string sStr)
        {
            str = sStr;
        }
    }
    /// <summary>
    /// A menu item that can be tied to a form control. The control's Click runs the same handler,
    /// and enabling or checking the item is copied onto the control.
    /// </summary>
    public class MyToolStripMenuItem : ToolStripMenuItem
    {
        private Control co;
        public MyToolStripMenuItem(string sStr,Image sImg,EventHandler sEh,Control sCo):base(sStr,sImg,sEh)
        {
            // With no control, only the base item is set up and co stays null.
            if (sCo == null)
                return;
            co = sCo;
            co.Click += sEh;
        }
        public void SetEnabled(bool sEn)
        {
            if (co != null)
                co.Enabled = sEn;
            Enabled = sEn;
        }
        public void SetChecked(bool sCh)
        {
            // The checked state is copied only to RadioButton controls, and other linked controls
            // keep their own state.
            if (co is RadioButton)
                ((RadioButton)co).Checked = sCh;
            Checked = sCh;
        }
    }
}
