/*
 * Maps between on-screen grid cells and chart series and point indices so that highlighting works
 * in both directions. For cursor hover, HitTestCell turns a position into a row and column,
 * ComputeVisibleRange turns those into a series and point, and IsHighlight wraps them in a
 * resolver. For an external highlight, Highlight takes the resolver's series and point through
 * MapToSeries and scrolls by ComputeCellOffset until that cell is visible. All of these share the
 * scroll positions and the showHeader, hasLegend and isHighlighted flags, so the cell layout
 * assumed here must match GetCellBounds.
 */
using System.Windows.Forms;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using Axis=DravoTec.WinForms.Axis;
using DravoTec.WinForms.Internal.Highlight;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DravoTec.WinForms 
{
	/*/////////////////////////////////////////////
	/// ///////////////////////////////////////////
	/// DataGrid class
	//////////////////////////////////////////////*/
	/// <summary>
	/// DataGrid.
	/// </summary>
	public sealed partial class DataGrid
    {
        bool DravoTec.WinForms.Internal.Highlight.IHighlightSource.IsHighlight(Chart c, Point cursorLocation, HighlightEventArgs e)
        {
            // While scrollBar is non-null, the grid reports no highlight at all.
            if (scrollBar != null)
            {
                return false;
            }
            int nRow, nColumn;
            if (!this.HitTestCell(cursorLocation, out nRow, out nColumn))
            {
                return false;
            }
            int nHighlightSeries, nHighlightPoint;
            this.ComputeVisibleRange(nRow, nColumn, out nHighlightSeries, out nHighlightPoint);
            // Only when both indices resolve is the data-cell style consulted, so header cells
            // skip it and go straight to building a resolver.
            if ((nHighlightSeries != -1) && (nHighlightPoint != -1))
            {
                if ((e.Mode & HighlightModes.Immediate) != 0)
                {
                    return false;
                }
                DataGridHighlightStyle highlightStyle = highlightAttributes.DataCells;
                switch (highlightStyle)
                {
                    case DataGridHighlightStyle.None:
                        return false;

                    // Auto keeps the single point only for chart types with the OneSeries
                    // property; otherwise the whole series is highlighted.
                    case DataGridHighlightStyle.Auto:
                        if ((ambient.ScaleInfo.m_dwTypeProp & GalleryProp.OneSeries) == 0)
                        {
                            nHighlightPoint = -1;
                        }
                        break;

                    case DataGridHighlightStyle.Series:
                        nHighlightPoint = -1;
                        break;
                }
            }
            if (highlightAttributes.Immediate)
            {
                e.Mode |= HighlightModes.Immediate;
            }
            GalleryProp chartType;
            if (nHighlightSeries >= 0)
            {
                chartType = c.Series[nHighlightSeries].TypeProp;
            }
            else
            {
                chartType = ambient.GlobalAttributes.typeProp;
            }
            // For connected chart types the resolver is created with its within-point flag set.
            bool bWithinPoint = (chartType & GalleryProp.Connected) != 0;
            e.Resolver = new SeriesPointResolver(c, nHighlightSeries, nHighlightPoint, null, false, bWithinPoint);
            return true;
        }

		void IDataBinder.Highlight(object target, HighlightEventArgs e)
		{
			HighlightModes mode = e.Mode;
			if ((mode & HighlightModes.GlobalChange) != 0)
			{
				((HighlightLegendAttributes)this.highlightAttributes).SetHighlightMode(mode);
				return;
			}
			// The manager's current resolver is used normally; during a transition the event's own
			// resolver takes its place.
			IHighlightResolver resolver = highlightAttributes.HighlightManager.Resolver;
			if ((e.Mode & HighlightModes.Transition) != 0)
			{
				resolver = e.Resolver;
			}
			SeriesPointInfo info = new SeriesPointInfo();
			info.Series = -1; info.Point = -1; info.ForcePoint = true;
			// The probe starts at -1/-1 with ForcePoint set, and info is read after the calls, so
			// its Series and Point are whatever the resolver left there.
			Highlightable highlightable = resolver.CanHighlight(HighlightType.SeriesPoint, info);
			bool anyway;
			if (highlightable != Highlightable.No)
			{
				anyway = (highlightable & Highlightable.Unknown) == 0;
			}
			else
			{
				// When the combined query answers No, a Series or Point answer that lacks the
				// Unknown flag still allows scrolling.
				anyway = (resolver.CanHighlight(HighlightType.Series, info) & Highlightable.Unknown) == 0;
				if ((resolver.CanHighlight(HighlightType.Point, info) & Highlightable.Unknown) == 0)
				{
					anyway = true;
				}
			}
			if (anyway)
			{
				int nHighlightAxis;
				int nHighlightPoint;
				MapToSeries(info.Series, info.Point, out nHighlightAxis, out nHighlightPoint);
				if ((info.Series != -1) || (info.Point != -1))
				{
					int nTargetPoint = 0;
					// The column is the point index plus one, so zero means the point is -1 and no
					// horizontal scroll is needed.
					if (nHighlightPoint != 0)
					{
						nTargetPoint = ComputeCellOffset(horizontalScroll.ScrollPosition, horizontalScroll.VisibleCount, horizontalScroll.ItemCount, nHighlightPoint);
					}
					int nTargetSeries = 0;
					// Row zero is the header row when showHeader is set, so it never needs
					// vertical scrolling.
					if ((nHighlightAxis != 0) || !showHeader)
					{
						nTargetSeries = ComputeCellOffset(verticalScroll.ScrollPosition, verticalScroll.VisibleCount, verticalScroll.ItemCount, nHighlightAxis);
					}
					// Both bars are updated only when a scroll is actually needed; every path ends
					// with a repaint.
					if ((nTargetPoint != 0) || (nTargetSeries != 0))
					{
						this.horizontalScroll.ScrollPosition += nTargetPoint;
						this.horizontalScroll.UpdateScrollBarPosition();
						this.verticalScroll.ScrollPosition += nTargetSeries;
						this.verticalScroll.UpdateScrollBarPosition();
						this.RequestRepaint();
						return;
					}
				}
			}
			this.RequestRepaint();
		}

		/// <summary>
		/// Returns the scroll delta that brings nIndex into the window starting at nPosition,
		/// centring it and clamping to 0..nCount. For example, position 10, visible 5, count 30 and
		/// index 20 gives 20-15 = 5, plus 2 = 7, so the new window 17..22 holds 20 near its middle.
		/// </summary>
		private static int ComputeCellOffset(int nPosition, int nVisible, int nCount, int nIndex)
		{
			int nEnd = nPosition + nVisible;
			// With nPosition above zero, an index equal to nPosition counts as out of view.
			if (((nIndex > nPosition) || (nPosition <= 0)) && (nIndex <= nEnd))
			{
				return 0;
			}
			int nOffset;
			if (nIndex <= nPosition)
			{
				nOffset = nIndex - nPosition - 1;
			}
			else
			{
				nOffset = nIndex - nEnd;
			}
			if (nIndex <= nEnd)
			{
				nOffset -= nVisible / 2;
				if (nOffset + nPosition < 0)
				{
					nOffset = -nPosition;
				}
			}
			else
			{
				nOffset += nVisible / 2;
				if (nOffset + nPosition + nVisible > nCount)
				{
					nOffset = nCount - nPosition - nVisible;
				}
			}
			return nOffset;
		}

		private Rectangle GetCellBounds(int nPoint, int nSeries)
		{
			// Series 0 is the row-header column of width ColumnIndex-1. Other columns shift by the
			// horizontal scroll, and the +1/-1 adjustments leave a one-pixel grid line.
			Rectangle rc = this.outerBounds;
			if (nSeries == 0)
			{
				rc.Width = verticalScroll.ColumnIndex - 1;
			}
			else
			{
				rc.X += verticalScroll.ColumnIndex + (nSeries - 1 - horizontalScroll.ScrollPosition) * columnWidth + 1;
				rc.Width = columnWidth - 1;
			}
			if (nPoint != 0)
			{
				rc.Y += (nPoint - verticalScroll.ScrollPosition) * rowHeight + 1;
			}
			rc.Height = rowHeight - 1;
			// Shifts the cell right by lastHitIndex scaled by the column's position among the
			// visible columns.
			rc.Offset(lastHitIndex * (nSeries - horizontalScroll.ScrollPosition) / horizontalScroll.VisibleCount, 0);
			return rc;
		}

		private bool HitTestCell(Point cursorLocation, out int nPoint, out int nSeries)
		{
			// Converts the cursor position to grid-local coordinates.
			cursorLocation.X -= outerBounds.X;
			cursorLocation.Y -= outerBounds.Y;
			int index;
			if (cursorLocation.X < verticalScroll.ColumnIndex)
			{
				index = 0;
			}
			else
			{
				// With ColumnIndex 40, columnWidth 60 and X 130, this gives 90/60+1 = 2.
				index = (cursorLocation.X - verticalScroll.ColumnIndex) / columnWidth + 1;
			}
			nSeries = index;
			nPoint = cursorLocation.Y / rowHeight;

			// The raw indices are already set here, so callers see them even when this returns
			// false.
			if ((verticalScroll.ItemCount == 0) || (horizontalScroll.ItemCount == 0))
			{
				return false;
			}

			int nRows = showHeader ? verticalScroll.VisibleCount + 1 : verticalScroll.VisibleCount;
			// Positions beyond the visible cells yield -1/-1, except the top-left header corner,
			// which falls through and is rejected below.
			if ((nSeries > horizontalScroll.VisibleCount) || (nPoint >= nRows))
			{
				if ((nSeries + nPoint > 0) || !showHeader)
				{
					nSeries = nPoint = -1;
					return false;
				}
			}
			// The header row and header column stay fixed; only data cells add the scroll offsets.
			if (!showHeader || (nPoint > 0))
			{
				nPoint += verticalScroll.ScrollPosition;
			}
			if (nSeries > 0)
			{
				nSeries += horizontalScroll.ScrollPosition;
			}
			if ((nPoint == 0) && (nSeries == 0) && showHeader)
			{
				return false;
			}
			return true;
		}

		private void MapToSeries(int nSeries, int nPoint, out int nRow, out int nColumn)
		{
			// Each hidden series before nSeries lowers the index by one, so it counts only the
			// shown series.
			if (HasHiddenSeries)
			{
				int nCount = nSeries;
				for (int i = 0; i < nCount; i++)
				{
					if (!IsSeriesShown(i))
					{
						nSeries--;
					}
				}
			}
			if (hasLegend)
			{
				// With a legend, each series occupies two positions, so the index is doubled.
				nSeries *= 2;
			}
			if (isHighlighted)
			{
				// When isHighlighted is set, series and point swap between rows and columns.
				AlphaColors.Swap(ref nPoint, ref nSeries);
			}
			nColumn = nPoint + 1;
			nRow = showHeader ? nSeries + 1 : nSeries;
		}

		private void ComputeVisibleRange(int nRow, int nColumn, out int nSeries, out int nPoint)
		{
			// The inverse of MapToSeries: the header row is removed, the indices are swapped back,
			// and the legend doubling is halved.
			int index = showHeader ? nRow - 1 : nRow;
			nSeries = this.ComputeCellOffset(index, true);
			nPoint = this.ComputeCellOffset(nColumn - 1, false);
			if (isHighlighted)
			{
				AlphaColors.Swap(ref nPoint, ref nSeries);
			}
			if (hasLegend && (nSeries > 0))
			{
				nSeries = nSeries / 2;
			}
		}

		/// <summary>
		/// With horizontal Offset 0 it returns a row-header label, with vertical Offset 0 and a
		/// header it returns a column-header label, and otherwise it returns the cell's value
		/// formatted by its axis. myAxis is set only in that last case.
		/// </summary>
		private string GetLabelText(out Axis myAxis)
		{
			string szValue;
			int labelStep;
			ILabelCollection labels;

			myAxis = null;
			if (horizontalScroll.Offset == 0)
			{
				// A step of 2 undoes the legend doubling for labels along the doubled direction.
				labelStep = (hasLegend && !isHighlighted) ? 2 : 1;
				labels = this.GetLabelCollection(!isHighlighted);
				szValue = labels[this.ComputeCellOffset(showHeader ? verticalScroll.Offset - 1 : verticalScroll.Offset, true) / labelStep];
			}
			else if ((verticalScroll.Offset == 0) && showHeader)
			{
				labelStep = (hasLegend && isHighlighted) ? 2 : 1;
				labels = this.GetLabelCollection(isHighlighted);
				szValue = labels[this.ComputeCellOffset(horizontalScroll.Offset - 1, false) / labelStep];
			}
			else
			{
				double dValue = this.GetAxisValue(showHeader ? verticalScroll.Offset - 1 : verticalScroll.Offset, horizontalScroll.Offset - 1, out myAxis, true);
				// Hidden values give null, which is turned into an empty string below.
				if (DataUnit.IsValueHidden(dValue))
				{
					szValue = null;
				}
				else
				{
					szValue = myAxis.GetValueFormat().FormatNumber(dValue / myAxis.FindScaleByValue(dValue).ScaleUnit);
				}
			}
			if (szValue == null)
			{
				return string.Empty;
			}
			return szValue;
		}
    }
}
