using System.Drawing;

namespace SysaVo.WinForms.Internal.UI
{
	// One choice of a DropDownImageButton: the value it stands for, and its image and/or text.
	public class DropDownButtonOption
	{
		public object Value { get; set; }

		public Image Image { get; set; }

		public string Text { get; set; }

		public override string ToString()
		{
			return this.Text ?? ((this.Value != null) ? this.Value.ToString() : string.Empty);
		}
	}
}
