/*
 * Lets the user draw a polygon on a collision layer with mouse clicks and adds it to that layer
 * once the outline is closed. Clicks are turned into world coordinates and added as vertices;
 * clicking near the first vertex again, after the polygon has more than one edge, hands it to the
 * layer and starts a new empty one.
 */
using MapEditor.Tiles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;
using Editor.Core.Input;
using Editor.Core;

namespace MapEditor.Tools.CustomTools
{
    class PolygonTool : Tool
    {
        /// <summary>
        /// Vector2.Zero marks that no polygon has been started yet.
        /// </summary>
        private Vector2 startVertex;
        private Polygon polygon;
        /// <summary>
        /// Compared against a distance between view coordinates, so it is a radius on screen rather
        /// than in world units.
        /// </summary>
        private float alowedDistance = 50;

        public PolygonTool()
            : base("Polygon")
        {
            polygon = new Polygon();
        }

        #region Public accessors
        [System.ComponentModel.Browsable(false)]
        public CollisionLayer Layer { get { return base.Layer as CollisionLayer; } }
        #endregion

        #region Public overrides
        public override bool Usable { get { return Layer != null; } }
        #endregion

        #region Protected overrides
        protected override bool SupportsLayer(ILayer layer)
        {
            return layer is CollisionLayer;
        }
        #endregion

        #region Input
        public override void MouseDown(MouseState ms, Camera2D camera)
        {
            if (Usable)
            {
                var worldPos = camera.ViewToWorldCoords(ms.Position);

                // The first click records the start and then falls through, so it is also added as
                // the first vertex.
                if (startVertex == Vector2.Zero)
                {
                    startVertex = worldPos;
                }
                else if (polygon.NumEdges > 1 && InsideStartVertex(worldPos, camera))
                {
                    // The closing click is not added as a vertex; the finished polygon is handed
                    // over and replaced with a new one so later clicks no longer edit it.
                    Layer.AddPolygon(polygon);

                    startVertex = Vector2.Zero;
                    polygon = new Polygon();
                    return;
                }

                polygon.AddVertex(worldPos);
            }
        }

        private bool InsideStartVertex(Vector2 worldPos, Camera2D camera)
        {
            var startViewPos = camera.WorldToViewCoords(startVertex);
            var currentPos = camera.WorldToViewCoords(worldPos);
            var dist = Vector2.Distance(startViewPos, currentPos);
            return dist < alowedDistance;
        }
        #endregion

        #region Drawing
        public override void Draw(IDrawingContext context, Camera2D camera)
        {
            // Draws the in-progress hull as a green line list on every call, even while the tool
            // is not usable.
            context.DrawLineList(polygon.Hull, Color.Green);
        }
        #endregion
    }
}
