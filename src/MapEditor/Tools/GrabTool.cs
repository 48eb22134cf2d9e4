/*
 * Pans the camera while the mouse button is held: each move shifts the camera by the pointer's
 * movement divided by zoom, in the opposite direction.
 */
using Editor.Core.Input;
using Microsoft.Xna.Framework;
using Utils;

namespace MapEditor.Tools
{
    internal class GrabTool : Tool
    {
        #region Fields
        private bool startedMoving;
        private Vector2 previousMousePosition;
        #endregion

        public GrabTool()
            : base("Move")
        {
        }

        public override bool Usable
        {
            get { return true; }
        }

        protected override bool SupportsLayer(ILayer layer)
        {
            // Panning does not touch layers, so any layer is accepted.
            return true;
        }

        #region Mouse Evetns
        public override void MouseDown(MouseState ms, Camera2D camera)
        {
            // Dividing by zoom turns screen pixels into world units; at zoom 2, a 20-pixel drag to
            // the right moves the camera 10 units left.
            previousMousePosition = ms.Position / camera.Zoom;
            startedMoving = true;
        }

        public override void MouseMove(MouseState ms, Camera2D camera)
        {
            if (startedMoving)
            {
                camera.Move(previousMousePosition - ms.Position / camera.Zoom);
                previousMousePosition = ms.Position / camera.Zoom;
            }
        }

        public override void MouseUp(MouseState ms, Camera2D camera)
        {
            startedMoving = false;
        }
        #endregion
    }
}
