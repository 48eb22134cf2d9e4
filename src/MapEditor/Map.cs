/*
 * Enumerations that give the map editor its vocabulary: nine positions in a three-by-three layout,
 * what a cell holds, unit tiers, building kinds and territory factions.
 */
using static System.Windows.Application;

namespace MapEditor
{
    public enum MapPos
    {
        TopLeft,
        Top,
        TopRight,
        MiddleLeft,
        Center,
        MiddleRight,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum CellStatus
    {
        Empty,
        Unit,
        Building,
        Mob,
    }

    public enum Unit
    {
        None,
        CantPlace,
        UnitT1,
        UnitT2,
        UnitT3,
        UnitT4,
        /// <summary>
        /// Each tier has its own Moved member, so a single Unit value holds both the tier and the
        /// moved state.
        /// </summary>
        UnitT1Moved,
        UnitT2Moved,
        UnitT3Moved,
        UnitT4Moved,
        CanDestroy,
    }

    public enum Building
    {
        None,
        CantPlace,
        City,
        Farm,
        Tower
    }

    public enum Territory
    {
        Neutral,
        Humans,
        Demons,
        Dragons,
        Undead,
        Mages
    }
}
