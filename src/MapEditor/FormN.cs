/*
 * Dialog with four numeric text boxes and two buttons that creates a new map, and serves as the
 * base for other small dialogs that restyle or remove its controls. The create button passes the
 * texts to checkAllTextBox with mapEditor.newCreate as the callback. The dialog closes only after
 * every entry passes validation and the callback has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static mapEditor.mapEditor;
namespace mapEditor{
	class FormN : Form{
		/// <summary>
		/// Callback that receives the validated integers in the order the caller built the text
		/// array.
		/// </summary>
		protected func2 fn;
		protected TextBox[] textBox = new TextBox[4];
		protected Label[] label = new Label[4];
		protected Button buttonN = new Button();
		protected Button buttonC = new Button();
		public FormN(){
			for(int i=0; i<textBox.Length; i++){
				textBox[i] = new TextBox();
				label[i] = new Label();
			}
			buttonN = new Button();
			buttonC = new Button();
		
			//※引数の入れ方ミスって、TextBoxとLabelがずれるから調整式

			//ボタン
			buttonN.Text = "新規作成";
			buttonC.Text = "キャンセル";
			buttonN.Location = new Point(10,130);
			buttonC.Location = new Point(150,130);
			buttonN.Size = new Size(130,40);
			buttonC.Size = new Size(130,40);
			buttonN.Click += buttonN_Click;
			buttonC.Click += buttonC_Click;
			
			//テキストボックス
			textBox[0].Bounds = new Rectangle(102, 17, 25, 65);
			textBox[1].Bounds = new Rectangle(233, 17, 25, 65);
			textBox[2].Bounds = new Rectangle(102, 67, 35, 65);
			textBox[3].Bounds = new Rectangle(233, 67, 35, 65);

			//ラベル
			label[0].Text = "マップチップ幅　：";
			label[1].Text = "マップチップ高さ：";
			label[2].Text = "マ ッ プ 行 数  ：";
			label[3].Text = "マ ッ プ 列 数  ：";
			label[0].Location = new Point(20, 20);
			label[1].Location = new Point(150, 20);
			label[2].Location = new Point(20, 70);
			label[3].Location = new Point(150, 70);

			for(int i=0; i<textBox.Length; i++){
				this.Controls.Add(textBox[i]);
				this.Controls.Add(label[i]);
			}
			this.Controls.Add(buttonN);
			this.Controls.Add(buttonC);

			//Form
			this.Text = "新規作成";
			Size = new Size(303,220);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			// ControlBox starts out true, so this hides the title-bar buttons, leaving Cancel and
			// the create button as the ways to close the dialog.
			ControlBox = !ControlBox;
		}
		
		void closeForm(){
			Close();
		}
		
		protected virtual void buttonN_Click(Object sender, EventArgs e){//新規作成ボタンを押したとき
			// Order is tile width, tile height, then text box 3 before text box 2, which swaps the
			// two map-size boxes relative to their label order.
			string[] tx = new string[4]{textBox[0].Text, textBox[1].Text, textBox[3].Text, textBox[2].Text};

			fn = mapEditor.newCreate;
			checkAllTextBox(fn, tx);
		}
		
		/// <summary>
		/// On invalid input it shows an error naming the box count and stays open. On valid input
		/// it converts the texts, calls fn, and closes.
		/// </summary>
		protected void checkAllTextBox(func2 fn , string[] text){
			if (!C.checkAllText(text)){
				C.ErrorMessage(text.Length + "つのテキストボックスすべてに１以上の整数を入力してください。");
			}else{
				int[] val = C.convertAllTextToInt(text);
				fn(val);
				Close();
			}
		}

		protected void buttonC_Click(Object sender, EventArgs e){
			Close();
		}
		
	}
}
