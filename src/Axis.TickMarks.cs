/*
 * Draws the pieces of an axis that follow its tick positions: interlaced background bands, tick
 * marks, grid lines and tick labels, in either flat 2D or projected 3D. Shared per-pass values
 * come from the AxisPaintState passed as state, and the tick styling from the AxisPaintState
 * passed as style. DrawTickMarksInBounds filters a position against the plot bounds and then sends
 * it to the horizontal or vertical routine. Each of those routines either draws 2D lines through
 * painter.m_gx or hands the position to the 3D wall or grid routine when Show3D is set.
 * DrawAxisLabel places, fit-checks and renders one label text.
 */
using System;
using System.Drawing;
namespace DravoTec.WinForms
{
   /// <summary>
   /// Represent an axis.
   /// </summary>
   /// <seealso cref="ChartSpace.AxisX"></seealso>
   /// <seealso cref="ChartSpace.AxisX2"></seealso>
   /// <seealso cref="ChartSpace.AxisY"></seealso>
   /// <seealso cref="ChartSpace.AxisY2"></seealso>
   /// <seealso cref="ChartSpace.GetAxis(int,bool)"></seealso>
   /// <seealso cref="ChartSpace.GetAxis(int,DravoTec.WinForms.AxisStyle)"></seealso>
   /// <seealso cref="ChartSpace.GetAxis(DravoTec.WinForms.AxisStyle)"></seealso>
	public abstract partial class Axis: AxisSectionBase, Internal.IRequiresIndex, System.IDisposable, SysaVo.WinForms.Internal.IPersistable, Internal.ILegendItemCollection, ILegendBoxItemCollection, Internal.IVisualHitTestElement, Internal.IScrollBarContainer, Internal.Highlight.IHighlightObject, IAxisDataContext, Internal.IUIObjPaint, Internal.ITrackableHitTestElement, Internal.IHitTestElement, SysaVo.WinForms.Internal.IHotSpot, SysaVo.WinForms.Internal.ICommandContext, SysaVo.WinForms.Internal.IPropertyManagerContainer
   {
		/// <summary>
		/// Fills one interlaced band from start to start + length, resolving the section style into
		/// the by-ref style as it goes, so the caller sees the last resolved section style
		/// afterwards.
		/// </summary>
		private void DrawAxisBand(AxisPaintState state, ChartPainter painter, bool highlighted, double length, double start, bool applyOffset, ref global::DravoTec.WinForms.AxisPaintState style)
		{
			double end = start + length;
			double from = start;
			double to = end;

			// With the offset, the band is looked up in axis values, e.g. start 2, length 3,
			// lowValue 10 gives from 12 and to 15, while filling still uses 2..5.
			if (applyOffset)
			{
				from += state.lowValue;
				to += state.lowValue;
			}

			if (null != sections)
			{
				double split = sections.GetOverlapEnd(from, to);
				// A non-NaN split means the band crosses a section boundary, so each half is
				// filled with the style of the section at its own end.
				if (!double.IsNaN(split))
				{
					state.axisSection = sections.ResolveSectionStyle(painter, this, highlighted, (int)from, ref style);
					if (style.isInterlaced)
					{
						using (SolidBrush brush = new SolidBrush(style.interlacedColor))
							painter.FillBand(brush, style.interlacedColor, start, split, this);
					}

					state.axisSection = sections.ResolveSectionStyle(painter, this, highlighted, (int)to, ref style);
					if (style.isInterlaced)
					{
						using (SolidBrush brush = new SolidBrush(style.interlacedColor))
							painter.FillBand(brush, style.interlacedColor, split, end, this);
					}
					return;
				}

				// No boundary inside the band: the section at from styles the whole band.
				state.axisSection = sections.ResolveSectionStyle(painter, this, highlighted, (int)from, ref style);
			}

			if (style.isInterlaced)
			{
				using (SolidBrush brush = new SolidBrush(style.interlacedColor))
					painter.FillBand(brush, style.interlacedColor, start, end, this);
			}
		}


		private void DrawAxisLabel(ChartPainter painter, string text, ref Rectangle bounds, ref Point location, AxisPaintState state, global::DravoTec.WinForms.AxisPaintState style, long index, int position, ref int lastPosition, ref int lastAlternatePosition, bool forceFit, bool checkFit)
		{
			// Highlighted labels are mapped through the 3D engine, and a label on the wall plane
			// is pushed in depth by m_zSig * minIndex.
			if (state.isHighlighted)
			{
				Internal.Point3D p3D = new Internal.Point3D
				{
					x = location.X,
					y = location.Y,
					z = state.labelIndex
				};

				Internal.ScaleInfoBase scaleInfo = painter.m_scaleInfo;

				if (state.labelIndex == scaleInfo.m_zWall) p3D.z = p3D.z + scaleInfo.m_zSig * state.minIndex;

				location = painter.m_engine3D.Project(ref p3D);
			}

			bool alternate;
			// When rotated, labels whose index parity matches offsetY are alternates and are
			// shifted by one label size so they sit on a second row.
			if (state.isRotated)
				alternate = (index & 1L) == (state.offsetY & 1);
			else
				alternate = false;

			if (alternate)
			{
				if (state.isInside)
					location.Y += state.fontSize * state.labelSize.Height;
				else
					location.X -= state.fontSize * state.labelSize.Width;
			}

			// Alternates and normal labels keep separate last positions, so each row is
			// fit-checked only against its own neighbour.
			if ((checkFit && (!state.isStacked || 0 == labelAngle)) || forceFit)
			{
				int previous;
				if (alternate) previous = lastAlternatePosition;
				else previous = lastPosition;

				// Example: position 120 after a label at 80 leaves 40 pixels; a measured extent of
				// 35 fits and is recorded, while 45 blanks the text and leaves the last position
				// unchanged.
				int space = Math.Abs(position - previous);
				Size size = state.graphics.MeasureString(text, style.font, 0, false).ToSize();
				if (0 != labelAngle) ComputeRotatedSize(state.isInside, ref size, (int)labelAngle);

				bool fits;
				if (state.isInside)
					fits = size.Width <= space;
				else
					fits = size.Height <= space;

				if (!fits)
					text = string.Empty;
				else if (alternate)
					lastAlternatePosition = position;
				else
					lastPosition = position;
			}

			// A measure-only pass just marks the label bounds and draws no text.
			if (painter.m_measureOnly)
			{
				state.graphics.PaintRectangle(Brushes.Black, (Pen)null, bounds);
				return;
			}

			// The event hook still runs for a label blanked by the fit check and may return text
			// for it.
			text = painter.GetAxisLabelFromEvent(this, text);

			if (string.IsNullOrEmpty(text)) return;

			// The class tag is set only around this one draw and is reset afterwards, so other
			// output is not tagged as axis text.
			state.graphics.ExtraClass = "AxisText";

			style.textRenderer.DrawString(state.graphics, style.font, text, location);
			state.graphics.ExtraClass = string.Empty;
		}

		private void DrawTickMarksInBounds(ChartPainter painter, AxisPaintState state, global::DravoTec.WinForms.AxisPaintState style, Rectangle[] bounds, bool ignoreStart, bool ignoreEnd, int length, int position)
		{
			// With neither ticks nor grid there is nothing to draw at this position.
			if (TickMark.None == style.tickMark && !style.showGrid) return;

			// Inside selects the horizontal axis path, which tests positions along X; the other
			// path tests Y against the bounds of the bar-gap entry.
			if (state.isInside)
			{
				if (false == ignoreEnd)
				{
					// Positions within one pixel of an edge are skipped unless the caller asks to
					// keep that end.
					if (position >= bounds[state.barGap].Right - 1) return;
				}
				if (false == ignoreStart)
				{
					if (position <= bounds[state.barGap].Left + 1) return;
				}

				DrawAngledTickMarks(painter, state, style, position, length);
			}
			else
			{
				if (false == ignoreEnd)
				{
					// Vertical axes also keep the paddings clear, Y growing downwards, so the end
					// is near Top and the start near Bottom.
					if (position <= bounds[state.barGap].Top + EndPadding + 1) return;
				}
				if (false == ignoreStart)
				{
					if (position >= bounds[state.barGap].Bottom - StartPadding - 1) return;
				}

				DrawTickLine(painter, state, style, position, length);
			}
		}

      // Private method to draw non-isometric 3D ticks on the horizontal axes.
      // The ticks are drawn parallel to the beveled edge.
		private static void DrawAngledTickMarks(ChartPainter painter, AxisPaintState state, global::DravoTec.WinForms.AxisPaintState style, int position, int length)
		{
			if (painter.IsFlag(Internal.AttributesFlags.Show3D))
			{
				DrawWallLine(painter, style.pen, position, style.showGrid, state, length);
				return;
			}

			if (TickMark.None != style.tickMark)
			{
				// For slanted labels the tick top is shifted sideways by length / tan(angle) so it
				// runs along the bevel, e.g. length 5 at 45 degrees moves it 5 pixels.
				if (0f != style.textRenderer.Angle && 90f != style.textRenderer.Angle && state.isDirty)
				{
					painter.m_gx.DrawLine(style.pen, position + (int)(length / System.Math.Tan(GeometryMath.DegreesToRadians(style.textRenderer.Angle))),
						(TickMark.Inside == style.tickMark) ? (state.keyIndex - state.fontSize) : (state.keyIndex + length - state.fontSize),
						position,
						(style.tickMark != TickMark.Outside) ? (state.keyIndex - length - state.fontSize) : state.keyIndex);
				}
				else
				{
					// Inside ticks run up from keyIndex - fontSize, Outside ticks run from
					// keyIndex + length - fontSize to keyIndex, and any other style spans both
					// sides.
					painter.m_gx.DrawLine(style.pen, position,
						(TickMark.Inside == style.tickMark) ? (state.keyIndex - state.fontSize) : (state.keyIndex + length - state.fontSize),
						position,
						(style.tickMark != TickMark.Outside) ? (state.keyIndex - length - state.fontSize) : state.keyIndex);
				}
			}

			if (style.showGrid)
				painter.DrawDepthGridLines(style.pen, position, true);
		}

		private static void DrawTickLine(ChartPainter painter, AxisPaintState state, global::DravoTec.WinForms.AxisPaintState style, int position, int length)
		{
			if (painter.IsFlag(Internal.AttributesFlags.Show3D))
			{
				DrawGridLine(painter, style.pen, position, style.showGrid, state, length);
				return;
			}

			if (TickMark.None != style.tickMark)
			{
				// X range of the tick: Inside goes right from keyIndex + fontSize, Outside ends at
				// keyIndex, and any other style spans length on both sides.
				painter.m_gx.DrawLine(style.pen,
					(TickMark.Inside == style.tickMark) ? (state.keyIndex + state.fontSize) : (state.keyIndex - length + state.fontSize),
					position,
					(style.tickMark != TickMark.Outside) ? (state.keyIndex + length + state.fontSize) : state.keyIndex,
					position);
			}

			if (style.showGrid)
				painter.DrawGridLines(style.pen, position, true);
		}

		/// <summary>
		/// Draws the 3D tick of a vertical axis at height position, along depth on the wall plane
		/// or along X elsewhere.
		/// </summary>
		private static void DrawGridLine(ChartPainter painter, Pen p, int position, bool showGrid, AxisPaintState state, int length)
		{
			if (showGrid)
				painter.DrawGridLines(p, position, state.isHovered);

			Internal.ScaleInfoBase scaleInfo = painter.m_scaleInfo;

			// A non-zero minIndex overrides the tick length.
			if (0 != state.minIndex)
				length = state.minIndex;

			// On the wall plane the tick runs in depth from m_zWall by m_zSig * length, one pixel
			// left of the axis line.
			if (state.labelIndex == scaleInfo.m_zWall && 0 != state.minIndex)
			{
				painter.m_engine3D.DrawLine(painter.m_gx, p, state.keyIndex - 1, position, scaleInfo.m_zWall, state.keyIndex - 1, position, scaleInfo.m_zWall + scaleInfo.m_zSig * length);
				return;
			}

			// Elsewhere the tick runs from keyIndex along X in the m_x3DSig direction for length -
			// 1 pixels at depth labelIndex.
			painter.m_engine3D.DrawLine(painter.m_gx, p, state.keyIndex, position, state.labelIndex, state.keyIndex + scaleInfo.m_x3DSig * (length - 1), position, state.labelIndex);
		}

		/// <summary>
		/// Draws the 3D tick and grid of a horizontal axis at X position.
		/// </summary>
		private static void DrawWallLine(ChartPainter painter, System.Drawing.Pen p, int position, bool showGrid, AxisPaintState state, int length)
		{
			Internal.ScaleInfoBase scaleInfo = painter.m_scaleInfo;

			if (0 != state.minIndex)
				length = state.minIndex;

			// Without a floor only the grid line up the back wall is drawn, from the plot bottom
			// to one pixel above its top, and no tick.
			if (!scaleInfo.HasFloor)
			{
				if (showGrid)
					painter.m_engine3D.DrawLine(painter.m_gx, p, position, scaleInfo.m_plotAreaBounds.Bottom, scaleInfo.m_zWall, position, scaleInfo.m_plotAreaBounds.Top - 1, scaleInfo.m_zWall);
				return;
			}

			if (showGrid)
				painter.DrawDepthGridLines(p, position, state.isHovered);

			// On the wall plane the tick runs in depth one pixel below the axis line, otherwise it
			// runs down from keyIndex for length - 1 pixels.
			if (state.labelIndex == scaleInfo.m_zWall && 0 != state.minIndex)
			{
				painter.m_engine3D.DrawLine(painter.m_gx, p, position, state.keyIndex + 1, scaleInfo.m_zWall, position, state.keyIndex + 1, scaleInfo.m_zWall + scaleInfo.m_zSig * length);
				return;
			}

			painter.m_engine3D.DrawLine(painter.m_gx, p, position, state.keyIndex, state.labelIndex, position, state.keyIndex + length - 1, state.labelIndex);
		}

	}
}
