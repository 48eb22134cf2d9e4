/*
 * Holds a bitmap image and a title string, both freely settable.
 */
using System.Windows.Media.Imaging;

namespace MapEditor
{
    public class ListViewDataItem
    {
        public BitmapImage ImageData { get; set; }
        public string Title { get; set; }
    }
}
