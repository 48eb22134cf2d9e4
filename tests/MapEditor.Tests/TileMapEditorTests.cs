/*
 * Drives the tile map editor in-process. Each test gets a shown MainForm and its own temp folder,
 * calls the form's event handlers by name with built mouse, key and menu input, and reads the
 * managers' private lists to check the results. The helpers supply the common input: image or
 * empty files, menu runs with chosen files, new maps, clicks, key presses and choices from the
 * object tree. PlaceObjects sets up one model, a red and a blue spawn point and three linked path
 * nodes. Several tests then select, delete, replace, or save and reopen these objects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MapEditor.Tests
{
    public class TileMapEditorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so every test starts from a newly constructed
        /// form and an empty folder.
        /// </summary>
        readonly MainForm form = new MainForm();
        readonly string dir = Path.Combine(Path.GetTempPath(), "tme-" + Guid.NewGuid().ToString("N"));

        public TileMapEditorTests()
        {
            Directory.CreateDirectory(dir);
            // The form is shown and its pending messages are pumped before any test runs, so it is
            // visible and its controls exist when handlers are called.
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns a path in the test folder. Without a colour the file is empty, which serves as a
        /// model file or as a file that is not a tile set. With a colour it is a 64 by 64 bitmap
        /// filled with that colour, the same size as the default tile checked by the start test.
        /// </summary>
        string File(string name, Color? color = null)
        {
            string path = Path.Combine(dir, name);
            if (color == null) System.IO.File.WriteAllText(path, "");
            else using (var bmp = new Bitmap(64, 64)) { using (var g = Graphics.FromImage(bmp)) g.Clear(color.Value); bmp.Save(path); }
            return path;
        }

        /// <summary>
        /// Triggers a menu handler by name, with the form as sender. The paths given name the files
        /// the test wants that handler to work on.
        /// </summary>
        void Menu(string handler, params string[] files)
        {
            Ui.Run(() => Ui.Call(form, handler, form, EventArgs.Empty), files);
        }

        void AddTwoTiles()
        {
            Menu("addTileMenu_Click", Ui.Many(File("grass.bmp", Color.Green), File("water.bmp", Color.Blue)));
        }

        /// <summary>
        /// Fills in the new-map dialog and presses OkButton_Click, unless another button name such
        /// as AcceptBtn_Click is given.
        /// </summary>
        void NewMap(string width, string height, string button = "OkButton_Click")
        {
            var newMap = new NewMapForm(form, true);
            ((TextBox)Ui.Field(newMap, "WidthTextBox")).Text = width;
            ((TextBox)Ui.Field(newMap, "HeightTextBox")).Text = height;
            Ui.Run(() => Ui.Call(newMap, button, newMap, EventArgs.Empty));
        }

        /// <summary>
        /// Tiles are stored row by row, so on a 4-wide map the tile at column 1, row 1 has index
        /// 1*4+1 = 5.
        /// </summary>
        Tile TileAt(int index)
        {
            return (Tile)((ArrayList)Ui.Field(form.tileMapManager, "tileArray"))[index];
        }

        /// <summary>
        /// A press and release at the same point makes one click in map pixels. With 64-pixel
        /// tiles, (70, 10) falls in column 1, row 0.
        /// </summary>
        void MapMouse(MouseButtons button, int x, int y)
        {
            Ui.Call(form, "mapPicBox_MouseDown", form.mapPicBox, Ui.Mouse(button, x, y));
            Ui.Call(form, "mapPicBox_MouseUp", form.mapPicBox, Ui.Mouse(button, x, y));
        }

        /// <summary>
        /// Presses and then releases a key. Tests that need Ctrl held down across a click call the
        /// two handlers themselves instead.
        /// </summary>
        void Key(Keys keys)
        {
            Ui.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(keys));
            Ui.Call(form, "MainForm_KeyUp", form, new KeyEventArgs(Keys.None));
        }

        /// <summary>
        /// Switches to the second tab and picks a node of the object tree. As the PlaceObjects
        /// results show, (0, 0) places a model, (1, 0) a red spawn point, (1, 1) a blue one and (1,
        /// 2) path nodes.
        /// </summary>
        void ChooseObject(int root, int child)
        {
            ((TabControl)Ui.Field(form, "editorTab")).SelectedIndex = 1;
            var tree = (TreeView)Ui.Field(form, "objectTreeView");
            tree.SelectedNode = tree.Nodes[root].Nodes[child];
        }

        ArrayList PathNodes()
        {
            return (ArrayList)Ui.Field(form.pathNodeManager, "m_pathPointArray");
        }

        int Count(object manager, string field)
        {
            return ((ArrayList)Ui.Field(manager, field)).Count;
        }

        [Fact]
        public void StartShowsMainFormWithItsManagersInitialised()
        {
            Assert.True(form.Visible);
            Assert.Equal("File", form.Menu.MenuItems[0].Text);
            Assert.Equal("Models", form.modelSetManager.m_modelTree.Text);
            Assert.Same(form.tileSetManager, form.tileMapManager.tsManager);
            Assert.Equal(64, form.defTileBmp.Width);
        }

        [Fact]
        public void AddTileTakesSeveralBitmapsAtOnceAndNewTileSetEmptiesIt()
        {
            AddTwoTiles();
            Assert.Equal(2, form.tileSetManager.tileImageList.Images.Count);
            Assert.Equal(new[] { "grass.bmp", "water.bmp" }, form.tileSetManager.m_tileNames.Cast<string>());

            Menu("newTileSetMenu_Click");
            Assert.Empty(form.tileSetManager.tileImageList.Images);
            Assert.Equal(-1, form.tileSetManager.selIndex);
        }

        [Fact]
        public void PaletteClickPicksATileAndDoubleClickSetsItsFriction()
        {
            AddTwoTiles();
            var picBox = (PictureBox)Ui.Field(form, "tilePicBox");
            // x = 70 lands on index 1, the second tile added, which is water.
            Ui.Call(form, "tilePicBox_MouseDown", picBox, Ui.Mouse(MouseButtons.Left, 70, 10));
            Assert.Equal(1, form.tileSetManager.selIndex);

            // The same press with a click count of 2 is a double click, and it opens the edit
            // dialog for that tile.
            Ui.Call(form, "tilePicBox_MouseDown", picBox, Ui.Mouse(MouseButtons.Left, 70, 10, 2));
            var edit = Application.OpenForms.OfType<EditTileForm>().Single();
            Assert.Contains("water.bmp", ((Label)Ui.Field(edit, "NameLabel")).Text);
            var friction = (TextBox)Ui.Field(edit, "FrictionTextBox");

            // Text that is not a number is refused with a message, and the friction stays at 0.
            friction.Text = "slippery";
            Ui.Run(() => Ui.Call(edit, "OkButton_Click", edit, EventArgs.Empty));
            Assert.Equal("Friction must be a number.", Ui.Messages.Last());
            Assert.Equal(0f, form.tileSetManager.GetTileFriction(1));

            // float.ToString uses the current culture, so the text carries the decimal separator
            // of the machine running the test.
            friction.Text = 0.25f.ToString();
            Ui.Call(edit, "OkButton_Click", edit, EventArgs.Empty);
            Assert.Equal(0.25f, form.tileSetManager.GetTileFriction(1));
            Assert.True(edit.IsDisposed);
        }

        [Fact]
        public void TileSetSavedThenOpenedRestoresTilesAndFriction()
        {
            AddTwoTiles();
            form.tileSetManager.SetTileFriction(0.5f, 1);
            string saveDir = Path.Combine(dir, "saved");
            Directory.CreateDirectory(saveDir);
            // Saving writes each tile's bitmap next to the set file, which is why water.bmp
            // appears in saveDir.
            Menu("saveTileSetMenu_Click", Path.Combine(saveDir, "set.tst"));
            Assert.True(System.IO.File.Exists(Path.Combine(saveDir, "water.bmp")));

            Menu("clearTileSetMenu_Click");
            Menu("openTileListMenu_Click", Path.Combine(saveDir, "set.tst"));

            Assert.Equal(new[] { "grass.bmp", "water.bmp" }, form.tileSetManager.m_tileNames.Cast<string>());
            // Tile 1 had friction 0.5 and tile 0 had none set, so the reopened set must give 0 and
            // 0.5 in that order, and tile 1 must still be blue.
            Assert.Equal(new[] { 0f, 0.5f }, form.tileSetManager.frictionValuesArray.Cast<float>());
            Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)form.tileSetManager.GetTileBmp(1)).GetPixel(5, 5).ToArgb());

            // a file that is no tile set is refused and keeps the tiles
            Menu("openTileListMenu_Click", File("notes.tst"));
            Assert.Equal(2, form.tileSetManager.tileImageList.Images.Count);
        }

        [Fact]
        public void NewMapBuildsTheGridWithApplyAndRefusesABoxThatIsNoNumber()
        {
            // A 10 by 8 map has a width of 10 tiles and a height of 8 * 64 = 512 pixels.
            NewMap("10", "8", "AcceptBtn_Click");
            Assert.Equal(10, form.tileMapManager.tWidth);
            Assert.Equal(8 * 64, form.tileMapManager.pHeight);
            Assert.True(form.mapHScrollBar.Enabled);

            // An empty width box is refused with a message, and the 10-wide map stays as it was.
            NewMap("", "8");
            Assert.Equal("Map width and height must be numbers.", Ui.Messages.Last());
            Assert.Equal(10, form.tileMapManager.tWidth);
        }

        [Fact]
        public void RightClickSelectsATileAndLeftClickPaintsThePickedTile()
        {
            AddTwoTiles();
            NewMap("4", "3");
            // The picked palette tile is set directly instead of by clicking the palette.
            form.tileSetManager.selIndex = 1;

            MapMouse(MouseButtons.Right, 70, 10);
            Assert.True(TileAt(1).bSelected);
            // A left click paints every selected tile with the picked tile, not the clicked one.
            // So tile 1 gets bitmap 1, tile 0 stays at -1, and the selection is cleared.
            MapMouse(MouseButtons.Left, 0, 0);

            Assert.Equal(1, TileAt(1).bmpIndex);
            Assert.Equal(-1, TileAt(0).bmpIndex);
            Assert.False(TileAt(1).bSelected);
            Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)form.mapPicBox.Image).GetPixel(70, 10).ToArgb());
        }

        [Fact]
        public void RightDragDrawsAndSelectsAnAreaAndCtrlASelectsAll()
        {
            NewMap("4", "3");
            // A right drag from (10, 10) to (100, 100) draws a fuchsia rectangle whose top edge
            // passes (50, 10). It then selects the tiles it covers: columns 0 to 1 and rows 0 to 1
            // of a 4-wide map, which are 0, 1, 4 and 5.
            Ui.Call(form, "mapPicBox_MouseDown", form.mapPicBox, Ui.Mouse(MouseButtons.Right, 10, 10));
            Ui.Call(form, "mapPicBox_MouseMove", form.mapPicBox, Ui.Mouse(MouseButtons.Right, 100, 100));
            Assert.Equal(Color.Fuchsia.ToArgb(), ((Bitmap)form.mapPicBox.Image).GetPixel(50, 10).ToArgb());
            Ui.Call(form, "mapPicBox_MouseUp", form.mapPicBox, Ui.Mouse(MouseButtons.Right, 100, 100));

            // The query is deferred, so the second check below reads the tiles again after the
            // next drag.
            var selected = Enumerable.Range(0, 12).Where(i => TileAt(i).bSelected);
            Assert.Equal(new[] { 0, 1, 4, 5 }, selected);

            // a drag that leaves the view to the left and top selects up to its edge
            Ui.Call(form, "mapPicBox_MouseDown", form.mapPicBox, Ui.Mouse(MouseButtons.Right, 100, 100));
            Ui.Call(form, "mapPicBox_MouseUp", form.mapPicBox, Ui.Mouse(MouseButtons.Right, -70, -70));
            Assert.Equal(new[] { 0, 1, 4, 5 }, selected);

            // Ctrl+A selects all 4 * 3 = 12 tiles.
            Key(Keys.Control | Keys.A);
            Assert.All(Enumerable.Range(0, 12), i => Assert.True(TileAt(i).bSelected));
        }

        [Fact]
        public void ScrollingMovesTheViewAndThePositionReadoutAddsIt()
        {
            NewMap("40", "30");
            // With the view scrolled 2 tiles right and 1 tile down, mouse (5, 6) is world (2*64+5,
            // 1*64+6) = (133, 70).
            form.mapHScrollBar.Value = 2;
            form.mapVScrollBar.Value = 1;
            Ui.Call(form, "mapPicBox_MouseMove", form.mapPicBox, Ui.Mouse(MouseButtons.None, 5, 6));

            Assert.Equal(2, form.tileMapManager.xTileOffset);
            Assert.Equal("World Position: 133,70  Mouse Position: 5,6", ((Label)Ui.Field(form, "mapInfoLbl")).Text);
        }

        [Fact]
        public void ModelListIsAddedSavedClearedAndOpenedAgain()
        {
            // Two empty .x files are enough for the model list, which shows them by name without
            // the extension.
            Menu("addModelMenu_Click", Ui.Many(File("tank.x"), File("tree.x")));
            Menu("saveModelListMenu_Click", Path.Combine(dir, "models.mst"));
            Menu("clearModelSetMenu_Click");
            Assert.Empty(form.modelSetManager.m_modelTree.Nodes);

            Menu("openModelListMenu_Click", Path.Combine(dir, "models.mst"));
            var names = form.modelSetManager.m_modelTree.Nodes.Cast<TreeNode>().Select(n => n.Text);
            Assert.Equal(new[] { "tank", "tree" }, names);
        }

        void PlaceObjects()
        {
            // One model is added so the object tree has a model to choose at (0, 0).
            NewMap("10", "10");
            Menu("addModelMenu_Click", File("tank.x"));
            ChooseObject(0, 0);
            MapMouse(MouseButtons.Left, 100, 100);
            ChooseObject(1, 0);
            MapMouse(MouseButtons.Left, 200, 100);
            ChooseObject(1, 1);
            MapMouse(MouseButtons.Left, 300, 100);
            ChooseObject(1, 2);
            MapMouse(MouseButtons.Left, 100, 300);
            MapMouse(MouseButtons.Left, 200, 300);
            MapMouse(MouseButtons.Left, 300, 300);
            // select node 0, then click node 1 to link 0 -> 1; then 1 -> 2
            MapMouse(MouseButtons.Right, 100, 300);
            MapMouse(MouseButtons.Left, 200, 300);
            MapMouse(MouseButtons.Right, 200, 300);
            MapMouse(MouseButtons.Left, 300, 300);
        }

        [Fact]
        public void ObjectsArePlacedLinkedSelectedAndDeleted()
        {
            PlaceObjects();
            Assert.Equal(1, Count(form.modelManager, "m_modelArray"));
            Assert.Equal(1, Count(form.redSpawnPointManager, "m_spawnPointArray"));
            Assert.Equal(1, Count(form.blueSpawnPointManager, "m_spawnPointArray"));
            Assert.Equal(3, PathNodes().Count);
            Assert.Equal(1, ((PathNode)PathNodes()[0]).m_nextNodeIndex);
            Assert.Equal(0, ((PathNode)PathNodes()[1]).m_prevNodeIndex);

            // a plain right click selects one trigger, Ctrl adds another
            ChooseObject(1, 0);
            MapMouse(MouseButtons.Right, 200, 100);
            Ui.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.ControlKey | Keys.Control));
            MapMouse(MouseButtons.Right, 300, 100);
            Ui.Call(form, "MainForm_KeyUp", form, new KeyEventArgs(Keys.None));
            ChooseObject(0, 0);
            Ui.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.ControlKey | Keys.Control));
            MapMouse(MouseButtons.Right, 100, 100);
            Ui.Call(form, "MainForm_KeyUp", form, new KeyEventArgs(Keys.None));
            // Delete removes the three selected objects, while the unselected path nodes stay.
            Key(Keys.Delete);

            Assert.Equal(0, Count(form.modelManager, "m_modelArray"));
            Assert.Equal(0, Count(form.redSpawnPointManager, "m_spawnPointArray"));
            Assert.Equal(0, Count(form.blueSpawnPointManager, "m_spawnPointArray"));
            Assert.Equal(3, PathNodes().Count);
        }

        [Fact]
        public void DeletingAPathNodeSelectedTwiceRenumbersTheLinksOfTheNodesAfterItOnce()
        {
            PlaceObjects();
            // Node 0 is right-clicked twice, the second time with Ctrl, so it is selected twice
            // before Delete.
            MapMouse(MouseButtons.Right, 100, 300);
            Ui.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.ControlKey | Keys.Control));
            MapMouse(MouseButtons.Right, 100, 300);
            Ui.Call(form, "MainForm_KeyUp", form, new KeyEventArgs(Keys.None));
            Key(Keys.Delete);

            // The old links were 0->1->2. Removing node 0 shifts the rest down once, so old node 1
            // becomes node 0 with prev -1 and next 2-1 = 1, and old node 2 becomes node 1 with
            // prev 0. A second shift would lower these values again.
            Assert.Equal(2, PathNodes().Count);
            var first = (PathNode)PathNodes()[0];
            var second = (PathNode)PathNodes()[1];
            Assert.Equal(new[] { -1, 1 }, new[] { first.m_prevNodeIndex, first.m_nextNodeIndex });
            Assert.Equal(new[] { 0, -1 }, new[] { second.m_prevNodeIndex, second.m_nextNodeIndex });
        }

        [Fact]
        public void NewMapDropsTheOldMapsObjectsAndDrawsItWithoutThem()
        {
            PlaceObjects();
            // A new 5 by 5 map empties every object list.
            NewMap("5", "5");
            Assert.Equal(0, Count(form.modelManager, "m_modelArray"));
            Assert.Equal(0, Count(form.redSpawnPointManager, "m_spawnPointArray"));
            Assert.Equal(0, Count(form.blueSpawnPointManager, "m_spawnPointArray"));
            Assert.Empty(PathNodes());

            // The shown image is cloned before redrawing. Matching pixels where the tank, the
            // spawn points and a path link had been drawn show that the picture after New Map
            // already lacks them.
            var shown = (Bitmap)form.mapPicBox.Image.Clone();
            form.RedrawMapPicBox();
            var redrawn = (Bitmap)form.mapPicBox.Image;
            Assert.All(new[] { new Point(100, 100), new Point(200, 100), new Point(150, 300) },
                p => Assert.Equal(redrawn.GetPixel(p.X, p.Y), shown.GetPixel(p.X, p.Y)));
        }

        [Fact]
        public void CancellingOpenMapKeepsTheMapAndItsObjects()
        {
            PlaceObjects();
            // Open map ends without a file, so the 10 by 10 = 100 tiles and all the placed objects
            // stay.
            Menu("openMapMenu_Click", Ui.Cancel);

            Assert.Equal(100, Count(form.tileMapManager, "tileArray"));
            Assert.Equal(1, Count(form.modelManager, "m_modelArray"));
            Assert.Equal(1, Count(form.redSpawnPointManager, "m_spawnPointArray"));
            Assert.Equal(3, PathNodes().Count);
        }

        [Fact]
        public void MapSavedThenOpenedRestoresTilesModelsSpawnPointsAndPathLinks()
        {
            AddTwoTiles();
            PlaceObjects();
            form.tileSetManager.selIndex = 1;
            // On the 10-wide map, tile 12 is column 2, row 1. Selecting it and calling
            // SetAllSelectedTiles paints it with tile 1.
            TileAt(12).bSelected = true;
            form.tileMapManager.SetAllSelectedTiles();
            string map = Path.Combine(dir, "level.cfm");
            Menu("saveMapMenu_Click", map);

            Menu("openMapMenu_Click", map);

            Assert.Equal(10, form.tileMapManager.tWidth);
            Assert.Equal(1, TileAt(12).bmpIndex);
            var model = (Model)((ArrayList)Ui.Field(form.modelManager, "m_modelArray"))[0];
            Assert.Equal(new[] { 100f, 100f }, new[] { model.m_posX, model.m_posY });
            Assert.Equal("tank", model.m_name);
            var red = (SpawnPoint)((ArrayList)Ui.Field(form.redSpawnPointManager, "m_spawnPointArray"))[0];
            var blue = (SpawnPoint)((ArrayList)Ui.Field(form.blueSpawnPointManager, "m_spawnPointArray"))[0];
            Assert.Equal(200f, red.m_posX);
            Assert.Equal(300f, blue.m_posX);
            // Links are read back as prev>next, so node 0 has no previous node and node 2 has no
            // next node.
            var links = PathNodes().Cast<PathNode>().Select(n => n.m_prevNodeIndex + ">" + n.m_nextNodeIndex);
            Assert.Equal(new[] { "-1>1", "0>2", "1>-1" }, links);
        }
    }
}
