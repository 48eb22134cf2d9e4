/*
 * Connects the editor core's messages to map loading, saving, exporting and tile sheet import.
 * Initialize must run before GetSharedData, because GetSharedData writes the graphics device into
 * the content manager that Initialize creates. The content manager's root directory is also the
 * project's save location: opening a map sets it to the map file's folder, a new map clears it,
 * and saving asks for one while it is empty. Loaded textures become tile sheets in the shared
 * TileSheetCollection, and the map lives in shared data that the handlers read and replace.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ContentManagement;
using Editor.Core;
using MapEditor.Non_Window_Components;
using MapEditor.Tiles;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;

namespace MapEditor
{
    class ContentManagerComponent : CoreComponent
    {
        /// <summary>
        /// Tile size given to every TileSheet built in LoadTileSet, for imported and project
        /// textures alike.
        /// </summary>
        const int DEF_TILERESOLUTION = 32;

        private ContentManager contentManager;

        /// <summary>
        /// The save location is not stored separately; it is the content manager's RootDirectory.
        /// </summary>
        private string RootProjectPath
        {
            get { return contentManager.RootDirectory; }
            set { contentManager.RootDirectory = value; }
        }

        /// <summary>
        /// Null and empty both count as no location, which is the state Core_New leaves.
        /// </summary>
        private bool HaveSaveLocation
        {
            get { return !String.IsNullOrEmpty(RootProjectPath); }
        }

        /// <summary>
        /// Registers this assembly's types with the content manager's type factory before any
        /// message can trigger a load or save.
        /// </summary>
        public override void Initialize()
        {
            contentManager = new ContentManager();
            contentManager.TypeFactory.AddAssembly(GetType().Assembly);

            SubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            Core.SubscribeToMessage(Resources.New, Core_New);
            Core.SubscribeToMessage(Resources.Open, Core_Open);
            Core.SubscribeToMessage(Resources.Save, Core_Save);
            Core.SubscribeToMessage(Resources.ModeChanged, Core_ModeChanged);
            Core.SubscribeToMessage(Resources.Import, Core_Import);
            Core.SubscribeToMessage(Resources.Export, Core_Export);
        }

        /// <summary>
        /// The data-change action keeps the content manager on the current device whenever the
        /// shared GraphicsDevice is replaced.
        /// </summary>
        public override void GetSharedData()
        {
            contentManager.GraphicDevice = Core.GetSharedData<GraphicsDevice>();

            Core.AddDataChangeAction<GraphicsDevice>(graphicsProvider_DataChanged);
        }

        void graphicsProvider_DataChanged(GraphicsDevice oldDevice, GraphicsDevice newDevice)
        {
            contentManager.GraphicDevice = newDevice;
        }

        private void Core_New(CoreMessage message)
        {
            string data = (string)message.Data;
            if (data == "Map")
            {
                Map map = Core.GetSharedData<Map>();
                map.ClearData();
                // A new map has no save location yet, so its first save asks for one.
                RootProjectPath = String.Empty;
            }
        }

        /// <summary>
        /// Root path and tile sheets change only if the map loaded, so a failed load keeps the
        /// previous project path. The root must be set before LoadTileSets, which searches it.
        /// </summary>
        private void Core_Open(CoreMessage message)
        {
            OpenFileDialog fileSelector = new OpenFileDialog();

            if (fileSelector.ShowDialog() == DialogResult.OK)
            {
                if (TryLoadMap(fileSelector.FileName))
                {
                    RootProjectPath = Path.GetDirectoryName(fileSelector.FileName);

                    LoadTileSets();
                }
                
            }
            fileSelector.Dispose();
        }

        private void Core_Save(CoreMessage message)
        {
            // If the user still picks nothing, the save is abandoned.
            if (! HaveSaveLocation)
            {
                SetupSaveLocation();
                if (!HaveSaveLocation)
                {
                    return;
                }
            }

            SaveMap();
        }

        /// <summary>
        /// Creates the chosen folder if needed; a cancelled or empty choice leaves the root
        /// unchanged.
        /// </summary>
        private void SetupSaveLocation()
        {
            string selectedPath = FileManager.ChooseSaveLocation();

            if (! String.IsNullOrEmpty(selectedPath))
            {
                Directory.CreateDirectory(selectedPath);
                RootProjectPath = selectedPath;
            }
        }

        /// <summary>
        /// Only png imports of type "TileSheet" are handled; sheets that failed to load, have no
        /// tiles, or are already in the shared collection are skipped.
        /// </summary>
        private void Core_Import(CoreMessage message)
        {
            string importType = (string)message.Data;
            string[] paths;

            if (importType == "TileSheet" && FileManager.TrySelectFiles
                ("ImageFiles (*.png)|*.png" , out paths))
            {
                TileSheetCollection tileSheets = Core.GetSharedData<TileSheetCollection>();

                foreach (string selectedFile in paths)
                {
                    TileSheet tileSet = LoadTileSet(selectedFile);
                    if (tileSet != null)
                    {
                        if (tileSet.TileCount > 0)
                        {
                            if (!tileSheets.Contains(tileSet))
                            {
                                tileSheets.AddSheet(tileSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The local contentManager hides the field here: export uses a separate MapContentManager
        /// and leaves the save location unchanged.
        /// </summary>
        private void Core_Export(CoreMessage message)
        {
            string savePath;
            if (FileManager.TryChooseSaveLocation(out savePath))
            {
                MapContentManager contentManager = new MapContentManager();
                Map map = Core.GetSharedData<Map>();
                TileSheetCollection sheets = Core.GetSharedData<TileSheetCollection>();

                contentManager.save(savePath, map, sheets.TileSheets.ToArray());
            }
        }

        private void Core_ModeChanged(CoreMessage message)
        {
            Map map = Core.GetSharedData<Map>();
            EditorMode mode = (EditorMode)message.Data;

            map.SetActiveLayerCollection(mode.ToString());
        }

        /// <summary>
        /// Any exception is shown in a message box and reported as false, leaving the shared Map as
        /// it was.
        /// </summary>
        private bool TryLoadMap(string filePath)
        {
            try
            {
                Map map = contentManager.Load<Map>(filePath);
                Core.SetSharedData<Map>(map);
                return true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Looks only for an immediate subfolder named exactly "Textures". FirstOrDefault yields
        /// null when none exists and Directory.Exists(null) is false, so such a project loads no
        /// sheets.
        /// </summary>
        private void LoadTileSets()
        {
            string[] directories = Directory.GetDirectories(RootProjectPath);
            string texturesFolder = directories.FirstOrDefault(x => Path.GetFileName(x) == "Textures");

            if (Directory.Exists(texturesFolder))
            {
                TileSheetCollection tileSheets = Core.GetSharedData<TileSheetCollection>();

                foreach (string path in Directory.GetFiles(texturesFolder))
                {
                    TileSheet tileSheet = LoadTileSet(path);
                    if (tileSheet != null)
                    {
                        if (tileSheet.TileCount > 0)
                        {
                            if (!tileSheets.Contains(tileSheet))
                            {
                                tileSheets.AddSheet(tileSheet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the error and returns null instead of throwing.
        /// </summary>
        private TileSheet LoadTileSet(string path)
        {
            try
            {
                Texture2D tileSet = contentManager.Load<Texture2D>(path);
                TileSheet tiles = new TileSheet(tileSet, DEF_TILERESOLUTION);
                return tiles;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return null;
            }
        }

        /// <summary>
        /// Callers must ensure a root path exists first, as Core_Save does.
        /// </summary>
        private void SaveMap()
        {
            Map map = Core.GetSharedData<Map>();
            contentManager.Save<Map>(map, "Map");
        }
    }
}
