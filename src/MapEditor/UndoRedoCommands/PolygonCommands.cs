/*
 * Undoable adding and removing of polygons in a PolygonCollection. Both commands share the stored
 * list and merging factor from PolygonCommand and differ only in direction: the add command's
 * Excecute adds what the remove command's removes, and undo does the reverse. Merging appends the
 * later command's polygons not already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Editor.Core.Utils;
using Microsoft.Xna.Framework;
using Utils;

namespace MapEditor.UndoRedoCommands
{
    abstract class PolygonCommand : UndoRedoCommand
    {
        private const int DEF_MAX_NUM_POLYGONS = 50;

        /// <summary>
        /// Polygon count treated as a full command for the merging factor; 10 polygons out of 50
        /// gives 0.2.
        /// </summary>
        public static int MaxNumPolygons = DEF_MAX_NUM_POLYGONS;

        protected PolygonCollection polygonCollection;
        /// <summary>
        /// The caller's list is stored as is and Merge appends to it, so the caller's list grows
        /// too.
        /// </summary>
        protected List<Polygon> polygons;

        public PolygonCommand(PolygonCollection polygonCollection, List<Polygon> newPolygons)
        {
            this.polygonCollection = polygonCollection;
            this.polygons = newPolygons;
        }

        protected override float GenerateMergingFactor()
        {
            return (float) polygons.Count / (float) MaxNumPolygons;
        }
    }

    class PolygonRemoveCommand : PolygonCommand
    {
        public PolygonRemoveCommand(PolygonCollection polygonCollection, List<Polygon> newPolygons)
            : base (polygonCollection, newPolygons)
        {

        }

        public override void Excecute()
        {
            foreach (Polygon polygon in polygons)
            {
                polygonCollection.Remove(polygon);
            }
        }

        public override void UnExcecute()
        {
            foreach (Polygon polygon in polygons)
            {
                polygonCollection.Add(polygon);
            }
        }

        /// <summary>
        /// Expects nextCommand to be a PolygonRemoveCommand; polygons already listed are not added
        /// twice, so undo adds each back once.
        /// </summary>
        public override IUndoRedoCommand Merge(IUndoRedoCommand nextCommand)
        {
            PolygonRemoveCommand nextPolygonCommand = nextCommand as PolygonRemoveCommand;

            foreach (Polygon polygon in nextPolygonCommand.polygons)
            {
                if (!polygons.Contains(polygon))
                {
                    polygons.Add(polygon);
                }
            }

            return this;
        }
    }

    class PolygonAddCommand : PolygonCommand
    {
        public PolygonAddCommand(PolygonCollection polygonCollection, List<Polygon> newPolygons)
            : base(polygonCollection, newPolygons)
        {

        }

        public override void Excecute()
        {
            foreach (Polygon polygon in polygons)
            {
                polygonCollection.Add(polygon);
            }
        }

        public override void UnExcecute()
        {
            foreach (Polygon polygon in polygons)
            {
                polygonCollection.Remove(polygon);
            }
        }

        /// <summary>
        /// Expects nextCommand to be a PolygonAddCommand; duplicates are skipped so undo removes
        /// each polygon once.
        /// </summary>
        public override IUndoRedoCommand Merge(IUndoRedoCommand nextCommand)
        {
            PolygonAddCommand nextPolygonCommand = nextCommand as PolygonAddCommand;

            foreach (Polygon polygon in nextPolygonCommand.polygons)
            {
                if (!polygons.Contains(polygon))
                {
                    polygons.Add(polygon);
                }
            }

            return this;
        }
    }
}
