/*
 * Paints the data grid that goes with the chart: the background, grid lines, interlaced stripes,
 * the legend column at the left, and then the header and cells. It also forwards context commands
 * to the remembered series point. PaintGrid fixes the order of the steps and shares one
 * GridPaintState among them. Rows and columns in every step come from the same proportional split
 * of bounds by the scroll bars' visible counts, so lines, stripes and cells line up. Stripe parity
 * uses absolute row or column numbers, so stripes stay with their data while scrolling.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
    sealed public partial class DataGrid : DockableBar, IPropertyManagerContainer, DravoTec.WinForms.Internal.IRequiresAmbient, DravoTec.WinForms.Internal.IHitTestElement, SysaVo.WinForms.Internal.IHotSpot, DravoTec.WinForms.Internal.IScrollBarContainer, DataGrid.ICommandProvider, SysaVo.WinForms.Internal.ICommandContext, DravoTec.WinForms.Internal.Highlight.IHighlightSource, DataGrid.IDataBinder, DravoTec.WinForms.Internal.IHitTest, DravoTec.WinForms.Internal.IDockableBarMouse
    {
        #region ICommandContext Members

        /// <summary>
        /// Only ToolLeft is handled here, docking the grid to the area carried in nID2. Any other
        /// command goes to a point-attributes object built for the remembered series and point.
        /// Without one, the command is passed on with bContinue.
        /// </summary>
        void SysaVo.WinForms.Internal.ICommandContext.OnCommandEvent(object sender, CommandsEventArgs e, ref bool handled)
        {
            CommandId commandId = (CommandId) e.nID;

            switch (commandId)
            {
            case CommandId.ToolLeft:
                {
                    Dock = (DockArea) e.nID2;
                    break;
                }
            default:
                {
                    if (seriesPointIndex != null)
                    {
                        SeriesPointIndex lSeriesPointIndex = this.seriesPointIndex;
                        PointAttributesUIObject lPointAttributesUiObject
                            = new PointAttributesUIObject((Chart) Ambient, lSeriesPointIndex.series,
                                                          lSeriesPointIndex.point, false, false);

                        ((SysaVo.WinForms.Internal.ICommandContext) lPointAttributesUiObject).OnCommandEvent(sender,
                                                                                                                 e,
                                                                                                                 ref handled);
                    }
                    else
                        e.bContinue = true;
                    break;
                }
            }
        }
        #endregion

        #region IHotSpot Members

        /// <summary>
        /// The grid's hot spot has an id but no title and no link.
        /// </summary>
        string SysaVo.WinForms.Internal.IHotSpot.ID
        {
            get { return GetId(); }
        }

        string SysaVo.WinForms.Internal.IHotSpot.Title
        {
            get { return null; }
        }

        SysaVo.WinForms.Internal.ILink SysaVo.WinForms.Internal.IHotSpot.Link
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Order matters: the background comes first, then the grid lines, then the legend column,
        /// header and cells over them. Smoothing is off for all of it and is restored before the
        /// state is disposed. NoHighlightAttr stays set on the painter after this method returns.
        /// </summary>
        private void PaintGrid(ChartPainter painter, Rectangle rect, bool markChanged)
        {
            IGraphicsEx lIGraphicsEx;
            GridPaintState lPaintState;

            SetBounds(rect);
            lIGraphicsEx = painter.m_gx;
            painter.m_flags |= PaintMarkFlags.NoHighlightAttr;
            PaintBackground(painter);

            lPaintState = new GridPaintState(this, painter, lIGraphicsEx);

            SmoothFlags lPrevSmooth = lIGraphicsEx.Smooth;
            lIGraphicsEx.Smooth &= (~SmoothFlags.All);

            painter.m_gx.ExtraClass = "DataGrid_GridLine";
            PaintHorizontalGridLines(painter.m_gx, ref lPaintState);
            PaintVerticalGridLines(painter.m_gx, ref lPaintState);
            painter.m_gx.ExtraClass = string.Empty;
            PaintLegendItems2(painter, ref lPaintState);

            if (showHeader == true)
                PaintLegendItems(painter, ref lPaintState);

            PaintCells(painter, ref lPaintState);
            lIGraphicsEx.Smooth = lPrevSmooth;
            lPaintState.Dispose2();

            // markChanged records a data change instead of painting the final grid lines.
            if (markChanged)
                dataChanged = true;
            else
                PaintGridLines(lIGraphicsEx);
        }

        private void PaintBackground(ChartPainter painter)
        {
            // Monochrome output draws only a black line across the top of the header and no fills.
            bool lM = painter.IsStyle(ChartStyles.Monochrome);

            if (lM)
            {
                painter.m_gx.ExtraClass = "DataGrid_Back";
                painter.m_gx.DrawLine(Pens.Black, bounds.X, outerBounds.Y, bounds.Right, outerBounds.Y);
                painter.m_gx.ExtraClass = null;
                return;
            }

            if (showHeader == true)
            {
                SolidBrush lBrush = new SolidBrush(BackColorHeader);
                Rectangle lRectangle = new Rectangle(bounds.X, outerBounds.Y, bounds.Width, rowHeight);

                painter.m_gx.ExtraClass = "DataGrid_HeaderBack";
                painter.m_gx.PaintRectangle(lBrush, null, lRectangle);
                painter.m_gx.ExtraClass = String.Empty;
                lBrush.Dispose();
            }

            SolidBrush lSolidBrush = new SolidBrush(BackColorData);

            painter.m_gx.ExtraClass = "DataGrid_Back";
            // The data fill starts at outerBounds.X and widens by verticalScroll.ColumnIndex to
            // cover the legend column to the left of bounds.
            painter.m_gx.PaintRectangle(lSolidBrush, null, outerBounds.X, bounds.Y, (bounds.Width + verticalScroll.ColumnIndex), bounds.Height);
            painter.m_gx.ExtraClass = String.Empty;
            lSolidBrush.Dispose();
        }

        private void PaintHorizontalGridLines(IGraphicsEx gx, ref GridPaintState paintState)
        {
            SolidBrush lSB;
            SolidBrush lSB2 = null;
            Rectangle lR;
            Rectangle lR1;
            int lRow;
            bool lInterlaced;

            // Monochrome grids use black lines and light gray stripes instead of the configured
            // colors. The stripe brush exists only for horizontal interlacing.
            if (paintState.IsMonochrome == true)
                lSB = new SolidBrush(Color.Black);
            else
                lSB = new SolidBrush(HorizontalGridColor);

            if (interlaced == Interlaced.Horizontal)
            {
                if (paintState.IsMonochrome)
                {
                    lSB2 = new SolidBrush(Color.LightGray);
                }
                else
                {
                    lSB2 = new SolidBrush(BackColorDataAlternate);
                }
            }

            // lR is the one-pixel line that spans the legend column and the data; lR1 tracks the
            // current row.
            lR = new Rectangle(outerBounds.X, 0, ((bounds.Width + (bounds.X - outerBounds.X))), 1);
            lR1 = new Rectangle(outerBounds.X, bounds.Y, verticalScroll.ColumnIndex, rowHeight);

            if (showHeader)
            {
                gx.ExtraClass = "DataGrid_Back";
                gx.PaintRectangle(lSB, null, bounds.X, outerBounds.Y, bounds.Width, 1);
                gx.ExtraClass = null;
            }

            lRow = 0;

            // Each row's bottom is bounds.Y plus MulDiv(row + 1, height, visibleCount). Taking it
            // from the total keeps rounding from piling up: 100 pixels and 3 rows put the bottoms
            // near 33, 67 and 100.
            while (true)
            {
                if (lRow >= verticalScroll.VisibleCount)
                    break;

                lR1.Height = (((bounds.Y + AlphaColors.MulDiv((lRow + 1), bounds.Height, verticalScroll.VisibleCount)) - lR1.Y));
                lR.Y = lR1.Y;
                // Adding ScrollPosition makes the parity follow the absolute row, so absolute rows
                // 1, 3 and 5 are striped wherever the view is scrolled.
                lInterlaced = (interlaced == Interlaced.Horizontal) && (((lRow + verticalScroll.ScrollPosition) % 2) == 1);

                if (lInterlaced == true)
                {
                    gx.ExtraClass = "DataGrid_BackInterlaced";
                    // The stripe starts one pixel inside the row, so it does not cover the row's
                    // top line.
                    gx.PaintRectangle(lSB2, null, (lR.X + 1), (lR.Y + 1), (lR.Width -1), rowHeight);
                    gx.ExtraClass = null;
                }

                gx.ExtraClass = "DataGrid_GridLine";
                gx.PaintRectangle(lSB, null, lR);
                gx.ExtraClass = null;
                lR1.Y = lR1.Bottom;
                lRow++;
            }

            // A closing line is drawn at the bottom of the data area.
            lR.Y = bounds.Bottom;
            gx.ExtraClass = "DataGrid_GridLine";
            gx.PaintRectangle(lSB, null, lR);
            gx.ExtraClass = null;
            lSB.Dispose();

            if (lSB2 != null)
                lSB2.Dispose();
        }

        private void PaintVerticalGridLines(IGraphicsEx gx, ref GridPaintState paintState)
        {
            SolidBrush lSB;
            SolidBrush lSB3 = null;
            Rectangle lR;
            Rectangle lR1;
            int lColumn;

            if (paintState.IsMonochrome == true)
                lSB = new SolidBrush(Color.Black);
            else
                lSB = new SolidBrush(VerticalGridColor);

            if (interlaced == Interlaced.Vertical)
            {
                if (paintState.IsMonochrome == true)
                {
                    lSB3 = new SolidBrush(Color.LightGray);
                }
                else
                {
                    lSB3 = new SolidBrush(BackColorDataAlternate);
                }
            }

            // The left border covers only the data area. The column lines below also reach up
            // through the header.
            lR = new Rectangle(outerBounds.X, bounds.Y, 1, bounds.Height + 1);
            gx.ExtraClass = "DataGrid_GridLine";
            gx.PaintRectangle(lSB, null, lR);
            gx.ExtraClass = null;

            lR.Y = outerBounds.Y;
            lR.Height = bounds.Height + (bounds.Y - outerBounds.Y);
            lR1 = new Rectangle(bounds.X, outerBounds.Y, columnWidth, rowHeight);
            lColumn = 0;

            while (lColumn < horizontalScroll.VisibleCount)
            {
                // Columns split bounds.Width in the same proportional way as rows.
                lR1.Width = ((bounds.X + AlphaColors.MulDiv(lColumn + 1, bounds.Width, horizontalScroll.VisibleCount)) - lR1.X);
                lR.X = lR1.X;

                // Here even absolute columns are striped. Each stripe is columnWidth wide and
                // starts one pixel right of its line.
                if ((interlaced == Interlaced.Vertical) && ((lColumn + horizontalScroll.ScrollPosition) % 2 == 0))
                {
                    gx.ExtraClass = "DataGrid_BackInterlaced";
                    gx.PaintRectangle(lSB3, null, lR.X + 1, bounds.Y + 1, columnWidth, bounds.Height - 1);
                    gx.ExtraClass = null;
                }

                gx.ExtraClass = "DataGrid_GridLine";
                gx.PaintRectangle(lSB, null, lR);
                gx.ExtraClass = null;
                lR1.X = lR1.Right;
                lColumn++;
            }

            // When the visible window runs past the last item, another line is drawn at the end of
            // the painted columns.
            if (horizontalScroll.ScrollPosition + horizontalScroll.VisibleCount > horizontalScroll.ItemCount)
            {
                lR.X = lR1.X;
                gx.ExtraClass = "DataGrid_GridLine";
                gx.PaintRectangle(lSB, null, lR);
                gx.ExtraClass = null;
            }

            // The right border is one pixel taller than the column lines, so it reaches the row of
            // the bottom line.
            lR.X = bounds.Right;
            lR.Height += 1;
            gx.ExtraClass = "DataGrid_GridLine";
            gx.PaintRectangle(lSB, null, lR);
            gx.ExtraClass = null;
            lSB.Dispose();

            if (lSB3 != null)
                lSB3.Dispose();
        }

        private void PaintLegendItems2(ChartPainter painter, ref GridPaintState paintState)
        {
            bool lDouble;
            int lRowMax;
            int lFirst;
            IEnumerable<ILegendItem> lL;
            StringAlignment lSF;
            Color lC;
            int lRow;
            Rectangle lR;

            // With a legend and no highlight, each item takes two rows.
            if (hasLegend == true)
            {
                lDouble = !isHighlighted;
            }
            else
            {
                lDouble = false;
            }

            // lRowMax stops at the last visible row or the last item, whichever comes first. In
            // double mode the first index is halved and rounded up, so a cell offset of 5 starts
            // at item 3.
            lRowMax = Math.Min((verticalScroll.ScrollPosition + verticalScroll.VisibleCount), verticalScroll.ItemCount);
            lFirst = ComputeCellOffset(verticalScroll.ScrollPosition, true);

            if (lDouble == true)
                lFirst = (lFirst + 1) / 2;

            lL = verticalScroll.LegendItemSequence;

            // Right-to-left cultures align the legend text to the far side.
            lSF = (((IStringAmbient) ambient).Culture.TextInfo.IsRightToLeft ? StringAlignment.Far : StringAlignment.Near);

            if (interlaced == Interlaced.Horizontal)
            {
                lC = TextColorDataAlternate;
            }
            else
            {
                lC = Color.Empty;
            }

            paintState.SetTextStyle((isHighlighted ? HighlightType.Point : HighlightType.Series), TextColorData, lC, lSF);

            lRow = verticalScroll.ScrollPosition;

            lR = new Rectangle(outerBounds.X, bounds.Y, verticalScroll.ColumnIndex, rowHeight);

            // In double mode an odd scroll position starts partway through a pair, so painting
            // begins one row down.
            if (lDouble && (verticalScroll.ScrollPosition % 2 > 0))
            {
                lRow++;
                lR.Y = lR.Bottom;
            }

            foreach (ILegendItem lLegendItem in lL)
            {
                // Hidden series and items before lFirst are skipped without using a row. A null
                // attribute set ends the column.
                if (IsSeriesShown(lLegendItem.Index) == false)
                    continue;

                if (lRow >= lRowMax)
                    break;

                if (lLegendItem.Index < lFirst)
                    continue;

                // The row height comes from the same proportional split as the grid lines, using
                // the row's place within the visible window.
                lR.Height = (((bounds.Y + AlphaColors.MulDiv((lRow - verticalScroll.ScrollPosition + 1), bounds.Height, verticalScroll.VisibleCount)) - lR.Y));

                AttributesBase lA = lLegendItem.GetAttributes(painter);

                if (lA == null)
                    break;

                // Border style and width are cleared from the item's attributes before the cell is
                // painted.
                lA.ResetAttribute(AttributeCode.Border_Style);
                lA.ResetAttribute(AttributeCode.Border_Width);

                string s;

                // Key text is shown only when showLegend and isHighlighted are both set; otherwise
                // the legend text is used.
                if (showLegend && isHighlighted)
                {
                    s = lLegendItem.KeyText;
                }
                else
                {
                    s = lLegendItem.LegendText;
                }

                string lS = s;

                // lRow is already absolute, so this parity matches the horizontal stripes painted
                // earlier.
                bool lInterlaced = (interlaced == Interlaced.Horizontal) && ((lRow % 2) == 1);

                painter.m_gx.ReleaseObject();
                var lDraw = lLegendItem.ShouldDrawLine(lA);

                paintState.PaintCell(true, lLegendItem.Index, lLegendItem.Index, lRow, -1, ref lR, lS, ref verticalScroll, lInterlaced,
                      lDraw, lA);

                painter.m_gx.ReleaseObject();

                // In double mode the second row of the pair is stepped over and left unpainted
                // here.
                if (lDouble == true)
                {
                    lRow++;
                    lR.Y = lR.Bottom;
                    lR.Height = (((bounds.Y + AlphaColors.MulDiv((lRow - verticalScroll.ScrollPosition + 1), bounds.Height, verticalScroll.VisibleCount)) - lR.Y));
                }

                lRow++;
                lR.Y = lR.Bottom;
            }
        }
    }
}
