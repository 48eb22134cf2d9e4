/*
 * Wraps Windows Forms file dialogs and file stream creation. The dialog methods return null when
 * the user cancels. Each Try variant turns that null into a false result and passes the path
 * through an out parameter.
 */
using System.IO;
using System.Windows.Forms;

namespace MapEditor
{
    public static class FileManager
    {
        public static StreamWriter SaveFileStream(string path)
        {
            // FileMode.Create overwrites an existing file; the caller owns the returned writer and
            // must dispose it to flush and close the file.
            FileStream file = new FileStream(path, FileMode.Create,
                        FileAccess.ReadWrite);
            return new StreamWriter(file);
        }

		public static string ChooseSaveLocation()
		{
			SaveFileDialog chooser = new SaveFileDialog();
			// Asks the user before a file that does not exist yet is created.
			chooser.CreatePrompt = true;
			if (chooser.ShowDialog() == DialogResult.OK)
			{
				return chooser.FileName;
			}
			else
			{
				return null;
			}
		}

        public static bool TryChooseSaveLocation(out string savePath)
        {
            savePath = ChooseSaveLocation();
            return savePath != null;
        }

        public static string SelectFile(string fileExtensions)
        {
            OpenFileDialog chooser = new OpenFileDialog();
            // fileExtensions uses the dialog filter syntax, for example "Images|*.png".
            chooser.Filter = fileExtensions;

            if (chooser.ShowDialog() == DialogResult.OK)
            {
                return chooser.FileName;
            }
            else
            {
                return null;
            }
        }

        public static string[] SelectFiles(string fileExtensions)
        {
            OpenFileDialog chooser = new OpenFileDialog();
            // Lets filters match file names that contain several dots.
            chooser.SupportMultiDottedExtensions = true;
            chooser.Multiselect = true;
            chooser.Filter = fileExtensions;

            if (chooser.ShowDialog() == DialogResult.OK)
            {
                return chooser.FileNames;
            }
            else
            {
                return null;
            }
        }

        public static bool TrySelectFile(string fileExtensions, out string filePath)
        {
            filePath = SelectFile(fileExtensions);
            return filePath != null;
        }

        public static bool TrySelectFiles(string fileExtensions, out string[] filePaths)
        {
            filePaths = SelectFiles(fileExtensions);
            return filePaths != null;
        }

        public static StreamReader OpenFileStream(string path)
        {
            // Opens an existing file read-only and still lets others read it; a missing file
            // throws.
            FileStream file = new FileStream(path,FileMode.Open,
                FileAccess.Read,FileShare.Read);
            return new StreamReader(file);
        }

        public static string CreateFolder(string path, string name)
        {
            // Joins with a backslash; CreateDirectory does nothing if the folder already exists.
            string directoryPath = path + "\\" + name;
            Directory.CreateDirectory(directoryPath);
            return directoryPath;
        }
    }
}
