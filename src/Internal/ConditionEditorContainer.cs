using System;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// The editor of one filtering condition of a field, shown as a row of the filter form.
	public class ConditionEditorContainer : UserControl
	{
		private readonly DataField field;
		private readonly TreeFieldFilteringConditionContainer condition;
		private readonly Label label;
		private bool immediate;

		public event EventHandler<ConditionChangedEventArgs> ConditionChanged;

		public ConditionEditorContainer(DataField field, TreeFieldFilteringConditionContainer condition)
		{
			this.field = field;
			this.condition = condition;
			this.label = new Label();
			this.label.AutoSize = true;
			this.label.Location = new Point(2, 4);
			this.label.Text = (condition != null) ? condition.ToString() : string.Empty;
			this.Controls.Add(this.label);
			this.Size = new Size(200, 22);
			this.BackColor = SystemColors.Window;
		}

		public DataField Field
		{
			get { return this.field; }
		}

		public TreeFieldFilteringConditionContainer Condition
		{
			get { return this.condition; }
		}

		// Whether a change applies at once instead of after the update delay.
		public bool Immediate
		{
			get { return this.immediate; }
			set { this.immediate = value; }
		}

		protected virtual void OnConditionChanged(ConditionChangedEventArgs e)
		{
			this.label.Text = (this.condition != null) ? this.condition.ToString() : string.Empty;
			if (this.ConditionChanged != null)
				this.ConditionChanged(this, e);
		}
	}
}
