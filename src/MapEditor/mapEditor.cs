/*
 * Program entry point. Main creates FormL, FormS and FormM, keeps them in static fields that other
 * classes such as Layer use, and runs the message loop on the FormM instance. newCreate resets the
 * shared state in C and rebuilds the map with a single layer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace mapEditor
{
    /// <summary>
    /// フォームで使用。左クリックを押したのか 中クリックを押したのか 右クリックを押したのか 何もクリックしていないのか
    /// </summary>
    public enum FormClick
    {
        Left,
        Middle,
        Right,
        None
    }


    /// <summary>
    /// メインクラス ちょっと気持ち悪いけどフォーム内で改変できるように static を意図的につけた。
    /// </summary>
    public class mapEditor : Form
    {

        public static FormM form;
        public static FormS formS;
        public static FormL formL;


        /// <summary>
        /// メインメソッド
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        static void Main(string[] args)
        {
            // Application.Run(form) returns when that form closes, which ends the program. formL
            // and formS are shown beforehand as separate windows.
            Application.EnableVisualStyles();
            formL = new FormL(C.LW_WIDTH,C.LW_HEIGHT);
            formL.Show();
            formL.Top = 400;
            form = new FormM(C.W_WIDTH, C.W_HEIGHT);
            formS = new FormS(C.SW_WIDTH, C.SW_HEIGHT);
            formS.Show();
            formS.Top = 50;
            form.Left = 470;
            form.Top = 100;
            form.StartPosition = FormStartPosition.Manual;
            Application.Run(form);
        }

        /// <summary>
        /// 読み取った引数に基づいた新規のウインドウを作る。
        /// </summary>
        /// <param name="a"></param>
        public static void newCreate( int[] a)
        {
            // The layer list and counters in C are reset before AddLayer runs, so the layer it
            // adds sits at index 0, the index then passed to setlayerFocus.
            C.layerNum = 0;
            formL.allPanelDelete();
            C.layerCnt = 0;
            C.idx = 0;
            C.idxRec = new Rectangle(0,0,1,1);
            C.mapDataList = new System.Collections.Generic.List<Layer>();
            // A new map has no file yet, as at the start.
            C.mapDataPath = "未";
            C.mapName = "無題";
            form.changeTitle(C.mapName);
            form.changeGrid(a[0], a[1], a[2], a[3]);
            formL.AddLayer();
            formL.setlayerFocus(0);
            formS.initImg();
            formS.resetCursor();
            formS.repaint();
            form.repaint();
            form.undoRedoManager.deleteHistory();
        }



    }
}
