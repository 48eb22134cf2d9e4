/*
 * Runs a turn-based territory game on a grid of GameMapCell objects and draws it twice: on a large
 * scrolling canvas and on a scaled minimap that has a viewport rectangle. One constructor builds a
 * fresh map, placing each faction's castle at random; another takes a loaded map and player list.
 * Window_Loaded then sizes the canvases and draws every cell. Left clicks on the map either place
 * the item chosen in the buy list, select a ready unit, or move that unit to capture a cell.
 * Income is shifted between the Player objects in players as this happens. Ending a turn adds
 * income, marks every unit ready again and hands control to the next player who has not lost.
 * playerGoldStorage and playerGoldPerStep are working copies of the active player's counters, so
 * they are written back into players before a turn change, a save or opening the in-game menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Forms = System.Windows.Forms;

namespace MapEditor.Windows
{
    /// <summary>
    /// Логика взаимодействия для GameWnd.xaml
    /// </summary>
    public partial class GameWnd : Window
    {
        /// <summary>
        /// Size of one cell on the main canvas in pixels. Cell [row, column] is drawn at (column *
        /// 48, row * 48), so a 32-by-32 map needs a 1536-by-1536 canvas.
        /// </summary>
        private const int CELLWIDTH = 48;
        private const int CELLHEIGHT = 48;

        /// <summary>
        /// Size of one cell on the minimap, set in InitializeCanvases from the minimap's rendered
        /// size. For example, a 200-pixel-wide minimap showing 32 columns gives 6.25.
        /// </summary>
        private double miniMapCellWidth;
        private double miniMapCellHeight;

        /// <summary>
        /// Size of the viewport rectangle on the minimap. It is the part of the map the
        /// ScrollViewer shows, measured in minimap pixels and clamped to the minimap's size.
        /// </summary>
        private double cameraRectWidth;
        private double cameraRectHeight;

        /// <summary>
        /// Scale from main-canvas pixels to minimap pixels (minimap cell size / 48). A scroll
        /// offset is multiplied by it to place the viewport rectangle, and a minimap position is
        /// divided by it to scroll the viewer.
        /// </summary>
        private double cameraHeightMultiplier;
        private double cameraWidthMultiplier;

        /// <summary>
        /// One entry per faction in play. Entry currentPlayer - 1 is the active one, and each entry
        /// holds the stored gold, income and lost flag that are swapped in and out of the working
        /// counters.
        /// </summary>
        private List<Player> players;

        /// <summary>
        /// Half the viewport rectangle's size. It is subtracted from a minimap click so the
        /// rectangle is centred on the clicked point.
        /// </summary>
        private Point cameraCentre;

        /// <summary>
        /// Indexed as [row, column], with rows counted up to MAPHEIGHT and columns up to MAPWIDTH.
        /// </summary>
        private GameMapCell[,] map;

        public int MAPWIDTH { get; set; }
        public int MAPHEIGHT { get; set; }

        /// <summary>
        /// Maps each playable faction to its terrain file name under Images\Terrain. It is used for
        /// starting land, captured cells and the faction icon. Neutral has no entry, so
        /// ActiveFaction must be one of the five listed factions or these lookups throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Territory, string> terCells = new Dictionary<Territory, string>();
        /// <summary>
        /// Unit image paths keyed by the English faction name plus a tier suffix, such as
        /// "HumansT1". The prefix must match the strings DetermineFactionName returns.
        /// </summary>
        private Dictionary<string, string> units = new Dictionary<string, string>();

        public Territory ActiveFaction { get; set; }
        /// <summary>
        /// Key prefix for the units dictionary. It is derived from ActiveFaction and has to be
        /// recomputed every time ActiveFaction changes, or the buy list and moved units would show
        /// another faction's images.
        /// </summary>
        private string activeFactionDictionaryName;

        /// <summary>
        /// Number of players. It is also the upper bound currentPlayer wraps at, so it has to equal
        /// players.Count.
        /// </summary>
        public int CountOfFactions { get; set; }
        public int MobSpeed { get; set; }

        /// <summary>
        /// Backing collection of the buy list. UpdateBuyItems replaces it with a new one after
        /// every click and turn change.
        /// </summary>
        private ObservableCollection<ListViewDataItem> currentPurchaseItems;

        /// <summary>
        /// The buy-list entry last clicked. Its Title picks the purchase: a title starting with "T"
        /// is a unit whose tier digit sits at index 1, and any other title must match one of the
        /// building names in CanvasMap_MouseUp.
        /// </summary>
        private ListViewDataItem activePurchase;
        /// <summary>
        /// Pending purchase mode. Building or Unit makes the next map click a placement; any other
        /// value makes map clicks select or move units. It goes back to Empty after each placement
        /// attempt and at the end of each turn.
        /// </summary>
        private CellStatus activePurchaseType;
        /// <summary>
        /// One-based seat number of the active player, so players[currentPlayer - 1] is that
        /// player's record.
        /// </summary>
        private int currentPlayer;

        /// <summary>
        /// Working copies of the active player's gold and income per turn. They are shown by
        /// UpdateCounters and copied to and from players[currentPlayer - 1] on every turn change.
        /// </summary>
        private int playerGoldStorage;
        private int playerGoldPerStep;

        /// <summary>
        /// Selection state for moving units. selectedUnitIndexes holds X = column and Y = row, and
        /// selectedUnitType is the unit status read when the unit was selected.
        /// </summary>
        bool isUnitSelected;
        private Point selectedUnitIndexes;
        private Unit selectedUnitType;

        /// <summary>
        /// The menu window that opened this one. It is handed on to InGameMenuWnd.
        /// </summary>
        private MenuWnd mainWindow;

        /// <summary>
        /// New-game constructor with a 32-by-32 map, the Humans faction and two players.
        /// InitializeUnits and InitializeTerCells have to run before InitializeMapData, because map
        /// generation reads terCells and may call UpdateCounters, which also reads it.
        /// </summary>
        public GameWnd(MenuWnd main)
        {
            InitializeComponent();

            mainWindow = main;
            MAPHEIGHT = 32;
            MAPWIDTH = 32;
            // The array must exist before InitializeMapData fills every element of it.
            map = new GameMapCell[MAPHEIGHT, MAPWIDTH];
            ActiveFaction = Territory.Humans;
            activeFactionDictionaryName = DetermineFactionName(ActiveFaction);
            CountOfFactions = 2;
            MobSpeed = 0;
            // Starting gold is 10, which is just enough for the cheapest items in UpdateBuyItems.
            // Base income is 5, and InitializeMapData adds the active faction's land count to it.
            playerGoldStorage = 10;
            playerGoldPerStep = 5;
            currentPlayer = 1;
            InitializeUnits();
            InitializeTerCells();
            InitializeMapData();
        }

        /// <summary>
        /// New-game constructor with a chosen map size, faction and player count. The steps run in
        /// the same order as the default constructor and for the same reasons.
        /// </summary>
        public GameWnd(int mapHeight, int mapWidth, Territory faction, int factions, int mobSpeed, MenuWnd main)
        {
            InitializeComponent();

            mainWindow = main;
            MAPHEIGHT = mapHeight;
            MAPWIDTH = mapWidth;
            // The array size comes from the arguments. GetMapPos and the placement code expect at
            // least two rows and two columns so that every neighbour they touch exists.
            map = new GameMapCell[MAPHEIGHT, MAPWIDTH];
            ActiveFaction = faction;
            activeFactionDictionaryName = DetermineFactionName(ActiveFaction);
            CountOfFactions = factions;
            MobSpeed = mobSpeed;
            playerGoldStorage = 10;
            playerGoldPerStep = 5;
            currentPlayer = 1;
            InitializeUnits();
            InitializeTerCells();
            InitializeMapData();
        }

        /// <summary>
        /// Constructor for a loaded game. The map and player list are used as given, and no
        /// generation runs. The first player in the list becomes active, and height and width must
        /// match the array's dimensions.
        /// </summary>
        public GameWnd(int height, int width, List<Player> _players, GameMapCell[,] _map, MenuWnd main)
        {
            InitializeComponent();

            mainWindow = main;
            MAPHEIGHT = height;
            MAPWIDTH = width;
            map = _map;
            players = _players;
            // Calling First on an empty list throws, so a loaded game needs at least one player.
            ActiveFaction = players.First().Fraction;
            activeFactionDictionaryName = DetermineFactionName(ActiveFaction);
            // The player count comes from the list, which keeps the wrap bound in
            // UpdateCounterNextPlayer consistent with players.
            CountOfFactions = players.Count;
            MobSpeed = 0;
            playerGoldStorage = players.First().GoldStorage;
            playerGoldPerStep = players.First().GoldPerStep;
            currentPlayer = 1;
            InitializeUnits();
            InitializeTerCells();
            // Only the counters are refreshed here; the map itself is drawn later in
            // Window_Loaded.
            UpdateCounters();
        }

        /// <summary>
        /// Runs after layout, so the ActualWidth and ActualHeight values read by InitializeCanvases
        /// are real sizes. Canvases are sized first because DrowChank places minimap images using
        /// the cell sizes computed there.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            isUnitSelected = false;
            InitializeCanvases();
            UpdateBuyItems();
            // DrowChank is async void, so this call returns at its first await. The loading
            // background below is set while the cells are still being drawn.
            DrowChank(0, 0, MAPHEIGHT, MAPWIDTH);
            try
            {
                // The background is loaded from an absolute path built from the current working
                // directory, so the Images folder must sit in whatever directory the process was
                // started from.
                loadingGrid.Background = new ImageBrush(new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\Images\\Backgrounds\\back1.jpg")));
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("Каталог Images пошкоджений!\n" +
                                "Не вдалося знайти файл back1.jpg\n" +
                                "Будь ласка, оновіть клієнт, або запустіть GameChecker.exe",
                                "Відсутній файл у каталозі Images",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);

                // Returning here avoids the Stretch line below, since no ImageBrush was assigned.
                this.Close();
                return;
            }

            (loadingGrid.Background as ImageBrush).Stretch = Stretch.Fill;
        }

        #region Initialization

        /// <summary>
        /// Метод иницилизации холстов: ставит базовые параметры дял каждого холста отдельно(Высота, Ширина, размеры ячеек и т.д.).
        /// </summary>
        private void InitializeCanvases()
        {
            // Canvas size in pixels: rows times 48 and columns times 48.
            this.canvasMap.Height = MAPHEIGHT * CELLHEIGHT;
            this.canvasMap.Width = MAPWIDTH * CELLWIDTH;

            // Dividing the minimap's rendered size by the cell counts stretches the whole map
            // across the minimap, whatever its aspect ratio.
            this.miniMapCellHeight = canvasMiniMap.ActualHeight / MAPHEIGHT;
            this.miniMapCellWidth = canvasMiniMap.ActualWidth / MAPWIDTH;

            // The viewer's visible width in whole-map cells, scaled to minimap cells. For example,
            // a 960-pixel viewer shows 20 cells, so with 6.25-pixel minimap cells the rectangle is
            // 125 wide.
            this.cameraRectWidth = MapViewer.ActualWidth / CELLWIDTH * miniMapCellWidth;
            this.cameraRectHeight = MapViewer.ActualHeight / CELLHEIGHT * miniMapCellHeight;

            // When the viewer is larger than the map, the computed rectangle would be larger than
            // the minimap, so it is limited to the minimap's size.
            if (this.cameraRectWidth > canvasMiniMap.ActualWidth) this.cameraRectWidth = this.canvasMiniMap.ActualWidth;
            if (this.cameraRectHeight > canvasMiniMap.ActualHeight) this.cameraRectHeight = this.canvasMiniMap.ActualHeight;

            // For example, 6.25 / 48 is about 0.13, so a scroll offset of 480 pixels puts the
            // rectangle about 62 pixels in.
            this.cameraHeightMultiplier = this.miniMapCellHeight / CELLHEIGHT;
            this.cameraWidthMultiplier = this.miniMapCellWidth / CELLWIDTH;

            this.cameraCentre.X = cameraRectWidth / 2.0;
            this.cameraCentre.Y = cameraRectHeight / 2.0;
        }

        /// <summary>
        /// Метод инициализации игровой карты: расстанавливает территории и игровые заставки.
        /// </summary>
        private void InitializeMapData()
        {
            // Every cell first becomes neutral and empty with one shared terrain image. Factions
            // are then chosen, and each one gets a starting castle with a small plus-shaped patch
            // of land.
            BitmapImage img = LoadImage("Images\\Terrain\\hive0.png");
            for (int i = 0; i < MAPHEIGHT; i++)
            {
                for (int j = 0; j < MAPWIDTH; j++)
                {
                    // The two Points are built as (row * 48, column * 48) and ((row + 1) * 48,
                    // (column + 1) * 48). For cell [1, 2] that gives (48, 96) and (96, 144).
                    map[i, j] = new GameMapCell(img, null,
                                                new Point(i * CELLHEIGHT, j * CELLWIDTH),
                                                new Point((i + 1) * CELLHEIGHT, (j + 1) * CELLWIDTH),
                                                CellStatus.Empty,
                                                Territory.Neutral,
                                                Building.None,
                                                Unit.None);
                }
            }

            // The active faction is always first, so players[0] ends up as the active player.
            // Other factions are drawn from enum values 1 to 5 until the list has CountOfFactions
            // distinct entries. The loop only ends when the counter equals CountOfFactions, so the
            // count needs to be at least 2 and no larger than the number of distinct factions
            // available.
            List<Territory> factions = new List<Territory>();
            factions.Add(ActiveFaction);
            int counter = 1;
            // The seed is the current tick count truncated to int, so separate games get different
            // layouts.
            Random rnd = new Random((int)DateTime.Now.Ticks);
            do
            {
                Territory newFaction = (Territory)rnd.Next(1, 6);
                if (!factions.Contains(newFaction))
                {
                    factions.Add(newFaction);
                    ++counter;
                }
            }
            while (counter != CountOfFactions);

            // For each faction, random cells are tried until one fits. A cell fits when it and all
            // its in-bounds orthogonal neighbours are still neutral. Because the check excludes
            // cells already given to earlier factions, starting areas never overlap.
            for (int n = 0; n < CountOfFactions; n++)
            {
                // Rejected cells are remembered as (column, row), so a rejected cell is not
                // checked again. The list starts empty for every faction.
                List<Point> excludedInitialPoints = new List<Point>();
                while (true)
                {
                    int w = rnd.Next(0, MAPWIDTH);
                    int h = rnd.Next(0, MAPHEIGHT);

                    if (excludedInitialPoints.Contains(new Point(w, h))) continue;

                    // GetMapPos says which neighbours exist. Each case below checks and claims
                    // only those, so an edge cell never indexes outside the array.
                    MapPos position = GetMapPos(h, w);
                    string cell = string.Format(@"Images\Terrain\{0}", terCells[factions[n]]);
                    switch (position)
                    {
                        // Corner case: only the cells below and to the right exist, so the patch
                        // has three cells.
                        case MapPos.TopLeft:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h + 1, w].TerritoryStatus == Territory.Neutral && map[h, w + 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h + 1, w].Background = LoadImage(cell);
                                    map[h, w + 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h + 1, w].TerritoryStatus = factions[n];
                                    map[h, w + 1].TerritoryStatus = factions[n];
                                    // The centre cell becomes the faction's city: castle image,
                                    // City building, Building cell status and the CanDestroy unit
                                    // status that building cells also get in CanvasMap_MouseUp.
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    // The cell is recorded so it is skipped from now on, and
                                    // continue draws a new random cell without reaching the final
                                    // break.
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.Top:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h + 1, w].TerritoryStatus == Territory.Neutral && map[h, w - 1].TerritoryStatus == Territory.Neutral && map[h, w + 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h + 1, w].Background = LoadImage(cell);
                                    map[h, w - 1].Background = LoadImage(cell);
                                    map[h, w + 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h + 1, w].TerritoryStatus = factions[n];
                                    map[h, w - 1].TerritoryStatus = factions[n];
                                    map[h, w + 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.TopRight:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h, w - 1].TerritoryStatus == Territory.Neutral && map[h + 1, w].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h, w - 1].Background = LoadImage(cell);
                                    map[h + 1, w].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h, w - 1].TerritoryStatus = factions[n];
                                    map[h + 1, w].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.MiddleLeft:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h + 1, w].TerritoryStatus == Territory.Neutral && map[h - 1, w].TerritoryStatus == Territory.Neutral && map[h, w + 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h + 1, w].Background = LoadImage(cell);
                                    map[h - 1, w].Background = LoadImage(cell);
                                    map[h, w + 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h + 1, w].TerritoryStatus = factions[n];
                                    map[h - 1, w].TerritoryStatus = factions[n];
                                    map[h, w + 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        // Interior case: all four neighbours exist, so the patch has five cells.
                        case MapPos.Center:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h - 1, w].TerritoryStatus == Territory.Neutral && map[h + 1, w].TerritoryStatus == Territory.Neutral && map[h, w - 1].TerritoryStatus == Territory.Neutral && map[h, w + 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h - 1, w].Background = LoadImage(cell);
                                    map[h + 1, w].Background = LoadImage(cell);
                                    map[h, w - 1].Background = LoadImage(cell);
                                    map[h, w + 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h - 1, w].TerritoryStatus = factions[n];
                                    map[h + 1, w].TerritoryStatus = factions[n];
                                    map[h, w - 1].TerritoryStatus = factions[n];
                                    map[h, w + 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.MiddleRight:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h + 1, w].TerritoryStatus == Territory.Neutral && map[h - 1, w].TerritoryStatus == Territory.Neutral && map[h, w - 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h + 1, w].Background = LoadImage(cell);
                                    map[h - 1, w].Background = LoadImage(cell);
                                    map[h, w - 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h + 1, w].TerritoryStatus = factions[n];
                                    map[h - 1, w].TerritoryStatus = factions[n];
                                    map[h, w - 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.BottomLeft:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h - 1, w].TerritoryStatus == Territory.Neutral && map[h, w + 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h - 1, w].Background = LoadImage(cell);
                                    map[h, w + 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h - 1, w].TerritoryStatus = factions[n];
                                    map[h, w + 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.Bottom:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h - 1, w].TerritoryStatus == Territory.Neutral && map[h, w - 1].TerritoryStatus == Territory.Neutral && map[h, w + 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h - 1, w].Background = LoadImage(cell);
                                    map[h, w - 1].Background = LoadImage(cell);
                                    map[h, w + 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h - 1, w].TerritoryStatus = factions[n];
                                    map[h, w - 1].TerritoryStatus = factions[n];
                                    map[h, w + 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        case MapPos.BottomRight:
                            {
                                if (map[h, w].TerritoryStatus == Territory.Neutral && map[h - 1, w].TerritoryStatus == Territory.Neutral && map[h, w - 1].TerritoryStatus == Territory.Neutral)
                                {
                                    map[h, w].Background = LoadImage(cell);
                                    map[h - 1, w].Background = LoadImage(cell);
                                    map[h, w - 1].Background = LoadImage(cell);
                                    map[h, w].TerritoryStatus = factions[n];
                                    map[h - 1, w].TerritoryStatus = factions[n];
                                    map[h, w - 1].TerritoryStatus = factions[n];
                                    map[h, w].BuildStatus = Building.City;
                                    map[h, w].Item = LoadImage(@"Images\Buildings\castle.png");
                                    map[h, w].CellStatus = CellStatus.Building;
                                    map[h, w].UnitStatus = Unit.CanDestroy;
                                }
                                else
                                {
                                    excludedInitialPoints.Add(new Point(w, h));
                                    continue;
                                }
                                break;
                            }
                        default: break;
                    }

                    // Reached only after a successful placement, or through the default case. It
                    // leaves the retry loop for this faction.
                    break;
                }
            }

            // Players are created in faction-list order, which keeps currentPlayer = 1 pointing at
            // the active faction.
            players = new List<Player>();
            foreach (var faction in factions)
            {
                players.Add(new Player(faction));
                // Each player's income grows by its land count. For the active faction, the
                // working income (5 at start) is raised by the same amount, and the display is
                // refreshed.
                int gold = players.Last().CountLands(map, MAPHEIGHT, MAPWIDTH);

                if (players.Last().Fraction == ActiveFaction)
                {
                    playerGoldPerStep += gold;
                    UpdateCounters();
                }

                players.Last().GoldPerStep += gold;
            }
        }

        /// <summary>
        /// Метод иницилизации юнитов: делает коллекцию с именами групп и их путями.
        /// </summary>
        private void InitializeUnits()
        {
            // Twenty entries: four tiers for each of the five factions. UpdateBuyItems and unit
            // moves build keys like "MagesT3" from activeFactionDictionaryName.
            units.Add("HumansT1", @"Images\Humans\Pikeman.png");
            units.Add("HumansT2", @"Images\Humans\Archer.png");
            units.Add("HumansT3", @"Images\Humans\Swordman.png");
            units.Add("HumansT4", @"Images\Humans\Champion.png");

            units.Add("DemonsT1", @"Images\Demons\red_devil.png");
            units.Add("DemonsT2", @"Images\Demons\fiend.png");
            units.Add("DemonsT3", @"Images\Demons\pit_fiend.png");
            units.Add("DemonsT4", @"Images\Demons\balrug.png");

            units.Add("DragonsT1", @"Images\Dragons\draco-green.png");
            units.Add("DragonsT2", @"Images\Dragons\draco-pale.png");
            units.Add("DragonsT3", @"Images\Dragons\draco-red.png");
            units.Add("DragonsT4", @"Images\Dragons\draco-black.png");

            units.Add("UndeadT1", @"Images\Undead\guardian_mummy.png");
            units.Add("UndeadT2", @"Images\Undead\vampire.png");
            units.Add("UndeadT3", @"Images\Undead\lich.png");
            units.Add("UndeadT4", @"Images\Undead\skeleton_dragon.png");

            units.Add("MagesT1", @"Images\Mages\frederick.png");
            units.Add("MagesT2", @"Images\Mages\mara.png");
            units.Add("MagesT3", @"Images\Mages\dispater.png");
            units.Add("MagesT4", @"Images\Mages\azrael.png");
        }

        /// <summary>
        /// Метод иницилизации стандартных территорий для рас: демонов, человеческой, драконей, магов и нежитей.
        /// </summary>
        private void InitializeTerCells()
        {
            // One terrain file per playable faction. Captured cells are repainted with the
            // capturer's file, and the faction icon shows it too.
            terCells.Add(Territory.Demons, "floor_nerves0.png");
            terCells.Add(Territory.Dragons, "swamp0.png");
            terCells.Add(Territory.Humans, "rect_gray0.png");
            terCells.Add(Territory.Mages, "lair0.png");
            terCells.Add(Territory.Undead, "pebble_brown0.png");
        }

        /// <summary>
        /// Метод обхода клеток с заставками: для каждой заставки-здания выводит её имя.
        /// </summary>
        private void InitializeCellStatuses()
        {
            // Walks every cell. For each item whose URI contains "Buildings", it shows a message
            // with the text after the last '/' of the URI, cut at the first '}'.
            foreach (var cell in map)
            {
                if (cell.Item != null)
                {
                    string itemPath = cell.Item.UriSource.ToString();
                    if (itemPath.Contains("Buildings"))
                    {
                        string itemName = itemPath.Split('/').Last();
                        itemName = itemName.Split('}').First();
                        MessageBox.Show(itemName);
                    }
                }
            }
        }

        #endregion Initialization

        #region Private Helpers

        /// <summary>
        /// Метод определения, к какой группе относится ячейка массима
        /// </summary>
        /// <param name="y">Индекс строки</param>
        /// <param name="x">Индекс столбца</param>
        /// <returns>Номер группы</returns>
        private MapPos GetMapPos(int y, int x)
        {
            // Corners and edges are tested before the interior, so each valid index pair lands in
            // exactly one group. On a 32-by-32 map, (0, 5) is Top, (5, 31) is MiddleRight, and
            // (31, 31) falls to the final else as BottomRight. Indexes outside the map are not
            // checked.
            if (y == 0 && x == 0) // Левый верхний угол
                return MapPos.TopLeft;
            else if ((y == 0) && (x > 0 && x < MAPWIDTH - 1)) // Верхняя сторона без краёв
                return MapPos.Top;
            else if (y == 0 && x == MAPWIDTH - 1) // Правый верхний угол
                return MapPos.TopRight;
            else if ((y > 0 && y < MAPHEIGHT - 1) && x == 0) // Левая сторона без краёв
                return MapPos.MiddleLeft;
            else if ((y > 0 && y < MAPHEIGHT - 1) && (x > 0 && x < MAPWIDTH - 1)) // Непосредственно внутреннее пространство поля
                return MapPos.Center;
            else if ((y > 0 && y < MAPHEIGHT - 1) && x == MAPWIDTH - 1) // Правая сторона без краёв
                return MapPos.MiddleRight;
            else if ((y == MAPHEIGHT - 1) && x == 0) // Левый нижний угол
                return MapPos.BottomLeft;
            else if ((y == MAPHEIGHT - 1) && (x > 0 && x < MAPWIDTH - 1)) // Нижняя сторона без краёв
                return MapPos.Bottom;
            else // Нижний правый угол
                return MapPos.BottomRight;
        }

        /// <summary>
        /// Метод инициализации коллекции ячеек для покупки
        /// </summary>
        private void InitializeBuyItems()
        {
            // Creates an empty buy collection and binds the list to it.
            currentPurchaseItems = new ObservableCollection<ListViewDataItem>();
            listViewBuy.ItemsSource = currentPurchaseItems;
        }

        /// <summary>
        /// Метод, который добавляет элемент в коллекцию ячеек для покупки
        /// </summary>
        /// <param name="imgPath">Путь к изображению</param>
        /// <param name="name">Подпись, которая отображается в окне</param>
        private void AddNewBuyItem(string imgPath, string name)
        {
            // The image is loaded from a path relative to the working directory. If the file is
            // missing, LoadImage shows an error and returns null.
            var item = new ListViewDataItem()
            {
                ImageData = LoadImage(imgPath),
                Title = name,
            };

            // The item goes into the current collection, and the list is pointed at that
            // collection again.
            currentPurchaseItems.Add(item);
            listViewBuy.ItemsSource = currentPurchaseItems;
        }

        /// <summary>
        /// Метод обновления ячеек для покупки
        /// </summary>
        private void UpdateBuyItems()
        {
            // Rebuilds the buy list from the current gold, using cumulative thresholds. For
            // example, with 25 gold the list holds the T1 unit, the farm, the tower and the T2
            // unit.
            currentPurchaseItems = new ObservableCollection<ListViewDataItem>();

            if (playerGoldStorage >= 10)
            {
                string imgPath = units[activeFactionDictionaryName + "T1"];
                // The unit's label is its tier plus its file name without folder or extension. For
                // example, Images\Humans\Archer.png becomes "T2 Archer", and CanvasMap_MouseUp
                // reads the tier digit at index 1.
                string name = "T1 " + imgPath.Split('\\').Last().Split('.').First();
                AddNewBuyItem(imgPath, name);
                // Building labels must match the case strings in CanvasMap_MouseUp exactly, since
                // those strings choose the price and income.
                AddNewBuyItem(@"Images\Buildings\farm.png", "Ферма");
            }

            if (playerGoldStorage >= 15)
            {
                AddNewBuyItem(@"Images\Buildings\tower.png", "Вежа");
            }

            if (playerGoldStorage >= 20)
            {
                string imgPath = units[activeFactionDictionaryName + "T2"];
                string name = "T2 " + imgPath.Split('\\').Last().Split('.').First();
                AddNewBuyItem(imgPath, name);
            }
            if (playerGoldStorage >= 30)
            {
                string imgPath = units[activeFactionDictionaryName + "T3"];
                string name = "T3 " + imgPath.Split('\\').Last().Split('.').First();
                AddNewBuyItem(imgPath, name);
            }
            if (playerGoldStorage >= 40)
            {
                string imgPath = units[activeFactionDictionaryName + "T4"];
                string name = "T4 " + imgPath.Split('\\').Last().Split('.').First();
                AddNewBuyItem(imgPath, name);
            }
            if (playerGoldStorage >= 50)
            {
                // The city costs 50 and adds 20 income, matching the 20 that DecreaseGoldByBuild
                // removes when a city is destroyed.
                AddNewBuyItem(@"Images\Buildings\castle.png", "Місто");
            }

            listViewBuy.ItemsSource = currentPurchaseItems;
        }

        /// <summary>
        /// Метод обновления счётчиков: заставки фракции, её названия и золота(текущего и прирост)
        /// </summary>
        private void UpdateCounters()
        {
            // Shows the working counters. Positive income gets a "+" prefix; zero and negative
            // values are shown as they are.
            lbGold.Content = playerGoldStorage.ToString() + " ";
            lbFaction.Content = GetDisplayFactionName(ActiveFaction);
            imgFaction.Source = LoadImage(@"Images\Terrain\" + terCells[ActiveFaction]);
            if (playerGoldPerStep > 0)
                lbGoldSpeed.Content = "+" + playerGoldPerStep.ToString() + " ";
            else lbGoldSpeed.Content = playerGoldPerStep.ToString() + " ";
        }

        /// <summary>
        /// Метод смены игрока. Заносит все значения текущего игрока в список, генерит нового активного игрока.
        /// </summary>
        private void UpdateCounterNextPlayer()
        {
            // The outgoing player loses when their gold has gone negative, or when CountLands
            // finds no land for them on the map. The gold check sees the value after
            // btnEndStep_Click has added this turn's income.
            if (playerGoldStorage < 0 || players[currentPlayer - 1].CountLands(map, MAPHEIGHT, MAPWIDTH) == 0)
            {
                string factionName = GetDisplayFactionName(players[currentPlayer - 1].Fraction);
                MessageBox.Show(string.Format("Фракція {0} програла", factionName),
                    "Програш фракції",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                players[currentPlayer - 1].IsLost = true;
            }

            // The working counters are stored back into the outgoing player's record before they
            // are overwritten with the next player's values.
            players[currentPlayer - 1].GoldStorage = playerGoldStorage;
            players[currentPlayer - 1].GoldPerStep = playerGoldPerStep;

            // Moves to the next seat that has not lost, in a circle, with seats numbered from 1.
            // When only one such seat is left, its faction is declared the winner and the window
            // closes.
            do
            {
                ++currentPlayer;
                if (currentPlayer > CountOfFactions) currentPlayer = 1;
            }
            while (players[currentPlayer - 1].IsLost);
            // The count is taken after the outgoing player may have been marked lost. Once only
            // one player is left, that player is announced as the winner and the window is closed
            // with a true dialog result.
            if (players.Count(p => !p.IsLost) == 1)
            {
                string factionName = GetDisplayFactionName(players[currentPlayer - 1].Fraction);
                MessageBox.Show(string.Format("Фракція {0} перемогла", factionName), "Перемога",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                DialogResult = true;
                this.Close();
            }

            // The next player's stored counters become the working copies.
            playerGoldStorage = players[currentPlayer - 1].GoldStorage;
            playerGoldPerStep = players[currentPlayer - 1].GoldPerStep;

            ActiveFaction = players[currentPlayer - 1].Fraction;

            lbFaction.Content = GetDisplayFactionName(ActiveFaction);
            imgFaction.Source = LoadImage(@"Images\Terrain\" + terCells[ActiveFaction]);
            lbGold.Content = playerGoldStorage.ToString() + " ";
            // Income is written here without the "+" prefix. btnEndStep_Click calls UpdateCounters
            // right after, which rewrites it in the usual format.
            lbGoldSpeed.Content = playerGoldPerStep.ToString() + " ";

            // The key prefix is refreshed so the buy list and unit images follow the new active
            // faction.
            activeFactionDictionaryName = DetermineFactionName(ActiveFaction);
        }

        /// <summary>
        /// Метод получения названия фракции на английском языке.
        /// </summary>
        /// <param name="faction">Перечисление фракций</param>
        /// <returns>Название фракции на английском</returns>
        private string DetermineFactionName(Territory faction)
        {
            // Returns the English name that prefixes the units keys. Anything other than the five
            // factions gives "Neutral", which has no units entries.
            if (faction == Territory.Demons) return "Demons";
            else if (faction == Territory.Dragons) return "Dragons";
            else if (faction == Territory.Humans) return "Humans";
            else if (faction == Territory.Mages) return "Mages";
            else if (faction == Territory.Undead) return "Undead";
            else return "Neutral";
        }

        /// <summary>
        /// Метод получения фракции на украинском языке
        /// </summary>
        /// <param name="faction">Активная фракция</param>
        /// <returns>Название фракции на украинском</returns>
        private string GetDisplayFactionName(Territory faction)
        {
            // Returns the Ukrainian name used in the win and loss messages and on the faction
            // label. Any other value gives the neutral name.
            if (faction == Territory.Demons) return "Демонів";
            else if (faction == Territory.Dragons) return "Драконів";
            else if (faction == Territory.Humans) return "Людей";
            else if (faction == Territory.Mages) return "Магів";
            else if (faction == Territory.Undead) return "Нежиті";
            else return "Нейтралів";
        }

        /// <summary>
        /// Метод ленивой загрузки, который рисует чанки(части поля) на холсты(игровой и минимап) и обновляет ынтерфейс юзверя
        /// </summary>
        /// <param name="hStart">Индекс строки от которой начинается чанк</param>
        /// <param name="wStart">Индекс столбца от которого начинается чанк</param>
        /// <param name="hEnd">Индекс строки от которой завершается чанк</param>
        /// <param name="wEnd">Индекс столбца от которого завершается чанк</param>
        private async void DrowChank(int hStart, int wStart, int hEnd, int wEnd)
        {
            // The progress maximum is hEnd * wEnd, which equals the number of cells drawn only
            // when both starts are 0, as in the Window_Loaded call (32 * 32 = 1024).
            loadbar.Maximum = hEnd * wEnd;
            int count = 0;
            for (int i = hStart; i < hEnd; i++)
            {
                // Each cell adds four Images: a background and an item on each canvas. The
                // background goes first so the item is drawn above it, because later Canvas
                // children render on top. Uids are "b" or "i" followed by "column;row", such as
                // "b3;7". Remove* methods find elements by these Uids.
                for (int j = wStart; j < wEnd; j++)
                {
                    // Switches to the loading tab while cells are drawn; MainItem is selected
                    // again once all cells are done.
                    LoadItem.IsSelected = true;
                    Image img = new Image()
                    {
                        Source = map[i, j].Background,
                        Width = CELLWIDTH,
                        Height = CELLHEIGHT,
                        Uid = "b" + j.ToString() + ";" + i.ToString()
                    };
                    Canvas.SetLeft(img, j * CELLWIDTH);
                    Canvas.SetTop(img, i * CELLHEIGHT);
                    canvasMap.Children.Add(img);

                    Image mImg = new Image()
                    {
                        Source = map[i, j].Background,
                        Width = miniMapCellWidth,
                        Height = miniMapCellHeight,
                        Uid = "b" + j.ToString() + ";" + i.ToString()
                    };
                    Canvas.SetLeft(mImg, j * miniMapCellWidth);
                    Canvas.SetTop(mImg, i * miniMapCellHeight);
                    canvasMiniMap.Children.Add(mImg);

                    // The item Image is added even when the cell has no item, so every cell always
                    // has an "i" element.
                    Image itemImg = new Image()
                    {
                        Source = map[i, j].Item,
                        Width = CELLWIDTH,
                        Height = CELLHEIGHT,
                        Uid = "i" + j.ToString() + ";" + i.ToString()
                    };
                    Canvas.SetLeft(itemImg, j * CELLWIDTH);
                    Canvas.SetTop(itemImg, i * CELLHEIGHT);
                    canvasMap.Children.Add(itemImg);

                    Image mItemImg = new Image()
                    {
                        Source = map[i, j].Item,
                        Width = miniMapCellWidth,
                        Height = miniMapCellHeight,
                        Uid = "i" + j.ToString() + ";" + i.ToString()
                    };
                    Canvas.SetLeft(mItemImg, j * miniMapCellWidth);
                    Canvas.SetTop(mItemImg, i * miniMapCellHeight);
                    canvasMiniMap.Children.Add(mItemImg);

                    // Each await returns control to the UI thread's dispatcher, so the progress
                    // bar can repaint between cells. The increment runs on the thread pool, but
                    // the awaits run one at a time, so count is never updated by two threads at
                    // once.
                    loadbar.Value = await Task.Run(() => ++count);
                }
            }
            MainItem.IsSelected = true;
        }

        /// <summary>
        /// Метод загрузки изображения
        /// </summary>
        /// <param name="imgName">Путь до изображения, начиная с корневой папки проекта(вывести в открытом окне См. свойства) и до его имени</param>
        /// <returns>Объект класса BitmapImage</returns>
        private BitmapImage LoadImage(string imgName)
        {
            // Builds an absolute path from the working directory. If the file is missing, it shows
            // an error naming just the file, closes the window and returns null, so callers may
            // get null.
            BitmapImage img = null;
            try
            {
                img = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\" + imgName));
            }
            catch (FileNotFoundException)
            {
                // Keeps only the part after the last backslash for the message, such as "farm.png"
                // from Images\Buildings\farm.png.
                string fileName = imgName.Split('\\').Last();
                MessageBox.Show(string.Format("Каталог Images пошкоджений!\n" +
                                "Не вдалося знайти файл {0}\n" +
                                "Будь ласка, оновіть клієнт, або запустіть GameChecker.exe",
                                fileName),
                                "Відсутній файл у каталозі Images",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);

                this.Close();
            }
            return img;
        }

        #endregion Private Helpers

        #region Camera Handlers

        /// <summary>
        /// Метод отображения области(на основе прямоугольника видимости поля, рисует его на сетке и заставляет холст "хватаеться" за него, т.е. забирает все манипуляции на зад(перетаскывание и прокрутку)
        /// </summary>
        private void DrowCamera(double horizontalScroll, double verticalScroll)
        {
            // Places the viewport rectangle from the main viewer's scroll offsets. For example, an
            // offset of 960 times a 0.13 multiplier puts it about 125 minimap pixels in. The
            // rectangle then replaces the previous one.
            Rectangle camera = new Rectangle()
            {
                Stroke = Brushes.Pink,
                StrokeThickness = 2,
                Width = this.cameraRectWidth,
                Height = this.cameraRectHeight,
                Uid = "camera"
            };

            Canvas.SetLeft(camera, horizontalScroll * cameraWidthMultiplier);
            Canvas.SetTop(camera, verticalScroll * cameraHeightMultiplier);

            UIElement oldCamera = null;

            // The old rectangle is found by its "camera" Uid and removed only after the loop,
            // since removing a child inside the foreach would change the collection being
            // enumerated.
            foreach (UIElement child in canvasMiniMap.Children)
                if (child.Uid == "camera")
                {
                    oldCamera = child;
                    break;
                }
            if (oldCamera != null) canvasMiniMap.Children.Remove(oldCamera);
            canvasMiniMap.Children.Add(camera);
        }

        /// <summary>
        /// Centres the viewport rectangle on a minimap point, clamped so it stays inside the
        /// minimap. It then scrolls the main viewer to match by dividing the minimap position by
        /// the multiplier.
        /// </summary>
        private void DrowCamera(Point clickPos)
        {
            Rectangle camera = new Rectangle()
            {
                Stroke = Brushes.Pink,
                StrokeThickness = 2,
                Width = this.cameraRectWidth,
                Height = this.cameraRectHeight,
                Uid = "camera"
            };

            // For example, with a 125-by-100 rectangle, a click at (100, 30) gives (37.5, -20). Y
            // is then clamped to 0, so the rectangle's top edge sits on the minimap's top edge.
            double positionX = clickPos.X - this.cameraCentre.X;
            double positionY = clickPos.Y - this.cameraCentre.Y;
            if (positionX < 0) positionX = 0;
            else if (positionX >= this.canvasMiniMap.ActualWidth - this.cameraRectWidth) positionX = this.canvasMiniMap.ActualWidth - this.cameraRectWidth;

            if (positionY < 0) positionY = 0;
            else if (positionY >= this.canvasMiniMap.ActualHeight - this.cameraRectHeight) positionY = this.canvasMiniMap.ActualHeight - this.cameraRectHeight;

            Canvas.SetLeft(camera, positionX);
            Canvas.SetTop(camera, positionY);

            UIElement oldCamera = null;

            foreach (UIElement child in canvasMiniMap.Children)
                if (child.Uid == "camera")
                {
                    oldCamera = child;
                    break;
                }
            if (oldCamera != null) canvasMiniMap.Children.Remove(oldCamera);
            canvasMiniMap.Children.Add(camera);

            // The scroll handler is detached while the viewer is scrolled and attached again
            // afterwards. The removal matches the attached delegate because delegates with the
            // same target and method compare equal.
            this.MapViewer.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(MapViewer_ScrollChanged));

            // Converts back to main-canvas pixels. For example, 60 minimap pixels divided by a
            // 0.125 multiplier is 480.
            this.MapViewer.ScrollToHorizontalOffset(positionX * (1 / this.cameraWidthMultiplier));
            this.MapViewer.ScrollToVerticalOffset(positionY * (1 / this.cameraHeightMultiplier));

            this.MapViewer.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(MapViewer_ScrollChanged));
        }

        #endregion Camera Handlers

        #region Events

        #region Map Work Events

        /// <summary>
        /// Keeps the minimap rectangle in step with scrolling done in the main viewer.
        /// </summary>
        private void MapViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            DrowCamera(this.MapViewer.ContentHorizontalOffset, this.MapViewer.ContentVerticalOffset);
        }

        /// <summary>
        /// Dragging on the minimap with the left button held moves the viewport continuously;
        /// releasing the button places it once more at the final point.
        /// </summary>
        private void canvasMiniMap_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DrowCamera(e.GetPosition(sender as Canvas));
            }
        }

        private void canvasMiniMap_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DrowCamera(e.GetPosition(sender as Canvas));
            }
        }

        /// <summary>
        /// Works only when the sender is a ListViewItem that is already selected. The clicked entry
        /// becomes the pending purchase, and a title starting with "T" is treated as a unit.
        /// </summary>
        private void listViewTextures_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
            if (item != null && item.IsSelected)
            {
                var newPurchaseItem = item.DataContext as ListViewDataItem;

                activePurchase = newPurchaseItem;

                if (newPurchaseItem.Title.StartsWith("T"))
                    activePurchaseType = CellStatus.Unit;
                else activePurchaseType = CellStatus.Building;
            }
        }

        /// <summary>
        /// Метод получения ячейки массива
        /// </summary>
        /// <param name="coords">Положение ячейки на холсте</param>
        /// <returns>Требуемая ячейка</returns>
        private GameMapCell GetMapCell(Point coords)
        {
            // A click at y=0 to 47 falls into row 0 and y=48 into row 1. Indexes above the last
            // row or column are clamped to it. Negative coordinates are not clamped.
            int h = (int)(coords.Y / CELLHEIGHT);
            if (h >= MAPHEIGHT) h = MAPHEIGHT - 1;

            int w = (int)(coords.X / CELLWIDTH);
            if (w >= MAPWIDTH) w = MAPWIDTH - 1;
            return map[h, w];
        }

        /// <summary>
        /// Same clamped conversion as GetMapCell, but it returns the indexes as (X = column, Y =
        /// row), the layout the Uids and selectedUnitIndexes use.
        /// </summary>
        private Point GetMapCellIndexes(Point coords)
        {
            int h = (int)(coords.Y / CELLHEIGHT);
            if (h >= MAPHEIGHT) h = MAPHEIGHT - 1;

            int w = (int)(coords.X / CELLWIDTH);
            if (w >= MAPWIDTH) w = MAPWIDTH - 1;
            return new Point(w, h);
        }

        /// <summary>
        /// Метод рисовки текстуры(Не фона поля, а заставок, вроде зданий, камней и т.д.)
        /// </summary>
        /// <param name="pos">Положение ячейки, которую требуется залить, на холсте</param>
        /// <param name="img">Заставка</param>
        private void DrowTexture(Point pos, BitmapImage img)
        {
            // Takes a canvas pixel position, converts it to indexes, and draws the item on both
            // canvases. It then stores the image as the cell's Item. No existing "i" element is
            // removed first, so a cell that already shows an item needs RemoveTexture beforehand.
            Point itemPos = GetMapCellIndexes(pos);
            double y = itemPos.Y;
            double x = itemPos.X;
            Image ground = new Image()
            {
                Source = img,
                Width = CELLWIDTH,
                Height = CELLHEIGHT,
                Uid = "i" + x.ToString() + ";" + y.ToString()
            };
            Canvas.SetLeft(ground, x * CELLWIDTH);
            Canvas.SetTop(ground, y * CELLHEIGHT);
            canvasMap.Children.Add(ground);

            Image mGround = new Image()
            {
                Source = img,
                Width = miniMapCellWidth,
                Height = miniMapCellHeight,
                Uid = "i" + x.ToString() + ";" + y.ToString()
            };
            Canvas.SetLeft(mGround, x * miniMapCellWidth);
            Canvas.SetTop(mGround, y * miniMapCellHeight);
            canvasMiniMap.Children.Add(mGround);
            map[(int)y, (int)x].Item = img;
        }

        /// <summary>
        /// Метод удаления заставки
        /// </summary>
        /// <param name="pos">Положение ячейки, которую требуется очистить, на холсте</param>
        private void RemoveTexture(Point pos)
        {
            // Unlike DrowTexture, pos here is already (column, row) indexes, not canvas pixels.
            // Only the first "i" element found on each canvas is removed, and the cell's Item is
            // then cleared.
            Point itemPos = pos;
            UIElement elementToRemove = null;
            foreach (UIElement el in canvasMap.Children)
            {
                if (el.Uid == "i" + itemPos.X.ToString() + ";" + itemPos.Y.ToString())
                {
                    elementToRemove = el;
                    break;
                }
            }
            canvasMap.Children.Remove(elementToRemove);

            UIElement mElementToRemove = null;
            foreach (UIElement el in canvasMiniMap.Children)
            {
                if (el.Uid == "i" + itemPos.X.ToString() + ";" + itemPos.Y.ToString())
                {
                    mElementToRemove = el;
                    break;
                }
            }
            canvasMiniMap.Children.Remove(mElementToRemove);

            map[(int)pos.Y, (int)pos.X].Item = null;
        }

        /// <summary>
        /// Метод рисовки текстуры фона поля
        /// </summary>
        /// <param name="pos">Позиция ячейки</param>
        /// <param name="img">Текстура фона</param>
        private void DrowBackground(Point pos, BitmapImage img)
        {
            // Same as DrowTexture but with a "b" Uid, and it sets the cell's Background. The new
            // image is added last, so it is drawn over the item image of the same cell.
            Point itemPos = GetMapCellIndexes(pos);
            double y = itemPos.Y;
            double x = itemPos.X;
            Image ground = new Image()
            {
                Source = img,
                Width = CELLWIDTH,
                Height = CELLHEIGHT,
                Uid = "b" + x.ToString() + ";" + y.ToString()
            };
            Canvas.SetLeft(ground, x * CELLWIDTH);
            Canvas.SetTop(ground, y * CELLHEIGHT);
            canvasMap.Children.Add(ground);

            Image mGround = new Image()
            {
                Source = img,
                Width = miniMapCellWidth,
                Height = miniMapCellHeight,
                Uid = "b" + x.ToString() + ";" + y.ToString()
            };
            Canvas.SetLeft(mGround, x * miniMapCellWidth);
            Canvas.SetTop(mGround, y * miniMapCellHeight);
            canvasMiniMap.Children.Add(mGround);
            map[(int)y, (int)x].Background = img;
        }

        /// <summary>
        /// Метод удаления фона
        /// </summary>
        /// <param name="pos">Позиция ячейки</param>
        private void RemoveBackground(Point pos)
        {
            // pos is (column, row) indexes. Only the first "b" element found on each canvas is
            // removed.
            Point itemPos = pos;
            UIElement elementToRemove = null;
            foreach (UIElement el in canvasMap.Children)
            {
                if (el.Uid == "b" + itemPos.X.ToString() + ";" + itemPos.Y.ToString())
                {
                    elementToRemove = el;
                    break;
                }
            }
            canvasMap.Children.Remove(elementToRemove);

            UIElement mElementToRemove = null;
            foreach (UIElement el in canvasMiniMap.Children)
            {
                if (el.Uid == "b" + itemPos.X.ToString() + ";" + itemPos.Y.ToString())
                {
                    mElementToRemove = el;
                    break;
                }
            }
            canvasMiniMap.Children.Remove(mElementToRemove);

            map[(int)pos.Y, (int)pos.X].Item = null;
        }

        /// <summary>
        /// Метод изучения окресностей на предмет соответствия владельца
        /// </summary>
        /// <param name="coords">Координаты на холсте</param>
        /// <param name="owner">Владалек территории</param>
        /// <returns>Результат на соответствие</returns>
        private bool isOurTerritory(Point coords, Territory owner)
        {
            // True when the cell itself or any in-bounds orthogonal neighbour belongs to owner, so
            // units can only move onto own land or land bordering it. For example, an interior
            // cell whose left neighbour is owned returns true even if the cell is an enemy's.
            Point position = GetMapCellIndexes(coords);
            int h = (int)position.Y;
            int w = (int)position.X;

            switch (GetMapPos(h, w))
            {
                case MapPos.TopLeft:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h + 1, w].TerritoryStatus == owner || map[h, w + 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.Top:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h + 1, w].TerritoryStatus == owner || map[h, w - 1].TerritoryStatus == owner || map[h, w + 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.TopRight:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h + 1, w].TerritoryStatus == owner || map[h, w - 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.MiddleLeft:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h + 1, w].TerritoryStatus == owner || map[h - 1, w].TerritoryStatus == owner || map[h, w + 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.Center:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h + 1, w].TerritoryStatus == owner || map[h, w + 1].TerritoryStatus == owner) ||
                            (map[h - 1, w].TerritoryStatus == owner || map[h, w - 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.MiddleRight:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h + 1, w].TerritoryStatus == owner || map[h - 1, w].TerritoryStatus == owner || map[h, w - 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.BottomLeft:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h - 1, w].TerritoryStatus == owner || map[h, w + 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.Bottom:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h, w + 1].TerritoryStatus == owner || map[h - 1, w].TerritoryStatus == owner || map[h, w - 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                case MapPos.BottomRight:
                    {
                        if ((map[h, w].TerritoryStatus == owner || map[h - 1, w].TerritoryStatus == owner || map[h, w - 1].TerritoryStatus == owner))
                            return true;
                        else return false;
                    }
                default: return false;
            }
        }

        /// <summary>
        /// Уменьшает доход игрока, если у него разрушают здание
        /// </summary>
        /// <param name="destroyedBuilding">Разрушенное здание</param>
        /// <param name="owner">Владелец территории, у которого разрушили здание</param>
        private void DecreaseGoldByBuild(Building destroyedBuilding, Territory owner)
        {
            // Lowers the owning player's stored income: 5 for a farm and 20 for a city, matching
            // what those buildings added when bought. Other buildings change nothing. The owner
            // must have exactly one entry in players, since SingleOrDefault throws on duplicates.
            Player destroyedPlayer = players.SingleOrDefault(g => g.Fraction == owner);

            if (destroyedBuilding == Building.Farm) destroyedPlayer.GoldPerStep -= 5;
            else if (destroyedBuilding == Building.City) destroyedPlayer.GoldPerStep -= 20;
        }

        /// <summary>
        /// Увеличивает доход игрока, у которого убили юнита, на стоимость содержания этого юнита
        /// </summary>
        /// <param name="killedUnit">Убитый юнит</param>
        /// <param name="owner">Владелец территории, на которой стоит убитый юнит</param>
        private void AddGoldByUnit(Unit killedUnit, Territory owner)
        {
            // Gives the owner back the upkeep of a lost unit, whether it had moved or not: 1, 5,
            // 15 or 45 for tiers 1 to 4. These are the same amounts taken from income when each
            // tier is bought.
            Player newMoneyPlayer = players.SingleOrDefault(g => g.Fraction == owner);

            if (killedUnit == Unit.UnitT1 || killedUnit == Unit.UnitT1Moved) newMoneyPlayer.GoldPerStep += 1;
            else if (killedUnit == Unit.UnitT2 || killedUnit == Unit.UnitT2Moved) newMoneyPlayer.GoldPerStep += 5;
            else if (killedUnit == Unit.UnitT3 || killedUnit == Unit.UnitT3Moved) newMoneyPlayer.GoldPerStep += 15;

            if (killedUnit == Unit.UnitT4 || killedUnit == Unit.UnitT4Moved) newMoneyPlayer.GoldPerStep += 45;
        }

        #endregion Map Work Events

        #region Main Events

        /// <summary>
        /// Handles a left click on the map in one of three ways. With a pending building or unit
        /// purchase, it places it. Otherwise it either selects a ready unit or moves the selected
        /// one. The counters and buy list are refreshed after every mouse-up.
        /// </summary>
        private void CanvasMap_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Point clickPoint = e.GetPosition(sender as Canvas);
            if (e.ChangedButton == MouseButton.Left)
            {
                GameMapCell cell = GetMapCell(clickPoint);

                if (activePurchaseType == CellStatus.Building)
                {
                    // A building needs an empty cell owned by the active faction with no building.
                    // A failed check cancels the purchase instead of keeping it pending.
                    if (cell.BuildStatus == Building.None && cell.CellStatus == CellStatus.Empty && cell.TerritoryStatus == ActiveFaction)
                    {
                        // The image is drawn before the price is checked against the title. A
                        // title that matches no case leaves the picture and cell statuses set with
                        // no charge and the purchase still pending.
                        DrowTexture(clickPoint, activePurchase.ImageData);
                        cell.UnitStatus = Unit.CanDestroy;
                        cell.CellStatus = CellStatus.Building;

                        switch (activePurchase.Title)
                        {
                            case "Ферма":
                                {
                                    // Farm: costs 10 gold and adds 5 income.
                                    playerGoldStorage -= 10;
                                    playerGoldPerStep += 5;
                                    cell.BuildStatus = Building.Farm;
                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                            case "Вежа":
                                {
                                    // Tower: costs 15 gold and adds no income.
                                    playerGoldStorage -= 15;
                                    cell.BuildStatus = Building.Tower;

                                    Point positions = GetMapCellIndexes(clickPoint);
                                    int h = (int)positions.Y;
                                    int w = (int)positions.X;

                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                            case "Місто":
                                {
                                    playerGoldStorage -= 50;
                                    playerGoldPerStep += 20;
                                    cell.BuildStatus = Building.City;

                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                        }
                    }
                    else activePurchaseType = CellStatus.Empty;
                }
                else if (activePurchaseType == CellStatus.Unit)
                {
                    // A unit needs an empty cell owned by the active faction with no unit. The
                    // tier digit at index 1 of the title, such as '3' in "T3 lich", picks the
                    // case.
                    if (cell.CellStatus == CellStatus.Empty && cell.TerritoryStatus == ActiveFaction && cell.UnitStatus == Unit.None)
                    {
                        DrowTexture(clickPoint, activePurchase.ImageData);

                        cell.CellStatus = CellStatus.Unit;
                        switch (activePurchase.Title[1])
                        {
                            case '1':
                                {
                                    // Tier 1 costs 10 gold and 1 income per turn. The unit starts
                                    // in the Moved state, so it cannot act until btnEndStep_Click
                                    // makes it ready. CantPlace keeps buildings off the cell.
                                    playerGoldStorage -= 10;
                                    playerGoldPerStep -= 1;
                                    cell.UnitStatus = Unit.UnitT1Moved;
                                    cell.BuildStatus = Building.CantPlace;

                                    Point positions = GetMapCellIndexes(clickPoint);
                                    int h = (int)positions.Y;
                                    int w = (int)positions.X;

                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                            case '2':
                                {
                                    // Tier 2 costs 20 gold and 5 income per turn.
                                    playerGoldStorage -= 20;
                                    playerGoldPerStep -= 5;
                                    cell.UnitStatus = Unit.UnitT2Moved;
                                    cell.BuildStatus = Building.CantPlace;

                                    Point positions = GetMapCellIndexes(clickPoint);
                                    int h = (int)positions.Y;
                                    int w = (int)positions.X;

                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                            case '3':
                                {
                                    // Tier 3 costs 30 gold and 15 income per turn.
                                    playerGoldStorage -= 30;
                                    playerGoldPerStep -= 15;
                                    cell.UnitStatus = Unit.UnitT3Moved;
                                    cell.BuildStatus = Building.CantPlace;

                                    Point positions = GetMapCellIndexes(clickPoint);
                                    int h = (int)positions.Y;
                                    int w = (int)positions.X;

                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                            case '4':
                                {
                                    // Tier 4 costs 40 gold and 45 income per turn. Its upkeep
                                    // alone can push income negative, which can then make gold
                                    // negative and end the game for this player at the next turn
                                    // change.
                                    playerGoldStorage -= 40;
                                    playerGoldPerStep -= 45;
                                    cell.UnitStatus = Unit.UnitT4Moved;
                                    cell.BuildStatus = Building.CantPlace;

                                    Point positions = GetMapCellIndexes(clickPoint);
                                    int h = (int)positions.Y;
                                    int w = (int)positions.X;

                                    activePurchaseType = CellStatus.Empty;
                                    break;
                                }
                        }
                    }
                    else activePurchaseType = CellStatus.Empty;
                }
                else
                {
                    // A unit that has already acted this turn cannot be selected; clicking it only
                    // clears the pending purchase mode.
                    if (cell.UnitStatus == Unit.UnitT1Moved || cell.UnitStatus == Unit.UnitT2Moved || cell.UnitStatus == Unit.UnitT3Moved || cell.UnitStatus == Unit.UnitT4Moved)
                    {
                        activePurchaseType = CellStatus.Empty;
                    }
                    else if (!isUnitSelected && cell.CellStatus == CellStatus.Unit && cell.UnitStatus != Unit.UnitT1Moved
                        && cell.UnitStatus != Unit.UnitT2Moved && cell.UnitStatus != Unit.UnitT3Moved && cell.UnitStatus != Unit.UnitT4Moved && cell.TerritoryStatus == ActiveFaction)
                    {
                        isUnitSelected = true;
                        selectedUnitIndexes = GetMapCellIndexes(clickPoint);
                        selectedUnitType = cell.UnitStatus;
                    }
                    else if (isUnitSelected && cell.UnitStatus != Unit.CantPlace)
                    {
                        Point cellPos = GetMapCellIndexes(clickPoint);
                        int h = (int)cellPos.Y;
                        int w = (int)cellPos.X;

                        if (cellPos != selectedUnitIndexes && isOurTerritory(clickPoint, ActiveFaction))
                        {
                            int selectedH = (int)selectedUnitIndexes.Y;
                            int selectedW = (int)selectedUnitIndexes.X;

                            GameMapCell selectedCell = map[selectedH, selectedW];
                            // Read before any change, because the capture code sets
                            // TerritoryStatus to the active faction.
                            bool wasNotOurLand = cell.TerritoryStatus != ActiveFaction;
                            // Tier 1 may move when the target lacks a unit or lacks a building.
                            // Higher tiers can also attack enemy cells holding weaker things: tier
                            // 2 hits tier-1 units and farms, tier 3 adds tier-2 units and towers,
                            // and tier 4 hits any unit or building.
                            if (selectedUnitType == Unit.UnitT1 && (cell.UnitStatus == Unit.None || cell.BuildStatus == Building.None))
                            {
                                // Removes the unit's image from the cell it is leaving.
                                RemoveTexture(selectedUnitIndexes);
                                RemoveTexture(selectedUnitIndexes);

                                // An enemy or neutral cell is repainted with the active faction's
                                // terrain. The previous owner loses 1 income if they are a player,
                                // so for a neutral cell no player is found and nothing is taken.
                                if (cell.TerritoryStatus != ActiveFaction)
                                {
                                    RemoveBackground(cellPos);
                                    DrowBackground(clickPoint, LoadImage(@"Images\Terrain\" + terCells[ActiveFaction]));

                                    Player destroyedPlayer = players.SingleOrDefault(g => g.Fraction == cell.TerritoryStatus);
                                    if (destroyedPlayer != null) destroyedPlayer.GoldPerStep -= 1;
                                }

                                // Runs while TerritoryStatus still names the previous owner, so
                                // the building's income loss or the unit's upkeep refund goes to
                                // that player. For example, destroying an enemy farm lowers that
                                // player's income by 5.
                                if (cell.CellStatus == CellStatus.Building) DecreaseGoldByBuild(cell.BuildStatus, cell.TerritoryStatus);
                                else if (cell.CellStatus == CellStatus.Unit) AddGoldByUnit(cell.UnitStatus, cell.TerritoryStatus);
                                // The source cell is cleared before the check two lines below,
                                // which therefore sees it as empty.
                                selectedCell.CellStatus = CellStatus.Empty;
                                selectedCell.BuildStatus = Building.None;
                                selectedCell.UnitStatus = Unit.None;

                                // After the capture, any old unit or building image on the target
                                // is removed. The mover's image is then drawn there, and the unit
                                // is set to Moved so it cannot act again this turn.
                                cell.TerritoryStatus = ActiveFaction;
                                if (cell.TerritoryStatus == ActiveFaction && (cell.UnitStatus != Unit.None || cell.BuildStatus != Building.None)) RemoveTexture(new Point(w, h));
                                if (selectedCell.UnitStatus != Unit.None || selectedCell.BuildStatus != Building.None) RemoveTexture(selectedUnitIndexes);

                                // The image comes from the active faction's tier-1 entry, so a
                                // unit always appears in its owner's art.
                                DrowTexture(clickPoint, LoadImage(units[string.Format("{0}T1", activeFactionDictionaryName)]));

                                cell.UnitStatus = Unit.UnitT1Moved;
                                cell.CellStatus = CellStatus.Unit;
                                cell.BuildStatus = Building.CantPlace;
                            }
                            else if (selectedUnitType == Unit.UnitT2 && ((cell.UnitStatus == Unit.None || cell.BuildStatus == Building.None)
                                ||
                                ((cell.UnitStatus == Unit.UnitT1 || cell.UnitStatus == Unit.UnitT1Moved || cell.BuildStatus == Building.Farm) && cell.TerritoryStatus != ActiveFaction)))
                            {
                                RemoveTexture(selectedUnitIndexes);
                                RemoveTexture(selectedUnitIndexes);

                                if (cell.TerritoryStatus != ActiveFaction)
                                {
                                    RemoveBackground(cellPos);
                                    DrowBackground(clickPoint, LoadImage(@"Images\Terrain\" + terCells[ActiveFaction]));

                                    Player destroyedPlayer = players.SingleOrDefault(g => g.Fraction == cell.TerritoryStatus);
                                    if (destroyedPlayer != null) destroyedPlayer.GoldPerStep -= 1;
                                }

                                if (cell.CellStatus == CellStatus.Building) DecreaseGoldByBuild(cell.BuildStatus, cell.TerritoryStatus);
                                else if (cell.CellStatus == CellStatus.Unit) AddGoldByUnit(cell.UnitStatus, cell.TerritoryStatus);
                                selectedCell.CellStatus = CellStatus.Empty;
                                selectedCell.BuildStatus = Building.None;
                                selectedCell.UnitStatus = Unit.None;

                                cell.TerritoryStatus = ActiveFaction;
                                if (cell.TerritoryStatus == ActiveFaction && (cell.UnitStatus != Unit.None || cell.BuildStatus != Building.None)) RemoveTexture(new Point(w, h));
                                if (selectedCell.UnitStatus != Unit.None || selectedCell.BuildStatus != Building.None) RemoveTexture(selectedUnitIndexes);

                                DrowTexture(clickPoint, LoadImage(units[string.Format("{0}T2", activeFactionDictionaryName)]));

                                cell.UnitStatus = Unit.UnitT2Moved;
                                cell.CellStatus = CellStatus.Unit;
                                cell.BuildStatus = Building.CantPlace;
                            }
                            else if (selectedUnitType == Unit.UnitT3 && ((cell.UnitStatus == Unit.None || cell.BuildStatus == Building.None)
                                ||
                                ((cell.UnitStatus == Unit.UnitT1 || cell.UnitStatus == Unit.UnitT1Moved || cell.UnitStatus == Unit.UnitT2 || cell.UnitStatus == Unit.UnitT2Moved || cell.BuildStatus == Building.Farm || cell.BuildStatus == Building.Tower) && cell.TerritoryStatus != ActiveFaction)))
                            {
                                RemoveTexture(selectedUnitIndexes);
                                RemoveTexture(selectedUnitIndexes);

                                if (cell.TerritoryStatus != ActiveFaction)
                                {
                                    RemoveBackground(cellPos);
                                    DrowBackground(clickPoint, LoadImage(@"Images\Terrain\" + terCells[ActiveFaction]));

                                    Player destroyedPlayer = players.SingleOrDefault(g => g.Fraction == cell.TerritoryStatus);
                                    if (destroyedPlayer != null) destroyedPlayer.GoldPerStep -= 1;
                                }

                                if (cell.CellStatus == CellStatus.Building) DecreaseGoldByBuild(cell.BuildStatus, cell.TerritoryStatus);
                                else if (cell.CellStatus == CellStatus.Unit) AddGoldByUnit(cell.UnitStatus, cell.TerritoryStatus);
                                selectedCell.CellStatus = CellStatus.Empty;
                                selectedCell.BuildStatus = Building.None;
                                selectedCell.UnitStatus = Unit.None;

                                cell.TerritoryStatus = ActiveFaction;
                                if (cell.TerritoryStatus == ActiveFaction && (cell.UnitStatus != Unit.None || cell.BuildStatus != Building.None)) RemoveTexture(new Point(w, h));
                                if (selectedCell.UnitStatus != Unit.None || selectedCell.BuildStatus != Building.None) RemoveTexture(selectedUnitIndexes);

                                DrowTexture(clickPoint, LoadImage(units[string.Format("{0}T3", activeFactionDictionaryName)]));

                                cell.UnitStatus = Unit.UnitT3Moved;
                                cell.CellStatus = CellStatus.Unit;
                                cell.BuildStatus = Building.CantPlace;
                            }
                            else if (selectedUnitType == Unit.UnitT4 && ((cell.UnitStatus == Unit.None || cell.BuildStatus == Building.None)
                                ||
                                ((cell.UnitStatus == Unit.UnitT1 || cell.UnitStatus == Unit.UnitT1Moved || cell.UnitStatus == Unit.UnitT2 || cell.UnitStatus == Unit.UnitT2Moved || cell.UnitStatus == Unit.UnitT3 || cell.UnitStatus == Unit.UnitT3Moved || cell.UnitStatus == Unit.UnitT4 || cell.UnitStatus == Unit.UnitT4Moved || cell.BuildStatus == Building.Farm || cell.BuildStatus == Building.Tower || cell.BuildStatus == Building.City) && cell.TerritoryStatus != ActiveFaction)))
                            {
                                RemoveTexture(selectedUnitIndexes);
                                RemoveTexture(selectedUnitIndexes);

                                if (cell.TerritoryStatus != ActiveFaction)
                                {
                                    RemoveBackground(cellPos);
                                    DrowBackground(clickPoint, LoadImage(@"Images\Terrain\" + terCells[ActiveFaction]));

                                    Player destroyedPlayer = players.SingleOrDefault(g => g.Fraction == cell.TerritoryStatus);
                                    if (destroyedPlayer != null) destroyedPlayer.GoldPerStep -= 1;
                                }

                                if (cell.CellStatus == CellStatus.Building) DecreaseGoldByBuild(cell.BuildStatus, cell.TerritoryStatus);
                                else if (cell.CellStatus == CellStatus.Unit) AddGoldByUnit(cell.UnitStatus, cell.TerritoryStatus);
                                selectedCell.CellStatus = CellStatus.Empty;
                                selectedCell.BuildStatus = Building.None;
                                selectedCell.UnitStatus = Unit.None;

                                cell.TerritoryStatus = ActiveFaction;
                                if (cell.TerritoryStatus == ActiveFaction && (cell.UnitStatus != Unit.None || cell.BuildStatus != Building.None)) RemoveTexture(new Point(w, h));
                                if (selectedCell.UnitStatus != Unit.None || selectedCell.BuildStatus != Building.None) RemoveTexture(selectedUnitIndexes);

                                DrowTexture(clickPoint, LoadImage(units[string.Format("{0}T4", activeFactionDictionaryName)]));

                                cell.UnitStatus = Unit.UnitT4Moved;
                                cell.CellStatus = CellStatus.Unit;
                                cell.BuildStatus = Building.CantPlace;
                            }

                            // The mover gains 1 income only when its unit moved onto a cell that
                            // was not its land, matching the 1 taken from the cell's previous owner.
                            if (wasNotOurLand && cell.TerritoryStatus == ActiveFaction) ++playerGoldPerStep;

                            // Selection ends after any move attempt that passed the position
                            // check, even when no tier rule matched.
                            isUnitSelected = false;
                        }
                    }
                }
            }
            // Refreshing the buy list here keeps it in line with the gold left after a purchase.
            UpdateCounters();
            UpdateBuyItems();
        }

        /// <summary>
        /// Yes saves and then closes, No closes without saving, and Cancel leaves the game running.
        /// </summary>
        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Ви бажаєте зберегтися?", "", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            switch (result)
            {
                case MessageBoxResult.Yes:
                    {
                        var dialog = new Forms.SaveFileDialog();

                        dialog.AddExtension = true;
                        dialog.DefaultExt = "save";
                        dialog.Filter = "Game save | *.save";
                        dialog.RestoreDirectory = true;

                        var dialogResult = dialog.ShowDialog();

                        if (dialogResult == Forms.DialogResult.OK)
                        {
                            // The game save that InGameMenuWnd writes and loads: a line with the
                            // height and width, one line per player ("fraction gold income"), then
                            // one line per row. Each cell is a background code, an item code or
                            // "000", the four statuses as hex digits, and a ";" terminator.
                            List<string> mapData = new List<string>();
                            string mapLine = string.Empty;
                            mapData.Add($"{MAPHEIGHT} {MAPWIDTH}");
                            // Saves the stored player values, with the active player's current
                            // counters copied there first.
                            players[currentPlayer - 1].GoldStorage = playerGoldStorage;
                            players[currentPlayer - 1].GoldPerStep = playerGoldPerStep;
                            foreach (var player in players)
                            {
                                mapData.Add($"{(int)player.Fraction} {player.GoldStorage} {player.GoldPerStep}");
                            }

                            List<Entity.CellImage> codedData = new List<Entity.CellImage>();
                            // Read from the working directory. Each line is split on spaces into
                            // its first token (the code) and its last token (the image path).
                            // Every background and item file name on the map must appear there
                            // exactly once, because SingleOrDefault is used and its Key is read
                            // directly.
                            string[] cods = File.ReadAllLines("coding.cod");

                            foreach (var codeString in cods)
                            {
                                string key = codeString.Split(' ').First();
                                string path = codeString.Split(' ').Last();

                                codedData.Add(new Entity.CellImage { Key = key, Path = path });
                            }

                            for (int h = 0; h < MAPHEIGHT; h++)
                            {
                                mapLine = string.Empty;
                                for (int w = 0; w < MAPWIDTH; w++)
                                {
                                    // A file URI's string form uses '/', so the last segment is
                                    // the bare file name. It is compared with the last backslash
                                    // segment of each coded path.
                                    string back = map[h, w].Background.UriSource.ToString().Split('/').Last();
                                    string key = codedData.SingleOrDefault(u => u.Path.Split('\\').Last() == back).Key;
                                    mapLine += key;

                                    if (map[h, w].Item != null)
                                    {
                                        back = map[h, w].Item.UriSource.ToString().Split('/').Last();
                                        key = codedData.SingleOrDefault(u => u.Path.Split('\\').Last() == back).Key;
                                        mapLine += key;
                                    }
                                    else mapLine += "000";

                                    // Each status is written as hexadecimal with no padding. A
                                    // cell is one digit per status only while every value stays
                                    // below 16, such as "1100;" for statuses 1, 1, 0, 0.
                                    mapLine += $"{(int)map[h, w].CellStatus:X}{(int)map[h, w].TerritoryStatus:X}{(int)map[h, w].BuildStatus:X}{(int)map[h, w].UnitStatus:X};";
                                }
                                mapData.Add(mapLine);
                            }

                            // Creating or truncating first means AppendAllLines writes into an
                            // empty file, so the result holds only this save.
                            if (!File.Exists(dialog.FileName))
                                File.Open(dialog.FileName, FileMode.Create).Dispose();
                            else File.Open(dialog.FileName, FileMode.Truncate).Dispose();

                            File.AppendAllLines(dialog.FileName, mapData);
                            MessageBox.Show("Карта успішно збережена!",
                                "Успішне збереження",
                                MessageBoxButton.OK,
                                MessageBoxImage.Information);
                        }
                        // The window closes with a true result whether or not the save dialog was
                        // confirmed.
                        DialogResult = true;

                        this.Close();
                        break;
                    }
                case MessageBoxResult.No:
                    DialogResult = true;
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// The outgoing player's income is added before UpdateCounterNextPlayer stores the counters
        /// and checks for loss. For example, with 3 gold and -5 income the result is -2, and that
        /// player loses.
        /// </summary>
        private void btnEndStep_Click(object sender, RoutedEventArgs e)
        {
            playerGoldStorage += playerGoldPerStep;
            isUnitSelected = false;
            // A pending purchase is not passed on to the next player.
            activePurchaseType = CellStatus.Empty;
            // Every moved unit on the map becomes ready again, including units of other factions.
            foreach (var cell in map)
            {
                if (cell.UnitStatus == Unit.UnitT1Moved) cell.UnitStatus = Unit.UnitT1;
                else if (cell.UnitStatus == Unit.UnitT2Moved) cell.UnitStatus = Unit.UnitT2;
                else if (cell.UnitStatus == Unit.UnitT3Moved) cell.UnitStatus = Unit.UnitT3;
                else if (cell.UnitStatus == Unit.UnitT4Moved) cell.UnitStatus = Unit.UnitT4;
            }
            // Hands control to the next player who has not lost and loads their counters. The
            // display and buy list are then redrawn for them.
            UpdateCounterNextPlayer();
            UpdateCounters();
            UpdateBuyItems();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Space ends the turn through the same handler as the button; the handler does not
            // read its arguments.
            if (e.Key == Key.Space) btnEndStep_Click(new object(), null);
            else if(e.Key == Key.Escape)
            {
                // The in-game menu gets the live map and players, plus the size as (height,
                // width). The active player's counters are stored first, so a save holds them.
                players[currentPlayer - 1].GoldStorage = playerGoldStorage;
                players[currentPlayer - 1].GoldPerStep = playerGoldPerStep;
                InGameMenuWnd gameMenu = new InGameMenuWnd(this, map, players, new Point(MAPHEIGHT, MAPWIDTH), mainWindow);
                gameMenu.ShowDialog();
            }
        }

        #endregion Main Events

        #endregion Events
    }
}
