/*
 * Declares a string-integer pair type, the IMyControl contract with a settable integer Order, and
 * a delegate type taking an array and callback.
 */
namespace mapEditor {
    public class StringInt {
        private string Str { get; set; }
        private int Int { get; set; }
        private StringInt() {
        }
    }
    interface IMyControl {
        int Order {
            get;
            set;
        }
    }

    public delegate void func3(int[] a, System.Action action);
}
