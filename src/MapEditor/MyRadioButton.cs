/*
 * Implements a radio button drawn as a push button that carries an integer Order value and leaves
 * its checked state to outside code.
 */
using System.Windows.Forms;

namespace mapEditor {
    public class MyRadioButton : RadioButton, IMyControl {
        private int id;
        public int Order {
            get {
                return id; 
            }
            set {
                id = value; 
            }
        }
        public MyRadioButton(int sId): base() {
            id = sId;
            this.SetStyle(ControlStyles.Selectable, false);
            this.Appearance = Appearance.Button;
            // With AutoCheck off, clicking never toggles Checked, so handlers elsewhere must set
            // it.
            this.AutoCheck = false;
        }
    }
}
