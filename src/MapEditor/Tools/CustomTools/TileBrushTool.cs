/*
 * Paints the current tile brush onto the selected tile layer. The brush arrives through a core
 * data-change callback. Mouse events go first to the GridChangeTool base and then to the active
 * paint mode. That mode decides what is placed when InteractWithGrid runs. Free-flowing mode
 * stamps the whole brush at the current top-left index. Grid mode records where painting started
 * and places a shifted copy of the brush, so repeated stamps continue one unbroken pattern from
 * that start.
 */
using Editor.Core;
using Editor.Core.Extentions;
using Editor.Core.Input;
using MapEditor.Tiles;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Utils;

namespace MapEditor.Tools.CustomTools
{
    internal class TileBrushTool : GridChangeTool
    {
        #region Fields
        private PaintMode paintMode;
        #endregion

        #region Properties

        /// <summary>
        /// Holds every mode in constructor order; AvalibleModes and ChangeMode look names up here.
        /// </summary>
        private List<PaintMode> paintModes;

        /// <summary>
        /// The subgrid size comes from the mode, which by default reads it from the brush; Usable
        /// checks that a brush exists first.
        /// </summary>
        protected override int GridWidth
        {
            get { return paintMode.Width; }
        }

        protected override int GridHeight
        {
            get { return paintMode.Height; }
        }

        protected TileLayer Layer
        {
            get { return base.Layer as TileLayer; }
        }

        public override bool Usable
        {
            // The tool works only on an unlocked TileLayer, and only once both a mode and a brush
            // are set.
            get { return Layer != null && !Layer.Locked && paintMode != null
                && brush != null; }
        }

        public string[] AvalibleModes
        {
            get {
                string[] modeNames = new string[paintModes.Count];
                for (int i = 0; i < paintModes.Count; i++)
                {
                    modeNames[i] = paintModes[i].Name;
                }
                return modeNames;
            }
        }

        public byte Opacity { get; set; }
        #endregion

        public TileBrushTool(int gridBlockSize)
            : base("Paint", gridBlockSize)
        {
            paintModes = new List<PaintMode>();
            paintModes.Add(new FreeFlowingPaintMode(this));
            paintModes.Add(new GridPaintMode(this));
            // Free-flowing is the starting mode, and the names reported are "FreeFlowing" then
            // "Grid".
            paintMode = paintModes[0];
        }

        #region Mouse Events

        public override void MouseDown(MouseState ms, Camera2D camera)
        {
            base.MouseDown(ms, camera);

            if (paintMode != null)
                paintMode.PaintStart(ms.Position, camera);
        }

        public override void MouseMove(MouseState ms, Camera2D camera)
        {
            base.MouseMove(ms, camera);

            if (paintMode != null)
                paintMode.Painting(ms.Position, camera);
        }

        public override void MouseUp(MouseState ms, Camera2D camera)
        {
            base.MouseUp(ms, camera);

            if (paintMode != null)
                paintMode.PaintEnd();
        }
        #endregion

        #region Events
        public void ChangeMode(string modeName)
        {
            // An unknown name leaves paintMode null, which makes Usable false and makes the mouse
            // handlers skip the mode.
            PaintMode mode = paintModes.Find(P => P.Name == modeName);
            paintMode = mode;
        }

        public void OpacityChanged(float opacity)
        {
            // Expects 0 to 1 and truncates, so 0.5 gives 127 and 1 gives 255.
            Opacity = (byte)(255 * opacity);
        }
        #endregion

        protected override void InteractWithGrid()
        {
            if (paintMode != null)
                paintMode.InteractWithGrid();
        }

        protected override bool SupportsLayer(ILayer layer)
        {
            return layer is TileLayer;
        }

        protected override void ChooseData(Editor.Core.Core core)
        {
            // Registers for TileBrush changes in the core, so brush always holds the latest brush.
            core.AddDataChangeAction<TileBrush>(Core_BrushDataChanged);
        }

        TileBrush brush;

        private void Core_BrushDataChanged(TileBrush oldBrush, TileBrush newTileBrush)
        {
            brush = newTileBrush;
        }

        private abstract class PaintMode
        {
            /// <summary>
            /// Back reference used to reach the brush, layer, opacity and the base's grid fields.
            /// </summary>
            protected TileBrushTool brushTool;

            public string Name { get; private set; }

            public virtual int Width { get { return brushTool.brush.Width; } }
            public virtual int Height { get { return brushTool.brush.Height; } }

            public PaintMode(TileBrushTool brushTool, string name)
            {
                this.brushTool = brushTool;
                Name = name;
            }

            public virtual void PaintStart(Vector2 toolViewPos, Camera2D camera)
            {
            }

            public virtual void Painting(Vector2 toolViewPos, Camera2D camera)
            {
            }

            public virtual void PaintEnd()
            {
            }

            public abstract void InteractWithGrid();
        }

        private class FreeFlowingPaintMode : PaintMode
        {
            public FreeFlowingPaintMode(TileBrushTool brushTool)
                : base(brushTool, "FreeFlowing")
            {
            }

            public override void InteractWithGrid()
            {
                // Places the brush unchanged at the base's current top-left index.
                brushTool.Layer.PlaceBrush(brushTool.brush, brushTool.topLeftIndex, brushTool.Opacity);
            }
        }

        private class GridPaintMode : PaintMode
        {
            #region Fields
            private Point startTopLeft;
            #endregion

            public GridPaintMode(TileBrushTool brushTool)
                : base(brushTool, "Grid")
            {
                startTopLeft = Point.Zero;
            }

            public override void PaintStart(Vector2 toolViewPos, Camera2D camera)
            {
                // When painting begins, records the snapped top-left of the subgrid under the
                // pointer, in world coordinates.
                startTopLeft = GridMath.TopLeftOfSubGrid(camera.ViewToWorldCoords(toolViewPos).ToRoundedPoint(), Width, Height,
                    brushTool.GridBlockSize);
            }

            public override void InteractWithGrid()
            {
                TileBrush newBrush = CreateCustomTileBrush(startTopLeft, brushTool.topLeftIndex,
                    brushTool.GridWidth, brushTool.GridHeight);
                brushTool.Layer.PlaceBrush(newBrush, brushTool.topLeftIndex, brushTool.Opacity);
            }

            private TileBrush CreateCustomTileBrush(Point startTopLeft, Point currentTopLeft,
                int width, int height)
            {
                Tile[,] customBrush = new Tile[width, height];

                for (int row = 0; row < height; row++)
                {
                    for (int column = 0; column < width; column++)
                    {
                        // Shifts the brush by the distance between the current and starting
                        // top-left, wrapped by the brush size. C# % keeps the sign of the left
                        // operand, hence the fix-up below. With width 3 and a shift of -4, column
                        // 0 gives -1, which is corrected to 2.
                        int currentIndexX = (column + (currentTopLeft.X - startTopLeft.X)) % width;
                        int currentIndexY = (row + (currentTopLeft.Y - startTopLeft.Y)) % height;

                        if (currentIndexX < 0)
                            currentIndexX += width;

                        if (currentIndexY < 0)
                            currentIndexY += height;

                        // Both arrays are indexed column first, then row.
                        customBrush[column, row] = brushTool.brush.TileGrid[currentIndexX, currentIndexY];
                    }
                }

                return new TileBrush(customBrush);
            }
        }
    }
}
