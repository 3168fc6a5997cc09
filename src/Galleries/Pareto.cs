/*
 * Draws a Pareto chart from the first series only: each point is painted as a bar, and a
 * cumulative line is drawn over the bars. The line is scaled so the grand total reaches the top of
 * the Y pixel range. Point pixel positions are changed only for the moment of drawing and are then
 * restored.
 */
using System.Drawing;

using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Galleries;

namespace DravoTec.WinForms.Galleries {
		public sealed class Pareto: IGalleryType, IGallery, IExtension {
			int IGalleryType.GetNumSeries(int coord) {
				return 1; }
			GalleryProp IGalleryType.GetProperties(int coord) {
				return GalleryProp.NeedPen|GalleryProp.MustCluster|GalleryProp.Axis|GalleryProp.No3DView|GalleryProp.Percentage|GalleryProp.AcumScale|GalleryProp.AcumSeries|GalleryProp.NoCrossTab;
			}
			object IGalleryType.GetAttr(int coord, GalleryAttribute attr, object arg1, PaintMarkBase pb) { return null; }
			public override string ToString() { return "Pareto"; }
			void IGalleryType.Paint(PaintMarkBase pb, AttributesBase[] attrs, LogicalItem[][] points) {
				AttributesBase pointAttr;
				double tot = 0, acc = 0;
				int x,y;
				int i, yOld1, yOld2;
				DravoTec.WinForms.Internal.LogicalItemPainterDelegate lipd;
				// calculate total sum
				for (i = 0; i< points[0].Length; ++i) {
					if (points[0][i].IsEndMarker)
						break;
					if (!pb.IsFlag(AttributesFlags.Show3D))
						points[0][i].xValuePixel -= points[0][i].slotWidth;
					tot += points[0][i].yValue;
				}
				for (i = 0; i< points[0].Length; i++) {
					pointAttr = pb.GetPointAttributes(attrs[0], points[0][i].pointIndex);
					if (points[0][i].IsEndMarker)
						break;
					lipd = Bar.CreateFacePainter(pb, Face.All);	// draw bar
					lipd(pb, pointAttr, ref points[0][i]);
					if (!pb.IsFlag(AttributesFlags.Show3D))
						points[0][i].xValuePixel += points[0][i].slotWidth;
					// Maps a running total linearly from minYPix to maxYPix; e.g. minYPix 400,
					// maxYPix 100, tot 10, acc 4, value 3 give x = 400 - 120 = 280 and y = 400 -
					// 210 = 190.
					if (!pb.m_hitTesting && tot>0) {
						// recalculate and set temporary Pareto values
						x = pb.m_scaleInfo.m_minYPix - (int)(acc*(pb.m_scaleInfo.m_minYPix-pb.m_scaleInfo.m_maxYPix)/tot);
						y = pb.m_scaleInfo.m_minYPix - (int)((acc+points[0][i].yValue)*(pb.m_scaleInfo.m_minYPix-pb.m_scaleInfo.m_maxYPix)/tot);
						// let user paint marker
						if (!pb.IsFlag(AttributesFlags.Show3D))
							pb.PaintPointMarkerAtLocation(pointAttr, new Point(points[0][i].xValuePixel, y));
						// The first point gets only a marker; the two Y pixels are swapped for
						// cumulative ones while the segment is drawn, then put back.
						if (i > 0) {
							yOld1 = points[0][i-1].yValuePixel;
							yOld2 = points[0][i].yValuePixel;
							points[0][i-1].yValuePixel = x;
							points[0][i].yValuePixel = y;
							if (pb.IsFlag(AttributesFlags.Show3D))
								Line.PaintSegmentPlanes(pb, pointAttr, points[0], i-1, i);
							else
								Line.CollectPoints(pb, pointAttr, points[0], i-1, i);
							// set values to a previous state
							points[0][i-1].yValuePixel = yOld1;
							points[0][i].yValuePixel = yOld2;
						}
					}
					// Added only after drawing, so x above holds the total before this point.
					acc += points[0][i].yValue;
				}
			}
		}
		}
