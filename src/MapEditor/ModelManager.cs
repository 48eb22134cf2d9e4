/*
 * Keeps the models placed on the map and the indexes of the selected ones, turning window clicks
 * into map-pixel positions with the tile map's scroll offsets. Initialize must run first, since
 * every other method reads the model set (selected node, image list, names) or the tile map
 * (offsets, map size, tile size). The models are drawn over the map picture box and written to or
 * read from a binary "MODL" section. Selection stores positions in the model list, so anything
 * that removes models shifts what those positions mean.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace MapEditor
{
	public class ModelManager
	{
		private ModelSetManager		m_msManager;
		private TileMapManager		m_tmManager;

		/// <summary>
		/// Model objects in placement order; selection and drawing refer to them by their position
		/// in this list.
		/// </summary>
		private ArrayList				m_modelArray = new ArrayList();
		/// <summary>
		/// Holds int positions into m_modelArray, not Model objects; clicking the same model twice
		/// stores its position twice.
		/// </summary>
		private ArrayList				m_selectedArray = new ArrayList();

		public ModelManager()
		{
		}

		/// <summary>
		/// Clears models and selection, so re-initializing starts with an empty map.
		/// </summary>
		public void Initialize(ModelSetManager msManager, TileMapManager tmManager)
		{
			DeleteAllModels();
			m_msManager = msManager;
			m_tmManager = tmManager;
		}

		/// <summary>
		/// Divides a map pixel by the tile size, doubles it, subtracts one and negates Y; with
		/// 32-pixel tiles, (48, 32) gives 1.5 and 1, then 3 and 2, then 2 and 1, and finally (2,
		/// -1).
		/// </summary>
		public PointF GetModelXY(int mX, int mY)
		{
			PointF ptF = new Point(0, 0);

			ptF.X = (float)mX / (float)m_tmManager.tsManager.tileImageList.ImageSize.Width;
			ptF.Y = (float)mY / (float)m_tmManager.tsManager.tileImageList.ImageSize.Height;

			ptF.X *= 2;
			ptF.Y *= 2;
			ptF.X -= 1;
			ptF.Y -= 1;
			ptF.Y = -ptF.Y;

			return ptF;
		}

		/// <summary>
		/// Does nothing when no child node is selected in the model set; otherwise it adds the
		/// window position to the scroll offsets to get a map position.
		/// </summary>
		public void AddModel(Point mousePos)
		{
			int		selModel;

			selModel = m_msManager.GetSelected();
			if (selModel == -1)
				return;

			int		mX, mY;
			mX = m_tmManager.mXTileOffset + mousePos.X;
			mY = m_tmManager.mYTileOffset + mousePos.Y;

			// Clicks past the map's pixel width or height place nothing.
			if (mX > m_tmManager.pWidth || mY > m_tmManager.pHeight)
				return;

			// Stores the node's text, the map position and the node's position as the model index.
			m_modelArray.Add(new Model(m_msManager.m_modelTree.Nodes[selModel].Text, mX, mY, selModel));
		}

		/// <summary>
		/// Hit-tests with the first image's size for every model, using an open box one full width
		/// and height on each side of the stored position; with 32-pixel images and a model at x
		/// 100, x 69 to 131 hits. Only the first hit in list order is selected.
		/// </summary>
		public void SelectModel(int mPosX, int mPosY)
		{
			int	mX, mY;
			mX = m_tmManager.mXTileOffset + mPosX;
			mY = m_tmManager.mYTileOffset + mPosY;

			if (mX > m_tmManager.pWidth || mY > m_tmManager.pHeight)
				return;

			int	modelWidth = m_msManager.m_modelImageList.Images[0].Width;
			int modelHeight= m_msManager.m_modelImageList.Images[0].Height;

			for (int i = 0; i < m_modelArray.Count; ++i)
			{
				if ((mX < (((Model)m_modelArray[i]).m_posX+modelWidth)) && (mX > (((Model)m_modelArray[i]).m_posX-modelWidth)) &&
					(mY < (((Model)m_modelArray[i]).m_posY+modelHeight)) && (mY > (((Model)m_modelArray[i]).m_posY-modelHeight)))
				{
					m_selectedArray.Add(i);
					return;
				}
			}
		}

		public void ClearSelectedModels()
		{
			m_selectedArray.Clear();
		}

		public void DeleteSelectedModels()
		{
			// must first save them out to another list before deleting any of them
			// for some reason just deleting without doing this first doesn't work 

			ArrayList	tmpSelArray = new ArrayList();

			// Deleting by position shifts later models down, so with positions 1 and 3 selected,
			// removing 1 would make 3 point past the moved model; resolving to objects first
			// avoids that.
			for (int i = 0; i < m_selectedArray.Count; ++i)
			{
				tmpSelArray.Add(m_modelArray[(int)m_selectedArray[i]]);
			}

			for (int i = 0; i < tmpSelArray.Count; ++i)
			{
				// Remove takes the first matching reference, so a model listed twice is removed
				// once and the second call does nothing.
				DeleteModel((Model)tmpSelArray[i]);
			}

			// The stored positions no longer match the shrunken list.
			m_selectedArray.Clear();
		}

		/// <summary>
		/// Positions outside the list are ignored; m_selectedArray is left as it is.
		/// </summary>
		public void DeleteModel(int index)
		{
			if (index < 0 || index >= m_modelArray.Count)
				return;

			m_modelArray.RemoveAt(index);

			return;
		}

		public void DeleteModel(Model model)
		{
			m_modelArray.Remove(model);	
		}

		public void DeleteAllModels()
		{
			m_modelArray.Clear();
			ClearSelectedModels();
		}

		/// <summary>
		/// Copies the current picture scaled to the box, draws each model whose position lies
		/// strictly inside the visible window, and then swaps the copy in as the box's image.
		/// </summary>
		public void DisplayModels(PictureBox picBox)
		{
			Image tmpMapTile = new Bitmap(picBox.Image, picBox.Width, picBox.Height);
			Image sprite = m_msManager.m_modelImageList.Images[0];

			int	spriteWidth = sprite.Width;
			int spriteHeight= sprite.Height;
			int	wndWidth = tmpMapTile.Width;
			int wndHeight = tmpMapTile.Height;
			Graphics mapDraw = Graphics.FromImage(tmpMapTile);

			int	startX = m_tmManager.mXTileOffset;
			int	startY = m_tmManager.mYTileOffset;

			int	endX = startX + wndWidth;
			int	endY = startY + wndHeight;

			for(int i = 0; i < m_modelArray.Count; ++i)
			{
				if (((Model)m_modelArray[i]).m_posY > startY && ((Model)m_modelArray[i]).m_posY < endY &&
					((Model)m_modelArray[i]).m_posX> startX && ((Model)m_modelArray[i]).m_posX < endX)
				{
					// Centers the sprite on the model; a model at x 100 with offset 64 and a
					// 32-pixel sprite is drawn at x 20.
					mapDraw.DrawImage(
						sprite,
						(((Model)m_modelArray[i]).m_posX)-startX-spriteWidth/2,
						(((Model)m_modelArray[i]).m_posY)-startY-spriteHeight/2
						);
					
					int		model_Index = ((Model)m_modelArray[i]).m_modelIndex;
					String		name;
				
					// After the model set is reloaded, a stored index can exceed the node count,
					// so the label falls back to "no-name".
					if (model_Index < m_msManager.m_modelTree.Nodes.Count)
						name = m_msManager.m_modelTree.Nodes[model_Index].Text;
					else
						name = "no-name";

					Font nameFont = new Font("Times New Roman", 10, FontStyle.Bold);
					float	pointX, pointY;
					pointX = ((((Model)m_modelArray[i]).m_posX)-startX);
					// The name starts at the model's center x and sits just under the sprite's
					// bottom edge.
					pointY = ((((Model)m_modelArray[i]).m_posY)-startY)+spriteHeight/2;

					mapDraw.DrawString(name, nameFont, Brushes.WhiteSmoke, pointX, pointY);
					nameFont.Dispose();

					if (m_selectedArray.IndexOf(i) != -1)
					{
						// GDI+ outlines span width plus one pixel, so subtracting one keeps the
						// fuchsia box on the sprite's own pixels.
						mapDraw.DrawRectangle(Pens.Fuchsia, (float)(((((Model)m_modelArray[i]).m_posX)-startX-spriteWidth/2)), 
						(float)((((Model)m_modelArray[i]).m_posY)-startY-spriteHeight/2), 
						(float)(spriteWidth-1), (float)(spriteHeight-1));
					}

				}
			}

			mapDraw.Dispose();
			sprite.Dispose();
			// The old image is disposed before tmpMapTile replaces it.
			picBox.Image.Dispose();
			picBox.Image = tmpMapTile;
		}

		/// <summary>
		/// Layout is the four letters "MODL", a size, a count, then 32 bytes per model (two
		/// doubles, two floats, two ints); totSize is 12 + 32n. curOffset must be the stream
		/// position where the tag starts.
		/// </summary>
		public int SaveModelFrame(ref System.IO.BinaryWriter binWriter, ref int curOffset)
		{
			char[] sectionName = new char[4];

			sectionName[0] = 'M';
			sectionName[1] = 'O';
			sectionName[2] = 'D';
			sectionName[3] = 'L';

			int		totSize = 0;

			binWriter.Write(sectionName);
			totSize += 4;

			// placeholder for total size of section
			binWriter.Write(0);
			totSize += 4;

			binWriter.Write(m_modelArray.Count);
			totSize += 4;

			for (int i = 0; i < m_modelArray.Count; ++i)
			{
				binWriter.Write((double)((Model)m_modelArray[i]).m_posX);
				totSize += 8;
				
				binWriter.Write((double)((Model)m_modelArray[i]).m_posY);
				totSize += 8;

				// calc render X,Y zero based (then info is used in game - save calc there!
				PointF	modelXY = GetModelXY((Int32)((Model)m_modelArray[i]).m_posX, (Int32)((Model)m_modelArray[i]).m_posY);

				binWriter.Write(modelXY.X);
				totSize += 4;
				binWriter.Write(modelXY.Y);
				totSize += 4;

				binWriter.Write(((Model)m_modelArray[i]).m_modelIndex);
				totSize += 4;
				
				binWriter.Write(((Model)m_modelArray[i]).m_bmpIndex);
				totSize += 4;
			}

			// position location for section size, write size, then return location to the end
			binWriter.Seek(curOffset + 4, System.IO.SeekOrigin.Begin);
			// The size excludes the tag and the size field itself; with 2 models totSize is 76 and
			// 68 is written.
			binWriter.Write(totSize - 8);
			// Goes back to the end so the next section is appended after this one.
			binWriter.Seek(0, System.IO.SeekOrigin.End);

			return totSize;
		}


		/// <summary>
		/// Expects the reader to be positioned just past the tag and size, at the count. Models are
		/// appended to those already in the list, and the return value counts only the bytes read
		/// here (4 + 32n).
		/// </summary>
		public int LoadModelFrame(ref System.IO.BinaryReader binReader)
		{
			int		totSize = 0;

			int		modelCount = binReader.ReadInt32();
			totSize += 4;

			for (int i = 0; i < modelCount; ++i)
			{
				Model 	tmpModel = new Model();

				tmpModel.m_posX = (float)(binReader.ReadDouble());
				tmpModel.m_posY = (float)(binReader.ReadDouble());
				// ignore translated X,Y for later
				totSize += 16;

				// Skips the two floats written by GetModelXY.
				binReader.ReadInt32();
				binReader.ReadInt32();
				totSize += 8;

				tmpModel.m_modelIndex = binReader.ReadInt32();
				totSize += 4;

				// set the name for the file name
				if (m_msManager.m_modelTree.Nodes.Count > tmpModel.m_modelIndex)
					tmpModel.m_name = m_msManager.m_modelTree.Nodes[tmpModel.m_modelIndex].Text;

				tmpModel.m_bmpIndex = binReader.ReadInt32();
				totSize += 4;

				m_modelArray.Add(tmpModel);
			}

			return totSize;
		}

	}
}
