using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The axes of one direction (the X axes of the chart, or the Y axes of a pane): laid out, painted and hit-tested together.
	internal abstract class AxisCollection<T> : RequiresAmbientCollection<T>, IScrollableAxes where T : Axis
	{
		// Starts with the main axis; the chart is told about it only once it is in, so no repaint is asked for while the chart is built.
		protected AxisCollection(IAmbient ambient)
			: base(null, true, RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate | RepaintFlags.RecalcLayout)
		{
			// The main axis goes in before any ambient is set, so adding it asks the chart for no
			// repaint.
			Add(NewItem(true));
			if (ambient != null)
				SetAmbient(ambient);
		}

		/// <summary>
		/// Subclasses build one axis here; true only for the main axis that the constructor adds
		/// first.
		/// </summary>
		protected abstract T NewItem(bool mainAxis);

		// Every axis takes the room it needs out of the margins it owns.
		internal void AdjustMargins(ScaleInfoBase scaleInfo, IGraphicsEx g, RepaintFlags flags, ref Rectangle margins)
		{
			// Margins pass by reference through each visible axis in turn, so each axis sees the
			// room left after the axes before it. Hidden axes take none.
			foreach (T axis in Items)
			{
				if (axis.Visible)
					axis.PaintAxis(scaleInfo, g, ref margins, flags);
			}
		}

		internal void Resize(ScaleInfoBase scaleInfo, IGraphicsEx g, int width, int height, int startPadding, int endPadding, bool allowDraw)
		{
			// The first axis hosts the scroll bars of every axis; it is null only when the
			// collection is empty.
			IScrollBarContainer container = Count != 0 ? this[0] : null;
			foreach (T axis in Items)
				axis.ApplyLayout(scaleInfo, g, width, height, startPadding, endPadding, container, allowDraw);
		}

		internal AxisPartFlags Paint(ChartPainter painter, Rectangle[] margins, AxisPartFlags parts)
		{
			AxisPartFlags result = AxisPartFlags.None;
			foreach (T axis in Items)
			{
				RepaintFlags flags = (RepaintFlags)0;
				AxisSection section;
				AxisScale scale;
				result |= axis.PaintAxis(painter, margins, ref flags, parts, out section, out scale);
			}
			return result;
		}

		internal void PaintBackground(ChartPainter painter)
		{
			foreach (T axis in Items)
			{
				if (axis.Visible)
					axis.PaintSections(painter);
			}
		}

		internal IHitTestElement HitTest(ChartPainter painter, Rectangle[] margins, int x, int y, bool gridLinesOnly)
		{
			// Walks from the last axis to the first, so where axes overlap the one added later is
			// hit. Hidden axes are skipped.
			for (int i = Count - 1; i >= 0; i--)
			{
				T axis = this[i];
				if (!axis.Visible)
					continue;
				RepaintFlags flags = (RepaintFlags)0;
				IHitTestElement element = axis.HitTest(painter, x, y, margins, ref flags, gridLinesOnly);
				if (element != null)
					return element;
			}
			return null;
		}

		// Scrolls all the axes to a position between 0 (start) and 1 (end).
		void IScrollableAxes.ScrollTo(double position)
		{
			ScrollTo(position);
		}

		internal void ScrollTo(double position)
		{
			// Out-of-range positions are clamped: 1.3 gives 1 and -0.2 gives 0.
			position = Math.Max(0.0, Math.Min(1.0, position));
			foreach (T axis in Items)
			{
				// Axes without a scroll bar keep their position.
				if (axis.HasScroll)
					axis.ScrollPositionPercentage = position;
			}
		}
	}
}
