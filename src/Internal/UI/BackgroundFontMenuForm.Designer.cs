using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
	partial class BackgroundFontMenuForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.m_fontPicker = new FontPicker();
            this.SuspendLayout();
            // 
            // m_fontPicker
            // 
            this.m_fontPicker.BackColor = System.Drawing.Color.Transparent;
            this.m_fontPicker.DisplayCompact = true;
            this.m_fontPicker.Location = new System.Drawing.Point(7, 7);
            this.m_fontPicker.Name = "m_fontPicker";
            this.m_fontPicker.ShowGradientBackground = false;
            this.m_fontPicker.Size = new System.Drawing.Size(192, 80);
            this.m_fontPicker.TabIndex = 0;
            this.m_fontPicker.SelectedFontChanged += new System.EventHandler(this.ApplyChartFontAndColor);
            this.m_fontPicker.SelectedColorChanged += new System.EventHandler(this.ApplyChartFontAndColor);

            // 
            // BackgroundFontForm
            // 
            this.Controls.Add(this.m_fontPicker);
            this.Name = "BackgroundFontForm";
            this.Size = new System.Drawing.Size(240, 100);
            this.Controls.SetChildIndex(this.m_fontPicker, 0);
            this.ResumeLayout(false);

		}

		#endregion

		private FontPicker m_fontPicker;
	}
}
