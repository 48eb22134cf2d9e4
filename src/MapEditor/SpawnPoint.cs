/*
 * Holds a spawn location as two float coordinates, which are zero by default or set together by
 * the two-argument constructor.
 */
using System.Drawing.Printing;

using System.Windows.Forms;

namespace MapEditor
{
  public class SpawnPoint
  {
    public float m_posX = 0;
    public float m_posY = 0;

    ///////////////////////////////////////////

    public SpawnPoint()
    {

    }

    ///////////////////////////////////////////

    public SpawnPoint(float posX, float posY)
    {
      m_posX = posX;
      m_posY = posY;
    }
  }
}
