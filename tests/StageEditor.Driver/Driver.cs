/*
 * Runs one named scenario against the stage editor's main window inside the editor's own process
 * and reports the result through the exit code. Main starts the program's entry point by
 * reflection, and a timer waits for the main form to show before the scenario runs on the UI
 * thread. The scenario reads the form's private controls through F, Box and form2, and calls
 * handlers through Press, so queued file names and answers reach any dialog they open. Closing the
 * form afterwards ends the message loop and lets Main print the collected message texts or the
 * failure. Some scenarios come in pairs: one writes files or settings, and the other checks them
 * in a later run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MapEditor.Tests;
using WindowsApplication1;
using Xunit;

static class Driver
{
    /// <summary>
    /// Set by Main's timer before the scenario runs; every helper below reads it.
    /// </summary>
    static Form1 form;
    /// <summary>
    /// Folder where scenarios write stages and images, and where command_line expects hand.txt.
    /// </summary>
    static string work = Environment.GetEnvironmentVariable("STAGE_DIR");

    static int Main()
    {
        string scenario = Environment.GetEnvironmentVariable("STAGE_SCENARIO");
        // Hyphens in the name become underscores, so "open-recent" selects open_recent; only
        // static non-public methods are found.
        MethodInfo run = typeof(Driver).GetMethod(scenario.Replace("-", "_"), BindingFlags.Static | BindingFlags.NonPublic);
        Exception failure = null;
        // A Windows Forms timer ticks on the UI thread once Program.Main's message loop runs, so
        // the scenario works with live controls.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
            if (form == null || !form.Visible) return;
            // Stopped before the scenario starts, because scenarios pump messages (DoEvents, modal
            // dialogs) and would otherwise tick this timer again.
            timer.Stop();
            // Invoke wraps an assertion failure in TargetInvocationException; the inner exception
            // is kept for the report.
            try { run.Invoke(null, null); }
            catch (TargetInvocationException ex) { failure = ex.InnerException; }
            // The queued No answers a message box that closing shows, such as the unsaved-changes
            // question, so nothing waits for a user.
            Ui.Answers.Enqueue(DialogResult.No);
            Ui.Run(() => form.Close());
        };
        timer.Start();
        // Blocks in the program's message loop until the form closes; only the timer above brings
        // control into the scenario.
        typeof(Form1).Assembly.GetType("WindowsApplication1.Program")
            .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        // A failure gives exit code 1 and the exception on stderr; otherwise the code is 0 and
        // every message text of the run, joined with " | ", goes to stdout.
        if (failure != null)
        {
            Console.Error.WriteLine(failure);
            return 1;
        }
        Console.WriteLine("ok " + string.Join(" | ", Ui.Messages));
        return 0;
    }

    /// <summary>
    /// Reads a private field of the main form by name, searching base classes through Ui.Field; an
    /// unknown name throws MissingFieldException.
    /// </summary>
    static T F<T>(string name) { return (T)Ui.Field(form, name); }
    static RichTextBox Box(string name) { return F<RichTextBox>(name); }
    /// <summary>
    /// Read again on each access, so it follows whatever Form2 the form holds now.
    /// </summary>
    static Form2 form2 { get { return F<Form2>("form2"); } }
    static void Press(string handler, params string[] files)
    {
        // Calls the handler as a click would, with the form as sender, inside Ui.Run so file
        // dialogs take the given files in order and message boxes are answered.
        Ui.Run(() => Ui.Call(form, handler, form, EventArgs.Empty), files);
    }

    /// <summary>Runs open, which shows a modal dialog of type T, and acts on that dialog from inside it.</summary>
    static void Modal<T>(Action open, Action<T> act) where T : Form
    {
        // The tick runs inside the dialog's modal loop, so an exception is kept here and rethrown
        // after open returns.
        Exception failure = null;
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (dialog == null) return;
            timer.Stop();
            try { act(dialog); } catch (Exception ex) { failure = ex; }
            // Close ends the modal ShowDialog so open returns; it runs even when act failed.
            dialog.Close();
        };
        timer.Start();
        Ui.Run(open);
        timer.Dispose();
        if (failure != null) throw new Exception("in the dialog", failure);
    }

    static string Terrain()
    {
        // The file is overwritten on each call, so callers always get the same path.
        string path = Path.Combine(work, "terrain.png");
        using (var bmp = new Bitmap(64, 32))
        {
            // 64 by 32 pixels, rows 0-15 white and rows 16-31 black; choose_image checks this size
            // on the preview.
            using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.White); g.FillRectangle(Brushes.Black, 0, 16, 64, 16); }
            bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        }
        return path;
    }

    /// <summary>Hints that name a box and a counter, without starting with them.</summary>
    const string Hints = "ヒント1 StageNameは変えない\n最初にBOMBERで壁を壊す";

    /// <summary>A stage with every kind of value, saved with Save As under name.</summary>
    static string SavedStage(string name)
    {
        // A full path here; after a save and reload, AssertSavedStage expects only terrain.png.
        Box("ImageName").Text = Terrain();
        Box("StageName").Text = "テスト面";
        form2.SuikaCount.Value = 20;
        form2.NormaCount.Value = 15;
        form2.Limit_MinCount.Value = 2;
        form2.Limit_SecCount.Value = 30;
        form2.CLIMBER.Value = 3;
        // After a load, start (5,6) and goal (50,20) come back as trap entries of type 0 and 1.
        form2.StartX.Value = 5; form2.StartY.Value = 6; form2.GoalX.Value = 50; form2.GoalY.Value = 20;
        F<ComboBox>("DayTimeCombo").SelectedIndex = 2;
        // Arguments in type, x, y order, since AssertSavedStage reads this trap back as "3@10,12".
        form2.AddTrapsList.Add(new Form2.C_AddTraps(3, 10, 12));
        Box("OtherStatus").Text = Hints;
        string path = Path.Combine(work, name);
        Press("名前を付けて保存AToolStripMenuItem_Click", path);
        return path;
    }

    static void AssertSavedStage(string path)
    {
        Assert.Equal(path, Box("FileName").Text);
        Assert.Equal("テスト面", Box("StageName").Text);
        Assert.Equal("terrain.png", Box("ImageName").Text);
        decimal[] counters = { form2.SuikaCount.Value, form2.NormaCount.Value, form2.Limit_MinCount.Value,
            form2.Limit_SecCount.Value, form2.CLIMBER.Value, form2.StartX.Value, form2.StartY.Value, form2.GoalX.Value, form2.GoalY.Value };
        Assert.Equal(new decimal[] { 20, 15, 2, 30, 3, 5, 6, 50, 20 }, counters);
        Assert.Equal(2, F<ComboBox>("DayTimeCombo").SelectedIndex);
        // The loaded list holds start and goal ahead of the added trap, each written as type@x,y.
        var traps = form2.AddTrapsList.Cast<Form2.C_AddTraps>().Select(t => t.type + "@" + t.x + "," + t.y);
        Assert.Equal(new[] { "0@5,6", "1@50,20", "3@10,12" }, traps);
        Assert.Equal(Hints, Box("OtherStatus").Text.Trim());
        // A freshly loaded stage counts as unchanged, so the title has no "(*)".
        Assert.DoesNotContain("(*)", form.Text);
    }

    static void start()
    {
        // A fresh window has the new-stage title, a disabled game button and 座標 selected.
        Assert.Contains("新規ステージ", form.Text);
        Assert.False(F<Button>("ExecGameButton").Enabled);
        Assert.Equal("座標", form2.editform.ActionList.SelectedItem);
    }

    static void new_stage()
    {
        Box("StageName").Text = "書きかけ";
        Assert.Contains("(*)", form.Text);
        // New asks whether to record the edit; No discards it, and that question is the only
        // message.
        Ui.Answers.Enqueue(DialogResult.No);
        Press("NewButton_Click");
        Assert.Equal("更新がありますが記録しますか？", Ui.Messages.Single());
        Assert.Equal("", Box("StageName").Text);
        Assert.Contains("新規ステージ", form.Text);

        Box("OtherStatus").Text = "ヒントだけ";
        Assert.Contains("(*)", form.Text);
        Ui.Answers.Enqueue(DialogResult.No);
        Press("NewButton_Click");
        // A second question: an edit to the hints box alone also counts as a change.
        Assert.Equal(2, Ui.Messages.Count);
        Assert.Equal("", Box("OtherStatus").Text);
    }

    static void save_and_open()
    {
        string path = SavedStage("stage.txt");
        // Saving also writes stage.dat beside the text file; only its first two bytes are checked.
        byte[] dat = File.ReadAllBytes(Path.Combine(work, "stage.dat"));
        Assert.Equal(new byte[] { 10, 4 }, dat.Take(2));
        Assert.True(F<Button>("ExecGameButton").Enabled);

        // No answer is queued and no message is expected, because a just-saved stage asks nothing
        // on New or Load.
        Press("NewButton_Click");
        Assert.Equal(0, form2.SuikaCount.Value);
        Press("LoadButton_Click", path);
        AssertSavedStage(path);
        Assert.Empty(Ui.Messages);

        Box("StageName").Text = "上書き";
        // No file name is queued, so Save must write to the known FileName. The file is read as
        // Shift_JIS and holds tab-separated key and value lines.
        Press("SaveButton_Click");
        Assert.Contains("StageName\t上書き", File.ReadAllText(path, System.Text.Encoding.GetEncoding("Shift_JIS")));
    }

    static void open_recent()
    {
        string path = SavedStage("recent.txt");
        Press("NewButton_Click");
        var recent = F<ToolStripMenuItem>("LastOpenedMenuItem");
        // After a Save As, its path is the first recent entry.
        Assert.Equal(path, recent.DropDownItems[0].Text);
        Ui.Run(() => recent.DropDownItems[0].PerformClick());
        AssertSavedStage(path);

        // an entry whose folder is gone leaves the open stage as it is
        string gone = Path.Combine(work, "gone");
        // Saving moved.txt into a folder that is deleted afterwards leaves the first recent entry
        // pointing at nothing.
        Directory.CreateDirectory(gone);
        Press("名前を付けて保存AToolStripMenuItem_Click", Path.Combine(gone, "moved.txt"));
        Directory.Delete(gone, true);
        Ui.Run(() => recent.DropDownItems[0].PerformClick());
        // Clicking that entry keeps the stage loaded from recent.txt.
        Assert.Equal("テスト面", Box("StageName").Text);
    }

    static void open_dropped()
    {
        string path = SavedStage("dropped.txt");
        Press("NewButton_Click");
        Ui.Run(() => Ui.Call(form, "Form1_DragDrop", form, Drop(path)));
        AssertSavedStage(path);

        string image = Terrain();
        // These drops run without Ui.Run, so they must show no dialog. An image sets ImageName to
        // its full path; the .dat file changes nothing.
        Ui.Call(form, "Form1_DragDrop", form, Drop(image));
        Assert.Equal(image, Box("ImageName").Text);
        Ui.Call(form, "Form1_DragDrop", form, Drop(Path.Combine(work, "dropped.dat")));
        Assert.Equal(image, Box("ImageName").Text);
    }

    static DragEventArgs Drop(string path)
    {
        // One path in the FileDrop format, with zero key state and position.
        var data = new DataObject(DataFormats.FileDrop, new[] { path });
        return new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
    }

    static void command_line()
    {
        // Only checks: the stage must already be loaded from hand.txt in the work folder when the
        // window appears.
        string path = Path.Combine(work, "hand.txt");
        Assert.Equal(path, Box("FileName").Text);
        Assert.Equal("手書き", Box("StageName").Text);
        Assert.Equal(10, form2.SuikaCount.Value);
        Assert.Equal(3, form2.Limit_MinCount.Value);
        Assert.Contains(form2.AddTrapsList.Cast<Form2.C_AddTraps>(), t => t.type == 2 && t.x == 1 && t.y == 2);
        Assert.Equal("ヒントです", Box("OtherStatus").Text.Trim());
    }

    /// <summary>
    /// Writes two stages that several_on_command_line uses in a later run.
    /// </summary>
    static void several_prepare()
    {
        SavedStage("one.txt");
        SavedStage("two.txt");
    }

    static void several_on_command_line()
    {
        // The window must still be a new stage: no file name, the new-stage title and a disabled
        // game button.
        Assert.Equal("", Box("FileName").Text);
        Assert.Contains("新規ステージ", form.Text);
        Assert.False(F<Button>("ExecGameButton").Enabled);
        // Ui.Cancel cancels the file dialog that Save needs for an unnamed stage.
        Press("SaveButton_Click", Ui.Cancel);
    }

    static void edit_menu_with_empty_clipboard()
    {
        Box("StageName").Text = "名前";
        // The name box is made active before the menu is updated.
        form.ActiveControl = Box("StageName");
        var edit = F<ToolStripMenuItem>("編集EToolStripMenuItem");
        Ui.Call(form, "UpdateStripMenu", edit, EventArgs.Empty);
        // With nothing on the clipboard Paste is disabled while Select All stays enabled; pressing
        // Paste anyway must leave the text unchanged.
        Assert.False(F<ToolStripMenuItem>("貼り付けPToolStripMenuItem").Enabled);
        Assert.True(F<ToolStripMenuItem>("すべて選択AToolStripMenuItem").Enabled);
        Press("貼り付けPToolStripMenuItem_Click");
        Assert.Equal("名前", Box("StageName").Text);
    }

    static void choose_image()
    {
        string image = Terrain();
        Press("OpenImageButton_Click", image);
        Assert.Equal(image, Box("ImageName").Text);
        var preview = F<PictureBox>("picturePreview");
        // Pumps messages for up to 100 rounds of 20 ms while the preview is empty or shows its
        // loading image, so an asynchronous load can finish.
        for (int i = 0; i < 100 && (preview.Image == null || preview.Image == preview.InitialImage); i++) { System.Threading.Thread.Sleep(20); Application.DoEvents(); }
        Assert.Equal(new Size(64, 32), preview.Image.Size);

        // the dialog's image filter lists JPEG files
        File.Copy(image, Path.Combine(work, "terrain.jpg"));
        var dialog = F<OpenFileDialog>("openImageDialog");
        string[] listed = null;
        int ticks = 0;
        // No file is queued this time, so Ui.Run leaves the dialog alone and this timer reads its
        // listing instead.
        var look = new Timer { Interval = 100 };
        look.Tick += (s, e) =>
        {
            listed = ((ListView)Ui.Field(dialog, "mwfFileView")).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
            // Polls every 100 ms, up to 50 ticks, until the dialog's file view has items, then
            // cancels so Press can return.
            if (listed.Length == 0 && ++ticks < 50) return;
            look.Stop();
            ((Button)Ui.Field(dialog, "cancelButton")).PerformClick();
        };
        look.Start();
        Press("OpenImageButton_Click");
        Assert.Contains("terrain.jpg", listed);
    }

    static void edit_in_form2()
    {
        Box("ImageName").Text = Terrain();
        Modal<Form2>(() => Ui.Call(form, "ShowImageButton_Click", form, EventArgs.Empty), dialog =>
        {
            dialog.SuikaCount.Value = 20;
            dialog.NormaCount.Value = 15;
            // 15 of 20 gives 75; with a count of 0 the label shows "---%" instead.
            Assert.Equal("75", dialog.NPLabel.Text);
            // The dialog's only Panel holds one PictureBox; its mouse handler is called directly
            // with built events.
            var picture = dialog.Controls.OfType<Panel>().Single().Controls.OfType<PictureBox>().Single();
            Ui.Call(dialog, "picture_MouseDown", picture, Ui.Mouse(MouseButtons.Left, 7, 8));
            ContextMenuStrip menu = picture.ContextMenuStrip;
            // Each right press sets the point for the context menu, whose items are clicked
            // without showing it. Item 0 here makes (30,9) the start.
            Ui.Call(dialog, "picture_MouseDown", picture, Ui.Mouse(MouseButtons.Right, 30, 9));
            menu.Items[0].PerformClick();
            Ui.Call(dialog, "picture_MouseDown", picture, Ui.Mouse(MouseButtons.Right, 40, 10));
            ((ToolStripMenuItem)menu.Items[2]).DropDownItems[0].PerformClick();
            // Sub-item 1 at (60,25) adds nothing to the trap list, as the three entries asserted
            // below show.
            Ui.Call(dialog, "picture_MouseDown", picture, Ui.Mouse(MouseButtons.Right, 60, 25));
            ((ToolStripMenuItem)menu.Items[2]).DropDownItems[1].PerformClick();
            menu.Items[3].PerformClick();
            // After item 3, the pixel at the start point must be lime.
            Assert.Equal(Color.Lime.ToArgb(), ((Bitmap)picture.Image).GetPixel(30, 9).ToArgb());
        });
        Assert.StartsWith("point 7 8\n", Box("OtherStatus").Text);
        // The goal was never set, so it stays 0:0 and appears in the list as type 1 at 0,0.
        Assert.Equal("スタート地点 30:9\nゴール地点　 0:0", F<Label>("PosLabel").Text);
        var traps = form2.AddTrapsList.Cast<Form2.C_AddTraps>().Select(t => t.type + "@" + t.x + "," + t.y);
        Assert.Equal(new[] { "0@30,9", "1@0,0", "2@40,10" }, traps);
        Assert.Contains("(*)", form.Text);

        form2.SuikaCount.Value = 0;
        Assert.Equal("---%", form2.NPLabel.Text);
    }

    static void checks_before_saving()
    {
        SavedStage("checked.txt");
        string dat = Path.Combine(work, "checked.dat");
        // Each pair breaks one rule and then restores it. Only case 1 (0 minutes, 30 seconds) is
        // valid and writes the .dat.
        var cases = new List<Action[]>
        {
            new Action[] { () => { form2.Limit_MinCount.Value = 0; form2.Limit_SecCount.Value = 0; },
                           () => { form2.Limit_MinCount.Value = 2; form2.Limit_SecCount.Value = 30; } },
            new Action[] { () => form2.Limit_MinCount.Value = 0, () => form2.Limit_MinCount.Value = 2 },
            new Action[] { () => form2.NormaCount.Value = 21, () => form2.NormaCount.Value = 15 },
            new Action[] { () => Box("StageName").Text = new string('面', 29), () => Box("StageName").Text = "テスト面" },
            new Action[] { () => Box("StageName").Text = "", () => Box("StageName").Text = "テスト面" },
        };
        foreach (Action[] breakAndMend in cases)
        {
            // Deleted first, so File.Exists shows whether this save wrote it.
            File.Delete(dat);
            breakAndMend[0]();
            Press("SaveButton_Click");
            Assert.Equal(breakAndMend == cases[1], File.Exists(dat));
            breakAndMend[1]();
        }
        // Each of the four refused saves records its check message, then the encoding failure:
        // eight messages. Skip(2) passes over case 0's pair, and only the first of that pair is
        // checked.
        Assert.Equal(new[] { "ノルマが萃香の数より多くなっています", "マップデータのエンコードに失敗しました",
            "ステージ名は全角14文字までしか設定できません", "マップデータのエンコードに失敗しました",
            "ステージ名を設定してください", "マップデータのエンコードに失敗しました" }, Ui.Messages.Skip(2));
        Assert.Equal("残り時間が設定されていません", Ui.Messages[0]);
    }

    static void settings_write()
    {
        // A later settings_read run expects these choices back.
        SavedStage("remembered.txt");
        F<CheckBox>("TestEndCheckBox").Checked = true;
        F<ComboBox>("WindowModeCombo").SelectedIndex = 2;
        form2.editform.addCommand("fire", "炎");
        form2.editform.refreshCommand();
        form2.editform.ActionList.SelectedIndex = 1;
    }

    static void settings_read()
    {
        var recent = F<ToolStripMenuItem>("LastOpenedMenuItem");
        // Exactly one recent entry remains, the stage that settings_write saved.
        Assert.Equal(Path.Combine(work, "remembered.txt"), recent.DropDownItems.Cast<ToolStripItem>().Single().Text);
        Assert.True(F<CheckBox>("TestEndCheckBox").Checked);
        Assert.Equal(2, F<ComboBox>("WindowModeCombo").SelectedIndex);
        Assert.Equal(new[] { "座標", "炎" }, form2.editform.ActionList.Items.Cast<string>());
        Assert.Equal(1, form2.editform.ActionList.SelectedIndex);
    }

    static void about()
    {
        string version = null;
        Modal<東方萃氾紀ステージエディタ.AboutBox1>(() => Ui.Call(form, "バージョン情報AToolStripMenuItem_Click", form, EventArgs.Empty),
            box => version = box.labelVersion.Text);
        Assert.StartsWith("バージョン ", version);
    }

    static void test_play()
    {
        SavedStage("play.txt");
        F<CheckBox>("TestEndCheckBox").Checked = true;
        F<ComboBox>("WindowModeCombo").SelectedIndex = 1;
        // The game program that ExecGameButton starts is expected to write its arguments, one per
        // line, to game/started.txt.
        string log = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..", "game", "started.txt");
        Press("ExecGameButton_Click");
        // Waits up to 200 × 50 ms for the file, then 200 ms more so the file is complete before it
        // is read.
        for (int i = 0; i < 200 && !File.Exists(log); i++) System.Threading.Thread.Sleep(50);
        System.Threading.Thread.Sleep(200);
        string[] args = File.ReadAllLines(log);
        // The .dat path, window mode index 1, the TestEndCheckBox state, and an empty fourth
        // argument.
        Assert.Equal(new[] { Path.Combine(work, "play.dat"), "1", "True", "" }, args);
    }

    static void open_asks_once()
    {
        string other = SavedStage("other.txt");
        SavedStage("first.txt");
        Box("StageName").Text = "変更後";
        // Yes records first.txt with the new name before other.txt opens. The queued file goes to
        // the open dialog, and a single message shows nothing asked twice.
        Ui.Answers.Enqueue(DialogResult.Yes);
        Press("LoadButton_Click", other);
        Assert.Single(Ui.Messages);
        Assert.Equal(other, Box("FileName").Text);
        Assert.Equal("テスト面", Box("StageName").Text);
        Assert.Contains("StageName\t変更後", File.ReadAllText(Path.Combine(work, "first.txt"), System.Text.Encoding.GetEncoding("Shift_JIS")));
    }
}
