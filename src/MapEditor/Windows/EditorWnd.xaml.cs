/*
 * Runs a WPF tile-map editor in which each cell holds a background image and an optional item
 * image. The map is shown twice: at 48 pixels per cell on canvasMap and scaled down on
 * canvasMiniMap. Every painted image carries a Uid of "b" or "i" followed by column;row, which is
 * how later edits find and remove it, and the map array mirrors what the canvases show. Mouse
 * handlers on the main canvas paint or erase through DrowTexture and RemoveTexture, while
 * scrolling and dragging on the minimap keep a pink camera rectangle and the scroll position in
 * step. Saving and opening turn the grid into and out of a text .mp file, translating image paths
 * to three-character codes through coding.cod, which the refresh button rebuilds from
 * Context.CellImages.
 */
using MapEditor.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Threading.Tasks;
using SD = System.Windows.Forms;

namespace MapEditor.Windows
{
    public partial class EditorWnd : Window
    {
        /// <summary>
        /// Map size in cells, not pixels; the map array, canvas sizes, save header and drawing
        /// loops all read these, and opening a file overwrites them with that file's header.
        /// </summary>
        public int MAPWIDTH { get; set; }
        public int MAPHEIGHT { get; set; }

        /// <summary>
        /// Side of one cell in pixels on canvasMap; a pixel position divided by it gives the cell,
        /// so position 100 falls in column 2.
        /// </summary>
        private const int CELLWIDTH = 48;
        private const int CELLHEIGHT = 48;

        /// <summary>
        /// Category names shown in cmbBoxTextureType, one per subfolder of Images except
        /// Backgrounds and Maps.
        /// </summary>
        private ObservableCollection<string> cmbBoxList = new ObservableCollection<string>();
        /// <summary>
        /// Textures of the selected category; InitializeTextures replaces it with a new collection
        /// on each category change, and the list view is bound to it.
        /// </summary>
        private ObservableCollection<ListViewDataItem> textures = new ObservableCollection<ListViewDataItem>();

        private BitmapImage activeTexture; // Here we store chosen texture

        private MapCell[,] map; // We store the whole map data here

        /// <summary>
        /// Size of one cell on the minimap, the minimap's laid-out size divided by the cell count;
        /// a 256-pixel minimap with 64 columns gives 4-pixel cells.
        /// </summary>
        private double miniMapCellWidth;
        private double miniMapCellHeight;
        /// <summary>
        /// Size of the camera rectangle on the minimap, matching how much of the map MapViewer
        /// shows at once.
        /// </summary>
        private double cameraRectWidth;
        private double cameraRectHeight;
        /// <summary>
        /// Map-to-minimap scale; with 4-pixel minimap cells it is 4 / 48, so a scroll offset of 480
        /// becomes 40 on the minimap.
        /// </summary>
        private double cameraHeightMultiplier;
        private double cameraWidthMultiplier;
        /// <summary>
        /// Half the camera rectangle's size, subtracted from a minimap click so the rectangle
        /// centres on the pointer.
        /// </summary>
        private Point cameraCentre;

        /// <summary>
        /// True when the selected category is Terrain; set by IsItBackgroundCategory and read when
        /// a texture is picked.
        /// </summary>
        private bool isItBackgroundSub;
        /// <summary>
        /// When false, DrowTexture places activeTexture as the cell's item instead of its
        /// background.
        /// </summary>
        private bool isItBackgroundTexture;     // If texture is Background than true

        /// <summary>
        /// Keys maps three-character codes to image paths read from coding.cod. It is filled in
        /// Window_Loaded and when the codes are refreshed, and used when a map file is opened.
        /// </summary>
        public List<CodeKey> Keys;
        

        /// <summary>
        /// Opens a 64 by 64 map; canvas, minimap and camera sizes wait for Window_Loaded, since
        /// they read laid-out sizes.
        /// </summary>
        public EditorWnd()
        {
            InitializeComponent();
            MAPHEIGHT = 64;
            MAPWIDTH = 64;

            map = new MapCell[MAPHEIGHT,MAPWIDTH];

            // Default brush: every cell's starting background, and the texture painted until the
            // user picks another.
            activeTexture = LoadImage("Images\\Terrain\\dirt0.png");

            InitializeComboBoxes();
            // The starting dirt texture counts as a background, so the first strokes replace
            // backgrounds rather than adding items.
            isItBackgroundTexture = true;
        }
        /// <summary>
        /// The map array is [MAPHEIGHT, MAPWIDTH], that is [rows, columns].
        /// </summary>
        public EditorWnd(int mapWidth, int mapHeight)
        {
            InitializeComponent();
            MAPHEIGHT = mapHeight;
            MAPWIDTH = mapWidth;

            map = new MapCell[MAPHEIGHT, MAPWIDTH];
            activeTexture = LoadImage("Images\\Terrain\\dirt0.png");

            InitializeComboBoxes();
            isItBackgroundTexture = true;
        }

        // Loading window and drowning backgrounds
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: InitializeCanvases sets the minimap cell size that DrowChank uses,
            // and InitializeMapData fills every cell before painting or saving reads one. This
            // runs on Loaded rather than in the constructor because ActualWidth and ActualHeight
            // are only known after layout.
            InitializeCanvases();
            InitializeTextures();
            InitializeMapData();
            // DrowChank is async void and not awaited, so it returns at its first await and the
            // lines below run while cells are still being added.
            DrowChank(0, 0, MAPHEIGHT, MAPWIDTH);
            // Fills Keys, which OpenBtn_Click needs to turn codes back into image paths.
            GetKeys();
            try
            {
                loadingGrid.Background = new ImageBrush(new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\Images\Backgrounds\" + "back1.jpg")));
            }
            catch (FileNotFoundException ex)
            {
                // Shown when back1.jpg cannot be found; the window closes and the brush's Stretch
                // is never set.
                MessageBox.Show("Каталог Images пошкоджений!\nНе вдалося знайти файл back1.jpg\nБудь ласка, оновіть клієнт, або запустіть GameChecker.exe", 
                    "Відсутній файл у каталозі Images", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
                return;
            }
            (loadingGrid.Background as ImageBrush).Stretch = Stretch.Fill;
        }

        // Drowning textures on canvases
        private async void DrowChank(int hStart, int wStart, int hEnd, int wEnd)
        {
            // Progress runs up to hEnd times wEnd, 4096 for a 64 by 64 map, which is the number of
            // drawn cells when both starts are 0, as Window_Loaded passes.
            loadbar.Maximum = hEnd * wEnd;
            int k = 0;
            for (int i = hStart; i < hEnd; i++)
                for (int j = wStart; j < wEnd; j++)
                {
                    //Making loading item active
                    LoadItem.IsSelected = true;
                    // Drowing base textures
                    Image img = new Image()
                    {
                        Source = activeTexture,
                        Width = CELLWIDTH,
                        Height = CELLHEIGHT,
                        Uid = "b" + j.ToString() + ";" + i.ToString()
                    };
                    // Column j sets the left edge and row i the top, so row 1, column 2 sits at
                    // (96, 48). The Uid, here "b2;1", lets RemoveBackground find this image again.
                    Canvas.SetLeft(img, j * CELLWIDTH);
                    Canvas.SetTop(img, i * CELLHEIGHT);
                    canvasMap.Children.Add(img);

                    // A second copy for the minimap at minimap cell size with the same Uid, so a
                    // removal by Uid takes both.
                    Image mImg = new Image()
                    {
                        Source = activeTexture,
                        Width = miniMapCellWidth,
                        Height = miniMapCellHeight,
                        Uid = "b" + j.ToString() + ";" + i.ToString()
                    };
                    Canvas.SetLeft(mImg, j * miniMapCellWidth);
                    Canvas.SetTop(mImg, i * miniMapCellHeight);
                    canvasMiniMap.Children.Add(mImg);

                    k++;
                    // Awaiting Task.Run resumes on the UI thread after each cell, which lets the
                    // window repaint the progress bar between cells instead of once at the end.
                    loadbar.Value = await Task.Run(() => k);
                }
            //Going back to main window
            MainItem.IsSelected = true;
        }

        // Initializing map data with default values (r1c1)
        private void InitializeMapData()
        {
            // Every cell starts with activeTexture as its background and no item.
            for (int i = 0; i < MAPHEIGHT; i++)
                for (int j = 0; j < MAPWIDTH; j++)
                    map[i, j] = new MapCell(activeTexture, null,
                                            new Point(i * CELLWIDTH, j * CELLHEIGHT),
                                            new Point((i + 1) * CELLWIDTH, (j + 1) * CELLHEIGHT));

        }

        // Initializing canvases parameters to editor variables
        private void InitializeCanvases()
        {
            // The scrollable canvas covers the whole map: 64 cells of 48 pixels gives 3072 pixels.
            canvasMap.Height = CELLHEIGHT * MAPHEIGHT;
            canvasMap.Width = CELLWIDTH * MAPWIDTH;

            // The minimap keeps its laid-out size, so its cells shrink or grow to fit whatever the
            // map dimensions are.
            miniMapCellHeight = canvasMiniMap.ActualHeight / MAPHEIGHT;
            miniMapCellWidth = canvasMiniMap.ActualWidth / MAPWIDTH;

            // MapViewer's visible width in cells times the minimap cell width: a 960-pixel view
            // shows 20 cells, which with 4-pixel minimap cells makes an 80-pixel rectangle.
            cameraRectWidth = MapViewer.ActualWidth / CELLWIDTH * miniMapCellWidth;
            cameraRectHeight = MapViewer.ActualHeight / CELLHEIGHT * miniMapCellHeight;

            // A view larger than the whole map would give a rectangle bigger than the minimap, so
            // each side is capped at the minimap's size.
            if (cameraRectWidth > canvasMiniMap.ActualWidth)
                cameraRectWidth = canvasMiniMap.ActualWidth;
            if (cameraRectHeight > canvasMiniMap.ActualHeight)
                cameraRectHeight = canvasMiniMap.ActualHeight;

            // Multiplying a scroll offset in map pixels by these gives the camera's position on
            // the minimap.
            cameraHeightMultiplier = miniMapCellHeight / CELLHEIGHT;
            cameraWidthMultiplier = miniMapCellWidth / CELLWIDTH;

            // Recomputed on each call because opening a map with other dimensions changes the
            // rectangle size.
            cameraCentre.X = cameraRectWidth / 2;
            cameraCentre.Y = cameraRectHeight / 2;
            
        }

        // Assembling textures from directories into ListViewItem
        private void InitializeTextures()
        {
            // A fresh collection each time; ItemsSource is reassigned at the end so the list view
            // shows the new one.
            textures = new ObservableCollection<ListViewDataItem>();

            int index = cmbBoxTextureType.SelectedIndex;
            // The selected category name is a folder under Images, such as Images\Terrain.
            string path = "Images\\" + cmbBoxTextureType.Items[index].ToString();
            foreach (string file in Directory.GetFiles(path))
            {
                // The title is the file name without folder or extension: Images\Terrain\dirt0.png
                // becomes dirt0, and only the part before the first dot is kept.
                string textureName = file.Split('\\').Last();
                textureName = textureName.Split('.').First();
                ListViewDataItem item = new ListViewDataItem()
                {
                    ImageData = LoadImage(file),
                    Title = textureName,
                };
                textures.Add(item);
            }

            listViewTextures.ItemsSource = textures;
        }

        // Drowing comboboxes ledning to directories
        private void InitializeComboBoxes()
        {
            // The forward slash in "Images/" stays in each returned path, so the folder name is
            // the part after the last '/'.
            foreach(var dir in Directory.GetDirectories("Images/"))
            {
                string name = dir.Split('/').Last();
                // Backgrounds and Maps hold no painting textures and are left out of the category
                // list.
                if (name != "Backgrounds" && name != "Maps")
                    cmbBoxList.Add(name);
            }
            cmbBoxTextureType.ItemsSource = cmbBoxList;
            // Selects the first category; IsItBackgroundCategory then reads it to set
            // isItBackgroundSub.
            cmbBoxTextureType.SelectedIndex = 0;
            IsItBackgroundCategory();
        }

        /// <summary>
        /// Turns a path relative to the working directory into an absolute file Uri; SaveBtn_Click
        /// later matches that absolute path against coding.cod paths. On FileNotFoundException it
        /// reports the file, closes the window and returns null.
        /// </summary>
        private BitmapImage LoadImage(string imgName)
        {
            BitmapImage img = null;
            try
            {                
                img = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + imgName));
            }
            catch(FileNotFoundException ex)
            {
                string fileName = imgName.Split('\\').Last();
                MessageBox.Show(string.Format("Каталог Images пошкоджений!\nНе вдалося знайти файл {0}\nБудь ласка, оновіть клієнт, або запустіть GameChecker.exe", fileName), 
                    "Відсутній файл у каталозі Images", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
            }
            return img;
        }

        private MapCell GetMapCell(Point coords)
        {
            // Integer division by 48: y = 0 to 47 is row 0 and y = 48 is row 1. Indexes beyond the
            // map clamp to the last row or column; negative inputs are not clamped.
            int Y = (int)coords.Y / CELLHEIGHT;
            if (Y >= MAPHEIGHT)
                Y = MAPHEIGHT - 1;
            int X = (int)coords.X / CELLWIDTH;
            if (X >= MAPWIDTH)
                X = MAPWIDTH - 1;
            return map[Y, X];
        }

        /// <summary>
        /// Same cell lookup as GetMapCell but returns the indexes, column in X and row in Y: (100,
        /// 50) gives (2, 1). Uids and canvas positions are built from these.
        /// </summary>
        private Point GetMapCellIndexes(Point coords)
        {
            int Y = (int)(coords.Y / CELLHEIGHT);
            if (Y >= MAPHEIGHT)
                Y = MAPHEIGHT - 1;
            int X = (int)coords.X / CELLWIDTH;
            if (X >= MAPWIDTH)
                X = MAPWIDTH - 1;
            return new Point(X, Y);
        }

        private void IsItBackgroundCategory()
        {
            // Only the Terrain category supplies backgrounds; textures from any other category are
            // painted as items.
            if (cmbBoxTextureType.SelectedItem as string == "Terrain")
                isItBackgroundSub = true;
            else
                isItBackgroundSub = false;
        }
        /** UIElement manipulationS **/
        #region Manipulation of UI elements created to simplify editor chores
        private void DrowItemTexture(BitmapImage texture, Point coord0)
        {   
            // Places texture as the cell's item on canvasMap and records it in the map; the
            // minimap copy is added separately by DrowOnMiniMap.
            Point CellIndexes = GetMapCellIndexes(coord0);

            Image img = new Image()
            {
                Source = texture,
                Width = CELLWIDTH,
                Height = CELLHEIGHT,
                Uid = "i" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString()
            };
            // Snaps to the cell's corner: indexes (2, 1) place the image at (96, 48), whatever
            // point inside the cell was given.
            Canvas.SetLeft(img, CellIndexes.X * CELLWIDTH);
            Canvas.SetTop(img, CellIndexes.Y * CELLHEIGHT);
            canvasMap.Children.Add(img);
            GetMapCell(coord0).Item = texture;
        }
        private void DrowOnMiniMap(BitmapImage texture, Point coord0)
        {
            // Draws the minimap copy only; the map cell is not touched.
            Point CellIndexes = GetMapCellIndexes(coord0);
            Image img = new Image()
            {
                Source = texture,
                Width = miniMapCellWidth,
                Height = miniMapCellHeight,
                Uid = "i" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString()
            };
            Canvas.SetLeft(img, CellIndexes.X * miniMapCellWidth);
            Canvas.SetTop(img, CellIndexes.Y * miniMapCellHeight);
            canvasMiniMap.Children.Add(img);
        }
        private void DrowTexture(Point pos)
        {            
            // Comparison is by instance: a cell that already holds the same activeTexture object
            // is left alone, so dragging inside one cell does not stack copies of one image.
            var cell = GetMapCell(pos);
            if (cell.Background == activeTexture || (cell.Item != null) && cell.Item == activeTexture)
                return;
            // Background branch: the old background image leaves both canvases, the new one is
            // added to both, and the map records it.
            if (isItBackgroundTexture)
            {
                var CellIndexes = GetMapCellIndexes(pos);
                // RemoveBackground also sets cell.Background to null; the assignment after the
                // images sets it again.
                if (cell.Background != null)
                    RemoveBackground(pos);
                Image img = new Image()
                {
                    Source = activeTexture,
                    Width = CELLWIDTH,
                    Height = CELLHEIGHT,
                    Uid = "b" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString()
                };
                Canvas.SetLeft(img, CellIndexes.X * CELLWIDTH);
                Canvas.SetTop(img, CellIndexes.Y * CELLHEIGHT);
                canvasMap.Children.Add(img);


                //drowning it to minimap
                Image mmImg = new Image()
                {
                    Source = activeTexture,
                    Width = miniMapCellWidth,
                    Height = miniMapCellHeight,
                    Uid = "b" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString()
                };
                Canvas.SetLeft(mmImg, CellIndexes.X * miniMapCellWidth);
                Canvas.SetTop(mmImg, CellIndexes.Y * miniMapCellHeight);
                canvasMiniMap.Children.Add(mmImg);

                cell.Background = activeTexture;
                // Canvas children draw in insertion order. The item is removed and re-added on
                // both canvases after the new background so it stays on top.
                if (cell.Item != null)
                {
                    var tmp = cell.Item;
                    RemoveItemTexture(pos);
                    DrowItemTexture(tmp, pos);
                    DrowOnMiniMap(tmp, pos);
                }
        }
            else
            {
                // Item branch: an existing item is first removed from both canvases and from the
                // map, so a cell keeps one item image per canvas.
                var CellIndexes = GetMapCellIndexes(pos);
                if (cell.Item != null)
                    RemoveItemTexture(pos);
                {
                    Image img = new Image()
                    {
                        Source = activeTexture,
                        Width = CELLWIDTH,
                        Height = CELLHEIGHT,
                        Uid = "i" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString()
                    };
                    Canvas.SetLeft(img, CellIndexes.X * CELLWIDTH);
                    Canvas.SetTop(img, CellIndexes.Y * CELLHEIGHT);
                    canvasMap.Children.Add(img);
                }
                {
                    // DrowOnMiniMap
                    Image mmImg = new Image()
                    {
                        Source = activeTexture,
                        Width = miniMapCellWidth,
                        Height = miniMapCellHeight,
                        Uid = "i" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString()
                    };
                    Canvas.SetLeft(mmImg, CellIndexes.X * miniMapCellWidth);
                    Canvas.SetTop(mmImg, CellIndexes.Y * miniMapCellHeight);
                    canvasMiniMap.Children.Add(mmImg);

                }
                // Records the item; the background is left as it was.
                cell.Item = activeTexture;
            }
        }

        // Drowing pink rectangle that symbolises camera position
        private void DrowCamera(double horizontalScroll, double verticalScroll)
        {
            // A fresh rectangle on each call; an older one found by the "camera" Uid is removed
            // before this one is added.
            Rectangle rect = new Rectangle()
            {
                Stroke = Brushes.Pink,
                StrokeThickness = 2,
                Width = cameraRectWidth,
                Height = cameraRectHeight,
                Uid = "camera"
            };

            // Scroll offsets are in map pixels: an offset of 480 with a 4 / 48 multiplier puts the
            // rectangle 40 pixels from the edge.
            Canvas.SetLeft(rect, horizontalScroll * cameraWidthMultiplier);
            Canvas.SetTop(rect, verticalScroll * cameraHeightMultiplier);

            UIElement camera = null;
            // Only the first element with the "camera" Uid is taken. The add below comes after all
            // tiles, so the rectangle draws on top of them.
            foreach (UIElement element in canvasMiniMap.Children)
                if (element.Uid == "camera")
                {
                    camera = element;
                    break;
                }
            if(camera != null)
                canvasMiniMap.Children.Remove(camera);
            canvasMiniMap.Children.Add(rect);

        }

        // Function for dragging camera on miniMap and it's movement on canvasMap
        private void DrowCamera(Point clickPos)
        {
            // Moves the camera to a minimap point and scrolls MapViewer to match.
            Rectangle rect = new Rectangle()
            {
                Stroke = Brushes.Pink,
                StrokeThickness = 2,
                Width = cameraRectWidth,
                Height = cameraRectHeight,
                Uid = "camera"
            };

            // Centring: a click at (100, 60) with an 80 by 60 rectangle gives a top-left corner of
            // (60, 30).
            double X = clickPos.X - cameraCentre.X;
            double Y = clickPos.Y - cameraCentre.Y;

            // Clamped so the whole rectangle stays inside the minimap; the right limit is the
            // minimap width less the rectangle width, and the bottom limit works the same way.
            if (X < 0)
                X = 0;
            else if (X >= canvasMiniMap.ActualWidth - cameraRectWidth)
                X = canvasMiniMap.ActualWidth - cameraRectWidth;

            if (Y < 0)
                Y = 0;
            else if (Y >= canvasMiniMap.ActualHeight - cameraRectHeight)
                Y = canvasMiniMap.ActualHeight - cameraRectHeight;

            Canvas.SetLeft(rect, X);
            Canvas.SetTop(rect, Y);

            UIElement camera = null;
            foreach (UIElement element in canvasMiniMap.Children)
                if (element.Uid == "camera")
                {
                    camera = element;
                    break;
                }
            if (camera != null)
                canvasMiniMap.Children.Remove(camera);
            canvasMiniMap.Children.Add(rect);

            // The scroll-changed handler is taken off while the viewer is scrolled and put back
            // afterwards.
            MapViewer.RemoveHandler(ScrollViewer.ScrollChangedEvent,new ScrollChangedEventHandler(MapViewer_ScrollChanged));
            // The inverse multiplier turns minimap pixels back into map pixels: 60 times 48 / 4
            // gives 720.
            MapViewer.ScrollToHorizontalOffset(X * (1 / cameraWidthMultiplier));
            MapViewer.ScrollToVerticalOffset(Y * (1 / cameraHeightMultiplier));
            MapViewer.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(MapViewer_ScrollChanged));
        }

        private void RemoveBackground(Point coord0)
        {
            // Finds the cell's background image on each canvas by its "b" Uid, taking the first
            // match, removes it and then sets cell.Background to null.
            Point CellIndexes = GetMapCellIndexes(coord0);
            /** Remove from canvasMap and canvasMiniMap **/
            {
                UIElement img = null;
                foreach (UIElement element in canvasMap.Children)
                {
                    if (element.Uid == "b" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString())
                    {
                        img = element;
                        break;
                    }
                }
                canvasMap.Children.Remove(img);
            }
            {
                UIElement img = null;
                foreach (UIElement element in canvasMiniMap.Children)
                {
                    if (element.Uid == "b" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString())
                    {
                        img = element;
                        break;
                    }
                }
                canvasMiniMap.Children.Remove(img);
            }
            /** _________________________ **/
            GetMapCell(coord0).Background = null;
        }

        // Removing item texture from canvas and minimap
        private void RemoveItemTexture(Point coord0)
        {
            // Finds the cell's item image on each canvas by its "i" Uid, taking the first match,
            // removes it and then sets cell.Item to null.
            Point CellIndexes = GetMapCellIndexes(coord0);
            /** Remove from canvasMap and canvasMiniMap **/
            {
                UIElement itmg = null;
                foreach (UIElement element in canvasMap.Children)
                {
                    if (element.Uid == "i" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString())
                    {
                        itmg = element;
                        break;
                    }
                }
                canvasMap.Children.Remove(itmg);
            }
            {
                UIElement itmg = null;
                foreach (UIElement element in canvasMiniMap.Children)
                {
                    if (element.Uid == "i" + CellIndexes.X.ToString() + ";" + CellIndexes.Y.ToString())
                    {
                        itmg = element;
                        break;
                    }
                }
                canvasMiniMap.Children.Remove(itmg);
            }
            /** _________________________ **/
            GetMapCell(coord0).Item = null;
        }

        // Removing top level texture, tbh this line of code doesn't do much
        private void RemoveTexture( Point pos)
        {
            // Erasing touches items only; the background is not removed here.
            var cell = GetMapCell(pos);
            if (cell.Item != null)
                RemoveItemTexture(pos);
        }
        #endregion
        /** _________________ **/

        /** Mouse events S **/
        #region Events of mouse for Drowing functions
        private void CanvasMap_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is relative to the canvas, so it maps straight to a cell through
            // GetMapCell.
            Point pos = e.GetPosition(sender as Canvas);
            // Moving with the left button held paints each cell passed over; with the right button
            // held it erases items.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DrowTexture(pos);
            }
            else if(e.RightButton == MouseButtonState.Pressed)
            {
                RemoveTexture(pos);
            }
        }
        private void CanvasMap_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point pos = e.GetPosition(sender as Canvas);
            // A single click paints or erases the one cell under the pointer; MouseMove handles
            // the drag.
            if (e.ChangedButton == MouseButton.Left)
            {
                DrowTexture(pos);
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                RemoveTexture(pos);
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Бажаєте зберегти карту?", "Збереження", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
                SaveBtn_Click(this, null);
            // Both answers close the editor, back to the menu; "Yes" saves the map first.
            this.DialogResult = true;
            this.Close();
        }
        private void MapViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Passes the viewer's current offsets in map pixels; DrowCamera scales them down to
            // the minimap.
            DrowCamera(MapViewer.ContentHorizontalOffset, MapViewer.ContentVerticalOffset);
        }
        private void canvasMiniMap_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging with the left button keeps the camera under the pointer and scrolls the map
            // along with it.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DrowCamera(e.GetPosition(sender as Canvas));
            }
        }
        private void canvasMiniMap_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the left button places the camera once more, so a plain click also moves
            // it.
            if (e.ChangedButton == MouseButton.Left)
            {
                DrowCamera(e.GetPosition(sender as Canvas));
            }
        }
        #endregion
        /** _______________ **/
       
        // Update combobox and listview if new combobox sub element has been selected
        private void cmbBoxTextureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads the list for the new category, then updates isItBackgroundSub so the next
            // picked texture is classified by that category.
            InitializeTextures();
            IsItBackgroundCategory();
        }

        // ListViewItem set active element in editor's activTexture member
        private void listViewTextures_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is the list item the button was released on; nothing changes unless that
            // item is selected.
            ListViewItem item = sender as ListViewItem;
            if (item != null && item.IsSelected)
            {
                ListViewDataItem a = item.DataContext as ListViewDataItem;
                activeTexture = a.ImageData;
                // A texture is a background only when the category is Terrain and its image
                // instance is in the current textures list; otherwise it paints as an item.
                if (isItBackgroundSub)
                {
                    if (textures.FirstOrDefault(t => t.ImageData == activeTexture) != null)
                        isItBackgroundTexture = true;
                    else              
                        isItBackgroundTexture = false;
                }
                else
                    isItBackgroundTexture = false;
            }
        }
        
        // Updating codes for textures, because adding new is cool!
        private void UpdateTexturesCodes_Click(object sender, RoutedEventArgs e)
        {
            // Rewrites coding.cod from Context.CellImages: the file is emptied, then one "Key
            // Path" line is appended per entry.
            Context db = new Context();
            // FileMode.Truncate needs an existing file; opening and closing it empties the file
            // before the append.
            FileStream fs = File.Open("coding.cod", FileMode.Truncate);
            fs.Close();
            List<string> writtenTexture = new List<string>();
            foreach (var u in db.CellImages)
            {
                // Readers split each line on spaces and take the first and last pieces as key and
                // path.
                writtenTexture.Add(string.Format("{0} {1}", u.Key, u.Path));
            }
            File.AppendAllLines("coding.cod", writtenTexture);

            // Updating Textures and the codes that opening a map reads
            InitializeTextures();
            // Keys is rebuilt from the new file, so maps opened afterwards can use the new codes.
            GetKeys();
            MessageBox.Show("Нові текстури успішно додані й готові до використання!");
        }

        // Saving map
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes the map as text: a header "height width", then one line per row.
            SD.SaveFileDialog save = new SD.SaveFileDialog();
            save.AddExtension = true;
            save.DefaultExt = "mp";
            save.Filter = "Map data | *.mp";
            // The working directory stays the game folder, where coding.cod and Images are read.
            save.RestoreDirectory = true;

            SD.DialogResult rez = save.ShowDialog();

            if (rez == SD.DialogResult.OK)
            {
                List<string> textures = new List<string>();

                string line = string.Empty;
                // Header line: rows first, then columns, the order OpenBtn_Click reads them in.
                textures.Add(string.Format("{0} {1}",MAPHEIGHT, MAPWIDTH));
                Context db = new Context();

                List<CellImage> codes = new List<CellImage>();
                // Codes are read fresh from coding.cod on each save, one key and path per line.
                foreach (var c in File.ReadAllLines("coding.cod"))
                {
                    string key = c.Split(' ').First();
                    string path = c.Split(' ').Last();
                    codes.Add(new CellImage() { Key = key, Path = path });
                }
                string noCode = "Текстура {0} відсутня у файлі coding.cod!\nБудь ласка, оновіть коди текстур.";
                for (int i = 0; i < MAPHEIGHT; i++)
                {
                    line = string.Empty;
                    for (int j = 0; j < MAPWIDTH; j++)
                    {
                        // Each cell takes 7 characters: a 3-character background code, a
                        // 3-character item code or "000" for none, then "n". A 64-wide row is
                        // therefore 448 characters. Codes are matched by the texture's path under
                        // the working directory; a texture with no code stops the save.
                        string background = map[i, j].Background.UriSource.LocalPath;
                        // For example, a background at the working directory plus
                        // \Images\Terrain\dirt0.png matches an entry whose path is
                        // Images\Terrain\dirt0.png.
                        string code = codes.FirstOrDefault(u => background.EndsWith("\\" + u.Path))?.Key;
                        // Returns before anything is written: the file is only opened after every
                        // cell has a code.
                        if (code == null) { MessageBox.Show(string.Format(noCode, background)); return; }
                        line += code;
                        if (map[i,j].Item != null)
                        {
                            background = map[i, j].Item.UriSource.LocalPath;
                            code = codes.FirstOrDefault(u => background.EndsWith("\\" + u.Path))?.Key;
                            if (code == null) { MessageBox.Show(string.Format(noCode, background)); return; }
                            line += code;
                        }
                        else
                        {
                            // 000 marks an empty item slot; OpenBtn_Click adds no item image for
                            // it.
                            line += "000";
                        }
                        line += "n";
                    }
                    textures.Add(line);
                }
                FileStream fs;
                // Create for a new file and Truncate for an existing one; either way
                // AppendAllLines then writes the whole map into an empty file.
                if (!File.Exists(save.FileName))
                {
                    fs = File.Open(save.FileName, FileMode.Create);
                } else
                {
                    fs = File.Open(save.FileName, FileMode.Truncate);
                }
                fs.Close();
                File.AppendAllLines(save.FileName, textures);
                MessageBox.Show("Карта успішно збережена!", "Успішне збереження", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void GetKeys()
        {
            // Keys is replaced, not added to, so calling this again after a refresh leaves one
            // entry per line of coding.cod.
            Keys = new List<CodeKey>();
            try
            {
                List<string> lines = File.ReadAllLines("coding.cod").ToList();
                foreach (var u in lines)
                {
                    string key = u.Split(' ').First();
                    string path = u.Split(' ').Last();
                    Keys.Add(new CodeKey()
                    {
                        Key = key,
                        Path = path
                    });
                }
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show("Відсутній ігровий файл coding.cod!\nБудь ласка, оновіть клієнт, або запустіть GameChecker.exe", 
                    "Відсутній файл", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
            }
        }

        // Load saved map data from .mp file
        private async void OpenBtn_Click(object sender, RoutedEventArgs e)
        {            
            // Reads an .mp file in the form SaveBtn_Click writes, and rebuilds both canvases and
            // the map array from it.
            SD.OpenFileDialog path = new SD.OpenFileDialog();
            int count = 0;

            path.InitialDirectory = Directory.GetCurrentDirectory();
            path.Filter = "Map files | *.mp";
            path.RestoreDirectory = true;
            SD.DialogResult rez = path.ShowDialog();
            if (rez == SD.DialogResult.OK)
            {
                /**  Map loading S **/
                List<string> ls = File.ReadAllLines(path.FileName).ToList();                  

                // The header gives rows then columns; the map size properties take them before
                // anything is drawn.
                int height = Int32.Parse(ls.FirstOrDefault().Split(' ').First());
                int width = Int32.Parse(ls.FirstOrDefault().Split(' ').Last());
                MAPHEIGHT = height;
                MAPWIDTH = width;
                // Recomputes canvas, minimap cell and camera sizes for the new dimensions before
                // any image is placed.
                InitializeCanvases();
                MapCell[,] curmap = new MapCell[height, width];
                /** Clearing canvases **/
                canvasMap.Children.Clear();
                canvasMiniMap.Children.Clear();

                //Making loading item active
                LoadItem.IsSelected = true;
                loadbar.Value = 0;
                loadbar.Maximum = height * width;
                // The first entry of the list is the header, so entry i holds map row i - 1.
                for (int i = 1; i < height + 1; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        Image frontimg = null, mfrontimg = null;

                        // Each cell is 7 characters: column 2 is Substring(14, 7), with the
                        // background code at 14 to 16, the item code at 17 to 19 and the seventh
                        // character last.
                        string cell = ls[i].Substring((j * 7), 7);
                        string back = cell.Substring(0, 3);
                        string front = cell.Substring(3, 3);
                        char player = cell.Last();

                        /** Placing map data to two peace of UI C **/
                        //Base drowning texture
                        Image backimg = new Image()
                        {
                            Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                            Height = CELLHEIGHT,
                            Width = CELLWIDTH,
                            Uid = "b" + j.ToString() + ";" + (i - 1).ToString()
                        };

                        // Codes are looked up in Keys and joined to the working directory, the
                        // same absolute form LoadImage builds, so the loaded map can be saved
                        // again.
                        if (front != "000")
                        {
                            frontimg = new Image()
                            {
                                Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == front).Path)),
                                Height = CELLHEIGHT,
                                Width = CELLWIDTH,
                                Uid = "i" + j.ToString() + ";" + (i - 1).ToString()
                            };
                        }

                        // The cell's corners form its pixel rectangle: column 2 of row 1 spans
                        // (96, 48) to (144, 96).
                        if (front != "000")
                            curmap[i - 1, j] = new MapCell(   new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                                                                    new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == front).Path)),
                                                                new Point(j * CELLWIDTH, (i - 1) * CELLHEIGHT),
                                                                new Point((j + 1) * CELLWIDTH, i * CELLHEIGHT));
                        else
                            curmap[i - 1, j] = new MapCell(   new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                                                                    null,
                                                                new Point(j * CELLWIDTH, (i - 1) * CELLHEIGHT),
                                                                new Point((j + 1) * CELLWIDTH, (i) * CELLHEIGHT));
                        Canvas.SetTop(backimg, (i - 1) * CELLHEIGHT);
                        Canvas.SetLeft(backimg, j * CELLWIDTH);
                        if(frontimg != null)
                        {
                            Canvas.SetTop(frontimg, (i - 1) * CELLHEIGHT);
                            Canvas.SetLeft(frontimg, j * CELLWIDTH);
                        }
                        // The background goes in before the item, so the item draws above it, the
                        // same stacking DrowTexture keeps.
                        canvasMap.Children.Add(backimg);
                        if(frontimg!=null)
                            canvasMap.Children.Add(frontimg);

                        /** Minimap drowing **/
                        Image mbackimg = new Image()
                        {
                            Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                            Height = miniMapCellHeight,
                            Width = miniMapCellWidth,
                            Uid = "b" + j.ToString() + ";" + (i - 1).ToString()
                        };


                        // Minimap copies reuse the same Uids at minimap cell size, so later edits
                        // remove them along with the main images.
                        if (front != "000")
                        {
                            mfrontimg = new Image()
                            {
                                Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\" + Keys.SingleOrDefault(u => u.Key == front).Path)),
                                Height = miniMapCellHeight,
                                Width = miniMapCellWidth,
                                Uid = "i" + j.ToString() + ";" + (i - 1).ToString()
                            };
                        }
                        Canvas.SetTop(mbackimg, (i - 1) * miniMapCellHeight);
                        Canvas.SetLeft(mbackimg, j * miniMapCellWidth);
                        if (mfrontimg != null)
                        {
                            Canvas.SetTop(mfrontimg, (i - 1) * miniMapCellHeight);
                            Canvas.SetLeft(mfrontimg, j * miniMapCellWidth);
                        }
                        canvasMiniMap.Children.Add(mbackimg);
                        if (mfrontimg != null)
                            canvasMiniMap.Children.Add(mfrontimg);

                        count++;
                        // As in DrowChank, awaiting Task.Run lets the progress bar repaint after
                        // each cell.
                        loadbar.Value = await Task.Run(() => count);

                        frontimg = null;
                        mfrontimg = null;
                    }
                }
            // The editor's map switches to the new array only after every row has been read;
            // MAPHEIGHT and MAPWIDTH already hold the new size from the header.
            map = curmap;
            /** _______________ **/

            //Going back to main window
            MainItem.IsSelected = true;
            }
        }
    }
}
