/*
 * Lists three editor modes, Design, Collision and Entity, stored as a byte.
 */
namespace MapEditor
{
    enum EditorMode : byte
    {
        Design,
        Collision,
        Entity,
    }
}
