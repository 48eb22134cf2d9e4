/*
 * Main window of a stage editor. Stage settings live in three lists: text boxes, number counters
 * (several owned by form2) and combo boxes. LoadFile fills them from a Shift_JIS text file whose
 * lines begin with a control name. SaveFile writes that text file back and also writes a binary
 * .dat beside it: the settings, a run-length code of the terrain image and a rolling hash. Unsaved
 * changes are tracked by isChangedState for counters and combos, and by Tag/Modified for text
 * boxes. setting.ini in the program folder keeps the recent-file list, form2's command palette and
 * the test-play options between runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;

namespace WindowsApplication1
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Written into EditorVersion after every reset and load. LoadFile first sets EditorVersion
        /// to 0, so a file without an EditorVersion line keeps 0 and is treated as the older
        /// format.
        /// </summary>
        const int NowEditorVersion = 1;

        /// <summary>
        /// A bare name: Form1_Load combines it with the program folder, and Form1_FormClosing calls
        /// ResetCurrentPath first so the relative name resolves to that same folder.
        /// </summary>
        private const string setting = "setting.ini";

        /// <summary>
        /// ステージを編集するためのダイアログ
        /// </summary>
        Form2 form2;

        Form3 form3;

        /// <summary>
        /// テキストボックスのリスト
        /// </summary>
        private System.Collections.ArrayList TextBoxList = new System.Collections.ArrayList();

        /// <summary>
        /// 数値カウンタのリスト
        /// </summary>
        private System.Collections.ArrayList CounterList = new System.Collections.ArrayList();

        /// <summary>
        /// コンボボックスのリスト
        /// </summary>	
        private System.Collections.ArrayList ComboBoxList = new System.Collections.ArrayList();

        /// <summary>
        /// 最近開いたファイルのリスト
        /// </summary>
        private System.Collections.ArrayList OpenedFileList = new System.Collections.ArrayList();

        /// <summary>
        /// 状態変更があったかどうか
        /// </summary>
        private bool isChangedState;

        /// <summary>
        /// 前回開いたファイルの行数
        /// </summary>
        private int nOldFileLine;

        /// <summary>
        /// ハッシュ値
        /// </summary>
        private uint uMapHash;

        /// <summary>
        /// Returns the window handle as an int, or 0 when no window of the given class is found;
        /// ExecGameButton_Click uses the 0 case to decide whether to start a new process.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindow")]
        static extern int FindWindow(string lpClassName, string lpWindowName); //FindWindow関数の宣言

        /// <summary>
        /// Imported from the "filedd" library; ExecGameButton_Click passes it the found window
        /// handle and the quoted .dat path as a char array.
        /// </summary>
        [DllImport("filedd", EntryPoint = "DropMessage")]
        static extern int DropMessage(int hWnd, char[] filename); // dd-msgのDll関数

        /// <summary>
        /// Brings the window found by FindWindow to the front after the file has been handed over.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(int hWnd);

        /// <summary>
        /// コンストラクタ
        /// フォームの初期化
        /// </summary>
        public Form1()
        {
            // Has to run first: the lists built below hold the controls that InitializeComponent
            // creates.
            InitializeComponent();
            // One form2 instance is kept for the whole session, because its counters are
            // registered in CounterList below and are saved and loaded with the rest.
            form2 = new Form2();
            form3 = new Form3();
            // The open dialog copies the save dialog's map-file filter and default extension, so
            // both dialogs offer the same file types.
            openProjectDialog.Filter = saveProjectDialog.Filter;
            openProjectDialog.DefaultExt = saveProjectDialog.DefaultExt;

            // テキストボックスのリストの初期化
            TextBoxList.Add(StageName);
            // The order of TextBoxList is the order of the text lines in the saved text file and
            // of the tab-separated texts in the .dat file.
            TextBoxList.Add(ImageName);
            TextBoxList.Add(DesignerName);

            // カウンターのリストの初期化
            CounterList.Add(EditorVersion);
            // The order of CounterList fixes the order of the 16-bit values in the .dat file, with
            // EditorVersion skipped. Reordering or inserting entries changes the binary layout. On
            // load, a line goes to the first control whose name begins the line, so a new name
            // must not be a prefix of a later one.
            CounterList.Add(form2.SuikaCount);
            CounterList.Add(form2.NormaCount);
            CounterList.Add(form2.Limit_SecCount);
            CounterList.Add(form2.Limit_MinCount);
            // Hidden counter. SaveFile fills it from the combo box indexes just before writing, so
            // it is stored in both files like any other counter.
            CounterList.Add(StageStatusCount);
            CounterList.Add(form2.SuikaSpeedCount);
            CounterList.Add(form2.CLIMBER);
            CounterList.Add(form2.FLOATER);
            CounterList.Add(form2.BOMBER);
            CounterList.Add(form2.BLOCKER);
            CounterList.Add(form2.BUILDER);
            CounterList.Add(form2.BASHER);
            CounterList.Add(form2.MINER);
            CounterList.Add(form2.DIGGER);
            CounterList.Add(form2.JOINER);
            CounterList.Add(form2.StartX);
            CounterList.Add(form2.StartY);
            CounterList.Add(form2.GoalX);
            CounterList.Add(form2.GoalY);

            // コンボボックスの初期化
            ComboBoxList.Add(DayTimeCombo);

            // 最近開いたファイルのリストの初期化
            OpenedFileList.Clear();

            // テキストボックスが変更されたら
            foreach (RichTextBox item in TextBoxList)
            {
                // Each change compares the text with the saved text kept in Tag, so typing a box
                // back to its saved content clears its Modified flag again.
                item.TextChanged += new EventHandler(ChangeRichTextBox);
            }
            // The hint box is not in TextBoxList, so it is hooked up separately; checkChangedState
            // and SetStateTag also handle it on its own.
            OtherStatus.TextChanged += new EventHandler(ChangeRichTextBox);

            // カウンターが変更されたら
            foreach (NumericUpDown item in CounterList)
            {
                // Any counter change sets isChangedState, and it stays set even if the value is
                // changed back. Only InitStatus, LoadFile, SaveFile or answering No in AskSave
                // clear it.
                item.ValueChanged += new EventHandler(ChangeState);
            }

            // コンボボックスが変更されたら
            foreach (ComboBox item in ComboBoxList)
            {
                // Combo boxes count as state changes in the same way as counters, not through a
                // Tag comparison.
                item.TextChanged += new EventHandler(ChangeState);
            }

            // 表示を初期化
            InitStatus();

            // 現在のパスを画像ファイルと合わせる
            ResetCurrentPath();

            // Element 0 is the program itself. With exactly one argument the stage is opened and
            // previewed, and the editor stays on it.
            string[] args = System.Environment.GetCommandLineArgs();
            if( args.Length == 2 ){
               FileName.Text = Path.GetFullPath(args[1]);
               LoadFile();
               LoadPreView();
               return;
            }

            // With two or more arguments, each file is loaded and saved in turn, which rewrites
            // its text and .dat files. The editor then starts on an empty stage. With no arguments
            // the loop does nothing and the two lines below just clear the state again.
            int i;
            for (i = 1; i < args.Length; i++){
                FileName.Text = Path.GetFullPath(args[i]);
                LoadFile();
                SaveFile();
            }
            FileName.Text = "";
            InitStatus();
        }
        /// <summary>
        /// Shows the start and goal coordinates held in form2's counters. It is refreshed after a
        /// reset, a load and each stage-edit session.
        /// </summary>
        private void SetPosLabel()
        {
            PosLabel.Text = "スタート地点 " + form2.StartX.Value + ":" + form2.StartY.Value +
                            "\nゴール地点　 " + form2.GoalX.Value + ":" + form2.GoalY.Value;
        }

        /// <summary>
        /// 表示を初期化
        /// </summary>
        private void InitStatus()
        {
            // テキスト入力部を初期化
            OtherStatus.Clear();
            // InitStatus puts every control back to an empty stage: text cleared, counters at
            // their Minimum, combos at index 0, and form2's traps set to their defaults.
            foreach (RichTextBox item in TextBoxList)
            {
                item.Clear();
            }
            // 数値コントロールを初期化
            foreach (NumericUpDown item in CounterList)
            {
                item.Value = item.Minimum;
            }
            // コンボボックスを初期化
            foreach (ComboBox item in ComboBoxList)
            {
                // Needs at least one item in each combo box; DayTimeCombo has three.
                item.SelectedIndex = 0;
            }
            // 追加トラップを初期化
            form2.defaultAddTrap();

            // バージョンを設定（入力の補正対策）
            EditorVersion.Value = NowEditorVersion;
            // Cleared only after all the resets above, since they raise change events.
            isChangedState = false;

            // 保存時の状態を設定
            SetStateTag();
            // Comes after SetStateTag, so the title and test label are built from the cleared
            // state.
            SetPosLabel();

            // フォームのテキストを初期化
            InitFormText();
        }

        /// <summary>
        /// Rebuilds the recent-files submenu from OpenedFileList, most recent first. Each item's
        /// text is the full path, and OpendFileMenu_Click reads that path back from the clicked
        /// item.
        /// </summary>
        private void InitLastOpenedListMenu()
        {
            // 最開ファイルメニューの初期化
            LastOpenedMenuItem.DropDownItems.Clear();
            for (int i = 0; i < OpenedFileList.Count; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(OpenedFileList[i].ToString());
                item.Click += new EventHandler(this.OpendFileMenu_Click);
                LastOpenedMenuItem.DropDownItems.Add(item);
            }
            menuStrip1.Refresh();
        }

        /// <summary>
        /// The title shows only the file name, or a new-stage caption when none is set, with "(*)"
        /// while checkChangedState reports changes. It then refreshes the test-play controls too,
        /// so every caller also updates the test button.
        /// </summary>
        private void InitFormText()
        {
            String filename = Path.GetFileName(FileName.Text);
            this.Text = "東方萃氾紀マップエディタ：" + ((filename != "") ? filename : "新規ステージ") + (checkChangedState() ? "(*)" : "");
            checkTestStage();
        }
        /// <summary>
        /// Enables the test button only when the stage's .dat file exists, and reports whether the
        /// .lem file exists as well. Both names are built without a folder, so they are looked up
        /// in the current directory, which LoadFile and SaveFileAs set to the stage's folder.
        /// </summary>
        private bool checkTestStage()
        {
            bool enabled = false;
            string message = "ステージファイルが作成されていません。\n";
            try
            {
                // GetFullPath throws on an empty file name; the empty catch below then leaves the
                // button disabled with the "not created" message. For C:\st\a.map the names
                // checked are "a.dat" and then "a.lem".
                String filename = Path.GetFullPath(FileName.Text);
                filename = Path.GetFileNameWithoutExtension(filename) + ".dat";
                if (System.IO.File.Exists(filename))
                {
                    enabled = true;
                    message = "ステージのテストプレイができます。\n";
                    filename = Path.GetFileNameWithoutExtension(filename) + ".lem";
                    if (System.IO.File.Exists(filename))
                    {
                        message += "アップロード用ファイルがあります。";
                    }
                    else
                    {
                        message += "アップロード用ファイルはありません。\nテストしてステージをクリアすると作成されます。";
                    }
                }
            }
            catch { }
            ExecGameButton.Enabled = enabled;
            TestLabel.Text = message;
            return ExecGameButton.Enabled;
        }

        /// <summary>
        /// Counter and combo changes are held by the single isChangedState flag; text edits are
        /// held per box in Modified, with the hint box checked last.
        /// </summary>
        private bool checkChangedState()
        {
            if (isChangedState) return true;
            foreach (RichTextBox item in TextBoxList)
            {
                if (item.Modified) return true;
            }
            return OtherStatus.Modified;
        }

        /// <summary>
        /// Asks only when checkChangedState reports changes; otherwise it returns No so callers go
        /// ahead without a prompt. Yes runs SaveFile. No clears isChangedState but leaves the text
        /// boxes' Modified flags for the caller to reset. Cancel changes nothing and is returned so
        /// the caller can stop.
        /// </summary>
        private DialogResult AskSave(MessageBoxButtons btn, MessageBoxDefaultButton def)
        {
            if (checkChangedState())
            {
                DialogResult result = MessageBox.Show("更新がありますが記録しますか？", "保存確認", btn, MessageBoxIcon.Exclamation, def);
                switch (result)
                {
                    case DialogResult.Yes:
                        SaveFile();
                        break;
                    case DialogResult.No:
                        isChangedState = false;
                        break;
                }
                InitFormText();
                return result;
            }
            return DialogResult.No;
        }

        /// <summary>
        /// Sets the current directory to the program's folder. The constructor does this before any
        /// stage is opened, and closing does it so setting.ini is written there.
        /// </summary>
        private void ResetCurrentPath()
        {
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// エディタが起動した時の処理
        /// 最後に開いたファイルを開く
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // setting.ini is read in the order Form1_FormClosing writes it. First a count, then
            // that many recent paths, then the selected command's text, then "command<TAB>text"
            // lines ending at the "config" line, then the window mode index, then the test-end
            // flag. Only a missing file is caught below.
            int selectedIndex = 0;
            try
            {
                // A stage opened from the command line has moved the current directory already.
                StreamReader reader = new StreamReader(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), setting), Encoding.GetEncoding("Shift_JIS"));
                string l = "";
                int i = 0;
                // If the count does not parse, TryParse sets i to 0 and no recent paths are read.
                int.TryParse(reader.ReadLine(), out i);
                for (int j = 0; j < i; j++)
                {
                    // A file opened from the command line is already at the top of the list.
                    l = reader.ReadLine();
                    // Skipping duplicates keeps each path once in the list.
                    if (!OpenedFileList.Contains(l)) OpenedFileList.Add(l);
                }
                i = 0;

                // l now holds the remembered selection, which is matched against each command's
                // second field below.
                l = reader.ReadLine();
                while (!reader.EndOfStream)
                {
                    string[] l2 = reader.ReadLine().Split('\t');
                    // A line without a tab, such as the "config" marker, ends the command list.
                    if (l2.Length <= 1) break;
                    form2.editform.addCommand(l2[0], l2[1]);
                    // Records where the remembered command sits in the reloaded list; index 0 is
                    // used when there is no match.
                    if (selectedIndex == 0 && l2[1] == l)
                    {
                        selectedIndex = i;
                    }

                    i++;

                }
                // TryParse gives 0, the first window mode, when the line is missing or not a
                // number.
                int.TryParse(reader.ReadLine(), out i);
                
                WindowModeCombo.SelectedIndex = i;

                int.TryParse(reader.ReadLine(), out i);

                // Any nonzero value counts as checked; closing writes "1" or "0".
                TestEndCheckBox.Checked = (i != 0);
                reader.Close();
            }
            catch (FileNotFoundException)
            {
            }

            // コマンドパレット
            form2.editform.refreshCommand();
            // Runs even when setting.ini is missing, in which case selectedIndex stays 0.
            form2.editform.ActionList.SelectedIndex = selectedIndex;

            form2.refreshContextMenu();

            // 最開ファイルメニューの初期化
            InitLastOpenedListMenu();

        }

        /// <summary>
        /// ファイル一覧のインデックスが変化したら
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void FileList_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Starts a background load of the image into the preview. An empty name is skipped, and
        /// exceptions raised while starting the load are swallowed, so a bad path leaves the old
        /// preview in place.
        /// </summary>
        public void LoadPreView()
        {
            try
            {
                if (ImageName.Text != "")
                {
                    this.picturePreview.LoadAsync(ImageName.Text);
                }
            }
            catch { }
        }

        /// <summary>
        /// 読込ボタンが押されたら
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void LoadButton_Click(object sender, EventArgs e)
        {
            // Button3, Cancel, is the default, so pressing Enter on the prompt keeps the current
            // stage open.
            if (AskSave(MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3) == DialogResult.Cancel) return;
            // The dialog starts in the current directory, which LoadFile and SaveFileAs move to
            // the last stage's folder.
            openProjectDialog.InitialDirectory = Environment.CurrentDirectory;
            
            if (openProjectDialog.ShowDialog() == DialogResult.OK)
            {
                // LoadFile reads the path from this text box, so it has to be set first.
                FileName.Text = openProjectDialog.FileName;
                LoadFile();
                
            }
        }

        /// <summary>
        /// Handles the recent-files entries; the clicked item's text is used as the full path.
        /// </summary>
        private void OpendFileMenu_Click(object sender, EventArgs e)
        {
            if (AskSave(MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3) == DialogResult.Cancel) return;
            FileName.Text = ((ToolStripMenuItem)sender).Text;
            LoadFile();
        }

        /// <summary>
        /// ファイルの保存のタグを付ける
        /// </summary>
        private void SetStateTag()
        {
            // Records each box's current text in Tag as the saved baseline that ChangeRichTextBox
            // compares against, and clears Modified. This is called after a reset, load or save,
            // so the baseline always matches what is on disk or an empty stage.
            foreach (RichTextBox item in TextBoxList)
            {
                item.Tag = item.Text;
                item.Modified = false;
            }
            OtherStatus.Tag = OtherStatus.Text;
            OtherStatus.Modified = false;

            InitFormText();
        }

        /// <summary>
        /// Marks a box as modified only while its text differs from the baseline in Tag, then
        /// refreshes the title.
        /// </summary>
        private void ChangeRichTextBox(Object sender, System.EventArgs e)
        {
            ((RichTextBox)sender).Modified = (((RichTextBox)sender).Text != ((RichTextBox)sender).Tag.ToString());
            InitFormText();
        }

        /// <summary>
        /// Besides flagging the change, this refreshes form2's percentage label:
        /// NormaCount*100/SuikaCount, cut to an integer. For example, Norma 7 and Suika 20 give 35,
        /// and 1 of 3 gives 33. When SuikaCount is 0 it shows "---%" instead of dividing by zero.
        /// </summary>
        private void ChangeState(object sender, System.EventArgs e)
        {
            isChangedState = true;
            InitFormText();
            if (form2.SuikaCount.Value != 0)
            {
                form2.NPLabel.Text = (int)(100 * form2.NormaCount.Value / form2.SuikaCount.Value) + "";
            }
            else
            {
                form2.NPLabel.Text = "---%";
            }
        }

        /// <summary>
        /// フォームが閉じたら
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Cancel keeps the window open; after Yes or No, setting.ini is written.
            if (AskSave(MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3) == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
            // The current directory usually points at the stage's folder, so it is reset first;
            // otherwise setting.ini would be written there.
            ResetCurrentPath();
            StreamWriter writer = new StreamWriter(setting, false,Encoding.GetEncoding("Shift_JIS"));
            int num = OpenedFileList.Count;
            // Only the 20 most recent paths are kept, since AddLastOpenedMenu puts the newest at
            // index 0.
            if (num > 20) num = 20;
            writer.WriteLine(num.ToString());
            for (int i = 0; i < num; i++)
            {
                writer.WriteLine(OpenedFileList[i].ToString());
            }
            // If no command is selected, refreshCommand is called before SelectedItem is read for
            // the line below.
            if (form2.editform.ActionList.SelectedItem == null)
            {
                form2.editform.refreshCommand();
            }
            writer.WriteLine(form2.editform.ActionList.SelectedItem.ToString());
            // One "command<TAB>text" line per palette entry. The "config" line that follows has no
            // tab, which is where Form1_Load stops reading commands.
            foreach (C_Command element in form2.editform.ActionCommandsList)
            {
                writer.WriteLine("{0}\t{1}", element.strCommand, element.strJapanese);
            }
            writer.WriteLine("config");
            writer.WriteLine(WindowModeCombo.SelectedIndex.ToString());
            writer.WriteLine((TestEndCheckBox.Checked) ? "1" : "0");

            writer.Close();
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        private void LoadFile()
        {
            // Each caller has already asked about unsaved changes, before FileName changed.

            // ファイル名がないときは終了
            if (FileName.Text == "") return;
            // A missing folder, like a missing file below, leaves the current stage untouched.
            if (!Directory.Exists(Path.GetDirectoryName(FileName.Text))) return;

            // Later relative paths resolve against the stage's folder from here on: the image
            // name, the .dat/.lem checks and the dialogs' start folder. This happens before the
            // file is opened, so a missing file still moves the directory.
            Environment.CurrentDirectory = Path.GetDirectoryName(FileName.Text);

            // ファイルを開く
            String strLine;
            StreamReader reader;
            try
            {
                // A missing file returns here with the current stage untouched, because InitStatus
                // has not run yet.
                reader = new StreamReader(FileName.Text, Encoding.GetEncoding("Shift_JIS"));
            }
            catch (FileNotFoundException)
            {
                return;
            }

            // 表示を初期化
            InitStatus();
            // Overrides the version InitStatus just set, so only an EditorVersion line in the file
            // can raise it again.
            EditorVersion.Value = 0;
            // Drops the default traps InitStatus added, so the list holds only what the file
            // contains.
            form2.AddTrapsList.Clear();

            // ファイルが終了するまで
            while (!reader.EndOfStream)
            {
                // 読み込み済みのフラグ
                bool alreadyRead = false;

                // 一行を読み込む
                strLine = reader.ReadLine();

                // key1 = val1 の行を読み込む
                foreach (RichTextBox item in TextBoxList)
                {
                    // A line belongs to the first control whose name starts it: text boxes
                    // first, then counters, then combo boxes. The rest is trimmed, so
                    // "StageName\tAbc" gives "Abc".
                    if (strLine.StartsWith(item.Name))
                    {
                        item.Text = strLine.Substring(item.Name.Length).Trim();
                        alreadyRead = true;
                        break;
                    }
                }
                if (!alreadyRead)
                {
                    foreach (NumericUpDown item in CounterList)
                    {
                        if (strLine.StartsWith(item.Name))
                        {
                            int val = int.Parse(strLine.Substring(item.Name.Length).Trim());
                            // Clamps to the counter's range. With Minimum 0 and Maximum 100, a
                            // stored 150 becomes 100 and -3 becomes 0.
                            item.Value = val > item.Minimum ? val < item.Maximum ? val : item.Maximum : item.Minimum;
                            alreadyRead = true;
                            break;
                        }
                    }
                }
                if (!alreadyRead)
                {
                    foreach (ComboBox item in ComboBoxList)
                    {
                        if (strLine.StartsWith(item.Name))
                        {
                            int val = int.Parse(strLine.Substring(item.Name.Length).Trim());
                            // Clamps to a valid index. With three items, 5 becomes 2 and -1
                            // becomes 0.
                            item.SelectedIndex = val >= 0 ? val < item.Items.Count ? val : item.Items.Count - 1 : 0;
                            alreadyRead = true;
                            break;
                        }
                    }
                }

                // 追加トラップを追加する
                if (!alreadyRead)
                {
                    // form2 reports whether the line was a trap record it has taken.
                    alreadyRead = form2.addAddTrap(strLine);
                }

                // それ以外のときは
                if (!alreadyRead && strLine != "")
                {
                    // ヒント欄に追加
                    OtherStatus.Text += strLine + "\n";
                }
            }
            // A file with no EditorVersion line stores the image name relative to an "img" folder
            // next to the stage's parent folder, so that prefix is added here. For example,
            // "t.png" becomes "../img/t.png".
            if (EditorVersion.Value == 0)
            {
                ImageName.Text = "../img/" + ImageName.Text;
            }
            // Any version read from the file is then replaced with the current one, so the next
            // save writes version 1.
            EditorVersion.Value = NowEditorVersion;

            form2.addStartGoal();
            OtherStatus.Text.TrimStart(new char[] { });
            reader.Close();

            nOldFileLine = FileList.SelectedIndex;

            // 時間制限がゼロ秒のときは
            if (form2.Limit_MinCount.Value == 0 && form2.Limit_SecCount.Value == 0)
            {
                form2.Limit_MinCount.Value = 3;
            }
            SetPosLabel();

            // 保存時の状態を設定
            SetStateTag();
            isChangedState = false;
            InitFormText();

            // 最近開いたファイルに追加
            AddLastOpenedMenu(FileName.Text);
        }

        /// <summary>
        /// Moves the path to the front without keeping duplicates; Remove does nothing if the path
        /// is absent. For example, [a, b, c] with b added becomes [b, a, c].
        /// </summary>
        private void AddLastOpenedMenu(string filename)
        {
            OpenedFileList.Remove(filename);
            OpenedFileList.Insert(0, filename);
            InitLastOpenedListMenu();
        }

        /// <summary>
        /// 保存ボタンが押されたら
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// The multiply is done in 64 bits and then cut to 32 bits, so the hash wraps modulo 2^32.
        /// Starting from 0, writing 10 gives 10, and then writing 4 gives 10*4233+4 = 42334.
        /// </summary>
        private void UpdateHash(int x)
        {
            uMapHash = (uint)(((ulong)uMapHash * 4233) + (uint)x);
        }
        /// <summary>
        /// Each single byte is added to the hash before it goes into the stream.
        /// </summary>
        private void WriteByte(FileStream f, byte b)
        {
            UpdateHash(b);
            f.WriteByte(b);
        }
        /// <summary>
        /// The value is cut to 16 bits and hashed as one unit, not as two bytes, then written
        /// little-endian; -1 is written and hashed as 65535.
        /// </summary>
        private void WriteShort(BinaryWriter f, int i)
        {
            UpdateHash((ushort)i);
            f.Write((ushort)i);
        }


        /// <summary>
        /// 名前をつけて保存
        /// </summary>
        /// <returns> 保存に成功したどうか</returns>
        private bool SaveFileAs()
        {
            // Returns true as soon as a name is chosen, even if the save that follows fails; false
            // means the dialog was cancelled.
            saveProjectDialog.InitialDirectory = Environment.CurrentDirectory;
            if (saveProjectDialog.ShowDialog() == DialogResult.OK)
            {
                // 地形画像ファイルの名前を修正
                try
                {
                    // The image path is made absolute against the old folder before the current
                    // directory moves, so SaveFile_Text can make it relative to the new folder.
                    String fullpath = Path.GetFullPath(ImageName.Text);
                    ImageName.Text = fullpath;
                }
                catch
                {
                    // エラーは何もしない
                }

                // 設定を保存
                FileName.Text = saveProjectDialog.FileName;
                // The .dat file is written by name alone, so the current directory has to be the
                // new stage folder before SaveFile runs.
                Environment.CurrentDirectory = Path.GetDirectoryName(FileName.Text);
                SaveFile();
                return true;
            }
            return false;
        }
        private void SaveFile_Text()
        {
            // Overwrites the file. It holds "name<TAB>value" lines in list order (text boxes, then
            // counters, then combos), then trap lines, then the hint text.
            StreamWriter writer = new StreamWriter(FileName.Text, false, Encoding.GetEncoding("Shift_JIS"));

            // たぶん相対パスを設定
            try
            {
                // The trailing separator makes the base a directory. Project C:\a\s.map and image
                // C:\img\t.png give "../img/t.png".
                Uri basefile = new Uri(Path.GetDirectoryName(FileName.Text) + Path.DirectorySeparatorChar);
                // The image path is resolved against the current directory. An empty or invalid
                // name throws, and the catch below clears it.
                Uri target = new Uri(Path.GetFullPath(ImageName.Text));
                String relativefile = basefile.MakeRelativeUri(target).ToString();

                // 相対パスが与えられたら %40(@)とかを元に戻す
                relativefile = Uri.UnescapeDataString(relativefile);
                // Assigning only when the path differs avoids a TextChanged event and a preview
                // reload when nothing changed.
                if (relativefile != ImageName.Text)
                {
                    ImageName.Text = relativefile;
                }
            }
            catch
            {
                ImageName.Text = "";
            }
            // テキストボックスを保存する
            foreach (RichTextBox item in TextBoxList)
            {
                // LoadFile takes the rest of the line after the name and trims it, which removes
                // this tab.
                writer.WriteLine(item.Name + "\t" + item.Text);
            }

            // EditorVersion and StageStatusCount are written here too, by name, like every other
            // counter.
            foreach (NumericUpDown item in CounterList)
            {
                writer.WriteLine(item.Name + "\t" + item.Value.ToString());
            }
            foreach (ComboBox item in ComboBoxList)
            {
                writer.WriteLine(item.Name + "\t" + item.SelectedIndex.ToString());
            }

            // 追加
            for (int i = 0; i < form2.AddTrapsList.Count; i++)
            {
                // The loop stops at the first disabled trap, and only traps with an id of 2 or
                // more are written; LoadFile hands these lines back to form2.addAddTrap.
                Form2.C_AddTraps trap = (Form2.C_AddTraps)form2.AddTrapsList[i];
                if (!trap.Enabled()) break;
                if (trap.getTrapId() >= 2)
                {
                    writer.WriteLine(trap.StateToStr());
                }
            }

            // ヒント欄を保存する
            writer.WriteLine(OtherStatus.Text.TrimEnd(new char[] { }));
            writer.Flush();
            writer.Close();
        }
        /// <summary>
        /// Checks the settings, then writes the .dat file for the stage. The file holds the
        /// settings, the terrain image as run-length codes, the traps and the hint text, followed
        /// by a 32-bit hash of all of it. A failed check shows a message and returns false. Image
        /// and file-open errors show a message and are rethrown, and SaveFile turns them into
        /// false.
        /// </summary>
        private bool SaveFile_Binary()
        {
            uMapHash = 0;
            int Mac = 0;
            // Written without a folder, so it lands in the current directory next to the stage
            // file.
            String ImageDatName = Path.GetFileNameWithoutExtension(FileName.Text) + ".dat";

            // 地形の編集画面を作成する
            Bitmap newBmp = null;

            // 残り時間が0分0秒になっていたら
            if (form2.Limit_MinCount.Value == 0 && form2.Limit_SecCount.Value == 0)
            {
                MessageBox.Show("残り時間が設定されていません");
                return false;
            }

            // ノルマが遊び駒の数より多かったら
            if (form2.NormaCount.Value > form2.SuikaCount.Value)
            {
                MessageBox.Show("ノルマが萃香の数より多くなっています");
                return false;
            }

            // ステージ名が14文字以上の時
            if (StageName.Text.Length > 28)
            {
                MessageBox.Show("ステージ名は全角14文字までしか設定できません");
                return false;
            }

            // ステージ名が0文字以下の時
            if (StageName.Text.Length <= 0)
            {
                MessageBox.Show("ステージ名を設定してください");
                return false;
            }

            // テキストボックスにタブが含まれること
            foreach (RichTextBox item in TextBoxList)
            {
                // Tabs separate fields in both the text and the binary file, so any tab in a text
                // box is refused.
                if (item.Text.IndexOf('\t') >= 0)
                {
                    MessageBox.Show("文字の中に不正な文字が入っています");
                    return false;
                }
            }
            // 地形の編集画面を作る
            try
            {
                // The image path is resolved against the current directory. The image is redrawn
                // into a 24-bit RGB copy, so every pixel is exactly three bytes in the locked data
                // whatever format the source file uses.
                Bitmap srcBmp = new Bitmap(ImageName.Text);
                newBmp = new Bitmap(srcBmp.Size.Width, srcBmp.Size.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(newBmp);
                g.ResetTransform();
                // Drawn at its size in pixels, whatever resolution the file stores.
                g.DrawImage(srcBmp,0,0,srcBmp.Width,srcBmp.Height);
                srcBmp.Dispose();
            }
            catch (ArgumentException)
            {
                MessageBox.Show("画像ファイル名が不正です");
                throw;
            }
            catch (System.IO.FileNotFoundException)
            {
                MessageBox.Show("画像ファイルが開けません");
                throw;
            }
            FileStream writer = null;
            try
            {
                // FileMode.Create replaces any existing .dat file.
                writer = new FileStream(ImageDatName, FileMode.Create, FileAccess.Write);
            }
            catch
            {
                MessageBox.Show("ファイルの初期化に失敗しました");
                throw;
            }
            // ロック範囲・画像情報宣言
            Size wsize = newBmp.Size;
            var drect = new Rectangle(0, 0, wsize.Width, wsize.Height);
            var bmpData = newBmp.LockBits(drect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // リトル/ビッグ エンディアンは自動で切り替わりません、開発環境はリトルエンディアン

            BinaryWriter Bwriter = new BinaryWriter(writer);
            // 書き込む
            try
            {
                // The two header bytes start the hash like any other byte.
                WriteByte(writer, 10);  // ヘッダ
                WriteByte(writer, 4);   // ヘッダ

                String texts = "";
                // テキストボックスを保存する
                foreach (RichTextBox item in TextBoxList)
                {
                    // The image name is left out, but its separator is kept, so every text box
                    // adds two tabs. StageName "Abc" with an empty DesignerName gives "Abc"
                    // followed by six tabs.
                    texts += ((item == ImageName) ? "" : item.Text) + "\t\t";
                }

                byte[] bin;
                bin = Encoding.GetEncoding("shift-jis").GetBytes(texts);
                for (int i = 0; i < bin.GetLength(0); i++)
                {
                    // Each text byte is XORed with 0x5e before writing, and the hash covers the
                    // XORed value.
                    WriteByte(writer, (byte)(bin[i] ^ 0x5e)); // 初回のハッシュを弄るため
                }

                // 設定を保存する
                foreach (NumericUpDown item in CounterList)
                {
                    // EditorVersion is kept only in the text file.
                    if (item == EditorVersion) continue;
                    // The decimal-to-short cast throws for values outside the short range; the
                    // catch below then returns false.
                    short val = (short)item.Value;
                    WriteShort(Bwriter, val);
                }
                // 領域の確保
                WriteShort(Bwriter, wsize.Width);
                WriteShort(Bwriter, wsize.Height);

                // ビットマップの生アドレス
                IntPtr scan = bmpData.Scan0;
                // Stride is the row length in bytes, padded to a multiple of 4. A 5-pixel-wide row
                // uses 15 bytes but has a stride of 16, so each row starts at line*stride and the
                // padding is skipped.
                int stride = bmpData.Stride;
                int MemSize = stride * wsize.Height;
                byte[] data = new byte[MemSize];
                System.Runtime.InteropServices.Marshal.Copy(scan, data, 0, MemSize);

                // 詳細データ
                int line, index;
                byte old = 0;
                ushort Length = 0;
                for (line = 0; line < wsize.Height; line++)
                {
                    index = line * stride;
                    for (int x = 0; x < wsize.Width; x++)
                    {
                        int i = index + x * 3;
                        // フラグを算出
                        byte co = (byte)(((data[i + 0] > 64) ? 1 : 0) | ((data[i + 1] > 64) ? 2 : 0) | ((data[i + 2] > 64) ? 4 : 0));
                        co |= (byte)((64 < data[i + 0] && data[i + 0] < 164) |
                                    (64 < data[i + 1] && data[i + 1] < 164) |
                                    (64 < data[i + 2] && data[i + 2] < 164) ? 8 : 0);
                        // Runs are counted across row ends without a reset. A run is cut at 4095
                        // pixels so its length fits in 12 bits. Because old and Length both start
                        // at 0, a first pixel with code 0 simply extends that run, and a different
                        // first code writes nothing. No zero-length run is ever written.
                        if (co != old || Length >= 4095)
                        {
                            if (old >= 0 && Length > 0)
                            {
                                // Length goes in the upper 12 bits and the code in the lower 4;
                                // ten pixels of code 7 give (10<<4)|7 = 167.
                                int sub = (Length << 4) | old;
                                WriteShort(Bwriter, sub);
                            }
                            old = co;
                            Length = 1;
                        }
                        else
                        {
                            Length++;
                        }
                    }
                }
                // The last open run has not been written by the loop, so it is written here.
                if (Length >= 1)
                {
                    int sub = (Length << 4) | old;
                    WriteShort(Bwriter, sub);
                }
                // 後始末
                newBmp.UnlockBits(bmpData);
                newBmp.Dispose();
                // 追加
                for (int i = 0; i < form2.AddTrapsList.Count; i++)
                {
                    Form2.C_AddTraps trap = (Form2.C_AddTraps)form2.AddTrapsList[i];
                    if (!trap.Enabled()) break;
                    // Each trap record is its id minus 2 as one byte, then x and y as 16-bit
                    // values; the 0xff byte written after the loop ends the list.
                    if (trap.type >= 2)
                    {
                        WriteByte(writer, (byte)(trap.getTrapId() - 2));
                        WriteShort(Bwriter, trap.x);
                        WriteShort(Bwriter, trap.y);
                        Mac++;
                    }
                }
                WriteByte(writer, 0xff);

                // ヒント欄を保存する
                {
                    byte[] bsub;
                    bsub = Encoding.GetEncoding("shift-jis").GetBytes(OtherStatus.Text.TrimEnd(new char[] { }));
                    // The hint text is stored as its byte count as a 16-bit value, followed by the
                    // bytes, each XORed with 0x5e.
                    WriteShort(Bwriter, bsub.GetLength(0));
                    for (int i = 0; i < bsub.GetLength(0); i++)
                    {
                        WriteByte(writer, (byte)(bsub[i] ^ 0x5e));
                    }
                }
                // The final hash goes through BinaryWriter directly, not WriteShort or WriteByte,
                // so it is not part of its own value.
                Bwriter.Write(uMapHash);
                Bwriter.Close();
                writer.Close();
            }
            catch
            {
                return false;
            }
            // 成功
            return true;
        }

        /// <summary>
        /// ファイルを保存する
        /// </summary>
        private void SaveFile()
        {
            // Packs the combo box indexes in base 8, one digit per combo, into the hidden counter.
            // With only DayTimeCombo at index 2 the value is 2; two combos at 1 and 2 would give
            // 1*8+2 = 10. These assignments set isChangedState, which a successful save clears
            // again below.
            StageStatusCount.Value = 0;
            foreach (ComboBox item in ComboBoxList)
            {
                StageStatusCount.Value *= 8;
                StageStatusCount.Value += item.SelectedIndex;
            }
            if (FileName.Text == "")
            {
                // SaveFileAs sets the name and calls SaveFile again, so returning here keeps the
                // stage from being saved twice.
                SaveFileAs();
                // 保存を終了する
                return;
            }
            // The .lem file is looked up in the current directory and removed on every save, so
            // checkTestStage reports it missing until the changed stage is tested again.
            // File.Delete does nothing when the file is not there.
            System.IO.File.Delete(Path.GetFileNameWithoutExtension(Path.GetFullPath(FileName.Text)) + ".lem");
            try
            {
                // If the text file cannot be written, the save stops before the .dat file, and the
                // stage stays marked as changed.
                SaveFile_Text();
            }
            catch
            {
                MessageBox.Show("ファイルの保存に失敗しました");
                return;
            }

            bool success;
            try
            {
                // A failed .dat file only shows a message. The text file is already written, so
                // the stage is still marked as saved below.
                success = SaveFile_Binary();
            }
            catch
            {
                success = false;
            }
            if (!success)
            {
                MessageBox.Show("マップデータのエンコードに失敗しました");
            }

            isChangedState = false;
            SetStateTag();
            InitFormText();
            AddLastOpenedMenu(FileName.Text);
        }

        /// <summary>
        /// ステージの編集画面を表示するため
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void ShowImageButton_Click(object sender, EventArgs e)
        {
            // ファイルが開けないときは、強制的に終了
            if (!form2.LoadImage(ImageName.Text)) return;

            // 登録されている追加トラップを反映
            form2.refreshAdd();
            form2.isChangedState = false;

            // 編集画面を表示
            try
            {
                form2.ShowDialog();
                if (form2.isChangedState)
                {
                    ChangeState(sender, e);
                }
                form2.isChangedState = false;
                // 地形が編集されていたら更新
                LoadPreView();
                SetPosLabel();

                // 追加トラップ機能
                if (form2.strAddTraps != "")
                {
                    // Text collected by form2 during the session is put in front of the hint text,
                    // and form2's copy is then cleared so it is not added twice.
                    OtherStatus.Text = form2.strAddTraps + "\n" + OtherStatus.Text;
                    form2.strAddTraps = "";
                }
            }
            catch { }
            
        }

        /// <summary>
        /// 新規作成を押した時
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void NewButton_Click(object sender, EventArgs e)
        {
            // After Yes or No, the file name is cleared before InitStatus so that the title shows
            // a new stage.
            if (AskSave(MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3) == DialogResult.Cancel) return;
            FileName.Text = "";
            InitStatus();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// 地形ファイルを変えた時
        /// </summary>
        /// <param name="sender">イベントの起因</param>
        /// <param name="e">送られてきたイベントの内容</param>
        private void ImageName_TextChanged(object sender, EventArgs e)
        {
            // Runs on every change, including each keystroke, and on assignments from the dialog,
            // drag and drop, and loading.
            LoadPreView();
        }

        private void OpenImageButton_Click(object sender, EventArgs e)
        {
            openImageDialog.InitialDirectory = Environment.CurrentDirectory;
            if (openImageDialog.ShowDialog() == DialogResult.OK)
            {
                // The dialog gives an absolute path; SaveFile_Text makes it relative to the stage
                // folder when the stage is saved.
                ImageName.Text = openImageDialog.FileName;
            }
        }

        private void SaveAsButton_Click(object sender, EventArgs e)
        {
            SaveFileAs();
        }

        private void 終了XToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private RichTextBox GetActiveTextBox()
        {
            try
            {
                // Returns null when nothing is focused. The failed cast for any other kind of
                // control is caught, so the Edit actions work only on rich text boxes.
                RichTextBox tb = (RichTextBox)this.ActiveControl;
                return tb;
            }
            catch
            {
                return null;
            }
        }

        private void 元に戻すUToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RichTextBox tb = GetActiveTextBox();
            if (tb != null && tb.CanUndo)
            {
                tb.Undo();
                // The title is refreshed because undoing can take a box back to, or away from, its
                // saved text.
                InitFormText();
            }
        }

        private void やり直しRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RichTextBox tb = GetActiveTextBox();
            if (tb != null && tb.CanRedo)
            {
                tb.Redo();
            }
        }

        private void 切り取りTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RichTextBox tb = GetActiveTextBox();
            if (tb != null && tb.SelectionLength > 0)
            {
                tb.Cut();
            }
        }

        private void コピーCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RichTextBox tb = GetActiveTextBox();
            if (tb != null && tb.SelectionLength > 0)
            {
                tb.Copy();
            }
        }

        private void 貼り付けPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RichTextBox tb = GetActiveTextBox();
            // Pasting is done only when the clipboard holds text.
            if (tb != null && Clipboard.GetDataObject() != null && Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
            {
                tb.Paste();
            }
        }

        private void すべて選択AToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RichTextBox tb = GetActiveTextBox();
            if (tb != null)
            {
                tb.SelectAll();
            }
        }

        // 編集メニュー
        private void UpdateStripMenu(Object sender, System.EventArgs e)
        {
            // Every item is disabled first, so with no active text box they all stay disabled.
            // Otherwise each item is enabled from the box's undo, redo and selection state and
            // from the clipboard contents.
            RichTextBox tb = GetActiveTextBox();
            //1つでも未選択にすると更新完了
            元に戻すUToolStripMenuItem.Enabled = やり直しRToolStripMenuItem.Enabled = 切り取りTToolStripMenuItem.Enabled = コピーCToolStripMenuItem.Enabled = 貼り付けPToolStripMenuItem.Enabled = すべて選択AToolStripMenuItem.Enabled = false;
            if (tb == null) return;
            元に戻すUToolStripMenuItem.Enabled = tb.CanUndo;
            やり直しRToolStripMenuItem.Enabled = tb.CanRedo;
            切り取りTToolStripMenuItem.Enabled = コピーCToolStripMenuItem.Enabled = tb.SelectionLength > 0;
            貼り付けPToolStripMenuItem.Enabled = Clipboard.GetDataObject() != null && Clipboard.GetDataObject().GetDataPresent(DataFormats.Text);
            すべて選択AToolStripMenuItem.Enabled = true;


        }

        private void 名前を付けて保存AToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileAs();
        }

        private void ExecGameButton_Click(object sender, EventArgs e)
        {
            // isChangedState is saved before AskSave, because answering No clears it. Yes is the
            // default button here, unlike the other save prompts.
            bool changed = isChangedState;
            DialogResult answer = AskSave(MessageBoxButtons.YesNoCancel,MessageBoxDefaultButton.Button1);
            if (answer == DialogResult.Cancel) return;
            // No keeps the changes pending, since the stage stays open after the test play.
            if (answer == DialogResult.No) { isChangedState = changed; InitFormText(); }
            // Goes ahead only when the .dat file exists next to the stage.
            if (checkTestStage())
            {
                int hWnd = 0;
                // The .dat file's full path, quoted and followed by a space. For C:\st\a.map this
                // is "C:\st\a.dat" in quotes, then a space.
                string filename = "\"" + Path.Combine(Path.GetDirectoryName(FileName.Text), Path.GetFileNameWithoutExtension(FileName.Text)) + ".dat\" ";
                hWnd = FindWindow("東方萃氾紀", null); //ウィンドウの検索
                // If the game window is already open, the file is handed to it and no new process
                // is started.
                if (hWnd != 0)
                {
                    DropMessage(hWnd, filename.ToCharArray()); //dd-msgでファイルをドロップ
                    SetForegroundWindow(hWnd); //SetForegroundWindow関数でゲームのウィンドウをアクティブにする
                    return;
                }

                Process p = new Process();
                // The game is looked for in a "game" folder beside the editor's folder;
                // GetFullPath removes the "..".
                String path = Path.GetDirectoryName(Application.ExecutablePath) + "/../game/Suihanki.exe";
                p.StartInfo.FileName = Path.GetFullPath(path);
                // The arguments are the quoted .dat path, the window mode index and True or False
                // for the end-after-test box, for example the quoted path followed by 1 True.
                p.StartInfo.Arguments = filename + WindowModeCombo.SelectedIndex.ToString() + " " + TestEndCheckBox.Checked.ToString();
                try
                {
                    p.Start();
                }
                catch
                {
                    MessageBox.Show("アプリケーションの起動に失敗しました","アプリケーション起動エラー");
                }
            }
            
        }

        private void Form1_Activated(object sender, EventArgs e)
        {
            // Runs whenever the window gets focus again, so a .lem file created in the meantime
            // shows up in the test label.
            checkTestStage();
        }

        private void 内容CToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens manual\index.html in the program's folder with the system's default handler.
            System.Diagnostics.Process.Start(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "manual", "index.html"));
        }

        private void 作者WebToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://homepage.example/");
        }

        private void バージョン情報AToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The About box is shown modally and a new one is created each time.
            東方萃氾紀ステージエディタ.AboutBox1 form = new 東方萃氾紀ステージエディタ.AboutBox1();
            form.ShowDialog();
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used. .dat and .lem files are ignored, .txt and .map
            // files are opened as stages after the save prompt, and any other file is taken as the
            // terrain image. The extension match is case-sensitive, so ".MAP" counts as an image.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)){
                String filename = ((string[])e.Data.GetData(DataFormats.FileDrop))[0];
                String check = Path.GetExtension(filename);
                switch (check)
                {
                    case ".dat":
                    case ".lem":
                        return;
                    case ".txt":
                    case ".map":
                        if (AskSave(MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3) == DialogResult.Cancel) return;
                        FileName.Text = filename;
                        LoadFile();
                        return;
                }
                ImageName.Text = filename;
            }
        }

        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
             // Every drag is accepted; Form1_DragDrop then checks for file data before it acts.
             e.Effect = DragDropEffects.All;
        }
    }
}
