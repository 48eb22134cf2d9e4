/*
 * Keeps an editable list of path nodes placed on a tile map, together with a list of selected node
 * indices, and links nodes into chains through each node's next and previous indices. Mouse
 * positions are turned into map pixels by adding the tile manager's scroll offsets; hits are then
 * tested against a box sized from the node bitmap. Initialize must run first, because every other
 * method reads the tile manager or the bitmap it stores. Nodes are drawn over a copy of the
 * picture box image, and they are written to or read from a binary "PATH" frame.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace MapEditor
{
  public class PathNodeManager
  {
    // Path Nodes
    Image  m_defBmp             = null;
    /// <summary>
    /// Holds PathNode objects; links between nodes are positions in this list, so removing a node
    /// means renumbering every link.
    /// </summary>
    ArrayList m_pathPointArray  = new ArrayList();
    /// <summary>
    /// Holds int indices into m_pathPointArray in click order; LinkUpSelectedNodes uses only the
    /// first entry, and the same index can appear more than once.
    /// </summary>
    ArrayList m_selectedPoints  = new ArrayList();
    string m_name               = "";

    TileMapManager m_tmManager  = null;

    public PathNodeManager()
    {

    }

    /////////////////////////////////

    public void Initialize(ref TileMapManager tmManager, ref Image defBmp, string defName)
    {
      // Both lists are emptied, so a repeated call starts over with no nodes.
      ClearPoints();
      ClearSelectedPoints();

      m_tmManager = tmManager;
      m_defBmp    = defBmp;
      ((Bitmap)m_defBmp).MakeTransparent(Color.Fuchsia);
      m_name      = defName;
    }

    /////////////////////////////////

    public PointF GetPathNodeXY(int mX, int mY)
    {
      // Scales a map pixel by one tile's size, doubles it and subtracts 1, then flips Y; with
      // 64x64 tiles, (32,16) gives 0.5,0.25, then 1,0.5, then 0,-0.5, and finally (0,0.5).
      PointF p = new Point(0,0);
      p.X = ((float)(mX)/(float)m_tmManager.tsManager.tileImageList.ImageSize.Width);
      p.Y = ((float)(mY)/(float)m_tmManager.tsManager.tileImageList.ImageSize.Height);

      p.X *= 2.0f;
      p.Y *= 2.0f;

      p.X -= 1.0f;
      p.Y -= 1.0f;

      p.Y = -p.Y;

      return p;
    }

    /////////////////////////////////////////////

    public void AddPathNode(Point mousePos)
    {
      // Adding the scroll offset turns the view-relative mouse position into a map pixel position.
      int mX = (m_tmManager.mXTileOffset+(mousePos.X));
      int mY = (m_tmManager.mYTileOffset+(mousePos.Y));

      // Positions past the map's pixel size are rejected, but a position exactly equal to pWidth
      // or pHeight still passes.
      if (mX > m_tmManager.pWidth || mY > m_tmManager.pHeight)
      {
        return;
      }

      m_pathPointArray.Add(new PathNode(mX, mY));
    }

    /////////////////////////////////////////////

    public int CheckForPathNode(Point mousePos)
    {
      // What tile did they select?
      int mX = (m_tmManager.mXTileOffset+(mousePos.X));
      int mY = (m_tmManager.mYTileOffset+(mousePos.Y));

      if (mX > m_tmManager.pWidth || mY > m_tmManager.pHeight)
      {
        return -1;
      }

      // The hit box reaches one full bitmap width and height on each side of the node's position,
      // and its edges are exclusive.
      int pSmallWidth = m_defBmp.Width;
      int pSmallHeight = m_defBmp.Height;

      for(int i = 0; i < m_pathPointArray.Count; i++)
      {
        if (mX < (((PathNode)m_pathPointArray[i]).m_posX+pSmallWidth) &&
            mX > (((PathNode)m_pathPointArray[i]).m_posX-pSmallWidth) &&
            mY < (((PathNode)m_pathPointArray[i]).m_posY+pSmallHeight) &&
            mY > (((PathNode)m_pathPointArray[i]).m_posY-pSmallHeight))
        {
          // The first node in list order wins when hit boxes overlap.
          return i;
        }
      }

      return -1;
    }

    /////////////////////////////////////////////

    public void SelectPathNode(int mPosX, int mPosY)
    {
      // What tile did they select?
      int mX = (m_tmManager.mXTileOffset+(mPosX));
      int mY = (m_tmManager.mYTileOffset+(mPosY));

      if (mX > m_tmManager.pWidth || mY > m_tmManager.pHeight)
      {
        return;
      }

      int pSmallWidth = m_defBmp.Width;
      int pSmallHeight = m_defBmp.Height;

      for(int i = 0; i < m_pathPointArray.Count; i++)
      {
        if (mX < (((PathNode)m_pathPointArray[i]).m_posX+pSmallWidth) &&
            mX > (((PathNode)m_pathPointArray[i]).m_posX-pSmallWidth) &&
            mY < (((PathNode)m_pathPointArray[i]).m_posY+pSmallHeight) &&
            mY > (((PathNode)m_pathPointArray[i]).m_posY-pSmallHeight))
        {
          // Only the first node that is hit gets added; clicking it again adds its index a second
          // time.
          m_selectedPoints.Add(i);
          break;
        }
      }
    }

    /////////////////////////////////////////////

    public bool LinkUpSelectedNodes(int nodeIndex)
    {
      if (nodeIndex < 0 || nodeIndex >= m_pathPointArray.Count ||
          m_selectedPoints.Count == 0)
      {
        return false;
      }

      // Only the first selected node is linked; any other selected entries are ignored here.
      if (nodeIndex == (int)m_selectedPoints[0])
      {
        // Can't link to itself
        return false;
      }

      // Breaks the old links at both ends: if A→B and X→C, then linking A to C sets B's prev and
      // X's next to -1, then A.next=C and C.prev=A.
      int prevNextIndex = ((PathNode)m_pathPointArray[(int)m_selectedPoints[0]]).m_nextNodeIndex;
      int nextPrevIndex = ((PathNode)m_pathPointArray[nodeIndex]).m_prevNodeIndex;
      if (prevNextIndex != -1)
      {
        ((PathNode)m_pathPointArray[prevNextIndex]).m_prevNodeIndex = -1;
      }

      if (nextPrevIndex != -1)
      {
        ((PathNode)m_pathPointArray[nextPrevIndex]).m_nextNodeIndex = -1;
      }

      ((PathNode)m_pathPointArray[(int)m_selectedPoints[0]]).m_nextNodeIndex = nodeIndex;
      ((PathNode)m_pathPointArray[nodeIndex]).m_prevNodeIndex = (int)m_selectedPoints[0];

      return true;
    }

    /////////////////////////////////////////////

    public void DeleteAllPoints()
    {
      ClearPoints();
      ClearSelectedPoints();
    }

    /////////////////////////////////////////////

    public void ClearPoints()
    {
      m_pathPointArray.Clear();
    }

    /////////////////////////////////////////////

    public void ClearSelectedPoints()
    {
      m_selectedPoints.Clear();
    }

    /////////////////////////////////////////////

    public void DeleteSelectedPoints()
    {
      // Node objects are gathered first because each removal shifts the later indices, so the
      // stored selection indices would go stale partway through the loop.
      ArrayList arr = new ArrayList();

      for ( int i = 0; i < m_selectedPoints.Count; i++ )
      {
        arr.Add(m_pathPointArray[(int)m_selectedPoints[i]]);
      }

      for ( int i = 0; i < arr.Count; i++ )
      {
        DeletePoint((PathNode)arr[i]);
      }

      m_selectedPoints.Clear();
    }

    /////////////////////////////////////////////

    private void DeletePoint(PathNode pathPoint)
    {
      int index = m_pathPointArray.IndexOf(pathPoint);

      // Links pointing at the removed node are reset to -1 on both of its neighbours.
      if (index >= 0 && index < m_pathPointArray.Count)
      {
        // Unhook
        int nextIndex = ((PathNode)m_pathPointArray[index]).m_nextNodeIndex;
        if (nextIndex != -1)
        {
          ((PathNode)m_pathPointArray[nextIndex]).m_prevNodeIndex = -1;
        }
        int prevIndex = ((PathNode)m_pathPointArray[index]).m_prevNodeIndex;
        if (prevIndex != -1)
        {
          ((PathNode)m_pathPointArray[prevIndex]).m_nextNodeIndex = -1;
        }
      }
      m_pathPointArray.Remove(pathPoint);
      // A node not found (a duplicate selection entry) changes no link.
      if (index < 0) return;

      // The nodes after the removed one move down by one, and so do the links to them.
      for (int i = 0; i < m_pathPointArray.Count; i++)
      {
        PathNode node = (PathNode)m_pathPointArray[i];
        if (node.m_nextNodeIndex > index) node.m_nextNodeIndex--;
        if (node.m_prevNodeIndex > index) node.m_prevNodeIndex--;
      }
    }

    /////////////////////////////////////////////

    public void DisplayPathNodes(PictureBox picBox)
    {
      // Draws onto a copy of the current image, resized to the box, and swaps it in at the end.
      Image    mapBmp              = new Bitmap(picBox.Image, picBox.Width, picBox.Height);

      int      pSmallWidth         = m_defBmp.Width;
      int      pSmallHeight        = m_defBmp.Height;

      int      mWidth              = mapBmp.Width;
      int      mHeight             = mapBmp.Height;

      Graphics g  = Graphics.FromImage(mapBmp);

      // Map Image
      int offsetX            = m_tmManager.mXTileOffset;           // Selected tile offset (x)
      int offsetY            = m_tmManager.mYTileOffset;           // Selected tile offset (y)

      int mapSizeWidth       = offsetX + mWidth;
      int mapSizeHeight      = offsetY + mHeight;

      string            pointName = "";
      System.Drawing.Font  printFont = new System.Drawing.Font("Times New Roman", 10, System.Drawing.FontStyle.Bold);

      for(int i = 0; i < m_pathPointArray.Count; i++)
      {
        // A node is drawn only when it lies strictly inside the visible area; its line to the next
        // node is drawn even if that next node is off screen.
        if (((PathNode)m_pathPointArray[i]).m_posY > offsetY &&
            ((PathNode)m_pathPointArray[i]).m_posY < mapSizeHeight  &&
            ((PathNode)m_pathPointArray[i]).m_posX > offsetX &&
            ((PathNode)m_pathPointArray[i]).m_posX < mapSizeWidth)
        {
          // Subtracting half the bitmap size centres the icon on the node's position.
          float x = ((PathNode)m_pathPointArray[i]).m_posX-(offsetX)-(pSmallWidth/2);
          float y = ((PathNode)m_pathPointArray[i]).m_posY-(offsetY)-(pSmallHeight/2);

          g.DrawImage(m_defBmp, x, y);

          // Name
          pointName  = m_name + i.ToString();
          float textX = ((PathNode)m_pathPointArray[i]).m_posX-(offsetX);
          float textY = ((PathNode)m_pathPointArray[i]).m_posY-(offsetY)+(pSmallHeight/2);
          g.DrawString(pointName, printFont, Brushes.WhiteSmoke, textX, textY);

          // Selected
          if ( m_selectedPoints.IndexOf(i) != -1 )
          {
            g.DrawRectangle(Pens.Fuchsia, x, y, (pSmallWidth-1), (pSmallHeight-1));
          }

          // Draw lines between linked nodes
          int nodeIndex = ((PathNode)m_pathPointArray[i]).m_nextNodeIndex;
          if (nodeIndex != -1)
          {
            Point fromPos = new Point(0,0);
            Point toPos = new Point(0,0);
            fromPos.X = (int)((PathNode)m_pathPointArray[i]).m_posX-(offsetX);
            fromPos.Y = (int)((PathNode)m_pathPointArray[i]).m_posY-(offsetY);
            toPos.X = (int)((PathNode)m_pathPointArray[nodeIndex]).m_posX-(offsetX);
            toPos.Y = (int)((PathNode)m_pathPointArray[nodeIndex]).m_posY-(offsetY);

            System.Drawing.Drawing2D.LinearGradientBrush linGrBrush =
              new System.Drawing.Drawing2D.LinearGradientBrush(
              fromPos,
              toPos,
              Color.Orange,
              Color.Firebrick
            );

            Pen pen          = new Pen(linGrBrush, 3);

            g.DrawLine(pen, fromPos, toPos);
            pen.Dispose();
            linGrBrush.Dispose();
          }
        }
      }

      printFont.Dispose();
      g.Dispose();
      // The old image is disposed before being replaced, so nothing else should keep a reference
      // to it.
      picBox.Image.Dispose();
      picBox.Image = mapBmp;
    }

	/////////////////////////////////////////////

    // Save node data to a temp bin file
    public int SavePathNodesFrame(ref BinaryWriter binWriter, ref int curOffset)
    {
      // Writes a one-byte-per-letter tag, a size that is filled in later, the count, and then 32
      // bytes per node: two doubles, two floats and two ints.
      char[] ch   = { 'P', 'A', 'T', 'H' };
      binWriter.Write(ch);
      int numBytesWritten = 4; // Letters Size

      binWriter.Write((int)0); // Placeholder for size of Path Node extravaganza
      numBytesWritten += 4;

      // Count of nodes
      binWriter.Write(m_pathPointArray.Count);
      numBytesWritten += 4;

      for ( int i = 0; i < m_pathPointArray.Count; i++ )
      {
        // Now the actual node
        // Write the true pixel position
        binWriter.Write((double)((PathNode)m_pathPointArray[i]).m_posX);
        numBytesWritten += 8;

        binWriter.Write((double)((PathNode)m_pathPointArray[i]).m_posY);
        numBytesWritten += 8;

        // Now write a converted position
        // alter the value to the correct width/height of the map (0 to 1.0f)
        PointF convertedPnt = GetPathNodeXY((int)((PathNode)m_pathPointArray[i]).m_posX, (int)((PathNode)m_pathPointArray[i]).m_posY);

        binWriter.Write(convertedPnt.X);
        numBytesWritten += 4;

        binWriter.Write(convertedPnt.Y);
        numBytesWritten += 4;

        binWriter.Write(((PathNode)m_pathPointArray[i]).m_nextNodeIndex);
        numBytesWritten += 4;

        binWriter.Write(((PathNode)m_pathPointArray[i]).m_prevNodeIndex);
        numBytesWritten += 4;
      }

      // curOffset must be the stream position where the tag started; the size stored there
      // excludes the tag and the size field, so two nodes write 76 bytes and store 68.
      binWriter.Seek(curOffset+4, SeekOrigin.Begin);
      binWriter.Write(numBytesWritten-8); // minus the 4 chars and for the int saved
      // Returns to the end of the stream so the caller can keep appending after this frame.
      binWriter.Seek(0, SeekOrigin.End);

      return numBytesWritten;
    }

    /////////////////////////////////////////////

    public int LoadPathNodeFrame(ref BinaryReader binReader, string name)
    {
      // Reading File
      int numBytesRead = 0;

      // The caller must already have read the tag and the size, since this reads the count first;
      // the byte total excludes those 8 bytes.
      int count = binReader.ReadInt32();
      numBytesRead += 4;

      for ( int i = 0; i < count; i++ )
      {
        PathNode newPoint = new PathNode();

        newPoint.m_posX = (float)binReader.ReadDouble();
        newPoint.m_posY = (float)binReader.ReadDouble();
        numBytesRead += 16;

        // The two converted float positions are skipped, because they are recomputed by
        // GetPathNodeXY on save.
        binReader.ReadInt32();
        binReader.ReadInt32();
        numBytesRead += 8;

        newPoint.m_nextNodeIndex = binReader.ReadInt32();
        newPoint.m_prevNodeIndex = binReader.ReadInt32();
        numBytesRead += 8;

        // Nodes are appended without clearing the list, so stored link indices are only correct
        // when the list was empty before loading.
        m_pathPointArray.Add(newPoint);
      }

      m_name = name;

      return numBytesRead;
    }
  }
}
