/*
 * Keeps the map editor's spawn points in map pixel coordinates, lets the user add and select them
 * by mouse, draws them over the map view, and writes or reads them as a binary frame. Initialize
 * must run first, because every other method reads the tile map manager or marker bitmap it
 * stores. Selection is kept as a list of indices into the point list, so anything that removes
 * points must clear or rebuild it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.IO;

namespace MapEditor
{
	public class SpawnPointManager
	{
		public SpawnPointManager()
		{
		}

		private Image m_defBmp = null;
		private string m_name = "";
		/// <summary>
		/// SpawnPoint objects, positioned in map pixels.
		/// </summary>
		private ArrayList m_spawnPointArray = new ArrayList();
		/// <summary>
		/// Boxed int indices into m_spawnPointArray, not the point objects themselves.
		/// </summary>
		private ArrayList m_selectedPoints = new ArrayList();
		private TileMapManager m_tmManager = null;

		public void Initialize(ref TileMapManager tmManager, ref Image defBmp, string defName)
		{
			ClearPoints();
			ClearSelectedPoints();

			m_tmManager = tmManager;
			// The bitmap's fuchsia pixels are then made transparent, which changes the caller's
			// bitmap as well, since the same object is kept.
			m_defBmp = defBmp;
			((Bitmap)m_defBmp).MakeTransparent(Color.Fuchsia);
			m_name = defName;
		}

		/// <summary>
		/// Converts map pixels to a per-tile -1 to 1 range with Y flipped. With 32-pixel tiles, mX
		/// 48 gives 48/32=1.5, then 3, then 2; mY 0 gives -1, flipped to 1.
		/// </summary>
		public PointF GetSpawnPointXY(int mX, int mY)
		{
			PointF returnVal = new Point(0, 0);

			returnVal.X = (float)mX / (float)m_tmManager.tsManager.tileImageList.ImageSize.Width;
			returnVal.Y = (float)mY / (float)m_tmManager.tsManager.tileImageList.ImageSize.Height;
			returnVal.X *= 2.0f;
			returnVal.Y *= 2.0f;
			returnVal.X -= 1.0f;
			returnVal.Y -= 1.0f;
			returnVal.Y = -returnVal.Y;

			return returnVal;
		}

		public void AddSpawnPoint(Point mousePos)
		{
			// The mouse position is relative to the view; the tile offsets turn it into map
			// pixels.
			int posX = m_tmManager.mXTileOffset + mousePos.X;
			int posY = m_tmManager.mYTileOffset + mousePos.Y;


			// Only the upper bound is checked, and a position equal to pWidth or pHeight is still
			// accepted.
			if (posX > m_tmManager.pWidth ||
			        posY > m_tmManager.pHeight)		//make sure the position is in range
			{
				return;
			}

			m_spawnPointArray.Add(new SpawnPoint(posX, posY));
		}

		public void SelectSpawnPoint(int mPosX, int mPosY)
		{
			int posX = m_tmManager.mXTileOffset + mPosX;
			int posY = m_tmManager.mYTileOffset + mPosY;


			if (posX > m_tmManager.pWidth ||
			        posY > m_tmManager.pHeight)		//make sure the position is in range
			{
				return;
			}

			int point_width = m_defBmp.Width;
			int point_height = m_defBmp.Height;


			// A hit lies strictly within one marker width and height of the point on each side;
			// only the first hit is selected.
			for (int i = 0; i < m_spawnPointArray.Count; i++)
			{
				if (posX < ((SpawnPoint)m_spawnPointArray[i]).m_posX + point_width &&
				        posX > ((SpawnPoint)m_spawnPointArray[i]).m_posX - point_width &&
				        posY < ((SpawnPoint)m_spawnPointArray[i]).m_posY + point_height &&
				        posY > ((SpawnPoint)m_spawnPointArray[i]).m_posY - point_height
				   )
				{
					m_selectedPoints.Add(i);
					return;
				}
			}
		}

		public void DeleteAllPoints()
		{
			ClearPoints();
			ClearSelectedPoints();
		}

		public void ClearPoints()
		{
			m_spawnPointArray.Clear();
		}

		public void ClearSelectedPoints()
		{
			m_selectedPoints.Clear();
		}

		public void DeleteSelectedPoints()
		{
			// Points are gathered as objects before any removal, because removing by index would
			// shift the indices still waiting in m_selectedPoints.
			ArrayList selectedPoints = new ArrayList();

			for (int i = 0; i < m_selectedPoints.Count; i++)
			{
				selectedPoints.Add(m_spawnPointArray[(int)m_selectedPoints[i]]);
			}

			for (int i = 0; i < selectedPoints.Count; i++)
			{
				DeletePoint((SpawnPoint)selectedPoints[i]);
			}

			m_selectedPoints.Clear();
		}

		private void DeletePoint(SpawnPoint spawnPoint)
		{
			m_spawnPointArray.Remove(spawnPoint);
		}

		public void DisplaySpawnPoints(PictureBox picBox)
		{
			// Draws onto a copy scaled to the box size, then swaps it in at the end and disposes
			// the old image.
			Image mapImage = new Bitmap(picBox.Image, picBox.Width, picBox.Height);

			int point_width = m_defBmp.Width;
			int point_height = m_defBmp.Height;

			int img_width = mapImage.Width;
			int img_height = mapImage.Height;

			Graphics g = Graphics.FromImage(mapImage);

			int minX = m_tmManager.mXTileOffset;
			int minY = m_tmManager.mYTileOffset;

			int maxX = minX + img_width;
			int maxY = minY + img_height;

			for (int i = 0; i < m_spawnPointArray.Count; i++)
			{
				if (((SpawnPoint)m_spawnPointArray[i]).m_posY > minY &&
				        ((SpawnPoint)m_spawnPointArray[i]).m_posY < maxY &&
				        ((SpawnPoint)m_spawnPointArray[i]).m_posX > minX &&
				        ((SpawnPoint)m_spawnPointArray[i]).m_posX < maxX)	//check bounds
				{
					// Centres the marker on the point; the label goes below it, named m_name plus
					// the point's index.
					float fPosX = ((SpawnPoint)m_spawnPointArray[i]).m_posX - minX - point_width / 2;
					float fPosY = ((SpawnPoint)m_spawnPointArray[i]).m_posY - minY - point_height / 2;
					g.DrawImage(m_defBmp, fPosX, fPosY);

					string tmpName = m_name + i.ToString();
					Font drawFont = new Font("Times New Roman", 10, FontStyle.Bold);

					float textPosX = ((SpawnPoint)m_spawnPointArray[i]).m_posX - minX;
					float textPosY = ((SpawnPoint)m_spawnPointArray[i]).m_posY - minY + point_height / 2;

					g.DrawString(tmpName, drawFont, Brushes.WhiteSmoke, textPosX, textPosY);
					drawFont.Dispose();

					int selectedIdx = m_selectedPoints.IndexOf(i);
					if (selectedIdx != -1)
					{
						g.DrawRectangle(Pens.Fuchsia, fPosX, fPosY, (float)point_width - 1, (float)point_height - 1);
					}
				}
			}

			g.Dispose();
			picBox.Image.Dispose();
			picBox.Image = mapImage;
		}

		public int SaveSpawnPointsFrame(ref BinaryWriter binWriter, ref int curOffset)
		{
			// Frame layout: tag, length, count, then for each point two doubles of map pixels and
			// two floats from GetSpawnPointXY, 24 bytes per point.
			char[] saveChars = { 'S', 'P', 'W', 'N' };

			binWriter.Write(saveChars);
			int totalWritten = 4;

			binWriter.Write(0);  //placeholder for write length
			totalWritten += 4;

			binWriter.Write(m_spawnPointArray.Count);
			totalWritten += 4;

			for (int i = 0; i < m_spawnPointArray.Count; i++)
			{
				binWriter.Write((double)((SpawnPoint)m_spawnPointArray[i]).m_posX);
				totalWritten += 8;

				binWriter.Write((double)((SpawnPoint)m_spawnPointArray[i]).m_posY);
				totalWritten += 8;

				PointF tmpPt = GetSpawnPointXY((int)((SpawnPoint)m_spawnPointArray[i]).m_posX, (int)((SpawnPoint)m_spawnPointArray[i]).m_posY);

				binWriter.Write(tmpPt.X);
				totalWritten += 4;

				binWriter.Write(tmpPt.Y);
				totalWritten += 4;
			}

			// Patches the placeholder 4 bytes after curOffset, so curOffset must be where the tag
			// was written. The stored length excludes the tag and length field: two points give 60
			// bytes written and 52 stored.
			binWriter.Seek(curOffset + 4, SeekOrigin.Begin);
			binWriter.Write(totalWritten - 8);

			binWriter.Seek(0, System.IO.SeekOrigin.End);

			return totalWritten;
		}

		public int LoadSpawnPointFrame(ref BinaryReader binReader, string name)
		{
			// Reading begins at the count, so the tag and length must already have been consumed;
			// points are appended to any already held.
			int totalRead = 0;

			int spawnPointAmount = binReader.ReadInt32();
			totalRead += 4;

			for (int i = 0; i < spawnPointAmount; i++)
			{
				SpawnPoint tmpPt = new SpawnPoint();

				tmpPt.m_posX = (float)binReader.ReadDouble();
				tmpPt.m_posY = (float)binReader.ReadDouble();
				totalRead += 16;

				//read the below, not using them
				binReader.ReadInt32();
				// Together with the read above, this skips the two 4-byte floats that saving
				// derives from GetSpawnPointXY.
				binReader.ReadInt32();
				totalRead += 8;

				m_spawnPointArray.Add(tmpPt);
			}

			m_name = name;

			return totalRead;
		}
	}
}
