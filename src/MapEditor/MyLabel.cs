/*
 * A Label carrying an integer id, which Layer sets to its order and updates through setId.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;



namespace mapEditor
{
    public class MyLabel : Label
    {
        private int id;
        public MyLabel(int sId)
        {
            id = sId;
        }
        public void setId(int sId)
        {
            id = sId;
        }
        public int getId()
        {
            return id;
        }
    }
}
