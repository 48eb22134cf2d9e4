/*
 * Declares a menu contract with an image and tooltip text, plus a handler-shaped delegate.
 */
using System.Drawing;
using System;
using System.Windows.Forms;

namespace mapEditor
{
    public interface IMenu
    {
        Image Img { get; set; }
        string ToolTipText { get; set; }
    }
    public delegate void eventFunc(object a, EventArgs e);
}
