/*
 * Shows a tool's properties in a property grid so they can be edited directly on the tool object.
 * HookEvents is the only link to a tool: it makes the tool the grid's selected object.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MapEditor.Tools;

namespace MapEditor.Controls
{
    public class PropertyGridToolControl : ToolControl
    {
        public PropertyGridToolControl()
        {
            InitializeComponent();
        }

        public override void HookEvents(Tool tool)
        {
            propertyGrid1.SelectedObject = tool;
        }

        /// <summary>
        /// Disposes the designer components container, if one was created, before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(243, 182);
            this.propertyGrid1.TabIndex = 0;



            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            
            this.Controls.Add(this.propertyGrid1);
            this.Name = "PropertyGridToolControl";
            this.Size = new System.Drawing.Size(243, 266);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
    }
}
