/*
 * Dialog for a map width and height in tiles, each limited to 1 through MAX_MAP_SIZE. Opened as
 * new, Apply builds the map through MainForm's tile manager, clears models, both spawn point sets
 * and path nodes, redraws and resets the scroll bars. Otherwise Apply does nothing and Ok only
 * closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MapEditor
{
	/// <summary>
	/// Summary description for NewMapForm.
	/// </summary>
	public class NewMapForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button AcceptBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label TilesLabel;
		private System.Windows.Forms.TextBox HeightTextBox;
		private System.Windows.Forms.Label HeightLabel;
		private System.Windows.Forms.Label WidthLabel;
		private System.Windows.Forms.TextBox WidthTextBox;

		/// <summary>
		/// Upper limit and reset value for both boxes, which also start at 512 and accept three
		/// characters.
		/// </summary>
		private const int	MAX_MAP_SIZE	= 512;
		/// <summary>
		/// Only when true does Apply change the map.
		/// </summary>
		private bool		bNew = false;

		private MainForm		mainForm;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Form Helper Functions
		public NewMapForm(MainForm parentForm, bool isNew)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mainForm = parentForm;
			bNew = isNew;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AcceptBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.OkButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.TilesLabel = new System.Windows.Forms.Label();
			this.HeightTextBox = new System.Windows.Forms.TextBox();
			this.HeightLabel = new System.Windows.Forms.Label();
			this.WidthLabel = new System.Windows.Forms.Label();
			this.WidthTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// AcceptBtn
			// 
			this.AcceptBtn.Location = new System.Drawing.Point(216, 136);
			this.AcceptBtn.Name = "AcceptBtn";
			this.AcceptBtn.Size = new System.Drawing.Size(72, 32);
			this.AcceptBtn.TabIndex = 17;
			this.AcceptBtn.Text = "&Apply";
			this.AcceptBtn.Click += new System.EventHandler(this.AcceptBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(128, 136);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 32);
			this.CancelBtn.TabIndex = 16;
			this.CancelBtn.Text = "&Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(40, 136);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(72, 32);
			this.OkButton.TabIndex = 15;
			this.OkButton.Text = "&Ok";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(192, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 14;
			this.label1.Text = "tiles";
			// 
			// TilesLabel
			// 
			this.TilesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.TilesLabel.Location = new System.Drawing.Point(192, 40);
			this.TilesLabel.Name = "TilesLabel";
			this.TilesLabel.Size = new System.Drawing.Size(64, 16);
			this.TilesLabel.TabIndex = 13;
			this.TilesLabel.Text = "tiles";
			// 
			// HeightTextBox
			// 
			this.HeightTextBox.AutoSize = false;
			this.HeightTextBox.Location = new System.Drawing.Point(152, 72);
			this.HeightTextBox.MaxLength = 3;
			this.HeightTextBox.Name = "HeightTextBox";
			this.HeightTextBox.Size = new System.Drawing.Size(40, 24);
			this.HeightTextBox.TabIndex = 12;
			this.HeightTextBox.Text = "512";
			this.HeightTextBox.TextChanged += new System.EventHandler(this.HeightTextBox_TextChanged);
			// 
			// HeightLabel
			// 
			this.HeightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HeightLabel.Location = new System.Drawing.Point(64, 80);
			this.HeightLabel.Name = "HeightLabel";
			this.HeightLabel.Size = new System.Drawing.Size(80, 16);
			this.HeightLabel.TabIndex = 11;
			this.HeightLabel.Text = "Map Height";
			// 
			// WidthLabel
			// 
			this.WidthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.WidthLabel.Location = new System.Drawing.Point(64, 40);
			this.WidthLabel.Name = "WidthLabel";
			this.WidthLabel.Size = new System.Drawing.Size(80, 16);
			this.WidthLabel.TabIndex = 9;
			this.WidthLabel.Text = "Map Width";
			// 
			// WidthTextBox
			// 
			this.WidthTextBox.AutoSize = false;
			this.WidthTextBox.Location = new System.Drawing.Point(152, 32);
			this.WidthTextBox.MaxLength = 3;
			this.WidthTextBox.Name = "WidthTextBox";
			this.WidthTextBox.Size = new System.Drawing.Size(40, 24);
			this.WidthTextBox.TabIndex = 10;
			this.WidthTextBox.Text = "512";
			this.WidthTextBox.TextChanged += new System.EventHandler(this.WidthTextBox_TextChanged);
			// 
			// NewMapForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 198);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.AcceptBtn,
            this.CancelBtn,
            this.OkButton,
            this.label1,
            this.TilesLabel,
            this.HeightTextBox,
            this.HeightLabel,
            this.WidthLabel,
            this.WidthTextBox});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewMapForm";
			this.Text = "Size of Map";
			this.ResumeLayout(false);

		}
		#endregion

		private void WidthTextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckTextBox(WidthTextBox);
		}

		private void HeightTextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckTextBox(HeightTextBox);
		}

		/// <summary>
		/// Any non-digit, as in "5a", or any value over 512, as in "600", resets the box to "512".
		/// An empty box is left for Apply to refuse. Setting Text raises TextChanged again, which
		/// passes on "512".
		/// </summary>
		private void CheckTextBox(TextBox txtBox)
		{
			if (txtBox.Text.Length > 0)
			{
				Char []		txtChar = txtBox.Text.ToCharArray(0, txtBox.Text.Length);

				for (int i = 0; i < txtBox.Text.Length; ++i)
				{
					if (txtChar[i] < '0' || txtChar[i] > '9')
					{
						txtBox.Text = MAX_MAP_SIZE.ToString();
						return;
					}
				}

				// check max len of map
				if (Convert.ToInt32(txtBox.Text, 10) > MAX_MAP_SIZE)
				{
					txtBox.Text = MAX_MAP_SIZE.ToString();
				}
			}

			return;
		}


		/// <summary>
		/// Closes even when Apply refused the input.
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			AcceptBtn_Click(sender, e);
			Close();
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void AcceptBtn_Click(object sender, System.EventArgs e)
		{
			if (bNew)
			{
				int		x, y;

				// An empty box is not a number and is refused.
				if (!int.TryParse(WidthTextBox.Text, out x) || !int.TryParse(HeightTextBox.Text, out y))
				{
					MessageBox.Show("Map width and height must be numbers.");
					return;
				}

				// make sure that we didnt get 0 or a -1
				if (x > 0 && x <= MAX_MAP_SIZE && y > 0 && y <= MAX_MAP_SIZE)
				{
					// The map is created before the redraw and the scroll bar setup.
					mainForm.tileMapManager.CreateNewMap(x, y);

					// Placed objects belong to the old map's coordinates.
					mainForm.modelManager.DeleteAllModels();
					mainForm.redSpawnPointManager.DeleteAllPoints();
					mainForm.blueSpawnPointManager.DeleteAllPoints();
					mainForm.pathNodeManager.DeleteAllPoints();

					mainForm.RedrawMapPicBox();
					mainForm.tileMapManager.InitScrollBars(mainForm.mapVScrollBar, mainForm.mapHScrollBar, mainForm.mapPicBox);
				}

			}
		}
	}
}
