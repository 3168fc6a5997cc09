/*
 * Fills a background with one color. When that color is empty, the color the caller passes is used
 * instead, and a fill that is empty or fully transparent paints nothing. It takes no layout space
 * and adds no offsets.
 */
using System;
using System.Drawing;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// a background filled with one color
	public class SolidBackground : IAdornment, IDisposable
	{
		private IAdornmentHost host;
		private Color color;

		public SolidBackground(Color color)
		{
			this.color = color;
		}

		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		/// <summary>
		/// Compares the color only; the host is not considered.
		/// </summary>
		public override bool Equals(object obj)
		{
			SolidBackground other = obj as SolidBackground;
			return other != null && other.color == this.color;
		}

		public override int GetHashCode()
		{
			return this.color.GetHashCode();
		}

		private void Fill(IGraphicsEx graphics, Rectangle bounds, Color color)
		{
			// Skips the brush entirely when nothing would be visible.
			if (color.IsEmpty || color.A == 0)
				return;
			using (SolidBrush brush = new SolidBrush(color))
			{
				graphics.PaintRectangle(brush, null, bounds);
			}
		}

		IAdornmentHost IAdornment.Host
		{
			get { return this.host; }
			set { this.host = value; }
		}

		AdornmentFlags IAdornment.Flags
		{
			get { return AdornmentFlags.None; }
		}

		Color IAdornment.Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		/// <summary>
		/// Leaves both rectangles as they are.
		/// </summary>
		void IAdornment.RecalcLayout(AdornmentItem item, ref Rectangle rOutside, ref Rectangle rBack, int param)
		{
		}

		void IAdornment.GetInternalOffset(IAdornment adornment, DockArea dockArea, out int offsetX, out int offsetY)
		{
			offsetX = 0;
			offsetY = 0;
		}

		void IAdornment.Draw(IGraphicsEx graphics, Rectangle bounds, Color color)
		{
			Fill(graphics, bounds, this.color.IsEmpty ? color : this.color);
		}

		AdornmentFlags IAdornment.Draw(AdornmentItem item, IGraphicsEx graphics, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo)
		{
			// Shadow, inner shadow and border are left to other adornments and reported as not
			// painted; every other item is filled.
			if (item == AdornmentItem.Shadow || item == AdornmentItem.InterShadow || item == AdornmentItem.Border)
				return AdornmentFlags.None;
			Fill(graphics, bounds, this.color.IsEmpty ? info.clrBack : this.color);
			return AdornmentFlags.Painted;
		}

		void IDisposable.Dispose()
		{
			// Only drops the host reference; there is nothing else to release.
			this.host = null;
		}
	}
}
