using System.Windows.Forms;
using MapEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MapEditor.Tests
{
    public class TileMapEditorTests
    {
        [Fact]
        public void StartShowsMainFormWithItsManagersInitialised()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Application.DoEvents();

                Assert.True(form.Visible);
                Assert.Equal("File", form.Menu.MenuItems[0].Text);
                Assert.Equal("Models", form.modelSetManager.m_modelTree.Text);
                Assert.Same(form.tileSetManager, form.tileMapManager.tsManager);
                Assert.Equal(64, form.defTileBmp.Width);
            }
        }
    }
}
