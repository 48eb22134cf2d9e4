/*
 * Keeps model names as child nodes of a "Models" tree node and the image list used to draw them.
 * Initialize must run first: it creates that node and adds the default image as entry 0, which
 * ModelManager draws for every model. Names are added from chosen .X files or from a
 * comma-separated .mst set, which SaveModelSet writes and LoadModelSet reads back. A name's
 * position among the child nodes is the index placed models store.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace MapEditor
{
	public class ModelSetManager
	{
		public ImageList			m_modelImageList;
		public TreeNode				m_modelTree;

		private Image				m_defObjBmp;
		/// <summary>
		/// Set by Initialize; the load and save methods return false until it is true.
		/// </summary>
		private bool				m_bInit = false;

		public ModelSetManager()
		{
		}

		public void Initialize(ImageList imageList, TreeNodeCollection modelTree, Image defBmp)
		{
			// Inserting at 0 makes modelTree[0] this node even if the collection already held
			// others.
			modelTree.Insert(0, new TreeNode("Models"));

			m_modelImageList = imageList;
			m_modelTree = modelTree[0];

			m_defObjBmp = defBmp;
			m_modelImageList.Images.Add(defBmp);
			m_bInit = true;
		}

		/// <summary>
		/// Adds only the extensionless names of the chosen files; their contents are not parsed.
		/// Returns true when the dialog is cancelled too.
		/// </summary>
		public bool LoadNewModel(OpenFileDialog openFileDlg)
		{
			if (!m_bInit)
				return(false);

			openFileDlg.Filter = "X files (*.X)|*.X";
			openFileDlg.FilterIndex = 1 ;
			openFileDlg.RestoreDirectory = true ;
			openFileDlg.Multiselect = true;

			if(openFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream myStream;
				if ((myStream = openFileDlg.OpenFile()) != null)
				{
					for (int i = 0; i < openFileDlg.FileNames.Length; ++i)
					{
						try
						{
							String		fileName;

							fileName = openFileDlg.FileNames[i];
							// "tank.X" becomes "tank".
							fileName = Path.GetFileNameWithoutExtension(fileName);							
							AddModel(fileName);

							
						}
						catch
						{
							MessageBox.Show("Error reading x file. Probably not a valid x file.");
							return(false);
						}
					}

				}
				
				myStream.Close();
			}
			return(true);
		}

		private void AddModel(String fileName)
		{
			TreeNode	newNode = new TreeNode(fileName);
		
			m_modelTree.Nodes.Add(newNode);
		}

		/// <summary>
		/// Returns the first selected child's position, or -1 when no child is selected, for
		/// example when the root itself is.
		/// </summary>
		public int GetSelected()
		{
			for (int i = 0; i < m_modelTree.Nodes.Count; ++i)
			{
				if (m_modelTree.Nodes[i].IsSelected)
					return(i);
			}

			return(-1);
		}

		/// <summary>
		/// Placed models keep their indexes, which then point at whatever names load next.
		/// </summary>
		public void ClearModelSet()
		{
			m_modelTree.Nodes.Clear();
		}

		/// <summary>
		/// Writes a header line, then "MSET,&lt;count&gt;", then one "&lt;name&gt;.x,none" line per
		/// node; with tank and tree that is "MSET,2", "tank.x,none", "tree.x,none". Returns false
		/// only when empty or uninitialized.
		/// </summary>
		public bool SaveModelSet(SaveFileDialog saveFileDlg)
		{
			// probably should put an error here if we can't save everything needed
			if (m_modelTree.Nodes.Count <= 0 || m_bInit == false)
				return(false);

			saveFileDlg.AddExtension = true;
			saveFileDlg.CheckPathExists = true;
			saveFileDlg.Filter = "Model Sets (*.mst)|*.mst";
			saveFileDlg.RestoreDirectory = true ;

			if(saveFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream		myStream;

				if ((myStream = saveFileDlg.OpenFile()) != null)
				{
					StreamWriter		strWriter = new StreamWriter(myStream);

					strWriter.WriteLine("Model Name,Image Name");
					strWriter.Write("MSET".ToCharArray());
					strWriter.Write(",");
					strWriter.Write(m_modelTree.Nodes.Count.ToString());
					strWriter.WriteLine();

					for (int i = 0; i < m_modelTree.Nodes.Count; ++i)
					{
						strWriter.Write(m_modelTree.Nodes[i].Text + ".x");
						strWriter.Write(",");
						strWriter.WriteLine("none");
					}

					strWriter.Close();
				}
				
				myStream.Close();
			}
			
			return(true);
		}

		/// <summary>
		/// Reads what SaveModelSet writes: it skips the header, reads up to the first comma and
		/// requires "MSET", then reads the count and replaces all child nodes with up to that many
		/// names.
		/// </summary>
		public bool LoadModelSet(OpenFileDialog openFileDlg)
		{
			if (!m_bInit)
				return(false);

			openFileDlg.CheckPathExists = true;
			openFileDlg.Filter = "Model Sets (*.mst)|*.mst";
			openFileDlg.RestoreDirectory = true ;
			openFileDlg.Multiselect = false;
			if(openFileDlg.ShowDialog() == DialogResult.OK)
			{
				Stream		myStream;
				if ((myStream = openFileDlg.OpenFile()) != null)
				{					
					StreamReader	strReader = new StreamReader(myStream);

					// ignore first line
					strReader.ReadLine();

					// read in the "MSET" identifier and the number of models in set to load					
					String		tmpChar = "";
										
					// read in Model Set identifier					
					while (strReader.Peek() != ',' && strReader.Peek() != -1)
						tmpChar += Convert.ToChar(strReader.Read());
				
					// A wrong identifier returns false before the tree is touched.
					if (tmpChar != "MSET")
					{
						strReader.Close();
						return (false);
					}

					// skip ,
					strReader.Read();

					int		numModels = 0;

					// the folder of the set file; model names are joined to it with Path.Combine
					String		modelNamePath = Path.GetDirectoryName(openFileDlg.FileName);

					try
					{
						// The rest of the line after the comma; anything that does not convert
						// throws after the reader is closed.
						numModels = Convert.ToInt32(strReader.ReadLine());
					}
					catch
					{
						strReader.Close();
						throw(new Exception("Error reading second field of Model Set"));
					}

					// clear current listbox
					ClearModelSet();
					
					// A file with fewer lines than its count loads just the lines it has.
					for (int i = 0; i < numModels && strReader.Peek() != -1; ++i)
					{
						// we dont care about the image names in the first editor but theyll be important for loading another file.
						tmpChar = "";
										
						// read in model name
						while (strReader.Peek() != ',' && strReader.Peek() != -1)
							tmpChar += Convert.ToChar(strReader.Read());

						try
						{
							// Only the extensionless file name survives, so "tank.x" becomes
							// "tank" whatever folder is combined in.
							tmpChar = Path.GetFileNameWithoutExtension(Path.Combine(modelNamePath, tmpChar));
							AddModel(tmpChar);

							
						}
						catch
						{
							throw;
						}

						// read to end of line
						strReader.ReadLine();
					}

					strReader.Close();
				}
				
				myStream.Close();
			}
			
			return(true);
		}

	}
}
