/*
 * Lets the user tick which layers to copy, reusing the new-map dialog with its text boxes and
 * extra labels removed. Item 0 of the list is the select-all entry, followed by the layers from
 * the highest index down, and the ItemCheck handler keeps that entry and the layer entries in
 * step. The copy button only writes a line to the console.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static mapEditor.mapEditor;

namespace mapEditor{
	class FormCopy:FormN{
		CheckedListBox cl;
		bool changeOK = true;
		
		public FormCopy(){
			cl = new CheckedListBox();
			cl.Items.Add("すべて選択");
			for(int i=C.layerCnt-1; i>=0; i--){
				cl.Items.Add(C.mapDataList[i].layerName);
			}
			// Layers were added in reverse, so layer k sits at item layerCnt-k; with three layers,
			// current layer 0 is item 3.
			cl.SetItemCheckState(C.layerCnt-C.layerNum, CheckState.Checked);
			// With a single layer, that layer being ticked means all are ticked, so select-all
			// starts checked too.
			if(C.layerCnt==1) cl.SetItemCheckState(0, CheckState.Checked);
			cl.CheckOnClick = true;
			cl.ItemCheck += onCheckEvent_Cl;
			cl.Location = new Point(20, 20);
			cl.Size = new Size(155, 110);

			label[0].Size = new Size(230, 13);
			label[0].Location = new Point(20,5);
			label[0].Text = "コピーするレイヤーを選択してください。";
			
			this.Controls.Add(cl);
			for(int i=0; i<textBox.Length; i++){
				this.Controls.Remove(textBox[i]);
			}
			for(int i=1; i<label.Length; i++){
				this.Controls.Remove(label[i]);
			}

			this.Text = "選択範囲をコピー";

			//ボタン
			buttonN.Text = "コピー";
			buttonN.Location = new Point(20,130);
			buttonC.Location = new Point(105,130);
			buttonN.Size = new Size(70,30);
			buttonC.Size = new Size(70,30);

			Size = new Size(220,200);
		}

		void onCheckEvent_Cl(Object sender, ItemCheckEventArgs e){
			// SetItemCheckState below raises ItemCheck again, and this flag makes those nested
			// calls return at once.
			if(!changeOK) return;//動作中スルー
			CheckState[] newState = new CheckState[C.layerCnt+1];
			if(e.Index == 0){
				for(int i=0; i<=C.layerCnt; i++)
					newState[i] = e.NewValue;
			}else{
				for(int i=0; i<=C.layerCnt; i++)
					newState[i] = cl.GetItemCheckState(i);
				bool allChecked = true; //全部チェック入ってたらtrue
				for(int i=1; i<=C.layerCnt; i++){
					// ItemCheck fires before the state changes, so the clicked item is judged by
					// NewValue and the others by their current state.
					if(e.NewValue != CheckState.Checked) allChecked = false;
					if(e.Index != i){
						if(newState[i] != CheckState.Checked) allChecked = false;
					}
				}
				if(allChecked){
					newState[0] = CheckState.Checked;
				}else{
					newState[0] = CheckState.Unchecked;
				}
			}
			changeOK = false;
			for(int i=0; i<=C.layerCnt; i++)
				cl.SetItemCheckState(i, newState[i]);
			changeOK = true;
		}

		protected override void buttonN_Click(Object sender, EventArgs e){//コピーボタンを押したとき
			Console.WriteLine("コピーボタン");
		}
		
	}
}
