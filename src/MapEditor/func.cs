using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace mapEditor {
    /// <summary>
    /// Callback that receives an int array, the same shape newCreate takes.
    /// </summary>
    public delegate void func2(int[] a);

    /// <summary>
    /// Callback that receives the chosen file name (C.openFile).
    /// </summary>
    public delegate void func(string fileName);

    ///
    /// コマンド操作を実現するインターフェース
    /// 
    public interface ICommand
    {
        /// 処理
        void Do();
        /// アンドゥ
        void Undo();
        /// リドゥ
        void Redo();
    }


}
