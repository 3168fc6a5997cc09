/*
 * Paints chart-area text, Z-axis series labels and the real-time loop marker, and runs hit tests,
 * all through the current graphics target m_gx. Graphics targets are stored by element name, such
 * as a pane, an axis or a series index. PushGraphics saves m_gx on GraphicsStack and switches to
 * an element's target, and PopGraphics restores it, so each push should be matched by a pop.
 * HitTest sets up hit-test graphics and the data range, then asks either the series or the element
 * search for the hit.
 */
namespace DravoTec.WinForms
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using DravoTec.WinForms.Internal;
	internal sealed partial class ChartPainter : DravoTec.WinForms.Internal.PaintMarkBase
	{
        public void DrawChartAreaText(Font font, string id)
        {
            Rectangle bounds = m_scaleInfo.m_chartAreaBounds;
            // Narrows the box by 10 pixels on each side and grows it by 10 pixels at top and
            // bottom, so wrapped text has extra vertical room.
            bounds.Inflate(-10, 10);
            // Uses the point-label text color, centred both ways with word wrapping.
            DrawText drawText = new DrawText(ResolveElementColor(ElementColor.PointLabels, m_attributesGlobal.pointLabels.textColor), StringAlignment.Center, StringAlignment.Center, DrawTextStyles.WordBreak);
            drawText.DrawString(m_gx, font, id, ref bounds);
            drawText.Dispose();
        }

        public override Color BackColor
        {
            get
            {
                // Monochrome charts always paint a white background, whatever the ambient colors
                // are.
                Color tmpColor = IsStyle(ChartStyles.Monochrome) ? Color.White : ((IDisplayAmbient)Ambient).GetElementColor(ElementColor.Background);
                return tmpColor;
            }
        }

        public override Color InsideColor
        {
            get
            {
                if (IsStyle(ChartStyles.Monochrome))
                    return Color.White;
                else
                    return ((IDisplayAmbient)Ambient).GetElementColor((Ambient.GlobalAttributes.IsFlag(AttributesFlags.Show3D)) ? ElementColor.AxisShady : ElementColor.Axis);
            }
        }

        private void DrawZAxisLabels()
        {
		    int distance;
			bool connectedZAxis;
            int clusterDepth;
            Point3D drawPos;
            StringFormat stringFormat;
            Font axisFont;
            Brush axisBrush;
            int count;
            string text;
            Point pos;
            ILabelCollection zAxisLabels = this.m_scaleInfo.GetZAxisLabels();

            if (zAxisLabels == null)
                return;

            // The labels sit one wall width outside the plot area, on the side chosen by the sign
            // of m_x3DSig.
            distance = this.m_scaleInfo.LogicalToPhysical(this.m_scaleInfo.m_wallWidth);

            drawPos.x = (this.m_scaleInfo.m_x3DSig < 0) ? this.m_scaleInfo.m_plotAreaBounds.Right + distance : this.m_scaleInfo.m_plotAreaBounds.Left - distance;
            drawPos.y = this.m_scaleInfo.m_plotAreaBounds.Bottom;
            drawPos.z = 0;

			connectedZAxis = ((this.m_attributesGlobal.typeProp & GalleryProp.ConnectedZAxis) != 0);
            // Integer depth of one cluster slot, for example m_zMax 300 and 3 clusters gives 100.
            clusterDepth = this.m_scaleInfo.m_zMax/this.m_scaleInfo.m_clusterCount;

            stringFormat = new StringFormat();
            stringFormat.Alignment = (this.m_scaleInfo.m_rotatedView && this.m_scaleInfo.m_zSig == this.m_scaleInfo.m_x3DSig) ? StringAlignment.Far : StringAlignment.Near;
            stringFormat.LineAlignment = (connectedZAxis && this.m_engine3D.AngleX == 90) ? StringAlignment.Center : StringAlignment.Near;
            axisFont = this.m_attributesGlobal.axisX.Font;
            axisBrush = new SolidBrush(this.ResolveElementColor(ElementColor.AxisLabels,Color.Empty));
            count = this.m_scaleInfo.m_data.Series;

            for (int i = 0; i < count; i++)
            {
                if (!Chart.GetSeries(i).Visible)
                    continue;

                text = zAxisLabels[i];
                // Hidden series are skipped, but their slot is still counted through i, so visible
                // labels stay aligned with their series depth.
                if (connectedZAxis)
                    drawPos.z = clusterDepth * i + AlphaColors.MulDiv(clusterDepth, i, count);
                else
                    drawPos.z = clusterDepth * i + clusterDepth / 2;

                pos = this.m_engine3D.Project(ref drawPos);
                this.m_gx.DrawString(text, axisFont, axisBrush, (float)pos.X, (float)pos.Y, stringFormat);
            }

            axisBrush.Dispose();
            stringFormat.Dispose();
        }

        private void DrawDataLines()
        {
            int rtPosition;
            double x;
            int position;
            Pen pen;

            // The loop marker is only drawn on screen and only in Loop real-time mode.
            if (m_scaleInfo.IsPrinting || Chart.RealTime.Mode != RealTimeMode.Loop)
                return;

            // The head position points one past the latest point, and a head of 0 means it
            // wrapped, so the last point is used; for example 50 points and head 0 give 49.
            rtPosition = (m_scaleInfo.m_data.RealTimeHeadPosition != 0) ? m_scaleInfo.m_data.RealTimeHeadPosition - 1 : m_scaleInfo.m_pointCount - 1;
            // The marker is drawn only when that point is on the visible page, for example scroll
            // 40 and 20 points per page accept 40 to 59.
            if (rtPosition < m_scaleInfo.m_scrollPosition || rtPosition - m_scaleInfo.m_scrollPosition >= m_scaleInfo.m_pointsPerPage)
                return;

            x = GetXValue(0, rtPosition, m_attributesGlobal.axisX, m_attributesGlobal.typeProp);
            if ((m_scaleInfo.m_dwTypeProp & GalleryProp.Centered) == 0)
                x += 0.5;

            position = m_attributesGlobal.axisX.ToAbsolutePosition(m_scaleInfo, m_attributesGlobal.axisX.Scale, x);
            pen = Chart.RealTime.LoopMarker.CreatePen(Chart.RealTime.LoopMarker.Color);
            // The horizontal-chart flag chooses between the two grid-line drawing routines for the
            // marker line.
            if (m_scaleInfo.m_horizontalChart)
                DrawGridLines(pen, position, false);
            else 
                DrawDepthGridLines(pen, position, false);
            pen.Dispose();
        }

        internal void RegisterGraphics(SysaVo.WinForms.Internal.IGraphicsEx newgx, object o)
        {
            string id = BuildElementName(o);
            // The first target registered under a name wins, and later registrations for the same
            // name are ignored.
            if (!m_graphicStore.ContainsKey(id))
                m_graphicStore.Add(id, newgx);
        }

        internal SysaVo.WinForms.Internal.IGraphicsEx GetGraphics(object o)
        {
            string id = BuildElementName(o);
            if (m_graphicStore.ContainsKey(id))
                return m_graphicStore[id];
            else
            {
                // Unknown names fall back to the entry stored under the default name once any
                // target is registered; with an empty store the current m_gx is returned.
                if( m_graphicStore.Count>0 )
                    return m_graphicStore[PaintMarkBase.DefaultText];
                else
                    return m_gx;
            }
        }

        internal void PushGraphics(object o)
        {
            GraphicsStack.Push(m_gx); //Save current Graphics Object in a stack and set the new Graphics Object
            m_gx = GetGraphics(o);
        }

        internal void PopGraphics()
        {
            if (GraphicsStack.Count > 0)
                m_gx = GraphicsStack.Pop();
            else
            {
                // An empty stack makes null's default-name target current.
                m_gx = GetGraphics(null);
            }
        }

        internal static Color GetBorderColor(BorderEffect be, Color c)
        {
            Color normal, dark, bright, opposite;

            AlphaColors.GetShades(c, out normal, out dark, out bright, out opposite);

            switch (be)
            {
                case BorderEffect.Raised:
                    // Raised and Dark borders both use the dark shade.
                    return dark;

                case BorderEffect.Light:
                    return bright;

                case BorderEffect.Dark:
                    return dark;

                case BorderEffect.Opposite:
                    // Bright colors (brightness 0.5 or more) get the dark shade, and darker colors
                    // get the opposite shade.
                    if (c.GetBrightness() >= .5)
                        return dark;
                    else
                        return opposite;

                default:
                    // Any other effect gives a transparent, effectively invisible border.
                    return Color.Transparent;
            }
        }

        internal static Pen CreateBorderPen(Pen pen, Color c, BorderEffect be)
        {
            Pen p;
            c = GetBorderColor(be, c);

            // Only the width and a non-solid dash style are taken from the source pen; the caller
            // owns and disposes the returned pen.
            p = new Pen(c, pen.Width);
            if (pen.DashStyle != DashStyle.Solid)
                p.DashStyle = pen.DashStyle;

            return p;
        }

		internal static string BuildElementName(object o)
		{
            Pane pane;
            AxisY axisY;
            AxisX axisX;
            int seriesIndex;

            if (o is Pane)
            {
                pane = o as Pane;
                // Names include the chart's ClientID, for example pane 2 of chart "c1" becomes
                // "c1-Panel2".
                return String.Format("{1}-Panel{0}", pane.Index, (pane.Ambient as Chart).ClientID);
            }
            else if (o is AxisX)
            {
                axisX = o as AxisX;
                return String.Format("{0}-AxisX{1}", (axisX.Ambient as Chart).ClientID, axisX.Index);
            }
            else if (o is AxisY)
            {
                axisY = o as AxisY;
                // Y axes are named per pane, for example axis 1 in pane 0 becomes
                // "c1-Pane0-AxisY1".
                return String.Format("{1}-Pane{0}-AxisY{2}", axisY.Pane.Index, (axisY.Ambient as Chart).ClientID, axisY.Index);
            }
            else if (o is int)
            {
                seriesIndex = (int)o;
                // Series names carry no ClientID.
                return String.Format("Series{0}", seriesIndex);
            }
            return PaintMarkBase.DefaultText;
		}

        private void ApplyLayoutChanges()
        {
            ClearGraphics();
        }

        #region HitTest
        public IHitTestElement HitTest(int x, int y, out HitType hit)
        {
            Rectangle plotAreaBounds;
            bool inside;
            IHitTestElement hitTestElement;

            hit = HitType.Background;
            // If the status-text check fails, the method returns before any hit-test graphics are
            // created, with hit left as Background.
            if (!CheckStatusText())
                return null;

		    plotAreaBounds = m_scaleInfo.m_plotAreaBounds;
		    // Grows the area right and up by the 3D projection waste while keeping the bottom
		    // edge, for example (10,20,100,80) with waste 5 becomes (10,15,105,85).
		    plotAreaBounds.Width += m_scaleInfo.m_3DProyectionWaste;
		    plotAreaBounds.Height += m_scaleInfo.m_3DProyectionWaste;
		    plotAreaBounds.Y -= m_scaleInfo.m_3DProyectionWaste;
		    inside = plotAreaBounds.Contains(x, y);
		    CreateHitTestGraphics( x, y );

            // InsideArea is reported only for galleries with axes; other points stay Background.
            if (inside && (m_scaleInfo.m_dwTypeProp & GalleryProp.Axis) != 0)
                hit = HitType.InsideArea;

            if (!PrepareDataRange(true))
                hitTestElement = null;
            else if( ( m_attributesGlobal.typeProp&GalleryProp.Axis)!=0  )
                hitTestElement = HitTestSeries( inside, x ,y );
            else
                hitTestElement = FindHitElement( inside, x, y );

            // Finishing and releasing run on every path once the hit-test graphics exist,
            // including when data-range preparation fails.
            FinishPaint();
            ReleaseResources();
            return hitTestElement;
        }
        #endregion
    }
}
