using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.IO;

namespace MapEditor
{
	/// <summary>
	/// Summary description for TileSetManager.
	/// </summary>
	public class TileSetManager
	{
		private bool bInit = false;
		public ImageList tileImageList;
		public int selIndex = -1;
		/// <summary>
		/// The friction list and the name list run parallel to the images in tileImageList, by
		/// index.
		/// </summary>
		public ArrayList frictionValuesArray = new ArrayList();
		public ArrayList m_tileNames = new ArrayList();

		public TileSetManager()
		{
		}

		/// <summary>
		///  init some stuff and use the given ImageList,
		///  with a friction value of 0 for each image already in it
		/// </summary>
		public void Initialize(ImageList imgList)
		{
			tileImageList = imgList;
			for(int i=0; i<imgList.Images.Count; i++)
			{
				frictionValuesArray.Add((float)0);
			}
			bInit = true;
		}

		/// <summary>
		///  Saves a tileset that is a tst textfile
		/// </summary>
		/// <param name="saveFileDlg">the save dialog</param>
		public bool SaveTileSet(SaveFileDialog saveFileDlg)
		{
			// Writes the text header "TSET,count,F", then one "name,index,friction" line per tile.
			// Each image is saved as a BMP beside the .tst file; a failed image save shows a
			// message and moves on.
			if(tileImageList.Images.Count <= 0 || !bInit)
				return false;
			saveFileDlg.AddExtension = true;
			saveFileDlg.CheckPathExists = true;
			saveFileDlg.Filter = "Tile Sets (*.tst)|*.tst";
			saveFileDlg.RestoreDirectory = true;
			if(saveFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream fStream;
				if((fStream = saveFileDlg.OpenFile()) != null)
				{					
					StreamWriter fWriter = new StreamWriter(fStream);
					fWriter.Write("TSET".ToCharArray());
					fWriter.Write(",");
					fWriter.Write(tileImageList.Images.Count.ToString());
					fWriter.Write(",");
					fWriter.Write("F");
					fWriter.WriteLine();
					for(int i=0; i<tileImageList.Images.Count; i++)
					{
						if(m_tileNames.Count > i)
						{
							fWriter.Write((string)m_tileNames[i]);
						}
						else
						{
							// Tiles without a stored name get a "tileN.bmp" name, matching the
							// file written for them below.
							fWriter.Write("tile" + i + ".bmp");
						}
						fWriter.Write(",");
						fWriter.Write(i.ToString());
						fWriter.Write(",");
						// Uses the current culture's number format, and LoadTileSet parses with
						// the same culture, so the file is only portable between matching
						// cultures.
						fWriter.Write(((float)this.frictionValuesArray[i]).ToString());
						fWriter.WriteLine();
					}
					fWriter.Close();
					string bmpSavePath = Path.GetDirectoryName(saveFileDlg.FileName);

					for(int i=0; i<tileImageList.Images.Count; i++)
					{
						try
						{
							if(m_tileNames.Count > i)
							{
								tileImageList.Images[i].Save(Path.Combine(bmpSavePath, (string)m_tileNames[i]),System.Drawing.Imaging.ImageFormat.Bmp);
							}
							else
							{
								tileImageList.Images[i].Save(Path.Combine(bmpSavePath, "tile" + i + ".bmp"),
									System.Drawing.Imaging.ImageFormat.Bmp);
							}
						}
						catch(Exception e)
						{
							MessageBox.Show(e.Message);
						}
					}					
				}
				fStream.Close();
			}
			return true;
		}

		/// <summary>
		///  loads a tile set that is a tst file
		/// </summary>
		/// <param name="openFileDlg">dialog for opening files</param>
		public bool LoadTileSet(OpenFileDialog openFileDlg)
		{
			if(!bInit)
				return false;
			openFileDlg.CheckPathExists = true;
			openFileDlg.Filter = "Tile Sets (*.tst)|*.tst";
			openFileDlg.RestoreDirectory = true;
			openFileDlg.Multiselect = false;
			if(openFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream fStream;
				if((fStream = openFileDlg.OpenFile()) != null)
				{
					StreamReader fReader = new StreamReader(fStream);
					string s = "";
					// Reads until the first comma, or to the end of a file without one.
					while(fReader.Peek() != ',' && fReader.Peek() != -1)
					{
						s += Convert.ToChar(fReader.Read());
					}
					if(s != "TSET")
					{
						fReader.Close();
						return false;
					}
					fReader.Read();
					int numBMPs = 0;
					s = "";
					int pek = fReader.Peek();
					while(pek != ',' && pek != '\r' && pek != -1)
					{
						s += Convert.ToChar(fReader.Read());
						pek = fReader.Peek();
					}
					try
					{
						numBMPs = Convert.ToInt32(s);
					}
					catch
					{
						fReader.Close();
						throw new Exception("Error reading second field of Tile Set");
					}
					ClearTileSet();
					fReader.ReadLine();
					string bmpLoadPath = Path.GetDirectoryName(openFileDlg.FileName);
					for(int i=0; i<numBMPs; i++)
					{
						s = "";
						while(fReader.Peek() !=',' && fReader.Peek() != -1)
						{
							s += Convert.ToChar(fReader.Read());
						}											
						try 
						{
							AddTileToSet(Image.FromFile(Path.Combine(bmpLoadPath, s)));
							this.m_tileNames.Add(s);
						}
						catch
						{
							fReader.Close();
							throw ;
						}
						
						// Skips the comma, then the index field. The index is not used; tiles take
						// their position in file order.
						fReader.Read();
						int peek = fReader.Peek();
						while(peek != ',' && peek != '\r')
						{
							fReader.Read();
							peek = fReader.Peek();
						}
						fReader.Read();
						s = fReader.ReadLine();
						float tempF = 0;
						try
						{
							// A friction value that fails to parse is stored as 0, so the friction
							// list stays aligned with the images.
							tempF = (float)Convert.ToDouble(s);
						}
						catch { }
						finally
						{
							frictionValuesArray.Add(tempF);
						}
					}
					fReader.Close();
				}
				fStream.Close();
			}
			return true;
		}

		public void ClearTileSet()
		{
			tileImageList.Images.Clear();
			frictionValuesArray.Clear();
			this.m_tileNames.Clear();
			selIndex = -1;
		}

		/// <summary>
		///  loads a bmp file that is a tile, not an entire tileset
		/// </summary>
		/// <param name="openFileDlg">dialog for opening files</param>
		public bool LoadNewTile(OpenFileDialog openFileDlg)
		{
			if(!bInit)
				return false;
			openFileDlg.Filter ="Bitmaps (*.bmp)|*.bmp";
			openFileDlg.FilterIndex = 1;
			openFileDlg.RestoreDirectory = true;
			openFileDlg.Multiselect = true;
			if(openFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream fStream;
				if((fStream = openFileDlg.OpenFile()) != null)
				{
					// Every selected file is loaded. If one fails, the tiles before it stay added
					// and the rest are skipped.
					for(int i=0; i<openFileDlg.FileNames.Length; i++)
					{
						
						try 
						{
							Image newTile = Image.FromFile(openFileDlg.FileNames[i]);
							this.AddTileToSet(newTile);
							string s = Path.GetFileName(openFileDlg.FileNames[i]);
							m_tileNames.Add(s);
							this.frictionValuesArray.Add((float)0);
						}
						catch
						{
							MessageBox.Show("Error reading bmp file. Probably not a valid bmp file.");
							return false;
						}
					
					}
				}
				fStream.Close();
			}
			return true;
		}

		/// <summary>
		///  adds a tile to a tile set
		/// </summary>
		/// <param name="tile">a bmp tile to add to the set</param>
		public bool AddTileToSet(Image tile)
		{
			if(!bInit)
				throw new Exception("Tile set is not initialized");
			try
			{
				// The tile is copied into a new Bitmap, so the image list doesn't depend on the
				// source image or its file.
				Image t = new Bitmap(tile);

				tileImageList.Images.Add(t);
			}
			catch 
			{
				throw;
			}
			return true;
		}

		/// <summary>
		///  draws the tiles in the tile set on a picture box
		/// </summary>
		/// <param name="picBox">the picture box to draw on</param>
		public void DisplayTileSet(PictureBox picBox)
		{
			int pBoxW = picBox.Width;
			int pBoxH = picBox.Height;
			int mx = 0, my = 0;
			int perLine, row;
			perLine = pBoxW/tileImageList.ImageSize.Width;
			// The +1 adds room for a partial last row; with 10 tiles and 4 per line this gives 3
			// rows.
			row = tileImageList.Images.Count/perLine+1;
			
			pBoxW = perLine*tileImageList.ImageSize.Width;
			pBoxH = row*tileImageList.ImageSize.Height;
			picBox.Image.Dispose();
			picBox.Image = new Bitmap(pBoxW,pBoxH);
			picBox.Size = picBox.Image.Size;
			Graphics gr = Graphics.FromImage(picBox.Image);
			for(int i=0; i<tileImageList.Images.Count; i++)
			{
				if(mx + tileImageList.Images[i].Width > pBoxW)
				{
					mx = 0;
					my += tileImageList.Images[i].Height;
				}
				if(my + tileImageList.Images[i].Height <= pBoxH)
				{
					gr.DrawImage(tileImageList.Images[i],mx,my);
					if(i == selIndex)
					{
						gr.DrawRectangle(Pens.Fuchsia,mx,my,tileImageList.Images[i].Width-1,tileImageList.Images[i].Height-1);
					}
				}
				mx += tileImageList.Images[i].Width;
			}
		}

		/// <summary>
		///  selects a tile from a set based on x,y coordinates
		/// </summary>
		/// <param name="mPosX">the x position of the Mouse on the tileset</param>
		/// <param name="mPosY">the y position of the Mouse on the tileset</param>
		public int SelectTile(int mPosX, int mPosY, PictureBox picBox)
		{
			int col, row;
			col = mPosX/tileImageList.ImageSize.Width;
			row = mPosY/tileImageList.ImageSize.Height;

			// Columns are counted from the picture box width, matching the layout DisplayTileSet
			// uses after it resizes the box.
			int xTiles = picBox.Width/tileImageList.ImageSize.Width;
			if(col >= xTiles)
			{
				selIndex = -1;
				return selIndex;
			}
			selIndex = col+row*xTiles;
			if(selIndex >= (tileImageList.Images.Count))
				selIndex = -1;
			return selIndex;
		}

		/// <summary>
		///  gets a tile bmp from the set based on the tileindex
		/// </summary>
		/// <param name="index">a tile index</param>
		public Image GetTileBmp(int index)
		{
			if(index < 0 || index >= tileImageList.Images.Count)
				return null;
			else
				return tileImageList.Images[index];
		}

		/// <summary>
		///  sets a specific tile's friction value
		/// </summary>
		/// <param name="fVal">the friction value for the tile</param>
		/// <param name="tileIndex">the index of the tile</param>
		public void SetTileFriction(float fVal, int tileIndex)
		{
			if(tileIndex < 0 || tileIndex >= tileImageList.Images.Count)
				return;
			this.frictionValuesArray[tileIndex] = fVal;
		}

		/// <summary>
		///  gets a specific tile's friction value
		/// </summary>
		/// <param name="tileIndex">the index of the tile</param>
		public float GetTileFriction(int tileIndex)
		{
			if(tileIndex < 0 || tileIndex >= tileImageList.Images.Count)
				return -1;
			return (float)frictionValuesArray[tileIndex];
		}

		/// <summary>
		/// returns the name of a tile
		/// </summary>
		/// <param name="tileIndex">index of the tile</param>
		/// <returns>the tile name</returns>
		public string GetTileName(int tileIndex)
		{
			if(tileIndex < 0 || tileIndex >= m_tileNames.Count)
				return "tile"+ tileIndex;
			if(m_tileNames[tileIndex] == null || (string)m_tileNames[tileIndex] == "")
				return "tile"+ tileIndex;
			return (string)m_tileNames[tileIndex];
		}
		
	}//clas
}//ns
