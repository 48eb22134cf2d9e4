/*
 * Ordered set of tiles addressed by 1-based index, so 0 means no tile: IndexOf returns 0 for an
 * absent tile and the indexer returns null for 0 or below. Tiles returns a copy; AddTile skips
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MapEditor.Tiles
{
    public class TileCollection
    {
        private List<Tile> tiles;

        public List<Tile> Tiles
        {
            get { return tiles.ToList(); }
        }

        public Tile this[int index]
        {
            get 
            {
                if (index - 1 < 0)
                    return null;
                return tiles[index - 1];
            }
        }
        
        public TileCollection()
        {
            tiles = new List<Tile>();
        }

        /// <summary>
        /// Keeps the given list itself, so later changes by either side are shared.
        /// </summary>
        public TileCollection(List<Tile> tiles)
        {
            this.tiles = tiles;
        }

        public void AddTile(Tile tile)
        {
            if (!tiles.Contains(tile))
            {
                tiles.Add(tile);
            }
        }

        public bool RemoveTile(Tile tile)
        {
            return tiles.Remove(tile);
        }

        public int IndexOf(Tile tile)
        {
            return tiles.IndexOf(tile) + 1;
        }
    }
}
