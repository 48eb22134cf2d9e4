/*
 * Per-cell map value: a tile index plus an alpha byte. Empty equals default(TileData), so setting
 * a cell to Empty makes the grid change commands remove it. ToString prints e.g. (5$255).
 */
using System;

namespace MapEditor
{
    public struct TileData : IEquatable<TileData>
    {
        static TileData empty = new TileData(0, 0);
        public static TileData Empty
        {
            get { return empty; }
        }
        
        
        public ushort Index;
        public byte Alpha;

        public TileData(ushort index, byte alpha)
            : this()
        {
            this.Index = index;
            this.Alpha = alpha;
        }

        public bool Equals(TileData other)
        {
            return Index == other.Index && Alpha == other.Alpha;
        }

        public override string ToString()
        {
            return "(" + Index + "$" + Alpha + ")";
        }
    }
}
