/*
 * Draws a tile sheet as a grid of tiles, scrolled by a tile offset, with a red outline around the
 * current selection. Each property setter calls Invalidate, so changing size, selection or offset
 * repaints the control. Draw clears to black and draws nothing more until TileSheet is set.
 */
using Editor.Core.Controls;
using MapEditor.Tiles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapEditor
{
    class SheetControl : GraphicsDeviceControl
    {
        private ShapeDrawer shapeDrawer;
        private int tileSize;

        private Rectangle selectionRectangle;

        /// <summary>
        /// Scroll position in whole tiles; it is multiplied by tileSize when drawing.
        /// </summary>
        private Point offset;

        public int TileSize
        {
            get { return tileSize; }
            set
            {
                tileSize = value;
                Invalidate();
            }
        }

        public Rectangle SelectionRectangle
        {
            get { return selectionRectangle; }
            set 
            {
                selectionRectangle = value;
                Invalidate();
            }
        }

        public Point Offset
        {
            get { return offset; }
            set
            {
                offset = value;
                Invalidate();
            }
        }

        public TileSheet TileSheet { get; set; }

        /// <summary>
        /// Width and height in tiles come from the sheet, so they need TileSheet to be non-null.
        /// </summary>
        public int GridWidth
        {
            get { return TileSheet.Width; }
        }

        public int GridHeight
        {
            get { return TileSheet.Height; }
        }

        protected override void Initialize()
        {
            shapeDrawer = new ShapeDrawer(GraphicsDevice);
        }

        protected override void Draw()
        {
            GraphicsDevice.Clear(Color.Black);

            if (TileSheet != null)
            {
                DrawTiles();

                if (SelectionRectangle != Rectangle.Empty)
                {
                    DrawSelectionRect();
                }
            }
        }

        /// <summary>
        /// Tiles are stored row by row: with GridWidth 4, cell (1, 2) is Tiles[2 * 4 + 1] =
        /// Tiles[9]. With tileSize 32 and Offset (2, 1), tile (3, 1) is drawn at (32, 0).
        /// </summary>
        private void DrawTiles()
        {
            shapeDrawer.Begin();

            for (int yIndex = 0; yIndex < GridHeight; yIndex++)
            {
                for (int xIndex = 0; xIndex < GridWidth; xIndex++)
                {
                    Rectangle destinationRectangle;

                    destinationRectangle.X = (xIndex - offset.X) * tileSize;
                    destinationRectangle.Y = (yIndex - offset.Y) * tileSize;
                    destinationRectangle.Width = destinationRectangle.Height = tileSize;

                
                    TileSheet.Tiles[yIndex * GridWidth + xIndex].Draw(
                        shapeDrawer, destinationRectangle, 255);
                }
            }

            shapeDrawer.End();
        }

        /// <summary>
        /// The scroll is converted to pixels and subtracted; the rectangle also grows one pixel
        /// each way and moves one pixel left. Selection (32, 32, 64, 64) with Offset (1, 0) and
        /// TileSize 32 becomes (-1, 32, 65, 65).
        /// </summary>
        private void DrawSelectionRect()
        {
            Rectangle selectionRect = SelectionRectangle;
            selectionRect.Width += 1;
            selectionRect.Height += 1;
            selectionRect.Offset(-Offset.X * TileSize - 1, -Offset.Y * TileSize);

            shapeDrawer.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            shapeDrawer.DrawRectOutline(selectionRect, 2, Color.Red);

            shapeDrawer.End();
        }
    }
}
