/*
 * Undoable edit of several grid cells. The constructor keeps only cells whose value actually
 * changes, storing old and new values at the same list positions. Excecute writes the new values
 * and UnExcecute the old ones, where writing default(T) removes the cell instead. Merge folds a
 * later command into this one so a single undo reverts both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Editor.Core.Utils;
using Microsoft.Xna.Framework;

namespace MapEditor.UndoRedoCommands
{
    class GridChangeCommand<T> : UndoRedoCommand
        where T : IEquatable<T>
    {
        /// <summary>
        /// Static, so changing MaxGridChange affects every command of the same T.
        /// </summary>
        const int DEF_MAX_GRID_CHANGE = 500;
        public static int MaxGridChange = DEF_MAX_GRID_CHANGE;

        private List<Point> affectedIndexes;
        private List<T> oldValues;
        private List<T> newValues;
        private Utils.INegativeGrid<T> grid;

        public GridChangeCommand(Utils.INegativeGrid<T> grid, List<Point> indices, List<T> newValues)
        {
            this.grid = grid;

            affectedIndexes = new List<Point>();
            this.newValues = new List<T>();
            oldValues = new List<T>();
            
            // Pairs each index with the value at the same position, so newValues needs at least as
            // many entries as indices.
            for (int i = 0; i < indices.Count; i++)
            {
                T newValue = newValues[i];
                T oldValue = grid[indices[i]];

                if (! newValue.Equals(oldValue))
                {
                    affectedIndexes.Add(indices[i]);
                    this.newValues.Add(newValue);
                    oldValues.Add(oldValue);
                }
            }
        }

        public override void Excecute()
        {
            for (int i = 0; i < affectedIndexes.Count; i++)
            {
                // A default value means an empty cell, so it is removed rather than stored; for
                // TileData this is Empty.
                if (default(T).Equals(newValues[i]))
                {
                    grid.RemoveAt(affectedIndexes[i]);
                }
                else
                {
                    grid[affectedIndexes[i]] = newValues[i];
                }
            }
        }

        public override void UnExcecute()
        {
            for (int i = 0; i < affectedIndexes.Count; i++)
            {
                // Restoring a cell that was empty before removes it again.
                if (default(T).Equals(oldValues[i]))
                {
                    grid.RemoveAt(affectedIndexes[i]);
                }
                else
                {
                    grid[affectedIndexes[i]] = oldValues[i];
                }
            }
        }

        /// <summary>
        /// 250 changed cells with MaxGridChange 500 gives 0.5.
        /// </summary>
        protected override float GenerateMergingFactor()
        {
            return (float)affectedIndexes.Count / (float)MaxGridChange;
        }

        /// <summary>
        /// Expects nextCommand to be a GridChangeCommand&lt;T&gt;. A shared cell keeps this
        /// command's old value and takes the later new one, so cell 0→3 here and 3→7 next becomes
        /// 0→7; other cells are appended.
        /// </summary>
        public override IUndoRedoCommand Merge(IUndoRedoCommand nextCommand)
        {
            GridChangeCommand<T> next = nextCommand as GridChangeCommand<T>;

            for (int i = 0; i < next.affectedIndexes.Count; i++)
            {
                Point index = next.affectedIndexes[i];
                if (this.affectedIndexes.Contains(index))
                {
                    int myIndex = affectedIndexes.IndexOf(index);
                    this.newValues[myIndex] = next.newValues[i];
                }
                else
                {
                    this.affectedIndexes.Add(index);
                    this.newValues.Add(next.newValues[i]);
                    this.oldValues.Add(next.oldValues[i]);
                }
            }

            return this;
        }
    }
}
