using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The pens, text and fill an axis paints its ticks, grid lines, labels and interlaced bands with.
	// (Axis.AxisPaintState, nested in Axis.NestedTypes.cs, is the layout of the axis; this one is its style.)
	internal sealed class AxisPaintState : IDisposable
	{
		public Pen e;
		public TickMark f;
		public bool g;
		public bool h;
		public bool i;
		public Color c;
		public Font wf;
		public DrawText wg;
		public bool wh;

		// Takes the pen, tick mark and visibility of a grid line.
		public void a(ChartPainter painter, GridLine grid, HighlightState state, bool mainAxis)
		{
			a(painter, grid, grid.TickMark, grid.Visible, state);
		}

		public void a(ChartPainter painter, GridLine grid, TickMark tickMark, bool visible, HighlightState state)
		{
			Color color = grid.Color;
			if (painter != null && !color.IsEmpty)
				color = painter.GetHighlightColor(color, state);
			this.e = grid.CreatePen(color);
			this.f = tickMark;
			this.wh = visible && grid.Visible;
			this.i = this.e.Width <= 1f && this.e.DashStyle == DashStyle.Solid;
		}

		public AxisPaintState b()
		{
			return (AxisPaintState)MemberwiseClone();
		}

		public void Dispose()
		{
			if (this.e != null)
			{
				this.e.Dispose();
				this.e = null;
			}
			if (this.wg != null)
			{
				this.wg.Dispose();
				this.wg = null;
			}
			if (this.wf != null)
			{
				this.wf.Dispose();
				this.wf = null;
			}
		}
	}
}
