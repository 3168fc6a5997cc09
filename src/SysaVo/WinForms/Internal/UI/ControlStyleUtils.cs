using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal.UI
{
	// The look shared by the option forms and their controls.
	public static class ControlStyleUtils
	{
		public static Color HighlightColor
		{
			get { return Color.FromArgb(51, 153, 255); }
		}

		public static Color HighlightBackgroundColor
		{
			get { return MenuColors.MenuBackHighlighted; }
		}

		public static Color BorderHighlightColor
		{
			get { return MenuColors.MenuBorderHighlighted; }
		}

		public static Color BorderHoverColor
		{
			get { return Color.FromArgb(126, 180, 234); }
		}

		public static Color BorderInactiveColor
		{
			get { return SystemColors.Control; }
		}

		public static void ApplyStandardControlStyles(Control control)
		{
			ApplyStandardControlStyles(control, false);
		}

		// Gives a form (and, if asked, its child controls) the menus' back color and font.
		public static void ApplyStandardControlStyles(Control control, bool recursive)
		{
			control.BackColor = MenuColors.MenuBackNotSelected;
			if (!recursive)
				return;
			// Only direct children are visited: buttons are restyled, and labels, panels and group
			// boxes recurse. Other controls keep their look.
			foreach (Control child in control.Controls)
			{
				if (child is ButtonBase)
					ApplyButtonStyles(child, ButtonStyles.None);
				else if (child is Label || child is Panel || child is GroupBox)
					ApplyStandardControlStyles(child, true);
			}
		}

		// Flat buttons that light up under the mouse.
		public static void ApplyButtonStyles(Control control, ButtonStyles style)
		{
			ButtonBase button = control as ButtonBase;
			if (button == null)
				return;
			button.FlatStyle = FlatStyle.Flat;
			button.UseVisualStyleBackColor = false;
			// Buttons with ButtonStyles.None get the inactive border; any other style gets the
			// highlighted one.
			button.FlatAppearance.BorderColor = (style == ButtonStyles.None) ? BorderInactiveColor : BorderHighlightColor;
			button.FlatAppearance.MouseOverBackColor = HighlightBackgroundColor;
			button.FlatAppearance.MouseDownBackColor = BorderHighlightColor;
		}

		// The brush of a control's background: plain, or a vertical gradient over the parent's area.
		public static Brush CreateBackgroundBrush(Rectangle area, bool gradient)
		{
			// LinearGradientBrush can't take an empty area, so these cases fall back to a solid
			// brush. When gradient is false the shared system brush is returned, and the caller
			// must not dispose it; otherwise the caller owns the new brush.
			if (!gradient || area.Width <= 0 || area.Height <= 0)
				return gradient ? new SolidBrush(SystemColors.Window) : SystemBrushes.Window;
			return new LinearGradientBrush(area, MenuColors.MenuBackHighlighted, MenuColors.MenuBackNotSelected, LinearGradientMode.Vertical);
		}
	}
}
