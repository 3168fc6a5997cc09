/*
 * Converts axis values into pixel positions across one or more scale segments and uses those
 * positions to lay out tick label rectangles. FindScaleByValue picks the segment holding a value.
 * ToAbsolutePosition converts the offset within that segment, clamps it, adds padding and margin,
 * and passes it to OffsetToAbsolute. ComputeLabelBounds samples positions at a tick and its
 * neighbours, chooses a span from category or alignment rules, and places the rectangle using the
 * paint state. ComputeRotatedSize adjusts a label size for a rotation angle.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Serves as the base class for all chart axes.
	/// </summary>
	public abstract partial class Axis
	{
		internal int ToAbsolutePosition(ScaleInfoBase scaleInfo, AxisScale scale, double offset)
		{
			int pix = 0;

			// When the scale-break handler yields a pixel, it is returned as is, skipping the
			// clamping and padding below.
			if (ScaleBreakOffset(scaleInfo, scale, offset, ref pix))
				return pix;

			pix = scale.GetSegmentOffset(offset) + scale.Offset;

			// Clamping to about plus or minus 2^30 leaves room in int for the padding and margin
			// added afterwards.
			if (pix > 1073741823)
			{
				pix = 1073741823;
			}
			else if (pix < -1073741824)
			{
				pix = -1073741824;
			}

			int padding = this.Inverted ? EndPadding : StartPadding;

			pix += padding + this.MarginFromMin - labelPadding;

			return this.OffsetToAbsolute(scaleInfo, pix);
		}

		internal int GetPixelPosition(ScaleInfoBase scaleInfo, double offset)
		{
			return ToAbsolutePosition(scaleInfo, FindScaleByValue(offset), offset);
		}

		private AxisScale FindScaleByOffset(ScaleInfoBase scaleInfo, ref int offset)
		{
			// This assumes at least one scale exists, because scales[0] is read whenever the count
			// is zero or one.
			if (scales.Count <= 1)
				return scales[0];

			foreach (AxisScale scale in scales)
			{
				if (offset < scale.Offset)
					continue;
				// A segment accepts offsets up to Size+1 past its start, and the matched offset is
				// rewritten relative to that segment; otherwise the first scale is the fallback.
				if (offset <= scale.Offset + scale.Size + 1)
				{
					offset -= scale.Offset;
					return scale;
				}
			}

			return scales[0];
		}

		internal AxisScale FindScaleByValue(double offset)
		{
			if (scales.Count <= 1)
				return scales[0];

			foreach (AxisScale scale in scales)
			{
				// Both bounds are inclusive, so a value on a boundary shared by two scales goes to
				// the earlier scale in list order.
				if (offset >= scale.From && offset <= scale.To)
					return scale;
			}

			return scales[0];
		}

		/// <summary>
		/// Calculates bounds of a given tick
		/// </summary>
		private void ComputeLabelBounds(
			ScaleInfoBase scaleInfo, AxisScale scale, 
			AxisPaintState state, 
			double tick, double tickInterval, double tension, 
			bool isCategoryScale, bool isCategoryValue, bool isIntervalOffset, out Rectangle bounds, out Point textOrigin)
		{
			int pos = 0, size = 0, gridpos = 0;

			if (isCategoryScale)
			{
				if (this.ShouldShowLabels(scaleInfo.m_useXData))
				{
					// Shifting by half a category centres the label, so tick 3 with interval 1
					// spans 2.5 to 3.5.
					tick += 0.5;
					if (isCategoryValue)
						tickInterval += 0.5;
				}

				pos = ToAbsolutePosition(scaleInfo, scale, tick - tickInterval);
				double end = isIntervalOffset ? tick - 0.5 : tick;
				size = ToAbsolutePosition(scaleInfo, scale, end) - pos;
				gridpos = (pos + pos + size) / 2;
			}
			else
			{
				if (isCategoryValue)
					tickInterval += tension;

				// The sign decides whether the preceding interval lies below or above the tick in
				// value terms.
				int sign = this.GetSign(scaleInfo);
				
				int from = this.ToAbsolutePosition(scaleInfo, scale, tick - sign * tickInterval);
				int at = this.ToAbsolutePosition(scaleInfo, scale, tick);
				int to = this.ToAbsolutePosition(scaleInfo, scale, tick + sign * tension);

				StringAlignment alignment = state.isInside ? state.horizontalAlign : state.verticalAlign;

				switch (alignment)
				{
					case StringAlignment.Near:
						pos = at;
						size = to - pos;
						gridpos = pos;
						break;
					case StringAlignment.Center:
						pos = (at + from) / 2;
						size = (at + to) / 2 - pos;
						// Centre alignment takes the smaller of the half-gap behind and the gap
						// ahead, then centres on at. For example, from=0, at=100, to=140 gives
						// pos=50 and side=min(50,40)=40, so the final pos is 80 and the size is
						// 40.
						int side = Math.Min(Math.Abs(at - pos), Math.Abs(to - at));

						pos = at - side / 2;
						size = side;
						gridpos = at;
						break;
					case StringAlignment.Far:
						pos = from;
						size = at - pos;
						gridpos = pos + size;
						break;
				}
			}

			if (state.isInside)
			{
				int top = state.keyIndex + state.lineStart;
				bounds = new Rectangle(pos, top, size, state.labelSize.Height);
				textOrigin = new Point(gridpos, bounds.Y);
			}
			else
			{
				int left = state.keyIndex - state.lineStart;
				// An unwrapped label moves left by one label width; a wrapped, visible label with
				// negative m_zSig moves left by two.
				if (!state.isWrapped)
				{
					left -= state.labelSize.Width;
				}
				else if (state.isVisible && scaleInfo.m_zSig < 0)
				{
					left -= state.labelSize.Width * 2;
				}

				bounds = new Rectangle(left, pos, state.labelSize.Width, size);
				textOrigin = new Point(state.horizontalAlign == StringAlignment.Near ? bounds.Left : bounds.Right, gridpos);
			}

			// normalize negative extents
			if (bounds.Width < 0 || bounds.Height < 0)
			{
				int x = bounds.X, y = bounds.Y, width = bounds.Width, height = bounds.Height;

				if (width < 0)
				{
					x += width;
					width = -width;
				}

				if (height < 0)
				{
					y += height;
					height = -height;
				}

				bounds = new Rectangle(x, y, width, height);
				// The text origin is rebuilt from the flipped rectangle, so outside labels anchor
				// at Right whatever their alignment.
				textOrigin = new Point(state.isInside ? gridpos : bounds.Right, state.isInside ? bounds.Y : gridpos);
			}
		}

		private static void ComputeRotatedSize(bool isCategoryScale, ref Size bounds, int angle)
		{
			if (angle == 0)
				return;

			double radians = GeometryMath.DegreesToRadians(angle);

			double sine = Math.Abs(Math.Sin(radians));
			double cosine = Math.Abs(Math.Cos(radians));

			if (isCategoryScale)
			{
				int realWidth = (int)(bounds.Width * cosine + bounds.Height * sine);

				// Sine values near zero skip the cap to avoid dividing by almost nothing;
				// otherwise the width is limited to Height/sine.
				if (sine > 1e-13)
				{
					int maxWidth = (int)(bounds.Height / sine);
					if (maxWidth < realWidth)
						realWidth = maxWidth;
				}

				// Only half of the rotated original height's contribution counts here.
				bounds.Height = (int)(bounds.Width * sine + bounds.Height * cosine / 2.0);
				bounds.Width = realWidth;
			}
			else
			{
				int realHeight = (int)(bounds.Width * sine + bounds.Height * cosine);

				if (cosine > 1e-13)
				{
					int maxHeight = (int)(bounds.Height / cosine);
					if (maxHeight < realHeight)
						realHeight = maxHeight;
				}

				bounds.Width = (int)(bounds.Width * cosine + bounds.Height * sine);
				bounds.Height = realHeight;
			}
		}
	}
}
