/*
 * Finds where a series line segment crosses the edges of a clip rectangle, and paints per-point
 * markers and labels, with the marker pass also serving hit testing. ClipSeriesSegment compares
 * the clipping zones of two consecutive items and, for each edge whose zone flag changed, asks
 * AddHorizontalCrossing or AddVerticalCrossing to interpolate the crossing point; up to two points
 * are kept, ordered along X from the segment start, and assigned to current.breaks.
 * PaintSeriesMarkers walks each series until its end-marker item, resolves per-point attributes,
 * paints or hit-tests the marker and then the label. Labels either go to a label arranger or are
 * drawn directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
    internal sealed partial class ChartPainter : PaintMarkBase
    {
        /// <summary>
        /// Works on the segment from items[index - 1] to items[index], using getYPixel for both
        /// ends so the caller picks which Y value is clipped.
        /// </summary>
        private static void ClipSeriesSegment(LogicalItem[] items, int index, ref Rectangle clipRect, ClippingInfo previous, ClippingInfo current, GetYPixelDelegate getYPixel)
        {
            // The first item has no predecessor, so there is no segment to examine.
            if (index == 0)
            {
                return;
            }
            // Equal zone flags mean no edge flag changed, so no crossing is computed and breaks is
            // left untouched.
            if (previous.zones == current.zones)
            {
                return;
            }

            Point start = new Point(items[index - 1].xValuePixel, getYPixel(ref items[index - 1]));
            Point end = new Point(items[index].xValuePixel, getYPixel(ref items[index]));
            // The search box is the segment's bounding box intersected with clipRect; the +1 makes
            // Right and Bottom inclusive, so a crossing lying exactly on the far edge still passes
            // the range checks.
            Rectangle bounds = new Rectangle();
            int minY = Math.Min(start.Y, end.Y);
            int maxY = Math.Max(start.Y, end.Y);
            bounds.X = Math.Max(clipRect.Left, Math.Min(start.X, end.X));
            bounds.Y = Math.Max(clipRect.Top, minY);
            bounds.Width = (Math.Min(clipRect.Right, Math.Max(start.X, end.X)) + 1) - bounds.Left;
            bounds.Height = (Math.Min(clipRect.Bottom, maxY) + 1) - bounds.Top;
            List<Point> crossings = new List<Point>(2);

            // Each edge is tested only when that edge's own flag differs between the two items, so
            // unrelated edges cannot add spurious points.
            if ((current.zones & ClippingZones.Top) != (previous.zones & ClippingZones.Top))
            {
                AddHorizontalCrossing(ref start, ref end, bounds, crossings, clipRect.Top);
            }
            if ((current.zones & ClippingZones.Bottom) != (previous.zones & ClippingZones.Bottom))
            {
                AddHorizontalCrossing(ref start, ref end, bounds, crossings, clipRect.Bottom);
            }
            if ((current.zones & ClippingZones.Left) != (previous.zones & ClippingZones.Left))
            {
                AddVerticalCrossing(ref start, ref end, bounds, crossings, clipRect.Left);
            }
            if ((current.zones & ClippingZones.Right) != (previous.zones & ClippingZones.Right))
            {
                AddVerticalCrossing(ref start, ref end, bounds, crossings, clipRect.Right);
            }

            // With two crossings, the one nearer the start in X is moved first. For example, with
            // start X 10 and crossings at X 40 and 20, the list becomes 20, 40, so the breaks
            // follow the segment's direction.
            if (crossings.Count == 2)
            {
                Point first = crossings[0];
                if (Math.Abs(first.X - start.X) > Math.Abs(crossings[1].X - start.X))
                {
                    crossings.RemoveAt(0);
                    crossings.Add(first);
                }
            }

            // No crossing yields null rather than an empty array.
            current.breaks = (crossings.Count != 0) ? crossings.ToArray() : null;
        }

        /// <summary>
        /// Solves the segment's line for the X where it meets the horizontal line y; returns true
        /// only when a point is added.
        /// </summary>
        private static bool AddHorizontalCrossing(ref Point start, ref Point end, Rectangle bounds, ICollection<Point> crossings, int y)
        {
            // At most two crossings are kept per segment.
            if (crossings.Count >= 2)
            {
                return false;
            }
            // A horizontal segment has no single crossing with a horizontal edge, and this check
            // also keeps the divisor below nonzero.
            if (start.Y == end.Y)
            {
                return false;
            }
            // Linear interpolation: start (10,50) to end (30,20) meeting y = 30 gives X about 10 +
            // 20*(-20)/(-30), roughly 23.
            int x = start.X + AlphaColors.MulDiv(end.X - start.X, y - start.Y, end.Y - start.Y);
            // Min and Max accept the box whichever way its sides are ordered; a point outside its
            // X range is not on the clipped segment and is dropped.
            if (x < Math.Min(bounds.Left, bounds.Right))
            {
                return false;
            }
            if (x > Math.Max(bounds.Left, bounds.Right))
            {
                return false;
            }
            crossings.Add(new Point(x, y));
            return true;
        }

        /// <summary>
        /// Mirror of AddHorizontalCrossing for a vertical edge at x, interpolating Y instead.
        /// </summary>
        private static bool AddVerticalCrossing(ref Point start, ref Point end, Rectangle bounds, ICollection<Point> crossings, int x)
        {
            if (crossings.Count >= 2)
            {
                return false;
            }
            // A vertical segment cannot cross a vertical edge at one point, and this keeps the
            // divisor nonzero.
            if (start.X == end.X)
            {
                return false;
            }
            int y = start.Y + AlphaColors.MulDiv(end.Y - start.Y, x - start.X, end.X - start.X);
            if (y < Math.Min(bounds.Top, bounds.Bottom))
            {
                return false;
            }
            if (y > Math.Max(bounds.Top, bounds.Bottom))
            {
                return false;
            }
            crossings.Add(new Point(x, y));
            return true;
        }

        private void PaintSeriesMarkers(AttributesBase[] attributes, LogicalItem[][] items)
        {
            // The marker step comes from the first attribute's series and is applied to every
            // series in this call.
            int firstSeries = attributes[0].seriesIndex;
            SeriesAttributes series = PointLabelHost.GetSeries(firstSeries);
            int step = series.GetMarkerStep();

            for (int i = 0; i < items.Length; i++)
            {
                LogicalItem[] seriesItems = items[i];
                // Null series arrays are skipped.
                if (seriesItems == null)
                {
                    continue;
                }

                // Each series array must end with an item whose IsEndMarker is set; the loop has
                // no other bound.
                for (int j = 0; !seriesItems[j].IsEndMarker; j++)
                {
                    // Items with either bit of mask 5 set in flags get neither marker, hit test
                    // nor label.
                    if (((int)seriesItems[j].flags & 5) != 0)
                    {
                        continue;
                    }

                    int pointIndex = seriesItems[j].pointIndex;
                    // Point attributes are stamped with the current point index so later calls see
                    // the right point.
                    AttributesBase pointAttributes = ResolvePointAttributes(attributes[i], pointIndex, false);
                    if (pointAttributes.pointIndex != pointIndex)
                    {
                        pointAttributes.pointIndex = pointIndex;
                    }

                    bool showMarker;
                    // In a 3D chart, gallery types needing a pen never show markers here.
                    if (IsFlag(AttributesFlags.Show3D) && ((pointAttributes.typeProp & GalleryProp.NeedPen) != 0))
                    {
                        showMarker = false;
                    }
                    else
                    {
                        // The step thins markers by point index: with step 3 only points 0, 3, 6
                        // and so on get one.
                        showMarker = ((pointAttributes.typeProp & GalleryProp.Marker) != 0)
                            && (pointAttributes.markerShape != MarkerShape.None)
                            && ((pointAttributes.typeProp & GalleryProp.HideMarkersOnChart) == 0)
                            && ((pointIndex % step) == 0);
                    }

                    if (showMarker)
                    {
                        Point location = PaintMarkerAtItem(ref seriesItems[j], pointAttributes);
                        // When the hit test reports a match, the rest of this series, labels
                        // included, is skipped and the next series starts.
                        if (HitTestMarker(attributes[i], pointIndex, location, false))
                        {
                            break;
                        }
                    }
                    else if (m_hitTesting)
                    {
                        // Unpainted points are still hit-tested while hit testing, counting as
                        // near when the test point is within 5 pixels of the marker position.
                        Point location = GetMarkerScreenPoint(ref seriesItems[j], pointAttributes);
                        bool isNear = GeometryMath.Distance(m_hitTestPoint, location) < 5d;
                        if (HitTestMarker(attributes[i], pointIndex, location, isNear))
                        {
                            break;
                        }
                    }

                    PaintItemLabel(ref seriesItems[j], pointAttributes);
                }
            }
        }

        /// <summary>
        /// Gets the 2D marker position and, in 3D, projects it through the 3D engine at the item's
        /// depth.
        /// </summary>
        private Point GetMarkerScreenPoint(ref LogicalItem item, AttributesBase attributes)
        {
            Point location = item.GetMarkerLocation(attributes.IsFlag(AttributesFlags.Horizontal));
            if (attributes.IsFlag(AttributesFlags.Show3D))
            {
                int zPixel = item.zPixel;
                Point3D visibleTest;
                // When the engine's visibility test for (0, 0, 100) succeeds, the marker is pushed
                // back by the item's slot depth before projection.
                if (m_engine3D.IsVisible(0, 0, 100, out visibleTest))
                {
                    zPixel += item.slotDepth;
                }
                Point3D point3D = new Point3D();
                point3D.x = location.X;
                point3D.y = location.Y;
                point3D.z = zPixel;
                location = m_engine3D.Project(ref point3D);
            }
            return location;
        }

        /// <summary>
        /// Returns the screen point used, or Point.Empty without painting when the shape is None.
        /// </summary>
        private Point PaintMarkerAtItem(ref LogicalItem item, AttributesBase attributes)
        {
            if (attributes.markerShape == MarkerShape.None)
            {
                return Point.Empty;
            }
            Point location = GetMarkerScreenPoint(ref item, attributes);
            // While measuring, or with no chart attached, the marker is painted directly and no
            // paint events are raised.
            if (m_measureOnly || m_chart == null)
            {
                PaintPointMarkerAtLocation(attributes, location);
                return location;
            }
            PaintMarkerEventArgs e = new PaintMarkerEventArgs(m_gx.Graphics, attributes.seriesIndex, item.pointIndex, location);
            // A pre-paint handler can set Handled to suppress default painting; OnPaintMarker is
            // raised either way.
            m_chart.OnPrePaintMarker(e);
            if (!e.Handled)
                PaintPointMarkerAtLocation(attributes, location);
            m_chart.OnPaintMarker(e);
            return location;
        }

        public override void PaintPointMarkerAtLocation(AttributesBase attributes, Point location)
        {
            // Measure-only passes skip shape resolution and use Rect.
            MarkerShape shape = MarkerShape.Rect;
            if (!m_measureOnly)
            {
                shape = ResolveMarkerShape(attributes.seriesIndex, attributes.markerShape, attributes.fillMode);
            }

            Brush brush = GetMarkerBrush(attributes);
            Pen pen = PaintStyles2.GetLinePen(attributes);
            Pen pen2 = PaintStyles2.GetOutlinePen(attributes);
            // The extra class is set on the graphics wrapper for this marker only and cleared at
            // the end.
            string extraClass = string.Empty;
            extraClass += " Marker";
            if ((attributes.markerStyle & MarkerStyle.Hollow) != 0)
            {
                extraClass += " MarkerHollow";
            }
            m_gx.ExtraClass = extraClass;

            // Template markers use the attribute's bound template; all other shapes go to the
            // shape painter with font, image and color.
            if (shape != MarkerShape.Template)
            {
                PaintMarkerShape(m_gx, location.X, location.Y, (int) attributes.markerSize, shape, brush, pen, pen2, IsStyle(ChartStyles.Monochrome), PaintStyles2.GetMarkerFont(attributes), attributes.image, attributes.color);
            }
            else
            {
                PaintBoundTemplate(m_gx, location.X, location.Y, (int) attributes.markerSize, brush, pen, pen2, IsStyle(ChartStyles.Monochrome), attributes.markerTemplate);
            }

            m_gx.ExtraClass = string.Empty;
        }

        private void PaintItemLabel(ref LogicalItem item, AttributesBase attributes)
        {
            // Labels are never painted during hit testing.
            if (m_hitTesting)
            {
                return;
            }
            if (!attributes.pointLabels.visible)
            {
                return;
            }

            // Negative means the value lies below its from-value, which flips the label offset and
            // alignment.
            bool negative = item.yValue < item.yFromValue;
            bool autoArrange = (m_labelArranger != null) && m_labelArranger.AutoArrange;
            Point offset = ComputeLabelOffset(attributes, negative, m_scaleInfo.m_ySign, autoArrange);
            StringAlignment alignment;
            StringAlignment lineAlignment;
            ComputeLabelAlignment(attributes, negative, out alignment, out lineAlignment);
            Point location = item.GetMarkerLocation(attributes.IsFlag(AttributesFlags.Horizontal));

            // For non-connected types using initial values with fully centered labels, the label
            // sits midway between the value and the from-value along the value axis. For example,
            // in a vertical chart with marker Y 40 and projected from-point Y 100, the label Y
            // becomes 70.
            if (((attributes.typeProp & GalleryProp.Connected) == 0)
                && ((attributes.typeProp & GalleryProp.UseIniValues) != 0)
                && (attributes.pointLabels.alignment == StringAlignment.Center)
                && (attributes.pointLabels.lineAlignment == StringAlignment.Center))
            {
                Point3D fromPoint = new Point3D();
                if (m_scaleInfo.m_horizontalChart)
                {
                    fromPoint.x = item.yFromValuePixel;
                    fromPoint.y = location.Y;
                }
                else
                {
                    fromPoint.x = location.X;
                    fromPoint.y = item.yFromValuePixel;
                }
                fromPoint.z = item.zPixel;
                Point projectedFrom = m_engine3D.Project(ref fromPoint);
                if (m_scaleInfo.m_horizontalChart)
                {
                    location.X = (location.X + projectedFrom.X) / 2;
                }
                else
                {
                    location.Y = (location.Y + projectedFrom.Y) / 2;
                }
            }
            else if (IsFlag(AttributesFlags.Show3D))
            {
                Point3D markerPoint = new Point3D(location.X, location.Y, item.zPixel);
                location = m_engine3D.Project(ref markerPoint);
            }

            // The offset is added after projection, so it stays in screen pixels.
            location.Y += offset.Y;
            location.X += offset.X;
            string label = FormatPointLabel(attributes, item.pointIndex);
            // A null formatted label means nothing is drawn.
            if (label != null)
            {
                PaintPointLabelAtLocation(attributes, alignment, lineAlignment, label, location);
            }
        }

        public override void PaintPointLabelAtLocation(AttributesBase attributes, StringAlignment alignment, StringAlignment lineAlignment, string text, Point location)
        {
            // With an arranger present, the label is queued for later placement and nothing is
            // drawn now.
            if (m_labelArranger != null)
            {
                m_labelArranger.AddLabel(text, location, attributes, alignment, lineAlignment);
                return;
            }

            // The current object is cleared while drawing the label and restored afterward.
            object previousObject = m_gx.CurrentObject;
            m_gx.CurrentObject = null;
            DrawText drawText = PaintStyles2.CreateLabelDrawText(attributes, alignment, lineAlignment);

            // A background is painted only if a back or border color is set, as a polygon when
            // GetTextBounds returns one and otherwise as the returned rectangle.
            if (!attributes.pointLabels.backColor.IsEmpty || !attributes.pointLabels.borderColor.IsEmpty)
            {
                Rectangle rect;
                Point[] polygon = drawText.GetTextBounds(m_gx, attributes.pointLabels.font, text, location, out rect);
                if (polygon != null)
                {
                    m_gx.PaintPolygon(PaintStyles2.GetLabelBackBrush(attributes), PaintStyles2.GetLabelBorderPen(attributes), polygon);
                }
                else
                {
                    m_gx.PaintRectangle(PaintStyles2.GetLabelBackBrush(attributes), PaintStyles2.GetLabelBorderPen(attributes), rect);
                }
            }

            drawText.DrawString(m_gx, attributes.pointLabels.font, text, location);
            m_gx.CurrentObject = previousObject;
        }
    }
}
