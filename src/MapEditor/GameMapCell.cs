/*
 * Extends MapCell with game state: occupancy, owning territory, building and unit. The four states
 * are plain fields behind read-write properties, so callers can change any of them at any time
 * after construction.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace MapEditor
{
    public class GameMapCell : MapCell
    {
        private CellStatus cellStatus;
        private Territory terStatus;
        private Building buildStatus;
        private Unit unitStatus;

        public CellStatus CellStatus { get { return cellStatus; } set { cellStatus = value; } }
        public Territory TerritoryStatus { get { return terStatus; } set { terStatus = value; } }
        public Building BuildStatus { get { return buildStatus; } set { buildStatus = value; } }
        public Unit UnitStatus { get { return unitStatus; } set { unitStatus = value; } }
        /// <summary>
        /// Starts a fresh cell as empty, neutral, with no building and no unit, leaving images and
        /// corner points to MapCell.
        /// </summary>
        public GameMapCell(BitmapImage bottomImg, BitmapImage topImg, Point coord1, Point coord2) : base(bottomImg, topImg, coord1, coord2)
        {
            cellStatus = CellStatus.Empty;
            terStatus = Territory.Neutral;
            buildStatus = Building.None;
            unitStatus = Unit.None;
        }

        /// <summary>
        /// Sets all four states from the arguments without checks, so any combination is accepted
        /// as given.
        /// </summary>
        public GameMapCell(BitmapImage bottomImg, BitmapImage topImg, Point coord1, Point coord2, CellStatus cellStat, Territory terStat, Building buildStat,
            Unit unitStat) : base(bottomImg, topImg, coord1, coord2)
        {
            cellStatus = cellStat;
            terStatus = terStat;
            buildStatus = buildStat;
            unitStatus = unitStat;
        }
    }
}
