/*
 * An adornment that paints a single linear gradient over the bounds it is given. It skips the
 * shadow, inner shadow and border passes and reports Painted for the other passes. An empty color
 * falls back to one of the host's element colors, or to a system color when no host is attached.
 * The host is set through IAdornment.Host and cleared on Dispose, and layout and offsets are left
 * unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// a background that blends ColorFrom into ColorTo across the area it fills
	public class GradientBackground : IAdornment, IDisposable
	{
		private IAdornmentHost host;
		private GradientType type;
		private Color colorFrom;
		private Color colorTo;

		public GradientBackground(GradientType type)
		{
			this.type = type;
			// Empty colors mean each color is chosen at draw time, not stored.
			this.colorFrom = Color.Empty;
			this.colorTo = Color.Empty;
		}

		public GradientType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public Color ColorFrom
		{
			get { return this.colorFrom; }
			set { this.colorFrom = value; }
		}

		public Color ColorTo
		{
			get { return this.colorTo; }
			set { this.colorTo = value; }
		}

		/// <summary>
		/// The order is: the explicit color, then the host's color for the element, then the
		/// fallback.
		/// </summary>
		private Color GetColor(Color color, AdornmentElementColor element, Color fallback)
		{
			if (!color.IsEmpty)
				return color;
			if (this.host != null)
				return this.host.GetElementColor(element);
			return fallback;
		}

		/// <summary>
		/// Vertical covers both GradientType.Vertical and any type not listed.
		/// </summary>
		private static LinearGradientMode GetMode(GradientType type)
		{
			switch (type)
			{
				case GradientType.Horizontal:
					return LinearGradientMode.Horizontal;
				case GradientType.ForwardDiagonal:
					return LinearGradientMode.ForwardDiagonal;
				case GradientType.BackwardDiagonal:
					return LinearGradientMode.BackwardDiagonal;
				default:
					return LinearGradientMode.Vertical;
			}
		}

		private void Fill(IGraphicsEx graphics, Rectangle bounds)
		{
			// LinearGradientBrush does not accept a rectangle with zero width or height, so an
			// empty area is left unpainted.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			Color from = GetColor(this.colorFrom, AdornmentElementColor.AlternateBackground, SystemColors.Window);
			Color to = GetColor(this.colorTo, AdornmentElementColor.Background, SystemColors.Control);
			using (LinearGradientBrush brush = new LinearGradientBrush(bounds, from, to, GetMode(this.type)))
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

		/// <summary>
		/// The adornment's single color maps to ColorFrom only; ColorTo is unaffected.
		/// </summary>
		Color IAdornment.Color
		{
			get { return this.colorFrom; }
			set { this.colorFrom = value; }
		}

		/// <summary>
		/// Leaves both rectangles as they are, so the background takes up no room of its own.
		/// </summary>
		void IAdornment.RecalcLayout(AdornmentItem item, ref Rectangle rOutside, ref Rectangle rBack, int param)
		{
		}

		void IAdornment.GetInternalOffset(IAdornment adornment, DockArea dockArea, out int offsetX, out int offsetY)
		{
			offsetX = 0;
			offsetY = 0;
		}

		/// <summary>
		/// The color argument is ignored; the gradient uses ColorFrom and ColorTo.
		/// </summary>
		void IAdornment.Draw(IGraphicsEx graphics, Rectangle bounds, Color color)
		{
			Fill(graphics, bounds);
		}

		AdornmentFlags IAdornment.Draw(AdornmentItem item, IGraphicsEx graphics, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo)
		{
			// Returning None for these passes reports that nothing was painted.
			if (item == AdornmentItem.Shadow || item == AdornmentItem.InterShadow || item == AdornmentItem.Border)
				return AdornmentFlags.None;
			Fill(graphics, bounds);
			return AdornmentFlags.Painted;
		}

		void IDisposable.Dispose()
		{
			this.host = null;
		}
	}
}
