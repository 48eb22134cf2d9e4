/*
 * Declares the drawing calls a layer can make: shading a grid of boolean cells or tile data at an
 * opacity, drawing the coordinate system, line lists and polygon outlines.
 */
namespace MapEditor
{
    using System.Collections.Generic;
    using OpenTKDrawing;
    using MapEditor.Tiles;
    using Editor.Core.Utils;
    using Microsoft.Xna.Framework;
    using Utils;

    using Device = Microsoft.Xna.Framework.Vector2;
    using RawPosition = Microsoft.Xna.Framework.Vector2;

    public interface IDrawingContext
    {
        void DrawVisibleGrid(INegativeGrid<bool> endlessGrid, int blockSize, Color color, float opacity);
        void DrawVisibleGrid(INegativeGrid<TileData> endlessGrid, TileCollection tileCollection, int TileSize, float opacity);
        /// <summary>
        /// Takes one color for the grid lines and a separate color for each axis.
        /// </summary>
        void DrawCoordinateSystem(int blockSize, Color gridColor, Color x_AxisColor, Color y_AxisColor);
        void DrawLineList(List<RawPosition> list, Color color);
        void DrawPolygonOutline(Polygon polygon, Color color);
    }
}
