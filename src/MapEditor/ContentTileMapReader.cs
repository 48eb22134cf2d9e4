/*
 * Converts TileData grid cells to and from text as Index|Alpha. For example, Index 5 with Alpha
 * 200 becomes "5|200", and the reader splits that back on '|'.
 */
using ContentManagement;

namespace MapEditor
{
    class ContentEndlessTileDataWriter : EndlessGridWriter<TileData>
    {
        protected override string ItemValueAsString(TileData itemValue)
        {
            return string.Format("{0}|{1}", itemValue.Index, itemValue.Alpha);
        }
    }

    class ContentEndlessTileDataReader : EndlessGridReader<TileData>
    {
        protected override TileData CreateItemFromString(string itemValue)
        {
            TileData data;
            string[] values = itemValue.Split('|');
            // ushort.Parse and byte.Parse throw on text that is not a number in range, such as an
            // alpha of 300.
            data.Index = ushort.Parse(values[0]);
            data.Alpha = byte.Parse(values[1]);
            return data;
        }
    }
}
