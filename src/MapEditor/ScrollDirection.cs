/*
 * Names the two scroll axes, vertical and horizontal, as byte values.
 */
namespace MapEditor
{
    enum ScrollDirection : byte
    {
        Vertical,
        Horizontal
    }
}
