using System;
using System.Collections.Generic;
using System.Drawing;

using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Galleries {
		// Radar: no cartesian axes; one spoke per point from the centre of the plot area, clockwise from the top,
		// each value at its distance along the spoke (from the lowest value, or 0, at the centre to the highest at
		// the rim) and a closed line through the values of each series.
		public sealed class Radar: IGalleryType, IGallery, IExtension {
			int IGalleryType.GetNumSeries(int coord) {
				return 1; }
			GalleryProp IGalleryType.GetProperties(int coord) {
				return GalleryProp.NeedPen|GalleryProp.Connected|GalleryProp.No3D|GalleryProp.NoCluster;
			}
			object IGalleryType.GetAttr(int coord, GalleryAttribute attr, object arg1, PaintMarkBase pb) { return null; }
			public override string ToString() { return "Radar"; }
			void IGalleryType.Paint(PaintMarkBase pb, AttributesBase[] attrs, LogicalItem[][] points) {
				IData data = pb.m_scaleInfo.m_data;
				int numPoints = data.Points;
				if (numPoints < 1)
					return;
				double min = 0, max = 0;
				foreach (AttributesBase attr in attrs) {
					if (attr.IsFlag(AttributesFlags.HideSeries))
						continue;
					for (int p = 0; p < numPoints; p++) {
						double value = data.Y[attr.seriesIndex, p];
						if (DataUnit.IsValueHidden(value))
							continue;
						min = Math.Min(min, value);
						max = Math.Max(max, value);
					}
				}
				if (max <= min)
					max = min + 1;
				Rectangle bounds = pb.m_plotAreaBounds;
				Point center = new Point(bounds.Left + bounds.Width/2, bounds.Top + bounds.Height/2);
				double radius = Math.Min(bounds.Width, bounds.Height)/2 - 4;
				if (radius <= 0)
					return;
				if (!pb.m_hitTesting) {
					using (Pen spokePen = new Pen(pb.InsideColor.IsEmpty ? Color.Gray : pb.InsideColor)) {
						for (int p = 0; p < numPoints; p++) {
							Point rim = GetLocation(center, radius, p, numPoints, 1);
							pb.m_gx.DrawLine(spokePen, center.X, center.Y, rim.X, rim.Y);
						}
					}
				}
				foreach (AttributesBase attr in attrs) {
					if (attr.IsFlag(AttributesFlags.HideSeries))
						continue;
					List<Point> vertices = new List<Point>(numPoints);
					List<int> indexes = new List<int>(numPoints);
					for (int p = 0; p < numPoints; p++) {
						double value = data.Y[attr.seriesIndex, p];
						if (DataUnit.IsValueHidden(value))
							continue;
						vertices.Add(GetLocation(center, radius, p, numPoints, (value - min)/(max - min)));
						indexes.Add(p);
					}
					if (vertices.Count == 0)
						continue;
					Pen pen = pb.GetBorderPen(attr);
					if (!pb.m_hitTesting) {
						pb.m_gx.PaintPolygon(null, pen, vertices.ToArray());
						continue;
					}
					// hit testing: each side belongs to the point it starts from
					for (int i = 0; i < vertices.Count; i++) {
						Point next = vertices[(i + 1) % vertices.Count];
						pb.m_gx.DrawLine(pen, vertices[i].X, vertices[i].Y, next.X, next.Y);
						if (pb.HitTestPoint(attr.seriesIndex, indexes[i]))
							return;
					}
				}
			}

			// The point at the fraction of the radius along the spoke of the point p of n (the first at the top).
			static Point GetLocation(Point center, double radius, int p, int n, double fraction) {
				double angle = 2*Math.PI*p/n - Math.PI/2;
				double distance = radius*fraction;
				return new Point(center.X + (int)Math.Round(distance*Math.Cos(angle)), center.Y + (int)Math.Round(distance*Math.Sin(angle)));
			}
		}
}
