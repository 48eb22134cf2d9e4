using System;

namespace MapEditor
{
    using OpenTKDrawing;
    using Microsoft.Xna.Framework;
    using Editor.Core.Extentions;

    /// <summary>
    /// Helpers for mapping world coordinates to grid cell indices.
    /// </summary>
    class GridMath
    {
        public static Point GetGridIndex(Vector2 worldPosition, int gridBlockSize)
        {
            worldPosition /= gridBlockSize;

            return worldPosition.ToRoundedPoint();
        }

        public static int GetRangeIndex(int pos, int rangeInterval)
        {
            // Integer division truncates toward zero, so a negative position between two multiples
            // is moved one cell further left: pos -5, interval 32 gives 0, then -1; -32 stays -1.
            int index = pos / rangeInterval;

            if (pos < 0 && pos % rangeInterval != 0)
                index--;

            return index;
        }

        public static int GetRoundedRangeIndex( int pos, int rangeInterval)
        {
            // Decimal division keeps the fraction. Halves always round up: 16/32 = 0.5 gives 1 and
            // 48/32 = 1.5 gives 2.
            int index = (int)Math.Floor((decimal)pos / (decimal)rangeInterval + 0.5m);

            return index;
        }


        public static Point TopLeftOfSubGrid(Point worldPos, int gridWidth, int gridHeight, int gridBlockSize)
        {
            Point leftTopGridIndex;

            // Shifts back by half the sub-grid in world units. gridWidth / 2 is integer division,
            // so a width of 5 shifts by 2 blocks. Even widths round to the nearest cell, odd
            // widths use the cell containing the shifted position.
            if (gridWidth.IsEven())
                leftTopGridIndex.X = GetRoundedRangeIndex(worldPos.X - gridWidth / 2 * gridBlockSize, gridBlockSize);
            else
                leftTopGridIndex.X = GetRangeIndex(worldPos.X - gridWidth / 2 * gridBlockSize, gridBlockSize);

            if (gridHeight.IsEven())
                leftTopGridIndex.Y = GetRoundedRangeIndex(worldPos.Y - gridHeight / 2 * gridBlockSize, gridBlockSize);
            else
                leftTopGridIndex.Y = GetRangeIndex(worldPos.Y - gridHeight / 2 * gridBlockSize, gridBlockSize);

            return leftTopGridIndex;
        }
    }
}
