/////////////////////////
//
// 4.5 RENDERING MARKERS
//
/////////////////////////

using System;
using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	//////////////////////////////////////////////////////////////////////
	//
	//
	///// ChartPainter /////
	//
	//
	//////////////////////////////////////////////////////////////////////

    #region CFX.Enums.cs ChartPainter

    internal sealed partial class ChartPainter : PaintMarkBase
    {
        #region Methods

        public static void PaintBoundTemplate(SysaVo.WinForms.Internal.IGraphicsEx g, int px, int py, int markWidth, Brush markBrush, Pen borderPen, Pen refBorderPen, bool monochrome, string markTemplate)
        {
            // Monochrome output replaces the caller's brush with solid black, so the template fill
            // matches what the plain shapes draw in that mode.
            Brush brush = monochrome ? Brushes.Black : markBrush;
            SysaVo.WinForms.Internal.Vector.DataTemplate dt = new SysaVo.WinForms.Internal.Vector.DataTemplate();
            dt.Template = markTemplate;
            // Only bindings named Fill or Stroke are set, to the marker brush and the border pen.
            // Any other binding in the template keeps whatever value the template gave it.
            foreach(SysaVo.WinForms.Internal.Vector.Binding b in dt.Bindings)
            {
                switch ( b.Name )
                {
                case "Fill":
                    b.Value = brush;
                    break;
                case "Stroke":
                    b.Value = borderPen;
                    break;
                }
            }
            // The template gets the same square as the Rect marker. For example, markWidth 3 gives
            // markerSize 8 and a box from px-4 to px+4.
            int markerSize = 2 * (markWidth + 1);
            RectangleF bounds = new Rectangle(px - markWidth - 1, py - markWidth - 1, markerSize, markerSize);
            dt.Paint(g, bounds, 1f, SysaVo.WinForms.Internal.Vector.DataTemplatePaintFlags.Middle);
        }

        public static void PaintMarkerShape(SysaVo.WinForms.Internal.IGraphicsEx g, int px, int py, int markWidth, MarkerShape markerShape, Brush markBrush, Pen borderPen, Pen refBorderPen, bool monochrome, Font markerFont, Image markerImage, Color markerHatchColor)
        {
            // j and k are the left and top of the square, and l and i1 are its right and bottom.
            // With px=10 and markWidth=3 the square spans 6 to 14. The Triangle, Diamond, Cross
            // and InvertedTriangle cases add 2 to markWidth and size themselves from that instead.
            int markerSize = 2 * (markWidth + 1);
            Brush brush = monochrome ? Brushes.Black : markBrush;
            int j = px - markWidth - 1;
            int k = py - markWidth - 1;
            int l = j + markerSize;
            int i1 = k + markerSize;
            // A Picture marker with no image falls back to a filled square, so the point still
            // shows.
            if ( markerShape == MarkerShape.Picture && markerImage == null )
                markerShape = MarkerShape.Rect;
            switch ( markerShape )
            {
            case MarkerShape.None:
                break;
            case MarkerShape.Rect:
                // The pens are compared by reference. When they are the same Pen, the border goes
                // around the whole square. When they differ, the square is filled without a border
                // and the edges are drawn separately below.
                g.PaintRectangle(brush, borderPen == refBorderPen ? borderPen : null, j, k, markerSize, markerSize);
                if ( borderPen != refBorderPen )
                {
                    // refBorderPen draws the top and left edges one pixel inside the square, and
                    // borderPen draws the bottom and right edges. Two different pens give a
                    // two-tone edge.
                    g.DrawLine(refBorderPen, j + 1, k + 1, j + 1, i1);
                    g.DrawLine(refBorderPen, j + 1, k + 1, l, k + 1);
                    g.DrawLine(borderPen, j, i1, l, i1);
                    g.DrawLine(borderPen, l, k, l, i1);
                }
                break;
            case MarkerShape.Circle:
                g.PaintEllipse(brush, borderPen, j, k, markerSize, markerSize);
                break;
            case MarkerShape.Triangle:
            {
                // The enlarged width sets the triangle's half-size. markWidth 3 becomes 5, which
                // puts the apex at (px, py-5) and the base along py+5 from px-5 to px+5.
                markWidth += 2;
                Point[] points3 = new Point[3];
                points3[0] = new Point(px, py - markWidth);
                points3[1] = new Point(px - markWidth, py + markWidth);
                points3[2] = new Point(px + markWidth, py + markWidth);
                g.PaintPolygon(brush, borderPen, points3);
                if ( borderPen != refBorderPen )
                    g.DrawLine(refBorderPen, points3[0].X, points3[0].Y, points3[1].X, points3[1].Y);
                break;
            }
            case MarkerShape.Diamond:
            {
                markWidth += 2;
                Point[] points2 = new Point[4];
                // Four corners, clockwise from the top: top, right, bottom, left, each markWidth+2
                // away from the centre.
                points2[0].X = px;
                points2[0].Y = py - markWidth;
                points2[1].X = px + markWidth;
                points2[1].Y = py;
                points2[2].X = px;
                points2[2].Y = py + markWidth;
                points2[3].X = px - markWidth;
                points2[3].Y = py;
                g.PaintPolygon(brush, borderPen, points2);
                if ( borderPen != refBorderPen )
                    g.DrawLine(refBorderPen, points2[0].X, points2[0].Y + 1, points2[3].X + 1, points2[3].Y);
                break;
            }
            case MarkerShape.Marble:
                Renderer3D.PaintGradientEllipse(g, j, k, markerSize, markerSize, brush, borderPen, true, markerHatchColor);
                break;
            case MarkerShape.HorizontalLine:
                g.PaintRectangle(brush, borderPen, j - 1, py - 1, markerSize + 2, 2);
                break;
            case MarkerShape.VerticalLine:
                g.PaintRectangle(brush, borderPen, px - 1, k - 1, 2, markerSize + 2);
                break;
            case MarkerShape.Cross:
            {
                // Smoothing is turned off while the cross is drawn so its arms, two pixels thick,
                // keep sharp edges. The saved setting is put back afterwards so later drawing is
                // not affected.
                SysaVo.WinForms.Internal.SmoothFlags save = g.Smooth;
                g.Smooth = SysaVo.WinForms.Internal.SmoothFlags.None;
                markWidth += 2;
                // These twelve points trace the outline of a plus sign. Each arm runs from -1 to
                // +1 across its width and reaches markWidth+2 from the centre.
                Point[] points = new Point[12]
                {
                    new Point( px - 1, py - markWidth ),
                    new Point( px + 1, py - markWidth ),
                    new Point( px + 1, py - 1 ),
                    new Point( px + markWidth, py - 1 ),
                    new Point( px + markWidth, py + 1 ),
                    new Point( px + 1, py + 1 ),
                    new Point( px + 1, py + markWidth ),
                    new Point( px - 1, py + markWidth ),
                    new Point( px - 1, py + 1 ),
                    new Point( px - markWidth, py + 1 ),
                    new Point( px - markWidth, py - 1 ),
                    new Point( px - 1, py - 1 )
                };
                g.PaintPolygon(brush, borderPen, points);
                g.Smooth = save;
                break;
            }
            case MarkerShape.InvertedTriangle:
            {
                markWidth += 2;
                Point[] points4 = new Point[3];
                // The apex points down at (px, py+markWidth). The top edge uses the square's
                // original left and top, j and k, but its right corner uses the enlarged width.
                points4[0] = new Point(px, py + markWidth);
                points4[1] = new Point(j, k);
                points4[2] = new Point(px + markWidth, k);
                g.PaintPolygon(brush, borderPen, points4);
                if ( borderPen != refBorderPen )
                    g.DrawLine(refBorderPen, j + 1, k + 1, points4[2].X - 1, k + 1);
                break;
            }
            case MarkerShape.X:
            {
                // Each diagonal is three lines side by side: a middle line in a pen made from the
                // fill brush, with a borderPen line one pixel to each side. Short borderPen caps
                // then close the four ends. The temporary pen is disposed once the lines are
                // drawn.
                Pen pen = new Pen(brush);
                g.DrawLine(borderPen, j - 1, k, l - 1, i1);
                g.DrawLine(pen, j, k, l, i1);
                g.DrawLine(borderPen, j + 1, k, l + 1, i1);
                g.DrawLine(borderPen, l - 1, k, j - 1, i1);
                g.DrawLine(pen, l, k, j, i1);
                g.DrawLine(borderPen, l + 1, k, j + 1, i1);
                g.DrawLine(borderPen, j - 1, k, j + 1, k);
                g.DrawLine(borderPen, j - 1, i1, j + 1, i1);
                g.DrawLine(borderPen, l - 1, k, l + 1, k);
                g.DrawLine(borderPen, l - 1, i1, l + 1, i1);
                pen.Dispose();
                break;
            }
            case MarkerShape.Picture:
            {
                // The image box is 2*markWidth+1 wide and tall, centred on the point pixel, so it
                // comes out one pixel smaller than the other shapes' box.
                RectangleF imageBounds = new Rectangle(px - markWidth, py - markWidth, markWidth * 2 + 1, markWidth * 2 + 1);
                g.DrawImage(markerImage, imageBounds);
                break;
            }
            case MarkerShape.Many:
                // Many is drawn as three overlapping markers, each one pixel smaller and slightly
                // offset: a gray square, a gray circle and then a triangle in the series' own
                // brush and border.
                PaintMarkerShape(g, px - 1, py - 1, markWidth - 1, MarkerShape.Rect, Brushes.Gray, Pens.Black, refBorderPen, monochrome, markerFont, markerImage, markerHatchColor);
                PaintMarkerShape(g, px + 1, py + 1, markWidth - 1, MarkerShape.Circle, Brushes.Gray, Pens.Black, refBorderPen, monochrome, markerFont, markerImage, markerHatchColor);
                PaintMarkerShape(g, px, py + 2, markWidth - 1, MarkerShape.Triangle, markBrush, borderPen, refBorderPen, monochrome, markerFont, markerImage, markerHatchColor);
                break;
            default:
                // A negative shape value stands for a character code. -n draws the single
                // character with code n, centred on the point in the marker font and in the border
                // pen's colour. Other values that match no case draw nothing.
                if ( (int)markerShape < 0 )
                {
                    string text = new string((char)Math.Abs((int)markerShape), 1);
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    Brush textBrush = new SolidBrush(borderPen.Color);
                    try
                    {
                        g.DrawString(text, markerFont, textBrush, px, py, stringFormat);
                    }
                    finally
                    {
                        textBrush.Dispose();
                    }
                    stringFormat.Dispose();
                }
                break;
            }
        }

        public static void PaintMarker(SysaVo.WinForms.Internal.IGraphicsEx g, MarkerShape markerShape, int px, int py, int markWidth, int barHeight, Pen linePen, Brush markBrush, Pen borderPen, Pen refBorderPen, Font markerFont, bool monochrome, Image markerImage, Color markerHatchColor, string markTemplate, bool isMarkerHollow)
        {
            // A non-zero barHeight replaces the marker with a borderless bar, 2*markWidth wide and
            // barHeight tall, centred on the point. The method returns before any of the marker
            // logic below runs.
            if ( barHeight != 0 )
            {
                g.PaintRectangle(markBrush, null, px - markWidth, py - barHeight / 2, markWidth * 2, barHeight);
                return;
            }
            if ( markerShape != MarkerShape.Picture )
            {
                if ( linePen != null && (int)markerShape >= 0 )
                {
                    // A marker that sits on a line is shrunk to two thirds, using integer maths.
                    // For example, 6 becomes 4, and the line is then drawn from px-21 to px+21.
                    // The ExtraClass values label what is drawn next, such as the line and then
                    // the marker.
                    markWidth = 2 * markWidth / 3;
                    g.ExtraClass = "BorderItem";
                    g.DrawLine(linePen, px - markWidth * 5 - 1, py, px + markWidth * 5 + 1, py);
                    g.ExtraClass = "BorderMarkerItem";
                }
                else
                {
                    g.ExtraClass = "MarkerItem";
                }
            }
            // The hollow label is appended to the current ExtraClass value. A Picture marker skips
            // the assignments above, so it is appended to whatever value g already holds.
            if ( isMarkerHollow )
                g.ExtraClass += " MarkerHollow";
            if ( markerShape == MarkerShape.Template )
                PaintBoundTemplate(g, px, py, markWidth, markBrush, borderPen, refBorderPen, monochrome, markTemplate);
            else if ( markerShape != MarkerShape.None )
                PaintMarkerShape(g, px, py, markWidth, markerShape, markBrush, borderPen, refBorderPen, monochrome, markerFont, markerImage, markerHatchColor);
            // The label is cleared so drawing done after this call is not tagged as a marker.
            g.ExtraClass = null;
        }

        public void DrawSeriesMarker(int px, int py, int barHeight, bool refborder, AttributesBase mark)
        {
            MarkerShape markerShape = ResolveMarkerShape(mark.seriesIndex, mark.markerShape, mark.fillMode);
            // The marker brush and pens are used only for gallery types that have markers and are
            // not drawn in 3D. Otherwise the series' fill brush and border pen are used.
            // Monochrome is also applied only in the marker case.
            bool isMarker = (mark.typeProp & GalleryProp.Marker) != 0 && !mark.IsFlag(AttributesFlags.Show3D);
            Pen linePen = refborder ? GetBorderPen(mark) : null;
            Brush markBrush = isMarker ? GetMarkerBrush(mark) : GetFillBrush(mark);
            Pen borderPen = isMarker ? GetMarkerPen(mark) : GetBorderPen(mark);
            // A Raised border effect uses a white pen for the top and left edges, which gives the
            // square and the shapes above their highlighted edge.
            Pen refBorderPen = isMarker ? ((mark.borderEffect == BorderEffect.Raised) ? Pens.White : GetMarkerPen(mark)) : GetBorderPen(mark);
            PaintMarker(m_gx, markerShape, px, py, (int)mark.markerSize, barHeight, linePen, markBrush, borderPen, refBorderPen, mark.markerFont, isMarker ? IsStyle(ChartStyles.Monochrome) : false, mark.image, mark.color, mark.markerTemplate, ((mark.markerStyle & MarkerStyle.Hollow) != 0));
        }

        public static MarkerShape ResolveMarkerShape(int i, MarkerShape defaultMarkerShape, FillMode fillMode)
        {
            if ( defaultMarkerShape == MarkerShape.Many )
                defaultMarkerShape = (MarkerShape)(1 + i % 11);
            // Marble is swapped for Circle whenever fillMode is not zero.
            if ( defaultMarkerShape == MarkerShape.Marble && (int)fillMode != 0 )
                defaultMarkerShape = MarkerShape.Circle;
            return defaultMarkerShape;
        }

        private void PaintAxisGridLines(bool all, bool behind)
        {
            bool yGridFront = (m_attributesGlobal.axisY.Style & AxisStyles.GridFront) != 0;
            // With all false, a baseline is drawn in the pass that matches its axis setting. A
            // GridFront axis draws only when behind is false, and other axes draw only when behind
            // is true. The baseline is also drawn only when ShouldBreakZero allows it for the
            // current scale.
            if ( (all || yGridFront != behind) && m_attributesGlobal.axisY.ShouldBreakZero(m_scaleInfo) )
                DrawMark(behind, m_attributesGlobal.axisY.Baseline, m_attributesGlobal.axisY, m_scaleInfo.m_horizontalChart, m_attributesGlobal.axisX.Line, true, HighlightState.Always);
            // The X baseline is drawn only when the chart uses X data.
            if ( !m_scaleInfo.m_useXData )
                return;
            bool xGridFront = (m_attributesGlobal.axisX.Style & AxisStyles.GridFront) != 0;
            if ( (all || xGridFront != behind) && m_attributesGlobal.axisX.ShouldBreakZero(m_scaleInfo) )
                DrawMark(behind, m_attributesGlobal.axisX.Baseline, m_attributesGlobal.axisX, !m_scaleInfo.m_horizontalChart, m_attributesGlobal.axisY.Line, true, HighlightState.Always);
        }
        #endregion
    }

    #endregion CFX.Enums.cs ChartPainter
}
