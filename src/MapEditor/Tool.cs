/*
 * Base for editor tools that act on one layer of the shared Map. Initialize must run before the
 * tool can see any layer: it subscribes to the current map's active-layer changes, registers for
 * map replacement, then calls ChooseData for subclasses. Layer follows the map's active layer only
 * when SupportsLayer accepts it, and is null otherwise.
 */
using System;
using Editor.Core.Input;
using Editor.Core;
using Utils;
using System.ComponentModel;

namespace MapEditor
{
    public abstract class Tool
    {
        #region Public Properties
        [Browsable(false)]
        public abstract bool Usable { get; }

        /// <summary>
        /// Null until the map's active layer changes to a supported layer; Map_Changed resets it to
        /// null.
        /// </summary>
        [Browsable(false)]
        public ILayer Layer { get; private set; }

        [Browsable(false)]
        public string Name { get; private set; }
        #endregion

        #region Abstract Methods
        protected abstract bool SupportsLayer(ILayer layer);
        #endregion

        #region Constructor
        public Tool(string name) { Name = name; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Each call adds the handlers again, so calling it twice makes every event reach this tool
        /// twice.
        /// </summary>
        public void Initialize(Core core)
        {
            if (core == null) { throw new NullReferenceException("Core cannot be null!"); }
            SetupMapHooks(core);
            ChooseData(core);
        }

        /// <summary>
        /// Empty by default; subclasses override it to read what they need from core once the hooks
        /// are attached.
        /// </summary>
        protected virtual void ChooseData(Core core) { }
        #endregion

        #region Virtual Input Methods
        public virtual void MouseUp(MouseState ms, Camera2D camera) { }
        public virtual void MouseDown(MouseState ms, Camera2D camera) { }
        public virtual void MouseMove(MouseState ms, Camera2D camera) { }

        public virtual void Draw(IDrawingContext context, Camera2D camera) { }
        #endregion

        #region Private Methods        
        /// <summary>
        /// Moves the active-layer subscription when the shared map is replaced and drops the old
        /// map's layer, so the tool never listens to or edits a map that is gone.
        /// </summary>
        private void Map_Changed(Map oldMap, Map newMap)
        {
            if (oldMap != null) { oldMap.ActiveLayerChanged -= Map_ActiveLayerChanged; }
            if (newMap != null) { newMap.ActiveLayerChanged += Map_ActiveLayerChanged; }
            Layer = null;
        }

        /// <summary>
        /// SupportsLayer also receives null when the active layer is cleared, so overrides must
        /// handle it; a false result sets Layer to null.
        /// </summary>
        private void Map_ActiveLayerChanged(ILayer oldActiveLayer, ILayer newActiveLayer)
        {
            if (SupportsLayer(newActiveLayer))
            {
                Layer = newActiveLayer;
                return;
            }
            Layer = null;
        }

        /// <summary>
        /// Only the map present now gets the active-layer hook, and its current active layer is not
        /// read, so Layer stays null until the next change.
        /// </summary>
        private void SetupMapHooks(Core core)
        {
            var map = core.GetSharedData<Map>();

            if (map != null) { map.ActiveLayerChanged += Map_ActiveLayerChanged; }
            core.AddDataChangeAction<Map>(Map_Changed);
        }
        #endregion
    }
}
