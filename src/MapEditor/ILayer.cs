/*
 * Describes a map layer: opacity, visibility, lock state and name, an undo/redo collection, and a
 * Draw method that renders through an IDrawingContext; layers can also be cloned and created.
 */
using System;
using Editor.Core.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapEditor
{
    using OpenTKDrawing;
    using RawPosition = Microsoft.Xna.Framework.Vector2;
    using DevicePosition = Microsoft.Xna.Framework.Vector2;

    public interface ILayer : ICloneable, ICreatable<ILayer>
    {
        float Opacity { get; set; }
        bool Visible { get; set; }
        bool Locked { get; set; }
        String Name { get; set; }
        UndoRedoCollection UndoRedoCollection { get;  }

        void Draw(IDrawingContext context);
    }
}
