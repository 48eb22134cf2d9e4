/*
 * Map point with a float position and links to the previous and next nodes, where -1 means none.
 */
namespace MapEditor
{
	public class PathNode
	{
		public float			m_posX = 0;
		public float			m_posY = 0;
		public int				m_prevNodeIndex = -1;
		public int				m_nextNodeIndex = -1;

		public PathNode()
		{
		}

		public PathNode(float posX, float posY)
		{
			m_posX = posX;
			m_posY = posY;
		}
	}
}
