/*
 * Formats point labels and works out their alignment and pixel offset, then walks arrays of
 * logical items, which end with an end-marker item, and hands points or segments to
 * caller-supplied painter delegates. Points that share an x pixel can be merged into one item
 * whose y range covers them all. Segments are cut wherever a forced break or the break test says
 * so, with hidden-data and marker flags gathered across the segment and stamped on its first item.
 * Painting stops early once a hit test on the point or segment just painted succeeds.
 */
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using System.Drawing;
using System.Collections.Generic;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter : PaintMarkBase
	{
		/// <summary>
		/// Without a format string, the raw Y value is divided by the unit of the axis scale that
		/// contains it and formatted with the axis number format; otherwise macros in the format
		/// are expanded. Either text then passes through the label event.
		/// </summary>
		string FormatPointLabel(AttributesBase atts, int dataPoint)
		{
			string t;
			if (atts.pointLabels.format == null)
			{
				double yValue = m_scaleInfo.m_data.Y[atts.seriesIndex, dataPoint];
				yValue /= atts.axisY.FindScaleByValue(yValue).ScaleUnit;
				t = atts.axisY.GetValueFormat().FormatNumber(yValue);
			}
			else
				t = PointLabelHost.ExpandMacros(atts.pointLabels.format, HitType.Point, atts.seriesIndex, dataPoint, ExpandMacroStyles.None);
			// The event can replace the text or, when handled, turn it into null.
			t = GetPointLabelFromEvent(atts.axisY, t, atts.seriesIndex, dataPoint);
			return t;
		}

		/// <summary>
		/// Each condition mirrors one of the two alignments, so two conditions that hit the same
		/// one cancel out. For example, an inverted axis on a stacked series flips lineAlign twice,
		/// leaving it unchanged, and flips align once.
		/// </summary>
		internal static void ComputeLabelAlignment(AttributesBase atts, bool inOut, out StringAlignment align, out StringAlignment lineAlign)
		{
			align = atts.pointLabels.alignment;
			lineAlign = atts.pointLabels.lineAlignment;
			if (atts.axisY.Inverted)
			{
				align = MirrorAlignment(align);
				lineAlign = MirrorAlignment(lineAlign);
			}
			if (atts.stacked != Stacked.No)
				lineAlign = MirrorAlignment(lineAlign);
			if (inOut)
			{
				// A vertical chart at angle 0 flips lineAlign, and a horizontal chart at angle 0
				// flips align; a non-zero angle reverses both cases.
				if (atts.IsFlag(AttributesFlags.Horizontal) != (atts.pointLabels.angle == 0))
					lineAlign = MirrorAlignment(lineAlign);
				else
					align = MirrorAlignment(align);
			}
		}

		/// <summary>
		/// Center has no mirror and is returned as it is.
		/// </summary>
		static StringAlignment MirrorAlignment(StringAlignment alignment)
		{
			switch (alignment)
			{
				case StringAlignment.Near:
					return StringAlignment.Far;
				case StringAlignment.Far:
					return StringAlignment.Near;
			}
			return alignment;
		}

		/// <summary>
		/// The marker clearance is applied only while painting, and only for marker series with a
		/// visible marker shape and a non-centered label. The user offset is then added, and the
		/// two components are swapped for horizontal charts.
		/// </summary>
		internal static Point ComputeLabelOffset(AttributesBase atts, bool inOut, int valueSign, bool hitTesting)
		{
			if (atts.axisY.Inverted)
				valueSign = -valueSign;

			int left = 0;
			int up = 0;

			if (!hitTesting)
				if ((atts.typeProp & GalleryProp.Marker) != 0)
					if (atts.markerShape != MarkerShape.None)
						if (atts.pointLabels.lineAlignment != StringAlignment.Center)
						{
							if (atts.pointLabels.angle == 0)
							{
								left = 0;
								// With markerSize 5 and valueSign 1, this gives up = 6, so the
								// label clears the marker by one pixel.
								up = valueSign * (atts.markerSize + 1);
							}
							else
							{
								double theta = GeometryMath.DegreesToRadians(atts.pointLabels.angle);
								// The same clearance is spread along the label angle; at 90
								// degrees with markerSize 5 this gives up 0 and left -6, and the
								// int casts truncate toward zero.
								up = (int)(-System.Math.Cos(theta) * (atts.markerSize + 1));
								left = (int)(-System.Math.Sin(theta) * (atts.markerSize + 1));
							}
							// The side is reversed when the line alignment is Far for in/out
							// labels or Near otherwise.
							if (atts.pointLabels.lineAlignment == (inOut ? StringAlignment.Far : StringAlignment.Near))
							{
								left = -left;
								up = -up;
							}
						}

			left += atts.pointLabels.offset.X;
			// Offset Y is subtracted because up grows in the opposite direction to screen Y.
			up -= atts.pointLabels.offset.Y;
			if (atts.IsFlag(AttributesFlags.Horizontal))
			{
				int t = up;
				up = left;
				left = t;
			}
			return new Point(left, up);
		}

		/// <summary>
		/// The event is raised only when the axis has the Notify style; otherwise the text is
		/// returned unchanged.
		/// </summary>
		public override string GetPointLabelFromEvent(Axis axis, string oldText, int serIndex, int pntIndex)
		{
			if ((axis.Style & AxisStyles.Notify) != 0)
			{
				PointLabelEventArgs e = new PointLabelEventArgs(oldText, serIndex, pntIndex, axis);
				PointLabelHost.OnGetPointLabel(e);
				if (e.TextChanged)
					oldText = e.Text;
				if (e.Handled)
					return null;
			}
			return oldText;
		}

		public override void EnumerateLogicalItems(LogicalItem[] items, AttributesBase atts, LogicalItemPainterDelegate renderer)
		{
			if ((ShouldCompressEqualXPixels()))
				PaintLogicalRange(items, atts, renderer);
			else
				PaintPoints(items, atts, renderer);
		}

		/// <summary>
		/// Each item is painted with its own point attributes, but the hit test uses the series
		/// index from the series attributes.
		/// </summary>
		void PaintPoints(LogicalItem[] items, AttributesBase atts, LogicalItemPainterDelegate renderer)
		{
			int i = 0;
			for (; !items[i].IsEndMarker; i += 1)
			{
				int dataPoint = items[i].pointIndex;
				AttributesBase pointAtts = GetPointAttributes(atts, dataPoint);
				renderer(this, pointAtts, ref items[i]);
				if (HitTestPoint(atts.seriesIndex, dataPoint))
					return;
			}
		}

		/// <summary>
		/// Consecutive items that do not break are merged. yValuePixel becomes the smallest and
		/// yFromValuePixel the largest of all their y and from values; for example (y 10, from 20)
		/// and (y 5, from 30) become (5, 30). The merged item keeps the first item's other fields.
		/// </summary>
		void PaintLogicalRange(LogicalItem[] items, AttributesBase atts, LogicalItemPainterDelegate renderer)
		{
			LogicalItem compressedItem;
			AttributesBase accumulatedAtts, compressedXAtts;
			int i;

			if (items[0].IsEndMarker)
				return;
			compressedItem = items[0];
			accumulatedAtts = GetPointAttributes(atts, items[0].pointIndex);
			for (i = 1; !items[i].IsEndMarker; i += 1)
			{
				compressedXAtts = accumulatedAtts;
				accumulatedAtts = GetPointAttributes(atts, items[i].pointIndex);
				if (IsSegmentBreak(compressedXAtts, accumulatedAtts, items, i - 1, i))
				{
					// A completed run is painted with the attributes of its last item.
					renderer(this, compressedXAtts, ref compressedItem);
					compressedItem = items[i];
				}
				else
				{
					compressedItem.yValuePixel = System.Math.Min(compressedItem.yValuePixel, items[i].yValuePixel);
					compressedItem.yValuePixel = System.Math.Min(compressedItem.yValuePixel, items[i].yFromValuePixel);
					compressedItem.yFromValuePixel = System.Math.Max(compressedItem.yFromValuePixel, items[i].yFromValuePixel);
					compressedItem.yFromValuePixel = System.Math.Max(compressedItem.yFromValuePixel, items[i].yValuePixel);
				}
			}
			renderer(this, accumulatedAtts, ref compressedItem);
		}

		/// <summary>
		/// Items on different x pixels always break; on the same pixel the shared base test
		/// decides.
		/// </summary>
		public bool IsSegmentBreak(AttributesBase itemATTS, AttributesBase compressedXAtts, LogicalItem[] items, int compressedXIndex, int current)
		{
			if (items[compressedXIndex].xValuePixel != items[current].xValuePixel)
				return true;

			return PaintMarkBase.IsSegmentBreak(this, itemATTS, compressedXAtts, items, compressedXIndex, current);
		}

		public override void EnumerateSegments(LogicalItem[] items, AttributesBase atts, SegmentPainterDelegate renderer, SegmentBreakTestDelegate breakTestDelegate)
		{
			// When only measuring, the caller's test is replaced. While hit testing, every pair
			// breaks, since the indices always differ. Otherwise a pair breaks if either side has
			// markers or the current item carries the EndMarker flag.
			if ((m_measureOnly))
			{
				if (m_hitTesting)
					breakTestDelegate = delegate(PaintMarkBase otherPaintSegment, AttributesBase a1, AttributesBase a2, LogicalItem[] i1, int p1, int p2)
					{
						return p1 != p2;
					};
				else
					breakTestDelegate = delegate(PaintMarkBase otherPaintSegment, AttributesBase a1, AttributesBase a2, LogicalItem[] i1, int p1, int p2)
					{
						return (a1.typeProp & GalleryProp.Marker) != 0 || (a2.typeProp & GalleryProp.Marker) != 0 ||
						(i1[p2].flags & LogicalItemFlags.EndMarker) != 0;
					};
			}
			bool interpolateHidden = m_scaleInfo.m_data.InterpolateHidden;
			AttributesBase lastAtts = GetPointAttributes(atts, items[0].pointIndex);
			int lastIndex = 0;
			// The segment flags start from the first item and are OR-ed with each later item.
			bool hiddenData = (items[0].flags & LogicalItemFlags.HiddenData) != 0;
			bool beginMarker = (items[0].flags & LogicalItemFlags.BeginMarker) != 0;
			bool endMarker = (items[0].flags & LogicalItemFlags.EndMarker) != 0;
			if ((items[0].IsEndMarker))
				return;
			int i;
			for (i = 1; !items[i].IsEndMarker; i++)
			{
				if ((items[i].flags & LogicalItemFlags.HiddenData) != 0)
					hiddenData = true;
				if ((items[i].flags & LogicalItemFlags.BeginMarker) != 0)
					beginMarker = true;
				if ((items[i].flags & LogicalItemFlags.EndMarker) != 0)
					endMarker = true;
				AttributesBase currentAtts = GetPointAttributes(atts, items[i].pointIndex);
				if (items[i].ForceBreak || breakTestDelegate(this, lastAtts, currentAtts, items, lastIndex, i))
				{
					// The segment runs from lastIndex to i inclusive, so item i is shared as the
					// end of one segment and the start of the next. A true result means a hit,
					// which ends the walk.
					if (PaintSegment(atts, items, lastAtts, renderer, lastIndex, i, hiddenData, beginMarker, endMarker))
						return;
					lastIndex = i;
					hiddenData = (items[i].flags & LogicalItemFlags.HiddenData) != 0;
					beginMarker = (items[i].flags & LogicalItemFlags.BeginMarker) != 0;
					endMarker = (items[i].flags & LogicalItemFlags.EndMarker) != 0;
				}
				lastAtts = currentAtts;
			}
			// The last segment ends at i - 1, the final item before the end marker.
			PaintSegment(atts, items, lastAtts, renderer, lastIndex, i - 1, hiddenData, beginMarker, endMarker);
		}

		bool PaintSegment(AttributesBase atts, LogicalItem[] items, AttributesBase lastAtts, SegmentPainterDelegate renderer, int lastIndex, int current, bool hiddenData, bool beginMarker, bool endMarker)
		{
			int compressLimit;
			// A forced break ends the segment one item early. For example, lastIndex 3 and current
			// 4 give a limit of 3, so nothing is painted.
			if (items[current].ForceBreak)
				compressLimit = current - 1;
			else
				compressLimit = current;
			// Fewer than two items: nothing is painted and no hit is reported.
			if (lastIndex >= compressLimit)
				return (false);

			if (hiddenData)
				items[lastIndex].flags |= LogicalItemFlags.SegmentHiddenData;
			if (beginMarker)
				items[lastIndex].flags |= LogicalItemFlags.SegmentBeginMarker;
			if (endMarker)
				items[lastIndex].flags |= LogicalItemFlags.SegmentEndMarker;

			renderer(this, lastAtts, items, lastIndex, compressLimit);

			// The begin and end marker flags are cleared after painting, but the hidden-data flag
			// stays on the item.
			items[lastIndex].flags &= ~(LogicalItemFlags.SegmentBeginMarker | LogicalItemFlags.SegmentEndMarker);
			return HitTestPointSegment(atts.seriesIndex, items[compressLimit].pointIndex, ((atts.typeProp & GalleryProp.Marker) != 0));
		}

		/// <summary>
		/// Runs of items on the same x pixel are reduced to their minimum and maximum y, and
		/// AddPoints receives the index of each run's last item and the run length. For example, x
		/// pixels 10, 10, 12 with y values 5, 8, 3 give AddPoints(1, 2, 5, 8) and then AddPoints(2,
		/// 1, 3, 3). The list reserves four points per item.
		/// </summary>
		public static List<Point> BuildStepPoints(LogicalItem[] items, int firstIndex, int lastIndex, GetYPixelDelegate getYDelegate)
		{
			int count = 1;
			int yValue2, yValue1 = yValue2 = getYDelegate(ref items[firstIndex]);
			List<Point> points = new List<Point>((lastIndex - firstIndex + 1) * 4);
			int i = firstIndex + 1;
			for (; i <= lastIndex; i++)
			{
				if (items[i].xValuePixel == items[i - 1].xValuePixel)
				{
					int yValue = getYDelegate(ref items[i]);
					count++;
					if (yValue < yValue1)
						yValue1 = yValue;
					if (yValue > yValue2)
						yValue2 = yValue;
				}
				else
				{
					AddPoints(items, i - 1, count, yValue1, yValue2, points, getYDelegate);
					count = 1;
					yValue2 = yValue1 = getYDelegate(ref items[i]);
				}
			}
			AddPoints(items, lastIndex, count, yValue1, yValue2, points, getYDelegate);
			return points;
		}
	}
}
