namespace WindowsApplication1
{
    partial class Form1
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label1 = new System.Windows.Forms.Label();
            this.FileNameLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.ImageName = new System.Windows.Forms.RichTextBox();
            this.StageName = new System.Windows.Forms.RichTextBox();
            this.FileName = new System.Windows.Forms.RichTextBox();
            this.OtherStatus = new System.Windows.Forms.RichTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.FileList = new System.Windows.Forms.ListBox();
            this.StageStatusCount = new System.Windows.Forms.NumericUpDown();
            this.ShowImageButton = new System.Windows.Forms.Button();
            this.picturePreview = new System.Windows.Forms.PictureBox();
            this.DesignerName = new System.Windows.Forms.RichTextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.PosLabel = new System.Windows.Forms.Label();
            this.EditorVersion = new System.Windows.Forms.NumericUpDown();
            this.openImageDialog = new System.Windows.Forms.OpenFileDialog();
            this.OpenImageButton = new System.Windows.Forms.Button();
            this.openProjectDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveProjectDialog = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ファイルFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.新規作成NToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.開くOToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.上書き保存SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.名前を付けて保存AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.LastOpenedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.終了XToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.編集EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.元に戻すUToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.やり直しRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.切り取りTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.コピーCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.貼り付けPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.すべて選択AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ステージ編集toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.画像を開くtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ツールTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.カスタマイズCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.オプションOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ヘルプHToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.内容CToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.バージョン情報AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.作者WebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DayTimeCombo = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TestEndCheckBox = new System.Windows.Forms.CheckBox();
            this.TestLabel = new System.Windows.Forms.Label();
            this.ExecGameButton = new System.Windows.Forms.Button();
            this.WindowModeCombo = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.StageStatusCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picturePreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditorVersion)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "画像ファイル名";
            // 
            // FileNameLabel
            // 
            this.FileNameLabel.AutoSize = true;
            this.FileNameLabel.Location = new System.Drawing.Point(12, 54);
            this.FileNameLabel.Name = "FileNameLabel";
            this.FileNameLabel.Size = new System.Drawing.Size(51, 12);
            this.FileNameLabel.TabIndex = 6;
            this.FileNameLabel.Text = "ファイル名";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 138);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(55, 12);
            this.label8.TabIndex = 12;
            this.label8.Text = "ステージ名";
            // 
            // ImageName
            // 
            this.ImageName.Location = new System.Drawing.Point(103, 85);
            this.ImageName.Multiline = false;
            this.ImageName.Name = "ImageName";
            this.ImageName.Size = new System.Drawing.Size(394, 19);
            this.ImageName.TabIndex = 1;
            this.ImageName.Text = "";
            this.ImageName.TextChanged += new System.EventHandler(this.ImageName_TextChanged);
            // 
            // StageName
            // 
            this.StageName.Location = new System.Drawing.Point(103, 135);
            this.StageName.Multiline = false;
            this.StageName.Name = "StageName";
            this.StageName.Size = new System.Drawing.Size(118, 19);
            this.StageName.TabIndex = 2;
            this.StageName.Text = "";
            // 
            // FileName
            // 
            this.FileName.Location = new System.Drawing.Point(103, 51);
            this.FileName.Multiline = false;
            this.FileName.Name = "FileName";
            this.FileName.ReadOnly = true;
            this.FileName.Size = new System.Drawing.Size(394, 19);
            this.FileName.TabIndex = 0;
            this.FileName.Text = "";
            // 
            // OtherStatus
            // 
            this.OtherStatus.Location = new System.Drawing.Point(279, 314);
            this.OtherStatus.Name = "OtherStatus";
            this.OtherStatus.Size = new System.Drawing.Size(294, 100);
            this.OtherStatus.TabIndex = 6;
            this.OtherStatus.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(277, 285);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 12);
            this.label2.TabIndex = 21;
            this.label2.Text = "ヒント";
            // 
            // FileList
            // 
            this.FileList.FormattingEnabled = true;
            this.FileList.ItemHeight = 12;
            this.FileList.Location = new System.Drawing.Point(440, 420);
            this.FileList.Name = "FileList";
            this.FileList.Size = new System.Drawing.Size(57, 16);
            this.FileList.TabIndex = 6;
            this.FileList.Visible = false;
            this.FileList.SelectedIndexChanged += new System.EventHandler(this.FileList_SelectedIndexChanged);
            // 
            // StageStatusCount
            // 
            this.StageStatusCount.Location = new System.Drawing.Point(545, 417);
            this.StageStatusCount.Name = "StageStatusCount";
            this.StageStatusCount.Size = new System.Drawing.Size(33, 19);
            this.StageStatusCount.TabIndex = 14;
            this.StageStatusCount.Visible = false;
            // 
            // ShowImageButton
            // 
            this.ShowImageButton.Location = new System.Drawing.Point(279, 127);
            this.ShowImageButton.Name = "ShowImageButton";
            this.ShowImageButton.Size = new System.Drawing.Size(85, 23);
            this.ShowImageButton.TabIndex = 5;
            this.ShowImageButton.Text = "ステージ編集(&O)";
            this.ShowImageButton.UseVisualStyleBackColor = true;
            this.ShowImageButton.Click += new System.EventHandler(this.ShowImageButton_Click);
            // 
            // picturePreview
            // 
            this.picturePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picturePreview.Location = new System.Drawing.Point(279, 156);
            this.picturePreview.Name = "picturePreview";
            this.picturePreview.Size = new System.Drawing.Size(294, 112);
            this.picturePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picturePreview.TabIndex = 45;
            this.picturePreview.TabStop = false;
            // 
            // DesignerName
            // 
            this.DesignerName.Location = new System.Drawing.Point(109, 423);
            this.DesignerName.Multiline = false;
            this.DesignerName.Name = "DesignerName";
            this.DesignerName.Size = new System.Drawing.Size(118, 19);
            this.DesignerName.TabIndex = 3;
            this.DesignerName.Text = "";
            this.DesignerName.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(18, 426);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(41, 12);
            this.label11.TabIndex = 46;
            this.label11.Text = "作者名";
            this.label11.Visible = false;
            // 
            // PosLabel
            // 
            this.PosLabel.AutoSize = true;
            this.PosLabel.Location = new System.Drawing.Point(380, 127);
            this.PosLabel.Name = "PosLabel";
            this.PosLabel.Size = new System.Drawing.Size(41, 12);
            this.PosLabel.TabIndex = 47;
            this.PosLabel.Text = "label12";
            // 
            // EditorVersion
            // 
            this.EditorVersion.Location = new System.Drawing.Point(503, 417);
            this.EditorVersion.Name = "EditorVersion";
            this.EditorVersion.Size = new System.Drawing.Size(36, 19);
            this.EditorVersion.TabIndex = 51;
            this.EditorVersion.Visible = false;
            // 
            // openImageDialog
            // 
            this.openImageDialog.Filter = "画像ファイル|*.bmp;*.jpg;*.jpeg;*.png;*.tif|ビットマップファイル(*.bmp)|*.bmp|JPEGファイル(*.jpg;*.jpeg)|*.jpg;*.jpeg|PNGファイル(*.png)|*.png|すべてのファイル(*.*)|*.*";
            this.openImageDialog.RestoreDirectory = true;
            this.openImageDialog.Title = "地形用画像ファイルのオープン";
            // 
            // OpenImageButton
            // 
            this.OpenImageButton.Location = new System.Drawing.Point(503, 83);
            this.OpenImageButton.Name = "OpenImageButton";
            this.OpenImageButton.Size = new System.Drawing.Size(75, 23);
            this.OpenImageButton.TabIndex = 7;
            this.OpenImageButton.Text = "画像を選ぶ";
            this.OpenImageButton.UseVisualStyleBackColor = true;
            this.OpenImageButton.Click += new System.EventHandler(this.OpenImageButton_Click);
            // 
            // openProjectDialog
            // 
            this.openProjectDialog.RestoreDirectory = true;
            // 
            // saveProjectDialog
            // 
            this.saveProjectDialog.DefaultExt = "map";
            this.saveProjectDialog.Filter = "マップファイル(*.map;*.txt)|*.map;*.txt|すべてのファイル(*.*)|*.*";
            this.saveProjectDialog.RestoreDirectory = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルFToolStripMenuItem,
            this.編集EToolStripMenuItem,
            this.ステージ編集toolStripMenuItem,
            this.画像を開くtoolStripMenuItem,
            this.ツールTToolStripMenuItem,
            this.ヘルプHToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(595, 24);
            this.menuStrip1.TabIndex = 53;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // ファイルFToolStripMenuItem
            // 
            this.ファイルFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.新規作成NToolStripMenuItem1,
            this.開くOToolStripMenuItem1,
            this.toolStripSeparator,
            this.上書き保存SToolStripMenuItem,
            this.名前を付けて保存AToolStripMenuItem,
            this.toolStripSeparator1,
            this.LastOpenedMenuItem,
            this.toolStripSeparator2,
            this.終了XToolStripMenuItem1});
            this.ファイルFToolStripMenuItem.Name = "ファイルFToolStripMenuItem";
            this.ファイルFToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.ファイルFToolStripMenuItem.Text = "ファイル(&F)";
            // 
            // 新規作成NToolStripMenuItem1
            // 
            this.新規作成NToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("新規作成NToolStripMenuItem1.Image")));
            this.新規作成NToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.新規作成NToolStripMenuItem1.Name = "新規作成NToolStripMenuItem1";
            this.新規作成NToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.新規作成NToolStripMenuItem1.Size = new System.Drawing.Size(241, 22);
            this.新規作成NToolStripMenuItem1.Text = "新規作成(&N)";
            this.新規作成NToolStripMenuItem1.Click += new System.EventHandler(this.NewButton_Click);
            // 
            // 開くOToolStripMenuItem1
            // 
            this.開くOToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("開くOToolStripMenuItem1.Image")));
            this.開くOToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.開くOToolStripMenuItem1.Name = "開くOToolStripMenuItem1";
            this.開くOToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            this.開くOToolStripMenuItem1.Size = new System.Drawing.Size(241, 22);
            this.開くOToolStripMenuItem1.Text = "開く(&O)";
            this.開くOToolStripMenuItem1.Click += new System.EventHandler(this.LoadButton_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(238, 6);
            // 
            // 上書き保存SToolStripMenuItem
            // 
            this.上書き保存SToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("上書き保存SToolStripMenuItem.Image")));
            this.上書き保存SToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.上書き保存SToolStripMenuItem.Name = "上書き保存SToolStripMenuItem";
            this.上書き保存SToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            this.上書き保存SToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.上書き保存SToolStripMenuItem.Text = "上書き保存(&S)";
            this.上書き保存SToolStripMenuItem.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // 名前を付けて保存AToolStripMenuItem
            // 
            this.名前を付けて保存AToolStripMenuItem.Name = "名前を付けて保存AToolStripMenuItem";
            this.名前を付けて保存AToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.S;
            this.名前を付けて保存AToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.名前を付けて保存AToolStripMenuItem.Text = "名前を付けて保存(&A)";
            this.名前を付けて保存AToolStripMenuItem.Click += new System.EventHandler(this.名前を付けて保存AToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(238, 6);
            // 
            // LastOpenedMenuItem
            // 
            this.LastOpenedMenuItem.Name = "LastOpenedMenuItem";
            this.LastOpenedMenuItem.Size = new System.Drawing.Size(241, 22);
            this.LastOpenedMenuItem.Text = "最近開いたファイル";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(238, 6);
            // 
            // 終了XToolStripMenuItem1
            // 
            this.終了XToolStripMenuItem1.Name = "終了XToolStripMenuItem1";
            this.終了XToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4;
            this.終了XToolStripMenuItem1.Size = new System.Drawing.Size(241, 22);
            this.終了XToolStripMenuItem1.Text = "終了(&X)";
            this.終了XToolStripMenuItem1.Click += new System.EventHandler(this.終了XToolStripMenuItem1_Click);
            // 
            // 編集EToolStripMenuItem
            // 
            this.編集EToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.元に戻すUToolStripMenuItem,
            this.やり直しRToolStripMenuItem,
            this.toolStripSeparator3,
            this.切り取りTToolStripMenuItem,
            this.コピーCToolStripMenuItem,
            this.貼り付けPToolStripMenuItem,
            this.toolStripSeparator4,
            this.すべて選択AToolStripMenuItem});
            this.編集EToolStripMenuItem.Name = "編集EToolStripMenuItem";
            this.編集EToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.編集EToolStripMenuItem.Text = "編集(&E)";
            this.編集EToolStripMenuItem.DropDownOpened += new System.EventHandler(this.UpdateStripMenu);
            // 
            // 元に戻すUToolStripMenuItem
            // 
            this.元に戻すUToolStripMenuItem.Name = "元に戻すUToolStripMenuItem";
            this.元に戻すUToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z;
            this.元に戻すUToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.元に戻すUToolStripMenuItem.Text = "元に戻す(&U)";
            this.元に戻すUToolStripMenuItem.Click += new System.EventHandler(this.元に戻すUToolStripMenuItem_Click);
            // 
            // やり直しRToolStripMenuItem
            // 
            this.やり直しRToolStripMenuItem.Name = "やり直しRToolStripMenuItem";
            this.やり直しRToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y;
            this.やり直しRToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.やり直しRToolStripMenuItem.Text = "やり直し(&R)";
            this.やり直しRToolStripMenuItem.Click += new System.EventHandler(this.やり直しRToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(174, 6);
            // 
            // 切り取りTToolStripMenuItem
            // 
            this.切り取りTToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("切り取りTToolStripMenuItem.Image")));
            this.切り取りTToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.切り取りTToolStripMenuItem.Name = "切り取りTToolStripMenuItem";
            this.切り取りTToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X;
            this.切り取りTToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.切り取りTToolStripMenuItem.Text = "切り取り(&T)";
            this.切り取りTToolStripMenuItem.Click += new System.EventHandler(this.切り取りTToolStripMenuItem_Click);
            // 
            // コピーCToolStripMenuItem
            // 
            this.コピーCToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("コピーCToolStripMenuItem.Image")));
            this.コピーCToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.コピーCToolStripMenuItem.Name = "コピーCToolStripMenuItem";
            this.コピーCToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C;
            this.コピーCToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.コピーCToolStripMenuItem.Text = "コピー(&C)";
            this.コピーCToolStripMenuItem.Click += new System.EventHandler(this.コピーCToolStripMenuItem_Click);
            // 
            // 貼り付けPToolStripMenuItem
            // 
            this.貼り付けPToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("貼り付けPToolStripMenuItem.Image")));
            this.貼り付けPToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.貼り付けPToolStripMenuItem.Name = "貼り付けPToolStripMenuItem";
            this.貼り付けPToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V;
            this.貼り付けPToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.貼り付けPToolStripMenuItem.Text = "貼り付け(&P)";
            this.貼り付けPToolStripMenuItem.Click += new System.EventHandler(this.貼り付けPToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(174, 6);
            // 
            // すべて選択AToolStripMenuItem
            // 
            this.すべて選択AToolStripMenuItem.Name = "すべて選択AToolStripMenuItem";
            this.すべて選択AToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A;
            this.すべて選択AToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.すべて選択AToolStripMenuItem.Text = "すべて選択(&A)";
            this.すべて選択AToolStripMenuItem.Click += new System.EventHandler(this.すべて選択AToolStripMenuItem_Click);
            // 
            // ステージ編集toolStripMenuItem
            // 
            this.ステージ編集toolStripMenuItem.Name = "ステージ編集toolStripMenuItem";
            this.ステージ編集toolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M;
            this.ステージ編集toolStripMenuItem.Size = new System.Drawing.Size(96, 20);
            this.ステージ編集toolStripMenuItem.Text = "ステージ編集(&M)";
            this.ステージ編集toolStripMenuItem.Click += new System.EventHandler(this.ShowImageButton_Click);
            // 
            // 画像を開くtoolStripMenuItem
            // 
            this.画像を開くtoolStripMenuItem.Name = "画像を開くtoolStripMenuItem";
            this.画像を開くtoolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P;
            this.画像を開くtoolStripMenuItem.Size = new System.Drawing.Size(87, 20);
            this.画像を開くtoolStripMenuItem.Text = "画像を選ぶ(&P)";
            this.画像を開くtoolStripMenuItem.Click += new System.EventHandler(this.OpenImageButton_Click);
            // 
            // ツールTToolStripMenuItem
            // 
            this.ツールTToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.カスタマイズCToolStripMenuItem,
            this.オプションOToolStripMenuItem});
            this.ツールTToolStripMenuItem.Enabled = false;
            this.ツールTToolStripMenuItem.Name = "ツールTToolStripMenuItem";
            this.ツールTToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.ツールTToolStripMenuItem.Text = "ツール(&T)";
            this.ツールTToolStripMenuItem.Visible = false;
            // 
            // カスタマイズCToolStripMenuItem
            // 
            this.カスタマイズCToolStripMenuItem.Name = "カスタマイズCToolStripMenuItem";
            this.カスタマイズCToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.カスタマイズCToolStripMenuItem.Text = "カスタマイズ(&C)";
            // 
            // オプションOToolStripMenuItem
            // 
            this.オプションOToolStripMenuItem.Name = "オプションOToolStripMenuItem";
            this.オプションOToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.オプションOToolStripMenuItem.Text = "オプション(&O)";
            // 
            // ヘルプHToolStripMenuItem
            // 
            this.ヘルプHToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.内容CToolStripMenuItem,
            this.バージョン情報AToolStripMenuItem,
            this.作者WebToolStripMenuItem});
            this.ヘルプHToolStripMenuItem.Name = "ヘルプHToolStripMenuItem";
            this.ヘルプHToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.ヘルプHToolStripMenuItem.Text = "ヘルプ(&H)";
            // 
            // 内容CToolStripMenuItem
            // 
            this.内容CToolStripMenuItem.Name = "内容CToolStripMenuItem";
            this.内容CToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.内容CToolStripMenuItem.Text = "ヘルプ(&C)";
            this.内容CToolStripMenuItem.Click += new System.EventHandler(this.内容CToolStripMenuItem_Click);
            // 
            // バージョン情報AToolStripMenuItem
            // 
            this.バージョン情報AToolStripMenuItem.Name = "バージョン情報AToolStripMenuItem";
            this.バージョン情報AToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.バージョン情報AToolStripMenuItem.Text = "バージョン情報(&A)...";
            this.バージョン情報AToolStripMenuItem.Click += new System.EventHandler(this.バージョン情報AToolStripMenuItem_Click);
            // 
            // 作者WebToolStripMenuItem
            // 
            this.作者WebToolStripMenuItem.Name = "作者WebToolStripMenuItem";
            this.作者WebToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.作者WebToolStripMenuItem.Text = "作者Web";
            this.作者WebToolStripMenuItem.Visible = false;
            this.作者WebToolStripMenuItem.Click += new System.EventHandler(this.作者WebToolStripMenuItem_Click);
            // 
            // DayTimeCombo
            // 
            this.DayTimeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DayTimeCombo.FormattingEnabled = true;
            this.DayTimeCombo.Items.AddRange(new object[] {
            "昼",
            "夕方",
            "夜"});
            this.DayTimeCombo.Location = new System.Drawing.Point(102, 171);
            this.DayTimeCombo.Name = "DayTimeCombo";
            this.DayTimeCombo.Size = new System.Drawing.Size(121, 20);
            this.DayTimeCombo.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 174);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 55;
            this.label3.Text = "時間帯";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TestEndCheckBox);
            this.groupBox1.Controls.Add(this.TestLabel);
            this.groupBox1.Controls.Add(this.ExecGameButton);
            this.groupBox1.Location = new System.Drawing.Point(14, 285);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(243, 130);
            this.groupBox1.TabIndex = 56;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ステージのテスト";
            // 
            // TestEndCheckBox
            // 
            this.TestEndCheckBox.AutoSize = true;
            this.TestEndCheckBox.Location = new System.Drawing.Point(16, 70);
            this.TestEndCheckBox.Name = "TestEndCheckBox";
            this.TestEndCheckBox.Size = new System.Drawing.Size(193, 16);
            this.TestEndCheckBox.TabIndex = 5;
            this.TestEndCheckBox.Text = "テストが終了するとゲームを終了する";
            this.TestEndCheckBox.UseVisualStyleBackColor = true;
            // 
            // TestLabel
            // 
            this.TestLabel.AutoSize = true;
            this.TestLabel.Location = new System.Drawing.Point(14, 24);
            this.TestLabel.Name = "TestLabel";
            this.TestLabel.Size = new System.Drawing.Size(11, 12);
            this.TestLabel.TabIndex = 4;
            this.TestLabel.Text = "・";
            // 
            // ExecGameButton
            // 
            this.ExecGameButton.Location = new System.Drawing.Point(134, 101);
            this.ExecGameButton.Name = "ExecGameButton";
            this.ExecGameButton.Size = new System.Drawing.Size(75, 23);
            this.ExecGameButton.TabIndex = 2;
            this.ExecGameButton.Text = "テスト開始";
            this.ExecGameButton.UseVisualStyleBackColor = true;
            this.ExecGameButton.Click += new System.EventHandler(this.ExecGameButton_Click);
            // 
            // WindowModeCombo
            // 
            this.WindowModeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WindowModeCombo.FormattingEnabled = true;
            this.WindowModeCombo.Items.AddRange(new object[] {
            "ゲーム本体の設定",
            "必ずウィンドウモード",
            "必ずフルスクリーン"});
            this.WindowModeCombo.Location = new System.Drawing.Point(315, 420);
            this.WindowModeCombo.Name = "WindowModeCombo";
            this.WindowModeCombo.Size = new System.Drawing.Size(128, 20);
            this.WindowModeCombo.TabIndex = 3;
            this.WindowModeCombo.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(233, 423);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "ウィンドウモード";
            this.label4.Visible = false;
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(595, 448);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.WindowModeCombo);
            this.Controls.Add(this.DayTimeCombo);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.OpenImageButton);
            this.Controls.Add(this.EditorVersion);
            this.Controls.Add(this.PosLabel);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.DesignerName);
            this.Controls.Add(this.picturePreview);
            this.Controls.Add(this.ShowImageButton);
            this.Controls.Add(this.StageStatusCount);
            this.Controls.Add(this.FileList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.OtherStatus);
            this.Controls.Add(this.StageName);
            this.Controls.Add(this.ImageName);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.FileNameLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.FileName);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "マップエディタ";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.StageStatusCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picturePreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditorVersion)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label FileNameLabel;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.RichTextBox ImageName;
        private System.Windows.Forms.RichTextBox StageName;
        private System.Windows.Forms.RichTextBox FileName;
        private System.Windows.Forms.RichTextBox OtherStatus;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox FileList;
        private System.Windows.Forms.NumericUpDown StageStatusCount;
        private System.Windows.Forms.Button ShowImageButton;
        private System.Windows.Forms.PictureBox picturePreview;
        private System.Windows.Forms.RichTextBox DesignerName;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label PosLabel;
        private System.Windows.Forms.NumericUpDown EditorVersion;
        private System.Windows.Forms.OpenFileDialog openImageDialog;
        private System.Windows.Forms.Button OpenImageButton;
        private System.Windows.Forms.OpenFileDialog openProjectDialog;
        private System.Windows.Forms.SaveFileDialog saveProjectDialog;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ファイルFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 新規作成NToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 開くOToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem 上書き保存SToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 名前を付けて保存AToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 編集EToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 元に戻すUToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem やり直しRToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem 切り取りTToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem コピーCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 貼り付けPToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem すべて選択AToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ツールTToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem カスタマイズCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem オプションOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 内容CToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem バージョン情報AToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ステージ編集toolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 画像を開くtoolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LastOpenedMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ComboBox DayTimeCombo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label TestLabel;
        private System.Windows.Forms.ComboBox WindowModeCombo;
        private System.Windows.Forms.Button ExecGameButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox TestEndCheckBox;
        private System.Windows.Forms.ToolStripMenuItem 作者WebToolStripMenuItem;
    }
}
