/*
 * Lazily created single factory that turns editor actions into undo/redo commands. Grid commands
 * are built from a rectangle: cells are listed row by row and their values in the same order,
 * because GridChangeCommand pairs them by position. Polygon commands wrap one polygon or a list,
 * and a single added polygon that is not convex is first triangulated.
 */
using System;
using System.Collections.Generic;
using Editor.Core.Utils;
using Microsoft.Xna.Framework;
using Utils;

namespace MapEditor.UndoRedoCommands
{
    class UndoRedoFactory
    {
        private static UndoRedoFactory instance;

        public static UndoRedoFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UndoRedoFactory();
                }

                return instance;
            }
        }

        private UndoRedoFactory()
        {

        }

        /// <summary>
        /// The callback receives offsets within the rectangle, not grid coordinates: with topLeft
        /// (5, -2), width 2 and height 2, cell (6, -1) gets value(1, 1).
        /// </summary>
        public IUndoRedoCommand CreateGridChangeCommandPlace<T>(INegativeGrid<T> grid, Func<int, int, T> value, Point topLeft, int width, int height)
            where T : IEquatable<T>
        {
            List<Point> indexes = GenerateIndexes(topLeft, width, height);

            List<T> values = new List<T>();

            for (int yIndex = 0; yIndex < height; yIndex++)
            {
                for (int xIndex = 0; xIndex < width; xIndex++)
                {
                    values.Add(value(xIndex, yIndex));
                }
            }

            return new GridChangeCommand<T>(grid, indexes, values);
        }

        /// <summary>
        /// Fills the rectangle with default(T), which GridChangeCommand removes from the grid
        /// instead of storing.
        /// </summary>
        public IUndoRedoCommand CreateGridChangeCommandRemove<T>(INegativeGrid<T> grid, Point topLeft, int width, int height)
            where T : IEquatable<T>
        {
            List<Point> indexes = GenerateIndexes(topLeft, width, height);

            List<T> values = new List<T>();

            for (int yIndex = 0; yIndex < height; yIndex++)
            {
                for (int xIndex = 0; xIndex < width; xIndex++)
                {
                    values.Add(default(T));
                }
            }

            return new GridChangeCommand<T>(grid, indexes, values);
        }

        /// <summary>
        /// Row-major, top row first: topLeft (5, -2), width 2, height 2 gives (5, -2), (6, -2), (5,
        /// -1), (6, -1). Zero width or height gives an empty list and a command that changes
        /// nothing.
        /// </summary>
        private List<Point> GenerateIndexes(Point topLeft, int width, int height)
        {
            List<Point> indexes = new List<Point>();
            for (int yIndex = 0; yIndex < height; yIndex++)
            {
                for (int xIndex = 0; xIndex < width; xIndex++)
                {
                    indexes.Add(new Point(topLeft.X + xIndex, topLeft.Y + yIndex));
                }
            }
            
            return indexes;
        }

        /// <summary>
        /// A convex polygon is added whole; otherwise the triangles from Triangulate are added in
        /// its place.
        /// </summary>
        public IUndoRedoCommand CreatePolygonAddCommand(PolygonCollection polygonCollection, Polygon change)
        {
            List<Polygon> newPolygons;

            if (!change.IsConvex)
            {
                newPolygons = change.Triangulate();
            }
            else
            {
                newPolygons = new List<Polygon>() { change };
            }

            return new PolygonAddCommand(polygonCollection, newPolygons);
        }

        public IUndoRedoCommand CreatePolygonAddCommand(PolygonCollection polygonCollection, List<Polygon> polygonsToAdd)
        {
            return new PolygonAddCommand(polygonCollection, polygonsToAdd);
        }

        public IUndoRedoCommand CreatePolygonRemoveCommand(PolygonCollection polygonCollection, Polygon polygon)
        {
            return new PolygonRemoveCommand(polygonCollection, new List<Polygon>() { polygon });
        }

        /// <summary>
        /// The list is passed on without copying, as in the list overload for adding.
        /// </summary>
        public IUndoRedoCommand CreatePolygonRemoveCommand(PolygonCollection polygonCollection, List<Polygon> polygonsToRemove)
        {
            return new PolygonRemoveCommand(polygonCollection, polygonsToRemove);
        }


    }
}
