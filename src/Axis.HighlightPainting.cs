/*
 * Paints an axis's highlight label, axis line, title and sections, and lays out the strip of
 * margin the axis takes up. PaintAxis takes the chart scale's margin rectangles and builds an
 * AxisPaintState through BuildLayout. LayoutLabelBounds then cuts the axis strip out of one of
 * those rectangles and writes the smaller rectangle back into the shared array. Highlight-aware
 * painting asks ChartPainter's highlight manager for the axis state, and GetHighlightState dims
 * the colours it receives by reference. PaintTitle places the title with ComputeBounds and either
 * paints it or, while hit testing, fills its area and records a hit in the paint state's
 * parentSection.
 */
namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Adornments;
    using DravoTec.WinForms.Internal;
    using DravoTec.WinForms.Internal.Highlight;
    using SysaVo.WinForms;
    using SysaVo.WinForms.Data;
    using SysaVo.WinForms.Internal;
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public abstract partial class Axis
    {
        /// <summary>
        /// Draws a highlighted tick and a boxed value label only when the On mode bit is set, the
        /// axis state is Highlighted and AxisValue highlighting is not reported as No; if any of
        /// these fails, the method returns before drawing anything.
        /// </summary>
        private void PaintLabel(ChartPainter A_0, AxisPaintState A_1, DravoTec.WinForms.AxisPaintState A_2)
        {
            if ((A_0.m_modeHighlight & HighlightModes.On) == 0)
            {
                return;
            }

            IGraphicsEx gx = A_0.m_gx;
            DravoTec.WinForms.Internal.Highlight.AxisValue point = new DravoTec.WinForms.Internal.Highlight.AxisValue(this);
            bool flag = false;
            if (A_0.m_highlightManager.GetState(HighlightType.Axis, point) == HighlightState.Highlighted)
            {
                flag = A_0.m_highlightManager.CanHighlight(HighlightType.AxisValue, point) != Highlightable.No;
            }

            if (!flag)
            {
                return;
            }

            // The major grid line and tick mark are set on A_2 with HighlightState.Always before
            // the tick drawing below uses that state.
            A_2.SetGridLine(A_0, this.Grids.Major, this.Grids.Major.TickMark, true, HighlightState.Always);
            double tag = point.Value;
            // The screen coordinate along the axis is the highlighted value shifted by lowValue.
            int left = this.GetPixelPosition(A_0.m_scaleInfo, tag + A_1.lowValue);
            // Smoothing is saved so it can be switched off just for the tick drawing and then
            // restored before the label text is drawn.
            SmoothFlags smoothFlags = gx.Smooth;
            if (A_2.noSmoothing)
            {
                gx.Smooth = default(SmoothFlags);
            }

            if (A_1.isInside)
            {
                DrawAngledTickMarks(A_0, A_1, A_2, left, A_1.stepIndex);
            }
            else
            {
                DrawTickLine(A_0, A_1, A_2, left, A_1.stepIndex);
            }

            if (A_2.noSmoothing)
            {
                gx.Smooth = smoothFlags;
            }

            // A hovered state only adds these flags to parentSection and skips the label for this
            // call.
            if (A_1.isHovered)
            {
                A_1.parentSection |= AxisPartFlags.c | AxisPartFlags.SecondPass;
                return;
            }

            // The label shows the highlighted value plus offsetY and highValue, formatted with the
            // axis value format.
            double y = tag + A_1.offsetY + A_1.highValue;
            string str = this.gridLayout.FormatCustomValue(y, this.GetValueFormat());
            SizeF sizeF = A_1.graphics.MeasureString(str, this.Font, 0, false);
            Size size = sizeF.ToSize();
            Point item = Point.Empty;
            // For an isInside axis, the pixel position is X and keyIndex is Y, and the box sits 6
            // px from the tick. With isVisible it goes left and below, otherwise right and above;
            // for example left 100 and text width 40 give X = 100 - 46 = 54.
            if (A_1.isInside)
            {
                item.Y = A_1.keyIndex;
                item.X = left;
                if (A_1.isVisible)
                {
                    item.X -= size.Width + 6;
                    item.Y += 6;
                }
                else
                {
                    item.X += 6;
                    item.Y -= size.Height + 6;
                }
            }
            else
            {
                // Otherwise the pixel position is Y, shifted down 4 px, and keyIndex is X;
                // isVisible puts the box 6 px to the left of keyIndex, otherwise 6 px to the
                // right.
                item.X = A_1.keyIndex;
                item.Y = left;
                if (A_1.isVisible)
                {
                    item.X -= size.Width + 6;
                }
                else
                {
                    item.X += 6;
                }
                item.Y += 4;
            }

            Rectangle rectangle = new Rectangle(item, size);
            // The box is grown by 2 px and 1 px to pad the Info-coloured fill and black border,
            // then shrunk back so the text starts at the measured corner.
            rectangle.Inflate(2, 1);
            A_1.graphics.PaintRectangle(SystemBrushes.Info, Pens.Black, rectangle);
            rectangle.Inflate(-2, -1);
            A_1.graphics.DrawString(str, this.Font, Brushes.Black, rectangle.X, rectangle.Y, StringFormat.GenericDefault);
        }

        /// <summary>
        /// BuildLayout must run first because LayoutLabelBounds consumes its state and changes the
        /// margins array in place.
        /// </summary>
        internal void PaintAxis(ChartScale A_0, IGraphicsEx A_1, bool A_2)
        {
            Rectangle[] margins = A_0.GetMarginsArray();
            this.LayoutLabelBounds(margins, this.BuildLayout((DravoTec.WinForms.Internal.ScaleInfoBase)A_0, A_1, A_2, margins));
        }

        /// <summary>
        /// Splits the margin rectangle at index barGap into PaintBounds and a remainder. isSelected
        /// reserves an 8 px gap, and the axis thickness is rowIndex minus that gap, capped by the
        /// room available. Example: isInside, height 50, rowIndex 30, selected: thickness min(22,
        /// 50) = 22 and 50 - 30 = 20 px remain.
        /// </summary>
        private void LayoutLabelBounds(Rectangle[] A_0, AxisPaintState A_1)
        {
            Rectangle rectangle = A_0[A_1.barGap];
            int m_waste = A_1.isSelected ? 8 : 0;
            if (A_1.isInside)
            {
                int height = Math.Min(A_1.rowIndex - m_waste, rectangle.Height);
                if (A_1.isVisible)
                {
                    PaintBounds = new Rectangle(rectangle.Left, rectangle.Bottom - height - m_waste, rectangle.Width, height);
                }
                else
                {
                    PaintBounds = new Rectangle(rectangle.Left, rectangle.Top + m_waste, rectangle.Width, height);
                    rectangle.Y += height + m_waste;
                }
                rectangle.Height -= height + m_waste;
                // Horizontal bounds are inset by StartPadding on the left; vertical bounds are
                // inset by EndPadding at the top. Both paddings come off the length.
                PaintBounds.X += StartPadding;
                PaintBounds.Width -= StartPadding + EndPadding;
            }
            else
            {
                int width = Math.Min(A_1.rowIndex - m_waste, rectangle.Width);
                if (A_1.isVisible)
                {
                    PaintBounds = new Rectangle(rectangle.Left + m_waste, rectangle.Top, width, rectangle.Height);
                    rectangle.X += width + m_waste;
                }
                else
                {
                    PaintBounds = new Rectangle(rectangle.Right - width - m_waste, rectangle.Top, width, rectangle.Height);
                }
                rectangle.Width -= width + m_waste;
                PaintBounds.Y += EndPadding;
                PaintBounds.Height -= StartPadding + EndPadding;
            }
            // Writing the remainder back leaves later users of the same margin only the space this
            // axis did not take.
            A_0[A_1.barGap] = rectangle;
        }

        /// <summary>
        /// Returns Never when no highlight mode is set. It returns Normal when the axis cannot be
        /// highlighted, and otherwise the manager's axis state. flag and flag1 are always set
        /// together, so a Dimmed state gives both colours the default alpha.
        /// </summary>
        private HighlightState GetHighlightState(ChartPainter A_0, ref Color A_1, ref Color A_2)
        {
            HighlightState normal = HighlightState.Never;
            if (A_0.m_modeHighlight == 0)
            {
                return normal;
            }

            bool flag = false;
            bool flag1 = false;
            DravoTec.WinForms.Internal.Highlight.AxisValue point = new DravoTec.WinForms.Internal.Highlight.AxisValue(this);
            if (A_0.m_highlightManager.CanHighlight(HighlightType.Axis, point) == Highlightable.No)
            {
                normal = HighlightState.Normal;
            }
            else
            {
                point.Axis = this;
                normal = A_0.m_highlightManager.GetState(HighlightType.Axis, point);
                if (normal == HighlightState.Dimmed)
                {
                    flag1 = flag = true;
                }
            }

            if (flag1)
            {
                A_2 = DimColorEffect.ApplyDefaultAlpha(A_2);
            }
            if (flag)
            {
                A_1 = DimColorEffect.ApplyDefaultAlpha(A_1);
            }
            return normal;
        }

        /// <summary>
        /// Draws the axis line through the 3D engine at depth labelIndex, tagging the drawing as
        /// AxisLine while it runs. A horizontal line lies at keyIndex - fontSize between the
        /// paddings; a vertical one lies at keyIndex + fontSize. The pen is disposed in the finally
        /// block.
        /// </summary>
        private void PaintLine(ChartPainter A_0, Rectangle[] A_1, AxisPaintState A_2)
        {
            A_2.graphics.ExtraClass = "AxisLine";
            Pen pen = this.axisLine.CreatePen(Color.Empty);
            try
            {
                if (A_2.isInside)
                {
                    A_0.m_engine3D.DrawLine(A_0.m_gx, pen, A_1[A_2.barGap].Left + this.StartPadding, A_2.keyIndex - A_2.fontSize, A_2.labelIndex, A_1[A_2.barGap].Right - this.EndPadding - 1, A_2.keyIndex - A_2.fontSize, A_2.labelIndex);
                }
                else
                {
                    A_0.m_engine3D.DrawLine(A_0.m_gx, pen, A_2.keyIndex + A_2.fontSize, A_1[A_2.barGap].Top + this.EndPadding + 1, A_2.labelIndex, A_2.keyIndex + A_2.fontSize, A_1[A_2.barGap].Bottom - this.StartPadding, A_2.labelIndex);
                }
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
            A_2.graphics.ExtraClass = string.Empty;
        }

        /// <summary>
        /// Custom grid lines are painted only outside hit testing and when that part is requested;
        /// the FirstPass bit decides which pass the grid lines paint.
        /// </summary>
        private void UpdateHitTest(ChartPainter A_0, AxisPartFlags A_1, AxisPaintState A_2)
        {
            if (!A_0.m_hitTesting && this.customGridLines != null && (A_1 & AxisPartFlags.CustomGridLines) != 0)
            {
                this.customGridLines.Paint(A_0, this, (A_1 & AxisPartFlags.FirstPass) != 0);
                A_2.parentSection |= AxisPartFlags.CustomGridLines | AxisPartFlags.SecondPass;
            }
        }

        /// <summary>
        /// In normal painting the title is drawn with the highlight state A_3. While hit testing,
        /// its rectangle is filled black so HitTestCheck can test it, and a hit sets TitleHit. With
        /// the DetectArea style, a hit also clears bit 0x2000 of parentSection.
        /// </summary>
        private void PaintTitle(ChartPainter A_0, Rectangle A_1, AxisPaintState A_2, HighlightState A_3)
        {
            if (this.title == null)
            {
                return;
            }

            Rectangle rectangle = ComputeBounds(A_0, A_1, A_2);
            if (!A_0.m_hitTesting)
            {
                this.title.Paint(A_0, null, ref rectangle, false, A_3);
                return;
            }

            A_0.m_gx.PaintRectangle(Brushes.Black, null, rectangle);
            if (!A_0.HitTestCheck())
            {
                return;
            }

            A_2.parentSection |= AxisPartFlags.TitleHit;
            if ((this.styles & AxisStyles.DetectArea) != 0)
            {
                A_2.parentSection &= ~(AxisPartFlags)0x2000;
            }
        }

        /// <summary>
        /// Computes a title rectangle tickCount thick, placed tickStart from one edge of A_1. For
        /// isVisible it is first shifted right and up by the 3D projection waste. Example for
        /// isInside and not visible: bottom 200, tickCount 20, tickStart 5 give Y = 176 and height
        /// 20.
        /// </summary>
        private static Rectangle ComputeBounds(ChartPainter A_0, Rectangle A_1, AxisPaintState A_2)
        {
            int num = 0;
            DravoTec.WinForms.Internal.ScaleInfoBase m_scaleInfo = A_0.m_scaleInfo;
            if (A_2.isVisible)
            {
                A_1.Offset(m_scaleInfo.m_3DProyectionWaste, -m_scaleInfo.m_3DProyectionWaste);
            }

            if (A_2.isInside)
            {
                if (A_2.isVisible)
                {
                    A_1.Y += A_2.tickStart;
                }
                else
                {
                    A_1.Y = A_1.Bottom - A_2.tickCount - A_2.tickStart + 1;
                }
                A_1.Height = A_2.tickCount;
                return A_1;
            }

            // In 3D, the top and bottom of the column at depth labelIndex are projected to get the
            // screen Y and height. The horizontal placement after this block is then applied to
            // the projected rectangle as well.
            if (A_0.IsFlag(AttributesFlags.Show3D))
            {
                num = A_1.Width;
                A_1.Width = A_2.tickCount;
                if (A_2.isVisible)
                {
                    A_1.X = A_2.keyIndex;
                    DravoTec.WinForms.Internal.Point3D point3D = new DravoTec.WinForms.Internal.Point3D(A_1.X, A_1.Y, A_2.labelIndex);
                    DravoTec.WinForms.Internal.Point3D point3D1 = new DravoTec.WinForms.Internal.Point3D(A_1.X, A_1.Bottom, A_2.labelIndex);
                    Point point = A_0.m_engine3D.Project(ref point3D);
                    Point point1 = A_0.m_engine3D.Project(ref point3D1);
                    A_1.X = point.X + num - A_1.Width;
                    A_1.Y = point.Y;
                    A_1.Height = point1.Y - point.Y;
                }
                else
                {
                    A_1.X = A_2.keyIndex - num;
                    DravoTec.WinForms.Internal.Point3D point3D2 = new DravoTec.WinForms.Internal.Point3D(A_1.X + num, A_1.Y, A_2.labelIndex);
                    DravoTec.WinForms.Internal.Point3D point3D3 = new DravoTec.WinForms.Internal.Point3D(A_1.X + num, A_1.Bottom, A_2.labelIndex);
                    Point point2 = A_0.m_engine3D.Project(ref point3D2);
                    Point point3 = A_0.m_engine3D.Project(ref point3D3);
                    A_1.X = point2.X - num;
                    A_1.Y = point2.Y;
                    A_1.Height = point3.Y - point2.Y;
                }
            }

            if (A_2.isVisible)
            {
                A_1.X = A_1.Right - A_2.tickCount - A_2.tickStart + 1;
            }
            else
            {
                A_1.X += A_2.tickStart;
            }
            A_1.Width = A_2.tickCount;
            return A_1;
        }

        /// <summary>
        /// Clears title flag 8 and picks one of four DockArea values from whether the axis is
        /// far-side aligned and scrollable; it then sets flag d.
        /// </summary>
        private void LayoutTitle(DravoTec.WinForms.Internal.ScaleInfoBase A_0)
        {
            if (this.title == null)
            {
                return;
            }

            this.title.Flags &= ~(TitleOptions)8;
            if (this.IsFarSideAligned(A_0))
            {
                this.title.Dock = this.IsScrollableFor(A_0) ? (DockArea)1 : (DockArea)2;
            }
            else
            {
                this.title.Dock = this.IsScrollableFor(A_0) ? (DockArea)3 : (DockArea)0;
            }
            this.title.Flags |= TitleOptions.d;
        }

        /// <summary>
        /// Nothing is painted while only measuring. Each section paints its highlight with the
        /// first state returned by GetHighlightStates.
        /// </summary>
        internal void PaintSections(ChartPainter A_0)
        {
            if (this.sections == null || A_0.m_measureOnly)
            {
                return;
            }

            foreach (AxisSection current in (Collection<AxisSection>)this.sections)
            {
                HighlightState pRgb;
                HighlightState normal;
                current.GetHighlightStates(A_0, out pRgb, out normal);
                current.PaintHighlight(A_0, this, pRgb);
            }
        }
    }
}
