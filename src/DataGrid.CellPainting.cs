/*
 * Paints a grid's header row, its data cells, the 8-pixel scroll strips along its edges and
 * per-cell backgrounds and borders. PaintLegendItems and PaintCells split the visible area into
 * column and row slots from the scroll positions and visible counts, and map each slot to a
 * logical index through ComputeCellOffset, which steps over hidden series. When isHighlighted is
 * set, series run along columns; otherwise they run along rows. TryPaintCell and
 * PaintHighlightedCell change the caller's font and color by ref and draw backgrounds through
 * PaintCellBorder.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public sealed partial class DataGrid: DravoTec.WinForms.DockableBar, SysaVo.WinForms.Internal.IPropertyManagerContainer, DravoTec.WinForms.Internal.IRequiresAmbient, DravoTec.WinForms.Internal.IHitTestElement, SysaVo.WinForms.Internal.IHotSpot, DravoTec.WinForms.Internal.IScrollBarContainer, DataGrid.ICommandProvider, SysaVo.WinForms.Internal.ICommandContext, DravoTec.WinForms.Internal.Highlight.IHighlightSource, DataGrid.IDataBinder, DravoTec.WinForms.Internal.IHitTest, DravoTec.WinForms.Internal.IDockableBarMouse
	{
		#region DataGrid Class

        /// <summary>
        /// Paints one header cell per legend item, starting at the first visible column. Items
        /// whose Index lies below the computed offset are skipped. The loop ends when the visible
        /// columns run out or an item has no attributes.
        /// </summary>
        void PaintLegendItems(ChartPainter v, ref GridPaintState ar)
        {
            // With both flags set, each legend item takes two column slots, so column positions
            // are converted to item positions by halving.
            bool doubleColumns = this.hasLegend && this.isHighlighted;
            // Exclusive end of the visible columns, clamped so it never passes ItemCount.
            int num2 = Math.Min(this.horizontalScroll.ScrollPosition + this.horizontalScroll.VisibleCount, this.horizontalScroll.ItemCount);
            int num3 = this.ComputeCellOffset(this.horizontalScroll.ScrollPosition, false);
            if (doubleColumns)
            {
                // Rounds up. A column offset of 4 gives item 2, and an offset of 5 gives item 3.
                num3 = (num3 + 1) / 2;
            }
            int lastCategory = this.horizontalScroll.ScrollPosition;
            ar.SetTextStyle(this.isHighlighted ? DravoTec.WinForms.Internal.Highlight.HighlightType.Series : DravoTec.WinForms.Internal.Highlight.HighlightType.Point, this.TextColorHeader, Color.Empty, StringAlignment.Center);
            // The header sits at outerBounds.Y with height rowHeight. Its width is recomputed for
            // each item.
            Rectangle r = new Rectangle(this.bounds.X, this.outerBounds.Y, this.columnWidth, this.rowHeight);
            foreach (DravoTec.WinForms.Internal.ILegendItem item in this.horizontalScroll.LegendItemSequence)
            {
                if (lastCategory >= num2)
                {
                    break;
                }
                if (item.Index < num3)
                {
                    continue;
                }
                // Each right edge is bounds.X + MulDiv(k + 1, Width, VisibleCount), measured from
                // the start rather than by adding a fixed width, so the last visible column ends
                // where the strip was divided to end.
                r.Width = ((this.bounds.X + ColorMath.MulDiv((lastCategory - this.horizontalScroll.ScrollPosition) + 1, this.bounds.Width, this.horizontalScroll.VisibleCount)) - r.X);
                AttributesBase attributes = item.GetAttributes(v);
                if (attributes == null)
                {
                    break;
                }
                string keyText;
                // KeyText is used only when showLegend is set and isHighlighted is not. Every
                // other case uses LegendText.
                if (this.showLegend && !this.isHighlighted)
                {
                    keyText = item.KeyText;
                }
                else
                {
                    keyText = item.LegendText;
                }
                v.m_gx.ReleaseObject();
                ar.PaintCell(true, item.Index, item.Index, -1, lastCategory, ref r, keyText, ref this.horizontalScroll, false, item.ShouldDrawLine(attributes), attributes);
                v.m_gx.ReleaseObject();
                // In two-column mode the rectangle is moved across a second slot before the normal
                // advance below, so each item is painted in one slot and the next slot is stepped
                // over.
                if (doubleColumns)
                {
                    lastCategory++;
                    r.X = r.Right;
                    r.Width = ((this.bounds.X + ColorMath.MulDiv((lastCategory - this.horizontalScroll.ScrollPosition) + 1, this.bounds.Width, this.horizontalScroll.VisibleCount)) - r.X);
                }
                lastCategory++;
                r.X = r.Right;
            }
        }

        /// <summary>
        /// Walks the visible rows (i) and, inside each, the visible columns (lastCategory).
        /// rowIndex and columnIndex are logical indices that start at ComputeCellOffset and jump
        /// past hidden series. They feed ResolveSeriesAxis, whose value is formatted by the
        /// returned axis.
        /// </summary>
        private void PaintCells(ChartPainter v, ref GridPaintState ar)
        {
            int num = this.bounds.Width;
            int num2 = this.bounds.Height;
            int num3 = Math.Min(this.horizontalScroll.ScrollPosition + this.horizontalScroll.VisibleCount, this.horizontalScroll.ItemCount);
            int num4 = this.ComputeCellOffset(this.horizontalScroll.ScrollPosition, false);
            int num5 = Math.Min(this.verticalScroll.ScrollPosition + this.verticalScroll.VisibleCount, this.verticalScroll.ItemCount);
            int num6 = this.ComputeCellOffset(this.verticalScroll.ScrollPosition, true);
            // The alternate text color is set only when interlacing is on; otherwise it stays
            // empty.
            Color textColor = (this.interlaced != Interlaced.None) ? this.TextColorDataAlternate : Color.Empty;
            ar.SetTextStyle(DravoTec.WinForms.Internal.Highlight.HighlightType.SeriesPoint, this.TextColorData, textColor, StringAlignment.Far);
            int rowIndex = num6;
            Rectangle arr = this.bounds;
            for (int i = this.verticalScroll.ScrollPosition; i < num5; i++)
            {
                arr.Height = ((this.bounds.Y + ColorMath.MulDiv((i - this.verticalScroll.ScrollPosition) + 1, num2, this.verticalScroll.VisibleCount)) - arr.Y);
                // Rows lying wholly above outerBounds are not painted, but rowIndex and arr.Y
                // still advance. The first row that starts below outerBounds ends the whole paint.
                if (arr.Bottom >= this.outerBounds.Y)
                {
                    if (arr.Y > this.outerBounds.Bottom)
                    {
                        return;
                    }
                    // Series lie along rows here. With a legend each series uses two indices, so
                    // rowIndex / step is the series number. For example, rowIndex 4 is series 2,
                    // and if that series is hidden the index jumps to 6, which is series 3.
                    if (!this.isHighlighted && this.HasHiddenSeries)
                    {
                        int step = this.hasLegend ? 2 : 1;
                        while (!this.IsSeriesShown(rowIndex / step))
                        {
                            rowIndex += step;
                        }
                    }
                    int columnIndex = num4;
                    arr.X = this.bounds.X;
                    for (int lastCategory = this.horizontalScroll.ScrollPosition; lastCategory < num3; lastCategory++)
                    {
                        arr.Width = ((this.bounds.X + ColorMath.MulDiv((lastCategory - this.horizontalScroll.ScrollPosition) + 1, num, this.horizontalScroll.VisibleCount)) - arr.X);
                        // Columns left of outerBounds are skipped, and the first column past its
                        // right edge ends the row.
                        if (arr.Right >= this.outerBounds.X)
                        {
                            if (arr.X > this.outerBounds.Right)
                            {
                                break;
                            }
                            // Same skipping as for rows, applied to columns when series lie along
                            // columns.
                            if (this.isHighlighted && this.HasHiddenSeries)
                            {
                                int step = this.hasLegend ? 2 : 1;
                                while (!this.IsSeriesShown(columnIndex / step))
                                {
                                    columnIndex += step;
                                }
                            }
                            Axis axis;
                            int index;
                            int seriesIndex;
                            double dataValue = this.ResolveSeriesAxis(rowIndex, columnIndex, out axis, out index, out seriesIndex, false);
                            string value;
                            // Hidden values get null text. Other values are divided by the
                            // ScaleUnit of the scale that contains them before formatting.
                            if (!DataUnit.IsValueHidden(dataValue))
                            {
                                value = axis.GetValueFormat().FormatNumber(dataValue / axis.FindScaleByValue(dataValue).ScaleUnit);
                            }
                            else
                            {
                                value = null;
                            }
                            bool isMarker;
                            // Odd absolute row or column positions are flagged, depending on the
                            // interlace direction, and passed to PaintCell as isMarker.
                            if (this.interlaced == Interlaced.Horizontal)
                            {
                                isMarker = (i % 2) != 0;
                            }
                            else if (this.interlaced == Interlaced.Vertical)
                            {
                                isMarker = (lastCategory % 2) != 0;
                            }
                            else
                            {
                                isMarker = false;
                            }
                            ar.PaintCell(false, index, seriesIndex, i, lastCategory, ref arr, value, ref this.horizontalScroll, isMarker, false, null);
                            v.m_gx.ReleaseObject();
                        }
                        // The index and X advance even for skipped columns, so later columns keep
                        // their logical positions.
                        columnIndex++;
                        arr.X = arr.Right;
                    }
                }
                rowIndex++;
                arr.Y = arr.Bottom;
            }
        }

        /// <summary>
        /// Always false when showHiddenSeries is set. Otherwise true when the scale's series count
        /// differs from its visible series count.
        /// </summary>
        private bool HasHiddenSeries
        {
            get
            {
                if (this.showHiddenSeries)
                {
                    return false;
                }
                return (this.ambient.ScaleInfo.m_seriesCount != this.ambient.ScaleInfo.m_visibleSeriesCount);
            }
        }

        /// <summary>
        /// Turns a scroll position into a logical index that counts hidden series. The position is
        /// returned unchanged on the non-series axis or when nothing is hidden. Otherwise the code
        /// walks the series, adding step slots for each shown one until the total passes index,
        /// then returns series * step + index % step. For example, with a legend (step 2), series 1
        /// hidden and index 3, the loop stops at series 2 and the result is 2*2 + 1 = 5.
        /// </summary>
        private int ComputeCellOffset(int index, bool vertical)
        {
            if (vertical == this.isHighlighted || !this.HasHiddenSeries)
            {
                return index;
            }
            int num = 0;
            int num2 = -1;
            int num3 = this.hasLegend ? 2 : 1;
            while (num <= index)
            {
                num2++;
                if (this.IsSeriesShown(num2))
                {
                    num += num3;
                }
            }
            return ((num2 * num3) + (index % num3));
        }

        /// <summary>
        /// Paints a scroll strip for each direction that needs one. When a direction needs none,
        /// its ScrollBar reference is set to null.
        /// </summary>
        private void PaintGridLines(SysaVo.WinForms.Internal.IGraphicsEx gx)
        {
            if (this.HasHorizontalScroll())
            {
                this.PaintHorizontalGrid(gx);
            }
            else
            {
                this.horizontalScroll.ScrollBar = null;
            }
            if (this.HasVerticalScroll())
            {
                this.PaintVerticalGrid(gx);
            }
            else
            {
                this.verticalScroll.ScrollBar = null;
            }
        }

        /// <summary>
        /// A horizontal strip needs more items than fit. Beyond that it is always shown when
        /// isHighlighted is set, and otherwise only when not clipped. HasVerticalScroll mirrors
        /// this with the isHighlighted test reversed.
        /// </summary>
        private bool HasHorizontalScroll()
        {
            if (this.horizontalScroll.VisibleCount >= this.horizontalScroll.ItemCount)
            {
                return false;
            }
            if (this.isHighlighted)
            {
                return true;
            }
            return !this.isClipped;
        }

        private bool HasVerticalScroll()
        {
            if (this.verticalScroll.VisibleCount >= this.verticalScroll.ItemCount)
            {
                return false;
            }
            if (!this.isHighlighted)
            {
                return true;
            }
            return !this.isClipped;
        }

        private void PaintHorizontalGrid(SysaVo.WinForms.Internal.IGraphicsEx gx)
        {
            // An 8-pixel-high strip directly under the data bounds.
            Rectangle r = new Rectangle(this.bounds.X, this.bounds.Bottom, this.bounds.Width, 8);
            this.horizontalScroll.ScrollBar.Paint(gx, this.BackColorData, this.HorizontalGridColor, ref r);
        }
        private void PaintVerticalGrid(SysaVo.WinForms.Internal.IGraphicsEx gx)
        {
            // An 8-pixel-wide strip directly right of the data bounds.
            Rectangle r = new Rectangle(this.bounds.Right, this.bounds.Y, 8, this.bounds.Height);
            this.verticalScroll.ScrollBar.Paint(gx, this.BackColorData, this.VerticalGridColor, ref r);
        }

        /// <summary>
        /// Returns false when there is no cellAttributes provider or it supplies nothing for this
        /// cell. Otherwise paints the cell's background and border and returns true with color and
        /// font possibly replaced. Defaults handed to the provider are a 1-pixel border in
        /// HorizontalGridColor.
        /// </summary>
        private bool TryPaintCell(SysaVo.WinForms.Internal.IGraphicsEx gx, int row, int column, System.Drawing.Rectangle r, ref System.Drawing.Font font, ref System.Drawing.Color color)
        {
            Pen pen = null;
            Brush brush = null;
            Color borderColor = Color.Empty;
            Color backColor = Color.Empty;
            Color textColor = Color.Empty;
            CellAttributes attributes = new CellAttributes();
            attributes.BorderWidth = 1;
            attributes.BorderColor = this.HorizontalGridColor;
            if (this.cellAttributes != null)
            {
                if (this.cellAttributes.GetAttributes(attributes, row, column))
                {
                    borderColor = attributes.BorderColor;
                    // A pen is built only when a border color is set or the width differs from the
                    // default of 1, so untouched cells get no extra border.
                    if (!borderColor.IsEmpty || attributes.BorderWidth != 1)
                    {
                        pen = new Pen(attributes.BorderColor, (float)attributes.BorderWidth);
                    }
                    backColor = attributes.BackColor;
                    if (!backColor.IsEmpty)
                    {
                        brush = new SolidBrush(attributes.BackColor);
                    }
                    // The brush and pen are disposed right after this call, so PaintCellBorder
                    // must finish with them before it returns.
                    PaintCellBorder(gx, r, brush, pen);
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                    textColor = attributes.TextColor;
                    if (!textColor.IsEmpty)
                    {
                        color = attributes.TextColor;
                    }
                    // A non-regular style builds a new Font from the current one. The caller then
                    // gets that instance through the ref parameter.
                    if (attributes.FontStyle != FontStyle.Regular)
                    {
                        font = new System.Drawing.Font(font, attributes.FontStyle);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Takes the font and text color from the highlight adapter. It appends a marker class to
        /// gx.ExtraClass only while the background is painted, then strips it out again.
        /// </summary>
        private static void PaintHighlightedCell(SysaVo.WinForms.Internal.IGraphicsEx gx, System.Drawing.Rectangle r, ref System.Drawing.Font font, ref System.Drawing.Color color, HighlightManagerAdapter highlight)
        {
            font = highlight.Font;
            color = highlight.TextColor;
            string str = " DataGrid_BackHighlighted";
            gx.ExtraClass = gx.ExtraClass + str;
            PaintCellBorder(gx, r, highlight.BackBrush, highlight.BorderPen);
            // Replace removes every copy of the marker, including any that ExtraClass held before
            // this call.
            gx.ExtraClass = gx.ExtraClass.Replace(str, string.Empty);
        }

        /// <summary>
        /// The fill is shifted one pixel right and down and shrunk by one pixel, while the border
        /// uses the original rectangle. For example, (10,10,20,20) is filled as (11,11,19,19).
        /// </summary>
        private static void PaintCellBorder(SysaVo.WinForms.Internal.IGraphicsEx gx, System.Drawing.Rectangle r, System.Drawing.Brush brush, System.Drawing.Pen pen)
        {
            Rectangle rect = r;
            r.X++;
            r.Y++;
            r.Height--;
            r.Width--;
            if (brush != null)
            {
                gx.PaintRectangle(brush, null, r);
            }
            if (pen != null)
            {
                gx.PaintRectangle(null, pen, rect);
            }
        }

        #endregion
    }
}
