/*
 * Cuts a texture into a grid of square tiles, each TileResolution pixels wide, and keeps them in
 * Tiles. Setting TileResolution rebuilds the whole Tiles list, while Width, Height and TileCount
 * are worked out from the texture size on every read.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MapEditor.Tiles
{
    class TileSheet
    {
        private int tileResolution;

        public Texture2D Texture { get; private set; }
        public string Name { get { return Texture.Name; } }

        public int TileResolution
        {
            get { return tileResolution; }
            set
            {
                tileResolution = value;
                InitTiles();
            }
        }

        /// <summary>
        /// Integer division drops partial tiles: a 100-pixel-wide texture at 32 gives Width 3 and
        /// leaves 4 pixels unused; a resolution of 0 throws DivideByZeroException.
        /// </summary>
        public int Width { get { return Texture.Width / TileResolution; } }
        public int Height { get { return Texture.Height / TileResolution; } }

        public List<Tile> Tiles { get; private set; }

        public int TileCount { get { return Width * Height; } }

        public TileSheet(Texture2D texture, int tileResolution)
        {
            Texture = texture;
            TileResolution = tileResolution;
            InitTiles();
        }

        /// <summary>
        /// Fills row by row, so tile (x, y) sits at index y * Width + x; for a 256x128 texture at
        /// 32, Width is 8 and tile 9 is (1, 1) with source rectangle (32, 32, 32, 32).
        /// </summary>
        private void InitTiles()
        {
            Tiles = new List<Tile>();
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    Rectangle sourceTile = new Rectangle(x * TileResolution, y * TileResolution, TileResolution, TileResolution);
                    Tiles.Add(new Tile(Texture, sourceTile));
                }
            }
        }
    }
}
