/*
 * Paints one series as filled areas, each bounded by the line through the point values and the
 * line back through their from-values. Paint picks the 2D or 3D painter by the Show3D flag and
 * hands it to EnumerateSegments, which calls it once per run of items between breaks found by
 * ChartPainter.IsSegmentBreak. Both painters build their polygon with Outline. GetAttr stores the
 * design string that ToString returns.
 */
using System.Drawing;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Galleries
{
	/// <summary>Represents the area gallery: the straight line through the points, filled down to its base (the
	/// axis origin, the from-values or the series stacked below).</summary>
	// Not named Area: Curve.cs, in this namespace, calls the painting helpers of DravoTec.WinForms.Internal.Area.
	public sealed class AreaGallery : IGalleryType, IGallery, IExtension
	{
		private string designString;

		#region IGalleryType Members

		int IGalleryType.GetNumSeries(int gallery)
		{
			return 1;
		}

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return GalleryProp.Connected | GalleryProp.Stacked | GalleryProp.XY | GalleryProp.Centered | GalleryProp.Axis | GalleryProp.UseIniValues;
		}

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attribute, object argument, PaintMarkBase paint)
		{
			switch (attribute)
			{
				case GalleryAttribute.DesignString:
					// A non-string argument gives null here, so ToString falls back to "Area".
					this.designString = argument as string;
					break;
				case GalleryAttribute.Highlight:
					return Gallery.Bar;
			}
			return null;
		}

		void IGalleryType.Paint(PaintMarkBase paint, AttributesBase[] attributes, LogicalItem[][] items)
		{
			SegmentPainterDelegate painter;
			if (paint.IsFlag(AttributesFlags.Show3D))
				painter = new SegmentPainterDelegate(PaintArea3D);
			else
				painter = new SegmentPainterDelegate(PaintArea2D);
			paint.EnumerateSegments(items[0], attributes[0], painter, new SegmentBreakTestDelegate(ChartPainter.IsSegmentBreak));
		}

		#endregion

		// The outline of the segment: along the values, then back along the from-values.
		private static Point[] Outline(LogicalItem[] items, int start, int end)
		{
			// Two points per item: start 2 and end 5 give four items and eight points, the four
			// value points left to right, then the four from-value points right to left, which
			// closes the shape without crossing itself.
			Point[] points = new Point[(end - start + 1) * 2];
			int n = 0;
			for (int i = start; i <= end; i++)
				points[n++] = new Point(items[i].xValuePixel, items[i].yValuePixel);
			for (int i = end; i >= start; i--)
				points[n++] = new Point(items[i].xValuePixel, items[i].yFromValuePixel);
			return points;
		}

		private static void PaintArea2D(PaintMarkBase paint, AttributesBase attributes, LogicalItem[] items, int start, int end)
		{
			// A segment of a single item has no width to fill, so nothing is painted.
			if (end <= start)
				return;
			Pen pen = paint.GetBorderPen(attributes);
			// ExtraClass is set only for the fill polygon and cleared before the internal borders
			// are painted.
			paint.m_gx.ExtraClass = "Area";
			paint.m_gx.PaintPolygon(paint.GetFillBrush(attributes), pen, Outline(items, start, end));
			paint.m_gx.ExtraClass = string.Empty;
			Area.PaintInternalBorders(paint, attributes, items, start, end, pen);
		}

		// 3D: the floor, the top planes, the end walls and, last, the front face of the slab.
		private static void PaintArea3D(PaintMarkBase paint, AttributesBase attributes, LogicalItem[] items, int start, int end)
		{
			if (end <= start)
				return;
			Brush fill = paint.GetFillBrush(attributes);
			Pen pen = paint.GetBorderPen(attributes);
			int zStart, zEnd;
			// The depth range comes from the first item of the segment and is used for the whole
			// slab.
			Area.GetDepthRange(paint.m_engine3D, ref items[start], out zStart, out zEnd);

			Area.PaintFloor(paint, attributes, items, start, end, items[start].xValuePixel, items[end].xValuePixel);
			Line.PaintClippedPlanes(paint, attributes, items, start, end, ClippingMember.YValues, false);
			Area.PaintEndWalls(paint, items, start, end, items[start].xValuePixel, items[start].yValuePixel, items[start].yFromValuePixel,
				items[end].xValuePixel, items[end].yValuePixel, items[end].yFromValuePixel);

			// The front face is the 2D outline placed at depth zStart; it is painted after the
			// floor, planes and end walls so it is drawn over them.
			Point[] outline = Outline(items, start, end);
			Point3D[] front = new Point3D[outline.Length];
			for (int i = 0; i < outline.Length; i++)
				front[i] = new Point3D(outline[i].X, outline[i].Y, zStart);
			paint.m_engine3D.SelectColor(paint.m_gx, fill, attributes.color, attributes.borderEffect);
			paint.m_engine3D.Polygon3D(paint.m_gx, front, front.Length, fill, pen);
			Area.PaintInternalBorders(paint, attributes, items, start, end, pen, zStart);
		}

		public override string ToString()
		{
			return this.designString != null ? this.designString : "Area";
		}
	}
}
