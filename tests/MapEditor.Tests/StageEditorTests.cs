/*
 * Runs each stage editor scenario end to end in a separate mono process. The constructor builds a
 * private tree under the temp folder: a copy of the editor build from the same configuration as
 * the tests, the game folder next to it, and the scenario driver plus xunit.assert.dll placed in
 * the editor copy. Run starts the driver there, passing the scenario name and the work folder in
 * environment variables. It fails the test on a timeout or a nonzero exit code, and Dispose
 * removes the whole tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace MapEditor.Tests
{
    /// <summary>
    /// The stage editor reads the command line and its executable's folder, so each job runs in a
    /// process of its own: a copy of the editor's build with the scenario driver beside it
    /// (tests/StageEditor.Driver) and the stand-in game in ../game.
    /// </summary>
    public class StageEditorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the GUID gives each test its own tree
        /// and no test sees another test's copies.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N"));
        readonly string work;

        public StageEditorTests()
        {
            work = Path.Combine(root, "work");
            Directory.CreateDirectory(work);
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string top = here;
            while (!File.Exists(Path.Combine(top, "MapEditor.sln"))) top = Path.GetDirectoryName(top);
            // Takes the configuration from the folder above the output folder. For example,
            // ...\bin\Release\net48 gives Release, so the copied editor was built the same way as
            // the tests.
            string configuration = new DirectoryInfo(here).Parent.Name;
            string editor = Path.Combine(top, "src", "WindowsApplication1", "bin", configuration, "net48");
            Copy(editor, Path.Combine(root, "editor"));
            // The game build sits next to the editor's net48 folder. Copying it to root\game puts
            // it at ..\game as seen from root\editor.
            Copy(Path.Combine(editor, "..", "game"), Path.Combine(root, "game"));
            // Both files come from the test output folder and go into the editor copy, so the
            // driver runs with the editor's assemblies beside it.
            foreach (string file in new[] { "StageEditor.Driver.exe", "xunit.assert.dll" })
                File.Copy(Path.Combine(here, file), Path.Combine(root, "editor", file));
        }

        public void Dispose()
        {
            // Deletes everything the constructor copied, along with anything the scenarios wrote
            // into work or the editor copy, such as setting.ini.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Copies a folder tree recursively. File.Copy is called without overwrite, so the target
        /// must not already hold files of the same names; this holds for the fresh folders under
        /// root.
        /// </summary>
        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }

        void Run(string scenario, params string[] arguments)
        {
            // Each argument is wrapped in double quotes so that a path containing spaces reaches
            // the driver as one argument.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(root, "editor", "StageEditor.Driver.exe") + "\"" +
                string.Concat(arguments.Select(a => " \"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The driver learns which scenario to play and where to keep its files from these two
            // variables rather than from its arguments.
            start.EnvironmentVariables["STAGE_SCENARIO"] = scenario;
            start.EnvironmentVariables["STAGE_DIR"] = work;
            using (Process p = Process.Start(start))
            {
                // Both streams are read asynchronously before the wait starts, so a child that
                // writes more than a pipe buffer holds cannot stall and run into the timeout.
                var output = p.StandardOutput.ReadToEndAsync();
                var errors = p.StandardError.ReadToEndAsync();
                // Waits up to 120000 ms. A process still running after that is killed, and the
                // test then fails with the scenario's name.
                bool ended = p.WaitForExit(120000);
                if (!ended) p.Kill();
                // This is checked before ExitCode, which cannot be read from a process that has
                // not exited. The failure message puts standard error ahead of standard output.
                Assert.True(ended, scenario + " did not end");
                Assert.True(p.ExitCode == 0, scenario + " failed:\n" + errors.Result + output.Result);
            }
        }

        [Fact]
        public void StartShowsTheEditorWithANewStage() { Run("start"); }

        [Fact]
        public void NewStageAsksAboutUnsavedChangesAndClearsTheStage() { Run("new_stage"); }

        [Fact]
        public void AStageSavedWithSaveAsOpensAgainWithTheSameValuesTrapsAndHints() { Run("save_and_open"); }

        [Fact]
        public void TheRecentFilesMenuOpensASavedStage() { Run("open_recent"); }

        [Fact]
        public void ADroppedStageOpensAndADroppedImageBecomesTheTerrain() { Run("open_dropped"); }

        [Fact]
        public void AStageNamedOnTheCommandLineIsOpened()
        {
            // Writes a stage file by hand in Shift_JIS, with tab-separated key and value lines and
            // a final plain line, so the scenario opens a file the editor did not write itself.
            File.WriteAllLines(Path.Combine(work, "hand.txt"), new[]
            {
                "StageName\t手書き", "ImageName\tterrain.png", "EditorVersion\t1", "SuikaCount\t10", "AddTrap\t2\t1\t2", "ヒントです",
            }, System.Text.Encoding.GetEncoding("Shift_JIS"));
            Run("command_line", Path.Combine(work, "hand.txt"));
        }

        [Fact]
        public void TheTerrainImageIsChosenAndPreviewed() { Run("choose_image"); }

        [Fact]
        public void Form2EditsCountersStartGoalTrapsAndCommandsWithTheQuotaShown() { Run("edit_in_form2"); }

        [Fact]
        public void SavingRefusesAZeroTimeLimitAQuotaAboveTheCountAndABadStageName() { Run("checks_before_saving"); }

        [Fact]
        public void SettingsWrittenAtCloseAreReadAtTheNextStart()
        {
            // The first run leaves setting.ini in the editor copy. The two later runs read it,
            // once with a stage path on the command line and once without.
            Run("settings_write");
            Assert.Contains("config", File.ReadAllText(Path.Combine(root, "editor", "setting.ini")));
            Run("settings_read", Path.Combine(work, "remembered.txt"));
            Run("settings_read");
        }

        [Fact]
        public void SeveralStagesOnTheCommandLineAreRewrittenAndTheEditorStartsEmpty()
        {
            Run("several_prepare");
            // one.dat is removed after the prepare step, so finding it again proves the
            // command-line run rewrote that stage. two.txt is then read back in Shift_JIS to check
            // its stage name line.
            File.Delete(Path.Combine(work, "one.dat"));
            Run("several_on_command_line", Path.Combine(work, "one.txt"), Path.Combine(work, "two.txt"));
            Assert.True(File.Exists(Path.Combine(work, "one.dat")));
            Assert.Contains("StageName\tテスト面", File.ReadAllText(Path.Combine(work, "two.txt"), System.Text.Encoding.GetEncoding("Shift_JIS")));
        }

        [Fact]
        public void TheEditMenuOpensWithAnEmptyClipboard() { Run("edit_menu_with_empty_clipboard"); }

        [Fact]
        public void AboutShowsTheVersion() { Run("about"); }

        [Fact]
        public void TestPlayStartsTheGameWithTheStageWindowModeAndEndFlag() { Run("test_play"); }

        [Fact]
        public void OpeningWithUnsavedChangesAsksOnceAndKeepsTheOpenedFile() { Run("open_asks_once"); }
    }
}
