using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MapEditor
{
    public class TileMap
    {
        public List<ObjectInstance> objInstList = new List<ObjectInstance>();

        public string saveDirectory;
        public string tileSetFname;
        public Dictionary<string, Asset> assetDict;

        public int tileWidth;
        public int tileHeight;
        public int colNum;
        public int rowNum;
        public int tileSetX;
        public int tileSetY;

        public string name;

        public TileSet tileSet;
        public Dictionary<string, ObjectTemplate> objTemplates = new Dictionary<string, ObjectTemplate>();
        public List<Dictionary<System.Drawing.Point, TileValue>> layerSet;

        //new map using static image
        public TileMap(string name, Bitmap staticImage, int tileWidth, int tileHeight, int rowNum, int colNum)
        {
            this.name = name;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;
            this.rowNum = rowNum;
            this.colNum = colNum;

            layerSet = new List<Dictionary<Point, TileValue>>();
            assetDict = new Dictionary<string, Asset>();

            layerSet.Add(exportMap(staticImage));
            packData();
        }


        //new map
        public TileMap(string name, string saveDirectory, Bitmap tileSetImage, int tileWidth, int tileHeight, int rowNum, int colNum)
        {
            this.name = name;
            this.saveDirectory = saveDirectory;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;
            this.rowNum = rowNum;
            this.colNum = colNum;
            
            layerSet = new List<Dictionary<Point, TileValue>>();
            assetDict = new Dictionary<string, Asset>();

            //layerSet will always have at least one element
            Dictionary<Point, TileValue> layer0 = new Dictionary<Point, TileValue>();

            //no save directory means this is a new map
            if (System.IO.File.Exists(saveDirectory) == false)
            {
                tileSet = new TileSet(tileSetImage, tileWidth, tileHeight);

                for (int c = 0; c < colNum; c++)
                {
                    for (int r = 0; r < rowNum; r++)
                    {
                        // Every cell starts empty: sel (-1, -1) marks no tile and col is 0.
                        layer0.Add(new Point(c, r), new TileValue(new Point(-1, -1), 0));
                    }
                }

                layerSet.Add(layer0);

                packData();
            }
            else
            {
                //map is loaded from an existing file
                loadData();
            }
        }

        //STATIC IMAGE IMPORTER
        public Dictionary<Point, TileValue> exportMap(Bitmap staticMap)
        {
            Dictionary<Point, Bitmap> tileImages = new Dictionary<Point, Bitmap>();
            TileSet tmpSet = new TileSet(tileWidth, tileHeight);
            tileSet = tmpSet;

            Dictionary<Point, TileValue> tmpDict = new Dictionary<Point, TileValue>();

            for (int i = 0; i < colNum; i++)
            {
                for (int j = 0; j < rowNum; j++)
                {
                    //get the cloned image
                    Bitmap tmpImg = staticMap.Clone(new Rectangle(new Point(i * tileWidth, j * tileHeight), new Size(tileWidth, tileHeight)), PixelFormat.Format32bppArgb);

                    //add the cloned image to the tileset and
                    //store the tileset index that was created
                    Point p = tileSet.exportAdd(tmpImg);

                    //add the new point and TileValue
                    tmpDict.Add(new Point(i, j), new TileValue(p, -1));

                    
                }
            }

            return tmpDict;
        }

        public TileMap(string saveDirectory)
        {
            this.saveDirectory = saveDirectory;

            layerSet = new List<Dictionary<Point, TileValue>>();
            assetDict = new Dictionary<string, Asset>();

            //loads improts all data that was saved at a certain file path
            loadData();
        }

        public TileMap(TileMap tileMap)
        {
            //new layer list that shares the layer dictionaries
            layerSet = new List<Dictionary<Point, TileValue>>(tileMap.layerSet);
        }
        public bool keyExists(int curLayer, Point pnt)
        {
            return layerSet[curLayer].ContainsKey(pnt);
        }


        //SAVE FILE IMPORTER
        public void initBuffer(byte[] tmpBuffer, int size)
        {
            for (int i = 0; i < size; i++)
            {
                tmpBuffer[i] = 0;
            }
        }
        /// <summary>
        /// Throws EndOfStreamException before any copy when the requested slice would run past the
        /// buffer. A truncated or corrupt file therefore fails with that exception instead of an
        /// argument error from Array.Copy.
        /// </summary>
        private void checkRange(byte[] byteBuffer, int counter, int destSize)
        {
            if (destSize < 0 || counter < 0 || counter > byteBuffer.Length || destSize > byteBuffer.Length - counter)
                throw new EndOfStreamException();
        }

        /// <summary>
        /// Reads a little-endian integer of destSize bytes and advances counter past them. Only 4
        /// is read as Int32; every other size is read as Int16, so a size of 2 yields a signed
        /// value from -32768 to 32767.
        /// </summary>
        public int traverseToInt(byte[] byteBuffer, ref int counter, int destSize)
        {
            int toReturn = 0;
            checkRange(byteBuffer, counter, destSize);
            byte[] tmp = new byte[destSize];

            Array.Copy(byteBuffer, counter, tmp, 0, destSize);
            counter += destSize;

            if (destSize == 4)
                toReturn = BitConverter.ToInt32(tmp, 0);
            else
                toReturn = BitConverter.ToInt16(tmp, 0);
            return toReturn;
        }

        /// <summary>
        /// Reads a fixed-width text field with the system default encoding and stops at the first
        /// NUL. The counter always advances by the full destSize, so "abc" padded to 20 bytes moves
        /// it by 20 but returns 3 characters.
        /// </summary>
        public string traverseToString(byte[] byteBuffer, ref int counter, int destSize)
        {
            string str;
            checkRange(byteBuffer, counter, destSize);
            byte[] tmp = new byte[destSize];

            Array.Copy(byteBuffer, counter, tmp, 0, destSize);

            str = Encoding.Default.GetString(tmp);
            counter += destSize;

            string toReturn = "";

            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\0')
                    break;
                else
                    toReturn += str[i];
            }
            return toReturn;
        }

        public byte[] traverseToByte(byte[] byteBuffer, ref int counter, int destSize)
        {
            checkRange(byteBuffer, counter, destSize);
            byte[] tmp = new byte[destSize];

            Array.Copy(byteBuffer, counter, tmp, 0, destSize);

            counter += destSize;

            return tmp;
        }

        /// <summary>
        /// Decodes destSize bytes of encoded image data into a Bitmap and advances counter past
        /// them. A size of zero or bytes that are not an image fail inside the converter.
        /// </summary>
        public Bitmap traverseToBitmap(byte[] byteBuffer, ref int counter, int destSize)
        {
            //Create image buffer
            checkRange(byteBuffer, counter, destSize);
            byte[] imgBuffer = new byte[destSize];

            //Bitmap converter prep
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Bitmap));

            //Get image buffer
            Array.Copy(byteBuffer, counter, imgBuffer, 0, destSize);

            //Convert image buffer to Bitmap
            Bitmap tmpImg = (Bitmap)converter.ConvertFrom(imgBuffer);

            //Move counter to next destination
            counter += destSize;
            return tmpImg;
        }

        public bool containsObject(string name)
        {
            return objTemplates.ContainsKey(name);
        }

        public ObjectTemplate getObjectTemplate(string selName)
        {
            return objTemplates[selName];
        }

        public void addObject(string objName, Dictionary<string, Property> propDict, ImageStates imgStates)
        {
            objTemplates.Add(objName, new ObjectTemplate(objName, propDict, imgStates));
        }

        public void deleteObject(string selName)
        {
            // Iterates a copy of the list so that removing items from objInstList does not break
            // the enumeration.
            List<ObjectInstance> objectsToRemove = new List<ObjectInstance>(objInstList);

            foreach (ObjectInstance objInst in objectsToRemove)
            {
                if (objInst.objName == selName)
                {
                    objInstList.Remove(objInst);
                }
            }
            objTemplates.Remove(selName);
        }

        public void editObject(string selName, string objName, Dictionary<string, Property> propDict, ImageStates imgStates, List<ObjectInstance> objInstList)
        {
            // selName is the template's current key; a changed objName renames it. The instance
            // list is replaced as a whole, not merged.
            ObjectTemplate template = objTemplates[selName];
            objTemplates.Remove(selName);
            template.name = objName;
            template.propertyDict = propDict;
            template.imgStates = imgStates;
            objTemplates[objName] = template;
            this.objInstList = objInstList;
        }

        /// <summary>
        /// The read order here must match the write order in packData field for field, because the
        /// file has no tags and only sizes and counts locate each section.
        /// </summary>
        public void loadData()
        {
            //Create save path buffer
            byte[] buffer = File.ReadAllBytes(saveDirectory);

            //Create buffer counter
            int counter = 0;

            //Extract map name
            name = traverseToString(buffer, ref counter, 20);

            //Extract tile width
            tileWidth = traverseToInt(buffer, ref counter, 2);

            //Extract tile height
            tileHeight = traverseToInt(buffer, ref counter, 2);

            //Extract row number
            rowNum = traverseToInt(buffer, ref counter, 2);

            //Extract column number
            colNum = traverseToInt(buffer, ref counter, 2);

            //Extract tile set width
            tileSetX = traverseToInt(buffer, ref counter, 2);

            //Extract tile set height
            tileSetY = traverseToInt(buffer, ref counter, 2);

            //create tile set and use the extracitons for reference
            tileSet = new TileSet(tileWidth, tileHeight, tileSetX, tileSetY);

            //read max column
            tileSet.maxCol = traverseToInt(buffer, ref counter, 2);


            //Extract layer count
            int layerCount = traverseToInt(buffer, ref counter, 2);

            //Extract individual tile images from tile set
            int tmpSize;
            // Tile images are read column by column, each one preceded by a 4-byte length. This
            // walk has to visit the same cells, in the same order, as the walk in packData that
            // wrote them.
            for (int i = 0; i < tileSetX; i++)
            {
                for (int j = 0; j < tileSetY; j++)
                {
                    //break if we are not using the entire grid
                    if (j == tileSetY - 1)
                        if (tileSet.maxCol < i)
                            break;

                    //Extract image size and move counter
                    tmpSize = traverseToInt(buffer, ref counter, 4);

                    //add TileImage
                    addTile(traverseToBitmap(buffer, ref counter, tmpSize), new Point(i, j));
                }
            }


            //Extract big tile set image and move counter
            tmpSize = traverseToInt(buffer, ref counter, 4);
            // The combined tile-set image is read only to move the counter past it. Tiles come
            // from the per-tile images above.
            traverseToBitmap(buffer, ref counter, tmpSize);


            //Extract layer data
            int tmpX;
            int tmpY;
            int selX;
            int selY;
            int tmpCol;

            //grab for each layer
            for (int i = 0; i < layerCount; i++)
            {
                //log layer pos and color and sel coords
                Dictionary<Point, TileValue> tmpDict = new Dictionary<Point, TileValue>();

                // Each layer is stored as exactly colNum * rowNum entries of five 2-byte values:
                // x, y, sel.x, sel.y, col. A layer with missing or extra points would shift every
                // field read after it.
                for (int j = 0; j < colNum; j++)
                {
                    for (int k = 0; k < rowNum; k++)
                    {
                        tmpX = traverseToInt(buffer, ref counter, 2);
                        tmpY = traverseToInt(buffer, ref counter, 2);
                        selX = traverseToInt(buffer, ref counter, 2);
                        selY = traverseToInt(buffer, ref counter, 2);
                        tmpCol = traverseToInt(buffer, ref counter, 2);

                        // Add throws on a duplicate point, so a file that lists the same cell
                        // twice in one layer fails to load.
                        tmpDict.Add(new Point(tmpX, tmpY), new TileValue(new Point(selX, selY), tmpCol));
                    }
                }
                layerSet.Add(tmpDict);
            }

            //Extract object templates
            int objCount = traverseToInt(buffer, ref counter, 2);

            for (int i = 0; i < objCount; i++)
            {
                string objName = traverseToString(buffer, ref counter, 20);
                Dictionary<string, Property> propDict = new Dictionary<string, Property>();
                int propCount = traverseToInt(buffer, ref counter, 4);
                ImageStates imgStates = new ImageStates();


                //Extract properties
                for (int j = 0; j < propCount; j++)
                {
                    string tmpName = traverseToString(buffer, ref counter, 20);
                    string tmpType = traverseToString(buffer, ref counter, 20);

                    // Template properties are saved with only a name and a type, so they are
                    // rebuilt here with no value.
                    propDict.Add(tmpName, new Property(tmpName, tmpType, 0, null));
                }
                

                //Extract image states
                int stateCount = traverseToInt(buffer, ref counter, 2);

                for (int k = 0; k < stateCount; k++)
                {
                    string tmpName = traverseToString(buffer, ref counter, 20);

                    int imgSize = traverseToInt(buffer, ref counter, 4);

                    Bitmap tmpImg = traverseToBitmap(buffer, ref counter, imgSize);

                    imgStates.addState(tmpName, tmpImg);
                }

                objTemplates.Add(objName, new ObjectTemplate(objName, propDict, imgStates));
            }

            //Extract object instances
            int objInstCount = traverseToInt(buffer, ref counter, 2);

            for (int i = 0; i < objInstCount; i++)
            {
                string objName = traverseToString(buffer, ref counter, 20);
                int visible = traverseToInt(buffer, ref counter, 2);
                tmpX = traverseToInt(buffer, ref counter, 2);
                tmpY = traverseToInt(buffer, ref counter, 2);


                int pCount = traverseToInt(buffer, ref counter, 2);

                Dictionary<string, Property> tmpDict = new Dictionary<string, Property>();

                for (int j = 0; j < pCount; j++)
                {
                    string propName = traverseToString(buffer, ref counter, 20);
                    string dataType = traverseToString(buffer, ref counter, 20);
                    // useAsset and assetName are always present in each instance property, even
                    // when no asset is used.
                    int useAsset = traverseToInt(buffer, ref counter, 2);
                    string assetName = traverseToString(buffer, ref counter, 20);
                    int size = traverseToInt(buffer, ref counter, 4);

                    byte[] value = traverseToByte(buffer, ref counter, size);

                    tmpDict.Add(propName, new Property(propName, dataType, useAsset, assetName, size, value));
                }

                // Instances refer to their template by name only; no check is made here that the
                // template exists.
                objInstList.Add(new ObjectInstance(objName, tmpDict, new Point(tmpX, tmpY), visible));
            }

            //Extract asset defintions
            int assetCount = traverseToInt(buffer, ref counter, 2);
            for (int i = 0; i < assetCount; i++)
            {
                string name = traverseToString(buffer, ref counter, 20);
                string dataType = traverseToString(buffer, ref counter, 20);
                int size = traverseToInt(buffer, ref counter, 4);
                byte[] value = traverseToByte(buffer, ref counter, size);

                assetDict.Add(name, new Asset(name, dataType, size, value));
            }
        }

        public TileMap getCopy()
        {
            // MemberwiseClone is shallow, so the copy shares layerSet, objTemplates, objInstList,
            // assetDict and tileSet with this map.
            return (TileMap)this.MemberwiseClone();
        }

        public long getBitmapSize(System.Drawing.Bitmap img)
        {
            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            byte[] byteArray = (byte[])converter.ConvertTo(img, typeof(byte[]));

            return byteArray.Length;
        }

        public byte[] getBitmapBytes(System.Drawing.Bitmap img)
        {
            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            byte[] byteArray = (byte[])converter.ConvertTo(img, typeof(byte[]));
            return byteArray;
        }
        
        //converts a string entered in the properties into a fixed size byte array
        private byte[] getStringBuffer(string buf, int size)
        {
            // The array created here is replaced by the next line. The result is the ASCII bytes
            // of buf cut or padded with NULs to size, so every later field stays in place on load.
            byte[] bufferOut = new byte[size];
            // Non-ASCII characters become '?'.
            bufferOut = System.Text.Encoding.ASCII.GetBytes(buf.PadRight(size, '\0').Substring(0, size));
            return bufferOut;
        }

        /// <summary>
        /// Use this function to convert data to byte aray data section of the buffer
        /// </summary>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private byte[] packNumBytes(int data, int size)
        {
            // Only 4 writes an Int32. Any other size writes a short, so values outside
            // -32768..32767 wrap; 40000 is stored as -25536.
            if (size == 4)//int
            {
                return System.BitConverter.GetBytes(data);
            }
            else // short
                return System.BitConverter.GetBytes((short)data);
        }

        /// <summary>
        /// Copies a w by h block pixel by pixel from the top-left corner of srcBitmap to (x, y) in
        /// destBitmap. The source must be at least w by h, and the destination must hold the block
        /// at that offset.
        /// </summary>
        private void AddToBitmap(System.Drawing.Bitmap srcBitmap, System.Drawing.Bitmap destBitmap,
           int x, int y, int w, int h)
        {
            for (int i = 0; i < w; i++)
                for (int j = 0; j < h; j++)
                {
                    System.Drawing.Color c = srcBitmap.GetPixel(i, j);
                    destBitmap.SetPixel(x + i, y + j, c);
                }
        }
        /// <summary>
        /// Packs the map data into its file format and saves it to disk
        /// </summary>
        public void packData()
        {
            System.IO.FileStream fileStream = System.IO.File.Create(saveDirectory);
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream);

            //Write name
            writer.Write(getStringBuffer(name, 20));

            //Write tileWidth
            writer.Write(packNumBytes(tileWidth, 2));

            //Write tileHeight
            writer.Write(packNumBytes(tileHeight, 2));

            //Write rowNum
            writer.Write(packNumBytes(rowNum, 2));

            //Write colNum
            writer.Write(packNumBytes(colNum, 2));

            //Write tileSetWidth
            writer.Write(packNumBytes(tileSet.col, 2));

            //Write tileSetHeight
            writer.Write(packNumBytes(tileSet.row, 2));

            //Write max column in row
            writer.Write(packNumBytes(tileSet.maxCol, 2));

            //count total number of layers
            writer.Write(packNumBytes(layerSet.Count(), 2));

            //Write tile set
            Bitmap tmpSetImg = new Bitmap(tileSet.col * tileWidth, tileSet.row * tileHeight);

            // Writes each tile that exists as a 4-byte length followed by its encoded bytes.
            // Missing cells write nothing, so loadData can only follow this through the maxCol
            // rule for the last row.
            for (int i = 0; i < tileSet.col; i++)
            {
                for (int j = 0; j < tileSet.row; j++)
                {
                    if (tileIndexExists(new Point(i, j)))
                    {
                        // The tile is encoded once to get its length and again for its bytes. Both
                        // encodings must come out the same length for the stored size to match the
                        // bytes.
                        int tmpSize = (int)getBitmapSize(getBitmapByIndex(new Point(i, j)));

                        writer.Write(BitConverter.GetBytes(tmpSize));
                        writer.Write(getBitmapBytes(getBitmapByIndex(new Point(i, j))));


                        //create tmpSetImage from tileSetArray
                        AddToBitmap(getBitmapByIndex(new Point(i, j)), tmpSetImg,
                            i * tileWidth, j * tileHeight,
                            tileWidth, tileHeight);
                    }
                }
            }

            int bitMapSize = (int)getBitmapSize(tmpSetImg);

            writer.Write(BitConverter.GetBytes(bitMapSize));
            writer.Write(getBitmapBytes(tmpSetImg));


            //Write layer set
            foreach (var dict in layerSet)
            {
                //dictionary stores index of tile in tileset and its attributes
                foreach (Point pnt in dict.Keys)
                {
                    //coord positions
                    writer.Write(packNumBytes(pnt.X, 2));
                    writer.Write(packNumBytes(pnt.Y, 2));

                    //the tile index
                    writer.Write(packNumBytes(dict[pnt].sel.X, 2));
                    writer.Write(packNumBytes(dict[pnt].sel.Y, 2));

                    //the color value
                    writer.Write(packNumBytes(dict[pnt].col, 2));
                }
            }


            //count number of object templates
            int tmpCount = objTemplates.Count;
            writer.Write(packNumBytes(tmpCount, 2));

            //iterate through every object template
            foreach (KeyValuePair<string, ObjectTemplate> entry in objTemplates)
            {
                ImageStates tmpState = entry.Value.imgStates;

                //write name of the current object template
                writer.Write(getStringBuffer(entry.Key, 20));

                //write number of properties that the current object template contains
                writer.Write(packNumBytes(entry.Value.propertyDict.Count, 4));

                //extract every property
                foreach (KeyValuePair<string, Property> prop in entry.Value.propertyDict)
                {
                    //write name of the current property
                    writer.Write(getStringBuffer(prop.Value.name, 20));

                    //write data type of the current property
                    writer.Write(getStringBuffer(prop.Value.dataType, 20));
                }

                //save state count
                writer.Write(packNumBytes(tmpState.stateDict.Count, 2));

                foreach (KeyValuePair<string, Bitmap> pair in tmpState.stateDict)
                {
                    //save state name
                    writer.Write(getStringBuffer(pair.Key, 20));

                    //save bitmap array size
                    int imgSize = (int)getBitmapSize(pair.Value);
                    // BinaryWriter.Write(int) writes 4 little-endian bytes, which matches the
                    // 4-byte length that loadData reads.
                    writer.Write(imgSize);

                    //save bitmap array
                    writer.Write(getBitmapBytes(pair.Value));
                }
            }

            //count number of object instances
            tmpCount = objInstList.Count;
            writer.Write(packNumBytes(tmpCount, 2));

            //iterate through every object instance
            foreach (ObjectInstance objInst in objInstList)
            {
                //write name of the object instance
                writer.Write(getStringBuffer(objInst.objName, 20));

                //write visibility of the object instance
                writer.Write(packNumBytes(objInst.visible, 2));

                //write x val of the point
                writer.Write(packNumBytes(objInst.pnt.X, 2));

                //write y val of the point
                writer.Write(packNumBytes(objInst.pnt.Y, 2));

                //write propCount of the current object instance
                writer.Write(packNumBytes(objInst.propDict.Count, 2));

                //iterate through every property of the current object in the instance list
                foreach (KeyValuePair<string, Property> prop in objInst.propDict)
                {
                    //write name of property
                    writer.Write(getStringBuffer(prop.Key, 20));

                    //write dataType of property
                    writer.Write(getStringBuffer(prop.Value.dataType, 20));

                    //write whether or not this property uses an asset
                    writer.Write(packNumBytes(prop.Value.useAsset, 2));

                    //write the asset name
                    writer.Write(getStringBuffer(prop.Value.assetName, 20));

                    //write size of property
                    writer.Write(prop.Value.size);


                    if (prop.Value.size > 0)
                        //write value of property in byteArray
                        writer.Write(prop.Value.defaultValue);
                }
            }

            //count number of assets
            tmpCount = assetDict.Count;
            writer.Write(packNumBytes(tmpCount,2));

            //iterate through all assets
            foreach (KeyValuePair<string, Asset> entry in assetDict)
            {
                //write the asset name
                writer.Write(getStringBuffer(entry.Key, 20));

                //write the asset data type
                writer.Write(getStringBuffer(entry.Value.dataType, 20));

                //write the asset byte array size
                writer.Write(packNumBytes(entry.Value.size,4));

                //write the asset byte array value
                writer.Write(entry.Value.defaultValue);
            }

            // The stream is closed before the writer; BinaryWriter.Close then only closes a stream
            // that is already closed.
            fileStream.Close();
            writer.Close();
        }
        public void setTile(int curLayer, Point pnt, TileValue val)
        {
            // Points outside the colNum by rowNum grid are ignored, so no key outside the map
            // enters a layer.
            if (pnt.X < colNum && pnt.Y < rowNum && (pnt.X >= 0 && pnt.Y >= 0))
            {
                layerSet[curLayer][pnt] = val;
            }
            Console.WriteLine(layerSet[curLayer].Count());
        }


        /// <summary>
        /// Adds a tile to the tile set
        /// </summary>
        /// <param name="finalTile"></param>
        /// <param name="pnt"></param>
        public void addTile(Bitmap finalTile, Point pnt)
        {
            tileSet.tileImgs.Add(pnt, finalTile);

            Color avgColor = getAverageColor(finalTile);
            tileSet.averageColor.Add(pnt, avgColor);
        }

        public Color getAverageColor(Bitmap sample)
        {
            int sumR = 0, sumB = 0, sumG = 0;

            for (int i = 0; i < sample.Width; i++)
            {
                for (int j = 0; j < sample.Height; j++)
                {
                    Color sampleColor = sample.GetPixel(i, j);

                    sumR += sampleColor.R;
                    sumB += sampleColor.B;
                    sumG += sampleColor.G;
                }
            }
            // Uses the integer mean of each channel, with alpha ignored. For example, a 2x2 tile
            // whose red values sum to 510 gives R = 127. An image with zero width or height
            // divides by zero.
            sumR = sumR / (sample.Width * sample.Height);
            sumB = sumB / (sample.Width * sample.Height);
            sumG = sumG / (sample.Width * sample.Height);

            return Color.FromArgb(sumR, sumG, sumB);
        }



        /// <summary>
        /// Adds a tile to the end of the tile set
        /// </summary>
        /// <param name="finalTile"></param>
        public void addTile(Bitmap finalTile)
        {
            //row max column is defined
            if (tileSet.maxCol + 1 == tileSet.col)
            {
                tileSet.row += 1;
                tileSet.maxCol = 0;
            }
            //otherwise, increase the max column
            else
            {
                tileSet.maxCol += 1;
            }

            //add tile image to the tileset
            Point pnt = new Point(tileSet.maxCol, tileSet.row - 1);
            tileSet.tileImgs.Add(pnt, finalTile);

            Color avgColor = getAverageColor(finalTile);
            tileSet.averageColor.Add(pnt, avgColor);
        }

        /// <summary>
        /// replaces a tile value within the matrix
        /// </summary>
        /// <param name="pnt"></param>
        /// <param name="newImg"></param>
        public void replaceTile(Point pnt, Bitmap newImg)
        {
            if (tileSet.tileImgs.ContainsKey(pnt))
            {
                tileSet.tileImgs[pnt] = newImg;

                Color avgColor = getAverageColor(newImg);
                tileSet.averageColor[pnt] = avgColor;
            }
        }


        /// <summary>
        /// removes a tile at the given point within the tileset image
        /// </summary>
        /// <param name="pnt"></param>
        public void removeTile(Point pnt)
        {
            int c = tileSet.col;
            int r = tileSet.row;
            int startY = (int)pnt.Y;
            int startX = (int)pnt.X;

            // Moves every tile after pnt back one slot in row-major order, wrapping from the end
            // of a row to the start of the next. A slot with nothing after it is removed. From pnt
            // onward, every slot up to the last row is visited.
            for (int j = startY; j < tileSet.row; j++)
            {
                for (int i = startX; i < tileSet.col; i++)
                {
                    // Finds the slot just after (i, j). Past the last column this wraps to column
                    // 0 of row j + 1; with c = 4, (3, 1) reads from (0, 2).
                    int srcX = ((int)i + 1) % c;
                    int srcY = j;

                    if (srcX == 0)
                        srcY++;

                    if (tileSet.tileImgs.ContainsKey(new Point(srcX, srcY)))
                    {
                        tileSet.tileImgs[new Point(i, j)] = tileSet.tileImgs[new Point(srcX, srcY)];
                        tileSet.averageColor[new Point(i, j)] = tileSet.averageColor[new Point(srcX, srcY)];
                    }
                    else
                    {
                        // averageColor is shifted alongside tileImgs.
                        tileSet.tileImgs.Remove(new Point(i, j));
                        tileSet.averageColor.Remove(new Point(i, j));
                    }
                    // Later rows must start at column 0; only the first row starts at pnt.X.
                    // Resetting startY has no effect, since j already started from it.
                    startY = 0;
                }
                startX = 0;
            }


            //update tile set dimensions
            if (tileSet.maxCol == 0)
            {
                tileSet.row--;
                tileSet.maxCol = tileSet.col - 1;
            }
            else
            {
                tileSet.maxCol--;
            }
        }

        public void loadObjects(XmlDocument objDoc)
        {

        }

        public XmlDocument saveObjects()
        {
            XmlDocument doc = new XmlDocument();

            return doc;
        }

        /// <summary>
        /// calls tileSet's color swap method
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void colorSwap(bool isAlpha, Color from, Color to)
        {
            tileSet.colorSwap(isAlpha, from, to);
        }

        /// <summary>
        /// Adds a new layer above the current the layer
        /// </summary>
        public void addNewLayer()
        {
            Dictionary<Point, TileValue> layer = new Dictionary<Point, TileValue>();

            for (int c = 0; c < colNum; c++)
            {
                for (int r = 0; r < rowNum; r++)
                {
                    layer.Add(new Point(c, r), new TileValue(new Point(-1, -1), 0));
                }
            }
            // Inserting at index 0 puts the new layer at the front of layerSet. A newly added
            // layer is filled with empty tiles for every cell of the grid.
            layerSet.Insert(0, layer);
        }


        public void removeTileVals(Point pnt)
        {
            for (int i = 0; i < layerSet.Count; i++)
            {
                if (layerSet[i].ContainsKey(pnt))
                {
                    layerSet[i].Remove(pnt);
                }
            }
        }

        /// <summary>
        /// Adds an empty tile at pnt in every layer that does not already have it. Existing values
        /// are kept.
        /// </summary>
        public void expandTileVals(Point pnt)
        {
            for (int i = 0; i < layerSet.Count; i++)
            {
                if (layerSet[i].ContainsKey(pnt) == false)
                {
                    layerSet[i].Add(pnt, new TileValue(new Point(-1, -1), 0));
                }
            }
        }

        /// <summary>
        /// Returns true if a tile exists at the point
        /// </summary>
        /// <param name="pnt"></param>
        /// <returns></returns>
        public bool tileIndexExists(Point pnt)
        {
            return tileSet.tileImgs.ContainsKey(pnt);
        }

        public TileValue getValue(int curLayer, Point pnt)
        {
            //return value at point if exists
            if (layerSet[curLayer].ContainsKey(pnt))
            {
                return layerSet[curLayer][pnt];
            }
            //return empty value if the point doesnt exist
            else
            {
                // A point with no entry reads as an empty tile, the same value new layers use: sel
                // (-1, -1), col 0.
                return new TileValue(new Point(-1, -1), 0);
            }
        }


        /// <summary>
        /// Returns the total number of tiles in the map
        /// </summary>
        /// <returns></returns>
        public int getTileCount()
        {
            return tileSet.tileImgs.Count;
        }

        /// <summary>
        /// Returns the image at the given point in the tileset
        /// </summary>
        /// <param name="pnt"></param>
        /// <returns></returns>
        public Bitmap getBitmapByIndex(Point pnt)
        {
            return tileSet.tileImgs[pnt];
        }

        /// <summary>
        /// Called by tileSet to translate pnt to int
        /// </summary>
        /// <param name="pnt"></param>
        /// <returns></returns>
        public int pointToInt(Point pnt)
        {
            return tileSet.pointToInt(pnt);
        }
    }
}
