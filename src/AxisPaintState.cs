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
		public Pen pen;
		public TickMark tickMark;
		public bool isMajor;
		public bool isInterlaced;
		public bool noSmoothing;
		public Color interlacedColor;
		public Font font;
		public DrawText textRenderer;
		public bool showGrid;

		// Takes the pen, tick mark and visibility of a grid line.
		public void SetGridLine(ChartPainter painter, GridLine grid, HighlightState state, bool mainAxis)
		{
			SetGridLine(painter, grid, grid.TickMark, grid.Visible, state);
		}

		public void SetGridLine(ChartPainter painter, GridLine grid, TickMark tickMark, bool visible, HighlightState state)
		{
			Color color = grid.Color;
			// An empty grid color is kept as it is rather than highlighted.
			if (painter != null && !color.IsEmpty)
				color = painter.GetHighlightColor(color, state);
			this.pen = grid.CreatePen(color);
			this.tickMark = tickMark;
			// Both the argument and the grid's own Visible must be set.
			this.showGrid = visible && grid.Visible;
			// Solid lines at most one pixel wide are flagged to be drawn without smoothing.
			this.noSmoothing = this.pen.Width <= 1f && this.pen.DashStyle == DashStyle.Solid;
		}

		public AxisPaintState Clone()
		{
			// The copy shares the pen, font and text renderer with this one, so only one of the
			// two may be disposed.
			return (AxisPaintState)MemberwiseClone();
		}

		public void Dispose()
		{
			// Fields are cleared, so a second Dispose does nothing.
			if (this.pen != null)
			{
				this.pen.Dispose();
				this.pen = null;
			}
			if (this.textRenderer != null)
			{
				this.textRenderer.Dispose();
				this.textRenderer = null;
			}
			if (this.font != null)
			{
				this.font.Dispose();
				this.font = null;
			}
		}
	}
}
