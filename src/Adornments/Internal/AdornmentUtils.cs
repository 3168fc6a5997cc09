using System.Drawing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Adornments.Internal
{
	public static class AdornmentUtils
	{
		// docked to the left or right side: the bar runs from top to bottom
		public static bool IsVertical(DockArea dock)
		{
			return dock == DockArea.Left || dock == DockArea.Right;
		}

		// docked to the top or bottom side: the bar runs from left to right
		public static bool IsHorizontal(DockArea dock)
		{
			return dock == DockArea.Top || dock == DockArea.Bottom;
		}

		// paints r with the background adornment, or fills it with color when there is none
		public static void PaintBackground(ref PaintInfo paint, ref Rectangle r, IAdornment background, Color color)
		{
			if (background != null)
			{
				AdornmentInfo info = paint.adornmentInfo;
				info.clrBack = color;
				paint.gx.CurrentObject = background;
				background.Draw(AdornmentItem.Plot, paint.gx, ref r, ref info, ref paint);
				paint.gx.CurrentObject = null;
				paint.gx.ReleaseObject();
				return;
			}

			if (color.IsEmpty || color.A == 0)
				return;

			using (SolidBrush brush = new SolidBrush(color))
			{
				paint.gx.PaintRectangle(brush, null, r);
			}
		}

		public static void PaintBackground(IGraphicsEx g, ref Rectangle r, IAdornment background, Color color)
		{
			PaintInfo paint = new PaintInfo();
			paint.gx = g;
			paint.r = r;
			paint.rClient = r;
			paint.adornment = background;
			paint.adornmentInfo.clrBack = color;
			if (background != null)
				paint.adornmentInfo.host = background.Host;
			PaintBackground(ref paint, ref r, background, color);
		}
	}
}
