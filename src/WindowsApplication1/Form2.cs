/*
 * Stage editing dialog. A left column of counters is stacked by Counter, and a scrolling picture
 * shows the terrain with the start, goal and extra traps drawn on it, with the command palette
 * embedded below. AddTrapsList holds the start (type 0), the goal (type 1) and extra traps (type 2
 * and up). refreshAdd copies the start and goal counters into the list and redraws. A left click
 * appends "command x y" to strAddTraps. The right-click menu sets the start or goal, adds or
 * removes traps, or adds a palette command at the clicked point, and each of these marks
 * isChangedState.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1
{
    /// <summary>
    /// ステージを編集するためのダイアログ
    /// 数値カウンタ、スタート地点とゴール地点、追加トラップを編集する。
    /// 一度だけ作られ、閉じると隠れて次に開くときにも使われる。
    /// </summary>
    public class Form2 : Form
    {
        /// <summary>
        /// 追加トラップ（種類 0 はスタート地点、1 はゴール地点、2 以上が追加トラップ）
        /// </summary>
        public class C_AddTraps
        {
            /// <summary>
            /// A negative type makes Enabled report false.
            /// </summary>
            public int type;
            public int x;
            public int y;

            public C_AddTraps(int sType, int sX, int sY)
            {
                type = sType;
                x = sX;
                y = sY;
            }

            public bool Enabled()
            {
                return type >= 0;
            }

            public int getTrapId()
            {
                return type;
            }

            /// <summary>
            /// ステージファイルの1行（addAddTrap が読み戻す）
            /// </summary>
            public string StateToStr()
            {
                // Four tab-separated fields, exactly what addAddTrap accepts. Example: type 2 at
                // (40,60) gives "AddTrap\t2\t40\t60".
                return "AddTrap\t" + type + "\t" + x + "\t" + y;
            }
        }

        /// <summary>
        /// 追加トラップの種類の数（種類 2 から）
        /// </summary>
        private const int TrapKinds = 4;

        public NumericUpDown SuikaCount, NormaCount, Limit_SecCount, Limit_MinCount, SuikaSpeedCount;
        public NumericUpDown CLIMBER, FLOATER, BOMBER, BLOCKER, BUILDER, BASHER, MINER, DIGGER, JOINER;
        public NumericUpDown StartX, StartY, GoalX, GoalY;
        public Label NPLabel = new Label();

        /// <summary>
        /// このダイアログで変更があったかどうか
        /// </summary>
        public bool isChangedState;

        /// <summary>
        /// ヒント欄の前に入れる文字列（地形のクリックで書き込まれるコマンド）
        /// </summary>
        public string strAddTraps = "";

        public ArrayList AddTrapsList = new ArrayList();

        /// <summary>
        /// コマンドパレット
        /// </summary>
        public EditForm editform = new EditForm();

        private Bitmap terrain;
        private PictureBox picture = new PictureBox();
        private Point menuPos;
        /// <summary>
        /// Next free counter row. Counter advances it, so the order of the Counter calls sets the
        /// layout, and after the 18 counters it is 18.
        /// </summary>
        private int row;

        public Form2()
        {
            SuikaCount = Counter("SuikaCount", "萃香の数", 0, 999);
            NormaCount = Counter("NormaCount", "ノルマ", 0, 999);
            Limit_MinCount = Counter("Limit_MinCount", "制限時間（分）", 0, 99);
            Limit_SecCount = Counter("Limit_SecCount", "制限時間（秒）", 0, 59);
            SuikaSpeedCount = Counter("SuikaSpeedCount", "出現間隔", 0, 999);
            CLIMBER = Counter("CLIMBER", "CLIMBER", 0, 99);
            FLOATER = Counter("FLOATER", "FLOATER", 0, 99);
            BOMBER = Counter("BOMBER", "BOMBER", 0, 99);
            BLOCKER = Counter("BLOCKER", "BLOCKER", 0, 99);
            BUILDER = Counter("BUILDER", "BUILDER", 0, 99);
            BASHER = Counter("BASHER", "BASHER", 0, 99);
            MINER = Counter("MINER", "MINER", 0, 99);
            DIGGER = Counter("DIGGER", "DIGGER", 0, 99);
            JOINER = Counter("JOINER", "JOINER", 0, 99);
            StartX = Counter("StartX", "スタート X", 0, 9999);
            StartY = Counter("StartY", "スタート Y", 0, 9999);
            GoalX = Counter("GoalX", "ゴール X", 0, 9999);
            GoalY = Counter("GoalY", "ゴール Y", 0, 9999);

            Label npTitle = new Label();
            npTitle.Text = "ノルマ率（%）";
            // Placed under the last counter: 8 + 18 * 24 = 440 pixels down.
            npTitle.SetBounds(8, 8 + row * 24, 100, 20);
            NPLabel.SetBounds(112, 8 + row * 24, 70, 20);
            NPLabel.Text = "---%";

            Panel panel = new Panel();
            panel.AutoScroll = true;
            panel.BorderStyle = BorderStyle.FixedSingle;
            panel.SetBounds(192, 8, 480, 400);
            picture.SizeMode = PictureBoxSizeMode.AutoSize;
            picture.MouseDown += new MouseEventHandler(picture_MouseDown);
            // Starts empty. refreshContextMenu fills it, and has to run again when the palette's
            // commands change, since the items are built from the list at that moment.
            picture.ContextMenuStrip = new ContextMenuStrip();
            panel.Controls.Add(picture);

            // A Form can only be added as a child control once TopLevel is false; otherwise
            // Controls.Add throws.
            editform.TopLevel = false;
            editform.FormBorderStyle = FormBorderStyle.None;
            editform.SetBounds(192, 416, 376, 84);
            editform.Visible = true;

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(584, 476, 88, 24);

            this.Controls.AddRange(new Control[] { npTitle, NPLabel, panel, editform, okButton });
            this.AcceptButton = okButton;
            // With 18 rows, 16 + 19 * 24 = 472, so the 508 minimum sets the height.
            this.ClientSize = new Size(680, Math.Max(508, 16 + (row + 1) * 24));
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ステージ編集（左クリック: コマンド　右クリック: スタート・ゴール・トラップ）";

            refreshContextMenu();
        }

        private NumericUpDown Counter(string name, string text, int min, int max)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(8, 8 + row * 24, 100, 20);
            NumericUpDown counter = new NumericUpDown();
            counter.Name = name;
            counter.Minimum = min;
            counter.Maximum = max;
            // The counter sits 2 pixels above its label so that their text lines up.
            counter.SetBounds(112, 6 + row * 24, 70, 20);
            // All counters share this handler, but only the four position counters trigger a
            // redraw.
            counter.ValueChanged += new EventHandler(Counter_ValueChanged);
            this.Controls.Add(label);
            this.Controls.Add(counter);
            row++;
            return counter;
        }

        private void Counter_ValueChanged(object sender, EventArgs e)
        {
            if (sender == StartX || sender == StartY || sender == GoalX || sender == GoalY)
            {
                refreshAdd();
            }
        }

        /// <summary>
        /// 追加トラップを初期化（スタート地点とゴール地点だけにする）
        /// </summary>
        public void defaultAddTrap()
        {
            // Clears the list, then takes the start and goal from the counters' current values.
            AddTrapsList.Clear();
            addStartGoal();
        }

        /// <summary>
        /// スタート地点とゴール地点をリストの先頭に入れる
        /// </summary>
        public void addStartGoal()
        {
            // Inserting at 0 and then 1 puts the start and goal ahead of traps already in the
            // list; the second insert works because the first one has just added an item.
            AddTrapsList.Insert(0, new C_AddTraps(0, (int)StartX.Value, (int)StartY.Value));
            AddTrapsList.Insert(1, new C_AddTraps(1, (int)GoalX.Value, (int)GoalY.Value));
        }

        /// <summary>
        /// ステージファイルの1行が追加トラップなら登録する
        /// </summary>
        /// <returns>追加トラップの行だったかどうか</returns>
        public bool addAddTrap(string line)
        {
            string[] s = line.Split('\t');
            int type, x, y;
            // Exactly four fields with numeric values; an extra tab or a non-number returns false,
            // so the caller can treat the line as something else.
            if (s.Length != 4 || s[0] != "AddTrap" || !int.TryParse(s[1], out type) ||
                !int.TryParse(s[2], out x) || !int.TryParse(s[3], out y))
            {
                return false;
            }
            // Type 0 and 1 lines are accepted too, and refreshAdd later overwrites their positions
            // from the counters.
            AddTrapsList.Add(new C_AddTraps(type, x, y));
            return true;
        }

        /// <summary>
        /// 地形画像を読み込む
        /// </summary>
        /// <returns>開けたかどうか</returns>
        public bool LoadImage(string path)
        {
            try
            {
                // Copying into a new Bitmap lets the using block release the file, which GDI+
                // keeps locked for a Bitmap built from a path.
                using (Bitmap bmp = new Bitmap(path))
                {
                    terrain = new Bitmap(bmp);
                }
            }
            catch
            {
                MessageBox.Show("画像ファイルが開けません");
                return false;
            }
            refreshAdd();
            return true;
        }

        /// <summary>
        /// スタート地点とゴール地点をカウンタに合わせ、追加トラップを地形の上に描く
        /// </summary>
        public void refreshAdd()
        {
            foreach (C_AddTraps trap in AddTrapsList)
            {
                // Positions are synced before the terrain check, so the list stays current even
                // with no image loaded.
                if (trap.type == 0) { trap.x = (int)StartX.Value; trap.y = (int)StartY.Value; }
                if (trap.type == 1) { trap.x = (int)GoalX.Value; trap.y = (int)GoalY.Value; }
            }
            if (terrain == null) return;
            // Drawing on a copy keeps the terrain clean for the next redraw.
            Bitmap view = new Bitmap(terrain);
            using (Graphics g = Graphics.FromImage(view))
            {
                foreach (C_AddTraps trap in AddTrapsList)
                {
                    Brush brush = trap.type == 0 ? Brushes.Lime : trap.type == 1 ? Brushes.Red : Brushes.Yellow;
                    // A 9 x 9 square centred on the point (x - 4 to x + 4), with the type number
                    // drawn just to its right.
                    g.FillRectangle(brush, trap.x - 4, trap.y - 4, 9, 9);
                    g.DrawString(trap.type.ToString(), SystemFonts.DefaultFont, brush, trap.x + 5, trap.y - 6);
                }
            }
            // Disposes the previous view before replacing it, because each redraw creates a new
            // bitmap.
            if (picture.Image != null) picture.Image.Dispose();
            picture.Image = view;
        }

        /// <summary>
        /// 右クリックメニューを作り直す（地点、追加トラップ、コマンドパレットのコマンド）
        /// </summary>
        public void refreshContextMenu()
        {
            ToolStripItemCollection items = picture.ContextMenuStrip.Items;
            items.Clear();
            // menuPos was set on mouse down, before the menu opened. Setting Value fires
            // Counter_ValueChanged, which redraws; a point beyond the counters' 0 to 9999 range
            // would throw.
            items.Add("スタート地点にする", null, delegate { StartX.Value = menuPos.X; StartY.Value = menuPos.Y; Changed(); });
            items.Add("ゴール地点にする", null, delegate { GoalX.Value = menuPos.X; GoalY.Value = menuPos.Y; Changed(); });
            ToolStripMenuItem add = new ToolStripMenuItem("追加トラップ");
            for (int i = 2; i < 2 + TrapKinds; i++)
            {
                // Copied for each pass, because a for loop's variable is shared by every closure
                // created in it.
                int type = i;
                add.DropDownItems.Add("種類 " + type, null, delegate
                {
                    AddTrapsList.Add(new C_AddTraps(type, menuPos.X, menuPos.Y));
                    Changed();
                });
            }
            items.Add(add);
            items.Add("ここの追加トラップを削除", null, delegate
            {
                // Runs backwards so that RemoveAt does not shift entries not yet visited. Only
                // types 2 and up are removed, and only within 8 pixels on both axes.
                for (int i = AddTrapsList.Count - 1; i >= 0; i--)
                {
                    C_AddTraps trap = (C_AddTraps)AddTrapsList[i];
                    if (trap.type >= 2 && Math.Abs(trap.x - menuPos.X) <= 8 && Math.Abs(trap.y - menuPos.Y) <= 8)
                    {
                        AddTrapsList.RemoveAt(i);
                    }
                }
                Changed();
            });
            items.Add(new ToolStripSeparator());
            for (int i = 0; i < editform.ActionCommandsList.Count; i++)
            {
                // Per-pass copy for the closure, as above.
                int index = i;
                items.Add(((C_Command)editform.ActionCommandsList[i]).strJapanese, null, delegate
                {
                    // Choosing a command here also moves the palette's selection to it.
                    editform.ActionList.SelectedIndex = index;
                    addCommandAt(menuPos);
                });
            }
        }

        private void picture_MouseDown(object sender, MouseEventArgs e)
        {
            // Stored for every button, so menu handlers use the point where the right button went
            // down.
            menuPos = e.Location;
            if (e.Button == MouseButtons.Left)
            {
                addCommandAt(e.Location);
            }
        }

        /// <summary>
        /// 選択中のコマンドを地点つきでヒント欄用の文字列に加える
        /// </summary>
        private void addCommandAt(Point p)
        {
            C_Command command = editform.SelectedCommand();
            if (command == null) return;
            // A newline goes between entries and none before the first: "" becomes "point 10 20",
            // then "point 10 20\npoint 30 40".
            strAddTraps += (strAddTraps != "" ? "\n" : "") + command.strCommand + " " + p.X + " " + p.Y;
            isChangedState = true;
        }

        private void Changed()
        {
            isChangedState = true;
            refreshAdd();
        }
    }
}
