/*
 * A small dialog edits one palette tile's friction. The constructor shows the tile's name and
 * current friction from the parent form's tileSetManager. OK parses the box and writes the value
 * back, and Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MapEditor
{
	/// <summary>
	/// Shows a palette tile's name and sets its friction value.
	/// </summary>
	public class EditTileForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.Label FrictionLabel;
		private System.Windows.Forms.TextBox FrictionTextBox;

		/// <summary>
		/// Index of the tile passed to both the Get and the Set calls on tileSetManager.
		/// </summary>
		private int			tileIndex;
		private MainForm	mainForm;

		public EditTileForm(int tileIndex, MainForm parentForm)
		{
			// Must run first, because the labels and box filled below are created there.
			InitializeComponent();

			this.tileIndex = tileIndex;
			mainForm = parentForm;
			NameLabel.Text = "Tile: " + mainForm.tileSetManager.GetTileName(tileIndex);
			FrictionTextBox.Text = mainForm.tileSetManager.GetTileFriction(tileIndex).ToString();
		}

		private void InitializeComponent()
		{
			this.OkButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.NameLabel = new System.Windows.Forms.Label();
			this.FrictionLabel = new System.Windows.Forms.Label();
			this.FrictionTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.Location = new System.Drawing.Point(24, 16);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(232, 16);
			this.NameLabel.TabIndex = 0;
			// 
			// FrictionLabel
			// 
			this.FrictionLabel.Location = new System.Drawing.Point(24, 48);
			this.FrictionLabel.Name = "FrictionLabel";
			this.FrictionLabel.Size = new System.Drawing.Size(64, 16);
			this.FrictionLabel.TabIndex = 1;
			this.FrictionLabel.Text = "Friction";
			// 
			// FrictionTextBox
			// 
			this.FrictionTextBox.Location = new System.Drawing.Point(96, 44);
			this.FrictionTextBox.Name = "FrictionTextBox";
			this.FrictionTextBox.Size = new System.Drawing.Size(80, 20);
			this.FrictionTextBox.TabIndex = 2;
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(48, 88);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(72, 32);
			this.OkButton.TabIndex = 3;
			this.OkButton.Text = "&Ok";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(144, 88);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 32);
			this.CancelBtn.TabIndex = 4;
			this.CancelBtn.Text = "&Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// EditTileForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 136);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.NameLabel,
            this.FrictionLabel,
            this.FrictionTextBox,
            this.OkButton,
            this.CancelBtn});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditTileForm";
			this.Text = "Edit Tile";
			this.ResumeLayout(false);
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			float	fVal;

			// A value that is not a number is refused and the form stays open.
			if (!float.TryParse(FrictionTextBox.Text, out fVal))
			{
				MessageBox.Show("Friction must be a number.");
				return;
			}

			// The value comes first and the tile index second.
			mainForm.tileSetManager.SetTileFriction(fVal, tileIndex);
			Close();
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
