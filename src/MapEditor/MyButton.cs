/*
 * A Button carrying an integer id, which Layer sets to its order and updates through setId. Only
 * the two-argument constructor sets the isUp flag.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;



namespace mapEditor
{
    public class MyButton : Button
    {
        private int id;
        public bool isUp;
        public MyButton(int sId)
        {
            id = sId;
        }
        public MyButton(int sId, bool sIsUp)
        {
            id = sId;
            isUp = sIsUp;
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
