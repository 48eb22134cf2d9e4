/*
 * Holds the tile size in world units, used to draw collision grids.
 */
namespace MapEditor
{
    class Globals
    {
        public const int TileSize = 64;
    }
}
