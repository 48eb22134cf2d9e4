/*
 * A base window that shows a tile grid through a zoom factor and scroll offsets, and tracks a drag
 * selection in tile coordinates. The constructor builds two docked scroll bars, the mouse
 * handlers, two offscreen bitmaps, an ImageAttributes that halves alpha, and nine zoom menu items
 * that subclasses put into their own menus. A mouse press stores the start tile in stPos and
 * enPos, a move updates enPos, and getCursorRect turns the pair into a clamped rectangle that
 * drawCursor outlines. slideX, slideY and mag are shared by scrolling, zooming and drawing, and
 * setScrollMax recomputes the scroll limits whenever zoom or window size changes.
 */
using C = mapEditor.C;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Which button started the current press; None means no drag is in progress, and mouseDown resets
/// it to None when the press lands outside the allowed tile range.
/// </summary>
public enum FormClick
{
    None,
	Left,
	Middle,
	Right	
};

namespace mapEditor
{
public class BasicForm : Form
{
	public int winWidth;
	public int winHeight;
	public int slideX = 0;
	public int slideY = 0;
	/// <summary>
	/// Display zoom, where 1.0 means 100%. vScreen is allocated at the window size divided by mag
	/// and stretched back by mag when painted.
	/// </summary>
	public float mag = 1.0f;
	/// <summary>
	/// Drawn in unscaled pixels and scaled up by mag when painted; vScreen2 is a window-size
	/// overlay that is drawn without scaling.
	/// </summary>
	public Bitmap vScreen;
	public Bitmap vScreen2;
	public MainMenu mainMenu;
    /// <summary>
    /// Content size in unscaled pixels, set by initScrollBar; setScrollMax turns it into scroll
    /// limits.
    /// </summary>
    public int slideMaxY;
    public int slideMaxX;
    public HScrollBar hScrollBar;
    public VScrollBar vScrollBar;
    public FormClick isMouseDown = FormClick.None;

    public Point stPos;
    public Point enPos;
    public Point rangeStPos;
    public Point rangeEnPos;
    public Point cursor;
    public bool rangeMode = false;
    public bool mouseOver;
	public Rectangle? rangeRect;
    public ImageAttributes ia;
    /// <summary>
    /// The nine zoom items are shared with subclass menus; index 2 (100%) starts checked, which
    /// matches the initial mag of 1.0.
    /// </summary>
    public MenuItem[] mi31b = new MenuItem[9];

    public BasicForm() 
	{
        InitializeComponent(40, 40);
	}

    public BasicForm(int w, int h) 
	{
        InitializeComponent(w, h);
	}
	
	/*コンストラクタで初期化処理の呼び出し */
    private void InitializeComponent(int w, int h)
    {
		//デザイナ専用メソッドSuspendLayoutの呼び出し
         this.SuspendLayout();

        //スクロールバーを追加
        hScrollBar = new HScrollBar() { Dock = DockStyle.Bottom };
        vScrollBar = new VScrollBar() { Dock = DockStyle.Right };
        this.Controls.Add(hScrollBar);
        this.Controls.Add(vScrollBar);

        //背景色を設定
        this.BackColor = SystemColors.ActiveCaptionText;
        this.AllowDrop = true;
        //ウィンドウの大きさを変更
        ClientSize = new Size(w, h);	//適当に決めた
        this.Name = "BasicForm";

        //マウスクリックイベントハンドラ 
        //デリゲートnewが呼出し：Handlerは独自なので設計者で登録
        this.MouseClick += new MouseEventHandler(winClick);
        this.MouseDown += new MouseEventHandler(winMouseDown);
        this.MouseEnter += new EventHandler(winMouseEnter);
        this.MouseLeave += new EventHandler(winMouseLeave);
        this.MouseMove += new MouseEventHandler(winMouseMove);
        this.MouseUp += new MouseEventHandler(winMouseUp);

        //デザイナ専用メソッドResumeLayoutメソッドの呼び出し
        this.ResumeLayout(false);
        
        mainMenu = new MainMenu();
        vScreen = new Bitmap(w, h);
        vScreen2 = new Bitmap(w, h);


        ia = new ImageAttributes();
        ColorMatrix cm = new ColorMatrix();
        cm.Matrix00 = 1.0f;
        cm.Matrix11 = 1.0f;
        cm.Matrix22 = 1.0f;
        cm.Matrix33 = 0.5f;
        cm.Matrix44 = 1.0f;
        ia.SetColorMatrix(cm);

        // 排他動作 ----- Scroll
        hScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
        vScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);

        //イベントハンドラと項目orサブ項目の文字列をMenuItemオブジェクトに渡して生成
        mi31b[0] = new MenuItem("25%");
        mi31b[0].Click += new EventHandler(onClick_Magnification);
        mi31b[1] = new MenuItem("50%");
        mi31b[1].Click += new EventHandler(onClick_Magnification);
        mi31b[2] = new MenuItem("100%");
        mi31b[2].Click += new EventHandler(onClick_Magnification);
        mi31b[2].Checked = true;
        mi31b[3] = new MenuItem("125%");
        mi31b[3].Click += new EventHandler(onClick_Magnification);
        mi31b[4] = new MenuItem("150%");
        mi31b[4].Click += new EventHandler(onClick_Magnification);
        mi31b[5] = new MenuItem("175%");
        mi31b[5].Click += new EventHandler(onClick_Magnification);
        mi31b[6] = new MenuItem("200%");
        mi31b[6].Click += new EventHandler(onClick_Magnification);
        mi31b[7] = new MenuItem("300%");
        mi31b[7].Click += new EventHandler(onClick_Magnification);
        mi31b[8] = new MenuItem("400%");
        mi31b[8].Click += new EventHandler(onClick_Magnification);

    }

	/// <summary>
	/// A minimized window reports a zero client size, and creating a Bitmap with zero width would
	/// throw, so the resize is skipped.
	/// </summary>
	protected override void OnSizeChanged(EventArgs e) 
	{
		FormWindowState fw = WindowState;
		
		if (fw == FormWindowState.Minimized) 
		{
			return;
		}
        winWidth = ClientSize.Width;
		winHeight = ClientSize.Height;
		
		vScrollBar.Left = ClientSize.Width;
		hScrollBar.Top = ClientSize.Height;
		setScrollMax();
		if (vScreen != null) vScreen.Dispose();
		if (vScreen2 != null) vScreen2.Dispose();
		// Example: an 800x600 client at mag 2.0 gives a 400x300 vScreen, which OnPaint stretches
		// back to 800x600.
		vScreen = new Bitmap((int)(winWidth / mag), (int)(winHeight / mag));
		vScreen2 = new Bitmap(winWidth, winHeight);
        repaint();
	}

    /// <summary>
    /// Only vScreen is rebuilt, because vScreen2 does not depend on zoom. This overload does not
    /// repaint; the private overload below does.
    /// </summary>
    public void changeMagnification(float b)
    {
		//倍率（b倍）を変数mag にセットし、マップ横の長さ/縦の長さを再設定
        mag = b;        
		setScrollMax();
		//仮想スクリーンvScreenを倍率で割った値をセット
		vScreen.Dispose();
		vScreen = new Bitmap((int)(winWidth / mag), (int)(winHeight / mag));
    }

    public void repaint()
    {
		this.Invalidate();
    }

	/* ----- Mouse ----- */
    protected virtual void winClick(object sender, MouseEventArgs e)
    {

    }

    protected virtual void winMouseDown(object sender, MouseEventArgs e)
    {
		// Limits the press to tiles 0..C.col-1 by 0..C.row-1, the map size that changeMapSize
		// sets.
		mouseDown(sender, e, 0, 0, C.col, C.row);
    }

    /// <summary>
    /// x1..y2 give the allowed tile range. With x1 and y1 both 0, as every caller here passes, the
    /// tested area is columns 0..x2-1 and rows 0..y2-1.
    /// </summary>
    public void mouseDown(object sender, MouseEventArgs e, int x1, int y1, int x2, int y2)
    {
		BasicForm f = sender as BasicForm;
			
		if(!f.Focused) return;
			switch (e.Button)
			{
				case MouseButtons.Left:
					isMouseDown = FormClick.Left;
					rangeMode = false;
					break;
				case MouseButtons.Middle:
					isMouseDown = FormClick.Middle;
					// Only a middle-button press turns on rangeMode.
					rangeMode = true;
					break;
				case MouseButtons.Right:
					isMouseDown = FormClick.Right;
					rangeMode = false;
					break;
			}

			//座標指定
			Point pos;
            Point point = new Point(e.X, e.Y);
            pos = C.getTileCoordinate(point, slideX, slideY, mag);

            //マウスクリックした時に確実にinside
            //左上範囲注意
            if (!(isContainsRect(pos, x1, y1, x2 - x1, y2 - y1)))
            {
                // Clearing the press state makes move and up handlers that check for None ignore
                // this drag.
                isMouseDown = FormClick.None;
                return;
            }
            // Both ends start on the same tile, so the cursor begins as a single 1x1 tile.
            stPos = pos;
            enPos = pos;
			repaint();
    }

    protected virtual void winMouseUp(object sender, MouseEventArgs e)
    {

    }

    /// <summary>
    /// The base version updates enPos even when no button is down; FormS overrides it to track only
    /// during a drag.
    /// </summary>
    protected virtual void winMouseMove(object sender, MouseEventArgs e)
    {
		Point pos = C.getTileCoordinate(new Point(e.X, e.Y), slideX, slideY, mag);

        cursor = pos;

        enPos = pos;
        repaint();
    }

    protected virtual void winMouseEnter(object sender, EventArgs e)
    {
        mouseOver = true;
        repaint();
    }

    protected virtual void winMouseLeave(object sender, EventArgs e)
    {
        mouseOver = false;
        repaint();
    }

	/* ----- グラフィック ----- */
    public bool isContainsRect(Point pos, int x1, int y1, int x2, int y2)
    {
        // Contains includes the left and top edges but not the right and bottom ones: (0,0,10,8)
        // contains (9,7) but not (10,7).
        Rectangle rec = new Rectangle(new Point(x1, y1), new Size(x2 - x1, y2 - y1));
        return rec.Contains(pos);
    }

    /// <summary>
    /// Builds a rectangle from two corner tiles given in any drag direction. Example: st=(5,2),
    /// en=(3,-1), maxCol 4, maxRow 10 gives xmin 3, xmax min(5,3)=3, ymin 0 (raised from -1), ymax
    /// 2, so the result is Rectangle(3,0,1,3). Width and height are never below 1.
    /// </summary>
    public Rectangle getCursorRect(Point st, Point en, int maxCol, int maxRow)
    {
        int xmax = Math.Max(Math.Max(en.X, st.X), 0);
		int xmin = Math.Max(Math.Min(en.X, st.X), 0);
		
		int ymax = Math.Max(Math.Max(en.Y, st.Y), 0);
		int ymin = Math.Max(Math.Min(en.Y, st.Y), 0);
		
		//cursorの上にcursorを載せてもエラーが発生しないように。
		xmin = Math.Min(xmin, maxCol - 1);
		ymin = Math.Min(ymin, maxRow - 1);
		xmax = Math.Min(xmax, maxCol - 1);
		ymax = Math.Min(ymax, maxRow - 1);
		
		
		int width = xmax - xmin + 1;
		int height = ymax - ymin + 1;
        Console.WriteLine(new Rectangle(xmin, ymin, width, height));
        return new Rectangle(xmin, ymin, width, height);
    }

	/// <summary>
	/// Pn selects one of four pens (0 to 3). The tile position is multiplied by the tile size, the
	/// unscaled scroll offset is subtracted, and the result is scaled by mag. Example: tile x 3,
	/// tileWidth 32, slideX 16, mag 2 gives (-16+96)*2 = 160.
	/// </summary>
	public void drawCursor(Graphics g, Rectangle rec, int Pn){
		
		int recX = rec.X;
		int recY = rec.Y;
		int recW = rec.Width;
		int recH = rec.Height;
		
        Pen[] pens = new Pen[]{Pens.Cyan, Pens.Red, Pens.Yellow, Pens.Cyan};
        g.DrawRectangle(pens[Pn], (-slideX + recX * C.tileWidth) * mag, (-slideY + recY * C.tileHeight) * (mag), 
            recW * C.tileWidth * mag, recH * C.tileHeight * (mag));
    }
	
	
    protected virtual void onClick_Magnification(object sender, EventArgs e)
    {
        MenuItem mi = sender as MenuItem;
		//MenuItemの文字列strをsubで切り取る
        string str = mi.Text;
        //str.Length - 1:　％の１文字を省いて float parseする
        float sMag = float.Parse(str.Substring(0, (str.Length - 1))) / 100.0f;
        //排他動作
        changeMagnification(sMag, mi);
    }

    //表示倍率を変更したKOTO＋横、縦のスクロールバー移動と横、縦の長さの制限
    private void changeMagnification(float sMag, MenuItem sMi)
    {
        changeMagnification(sMag);

        // Unchecking every item and then checking the clicked one keeps exactly one zoom item
        // checked.
        for (int i = 0; i < mi31b.Length; i++)
        {
            mi31b[i].Checked = false;
        }

        sMi.Checked = true;

        repaint();
    }

    public void initScrollBar(int sw, int sh)
    {
        slideMaxX = sw;
        slideMaxY = sh;
        // Scrolls back to the origin before recomputing the limits for the new content size.
        slideX = hScrollBar.Value = slideY = vScrollBar.Value = 0;
        setScrollMax();
    }


    //倍率を変更したときに端っこまでスクロールする
    protected void setScrollMax()
    {
        // Scroll limits are kept in unscaled pixels. Example: slideMaxY 1000, mag 2, winHeight 600
        // gives maxY = 2000-600+50 = 1450 and sY = 725. Content smaller than the window gives a
        // negative value, which is clamped to 0.
        int pd = 50;
        //MapWindow画面の表示倍率を変更したときに、定められた範囲内でスクロールする
        float maxY = slideMaxY * mag - winHeight + pd;
        float maxX = slideMaxX * mag - winWidth + pd;

        int sY = Math.Max((int)(maxY / mag), 0);
        int sX = Math.Max((int)(maxX / mag), 0);

        //　大きさ管理
        vScrollBar.Minimum = 0;
        // The value is clamped to the new limit before Maximum is lowered, and slideY is updated
        // with it so drawing matches the bar.
        vScrollBar.Value = Math.Min(vScrollBar.Value, sY);
        slideY = vScrollBar.Value;
        vScrollBar.Maximum = sY;
        vScrollBar.LargeChange = winHeight >> 3;
        vScrollBar.SmallChange = 1;
        // A WinForms scroll bar's Value can reach only Maximum-LargeChange+1, so LargeChange is
        // added to let the thumb reach about sY. LargeChange is one eighth of the window height.
        vScrollBar.Maximum += vScrollBar.LargeChange;

        hScrollBar.Minimum = 0;
        hScrollBar.Value = Math.Min(hScrollBar.Value, sX);
        slideX = hScrollBar.Value;
        hScrollBar.Maximum = sX;
        hScrollBar.LargeChange = winWidth >> 3;
        hScrollBar.SmallChange = 1;
        hScrollBar.Maximum += hScrollBar.LargeChange;
    }

    protected virtual void ScrollBar_Scroll(object sender, ScrollEventArgs e)
    {
        slideX = hScrollBar.Value;
        slideY = vScrollBar.Value;
        repaint();
    }

    void BasicForm_Load(object sender, EventArgs e)
    {

    }
}
}
