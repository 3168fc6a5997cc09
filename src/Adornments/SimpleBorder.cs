/*
 * Draws a one pixel rectangle whose color falls back in turn: the set color, then the host's
 * Border element color, then the system ControlDark color. RecalcLayout shrinks rectangles by that
 * pixel so that bars and client sit inside the line. The full Draw fills the background through
 * AdornmentUtils.PaintBackground first, so the line ends up on top. It then draws the frame,
 * except for a Border item that has no dock border or has bNoAdornment set. Shadow items draw
 * nothing.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Adornments
{
	// a one pixel line around the chart and around docked bars with a border
	public class SimpleBorder : IAdornment, IDisposable
	{
		const int width = 1;

		IAdornmentHost host;
		Color color;

		public SimpleBorder()
		{
			this.color = Color.Empty;
		}

		public Color Color
		{
			get
			{
				// An empty color means unset, so the host's Border element color is used once a
				// host is attached.
				if (this.color.IsEmpty && this.host != null)
					return this.host.GetElementColor(AdornmentElementColor.Border);
				return this.color.IsEmpty ? SystemColors.ControlDark : this.color;
			}
			set { this.color = value; }
		}

		IAdornmentHost IAdornment.Host
		{
			get { return this.host; }
			set { this.host = value; }
		}

		AdornmentFlags IAdornment.Flags
		{
			get { return AdornmentFlags.DrawBorder | AdornmentFlags.NeedsBackgroundRecalc; }
		}

		Color IAdornment.Color
		{
			get { return this.Color; }
			set { this.Color = value; }
		}

		// None: the line lies on the edge of the outside rectangle, the background, bars and client inside it;
		// Null: bars and client go inside the line; All, Left: the line around a docked bar
		void IAdornment.RecalcLayout(AdornmentItem item, ref Rectangle rOutside, ref Rectangle rBack, int param)
		{
			switch (item)
			{
				case AdornmentItem.None:
					// Shrinks by 1 on each side: a 100x50 rectangle at (0,0) becomes 98x48 at
					// (1,1), and the background covers exactly that area.
					rOutside.Inflate(-width, -width);
					rBack = rOutside;
					break;
				case AdornmentItem.Null:
				case AdornmentItem.All:
				case AdornmentItem.Left:
					rOutside.Inflate(-width, -width);
					break;
			}
		}

		void IAdornment.GetInternalOffset(IAdornment adornment, DockArea dockArea, out int offsetX, out int offsetY)
		{
			offsetX = 0;
			offsetY = 0;
		}

		void IAdornment.Draw(IGraphicsEx graphics, Rectangle bounds, Color color)
		{
			DrawFrame(graphics, bounds, color.IsEmpty ? this.Color : color);
		}

		AdornmentFlags IAdornment.Draw(AdornmentItem item, IGraphicsEx graphics, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo)
		{
			if (item == AdornmentItem.Shadow || item == AdornmentItem.InterShadow)
				return AdornmentFlags.None;

			// The None item and bNoBack both skip the background fill; for the others the fill
			// comes before the frame, so the fill cannot paint over the line.
			if (!info.bNoBack && item != AdornmentItem.None)
				AdornmentUtils.PaintBackground(ref paintInfo, ref bounds, info.adornmentBack, info.clrBack);

			if (item == AdornmentItem.Border && (info.bNoAdornment || info.dockBorder == DockBorder.None))
				return AdornmentFlags.Painted;

			DrawFrame(graphics, bounds, this.Color);
			return AdornmentFlags.Painted;
		}

		static void DrawFrame(IGraphicsEx graphics, Rectangle bounds, Color color)
		{
			using (Pen pen = new Pen(color, width))
			{
				// One pixel narrower and shorter than bounds: for bounds 10 wide at x 0, the frame
				// spans x 0 to 9, so the last column is still inside bounds.
				graphics.PaintRectangle(null, pen, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
			}
		}

		void IDisposable.Dispose()
		{
			// Dropping the host is all there is to release; the color is a plain value.
			this.host = null;
		}
	}
}
