/*
 * A fixed, semi-transparent dialog that reports the keep choice. OnOptionChanged enables OK.
 * OnOkClick copies the radio state into KeepRadioChecked before closing with OK, so callers can
 * read it afterwards.
 */
using System;

using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.Security;


namespace DravoTec.WinForms.Internal.UI
{
	internal sealed class OptionDialog : Form
	{
		
		private RadioButton keepRadio;
		
		private Button okButton;
		
		public bool KeepRadioChecked;
		
		
		public OptionDialog(Chart chart)
		{
		}
		
		private void OnOptionChanged(object sender, EventArgs e)
		{
			this.okButton.Enabled = true;
		}
		
		private void OnOkClick(object sender, EventArgs e)
		{
			this.KeepRadioChecked = this.keepRadio.Checked;
			base.DialogResult = DialogResult.OK;
			base.Close();
		}
		
		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.ClientSize = new System.Drawing.Size(292, 266);
			base.ControlBox = false;
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Name = "DevStudioPrompt";
			base.Opacity = 0.75;
			base.ShowInTaskbar = false;
			base.ResumeLayout(false);
		}
	}
}
