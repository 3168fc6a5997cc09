using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	// The colors menus, drop-downs and list controls are painted with.
	public static class MenuColors
	{
		public static Color MenuBackNotSelected
		{
			get { return SystemColors.Window; }
		}

		public static Color MenuBackHighlighted
		{
			get { return Color.FromArgb(255, 238, 194); }
		}

		public static Color MenuBorderHighlighted
		{
			get { return Color.FromArgb(229, 195, 101); }
		}

		public static Color MenuBorderSelected
		{
			get { return SystemColors.ControlDark; }
		}
	}
}
