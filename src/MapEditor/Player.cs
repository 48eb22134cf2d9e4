/*
 * Tracks a player's gold income, gold savings, faction and defeat flag. CountLands scans a game
 * map and counts the cells owned by this faction.
 */
namespace MapEditor
{
    public class Player
    {
        private int goldPerStep;
        private int goldStorage;
        private Territory fraction;
        private bool isLost;

        public int GoldPerStep
        {
            get { return goldPerStep; }
            set { goldPerStep = value; }
        }
        public int GoldStorage
        {
            get { return goldStorage; }
            set { goldStorage = value; }
        }
        public Territory Fraction
        {
            get { return fraction; }
            set { fraction = value; }
        }
        public bool IsLost
        {
            get { return isLost; }
            set { isLost = value; }
        }


        /// <summary>
        /// A player created with a faction starts with 10 gold stored and earns 5 per step.
        /// </summary>
        public Player(Territory fraction)
        {
            goldPerStep = 5;
            goldStorage = 10;
            this.fraction = fraction;
            isLost = false;
        }

        /// <summary>
        /// Leaves both gold values at zero and the faction at the Territory enum's zero value.
        /// </summary>
        public Player()
        {
           isLost = false;
        }


        /// <summary>
        /// Scans height rows by width columns, which must fit the array and hold no null cells; a
        /// 2-by-3 map with four matching cells gives 4.
        /// </summary>
        public int CountLands(GameMapCell[,] map, int height, int width)//Метод для подсчёта территорий игрока
        {
            int count = 0;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                    if (map[i, j].TerritoryStatus == fraction)
                        count++;
            }

            return count;
        }
    }
}
