/*
 * xUnit tests drive the map chip editor through its real windows. Each test's constructor resets
 * C's static fields, creates and places the three windows as the editor's startup does, and opens
 * a new 20-column, 15-row map of 32-pixel chips; Dispose disposes the windows and deletes a
 * per-test temporary folder. Helpers generate sheet images, find menu items by their text, and
 * press, move and release the mouse at chip positions, so each test checks cell values, picked
 * indexes and window state through the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using mapEditor;
using Xunit;
using Editor = mapEditor.mapEditor;

namespace MapEditor.Tests
{
    public class MapChipEditorTests : IDisposable
    {
        /// <summary>
        /// A folder name unique to each test instance, so runs never share sheet or map files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mce-" + Guid.NewGuid().ToString("N"));

        /// <summary>The three windows, made and placed as mapEditor.Main does before its message loop.</summary>
        public MapChipEditorTests()
        {
            Directory.CreateDirectory(dir);
            // C's fields are static and outlive each test, so they are reset before new windows
            // are created.
            C.mapDataList = new List<Layer>();
            C.layerCnt = 0;
            C.layerNum = 0;
            C.mapDataPath = "未";
            C.isKesigom = false;
            Editor.formL = new FormL(C.LW_WIDTH, C.LW_HEIGHT);
            Editor.formL.Show();
            Editor.formL.Top = 400;
            Editor.form = new FormM(C.W_WIDTH, C.W_HEIGHT);
            Editor.formS = new FormS(C.SW_WIDTH, C.SW_HEIGHT);
            Editor.formS.Show();
            Editor.formS.Top = 50;
            Editor.form.Left = 470;
            Editor.form.Top = 100;
            Editor.form.StartPosition = FormStartPosition.Manual;
            Editor.form.Show();
            // Lets show and layout messages run before the test acts on the windows.
            Application.DoEvents();
            // Box order is width, height, rows, columns, so this gives C.col = 20 and C.row = 15.
            NewMap("32", "32", "15", "20");
        }

        public void Dispose()
        {
            foreach (Form f in new Form[] { Editor.form, Editor.formS, Editor.formL })
            {
                f.Hide();
                f.Dispose();
            }
            Directory.Delete(dir, true);
        }

        static Layer Current { get { return C.mapDataList[C.layerNum]; } }

        /// <summary>FormN's four boxes: chip width, chip height, rows, columns.</summary>
        void NewMap(string width, string height, string rows, string cols)
        {
            Item(Editor.form, "新規作成(&N)").PerformClick();
            // The newest FormN is taken, since an earlier one can still be open; it is matched by
            // type name.
            Form formN = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "FormN");
            var boxes = (TextBox[])Ui.Field(formN, "textBox");
            boxes[0].Text = width; boxes[1].Text = height; boxes[2].Text = rows; boxes[3].Text = cols;
            Ui.Run(() => ((Button)Ui.Field(formN, "buttonN")).PerformClick());
        }

        static MenuItem Item(Form form, string text)
        {
            return Find(form.Menu.MenuItems, text);
        }

        /// <summary>
        /// Depth-first search on exact text, including the &amp; mnemonic; it returns the first
        /// match or null.
        /// </summary>
        static MenuItem Find(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem mi in items)
            {
                if (mi.Text == text) return mi;
                MenuItem sub = Find(mi.MenuItems, text);
                if (sub != null) return sub;
            }
            return null;
        }

        /// <summary>
        /// Red rises with x and green with y, so chips on the sheet differ from one another.
        /// </summary>
        string Sheet(string name, int width, int height)
        {
            string path = Path.Combine(dir, name);
            using (var bmp = new Bitmap(width, height))
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bmp.SetPixel(x, y, Color.FromArgb(255, x * 255 / width, y * 255 / height, 90));
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>A press at one pixel, a move and a release at another, on the focused window.</summary>
        static void Drag(BasicForm form, MouseButtons button, Point from, Point to)
        {
            // as a click on it would, the window takes the focus: the system's focus message
            // (WM_SETFOCUS) where the display has not given it yet
            form.Activate();
            // Gives the activation messages a chance to arrive before focus is checked.
            Application.DoEvents();
            if (!form.Focused)
            {
                var setFocus = Message.Create(form.Handle, 0x0007, IntPtr.Zero, IntPtr.Zero);
                Ui.Call(form, "WndProc", setFocus);
            }
            Assert.True(form.Focused);
            // Enter comes first, then press, move and release, in the order a real drag produces.
            Ui.Call(form, "winMouseEnter", form, EventArgs.Empty);
            Ui.Call(form, "winMouseDown", form, Ui.Mouse(button, from.X, from.Y));
            Ui.Call(form, "winMouseMove", form, Ui.Mouse(button, to.X, to.Y));
            Ui.Call(form, "winMouseUp", form, Ui.Mouse(button, to.X, to.Y));
        }

        static void Click(BasicForm form, MouseButtons button, Point at)
        {
            Drag(form, button, at, at);
        }

        static Point Chip(int col, int row)
        {
            // Three pixels inside the chip at zoom 1 with no scrolling. Example: Chip(2,1) at 32
            // pixels is (67,35).
            return new Point(col * C.tileWidth + 3, row * C.tileHeight + 3);
        }

        /// <summary>An 8-bit palette PNG: each pixel's palette entry follows its position.</summary>
        string PaletteSheet(string name, int width, int height)
        {
            string path = Path.Combine(dir, name);
            using (var bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
            {
                // Palette returns a copy, so it is edited and then assigned back.
                var palette = bmp.Palette;
                for (int i = 0; i < palette.Entries.Length; i++) palette.Entries[i] = Color.FromArgb(i, 255 - i, i * 7 % 256);
                bmp.Palette = palette;
                var data = bmp.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);
                // Rows are addressed through Stride, which can be wider than the image.
                var bytes = new byte[data.Stride * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bytes[y * data.Stride + x] = (byte)(x / 4 + y / 4 * 16);
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
                bmp.UnlockBits(data);
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        void LoadSheet(string path)
        {
            Ui.Run(() => Item(Editor.formS, "マップ画像ファイルを読み込む(&C)").PerformClick(), path);
        }

        int Cell(int layer, int row, int col)
        {
            // mapData is indexed row first, then column.
            return C.mapDataList[layer].mapData[row, col];
        }

        [Fact]
        public void StartShowsTheThreeWindowsWithOneLayer()
        {
            Assert.True(Editor.form.Visible && Editor.formS.Visible && Editor.formL.Visible);
            Assert.Equal(1, C.layerCnt);
            Assert.Equal("レイヤー1", Current.layerName);
            Assert.Equal(new[] { 2, 1 }, new[] { Current.gCol, Current.gRow });
            // formS starts at Top 50 and formL at Top 400, so the sheet window has to end above
            // the layer window.
            Assert.InRange(Editor.formS.Bottom, 0, Editor.formL.Top);
        }

        [Fact]
        public void NewMapTakesChipSizeRowsAndColumnsAndRefusesAnEmptyOrZeroBox()
        {
            NewMap("16", "24", "5", "7");
            Assert.Equal(new[] { 16, 24, 7, 5 }, new[] { C.tileWidth, C.tileHeight, C.col, C.row });
            Assert.Equal(5, Current.mapData.GetLength(0));
            Assert.Equal(7, Current.mapData.GetLength(1));

            // The empty box and the 0 both fail checkAllText, so the 16-pixel map stays. The FormN
            // left open is closed here.
            NewMap("", "24", "0", "7");
            Assert.Contains("１以上の整数", Ui.Messages.Last());
            Assert.Equal(16, C.tileWidth);
            Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "FormN").Close();
        }

        [Fact]
        public void ASheetIsLoadedIntoTheCurrentLayerFromTheMenuAndFromTheLayerButton()
        {
            NewMap("16", "32", "15", "20");
            LoadSheet(Sheet("sheet.png", 128, 64));
            // A 128 x 64 sheet cut into 16 x 32 chips gives 8 columns and 2 rows. The scroll
            // limits are 20 * 16 = 320 and 15 * 32 = 480.
            Assert.Equal(new[] { 8, 2 }, new[] { Current.gCol, Current.gRow });
            Assert.Equal("sheet.png", Current.buImgLoad.Text);
            Assert.Equal(new[] { 20 * 16, 15 * 32 }, new[] { Editor.form.slideMaxX, Editor.form.slideMaxY });

            Ui.Call(Editor.formL, "onClick_AddLayer", null, EventArgs.Empty);
            Ui.Run(() => C.mapDataList[1].buImgLoad.PerformClick(), Sheet("wide.png", 192, 32));
            Assert.Equal(1, C.layerNum);
            // A 192 x 32 sheet in 32-pixel chips gives 12 x 1 on the new layer, while layer 0
            // keeps its 8 columns.
            Assert.Equal(new[] { 12, 1 }, new[] { C.mapDataList[1].gCol, C.mapDataList[1].gRow });
            Assert.Equal(8, C.mapDataList[0].gCol);
        }

        [Fact]
        public void AnEightBitPaletteSheetKeepsEachPixelsColour()
        {
            string path = PaletteSheet("palette.png", 64, 64);
            LoadSheet(path);
            using (var file = new Bitmap(path))
                // inside the 4-pixel blocks: Mono blends each pixel with its neighbours above and
                // to the left when the sheet is drawn (the half-pixel shift in Layer.ResizeBitmap)
                foreach (var p in new[] { new Point(61, 61), new Point(5, 33), new Point(30, 2) })
                    Assert.Equal(file.GetPixel(p.X, p.Y).ToArgb(), Current.bm.GetPixel(p.X, p.Y).ToArgb());
        }

        [Fact]
        public void APickedChipOutsideTheSheetIsPulledBackToItsLastChipWhenTheMapIsPainted()
        {
            NewMap("16", "16", "15", "20");
            LoadSheet(Sheet("sheet.png", 128, 64));
            Click(Editor.formS, MouseButtons.Left, Chip(6, 3));
            // 16-pixel chips on a 128 x 64 sheet give 8 x 4 chips, and Chip(6,3) is 3 * 8 + 6 =
            // 30.
            Assert.Equal(30, C.idx);
            Editor.formL.changeChipSize(new[] { 32, 32 });

            Ui.Call(Editor.form, "winMouseEnter", Editor.form, EventArgs.Empty);
            Ui.Call(Editor.form, "winMouseMove", Editor.form, Ui.Mouse(MouseButtons.None, 40, 40));
            using (var screen = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(screen))
                Ui.Call(Editor.form, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 10, 10)));
            // At 32 pixels the sheet holds only 4 x 2 = 8 chips, so index 30 is pulled back to the
            // last one, 7.
            Assert.Equal(7, C.idx);
        }

        [Fact]
        public void AClickOrADragInTheSheetPicksChips()
        {
            LoadSheet(Sheet("sheet.png", 128, 64));
            Click(Editor.formS, MouseButtons.Left, Chip(2, 1));
            // A 128-pixel-wide sheet in 32-pixel chips is 4 chips wide, so Chip(2,1) is 1 * 4 + 2
            // = 6.
            Assert.Equal(6, C.idx);
            Assert.Equal(mapEditor.FormClick.None, Editor.formS.isMouseDown);

            Drag(Editor.formS, MouseButtons.Left, Chip(3, 1), Chip(1, 0));
            Assert.Equal(1, C.idx);
            // A drag backwards from (3,1) to (1,0) still yields the top-left chip, 0 * 4 + 1 = 1,
            // and a 3 x 2 block.
            Assert.Equal(new Rectangle(1, 0, 3, 2), C.idxRec);
        }

        [Fact]
        public void ALeftDragFillsTheMapAndABlockIsTiled()
        {
            LoadSheet(Sheet("sheet.png", 128, 64));
            Click(Editor.formS, MouseButtons.Left, Chip(3, 0));
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(2, 1));
            // Chip 3 fills every cell from (0,0) to (2,1), and row 2 stays empty.
            Assert.All(new[] { Cell(0, 0, 0), Cell(0, 1, 2) }, v => Assert.Equal(3, v));
            Assert.Equal(-1, Cell(0, 2, 0));

            Drag(Editor.formS, MouseButtons.Left, Chip(0, 0), Chip(1, 1));
            Drag(Editor.form, MouseButtons.Left, Chip(5, 5), Chip(7, 7));
            int[] rows = { Cell(0, 5, 5), Cell(0, 5, 6), Cell(0, 5, 7), Cell(0, 6, 5), Cell(0, 6, 6), Cell(0, 7, 7) };
            // The 2 x 2 block holds chips 0, 1, 4 and 5 and repeats across the 3 x 3 area, so
            // (5,7) and (7,7) start the pattern again with 0.
            Assert.Equal(new[] { 0, 1, 0, 4, 5, 0 }, rows);
        }

        [Fact]
        public void TheEraserEmptiesTheDraggedCells()
        {
            // No chip has been picked yet, so index 0 is painted into four cells.
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(3, 0));
            Item(Editor.form, "消しゴム(&D)").PerformClick();
            Assert.True(C.isKesigom);
            Assert.Equal(C.kesiImg, Editor.form.Cursor);

            Drag(Editor.form, MouseButtons.Left, Chip(1, 0), Chip(2, 0));
            Assert.Equal(new[] { 0, -1, -1, 0 }, new[] { Cell(0, 0, 0), Cell(0, 0, 1), Cell(0, 0, 2), Cell(0, 0, 3) });
            Item(Editor.form, "消しゴム(&D)").PerformClick();
            Assert.False(C.isKesigom);
        }

        [Fact]
        public void ARightDragSelectsAndTheSelectionIsCopiedAndPasted()
        {
            Click(Editor.formS, MouseButtons.Left, Chip(1, 0));
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(1, 0));
            MenuItem copy = Item(Editor.form, "選択範囲をコピー"), paste = Item(Editor.form, "ペースト");

            Drag(Editor.form, MouseButtons.Right, Chip(0, 0), Chip(2, 0));
            // A right drag from (0,0) to (2,0) selects a 3 x 1 rectangle instead of painting it.
            Assert.Equal(new Rectangle(0, 0, 3, 1), Editor.form.rangeRect);
            copy.PerformClick();
            Assert.True(paste.Enabled);
            Drag(Editor.form, MouseButtons.Right, Chip(0, 0), Chip(2, 0));
            copy.PerformClick();
            Assert.True(paste.Enabled);

            Click(Editor.form, MouseButtons.Right, Chip(4, 3));
            Assert.True(Repaints(() => paste.PerformClick()));
            // All three copied cells are pasted at (4,3), including the empty third one.
            Assert.Equal(new[] { 1, 1, -1 }, new[] { Cell(0, 3, 4), Cell(0, 3, 5), Cell(0, 3, 6) });
        }

        /// <summary>Whether the map window asks to be painted again while action runs.</summary>
        static bool Repaints(Action action)
        {
            // Subscribes to Invalidated only while the action runs.
            bool invalidated = false;
            InvalidateEventHandler seen = (s, e) => invalidated = true;
            Editor.form.Invalidated += seen;
            action();
            Editor.form.Invalidated -= seen;
            return invalidated;
        }

        [Fact]
        public void UndoAndRedoStepThroughThePaintingAndTheirMenuItemsFollow()
        {
            MenuItem undo = Item(Editor.form, "元に戻す(&Z)"), redo = Item(Editor.form, "やり直し(&Y)");
            Assert.False(undo.Enabled);
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(1, 0));
            Assert.True(undo.Enabled);

            Assert.True(Repaints(() => undo.PerformClick()));
            Assert.Equal(-1, Cell(0, 0, 1));
            Assert.False(undo.Enabled);
            Assert.True(redo.Enabled);

            Assert.True(Repaints(() => redo.PerformClick()));
            Assert.Equal(0, Cell(0, 0, 1));
            Assert.False(redo.Enabled);

            Ui.Run(() => Item(Editor.form, "マップデータを開く(&O)").PerformClick(), Ui.Cancel);
            // Cancelling the open dialog keeps the history, and a new map clears it.
            Assert.True(undo.Enabled);

            NewMap("32", "32", "15", "20");
            Assert.False(undo.Enabled);
        }

        [Fact]
        public void UndoAfterALayerMoveNeverWritesIntoAnotherLayer()
        {
            Drag(Editor.form, MouseButtons.Left, Chip(9, 1), Chip(9, 1));
            Ui.Call(Editor.formL, "onClick_AddLayer", null, EventArgs.Empty);
            Ui.Call(Editor.formL, "onClick_layer", C.mapDataList[1], EventArgs.Empty);
            Click(Editor.formS, MouseButtons.Left, Chip(1, 0));
            Drag(Editor.form, MouseButtons.Left, Chip(9, 1), Chip(9, 1));

            C.mapDataList[1].buDown.PerformClick();
            Item(Editor.form, "元に戻す(&Z)").PerformClick();
            // The undo must leave both layers' cells as they were: the moved layer, now at index
            // 0, keeps chip 1 and the other keeps chip 0.
            Assert.Equal(new[] { 1, 0 }, new[] { Cell(0, 1, 9), Cell(1, 1, 9) });
        }

        [Fact]
        public void ZoomChangesWhichChipAPixelHitsInTheMapAndTheSheet()
        {
            LoadSheet(Sheet("sheet.png", 128, 64));
            Editor.form.mi31b[6].PerformClick();
            Assert.Equal(2.0f, Editor.form.mag);
            Assert.True(Editor.form.mi31b[6].Checked && !Editor.form.mi31b[2].Checked);
            // At zoom 2, pixel 70 maps to 35 map pixels, which is column 1, so only column 1 gets
            // painted.
            Click(Editor.form, MouseButtons.Left, new Point(70, 10));
            Assert.Equal(0, Cell(0, 0, 1));
            Assert.Equal(-1, Cell(0, 0, 2));

            Editor.formS.mi31b[1].PerformClick();
            Click(Editor.formS, MouseButtons.Left, new Point(40, 20));
            // With the sheet window zoomed, pixel (40,20) lands on chip (2,1), index 6, where at
            // zoom 1 it would be chip (1,0).
            Assert.Equal(6, C.idx);
        }

        [Fact]
        public void TheGridAndTheTwoSideWindowsAreShownAndHidden()
        {
            Assert.True(Repaints(() => Item(Editor.form, "グリッド(&G)").PerformClick()));
            Assert.False(Editor.form.isGridVisible);

            Item(Editor.form, "マップ画像ウィンドウ").PerformClick();
            Item(Editor.form, "レイヤーウィンドウ").PerformClick();
            Assert.False(Editor.formS.Visible || Editor.formL.Visible);
            Item(Editor.form, "マップ画像ウィンドウ").PerformClick();
            Assert.True(Editor.formS.Visible);

            Editor.formL.Show();
            Editor.formL.Close();
            // Closing the layer window leaves it hidden and unchecks its menu item.
            Assert.False(Editor.formL.Visible);
            Assert.False(Editor.form.mi34.Checked);
        }

        [Fact]
        public void LayersAreAddedSelectedMovedRenamedHiddenAndDeletedButNotTheLast()
        {
            Ui.Call(Editor.formL, "onClick_AddLayer", null, EventArgs.Empty);
            Ui.Call(Editor.formL, "onClick_AddLayer", null, EventArgs.Empty);
            Assert.Equal(3, C.layerCnt);

            Ui.Call(Editor.formL, "onClick_layer", C.mapDataList[2], EventArgs.Empty);
            Assert.Equal(2, C.layerNum);
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(0, 0));
            Assert.Equal(0, Cell(2, 0, 0));

            C.mapDataList[2].buDown.PerformClick();
            // Moving the third layer down puts it at index 1, and the current layer follows it.
            Assert.Equal(1, C.layerNum);
            Assert.Equal("レイヤー3", C.mapDataList[1].layerName);
            Assert.Equal(0, Cell(1, 0, 0));
            C.mapDataList[1].buUp.PerformClick();
            Assert.Equal("レイヤー3", C.mapDataList[2].layerName);

            Ui.Call(Editor.formL, "onDoubleClick_laLayerTitle", C.mapDataList[0].laLayerTitle, EventArgs.Empty);
            Form input = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "InputBox");
            ((TextBox)Ui.Field(input, "textBox")).Text = "地面";
            ((Button)Ui.Field(input, "buttonOK")).PerformClick();
            Assert.Equal("地面", C.mapDataList[0].layerName);
            Assert.Equal("地面", C.mapDataList[0].laLayerTitle.Text);

            RadioButton visible = C.mapDataList[2].Controls.OfType<RadioButton>().Single();
            visible.PerformClick();
            Assert.False(C.mapDataList[2].isVisible);
            visible.PerformClick();
            Assert.True(C.mapDataList[2].isVisible);

            // Deleting index 1 twice removes two layers; deleting the last one is refused.
            C.mapDataList[1].buTrash.PerformClick();
            C.mapDataList[1].buTrash.PerformClick();
            Assert.Equal(1, C.layerCnt);
            C.mapDataList[0].buTrash.PerformClick();
            Assert.Equal(1, C.layerCnt);
            Assert.Equal("地面", C.mapDataList[0].layerName);
        }

        [Fact]
        public void MapSizeAndChipSizeAreChangedAndAChipLargerThanTheSheetIsRefused()
        {
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(0, 0));
            Item(Editor.form, "マップサイズ変更").PerformClick();
            Form resize = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "FormResize");
            var boxes = (TextBox[])Ui.Field(resize, "textBox");
            // The resize dialog shows rows then columns; 4 rows and 6 columns give scroll limits
            // of 192 and 128.
            Assert.Equal(new[] { "15", "20" }, new[] { boxes[0].Text, boxes[1].Text });
            boxes[0].Text = "4"; boxes[1].Text = "6";
            ((Button)Ui.Field(resize, "buttonN")).PerformClick();
            Assert.Equal(new[] { 6, 4 }, new[] { C.col, C.row });
            Assert.Equal(0, Cell(0, 0, 0));
            Assert.Equal(4, Current.mapData.GetLength(0));
            Assert.Equal(new[] { 6 * 32, 4 * 32 }, new[] { Editor.form.slideMaxX, Editor.form.slideMaxY });

            LoadSheet(Sheet("sheet.png", 128, 64));
            Item(Editor.form, "マップチップサイズ変更").PerformClick();
            resize = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "FormResize");
            boxes = (TextBox[])Ui.Field(resize, "textBox");
            boxes[0].Text = "16"; boxes[1].Text = "16";
            ((Button)Ui.Field(resize, "buttonN")).PerformClick();
            // 16-pixel chips on the 128 x 64 sheet give 8 x 4 chips and limits of 96 and 64.
            Assert.Equal(new[] { 8, 4 }, new[] { Current.gCol, Current.gRow });
            Assert.Equal(new[] { 6 * 16, 4 * 16 }, new[] { Editor.form.slideMaxX, Editor.form.slideMaxY });

            Item(Editor.form, "マップチップサイズ変更").PerformClick();
            // Only the visible FormResize is taken, since an earlier one can stay open but hidden.
            resize = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "FormResize" && f.Visible);
            boxes = (TextBox[])Ui.Field(resize, "textBox");
            boxes[0].Text = "256";
            Ui.Run(() => ((Button)Ui.Field(resize, "buttonN")).PerformClick());
            // A 256-pixel chip is wider than the 128-pixel sheet, so it is refused and the width
            // stays 16.
            Assert.Contains("マップ画像サイズより大きい", Ui.Messages.Last());
            Assert.Equal(16, C.tileWidth);
            resize.Close();
        }

        [Fact]
        public void AMapOfTwoLayersIsSavedAndOpenedAgainAfterNew()
        {
            string sheet = Sheet("sheet.png", 128, 64);
            LoadSheet(sheet);
            Click(Editor.formS, MouseButtons.Left, Chip(2, 1));
            Drag(Editor.form, MouseButtons.Left, Chip(0, 0), Chip(1, 1));
            Ui.Call(Editor.formL, "onClick_AddLayer", null, EventArgs.Empty);
            Ui.Call(Editor.formL, "onClick_layer", C.mapDataList[1], EventArgs.Empty);
            Click(Editor.formS, MouseButtons.Left, Chip(1, 0));
            Drag(Editor.form, MouseButtons.Left, Chip(3, 2), Chip(3, 2));
            string map = Path.Combine(dir, "map.txt");

            Ui.Run(() => Item(Editor.form, "名前を付けて保存(&A)").PerformClick(), map);
            Assert.Equal(map, C.mapDataPath);
            Assert.StartsWith("map.txt", Editor.form.Text);

            NewMap("16", "16", "3", "3");
            Assert.StartsWith("無題", Editor.form.Text);
            Ui.Run(() => Item(Editor.form, "上書き保存(&S)").PerformClick(), Ui.Cancel);
            Ui.Run(() => Item(Editor.form, "マップデータを開く(&O)").PerformClick(), map);
            Assert.StartsWith("map.txt", Editor.form.Text);

            // Opening brings back the saved 32-pixel chips, the 20 x 15 map and both layers, not
            // the 3 x 3 map made before it.
            Assert.Equal(new[] { 32, 32, 20, 15, 2 }, new[] { C.tileWidth, C.tileHeight, C.col, C.row, C.layerCnt });
            Assert.Equal(sheet, C.mapDataList[0].imgPath);
            Assert.Equal("kara.bmp", C.mapDataList[1].imgPath);
            Assert.Equal("レイヤー2", C.mapDataList[1].layerName);
            // Chip 6 filled the 2 x 2 block on layer 0, and chip 1 sits alone at (3,2) on layer 1.
            Assert.Equal(new[] { 6, 6, -1 }, new[] { Cell(0, 0, 0), Cell(0, 1, 1), Cell(0, 2, 2) });
            Assert.Equal(new[] { 1, -1 }, new[] { Cell(1, 2, 3), Cell(1, 0, 0) });

            Drag(Editor.form, MouseButtons.Left, Chip(5, 5), Chip(5, 5));
            Item(Editor.form, "上書き保存(&S)").PerformClick();
            // Saving over the opened file writes row 5 with five empty cells ahead of the cell
            // just painted.
            Assert.Contains(string.Join(",", Enumerable.Repeat("-1", 5)) + ",0,", File.ReadAllText(map));
        }
    }
}
