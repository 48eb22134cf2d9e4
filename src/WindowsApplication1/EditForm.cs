/*
 * A command palette: the ListBox shows Japanese names, while ActionCommandsList holds the matching
 * C_Command objects in the same order, so a selected index means the same entry in both.
 * addCommand only grows the list. refreshCommand rebuilds the visible names and keeps a valid
 * selection, and SelectedCommand maps the selection back to its command.
 */
using System.Collections;
using System.Windows.Forms;

namespace WindowsApplication1
{
    /// <summary>
    /// コマンドパレット
    /// 地形をクリックしたときにヒント欄へ書き込むコマンドを選ぶ
    /// </summary>
    public class EditForm : Form
    {
        /// <summary>
        /// 表示するリスト（日本語名）
        /// </summary>
        public ListBox ActionList = new ListBox();

        /// <summary>
        /// コマンドのリスト（ActionList と同じ順）
        /// </summary>
        public ArrayList ActionCommandsList = new ArrayList();

        public EditForm()
        {
            ActionList.Dock = DockStyle.Fill;
            // Turning off IntegralHeight lets the docked list fill the whole form instead of
            // snapping to whole rows.
            ActionList.IntegralHeight = false;
            this.Controls.Add(ActionList);
            this.Text = "コマンドパレット";
        }

        /// <summary>
        /// Does not touch the ListBox; refreshCommand has to run before the new entry shows.
        /// </summary>
        public void addCommand(string command, string japanese)
        {
            ActionCommandsList.Add(new C_Command(command, japanese));
        }

        /// <summary>
        /// リストを作り直す。コマンドがないときは座標コマンドを登録し、必ず1つ選択する。
        /// </summary>
        public void refreshCommand()
        {
            if (ActionCommandsList.Count == 0)
            {
                addCommand("point", "座標");
            }
            // Read before Clear, which would reset the selection to -1. Example: index 3 with only
            // two entries left falls back to 0.
            int selected = ActionList.SelectedIndex;
            ActionList.Items.Clear();
            foreach (C_Command element in ActionCommandsList)
            {
                ActionList.Items.Add(element.strJapanese);
            }
            // Index 0 is always valid here, because the "point" command is added whenever the list
            // would be empty.
            ActionList.SelectedIndex = (selected >= 0 && selected < ActionList.Items.Count) ? selected : 0;
        }

        /// <summary>
        /// 選択中のコマンド
        /// </summary>
        public C_Command SelectedCommand()
        {
            // Returns null when nothing is selected, which is -1.
            if (ActionList.SelectedIndex < 0) return null;
            return (C_Command)ActionCommandsList[ActionList.SelectedIndex];
        }
    }
}
