/*
 * Rectangular block of tiles indexed TileGrid[x, y], first dimension as width; the caller's array
 * is kept, not copied.
 */
namespace MapEditor.Tiles
{
    public class TileBrush
    {
        public readonly Tile[,] TileGrid;

        public int Width
        {
            get { return TileGrid.GetLength(0); }
        }

        public int Height
        {
            get { return TileGrid.GetLength(1); }
        }

        public TileBrush(Tile[,] grid)
        {
            this.TileGrid = grid;
        }
    }
}
