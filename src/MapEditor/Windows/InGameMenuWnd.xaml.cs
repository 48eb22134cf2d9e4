/*
 * Runs the in-game menu opened over a running game. It can save the current map and players to a
 * text .save file, load one back and restart the game window with it, or end the game. The
 * constructor keeps the game's map array, player list and size. SaveGame writes these three out,
 * and LoadGame replaces all three fields, which the load handler then passes to a new GameWnd.
 * Both directions translate cell images to short keys through coding.cod in the working directory,
 * whose lines pair a key with an image path; saving matches images by file name alone.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Windows.Media.Imaging;
using MapEditor.Entity;
using Button = System.Windows.Controls.Button;
using Image = System.Windows.Controls.Image;
using System.Windows.Input;

namespace MapEditor.Windows
{
    public partial class InGameMenuWnd : Window
    {
        /// <summary>
        /// Window that shows the rebuilt game after a load, through its ShowWindow method.
        /// </summary>
        private MenuWnd mainMenu;
        /// <summary>
        /// Window this menu was opened over; loading and closing set its DialogResult and close it.
        /// </summary>
        private Window parentWnd;

        /// <summary>
        /// Indexed [row, column]: the first index runs up to size.X and the second up to size.Y,
        /// and SaveGame writes one text line per first index.
        /// </summary>
        public GameMapCell[,] map;
        private List<Player> players;
        /// <summary>
        /// X is the number of rows and Y the number of cells in each row, matching the dimensions
        /// of map.
        /// </summary>
        private Point size;

        /// <summary>
        /// Key and path pairs read from coding.cod, filled by GetKeys at the start of each load.
        /// </summary>
        private List<CodeKey> Keys;
        public InGameMenuWnd(Window parentWnd , GameMapCell[,] mapData, List<Player> playersData, Point mapSizes, MenuWnd main)
        {
            InitializeComponent();
            mainMenu = main;
            this.parentWnd = parentWnd;
            map = mapData;
            players = playersData;
            size = mapSizes;
        }

        /// <summary>
        /// Rebuilds Keys from coding.cod. The first space-separated token of each line becomes the
        /// key and the last becomes the relative image path, so any tokens in between are ignored.
        /// </summary>
        private void GetKeys()
        {
            Keys = new List<CodeKey>();
            try
            {
                List<string> lines = File.ReadAllLines("coding.cod").ToList();
                foreach(string line in lines)
                {
                    string key = line.Split(' ').First();
                    string path = line.Split(' ').Last();
                    Keys.Add(new CodeKey()
                    {
                        Key = key,
                        Path = path
                    });
                }
            }
            catch (FileNotFoundException notFound)
            {
                // Only FileNotFoundException is handled here: the user is told to restore the game
                // files, and the menu window is closed.
                System.Windows.MessageBox.Show("Відсутній ігровий файл coding.cod!\nБудь ласка, оновіть клієнт, або запустіть GameChecker.exe",
                    "Відсутній файл", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                this.Close();
            }
        }        

        /// <summary>
        /// Save layout: a "width height" line, then one "fraction gold goldPerStep" line per
        /// player, then one line per map row in which each cell is a background key, an item key or
        /// "000", its cell, territory, building and unit statuses as one hex digit each, and a ";".
        /// </summary>
        private void SaveGame()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "save";
            dialog.Filter = "Game save | *.save";
            // The working directory stays the game folder, where coding.cod and Images are read.
            dialog.RestoreDirectory = true;
            DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                List<string> lines = new List<string>();
                lines.Add($"{size.X} {size.Y}");
                foreach (Player player in players)
                    lines.Add($"{(int)player.Fraction} {player.GoldStorage} {player.GoldPerStep}");

                List<CellImage> images = new List<CellImage>();

                // The key table is read again here rather than taken from Keys, so saving does not
                // depend on GetKeys having run.
                string[] codes = File.ReadAllLines("coding.cod");
                foreach (string code in codes)
                {
                    string[] keyValues = code.Split(' ');
                    string key = keyValues.First();
                    string value = keyValues.Last();
                    images.Add(new CellImage() { Key = key, Path = value });
                }

                string lineToAdd = string.Empty;
                for(int i = 0; i < size.X; i++)
                {
                    lineToAdd = string.Empty;
                    for(int y = 0; y < size.Y; y++)
                    {
                        // The image's file name is the last '/' segment of its URI. It is compared
                        // with the last '\' segment of each coding.cod path, so only file names,
                        // not folders, take part in the match.
                        string backgroundImg = map[i,y].Background.UriSource.ToString().Split('/').Last();
                        string keyBack = images.SingleOrDefault(p => p.Path.Split('\\').Last() == backgroundImg).Key;
                        lineToAdd += keyBack;
                        if (map[i,y].Item != null)
                        {
                            string itemImg = map[i,y].Item.UriSource.ToString().Split('/').Last();
                            string keyFront = images.SingleOrDefault(p => p.Path.Split('\\').Last() == itemImg).Key;
                            lineToAdd += keyFront;
                        }
                        else
                            lineToAdd += "000";
                        // Each status enum is cast to int and written in uppercase hex, in the
                        // order cell, territory, building, unit; LoadGame reads one hex digit for
                        // each, in the same order.
                        lineToAdd += $"{(int)map[i, y].CellStatus:X}{(int)map[i, y].TerritoryStatus:X}{(int)map[i, y].BuildStatus:X}{(int)map[i, y].UnitStatus:X};";
                    }
                    lines.Add(lineToAdd);
                }
                // Creating a new file or truncating an existing one leaves it empty, so the
                // appended lines become the whole file.
                if (!File.Exists(dialog.FileName))
                {
                    FileStream fs = File.Create(dialog.FileName);
                    fs.Close();
                }
                else
                {
                    FileStream fs = File.Open(dialog.FileName, FileMode.Truncate);
                    fs.Close();
                }
                File.AppendAllLines(dialog.FileName, lines);
                System.Windows.MessageBox.Show("Карта успішно збережена!", "Успішне збереження", 
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Lets the user pick a .save file and, if one is chosen, parses it into new map, players
        /// and size values. If the dialog is cancelled, the fields keep their current values.
        /// </summary>
        private void LoadGame()
        {
            List<Player> playersToAdd = new List<Player>();
            int cellWidth, cellHeight;
            GetKeys();
            OpenFileDialog dialog = new OpenFileDialog();
            int count = 0;
            dialog.InitialDirectory = Directory.GetCurrentDirectory();
            dialog.Filter = "Save files | *.save";
            dialog.RestoreDirectory = true;
            DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                
                List<string> lines = File.ReadAllLines(dialog.FileName).ToList();
                // The first line holds the row count and then the cells per row, as SaveGame
                // writes size.X and size.Y.
                int lineWidth = int.Parse(lines.FirstOrDefault().Split(' ').First());
                int lineHeight = int.Parse(lines.FirstOrDefault().Split(' ').Last());
                int start = 0;

                // Every line without ';' adds to start, which becomes the index of the first map
                // row. The size line has two tokens and adds no player, while each player line has
                // three. For example, one size line followed by three player lines gives start =
                // 4.
                foreach (string line in lines)
                {
                    if (!line.Contains(";"))
                    {
                        if (line.Split(' ').Length > 2)
                        {
                            // The tokens are fraction, gold storage and gold per step, in the
                            // order SaveGame writes them.
                            playersToAdd.Add(new Player()
                            {
                                GoldPerStep = int.Parse(line.Split(' ').ToArray()[2]),
                                GoldStorage = int.Parse(line.Split(' ').ToArray()[1]),
                                Fraction = (Territory)int.Parse(line.Split(' ').ToArray()[0])
                            });
                        }
                        start += 1;
                    }
                }

                // Cells are 48 pixels square, as in GameWnd.
                cellWidth = 48;
                cellHeight = 48;
                GameMapCell[,] mapToCreate = new GameMapCell[lineWidth, lineHeight];
                // x walks the file lines from start onward, and x - start is the row index in the
                // new map.
                for (int x = start; x < lineWidth + start; x++)
                {
                    for (int i = 0; i < lineHeight; i++)
                    {
                        // Each cell is read as a fixed 11-character block, as SaveGame writes it: a
                        // 3-character back key, a 3-character front key, four hex status digits
                        // (cell, territory, building, unit) and ';'.
                        string cellCode = lines[x].Substring(i * 11, 11);
                        string back = cellCode.Substring(0, 3);
                        string front = cellCode.Substring(3, 3);
                        // Each status character is parsed as a single hex digit, so each value
                        // lies between 0 and 15.
                        int[] status = cellCode.Substring(6, 4).Select(c => Convert.ToInt32(c.ToString(), 16)).ToArray();
                        Image backImage = new Image() 
                        {
                            Source = new BitmapImage(new System.Uri(Directory.GetCurrentDirectory() + "\\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                            Height = cellWidth,
                            Width = cellHeight,
                            Uid = $"b{i}{x - start}"
                        };
                        Image frontImage = null;
                        if (front != "000")
                        {
                            frontImage = new Image()
                            {
                                Source = new BitmapImage(new System.Uri(Directory.GetCurrentDirectory() + "\\" + Keys.SingleOrDefault(u => u.Key == front).Path)),
                                Height = cellWidth,
                                Width = cellHeight,
                                Uid = $"i{i}{x - start}"
                            };
                        }
                        // A front key of 000 gives a cell with a null item. For the cell at row 2,
                        // column 3, the corners come out as (144, 96) and (192, 144): X follows
                        // the column and Y the row.
                        if(front != "000")
                        {
                            // The points are the cell's top-left and bottom-right corners in
                            // pixels.
                            mapToCreate[x - start, i] = new GameMapCell(new BitmapImage(new System.Uri(Directory.GetCurrentDirectory() + "\\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                                new BitmapImage(new System.Uri(Directory.GetCurrentDirectory() + "\\" + Keys.SingleOrDefault(u => u.Key == front).Path)),
                                new Point(i * cellHeight, (x - start) * cellWidth),
                                new Point((i + 1) * cellHeight, (x - start + 1) * cellWidth),
                                (CellStatus)status[0], (Territory)status[1], (Building)status[2], (Unit)status[3]);
                        }
                        else
                        {
                            mapToCreate[x - start, i] = new GameMapCell(new BitmapImage(new System.Uri(Directory.GetCurrentDirectory() + "\\" + Keys.SingleOrDefault(u => u.Key == back).Path)),
                               null,
                               new Point(i * cellHeight, (x - start) * cellWidth),
                               new Point((i + 1) * cellHeight, (x - start + 1) * cellWidth),
                               (CellStatus)status[0], (Territory)status[1], (Building)status[2], (Unit)status[3]);
                        }

                    }

                }
                // The three fields are replaced together, only after the whole file has been
                // parsed. An exception partway through therefore leaves the previous game state in
                // place.
                map = mapToCreate;
                players = playersToAdd;
                size = new Point(lineWidth, lineHeight);
            }
        }

        /// <summary>
        /// Ends the game and this menu together: it marks both windows' dialogs as accepted and
        /// closes the game window before this one.
        /// </summary>
        private void CloseAll()
        {
            this.DialogResult = true;
            parentWnd.DialogResult = true;
            parentWnd.Close();
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveGame();
        }

        /// <summary>
        /// Yes saves and then loads, No loads directly, and Cancel does nothing. Both loading
        /// branches build a new GameWnd from the map, players and size fields. These hold the
        /// loaded game or, if the file dialog was cancelled, the current one.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = System.Windows.MessageBox.Show("Бажаєте зберегти нинішній прогрес гри?", "Збереження гри",
                  System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                SaveGame();
                LoadGame();
                this.DialogResult = true;
                parentWnd.DialogResult = true;
                parentWnd.Close();
                // ShowWindow shows the game modally, so this menu closes only after the new game
                // window has closed.
                mainMenu.ShowWindow(new GameWnd((int)size.X, (int)size.Y, players, map, mainMenu));
                this.Close();
            }
            else if (result == System.Windows.MessageBoxResult.No)
            {
                LoadGame();
                this.DialogResult = true;
                parentWnd.DialogResult = true;
                parentWnd.Close();
                mainMenu.ShowWindow(new GameWnd((int)size.X, (int)size.Y, players, map, mainMenu));
                this.Close();
            }
        }

        /// <summary>
        /// Closes only this menu, with an accepted result, and leaves the game window open.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;                    
            this.Close();  
        }

        /// <summary>
        /// Yes saves and then closes both the game and the menu; the user can still cancel the file
        /// dialog, and the windows close anyway. No shuts the whole application down without
        /// saving. Cancel leaves everything open.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = System.Windows.MessageBox.Show("Бажаєте зберегти нинішній прогрес гри?", "Збереження гри",
                  System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                SaveGame();
                CloseAll();
            }
            else if (result == System.Windows.MessageBoxResult.No)
                System.Windows.Application.Current.Shutdown(); 
        }
    }
}
