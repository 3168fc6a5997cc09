/*
 * A CheckedListBox where setting ShowCheckBox to false turns off check-on-click and undoes every
 * check change before the base raises ItemCheck, including a change asked for through CheckItem.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	// A checked list whose check boxes can be hidden.
	[ToolboxItem(false)]
	public class EditableCheckedListBox : CheckedListBox
	{
		private bool showCheckBox = true;

		public EditableCheckedListBox()
		{
			this.CheckOnClick = true;
		}

		public bool ShowCheckBox
		{
			get { return this.showCheckBox; }
			set
			{
				this.showCheckBox = value;
				this.CheckOnClick = value;
				Invalidate();
			}
		}

		public void CheckItem(int index, bool value)
		{
			SetItemChecked(index, value);
		}

		protected override void OnItemCheck(ItemCheckEventArgs e)
		{
			if (!this.showCheckBox)
				e.NewValue = e.CurrentValue;
			base.OnItemCheck(e);
		}
	}
}
