using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// draws the one pixel edge of a rectangle on the given sides
	public static class SimpleBorderCore
	{
		public static void DrawEdge(IGraphicsEx g, ref Rectangle r, BorderCoreType type, BorderCoreFlag sides, Color color, bool deflate)
		{
			// a raised edge made from the color: light on the left and top, dark on the right and bottom
			Color light = ControlPaint.Light(color);
			Color dark = ControlPaint.Dark(color);

			int left = r.Left;
			int top = r.Top;
			int right = r.Right - 1;
			int bottom = r.Bottom - 1;

			using (Pen lightPen = new Pen(light))
			using (Pen darkPen = new Pen(dark))
			{
				if ((sides & BorderCoreFlag.Left) != 0)
					g.DrawLine(lightPen, left, top, left, bottom);
				if ((sides & BorderCoreFlag.Top) != 0)
					g.DrawLine(lightPen, left, top, right, top);
				if ((sides & BorderCoreFlag.Right) != 0)
					g.DrawLine(darkPen, right, top, right, bottom);
				if ((sides & BorderCoreFlag.Bottom) != 0)
					g.DrawLine(darkPen, left, bottom, right, bottom);
			}

			if (deflate)
				Deflate(ref r, sides, 1);
		}

		// shrinks r by width on each of the given sides
		private static void Deflate(ref Rectangle r, BorderCoreFlag sides, int width)
		{
			if ((sides & BorderCoreFlag.Left) != 0)
			{
				r.X += width;
				r.Width -= width;
			}
			if ((sides & BorderCoreFlag.Top) != 0)
			{
				r.Y += width;
				r.Height -= width;
			}
			if ((sides & BorderCoreFlag.Right) != 0)
				r.Width -= width;
			if ((sides & BorderCoreFlag.Bottom) != 0)
				r.Height -= width;
		}
	}
}
