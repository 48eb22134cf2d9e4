using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace mapEditor {
    /// <summary>
    /// Callback that receives an int array, the same shape newCreate takes.
    /// </summary>
    public delegate void func2(int[] a);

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
