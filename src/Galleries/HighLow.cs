using System;
using System.Drawing;

using DravoTec.WinForms;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms.Galleries {
		// High-low-close (series: high, low, close) and open-high-low-close (open, high, low, close): per point a
		// vertical line from low to high, a tick to the right at the close and, with the open, a tick to the left.
		public sealed class HighLow: IGalleryType, IGallery, IExtension {
			int IGalleryType.GetNumSeries(int coord) {
				return coord == (int)Gallery.OpenHighLowClose ? 4 : 3; }
			GalleryProp IGalleryType.GetProperties(int coord) {
				return GalleryProp.NeedPen|GalleryProp.Axis|GalleryProp.No3D|GalleryProp.NoCluster;
			}
			object IGalleryType.GetAttr(int coord, GalleryAttribute attr, object arg1, PaintMarkBase pb) { return null; }
			public override string ToString() { return "HighLow"; }
			void IGalleryType.Paint(PaintMarkBase pb, AttributesBase[] attrs, LogicalItem[][] points) {
				Financial.InSeriesOrder(pb, ref attrs, ref points);
				bool open = points.Length >= 4;
				int first = open ? 1 : 0;
				LogicalItem[] values = new LogicalItem[points.Length];
				int[] cursors = new int[points.Length];
				for (int i = 0; !points[0][i].IsEndMarker; i++) {
					if (!Financial.FindPoint(points, cursors, points[0][i].pointIndex, values))
						continue;
					int pointIndex = points[0][i].pointIndex;
					AttributesBase pointAttr = pb.GetPointAttributes(attrs[0], pointIndex);
					Pen pen = pb.GetBorderPen(pointAttr);
					int x = values[0].xValuePixel + values[0].slotWidth/2;
					int tick = Math.Max(Math.Abs(values[0].slotWidth)/2, 2);
					pb.m_gx.DrawLine(pen, x, values[first].yValuePixel, x, values[first+1].yValuePixel);
					pb.m_gx.DrawLine(pen, x, values[first+2].yValuePixel, x + tick, values[first+2].yValuePixel);
					if (open)
						pb.m_gx.DrawLine(pen, x - tick, values[0].yValuePixel, x, values[0].yValuePixel);
					if (pb.HitTestPoint(attrs[0].seriesIndex, pointIndex))
						return;
				}
			}
		}

		// Candlestick (series: open, high, low, close): a body from the open to the close, filled when the close
		// is below the open, hollow otherwise, and wicks from the body to the high and to the low.
		public sealed class Candlestick: IGalleryType, IGallery, IExtension {
			int IGalleryType.GetNumSeries(int coord) {
				return 4; }
			GalleryProp IGalleryType.GetProperties(int coord) {
				return GalleryProp.NeedPen|GalleryProp.Axis|GalleryProp.No3D|GalleryProp.NoCluster;
			}
			object IGalleryType.GetAttr(int coord, GalleryAttribute attr, object arg1, PaintMarkBase pb) { return null; }
			public override string ToString() { return "Candlestick"; }
			void IGalleryType.Paint(PaintMarkBase pb, AttributesBase[] attrs, LogicalItem[][] points) {
				Financial.InSeriesOrder(pb, ref attrs, ref points);
				if (points.Length < 4)
					return;
				LogicalItem[] values = new LogicalItem[4];
				int[] cursors = new int[4];
				for (int i = 0; !points[0][i].IsEndMarker; i++) {
					if (!Financial.FindPoint(points, cursors, points[0][i].pointIndex, values))
						continue;
					int pointIndex = points[0][i].pointIndex;
					AttributesBase pointAttr = pb.GetPointAttributes(attrs[0], pointIndex);
					Pen pen = pb.GetBorderPen(pointAttr);
					int left = values[0].xValuePixel;
					int width = values[0].slotWidth;
					if (width < 0) {
						left += width;
						width = -width;
					}
					int x = left + width/2;
					int top = Math.Min(values[0].yValuePixel, values[3].yValuePixel);
					int bottom = Math.Max(values[0].yValuePixel, values[3].yValuePixel);
					int high = Math.Min(values[1].yValuePixel, values[2].yValuePixel);
					int low = Math.Max(values[1].yValuePixel, values[2].yValuePixel);
					if (high < top)
						pb.m_gx.DrawLine(pen, x, high, x, top);
					if (low > bottom)
						pb.m_gx.DrawLine(pen, x, bottom, x, low);
					Brush fill = values[3].yValue < values[0].yValue ? pb.GetFillBrush(pointAttr) : null;
					if (width < 3 || bottom == top)
						pb.m_gx.DrawLine(pen, width < 3 ? x : left, top, width < 3 ? x : left + width, bottom);
					else
						pb.m_gx.PaintRectangle(fill, pen, left, top, width, bottom - top);
					if (pb.HitTestPoint(attrs[0].seriesIndex, pointIndex))
						return;
				}
			}
		}

		internal static class Financial {
			// The painter hands the series of a group in paint order (m_seriesSign): back to series order.
			internal static void InSeriesOrder(PaintMarkBase pb, ref AttributesBase[] attrs, ref LogicalItem[][] points) {
				if (pb.m_seriesSign >= 0)
					return;
				attrs = (AttributesBase[])attrs.Clone();
				points = (LogicalItem[][])points.Clone();
				Array.Reverse(attrs);
				Array.Reverse(points);
			}
			// The items of the point in every series (the series skip hidden or clipped values on their own);
			// false when a series lacks the point. cursors: where each series was left, the points come in order.
			internal static bool FindPoint(LogicalItem[][] points, int[] cursors, int pointIndex, LogicalItem[] values) {
				for (int s = 0; s < values.Length; s++) {
					LogicalItem[] series = points[s];
					int j = cursors[s];
					while (!series[j].IsEndMarker && series[j].pointIndex != pointIndex)
						j++;
					if (series[j].IsEndMarker)
						return false;
					cursors[s] = j;
					values[s] = series[j];
				}
				return true;
			}
		}
}
