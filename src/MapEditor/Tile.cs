/*
 * Holds one cell's tile-set image index, -1 meaning none, and its selection flag.
 */
namespace MapEditor
{
	public class Tile
	{
		public int bmpIndex = -1;

		public bool bSelected = false;

		public Tile()
		{
		}

		public Tile(int tileSetIndex)
		{
			bmpIndex = tileSetIndex;
		}
	}
}
