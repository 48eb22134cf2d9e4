/*
 * Exports a map to an XML file whose TileMap root holds the map size, block size, texture list,
 * every tile layer and every collision layer. Grid bounds come from Design layer cells that differ
 * from TileData.Empty, widened to include the origin. WriteMapSize stores these bounds in
 * minGridIndex and maxGridIndex, and the grid writers then emit every layer over that same
 * rectangle. Values are pipe-separated text, and grids put one row per line.
 */
using System.Xml;
using Microsoft.Xna.Framework;
using System.IO;
using MapEditor.Tiles;

namespace MapEditor.Non_Window_Components
{
    class MapContentManager
    {
        #region Fields
        /// <summary>
        /// Set by WriteMapSize and read by WriteTileGrid and WriteCollisionGrid, so save must write
        /// the size before any layer.
        /// </summary>
        private Point minGridIndex;
        Point maxGridIndex;
        #endregion

        public void save(string saveLocation, Map map, TileSheet[] tileSheets)
        {
            // ".xml" is appended to saveLocation; the using block closes the writer and file even
            // if a step throws.
            using (XmlTextWriter writer = new XmlTextWriter(new StreamWriter(saveLocation + ".xml")))
            {         
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("TileMap");
                WriteMapSize(writer, map);
                WriteBlockSize(writer);
                WriteTextureNames(writer, tileSheets);
                WriteTileLayers(writer, map);
                WriteCollisionLayer(writer, map);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        private void WriteBlockSize(XmlTextWriter writer)
        {
            writer.WriteStartElement("BlockSize");
            // Writes the fixed value 32, independent of the map.
            writer.WriteString(32.ToString());
            writer.WriteEndElement();
        }

        private void WriteMapSize(XmlTextWriter writer, Map map)
        {
            #region MapDimentions
            DeterminMapDimentions(map, out minGridIndex, out maxGridIndex);

            // The size counts both ends, so min (-2,-1) and max (3,4) give 6 columns and 6 rows,
            // written as "6|6".
            Point mapDemonetions = new Point(
                        maxGridIndex.X - minGridIndex.X + 1,
                        maxGridIndex.Y - minGridIndex.Y + 1);
            WritePoint(writer, mapDemonetions, "Dimention");
            #endregion
        }

        private void DeterminMapDimentions(Map map, out Point minIndex, out Point maxIndex)
        {
            // Starting from zero means the bounds always contain cell (0,0); a layer filled only
            // from (2,3) to (5,7) still yields a min of (0,0).
            minIndex = Point.Zero;
            maxIndex = Point.Zero;

            #region MapDimentions
            var layers = map.GetLayerCollectionByName(EditorMode.Design.ToString()).Layers;

            foreach (TileLayer layer in layers)
            {
                Point layerMinIndex = GetGridMinIndex(TileData.Empty , layer.Grid);
                Point layerMaxIndex = GetGridMaxIndex(TileData.Empty, layer.Grid);

                // The union over all Design layers is kept, so every tile layer is written with
                // the same size.
                minIndex = Min(ref minIndex, layerMinIndex);
                maxIndex = Max(ref maxIndex, layerMaxIndex);           
            }
            #endregion
        }

        /// <summary>
        /// Updates currMax in place and returns it, handling each axis separately; Min below works
        /// the same way in the other direction.
        /// </summary>
        private Point Max(ref Point currMax, Point max)
        {
            if (currMax.X < max.X)
                currMax.X = max.X;
            if (currMax.Y < max.Y)
                currMax.Y = max.Y;

            return currMax;
        }

        private Point Min(ref Point currMin, Point min)
        {
            if (currMin.X > min.X)
                currMin.X = min.X;
            if (currMin.Y > min.Y)
                currMin.Y = min.Y;

            return currMin;
        }

        private void WriteCollisionLayer(XmlTextWriter writer, Map map)
        {
            LayerCollection layerCollection = map.GetLayerCollectionByName(EditorMode.Collision.ToString());

            // Only the collision grid is written for each layer; the polygons are not written.
            for (int i = 0; i < layerCollection.Layers.Count; i++)
            {
                writer.WriteStartElement("CollisionLayer");
                CollisionLayer layer = (CollisionLayer)layerCollection.Layers[i];
                #region CollisionGrid
                WriteCollisionGrid(writer, layer.CollisionGrid);
                #endregion
                writer.WriteEndElement();
            }
        }

        private void WriteCollisionGrid(XmlTextWriter writer, Utils.INegativeGrid<bool> grid)
        {
            writer.WriteStartElement("CollisionGrid");

            // Uses the bounds taken from the Design layers, so collision cells outside them are
            // not written.
            Point min = minGridIndex;
            Point max = maxGridIndex;

            var text = new System.Text.StringBuilder();

            for (int row = min.Y; row <= max.Y; row++)
            {
                for (int column = min.X; column <= max.X; column++)
                {
                    // The grid is indexed row first; blocked cells become 1 and free cells 0.
                    int value = grid[row, column] ? 1 : 0;
                    text.Append(value.ToString());

                    // A pipe follows every cell except the last cell of the whole grid, so every
                    // row but the last ends with a pipe before its line break; a 2 by 2 grid
                    // writes "1|0|" and then "0|1".
                    if (!(column == max.X && row == max.Y))
                    {
                        text.Append("|");
                    }
                }

                text.AppendLine();
            }

            writer.WriteString(text.ToString());

            writer.WriteEndElement();
        }

        private void WriteTileLayers(XmlTextWriter writer, Map map)
        {
            LayerCollection layerCollection = map.GetLayerCollectionByName(EditorMode.Design.ToString());

            for (int i = 0; i < layerCollection.Layers.Count; i++)
            {
                writer.WriteStartElement("TileLayer");
                TileLayer layer = (TileLayer)layerCollection.Layers[i];
                // DrawOrder is the layer's position in the collection, starting at 0.
                writer.WriteAttributeString("DrawOrder", i.ToString());
                #region Tiles
                WriteTiles(writer, layer);
                #endregion
                #region TileGrid

                WriteTileGrid(writer, layer.Grid);


                #endregion
                writer.WriteEndElement();
            }
        }

        private void WriteTileGrid(XmlTextWriter writer, Utils.INegativeGrid<TileData> grid)
        {
            writer.WriteStartElement("TileGrid");

            Point min = minGridIndex;
            Point max = maxGridIndex;

            var text = new System.Text.StringBuilder();

            for (int row = min.Y; row <= max.Y; row++)
            {
                for (int column = min.X; column <= max.X; column++)
                {
                    var data = grid[row, column];

                    // Index is written one lower, so Index 3 with Alpha 200 becomes "2$200"; $
                    // separates the two values because | separates cells.
                    int index = data.Index - 1;
                    byte alpha = data.Alpha;

                    string value = string.Format("{0}${1}", index, alpha);
                    text.Append(value);

                    if (!(column == max.X && row == max.Y))
                    {
                        text.Append("|");
                    }
                }

                text.AppendLine();
            }

            writer.WriteString(text.ToString());

            writer.WriteEndElement();

        }

        private Point GetGridMinIndex<T>(T defaultValue, Utils.INegativeGrid<T> grid) where T  : System.IEquatable<T>
        {
            // Scans the grid's full stored range and keeps the smallest row and column of any cell
            // unequal to defaultValue; because layerMin starts at zero, the result never exceeds
            // (0,0).
            Point min = grid.MinIndex;
            Point max = grid.MaxIndex;

            Point layerMin = Point.Zero;

            for (int row = min.Y; row <= max.Y; row++)
            {
                for (int column = min.X; column <= max.X; column++)
                {
                    if (!defaultValue.Equals(grid[row, column]))
                    {
                        if (layerMin.X > column)
                        {
                            layerMin.X = column;
                        }

                        if (layerMin.Y > row)
                        {
                            layerMin.Y = row;
                        }
                    }
                }
            }

            return layerMin;
        }

        private Point GetGridMaxIndex<T>(T defaultValue, Utils.INegativeGrid<T> grid) where T : System.IEquatable<T>
        {
            Point min = grid.MinIndex;
            Point max = grid.MaxIndex;

            // Mirrors GetGridMinIndex, growing from zero to the largest row and column of a
            // non-default cell, so an all-default grid returns (0,0).
            Point layerMax = Point.Zero;

            for (int row = min.Y; row <= max.Y; row++)
            {
                for (int column = min.X; column <= max.X; column++)
                {
                    if (!defaultValue.Equals(grid[row, column]))
                    {
                        if (layerMax.X < column)
                        {
                            layerMax.X = column;
                        }

                        if (layerMax.Y < row)
                        {
                            layerMax.Y = row;
                        }
                    }
                }
            }

            return layerMax;
        }

        private void WritePoint(XmlTextWriter writer, Point point, string name)
        {
            writer.WriteStartElement(name);
            string mapDiminitionsString = string.Format("{0}|{1}", point.X, point.Y);
            writer.WriteString(mapDiminitionsString);
            writer.WriteEndElement();
        }

        private void WriteTiles(XmlTextWriter writer, TileLayer layer)
        {
            var tiles = layer.Tiles.Tiles;
            writer.WriteStartElement("Tiles");
            foreach (var tile in tiles)
            {
                writer.WriteStartElement("Tile");
                // The texture name plus ".png" matches an entry in Textures; the element text is
                // the source rectangle as X|Y|Width|Height.
                writer.WriteAttributeString("Texture", tile.Texture.Name + ".png");
                Rectangle sourceRect = tile.SourceRect;
                string tileString = string.Format("{0}|{1}|{2}|{3}", sourceRect.X, sourceRect.Y
                    , sourceRect.Width, sourceRect.Height);
                writer.WriteString(tileString);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WriteTextureNames(XmlTextWriter writer, TileSheet[] tileSheets)
        {
            writer.WriteStartElement("Textures");
            string textureNames = "";
            // Names are joined with a pipe between them and none after the last; an empty array
            // writes an empty element.
            for (int i = 0; i < tileSheets.Length; i++)
            {
                textureNames = textureNames + tileSheets[i].Texture.Name + ".png";
                if (i != tileSheets.Length - 1)
                {
                    textureNames += "|";
                }
            }

            writer.WriteString(textureNames);
            writer.WriteEndElement();
        }
    }
}
