using System.Drawing;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Windows.Forms;

using SysaVo;
using SysaVo.DravoTec;
using SysaVo.DravoTec.Internal;

using SysaVo.WinForms.Collections.Specialized;
using SysaVo.WinForms.ComponentModel;
using SysaVo.WinForms.Controls;
using SysaVo.WinForms.Controls.Connectivity;
using SysaVo.WinForms.Controls.Drawing;
using SysaVo.WinForms.Controls.Enums;
using SysaVo.WinForms.Controls.Serialization;
using SysaVo.WinForms.Undo;
using SysaVo.WinForms.Drawing;

using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.ComponentModel;
using SysaVo.WinForms.Internal.Drawing;
using SysaVo.WinForms.Internal.UI;
using SysaVo.WinForms.Internal.Serialization;
using DravoTec.WinForms.Internal.Serialization;

namespace DravoTec.WinForms.Internal.UI
{
	partial class AxisGridlinesForm
	{
		private System.ComponentModel.IContainer components;
		private ImageScrollPanel m_presetsScrollPanel;
        private ColorPickerButton m_majorColorPicker;
		private System.Windows.Forms.Label m_majorColorLabel;
		private System.Windows.Forms.Label m_majorStyleLabel;
		private System.Windows.Forms.Label m_majorWidthLabel;
        private LineStyleButton m_majorLineStyleDropdown;
		private LineThicknessButton m_majorLineWidthDropdown;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label m_majorGridlinesLabel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label m_minorGridlinesLabel;
		private System.Windows.Forms.Label m_minorColorLabel;
		private LineThicknessButton m_minorLineWidthDropdown;
		private ColorPickerButton m_minorColorPicker;
		private LineStyleButton m_minorLineStyleDropdown;
		private System.Windows.Forms.Label m_minorWidthLabel;
		private System.Windows.Forms.Label m_minorStyleLabel;
		private System.Windows.Forms.Panel panel4;
		private ColorPickerButton m_interlacedColorPicker;
		private System.Windows.Forms.Label m_interlacedGridColorLabel;

		#region Component Designer generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_presetsScrollPanel = new ImageScrollPanel();
            this.m_majorColorPicker = new ColorPickerButton();
			this.m_majorColorLabel = new System.Windows.Forms.Label();
			this.m_majorStyleLabel = new System.Windows.Forms.Label();
			this.m_majorWidthLabel = new System.Windows.Forms.Label();
            this.m_majorLineStyleDropdown = new LineStyleButton();
			this.m_majorLineWidthDropdown = new LineThicknessButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_majorGridlinesLabel = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.m_minorGridlinesLabel = new System.Windows.Forms.Label();
			this.m_minorColorLabel = new System.Windows.Forms.Label();
			this.m_minorLineWidthDropdown = new LineThicknessButton();
			this.m_minorColorPicker = new ColorPickerButton();
			this.m_minorLineStyleDropdown = new LineStyleButton();
			this.m_minorWidthLabel = new System.Windows.Forms.Label();
			this.m_minorStyleLabel = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.m_interlacedColorPicker = new ColorPickerButton();
			this.m_interlacedGridColorLabel = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
            
			// 
			// m_presetsScrollPanel
			// 
			this.m_presetsScrollPanel.Location = new System.Drawing.Point(16, 13);
			this.m_presetsScrollPanel.Name = "m_presetsScrollPanel";
			this.m_presetsScrollPanel.Size = new System.Drawing.Size(238, 56);
			this.m_presetsScrollPanel.TabIndex = 7;

			// 
			// m_majorColorPicker
			// 
			this.m_majorColorPicker.BackColor = System.Drawing.SystemColors.Control;
			this.m_majorColorPicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_majorColorPicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_majorColorPicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_majorColorPicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_majorColorPicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_majorColorPicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_majorColorPicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_majorColorPicker.Location = new System.Drawing.Point(49, 29);
			this.m_majorColorPicker.Name = "m_majorColorPicker";
			this.m_majorColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.m_majorColorPicker.Size = new System.Drawing.Size(78, 23);
			this.m_majorColorPicker.TabIndex = 10;
			this.m_majorColorPicker.UseVisualStyleBackColor = true;

			// 
			// m_majorColorLabel
			// 
			this.m_majorColorLabel.AutoSize = true;
			this.m_majorColorLabel.Location = new System.Drawing.Point(9, 34);
			this.m_majorColorLabel.Name = "label2";
			this.m_majorColorLabel.Size = new System.Drawing.Size(34, 13);
			this.m_majorColorLabel.TabIndex = 11;
            
			// 
			// m_majorStyleLabel
			// 
			this.m_majorStyleLabel.AutoSize = true;
			this.m_majorStyleLabel.Location = new System.Drawing.Point(9, 63);
			this.m_majorStyleLabel.Name = "label3";
			this.m_majorStyleLabel.Size = new System.Drawing.Size(33, 13);
			this.m_majorStyleLabel.TabIndex = 13;
            
			// 
			// m_majorWidthLabel
			// 
			this.m_majorWidthLabel.AutoSize = true;
			this.m_majorWidthLabel.Location = new System.Drawing.Point(9, 92);
			this.m_majorWidthLabel.Name = "label4";
			this.m_majorWidthLabel.Size = new System.Drawing.Size(38, 13);
			this.m_majorWidthLabel.TabIndex = 15;
            
			// 
			// m_majorLineStyleDropdown
			// 
			this.m_majorLineStyleDropdown.BackColor = System.Drawing.SystemColors.Control;
            this.m_majorLineStyleDropdown.ButtonImage = null;
			this.m_majorLineStyleDropdown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_majorLineStyleDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_majorLineStyleDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_majorLineStyleDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_majorLineStyleDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_majorLineStyleDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_majorLineStyleDropdown.ItemsPerRow = 1;
			this.m_majorLineStyleDropdown.Location = new System.Drawing.Point(49, 58);
			this.m_majorLineStyleDropdown.Name = "m_majorLineStyleDropdown";
			this.m_majorLineStyleDropdown.RespectImageSize = false;
			this.m_majorLineStyleDropdown.Size = new System.Drawing.Size(78, 23);
			this.m_majorLineStyleDropdown.TabIndex = 17;
			this.m_majorLineStyleDropdown.UseVisualStyleBackColor = true;
            
			// 
			// m_majorLineWidthDropdown
			// 
			this.m_majorLineWidthDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_majorLineWidthDropdown.ButtonImage = null;
			this.m_majorLineWidthDropdown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_majorLineWidthDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_majorLineWidthDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_majorLineWidthDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_majorLineWidthDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_majorLineWidthDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_majorLineWidthDropdown.ItemsPerRow = 1;
			this.m_majorLineWidthDropdown.Location = new System.Drawing.Point(49, 87);
			this.m_majorLineWidthDropdown.Name = "m_majorLineWidthDropdown";
			this.m_majorLineWidthDropdown.RespectImageSize = false;
			this.m_majorLineWidthDropdown.Size = new System.Drawing.Size(78, 23);
			this.m_majorLineWidthDropdown.TabIndex = 18;
			this.m_majorLineWidthDropdown.UseVisualStyleBackColor = true;
            
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_majorGridlinesLabel);
			this.panel1.Controls.Add(this.m_majorColorLabel);
			this.panel1.Controls.Add(this.m_majorLineWidthDropdown);
			this.panel1.Controls.Add(this.m_majorColorPicker);
			this.panel1.Controls.Add(this.m_majorLineStyleDropdown);
			this.panel1.Controls.Add(this.m_majorWidthLabel);
			this.panel1.Controls.Add(this.m_majorStyleLabel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 76);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(136, 116);
			this.panel1.TabIndex = 19;
			// 
			// m_majorGridlinesLabel
			// 
			this.m_majorGridlinesLabel.AutoSize = true;
			this.m_majorGridlinesLabel.Location = new System.Drawing.Point(9, 6);
			this.m_majorGridlinesLabel.Name = "label1";
			this.m_majorGridlinesLabel.Size = new System.Drawing.Size(76, 13);
			this.m_majorGridlinesLabel.TabIndex = 19;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.m_presetsScrollPanel);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(273, 76);
			this.panel2.TabIndex = 20;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.m_minorGridlinesLabel);
			this.panel3.Controls.Add(this.m_minorColorLabel);
			this.panel3.Controls.Add(this.m_minorLineWidthDropdown);
			this.panel3.Controls.Add(this.m_minorColorPicker);
			this.panel3.Controls.Add(this.m_minorLineStyleDropdown);
			this.panel3.Controls.Add(this.m_minorWidthLabel);
			this.panel3.Controls.Add(this.m_minorStyleLabel);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(136, 76);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(137, 116);
			this.panel3.TabIndex = 21;
			// 
			// m_minorGridlinesLabel
			// 
			this.m_minorGridlinesLabel.AutoSize = true;
			this.m_minorGridlinesLabel.Location = new System.Drawing.Point(9, 6);
			this.m_minorGridlinesLabel.Name = "label5";
			this.m_minorGridlinesLabel.Size = new System.Drawing.Size(76, 13);
			this.m_minorGridlinesLabel.TabIndex = 19;
			// 
			// m_minorColorLabel
			// 
			this.m_minorColorLabel.AutoSize = true;
			this.m_minorColorLabel.Location = new System.Drawing.Point(9, 34);
			this.m_minorColorLabel.Name = "label6";
			this.m_minorColorLabel.Size = new System.Drawing.Size(34, 13);
			this.m_minorColorLabel.TabIndex = 11;
			// 
			// m_minorLineWidthDropdown
			// 
			this.m_minorLineWidthDropdown.BackColor = System.Drawing.SystemColors.Control;
            this.m_minorLineWidthDropdown.ButtonImage = null;
			this.m_minorLineWidthDropdown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_minorLineWidthDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_minorLineWidthDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_minorLineWidthDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_minorLineWidthDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_minorLineWidthDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_minorLineWidthDropdown.ItemsPerRow = 1;
			this.m_minorLineWidthDropdown.Location = new System.Drawing.Point(48, 87);
			this.m_minorLineWidthDropdown.Name = "m_minorLineWidthDropdown";
			this.m_minorLineWidthDropdown.RespectImageSize = false;
			this.m_minorLineWidthDropdown.Size = new System.Drawing.Size(78, 23);
			this.m_minorLineWidthDropdown.TabIndex = 18;
			this.m_minorLineWidthDropdown.UseVisualStyleBackColor = true;
			// 
			// m_minorColorPicker
			// 
			this.m_minorColorPicker.BackColor = System.Drawing.SystemColors.Control;
			this.m_minorColorPicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_minorColorPicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_minorColorPicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_minorColorPicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_minorColorPicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_minorColorPicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_minorColorPicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_minorColorPicker.Location = new System.Drawing.Point(48, 29);
			this.m_minorColorPicker.Name = "m_minorColorPicker";
			this.m_minorColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.m_minorColorPicker.Size = new System.Drawing.Size(78, 23);
			this.m_minorColorPicker.TabIndex = 10;
			this.m_minorColorPicker.UseVisualStyleBackColor = true;
			// 
			// m_minorLineStyleDropdown
			// 
			this.m_minorLineStyleDropdown.BackColor = System.Drawing.SystemColors.Control;
            this.m_minorLineStyleDropdown.ButtonImage = null;
			this.m_minorLineStyleDropdown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_minorLineStyleDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_minorLineStyleDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_minorLineStyleDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_minorLineStyleDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_minorLineStyleDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_minorLineStyleDropdown.ItemsPerRow = 1;
			this.m_minorLineStyleDropdown.Location = new System.Drawing.Point(48, 58);
			this.m_minorLineStyleDropdown.Name = "m_minorLineStyleDropdown";
			this.m_minorLineStyleDropdown.RespectImageSize = false;
			this.m_minorLineStyleDropdown.Size = new System.Drawing.Size(78, 23);
			this.m_minorLineStyleDropdown.TabIndex = 17;
			this.m_minorLineStyleDropdown.UseVisualStyleBackColor = true;
			// 
			// m_minorWidthLabel
			// 
			this.m_minorWidthLabel.AutoSize = true;
			this.m_minorWidthLabel.Location = new System.Drawing.Point(9, 92);
			this.m_minorWidthLabel.Name = "label7";
			this.m_minorWidthLabel.Size = new System.Drawing.Size(38, 13);
			this.m_minorWidthLabel.TabIndex = 15;
			// 
			// m_minorStyleLabel
			// 
			this.m_minorStyleLabel.AutoSize = true;
			this.m_minorStyleLabel.Location = new System.Drawing.Point(9, 63);
			this.m_minorStyleLabel.Name = "label8";
			this.m_minorStyleLabel.Size = new System.Drawing.Size(33, 13);
			this.m_minorStyleLabel.TabIndex = 13;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.m_interlacedColorPicker);
			this.panel4.Controls.Add(this.m_interlacedGridColorLabel);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 192);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(273, 39);
			this.panel4.TabIndex = 22;
			// 
			// m_interlacedColorPicker
			// 
			this.m_interlacedColorPicker.BackColor = System.Drawing.SystemColors.Control;
			this.m_interlacedColorPicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_interlacedColorPicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_interlacedColorPicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_interlacedColorPicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_interlacedColorPicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_interlacedColorPicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_interlacedColorPicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_interlacedColorPicker.Location = new System.Drawing.Point(102, 6);
			this.m_interlacedColorPicker.Name = "m_interlacedColorPicker";
			this.m_interlacedColorPicker.SelectedColor = System.Drawing.Color.Empty;
			this.m_interlacedColorPicker.Size = new System.Drawing.Size(89, 23);
			this.m_interlacedColorPicker.TabIndex = 1;
			this.m_interlacedColorPicker.UseVisualStyleBackColor = false;
			
			// 
			// m_interlacedGridColorLabel
			// 
			this.m_interlacedGridColorLabel.AutoSize = true;
			this.m_interlacedGridColorLabel.Location = new System.Drawing.Point(9, 11);
			this.m_interlacedGridColorLabel.Name = "label9";
			this.m_interlacedGridColorLabel.Size = new System.Drawing.Size(84, 13);
			this.m_interlacedGridColorLabel.TabIndex = 0;
			// 
			// AxisGridlinesForm
			// 
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel2);
			this.Name = "AxisGridlines";
			this.Size = new System.Drawing.Size(273, 231);
			this.Controls.SetChildIndex(this.panel2, 0);
			this.Controls.SetChildIndex(this.panel4, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.panel3, 0);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
