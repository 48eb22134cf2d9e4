/*
 * Keeps an ordered list of map layers with unique names and tracks one of them as the active
 * layer. Every add path ends in AddLayer(ILayer), which checks the name and raises LayerAdded.
 * Removals raise LayerRemoved, and changes made through the ActiveLayer setter raise
 * ActiveLayerChanged with the old and the new layer. Reordering works on the active layer, while
 * copying, removing and renaming look a layer up by exact name, and enumeration walks the live
 * list in its stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Editor.Core.Extentions;

namespace MapEditor
{
    public class LayerCollection : IEnumerable<ILayer>
    {
        /// <summary>
        /// Order matters here: MoveActiveLayerFront and MoveActiveLayerBack swap entries in it, and
        /// enumeration follows it.
        /// </summary>
        private List<ILayer> layers;

        private ILayer activeLayer;

        public readonly string Name;

        /// <summary>
        /// Builds a new list on each call, so callers can sort or edit it without touching the
        /// collection; the layer objects inside are the same instances.
        /// </summary>
        public List<ILayer> Layers { get { return layers.ToList(); } }

        public ILayer ActiveLayer
        {
            get { return activeLayer; }
            // Raises ActiveLayerChanged on every assignment, even when the new value equals the
            // old one; the old value is read first so handlers receive both.
            private set
            {
                var oldActiveLayer = this.ActiveLayer;

                this.activeLayer = value;
                OnActiveLayerChanged(oldActiveLayer, this.activeLayer);
            }
        }

        public event Action<ILayer, ILayer> ActiveLayerChanged;

        public LayerCollection(string name) : this(name, new List<ILayer>()) { }
        /// <summary>
        /// Each supplied layer goes through AddLayer, so the same name checks apply and a blank or
        /// repeated name throws ArgumentException; the caller's list itself is not kept, and no
        /// LayerAdded handler can be attached yet at this point.
        /// </summary>
        public LayerCollection(string name, List<ILayer> layers)
        {
            this.Name = name;
            this.layers = new List<ILayer>();
            foreach (var layer in layers)
            {
                AddLayer(layer);
            }
        }

        #region Layer Outerfaces
        public void AddLayer(string layerName, string layerType)
        {
            // The factory picks the concrete layer class from the type string; the name is
            // assigned before AddLayer validates it.
            ILayer layer = LayerFactory.Instance.CreateProduct(layerType);
            layer.Name = layerName;
            AddLayer(layer);
        }

        public void AddLayer(ILayer layer)
        {
            EnsureLayerNameOk(layer.Name);

            // New layers always go to the end of the list.
            layers.Add(layer);

            OnLayerAdded(layer);
        }

        public ILayer GetLayer(string layerName)
        {
            // Exact, case-sensitive match on the first layer with that name; returns null when
            // none has it.
            return layers.Find(L => L.Name == layerName);
        }

        public bool RemoveLayer(string layerName)
        {
            var toRemove = layers.Find(L => L.Name == layerName);
            return toRemove == null ? false : RemoveLayer(toRemove);
        }        
        
        public bool RemoveLayer(ILayer layer)
        {
            var res = layers.Remove(layer);
            // Clearing the active layer first means ActiveLayerChanged(old, null) is raised before
            // LayerRemoved.
            if (res && layer == activeLayer) { ActiveLayer = null; }
            if (res) { OnLayerRemoved(layer); }
            return res;
        }

        public bool RemoveActiveLayer()
        {
            // Returns false without raising anything when there is no active layer.
            if (activeLayer != null)
            {
                var temp = activeLayer;
                activeLayer = null;
                var res = layers.Remove(temp);
                OnLayerRemoved(temp);
				return res;
            }
            return false;
        }

        public bool CopyLayer(string layerName)
        {
            var layer = layers.Find(L => L.Name == layerName);
            if (layer != null)
            {
                // The layer must implement ICloneable and Clone must return an ILayer; the copy
                // gets an unused name from GenerateCopyName, so it does not go through AddLayer's
                // name check.
                var copy = (layer as ICloneable).Clone() as ILayer;
                copy.Name = GenerateCopyName(copy.Name);

                int index = layers.IndexOf(layer);
                // The copy is appended at the end of the list, not beside the original.
                layers.Add(copy);
                OnLayerAdded(copy);
				return true;
            }
			return false;
        }

        /// <summary>
        /// Tries counter 0, 1, 2 and so on and returns the first name not in use: for "Ground" with
        /// "Ground Copy0" present it returns "Ground Copy1"; copying a copy stacks suffixes, as in
        /// "Ground Copy0 Copy0".
        /// </summary>
        private string GenerateCopyName(string fromName)
        {
            ILayer result;
            int counter = 0;

            while (true)
            {
                result = layers.Find(L => L.Name == (fromName + " Copy" + counter));

                if (result == null)
                {
                    return fromName + " Copy" + counter;
                }

                counter++;
            }
        }

        public void CopyActiveLayer()
        {
            if (activeLayer != null)
            {
                CopyLayer(activeLayer.Name);
            }
        }

        /// <summary>
        /// An unknown name leaves the active layer as it was and raises no event.
        /// </summary>
        public void SetActiveLayer(string layerName)
        {
            var layer = layers.Find(L => L.Name == layerName);
            if (layer != null)
            {
                ActiveLayer = layer;
            }
        }

        public void ChangeName(string oldLayerName, string newLayerName)
        {
            var layerEdit = layers.Find(L => L.Name == oldLayerName);
            layerEdit.Name = newLayerName;
        }

        /// <summary>
        /// Front means one index higher; at the last index the target is out of range and
        /// SwapValues leaves the list as it is.
        /// </summary>
        public void MoveActiveLayerFront()
        {
            if (ActiveLayer != null)
            {
                int currentIndex = layers.IndexOf(activeLayer);
                SwapValues(currentIndex, currentIndex + 1);
            }
        }

        /// <summary>
        /// Back means one index lower; at index 0 the target is -1 and nothing moves.
        /// </summary>
        public void MoveActiveLayerBack()
        {
            if (ActiveLayer != null)
            {
                int currentIndex = layers.IndexOf(activeLayer);
                SwapValues(currentIndex, currentIndex - 1);
            }
        }

        public void Clear()
        {
            this.layers.Clear();
            this.activeLayer = null;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Null, empty and whitespace-only names are rejected first; names are compared with ==, so
        /// "Ground" and "ground" count as different.
        /// </summary>
        private void EnsureLayerNameOk(string layerName)
        {
            if (String.IsNullOrWhiteSpace(layerName))
            {
                throw new ArgumentException("The name {0} is not a valid Layer Name", layerName);
            }

            if (IsNameTaken(layerName))
            {
                throw new ArgumentException("The name {0} already exists in the layerCollection", layerName);
            }
        }

        private bool IsNameTaken(string layerName)
        {
            return layers.Find(L => L.Name == layerName) != null;
        }

        /// <summary>
        /// Swaps only when both indices pass the IsBetween check against 0 and Count - 1, and
        /// otherwise does nothing without reporting it.
        /// </summary>
        private void SwapValues(int indexA, int indexB)
        {
            if (indexA.IsBetween(0, layers.Count - 1) && indexB.IsBetween(0, layers.Count - 1))
            {
                var temp = layers[indexA];
                layers[indexA] = layers[indexB];
                layers[indexB] = temp;
            };
        }
        #endregion

        /// <summary>
        /// Enumerates the live list, so adding or removing layers inside a foreach over this
        /// collection throws InvalidOperationException.
        /// </summary>
        public IEnumerator<ILayer> GetEnumerator()
        {
            return layers.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public event Action<ILayer> LayerAdded;
        private void OnLayerAdded(ILayer layer)
        {
            if (LayerAdded != null) { LayerAdded(layer); }
        }

        public event Action<ILayer> LayerRemoved;
        private void OnLayerRemoved(ILayer layer)
        {
            if (LayerRemoved != null) { LayerRemoved(layer); }
        }

        private void OnActiveLayerChanged(ILayer oldActiveLayer, ILayer activeLayer)
        {
            if (ActiveLayerChanged != null) { ActiveLayerChanged(oldActiveLayer, activeLayer); }
        }
    }
}
