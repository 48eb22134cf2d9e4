/*
 * Holds a map as a grid of tiles in row-major order, each tile storing an index into the tile
 * set's image list, and turns that grid into a scrolled view, mouse selections and a binary map
 * file. Initialize must be called first, because every pixel size here comes from the tile set's
 * image list. The tile offsets set by the scroll methods decide which part of the grid
 * DisplayTiles draws and which tile a mouse point hits. DisplayTiles keeps its rendered view in
 * mapImage, and DrawSelRectangle draws the drag outline onto a copy of it. SaveMap writes a TMAP
 * container of FRAM frames whose size fields are filled in afterwards, and LoadMap reads the same
 * layout back.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;

namespace MapEditor
{
	/// <summary>
	/// Summary description for TileMapManager.
	/// </summary>
	public class TileMapManager
	{
		public TileSetManager tsManager;
		/// <summary>
		/// Last rendered view of the map; it starts as a 1x1 bitmap so the first Dispose in
		/// DisplayTiles has an image to release.
		/// </summary>
		private Image mapImage = new Bitmap(1,1);
		private ArrayList tileArray = new ArrayList();
		/// <summary>
		/// tWidth and tHeight count tiles; pWidth and pHeight are the same map in pixels, set by
		/// CreateNewMap.
		/// </summary>
		public int tWidth,tHeight;
		public int pWidth,pHeight;
		
		/// <summary>
		/// xTileOffset and yTileOffset are the first visible column and row; the m-prefixed pair
		/// holds the same offsets in pixels, recomputed whenever the tile offsets change.
		/// </summary>
		public int xTileOffset,yTileOffset;
		public int mXTileOffset,mYTileOffset;
		
		private Rectangle selRect;

		public void Initialize(TileSetManager tileSetManager)
		{
			tsManager = tileSetManager;
		}

		public void AddTile()
		{
			Tile newTile = new Tile();
			tileArray.Add(newTile);					
		}

		public void AddTile(int tsIndex)
		{
			Tile newTile = new Tile(tsIndex);
			tileArray.Add(newTile);					
		}

		/// <summary>
		/// Replaces the grid with width*height default tiles in row-major order, so a tile's index
		/// is row*tWidth+col; for example, a 3x2 map holds 6 tiles and row 1, column 2 is index 5.
		/// All earlier tiles and selections are lost.
		/// </summary>
		public void CreateNewMap(int width, int height)
		{
			tileArray.Clear();
			tileArray.TrimToSize();
			tWidth = width;
			tHeight = height;
			pWidth = width*tsManager.tileImageList.ImageSize.Width;
			pHeight = height*tsManager.tileImageList.ImageSize.Height;
			for(int i=0; i<tHeight; i++)	
				for(int j=0; j<tWidth; j++)
					AddTile();
		}

		public void DisplayTiles(PictureBox picBox, ref Image defBmp)
		{
			int pBoxW = picBox.Width;
			int pBoxH = picBox.Height;
			int mx = 0, my = 0;
	
			mapImage.Dispose();
			mapImage = new Bitmap(pBoxW,pBoxH);
			Graphics gr = Graphics.FromImage(mapImage);
			int tMX = 0, tMY = 0;
		
			GetMaxTilesOnScreen(pBoxW,pBoxH,tsManager.tileImageList.ImageSize.Width,
							tsManager.tileImageList.ImageSize.Height,ref tMX,ref tMY);
		
			// Both loops stop at whichever ends first, the screen or the map edge. For example, a
			// 100px box with 32px tiles gives tMX 4, so with xTileOffset 2 and tWidth 5 only
			// columns 2 to 4 are drawn.
			for(int i=yTileOffset; i<tMY+yTileOffset && i<tHeight; i++)
			{
				for(int j=xTileOffset; j<tMX+xTileOffset && j<tWidth; j++)
				{
					int t = i*tWidth + j;
					if(t>=tileArray.Count || t<0)
						return;
					int imgIndex = ((Tile)tileArray[t]).bmpIndex;
					// A tile with no image (-1), or with an index beyond the current tile set, is
					// drawn with defBmp.
					if(imgIndex != -1 && imgIndex < tsManager.tileImageList.Images.Count)
					{
						gr.DrawImage(tsManager.tileImageList.Images[imgIndex],mx,my);
					}
					else
						gr.DrawImage(defBmp,mx,my);
					if(((Tile)tileArray[t]).bSelected == true)
						gr.DrawRectangle(Pens.Fuchsia,mx,my,tsManager.tileImageList.ImageSize.Width-1,tsManager.tileImageList.ImageSize.Height-1);
					mx += tsManager.tileImageList.ImageSize.Width;
				}
				mx = 0;
				my += tsManager.tileImageList.ImageSize.Height;
			}
			gr.Dispose();
			picBox.Image.Dispose();
			// The picture box gets a clone, so mapImage stays available for DrawSelRectangle.
			picBox.Image = (Image)mapImage.Clone();			
		}

		public void SelectTile(int mPosX, int mPosY)
		{
			Point tilePos = GetXYTilePos(mPosX,mPosY);
			// A column past the right edge is rejected here; otherwise it would wrap onto the next
			// row, because with tWidth 10 the point (10,0) gives index 10, which is row 1, column
			// 0. Rows past the bottom are caught by the index check below.
			if(tilePos.X >= tWidth)
				return;
			
			int index = tilePos.X+tilePos.Y*tWidth;
			if(index >= tileArray.Count)
			{
				return;
			}
			((Tile)tileArray[index]).bSelected = true;
		}

		public void SelectTileArea(int begX, int begY, int endX, int endY)
		{
			int tw,th;
			tw = tsManager.tileImageList.ImageSize.Width;
			th = tsManager.tileImageList.ImageSize.Height;
			
			int temp;
			// The corners are swapped into order so that a drag in any direction selects the same
			// area.
			if(endX < begX)
			{
				temp = begX;
				begX = endX;
				endX = temp;
			}
			if(endY < begY)
			{
				temp = begY;
				begY = endY;
				endY = temp;
			}
			// A drag that leaves the view to the left or top starts at its edge.
			if(begX < 0) begX = 0;
			if(begY < 0) begY = 0;

			// The counts come from tile boundaries crossed, not from pixel span. With 32px tiles,
			// begX 30 and endX 34 give 1-0 = 1, so the loop samples x 30 and 62 and selects two
			// columns.
			int Ytiles =  endY/th - begY/th;
			int Xtiles =  endX/tw - begX/tw;

			int mYOrg = begY;
			for(int i=0; i<=Ytiles; i++)
			{
				int mXOrg = begX;
				for(int j=0; j<=Xtiles; j++)
				{
					// Each sample point is one tile size apart, and SelectTile ignores points that
					// fall outside the map.
					SelectTile(mXOrg,mYOrg);
					mXOrg+=tw;
				}
				mYOrg+=th;
			}
		}

		public void SelectAllTiles()
		{
			for(int i=0; i<this.tileArray.Count; i++)
			{
				((Tile)tileArray[i]).bSelected = true;
			}
		}

		public void ClearSelectedTiles()
		{
			for(int i=0; i<this.tileArray.Count; i++)
			{
				((Tile)tileArray[i]).bSelected = false;
			}
		}

		/// <summary>
		/// Writes the tile set's current selIndex into every selected tile; a selIndex of -1 resets
		/// them to the default image.
		/// </summary>
		public void SetAllSelectedTiles()
		{
			for(int i = 0; i < this.tileArray.Count; i++)
			{
				if(((Tile)tileArray[i]).bSelected == true)
				{
					SetTile(i);
				}
			}
		}

		public void SetTile(int index)
		{
			((Tile)tileArray[index]).bmpIndex = tsManager.selIndex;
		}
		
		public int GetMaxTilesOnScreen(int pBoxW, int pBoxH, int tileW, int tileH, ref int x, ref int y)
		{
			// The +1 counts a partly visible tile: a 100px box with 32px tiles gives 3+1 = 4.
			x = pBoxW/tileW + 1;
			y = pBoxH/tileH + 1;
			return x*y;
		}

		/// <summary>
		/// Divides the pixel position by the tile size and adds the scroll offsets; on an empty map
		/// it returns (0,0).
		/// </summary>
		public Point GetXYTilePos(int mPosX, int mPosY)
		{
			Point p = new Point(0,0);
			if(this.tileArray.Count == 0)
				return p;
			p.X = mPosX/tsManager.tileImageList.ImageSize.Width;
			p.X += xTileOffset;
			p.Y = mPosY/tsManager.tileImageList.ImageSize.Height;
			p.Y += yTileOffset;
			return p;
		}

		public void DrawSelRectangle(int begX, int begY, int endX, int endY, PictureBox picBox)
		{
			if(begX <= endX)
			{
				selRect.X = begX;
				selRect.Width = endX - begX;
			}
			else
			{
				selRect.X = endX;
				selRect.Width = begX - endX;
			}
			if(begY <= endY)
			{
				selRect.Y = begY;
				selRect.Height = endY - begY;
			}
			else
			{
				selRect.Y = endY;
				selRect.Height = begY - endY;
			}

			// The outline is drawn on a copy of mapImage, so each drag redraws over the clean tile
			// view, and selRect is zeroed after use.
			Image rectImage = (Image)mapImage.Clone();
			Pen rectPen = new Pen(Color.Fuchsia);
			rectPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			Graphics gr = Graphics.FromImage(rectImage);
			gr.DrawRectangle(rectPen,selRect);
			gr.Dispose();
			rectPen.Dispose();
			selRect.X = selRect.Y = selRect.Width = selRect.Height = 0;
			picBox.Image.Dispose();
			picBox.Image = rectImage;
		}

		public void InitScrollBars(VScrollBar vScroll, HScrollBar hScroll, PictureBox picBox)
		{
			int scrTileX = 0, scrTileY = 0;
			GetMaxTilesOnScreen(picBox.Width,picBox.Height,tsManager.tileImageList.ImageSize.Width,
				tsManager.tileImageList.ImageSize.Height,ref scrTileX,ref scrTileY);
			vScroll.SmallChange = 1;
			hScroll.SmallChange = 1;
			// Scroll values are in tiles; a large step is the number of tiles on screen minus the
			// partly visible one.
			vScroll.LargeChange = scrTileY-1;
			hScroll.LargeChange = scrTileX-1;
			vScroll.Maximum = this.tHeight-1;
			hScroll.Maximum = this.tWidth-1;
			vScroll.Value = vScroll.Minimum;
			hScroll.Value = vScroll.Minimum;
			vScroll.Enabled = true;
			hScroll.Enabled = true;
		}

		/// <summary>
		/// The step sizes are read from the scroll bar passed in. A step is applied only if the
		/// offset stays within 0..tWidth-1, and there is no clamping: with tWidth 20, offset 15 and
		/// LargeChange 6, the target 21 is rejected and the offset stays at 15.
		/// </summary>
		public void ScrollMapX(ScrollEventArgs e, VScrollBar vs)
		{
			if(e.Type == ScrollEventType.SmallIncrement)
			{
				if(xTileOffset + vs.SmallChange < tWidth)
					xTileOffset+=vs.SmallChange;
			}
			else if(e.Type == ScrollEventType.LargeIncrement)
			{
				if(xTileOffset + vs.LargeChange < tWidth)
					xTileOffset+=vs.LargeChange;
			}
			else if(e.Type == ScrollEventType.SmallDecrement)
			{
				if(xTileOffset - vs.SmallChange >= 0)
					xTileOffset-=vs.SmallChange;
			}
			else if(e.Type == ScrollEventType.LargeDecrement)
			{
				if(xTileOffset - vs.LargeChange >= 0)
					xTileOffset-=vs.LargeChange;
			}
			mXTileOffset = xTileOffset*tsManager.tileImageList.ImageSize.Width;
		}
		/// <summary>
		/// No range check is done here; the caller supplies a valid column.
		/// </summary>
		public void ChangeOffsetX(int x)
		{
			xTileOffset = x;
			mXTileOffset = xTileOffset*tsManager.tileImageList.ImageSize.Width;
		}
		public void ChangeOffsetY(int y)
		{
			yTileOffset = y;
			mYTileOffset = yTileOffset*tsManager.tileImageList.ImageSize.Height;
		}

		public void SaveMap(SaveFileDialog saveFileDlg, ModelManager modelManager, MainForm mainFrm)
		{
			// An empty map writes nothing and shows no dialog.
			if(this.tileArray.Count <= 0)
				return;
			saveFileDlg.AddExtension = true;
			saveFileDlg.CheckPathExists = true;
			saveFileDlg.Filter = "Cease Fire Map (*.cfm)|*.cfm";
			saveFileDlg.RestoreDirectory = true;
			if(saveFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream fStream;
				if((fStream = saveFileDlg.OpenFile()) != null)
				{
					BinaryWriter bWriter = new BinaryWriter(fStream);
					// offSet counts the bytes written from the start of the file, so each frame
					// writer can seek back to its own size field. Each four-letter tag takes 4
					// bytes, because the writer's default UTF-8 encoding stores these letters as
					// one byte each.
					int offSet = 0;
					char[] header = new char[4];
					header[0] = 'T';
					header[1] = 'M' ;
					header[2] = 'A' ;
					header[3] = 'P'; 
					bWriter.Write(header);//tmap header
					offSet+=4;
					bWriter.Write(0);//data size
					offSet+=4;
					char[] fHeader = new char[4];
					fHeader[0] = 'F' ;
					fHeader[1] = 'R' ;
					fHeader[2] = 'A' ;
					fHeader[3] = 'M';
					bWriter.Write(fHeader);//frame
					offSet+=4;
					// The offset passed is where the TILE tag starts; SaveTileFrame returns the
					// number of bytes it wrote.
					offSet+=this.SaveTileFrame(ref bWriter,ref offSet);
					
					bWriter.Write(fHeader);//frame
					offSet += 4;
					offSet += modelManager.SaveModelFrame(ref bWriter,ref offSet);
					
					bWriter.Write(fHeader);//frame
					offSet += 4;
					offSet += mainFrm.redSpawnPointManager.SaveSpawnPointsFrame(ref bWriter,ref offSet);
					// The red and blue spawn frames share one FRAM header, and LoadMap expects the
					// blue SPWN tag to follow the red data directly.
					offSet += mainFrm.blueSpawnPointManager.SaveSpawnPointsFrame(ref bWriter,ref offSet);
					
					bWriter.Write(fHeader);//frame
					offSet += 4;
					offSet += mainFrm.pathNodeManager.SavePathNodesFrame(ref bWriter,ref offSet);
					
					bWriter.Seek(4,SeekOrigin.Begin);
					// The total size field counts every byte after the 8-byte TMAP header.
					bWriter.Write(offSet-8);
					bWriter.Seek(0,SeekOrigin.End);
					bWriter.Close();
				}
				fStream.Close();
			}
		}
		/// <summary>
		/// Writes TILE, a size, the width, the height and then one int32 per tile. The stored size
		/// leaves out the tag and the size field itself: a 2x2 map gives offSet 32 and stores 24.
		/// </summary>
		private int SaveTileFrame(ref BinaryWriter binWriter, ref int curOffset)
		{
			char[] header = new char[4];
			header[0] = 'T';
			header[1] = 'I';
			header[2] = 'L';
			header[3] = 'E';
			binWriter.Write(header);//tile header
			int offSet = 4;
			binWriter.Write(0);//data size
			offSet+=4;

			binWriter.Write(this.tWidth); //width
			offSet+=4;
			binWriter.Write(this.tHeight); //height
			offSet+=4;

			for(int j=0; j<this.tileArray.Count; j++)
			{
				binWriter.Write(((Tile)tileArray[j]).bmpIndex);
				offSet+=4;
			}
			// curOffset+4 is this frame's size field, just after the TILE tag.
			binWriter.Seek(curOffset+4,SeekOrigin.Begin);
			binWriter.Write(offSet-8);
			binWriter.Seek(0,SeekOrigin.End);
			return offSet;
		}

		/// <summary>
		/// Existing map data is cleared only once a file is chosen, so cancelling keeps the current
		/// map. Any frame that is malformed or has the wrong size throws.
		/// </summary>
		public void LoadMap(OpenFileDialog openFileDlg, ModelManager modelManager, MainForm mainFrm)
		{
			openFileDlg.CheckPathExists = true;
			openFileDlg.Filter = "Cease Fire Map (*.cfm)|*.cfm";
			openFileDlg.RestoreDirectory = true;
			openFileDlg.Multiselect = false;
			if(openFileDlg.ShowDialog() == DialogResult.OK)
			{
				tileArray.Clear();
				tileArray.TrimToSize();
				modelManager.DeleteAllModels();	
				mainFrm.redSpawnPointManager.DeleteAllPoints();
				mainFrm.blueSpawnPointManager.DeleteAllPoints();
				mainFrm.pathNodeManager.DeleteAllPoints();
				Stream fStream;
				if((fStream = openFileDlg.OpenFile()) != null)
				{
					BinaryReader binReader = new BinaryReader(fStream);
					string name = new string(binReader.ReadChars(4));
					if(name != "TMAP")
						throw new Exception("Error Reading Map file: Invalid file");
					int totalSize = binReader.ReadInt32();
					int curSize = 0;
					// curSize counts the bytes after the 8-byte header; for each frame it adds
					// FRAM, the tag, the size field and the payload.
					while(curSize < totalSize)
					{
						name = new string(binReader.ReadChars(4));
						curSize += 4;
						if(name != "FRAM")
							throw new Exception("Error Reading Map File: Missing Frame Header");
						name = new string(binReader.ReadChars(4));
						curSize += 4;
						if(name == "TILE")
						{
							int tileFrameSize = binReader.ReadInt32();
							curSize += 4;
							// LoadTileMap returns the bytes it consumed, which must equal the
							// stored size; for a 2x2 map, 8 + 16 = 24 matches what SaveTileFrame
							// writes.
							if(this.LoadTileMap(ref binReader) != tileFrameSize)
								throw new Exception("Error Reading Map File: Size of frame is incorrect or missing data");
							curSize += tileFrameSize;
						}
						else if(name == "MODL")
						{
							int modelFrameSize = binReader.ReadInt32();
							curSize+=4;
							if(modelManager.LoadModelFrame(ref binReader) != modelFrameSize)
								throw new Exception("Error Reading Map File: Size of model frame is incorrect or missing data");
							curSize+=modelFrameSize;
						}
						else if(name == "SPWN")
						{
							int spawnFrameSize = binReader.ReadInt32();
							curSize += 4;
							if(mainFrm.redSpawnPointManager.LoadSpawnPointFrame(ref binReader,"redSpawnPoint") != spawnFrameSize)
								throw new Exception("Error Reading Map File: Size of red spawn point frame is incorrect or missing data");
							curSize+=spawnFrameSize;
							// The blue spawn data follows with its own SPWN tag and size, but
							// without a FRAM header.
							name = new string(binReader.ReadChars(4));
							curSize += 4;
							spawnFrameSize = binReader.ReadInt32();
							curSize += 4;
							//here we load blue spawn data
							if(name != "SPWN")
								throw new Exception("No data for blue spawn points,this is seriously fucked up right here");
							if(mainFrm.blueSpawnPointManager.LoadSpawnPointFrame(ref binReader,"blueSpawnPoint") != spawnFrameSize)
								throw new Exception("Error Reading Map File: Size of blue spawn point frame is incorrect or missing data");
							curSize += spawnFrameSize;
						}
						else if(name == "PATH")
						{
							int pathFrameSize = binReader.ReadInt32();
							curSize += 4;
							if(mainFrm.pathNodeManager.LoadPathNodeFrame(ref binReader,"pathNode") != pathFrameSize)
								throw new Exception("Error Reading Map File: Size of red spawn point frame is incorrect or missing data");
							curSize += pathFrameSize;
						}
					}
					binReader.Close();					
				}
				fStream.Close();
			}
		}
		private int LoadTileMap(ref BinaryReader binReader)
		{
			int curSize = 0;
			int width = binReader.ReadInt32();
			curSize += 4;
			int height = binReader.ReadInt32();
			curSize += 4;
			// The grid is rebuilt through CreateNewMap, so the tile set must already be
			// initialized, and exactly width*height tile indices are read.
			this.CreateNewMap(width,height);
			for(int j=0; j<this.tileArray.Count; j++)
			{
				((Tile)tileArray[j]).bmpIndex = binReader.ReadInt32();
				curSize += 4;
			}
			return curSize;
		}
	}
}
