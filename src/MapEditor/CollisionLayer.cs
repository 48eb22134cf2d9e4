/*
 * Holds a collision layer: a boolean grid of blocked cells plus a list of polygons, drawn as a
 * tinted grid with polygon outlines on top. Every change to polygons or cells goes through a
 * command from UndoRedoFactory. The command runs at once and is then recorded in
 * UndoRedoCollection, so the edit can be undone. Clone gives the copy its own cloned grid and
 * polygon collection. The reader and writer below store the layer as XML elements, read back under
 * the same names and in the same order they are written.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Utils;
using System.ComponentModel;
using MapEditor.Layers;
using Color = Microsoft.Xna.Framework.Color;
using Color2 = System.Drawing.Color;
using UndoRedoFactory = MapEditor.UndoRedoCommands.UndoRedoFactory;
using E_Utils = Editor.Core.Utils;
using ContentManagement;

namespace MapEditor
{
    public class CollisionLayer : GridLayer
    {
        #region Fields
        /// <summary>
        /// Wraps the list passed to the constructor; Polygons exposes its inner list and Draw
        /// enumerates it.
        /// </summary>
        private PolygonCollection polygons;
        /// <summary>
        /// Kept as an XNA color for drawing; GridColor converts it to and from System.Drawing so a
        /// property editor can show it.
        /// </summary>
        private Color gridColor;
        #endregion

        #region Properties
        [Browsable(false)]
        public List<Polygon> Polygons
        {
            get { return polygons.Polygons; }
        }

        [Browsable(false)]
        public INegativeGrid<bool> CollisionGrid { get; private set; }

        public Color2 GridColor
        {
            get
            {
                // Builds a new System.Drawing color from the stored channels on every read; alpha
                // comes first in FromArgb but last in the XNA constructor used by the setter.
                return Color2.FromArgb(gridColor.A, gridColor.R, gridColor.G, gridColor.B);
            }

            set
            {
                gridColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        public Color PolygonColor { get; set; }
        #endregion

        public CollisionLayer()
            : this(new List<Polygon>())
        {
        }

        public CollisionLayer(List<Polygon> polygons)
            :this(polygons, new NegativeGrid<bool>(4, 4))
        {
        }

        public CollisionLayer(List<Polygon> polygons, INegativeGrid<bool> collisionGrid)
        {
            this.polygons = new PolygonCollection(polygons);
            CollisionGrid = collisionGrid;

            // Set through the property so the System.Drawing value is converted into gridColor;
            // neither color is serialized, so loaded layers also start with these defaults.
            GridColor = Color2.Blue;
            PolygonColor = Color.Red;
        }

        #region ILayer
        public override ILayer Create()
        {
            return new CollisionLayer(new List<Polygon>());
        }

        public override object Clone()
        {
            CollisionLayer clone = (CollisionLayer)base.Clone();

            // Gives the copy cloned grid and polygon collection objects, so the two layers do not
            // hold the same instances.
            clone.CollisionGrid = (INegativeGrid<bool>)((ICloneable)CollisionGrid).Clone();
            clone.polygons = (PolygonCollection)polygons.Clone();

            return clone;
        }

        public override void Draw(IDrawingContext context)
        {
            // Cells are Globals.TileSize wide, and blocked cells are drawn at half opacity.
            context.DrawVisibleGrid(CollisionGrid, Globals.TileSize, gridColor, 0.5f);

            // Outlines are drawn after the grid, so they appear over the blocked cells.
            foreach (Polygon polygon in polygons)
            {
                context.DrawPolygonOutline(polygon, PolygonColor);
            }
        }
        #endregion

        #region Polygons 

        public void AddPolygon(Polygon polygon)
        {
            // The command is built, executed, and only then added to the undo history; if Excecute
            // throws, nothing is recorded.
            E_Utils.IUndoRedoCommand command = UndoRedoFactory.Instance.
                CreatePolygonAddCommand(polygons, polygon);
            command.Excecute();
            UndoRedoCollection.AddComand(command);
        }

        public void RemovePolygon(Polygon polygon)
        {
            E_Utils.IUndoRedoCommand command = UndoRedoFactory.Instance.
                CreatePolygonRemoveCommand(polygons, polygon);
            command.Excecute();
            UndoRedoCollection.AddComand(command);
        }

        public void RemovePolygons(List<Polygon> polygons)
        {
            E_Utils.IUndoRedoCommand command = UndoRedoFactory.Instance.
                CreatePolygonRemoveCommand(this.polygons, polygons);
            command.Excecute();
            UndoRedoCollection.AddComand(command);
        }
        #endregion

        #region Collision
        public override void RemoveSubGrid(Point topLeft, int width, int height)
        {
            E_Utils.IUndoRedoCommand command = UndoRedoFactory.Instance.
                CreateGridChangeCommandRemove(CollisionGrid, topLeft, width, height);
            command.Excecute();
            UndoRedoCollection.AddComand(command);
        }

        public void SetSubgrid(Point topLeft, int width, int height)
        {
            E_Utils.IUndoRedoCommand command = UndoRedoFactory.Instance
                .CreateGridChangeCommandPlace(CollisionGrid, (column, row) => true, topLeft, width, height);
            command.Excecute();
            UndoRedoCollection.AddComand(command);
        }
        #endregion
    }

    class ContentCollisionLayerReader : XmlContentTypeReader<CollisionLayer>
    {
        protected override CollisionLayer ReadContent(ContentReader reader)
        {
            // Fields are read in the order and under the element names that
            // ContentCollisionLayerWriter writes them; renaming a key on one side breaks loading.
            string name = reader.ReadObject<string>("Name");
            bool locked = reader.ReadObject<bool>("Locked");
            bool visible = reader.ReadObject<bool>("Visible");
            float opacity = reader.ReadObject<float>("Opacity");
            List<Polygon> polygons = reader.ReadList<Polygon>("Polygons", "Polygon");
            INegativeGrid<bool> collisionGrid = reader.ReadObject<NegativeGrid<bool>>("CollisionGrid");

            // Name, Locked, Visible and Opacity are set after construction, so the constructor's
            // default colors still apply.
            return new CollisionLayer(polygons, collisionGrid)
            {
                Name = name,
                Locked = locked,
                Visible = visible,
                Opacity = opacity
            };
        }
    }

    class ContentCollisionLayerWriter : XmlContentTypeWriter<CollisionLayer>
    {
        public ContentCollisionLayerWriter()
        {
            SharedFoulder = "CollisionLayers";
        }

        protected override void WriteContent(CollisionLayer value, ContentWriter writer)
        {
            writer.WriteObject<string>(value.Name, "Name");
            writer.WriteObject(value.Locked, "Locked");
            writer.WriteObject(value.Visible, "Visible");
            writer.WriteObject(value.Opacity, "Opacity");
            writer.WriteList(value.Polygons, "Polygons", "Polygon");
            // The cast requires the grid to be a NegativeGrid<bool>, the same concrete type the
            // reader reads back.
            writer.WriteObject((NegativeGrid<bool>)value.CollisionGrid, "CollisionGrid");
        }

        public override System.Type GetOutputType()
        {
            return typeof(CollisionLayer);
        }
    }
}
