/*
 * Holds a snapshot of a prop's position, rotation and model hash in plain public fields, read once
 * when constructed.
 */
using GTA;
using System.Windows.Forms;
using GTA.Native;
using GTA.Math;
using NativeUI;

namespace MapEditor
{
    public class MemoryProp
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public int Hash;

        public MemoryProp(Prop propToCopyFrom)
        {
            Position = propToCopyFrom.Position;
            Rotation = propToCopyFrom.Rotation;
            // Keeps only the model's hash, not the model object itself.
            Hash = propToCopyFrom.Model.Hash;
        }
    }
}
