/*
 * Map cell holding two bitmap layers and two points. Background takes the bottom image and Item
 * the top image passed to the constructor.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace MapEditor
{
    public class MapCell
    {
        private BitmapImage background; 
        public BitmapImage Background
        {
            get { return background; }
            set { background = value; }
        }

        private BitmapImage item;
        public BitmapImage Item
        {
            get { return item; }
            set { item = value; }
        }

        /// <summary>
        /// Both points are stored as given; nothing checks that BeginCoords comes before EndCoords.
        /// </summary>
        private Point beginCoords;
        public Point BeginCoords
        {
            get { return beginCoords; }
            set { beginCoords = value; }
        }

        private Point endCoords;
        public Point EndCoords
        {
            get { return endCoords; }
            set { endCoords = value; }
        }

        /// <summary>
        /// Keeps references to the given images, so later changes to those BitmapImage objects show
        /// through.
        /// </summary>
        public MapCell(BitmapImage bottomImg, BitmapImage topImg, Point coord1, Point coord2)
        {
            background = bottomImg;
            item = topImg;
            BeginCoords = coord1;
            EndCoords = coord2;
        }
    }
}
