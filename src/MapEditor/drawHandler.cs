/*
 * Holds the map editor's data types: tile and object values, and object templates that pair a name
 * and property dictionary with an ImageStates. ImageStates maps state names to bitmaps. Lookups
 * and edits on an unknown name return null or do nothing, while adding a duplicate name throws.
 * Renames run through getImg, delState and addState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Linq;


namespace MapEditor
{
    public class TileValue
    {
        public Point sel;
        public int col;

        public TileValue(Point sel, int col) {
            this.sel = sel;
            this.col = col;
        }
    }

    public class ObjectValue
    {
        public string type;

        public ObjectValue(string type) {
            this.type = type;
        }
    }

    public class ObjectTemplate {
        public Dictionary<string, Property> propertyDict;
        public ImageStates imgStates;
        public string name;

        public ObjectTemplate(string name, Dictionary<string, Property> propDict, ImageStates imgStates) {
            this.propertyDict = propDict;
            this.imgStates = imgStates;
            this.name = name;
        }
    }

    public class ImageStates {
        public Dictionary<string, Bitmap> stateDict;

        public ImageStates() {
            stateDict = new Dictionary<string, Bitmap>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present, so callers
        /// check nameExists first.
        /// </summary>
        public void addState(string stateName, Bitmap img) {
            stateDict.Add(stateName, img);
        }

        /// <summary>
        /// Only replaces an existing entry; an unknown name adds nothing.
        /// </summary>
        public void modifyImage(string stateName, Bitmap img) {
            if(stateDict.ContainsKey(stateName))
            {
                stateDict[stateName] = img;   
            }
        }

        public Boolean nameExists(string stateName) {
            if (stateDict.ContainsKey(stateName))
                return true;
            else
                return false;
        }

        /// <summary>
        /// A state stored with a null bitmap looks missing here, so modifyName will not rename it.
        /// </summary>
        public Bitmap getImg(string stateName) {
            if (stateDict.ContainsKey(stateName))
                return stateDict[stateName];
            else
                return null;
        }

        /// <summary>
        /// A failed rename changes nothing and gives no sign, so callers must check nameExists
        /// afterwards.
        /// </summary>
        public void modifyName(string oldStateName, string newStateName) {
            Bitmap tempImg = getImg(oldStateName);
            // A name that another state already uses is refused, so neither state is lost.
            if (tempImg != null && (newStateName == oldStateName || !nameExists(newStateName))) {
                // Delete comes first so renaming a state to its own name succeeds.
                delState(oldStateName);
                addState(newStateName, tempImg);
            }
        }

        public void delState(string stateName) {
            if (stateDict.ContainsKey(stateName))
                stateDict.Remove(stateName);
        }

        /// <summary>
        /// The argument is ignored: with three states stored, any name returns 3.
        /// </summary>
        public int numStates(string stateName) {
            return stateDict.Count();
        }
    }
} // End Namespace
