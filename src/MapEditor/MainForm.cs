/*
 * A Windows Forms map editor window that creates the editing managers, routes menu, mouse and
 * keyboard input to them, and repaints the map after each change. The constructor loads embedded
 * bitmaps and then initializes the managers in dependency order: the tile set before the tile map,
 * the model set before the model manager, and spawn points and path nodes after the tile map they
 * receive. The selected tab decides what a map click does: tab 0 edits tiles with a right-drag
 * selection rectangle, and tab 1 places or selects objects chosen in the tree view. The mouse-drag
 * and Ctrl-key state is kept in form fields shared across handlers. Model holds one placed model's
 * name, position and indexes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace MapEditor
{
	public class MainForm : System.Windows.Forms.Form
	{
		public System.Drawing.Image defTileBmp;
		public System.Drawing.Image defObjBmp;
		public System.Drawing.Image pathNodeBmp;

		private System.Windows.Forms.TabPage tileTabPage;
		public System.Windows.Forms.PictureBox mapPicBox;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.TabControl editorTab;

		public TileSetManager tileSetManager = new TileSetManager();
		public TileMapManager tileMapManager = new TileMapManager();
		
		public ModelSetManager modelSetManager = new ModelSetManager();
		public ModelManager modelManager = new ModelManager();

		public SpawnPointManager redSpawnPointManager = new SpawnPointManager();
		public SpawnPointManager blueSpawnPointManager = new SpawnPointManager();

		public PathNodeManager pathNodeManager = new PathNodeManager();

		private System.Windows.Forms.MenuItem newMenu;
		private System.Windows.Forms.MenuItem openMenu;
		private System.Windows.Forms.MenuItem openTileListMenu;
		private System.Windows.Forms.MenuItem openMapMenu;
		private System.Windows.Forms.ImageList tileImageList;
		private System.Windows.Forms.MenuItem newTileSetMenu;
		private System.Windows.Forms.PictureBox tilePicBox;
		private System.Windows.Forms.MenuItem newMapMenu;
		private System.Windows.Forms.MenuItem addMenu;
		private System.Windows.Forms.MenuItem addTileMenu;
		private System.Windows.Forms.MenuItem saveMenu;
		private System.Windows.Forms.MenuItem saveTileSetMenu;
		private System.Windows.Forms.MenuItem saveMapMenu;
		private System.Windows.Forms.OpenFileDialog openFileDlg1;
		private System.Windows.Forms.MenuItem clearMenu;
		private System.Windows.Forms.MenuItem clearTileSetMenu;
		private System.Windows.Forms.SaveFileDialog saveFileDlg1;
		private System.Windows.Forms.Label mapInfoLbl;
		public System.Windows.Forms.VScrollBar mapVScrollBar;
		public System.Windows.Forms.HScrollBar mapHScrollBar;
		private System.Windows.Forms.TabPage objectTabPage;
		private System.Windows.Forms.TreeView objectTreeView;
		private System.Windows.Forms.MenuItem addModelMenu;
		private System.Windows.Forms.MenuItem openModelListMenu;
		private System.Windows.Forms.MenuItem saveModelListMenu;
		private System.Windows.Forms.MenuItem clearModelSetMenu;
		private System.Windows.Forms.ImageList modelImageList;
		private System.ComponentModel.IContainer components;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Bitmap(Type, string) reads a resource embedded in the assembly under MainForm's
			// namespace and throws if it is absent. These must load before the managers below,
			// which are handed defObjBmp and pathNodeBmp.
			defTileBmp = new Bitmap(typeof(MainForm), "DefaultBmp.bmp");
			defObjBmp = new Bitmap(typeof(MainForm), "DefObject.bmp");
			pathNodeBmp = new Bitmap(typeof(MainForm), "PathNode.bmp");

			// Order matters: the tile map is initialized with the tile set, and the model manager
			// with both the model set and the tile map.
			tileSetManager.Initialize(tileImageList);
			tileMapManager.Initialize(tileSetManager);

			modelSetManager.Initialize(modelImageList, objectTreeView.Nodes, defObjBmp);
			modelManager.Initialize(modelSetManager, tileMapManager);

			// --------------------------Spawn Points---------------------

			redSpawnPointManager.Initialize(ref tileMapManager, ref defObjBmp, "redSpawnPoint");
			// Red and blue points use separate manager instances sharing the tile map and bitmap.
			// Every select, clear, delete and display step below must therefore call both.
			blueSpawnPointManager.Initialize(ref tileMapManager, ref defObjBmp, "blueSpawnPoint");

			// --------------------------Path Nodes-----------------------

			pathNodeManager.Initialize(ref tileMapManager, ref pathNodeBmp, "pathNode");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when finalizing.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.editorTab = new System.Windows.Forms.TabControl();
			this.tileTabPage = new System.Windows.Forms.TabPage();
			this.tilePicBox = new System.Windows.Forms.PictureBox();
			this.objectTabPage = new System.Windows.Forms.TabPage();
			this.objectTreeView = new System.Windows.Forms.TreeView();
			this.mapPicBox = new System.Windows.Forms.PictureBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.newMenu = new System.Windows.Forms.MenuItem();
			this.newMapMenu = new System.Windows.Forms.MenuItem();
			this.newTileSetMenu = new System.Windows.Forms.MenuItem();
			this.openMenu = new System.Windows.Forms.MenuItem();
			this.openTileListMenu = new System.Windows.Forms.MenuItem();
			this.openMapMenu = new System.Windows.Forms.MenuItem();
			this.openModelListMenu = new System.Windows.Forms.MenuItem();
			this.addMenu = new System.Windows.Forms.MenuItem();
			this.addTileMenu = new System.Windows.Forms.MenuItem();
			this.addModelMenu = new System.Windows.Forms.MenuItem();
			this.saveMenu = new System.Windows.Forms.MenuItem();
			this.saveMapMenu = new System.Windows.Forms.MenuItem();
			this.saveTileSetMenu = new System.Windows.Forms.MenuItem();
			this.saveModelListMenu = new System.Windows.Forms.MenuItem();
			this.clearMenu = new System.Windows.Forms.MenuItem();
			this.clearTileSetMenu = new System.Windows.Forms.MenuItem();
			this.clearModelSetMenu = new System.Windows.Forms.MenuItem();
			this.tileImageList = new System.Windows.Forms.ImageList(this.components);
			this.openFileDlg1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDlg1 = new System.Windows.Forms.SaveFileDialog();
			this.mapInfoLbl = new System.Windows.Forms.Label();
			this.mapVScrollBar = new System.Windows.Forms.VScrollBar();
			this.mapHScrollBar = new System.Windows.Forms.HScrollBar();
			this.modelImageList = new System.Windows.Forms.ImageList(this.components);
			this.editorTab.SuspendLayout();
			this.tileTabPage.SuspendLayout();
			this.objectTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// editorTab
			// 
			this.editorTab.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tileTabPage,
            this.objectTabPage});
			this.editorTab.Dock = System.Windows.Forms.DockStyle.Right;
			this.editorTab.Location = new System.Drawing.Point(528, 0);
			this.editorTab.Name = "editorTab";
			this.editorTab.SelectedIndex = 0;
			this.editorTab.Size = new System.Drawing.Size(160, 502);
			this.editorTab.TabIndex = 0;
			// 
			// tileTabPage
			// 
			this.tileTabPage.AutoScroll = true;
			this.tileTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tilePicBox});
			this.tileTabPage.Location = new System.Drawing.Point(4, 22);
			this.tileTabPage.Name = "tileTabPage";
			this.tileTabPage.Size = new System.Drawing.Size(152, 476);
			this.tileTabPage.TabIndex = 0;
			this.tileTabPage.Text = "Tiles";
			// 
			// tilePicBox
			// 
			this.tilePicBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tilePicBox.Image = ((System.Drawing.Image)(resources.GetObject("tilePicBox.Image")));
			this.tilePicBox.Name = "tilePicBox";
			this.tilePicBox.Size = new System.Drawing.Size(152, 476);
			this.tilePicBox.TabIndex = 0;
			this.tilePicBox.TabStop = false;
			this.tilePicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tilePicBox_MouseDown);
			// 
			// objectTabPage
			// 
			this.objectTabPage.AutoScroll = true;
			this.objectTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.objectTreeView});
			this.objectTabPage.Location = new System.Drawing.Point(4, 22);
			this.objectTabPage.Name = "objectTabPage";
			this.objectTabPage.Size = new System.Drawing.Size(152, 476);
			this.objectTabPage.TabIndex = 1;
			this.objectTabPage.Text = "Objects";
			// 
			// objectTreeView
			// 
			this.objectTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objectTreeView.ImageIndex = -1;
			this.objectTreeView.Name = "objectTreeView";
			this.objectTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("Triggers", new System.Windows.Forms.TreeNode[] {
                                                                                                   new System.Windows.Forms.TreeNode("RedSpawnPoint"),
                                                                                                   new System.Windows.Forms.TreeNode("BlueSpawnPoint"),
                                                                                                   new System.Windows.Forms.TreeNode("PathNode")})});
			this.objectTreeView.SelectedImageIndex = -1;
			this.objectTreeView.Size = new System.Drawing.Size(152, 476);
			this.objectTreeView.TabIndex = 0;
			// 
			// mapPicBox
			// 
			this.mapPicBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mapPicBox.Image = ((System.Drawing.Image)(resources.GetObject("mapPicBox.Image")));
			this.mapPicBox.Name = "mapPicBox";
			this.mapPicBox.Size = new System.Drawing.Size(528, 502);
			this.mapPicBox.TabIndex = 1;
			this.mapPicBox.TabStop = false;
			this.mapPicBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mapPicBox_MouseUp);
			this.mapPicBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mapPicBox_MouseMove);
			this.mapPicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mapPicBox_MouseDown);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileMenuItem});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.newMenu,
            this.openMenu,
            this.addMenu,
            this.saveMenu,
            this.clearMenu});
			this.fileMenuItem.Text = "File";
			// 
			// newMenu
			// 
			this.newMenu.Index = 0;
			this.newMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.newMapMenu,
            this.newTileSetMenu});
			this.newMenu.Text = "New";
			// 
			// newMapMenu
			// 
			this.newMapMenu.Index = 0;
			this.newMapMenu.Text = "Map";
			this.newMapMenu.Click += new System.EventHandler(this.newMapMenu_Click);
			// 
			// newTileSetMenu
			// 
			this.newTileSetMenu.Index = 1;
			this.newTileSetMenu.Text = "Tile Set";
			this.newTileSetMenu.Click += new System.EventHandler(this.newTileSetMenu_Click);
			// 
			// openMenu
			// 
			this.openMenu.Index = 1;
			this.openMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.openTileListMenu,
            this.openMapMenu,
            this.openModelListMenu});
			this.openMenu.Text = "Open";
			// 
			// openTileListMenu
			// 
			this.openTileListMenu.Index = 0;
			this.openTileListMenu.Text = "TileList";
			this.openTileListMenu.Click += new System.EventHandler(this.openTileListMenu_Click);
			// 
			// openMapMenu
			// 
			this.openMapMenu.Index = 1;
			this.openMapMenu.Text = "Map";
			this.openMapMenu.Click += new System.EventHandler(this.openMapMenu_Click);
			// 
			// openModelListMenu
			// 
			this.openModelListMenu.Index = 2;
			this.openModelListMenu.Text = "ModelList";
			this.openModelListMenu.Click += new System.EventHandler(this.openModelListMenu_Click);
			// 
			// addMenu
			// 
			this.addMenu.Index = 2;
			this.addMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addTileMenu,
            this.addModelMenu});
			this.addMenu.Text = "Add";
			// 
			// addTileMenu
			// 
			this.addTileMenu.Index = 0;
			this.addTileMenu.Text = "Tile";
			this.addTileMenu.Click += new System.EventHandler(this.addTileMenu_Click);
			// 
			// addModelMenu
			// 
			this.addModelMenu.Index = 1;
			this.addModelMenu.Text = "Model";
			this.addModelMenu.Click += new System.EventHandler(this.addModelMenu_Click);
			// 
			// saveMenu
			// 
			this.saveMenu.Index = 3;
			this.saveMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.saveMapMenu,
            this.saveTileSetMenu,
            this.saveModelListMenu});
			this.saveMenu.Text = "Save";
			// 
			// saveMapMenu
			// 
			this.saveMapMenu.Index = 0;
			this.saveMapMenu.Text = "Map";
			this.saveMapMenu.Click += new System.EventHandler(this.saveMapMenu_Click);
			// 
			// saveTileSetMenu
			// 
			this.saveTileSetMenu.Index = 1;
			this.saveTileSetMenu.Text = "Tile Set";
			this.saveTileSetMenu.Click += new System.EventHandler(this.saveTileSetMenu_Click);
			// 
			// saveModelListMenu
			// 
			this.saveModelListMenu.Index = 2;
			this.saveModelListMenu.Text = "ModelList";
			this.saveModelListMenu.Click += new System.EventHandler(this.saveModelListMenu_Click);
			// 
			// clearMenu
			// 
			this.clearMenu.Index = 4;
			this.clearMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.clearTileSetMenu,
            this.clearModelSetMenu});
			this.clearMenu.Text = "Clear";
			// 
			// clearTileSetMenu
			// 
			this.clearTileSetMenu.Index = 0;
			this.clearTileSetMenu.Text = "TileSet";
			this.clearTileSetMenu.Click += new System.EventHandler(this.clearTileSetMenu_Click);
			// 
			// clearModelSetMenu
			// 
			this.clearModelSetMenu.Index = 1;
			this.clearModelSetMenu.Text = "ModelSet";
			this.clearModelSetMenu.Click += new System.EventHandler(this.clearModelSetMenu_Click);
			// 
			// tileImageList
			// 
			this.tileImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.tileImageList.ImageSize = new System.Drawing.Size(64, 64);
			this.tileImageList.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// mapInfoLbl
			// 
			this.mapInfoLbl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mapInfoLbl.Location = new System.Drawing.Point(0, 486);
			this.mapInfoLbl.Name = "mapInfoLbl";
			this.mapInfoLbl.Size = new System.Drawing.Size(528, 16);
			this.mapInfoLbl.TabIndex = 2;
			this.mapInfoLbl.Text = "Map Info";
			this.mapInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mapVScrollBar
			// 
			this.mapVScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.mapVScrollBar.Enabled = false;
			this.mapVScrollBar.LargeChange = 101;
			this.mapVScrollBar.Location = new System.Drawing.Point(512, 0);
			this.mapVScrollBar.Name = "mapVScrollBar";
			this.mapVScrollBar.Size = new System.Drawing.Size(16, 486);
			this.mapVScrollBar.TabIndex = 3;
			this.mapVScrollBar.ValueChanged += new System.EventHandler(this.mapVScrollBar_ValueChanged);
			// 
			// mapHScrollBar
			// 
			this.mapHScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mapHScrollBar.Enabled = false;
			this.mapHScrollBar.LargeChange = 101;
			this.mapHScrollBar.Location = new System.Drawing.Point(0, 470);
			this.mapHScrollBar.Name = "mapHScrollBar";
			this.mapHScrollBar.Size = new System.Drawing.Size(512, 16);
			this.mapHScrollBar.TabIndex = 4;
			this.mapHScrollBar.ValueChanged += new System.EventHandler(this.mapHScrollBar_ValueChanged);
			// 
			// modelImageList
			// 
			this.modelImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.modelImageList.ImageSize = new System.Drawing.Size(64, 64);
			this.modelImageList.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 502);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.mapHScrollBar,
            this.mapVScrollBar,
            this.mapInfoLbl,
            this.mapPicBox,
            this.editorTab});
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.Text = "Cease Fire 2010 Map Editor";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
			this.editorTab.ResumeLayout(false);
			this.tileTabPage.ResumeLayout(false);
			this.objectTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}
		
		#region Command Event Handlers

		private void addTileMenu_Click(object sender, System.EventArgs e)
		{
			// The map is redrawn too, since it can show the tile that was just added.
			tileSetManager.LoadNewTile(openFileDlg1);
			RedrawTilePicBox();
			RedrawMapPicBox();
		}

		private void addModelMenu_Click(object sender, System.EventArgs e)
		{
			modelSetManager.LoadNewModel(openFileDlg1);
		}
		/// <summary>
		/// A double click raises MouseDown twice, first with Clicks 1 and then 2. The second call
		/// reselects the tile and opens its edit form unless SelectTile returned -1 for a miss.
		/// </summary>
		private void tilePicBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Clicks == 1)
			{
				tileSetManager.SelectTile(e.X, e.Y, tilePicBox);
			}
			else if(e.Clicks == 2)
			{
				int tileIndex = tileSetManager.SelectTile(e.X, e.Y, tilePicBox);
				if(tileIndex == -1)
				{
					return;
				}
				EditTileForm eTileForm = new EditTileForm(tileIndex, this);
				eTileForm.Show();
			}

			RedrawTilePicBox();
		}

		private void saveTileSetMenu_Click(object sender, System.EventArgs e)
		{
			tileSetManager.SaveTileSet(saveFileDlg1);
		}

		private void saveModelListMenu_Click(object sender, System.EventArgs e)
		{
			modelSetManager.SaveModelSet(saveFileDlg1);
		}

		private void openTileListMenu_Click(object sender, System.EventArgs e)
		{
			tileSetManager.LoadTileSet(openFileDlg1);			
			RedrawTilePicBox();
			RedrawMapPicBox();
		}

		private void openModelListMenu_Click(object sender, System.EventArgs e)
		{
			modelSetManager.LoadModelSet(openFileDlg1);
		}

		private void clearTileSetMenu_Click(object sender, System.EventArgs e)
		{
			tileSetManager.ClearTileSet();
			RedrawTilePicBox();
			RedrawMapPicBox();
		}

		private void clearModelSetMenu_Click(object sender, System.EventArgs e)
		{
			modelSetManager.ClearModelSet();
		}

		private void newTileSetMenu_Click(object sender, System.EventArgs e)
		{
			// Starting a new tile set is the same as clearing the current one, including both
			// redraws.
			clearTileSetMenu_Click(sender, e);
		}

		private void newMapMenu_Click(object sender, System.EventArgs e)
		{
			NewMapForm newMapForm = new NewMapForm(this, true);
			newMapForm.Show();
		}

		#endregion
		
		/// <summary>
		/// Layers are drawn in this order, so later ones appear on top: tiles, then models, spawn
		/// points and path nodes.
		/// </summary>
		public void RedrawMapPicBox()
		{
			tileMapManager.DisplayTiles(mapPicBox, ref defTileBmp);
			modelManager.DisplayModels(mapPicBox);


			redSpawnPointManager.DisplaySpawnPoints(mapPicBox);
			blueSpawnPointManager.DisplaySpawnPoints(mapPicBox);


			pathNodeManager.DisplayPathNodes(mapPicBox);
		}

		public void RedrawTilePicBox()
		{
			tileSetManager.DisplayTileSet(tilePicBox);
		}

		/// <summary>
		/// Right-drag rectangle state: bMouseCap is set on a right press in the tile tab, and mX
		/// and mY hold the press point until the button is released.
		/// </summary>
		bool bMouseCap = false;
		int mX = 0;
		int mY = 0;

		private void mapPicBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Index 0 is the Tiles page and 1 the Objects page, following the order they are added
			// to editorTab.
			if(editorTab.SelectedIndex == 0)
			{
				TileMouseClick(e);
			}
			else if(editorTab.SelectedIndex == 1)
			{
				ObjectMouseClick(e);
			}
		}

		private void TileMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			// A right press clears the current selection and starts a rectangle. A left press
			// applies SetAllSelectedTiles to the selection and then clears it, so each selection
			// is used by a single left click.
			if(e.Button == System.Windows.Forms.MouseButtons.Right && e.Clicks == 1)
			{
				tileMapManager.ClearSelectedTiles();
				bMouseCap = true;
				mX = e.X;
				mY = e.Y;
			}
			else if(e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks == 1)
			{
				tileMapManager.SetAllSelectedTiles();
				tileMapManager.ClearSelectedTiles();
				RedrawMapPicBox();
			}
		}

		private void ObjectMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			// Nothing happens unless a child node is selected. Root nodes have no Parent and are
			// ignored.
			if(objectTreeView.SelectedNode == null)
			{
				return;
			}

			if(objectTreeView.SelectedNode.Parent == null)
			{
				return;
			}

			if(e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks == 1)
			{
				// The parent's index chooses the object kind. Under parent 0 a model is placed;
				// under parent 1 the child index picks red spawn (0), blue spawn (1) or path node
				// (2).
				if(objectTreeView.SelectedNode.Parent.Index == 0)
				{
					modelManager.AddModel(new Point(e.X, e.Y));
				}
				else if(objectTreeView.SelectedNode.Parent.Index == 1)
				{
					if(objectTreeView.SelectedNode.Index == 0)
					{
						redSpawnPointManager.AddSpawnPoint(new Point(e.X, e.Y));
					}
					else if(objectTreeView.SelectedNode.Index == 1)
					{
						blueSpawnPointManager.AddSpawnPoint(new Point(e.X, e.Y));
					}
					else if(objectTreeView.SelectedNode.Index == 2)
					{
						int oldPathNodeIndex = -1;
						// A click on an existing path node links the selected nodes to it instead
						// of adding a node on top of it. For example, a hit returning 3 calls
						// LinkUpSelectedNodes(3).
						if((oldPathNodeIndex = pathNodeManager.CheckForPathNode(new Point(e.X,e.Y))) != -1)
						{
							pathNodeManager.LinkUpSelectedNodes(oldPathNodeIndex);
						}
						else
						{
							pathNodeManager.AddPathNode(new Point(e.X, e.Y));
						}
					}
				}
			}

			if(e.Button == System.Windows.Forms.MouseButtons.Right && e.Clicks == 1)
			{
				if(objectTreeView.SelectedNode.Parent.Index == 0)
				{
					// Holding Ctrl adds to the selection; without it the old selection is dropped
					// first.
					if(!bCtrl)
					{
						modelManager.ClearSelectedModels();
					}

					modelManager.SelectModel(e.X, e.Y);
				}
				else if(objectTreeView.SelectedNode.Parent.Index == 1)
				{
					int node = objectTreeView.SelectedNode.Index;

					// Child indexes 0 to 2 cover every trigger, so without Ctrl all three trigger
					// selections are cleared. All three managers then test the point, so a right
					// click can pick any trigger type whichever child is chosen.
					if(node <= 2 && !bCtrl)
					{
						redSpawnPointManager.ClearSelectedPoints();
						blueSpawnPointManager.ClearSelectedPoints();
						pathNodeManager.ClearSelectedPoints();
					}

					redSpawnPointManager.SelectSpawnPoint(e.X, e.Y);
					blueSpawnPointManager.SelectSpawnPoint(e.X, e.Y);
					pathNodeManager.SelectPathNode(e.X, e.Y);
				}

			}

			RedrawMapPicBox();
		}

		private void mapPicBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The world position is the mouse position plus the tile map's scroll offset. For
			// example, an X offset of 128 and mouse X of 10 shows 138.
			mapInfoLbl.Text = "World Position: " + (e.X + tileMapManager.mXTileOffset) + "," +  
				(e.Y + tileMapManager.mYTileOffset) + "  Mouse Position: " + e.X + "," + e.Y;

			// While the right button drags, the selection rectangle is drawn over the map.
			if(bMouseCap)
			{
				// The rectangle is drawn straight onto the picture box on each move, from the
				// press point to the current pointer.
				tileMapManager.DrawSelRectangle(mX, mY, e.X, e.Y, mapPicBox);
			}
		}

		private void mapPicBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(editorTab.SelectedIndex == 0)
			{
				TileMouseUp(e);
			}
		}

		private void TileMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if(bMouseCap && e.Button == MouseButtons.Right)
			{
				// The press point and release point are the two corners of the selected area. The
				// capture flag is reset so later moves stop drawing the rectangle.
				tileMapManager.SelectTileArea(mX, mY, e.X, e.Y);
				bMouseCap = false;
			}

			RedrawMapPicBox();
		}

		private void mapHScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			// The scroll bar value becomes the map offset directly, and the map is repainted at
			// the new position.
			tileMapManager.ChangeOffsetX(mapHScrollBar.Value);
			RedrawMapPicBox();
		}

		private void mapVScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			tileMapManager.ChangeOffsetY(mapVScrollBar.Value);
			RedrawMapPicBox();
		}

		private void saveMapMenu_Click(object sender, System.EventArgs e)
		{
			tileMapManager.SaveMap(saveFileDlg1, modelManager, this);
		}

		private void openMapMenu_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A failed load is reported and not rethrown. The typed catch handles .NET
				// exceptions, and the bare catch handles anything else.
				tileMapManager.LoadMap(openFileDlg1, modelManager, this);
			}
			catch(Exception loadE)
			{
				MessageBox.Show(loadE.Message);
			}
			catch
			{
				MessageBox.Show("Unknown error occured while reading map file.");
			}

			// Scroll bars are reset and the map repainted whether or not loading succeeded.
			tileMapManager.InitScrollBars(mapVScrollBar, mapHScrollBar, mapPicBox);
			RedrawMapPicBox();
		}

		/// <summary>
		/// Form-level key events arrive because KeyPreview is set, so Ctrl is tracked even while a
		/// child control has focus.
		/// </summary>
		bool bCtrl = false;
		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.Control == true)
			{
				bCtrl = true;
			}

			if(editorTab.SelectedIndex == 0)
			{
				// In the tile tab, Ctrl+A selects every tile.
				if(e.KeyCode == System.Windows.Forms.Keys.A && bCtrl == true)
				{
					tileMapManager.SelectAllTiles();
					RedrawMapPicBox();
				}
			}
			else if(editorTab.SelectedIndex == 1)
			{
				if(e.KeyCode == System.Windows.Forms.Keys.Delete)
				{
					// Delete removes the selection held by every object manager, not just the kind
					// chosen in the tree.
					modelManager.DeleteSelectedModels();
					redSpawnPointManager.DeleteSelectedPoints();
					blueSpawnPointManager.DeleteSelectedPoints();
					pathNodeManager.DeleteSelectedPoints();
				}

				RedrawMapPicBox();
			}
		}

		private void MainForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// bCtrl stays set until a key is released while Ctrl is no longer reported down.
			if(e.Control == false)
			{
				bCtrl = false;
			}
		}

	}

	/// <summary>
	/// Plain data for one placed model. The index fields start at -1 and 0 when the parameterless
	/// constructor is used.
	/// </summary>
	public class Model
	{
		public string m_name = "";
		public float m_posX = 0;
		public float m_posY = 0;
		public int m_modelIndex = -1;
		public int m_bmpIndex = 0;

		public Model()
		{
		}

		/// <summary>
		/// m_bmpIndex is not set here and keeps its default of 0.
		/// </summary>
		public Model(string name, float posX, float posY, int modelIndex)
		{
			m_name = name;
			m_posX = posX;
			m_posY = posY;
			m_modelIndex = modelIndex;
		}
	}

}
