/*
 * Starts the stage editor: it enables visual styles, makes controls default to GDI text rendering,
 * and runs the message loop until Form1 closes.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication1
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// コマンドラインは Form1 のコンストラクタが読み込む。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
