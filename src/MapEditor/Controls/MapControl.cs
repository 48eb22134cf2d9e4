/*
 * Renders the map editor's view in an XNA control. After the core calls Initialize, each Draw
 * clears to black and draws map layers, the coordinate grid, collision layers, entity layers and
 * the active tool through one DrawingContext. Each part except the tool is switched by its own
 * visibility flag. The map and tool are fetched from the core's shared data on every use, and the
 * control publishes its GraphicsDevice and Camera2D there. Mouse wheel input scrolls or zooms the
 * camera.
 */
using Editor.Core;
using Editor.Core.Controls;
using MapEditor.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Windows.Forms;
using Utils;

namespace MapEditor.Controls
{
    public class MapControl : SelfDrawingXnaControl, ICoreComponent
    {
        /// <summary>
        /// Zoom limits passed to the camera in Initialize.
        /// </summary>
        private const float DEF_MIN_ZOOM = 0.1f;
        private const float DEF_MAX_ZOOM = 10;

        #region Fields
        private Camera2D camera;
        private DrawingContext drawingContext;
        #endregion

        #region Properties
        private Map Map
        {
            // Read from Core on each access, so a map replaced in the core is drawn on the next
            // frame without notifying this control.
            get { return Core.GetSharedData<Map>(); }
        }

        private Tool ActiveTool
        {
            get { return Core.GetSharedData<Tool>(); }
        }

        public Core Core { get; set; }

        public bool IsMapVisible { get; set; }
        public bool IsGridVisible { get; set; }
        public bool IsCollisionVisible { get; set; }
        public bool IsNodesVisible { get; set; }

        private bool IsInitialized { get; set; }
        #endregion

        public MapControl()
        {
            IsMapVisible = true;
            IsGridVisible = true;
            IsCollisionVisible = true;
            IsNodesVisible = true;

            IsInitialized = false;
        }

        #region SelfDrawingXnaControl

        protected override void Draw()
        {
            GraphicsDevice.Clear(Color.Black);

            // Before Initialize the drawing context and camera do not exist, so only the clear
            // runs.
            if (IsInitialized)
            {
                // Open and Close bracket all drawing; later calls draw over earlier ones, which
                // keeps the tool on top.
                drawingContext.Open(camera);
                if (IsMapVisible)
                    DrawMap();
                if (IsGridVisible)
                    DrawGrid();
                if (IsCollisionVisible)
                    DrawCollision();
                if (IsNodesVisible)
                    DrawNodes();
                DrawTool();
                drawingContext.Close();
            }
        }

        private void DrawTool()
        {
            if (ActiveTool != null)
                ActiveTool.Draw(drawingContext, camera);
        }

        private void DrawMap()
        {
            DrawLayerCollection(EditorMode.Design.ToString());
        }

        private void DrawCollision()
        {
            DrawLayerCollection(EditorMode.Collision.ToString());
        }

        private void DrawNodes()
        {
            DrawLayerCollection(EditorMode.Entity.ToString());
        }

        private void DrawGrid()
        {
            // Grid lines are 64 units apart, with a translucent gray subgrid, a blue x axis and a
            // red y axis.
            Color subGridColor = new Color(169, 169, 169, 150);
            Color xAxisColor = new Color(0, 0, 255, 255);
            Color yAxisColor = new Color(255, 0, 0, 255);
            drawingContext.DrawCoordinateSystem(64, subGridColor, xAxisColor, yAxisColor);
        }

        private void DrawLayerCollection(string name)
        {
            // Nothing is drawn while no map is shared; a missing collection or a hidden layer is
            // skipped as well.
            if (Map == null) return;

            // Layer collections are looked up by EditorMode names, for example "Design" for the
            // map tiles.
            LayerCollection layerCollection = Map.GetLayerCollectionByName(name);

            if (layerCollection != null)
            {
                foreach (ILayer layer in layerCollection)
                {
                    if (layer.Visible) layer.Draw(drawingContext);
                }
            }
        }
        #endregion

        #region IComponent

        public void GetSharedData()
        {
        }
        #endregion

        #region ICoreComponent
        /// <summary>
        /// Order matters here. The context and camera must exist before they are published and
        /// before event handlers can use the camera. IsInitialized is set last, so Draw starts only
        /// once all of these are ready.
        /// </summary>
        void ICoreComponent.Initialize()
        {
            drawingContext = new DrawingContext(GraphicsDevice);
            camera = new Camera2D(GraphicsDevice.Viewport, new Vector2(), 0, 1, DEF_MIN_ZOOM, DEF_MAX_ZOOM);
            AddSharedData();
            SetupEvents();

            IsInitialized = true;
        }
        #endregion

        private void SetupEvents()
        {
            Resize += MapControl_Resize;
            MouseWheel += MapControl_MouseWheel;
            MouseEnter += MapControl_MouseEnter;
        }

        private void AddSharedData()
        {
            Core.SetSharedData<GraphicsDevice>(GraphicsDevice);
            Core.SetSharedData<Camera2D>(camera);
        }

        #region Events

        private void MapControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Shift scrolls sideways, Control zooms and a plain wheel scrolls vertically. Exact
            // equality means Shift+Control falls through to vertical scrolling. A typical notch of
            // 120 changes zoom by 1.2.
            if (ModifierKeys == Keys.Shift)
                camera.Move(e.Delta, 0);
            else if (ModifierKeys == Keys.Control)
                camera.Zoom += e.Delta / 100.0f;
            else
                camera.Move(0, -e.Delta);

            // Requests a redraw so the camera change shows at once.
            Invalidate();
        }

        private void MapControl_Resize(object sender, EventArgs e)
        {
            Viewport newViewport = new Viewport(0, 0, Width, Height);
            // Keeps the camera's screen size in step with the control's size.
            camera.ScreenDimensions = newViewport;
        }

        private void MapControl_MouseEnter(object sender, EventArgs e)
        {
            // Taking focus on mouse enter lets the control get wheel events, which Windows Forms
            // sends to the focused control.
            Focus();
        }
        #endregion
    }
}
