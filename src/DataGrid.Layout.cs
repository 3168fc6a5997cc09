/*
 * Lays out a grid that shows the ambient chart's data as a table and sizes its cells and scroll
 * bars. LayoutContent refreshes the chart's scale info and picks raw or scaled data. It then sizes
 * rows and columns from axis labels and legend text, and decides whether columns line up with the
 * chart's plot-area points. Last, it fits the visible rows and columns into the given rectangle.
 * The fields set here (dataSource, hasLegend, isHighlighted, rowHeight, columnWidth, lastHitIndex,
 * bounds) are read by ResolveSeriesAxis and DrawMarker, so layout has to run first.
 */
using System;
using System.Drawing;

namespace DravoTec.WinForms
{
	public sealed partial class DataGrid : DockableBar, SysaVo.WinForms.Internal.IPropertyManagerContainer, DravoTec.WinForms.Internal.IRequiresAmbient, DravoTec.WinForms.Internal.IHitTestElement, SysaVo.WinForms.Internal.IHotSpot, DravoTec.WinForms.Internal.IScrollBarContainer, ICommandProvider, SysaVo.WinForms.Internal.ICommandContext, DravoTec.WinForms.Internal.Highlight.IHighlightSource, IDataBinder, DravoTec.WinForms.Internal.IHitTest, DravoTec.WinForms.Internal.IDockableBarMouse
	{
		/// <summary>
		/// The marker size is a quarter of rowHeight and is stored in attributes before drawing.
		/// For rowHeight 20, markerSize is 5 and the x centre is cell.Left + offset + (20 + 20) / 2
		/// = cell.Left + offset + 20. Smoothing is switched on only around the call, when the chart
		/// antialiases, and the same mask is then cleared so the painter's other smoothing bits are
		/// kept.
		/// </summary>
		private void DrawMarker(ChartPainter painter, DravoTec.WinForms.Internal.AttributesBase attributes, System.Drawing.Rectangle cell, int offset, bool highlighted)
		{
			const SysaVo.WinForms.Internal.SmoothFlags antialiasFlags = (SysaVo.WinForms.Internal.SmoothFlags)3;

			int markerSize = rowHeight / 4;
			attributes.markerSize = (short)markerSize;
			bool antialias = ((Chart)ambient).Antialiasing;
			if (antialias)
				painter.m_gx.Smooth |= antialiasFlags;

			painter.DrawSeriesMarker(cell.Left + offset + (rowHeight + markerSize * 4) / 2, (cell.Top + cell.Bottom) / 2, 0, highlighted, attributes);

			if (antialias)
				painter.m_gx.Smooth &= ~antialiasFlags;
		}

		/// <summary>
		/// Same lookup as ResolveSeriesAxis, but the series and point indices it works out are
		/// thrown away.
		/// </summary>
		private double GetAxisValue(int seriesCell, int pointCell, out Axis axis, bool adjust)
		{
			int series;
			int point;
			return ResolveSeriesAxis(seriesCell, pointCell, out axis, out series, out point, adjust);
		}

		/// <summary>
		/// Turns a row and column cell into a data value and the axis it belongs to. When
		/// isHighlighted is set, the two indices are swapped, so series come from columns. With
		/// hasLegend, each series takes two rows: even rows hold X values and odd rows hold Y
		/// values. For example, cell 5 gives Y of series 2, and cell 4 gives X of series 2.
		/// </summary>
		private double ResolveSeriesAxis(int seriesCell, int pointCell, out Axis axis, out int series, out int point, bool adjust)
		{
			if (adjust)
			{
				seriesCell = ComputeCellOffset(seriesCell, true);
				pointCell = ComputeCellOffset(pointCell, false);
			}

			series = seriesCell;
			point = pointCell;
			if (isHighlighted)
				AlphaColors.Swap(ref series, ref point);

			bool isXValue = false;
			if (hasLegend)
			{
				isXValue = (series & 1) == 0;
				series = series / 2;
			}

			AxisX axisX;
			AxisY axisY;
			ambient.GetSeriesAxes(series, out axisX, out axisY);
			if (hasLegend && isXValue)
			{
				axis = axisX;
				return dataSource.X[series, point];
			}

			axis = axisY;
			return dataSource.Y[series, point];
		}

		/// <summary>
		/// Passes an empty scale rectangle on to the full layout.
		/// </summary>
		private void LayoutContent(SysaVo.WinForms.Internal.IGraphicsEx gx, ref System.Drawing.Rectangle rect, bool recalc)
		{
			System.Drawing.Rectangle scaleRect = System.Drawing.Rectangle.Empty;
			LayoutScaledContent(gx, ref rect, recalc, ref scaleRect);
		}

		private void LayoutScaledContent(SysaVo.WinForms.Internal.IGraphicsEx gx, ref System.Drawing.Rectangle rect, bool recalc, ref System.Drawing.Rectangle scaleRect)
		{
			// With no ambient chart, nothing is laid out and rect is left unchanged.
			if (ambient == null)
				return;

			ambient.UpdateScaleInfo(gx, recalc, scaleRect);
			DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo = ambient.ScaleInfo;

			dataSource = (DravoTec.WinForms.Internal.IDataEx)(useRawData ? scaleInfo.m_dataRaw : scaleInfo.m_data);
			// Compares by reference to record whether the raw data set was chosen.
			isRawData = (object)dataSource == (object)scaleInfo.m_dataRaw;
			dataChanged = false;
			System.Drawing.Font font = Font;
			bool disposeGraphics = false;
			// A graphics object is made only when the caller gave none, and it is disposed once
			// measuring is done.
			if (gx == null)
			{
				gx = DockableBar.CreateGraphics();
				disposeGraphics = true;
			}

			isHighlighted = IsVertical;
			bool showXValues = dataSource.X.HasData && !hideXValues;
			// X values shared by all series and shown as headers need no rows of their own.
			// Otherwise, shown X values set hasLegend, and that doubles the row count below. The
			// two flags are never both true.
			hasLegend2 = xValuesAsHeaders && showXValues && dataSource.X.Shared;
			hasLegend = showXValues && !hasLegend2;

			int seriesCount = showHiddenSeries ? dataSource.Series : scaleInfo.m_visibleSeriesCount;
			int pointCount = dataSource.Points;
			verticalScroll.ItemCount = seriesCount;
			if (hasLegend)
				verticalScroll.ItemCount = verticalScroll.ItemCount * 2;
			horizontalScroll.ItemCount = pointCount;

			MeasureAxisLabels(gx, font, scaleInfo, seriesCount);

			verticalScroll.LegendItems = GetLegendItems(true);
			verticalScroll.LegendItemSequence = verticalScroll.LegendItems.GetItems(false, false, showHiddenSeries || isHighlighted);
			horizontalScroll.LegendItems = GetLegendItems(false);
			horizontalScroll.LegendItemSequence = horizontalScroll.LegendItems.GetItems(false, false, showHiddenSeries || !isHighlighted);
			// The scroll states are exchanged only after both have been given item counts and
			// legends.
			if (isHighlighted)
				SwapScrollStates();

			MeasureLabelExtents(gx, scaleInfo, font);
			UpdateLayoutState(scaleInfo);
			if (disposeGraphics)
				((System.IDisposable)gx).Dispose();

			UpdateScrollLayout(scaleInfo, ref rect);
		}

		/// <summary>
		/// Walks the series indices, skipping hidden series, until seriesCount shown series are
		/// measured. It keeps the largest Y label, and also the largest X label when hasLegend. For
		/// a widest label of 40 and a margin of 1, columnWidth is 40 + 2 + 1 = 43.
		/// </summary>
		private void MeasureAxisLabels(SysaVo.WinForms.Internal.IGraphicsEx gx, System.Drawing.Font font, DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo, int seriesCount)
		{
			System.Drawing.Size maxSize = new System.Drawing.Size(0, 0);
			int index = 0;
			int count = 0;
			while (count < seriesCount)
			{
				if (!IsSeriesShown(index))
				{
					index++;
					continue;
				}

				AxisX axisX;
				AxisY axisY;
				ambient.GetSeriesAxes(index, out axisX, out axisY);
				System.Drawing.Size labelSize = axisY.GetMaxLabelSize(gx, font, true);
				AlphaColors.GrowToFit(labelSize, ref maxSize);
				if (hasLegend)
				{
					labelSize = axisX.GetMaxLabelSize(gx, font, true);
					AlphaColors.GrowToFit(labelSize, ref maxSize);
				}
				index++;
				count++;
			}

			int verticalMargin = scaleInfo.LogicalToPhysical(2);
			int horizontalMargin = scaleInfo.LogicalToPhysical(1);
			int fontHeight = (int)gx.GetFontHeight(font);
			columnWidth = maxSize.Width + horizontalMargin * 2 + 1;
			rowHeight = fontHeight + verticalMargin * 2 + 1;

			if (!showMarkers)
			{
				horizontalScroll.ScrollBarOffset = 0;
				verticalScroll.ScrollBarOffset = 0;
				return;
			}

			// Markers go beside the column headers when each bar or point is drawn on its own, and
			// beside the row headers otherwise. With rowHeight 20 and margin 1, the extra width is
			// 20 + 1 + 20 = 41.
			bool eachBar = (scaleInfo.m_dwTypeProp & DravoTec.WinForms.Internal.GalleryProp.OneSeries) != 0 || scaleInfo.IsFlag(DravoTec.WinForms.Internal.AttributesFlags.EachBar);
			int markerExtra = rowHeight + horizontalMargin + rowHeight / 4 * 4;
			verticalScroll.ScrollBarOffset = !eachBar ? markerExtra : 0;
			horizontalScroll.ScrollBarOffset = eachBar ? markerExtra : 0;
		}

		/// <summary>
		/// The header width comes from the point legend's text, or from its legend size when that
		/// is not empty. The row-header column width (verticalScroll.ColumnIndex) is the widest
		/// series text plus the marker offset plus four margins.
		/// </summary>
		private void MeasureLabelExtents(SysaVo.WinForms.Internal.IGraphicsEx gx, DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo, System.Drawing.Font font)
		{
			int margin = scaleInfo.LogicalToPhysical(1);
			bool rotated;
			System.Drawing.Size legendSize;
			System.Drawing.Size size = horizontalScroll.LegendItems.GetTextExtent(gx, font, out rotated, out legendSize);
			showLegend = !legendSize.IsEmpty;
			if (showLegend)
				size = legendSize;

			int headerWidth = size.Width;
			size = verticalScroll.LegendItems.GetTextExtent(gx, font, out rotated, out legendSize);
			verticalScroll.ColumnIndex = size.Width;
			headerWidth += horizontalScroll.ScrollBarOffset + margin * 4;
			verticalScroll.ColumnIndex = verticalScroll.ColumnIndex + (verticalScroll.ScrollBarOffset + margin * 4);

			if (showHeader)
				columnWidth = Math.Max(headerWidth, columnWidth);
		}

		/// <summary>
		/// Sets isClipped only for scaled data in the default layout on an axis chart that doesn't
		/// use X data. The layout must also be unrotated, and the row headers must fit left of the
		/// plot area. For a plot width of 403 and 10 points per page, each point is 40 wide with 3
		/// left over. If columnWidth is 40 or less, columns become 40 wide, lastHitIndex becomes 3,
		/// and the header column reaches the plot's left edge.
		/// </summary>
		private void UpdateLayoutState(DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo)
		{
			columnStep = columnWidth;
			lastHitIndex = 0;

			if ((object)dataSource != (object)scaleInfo.m_data)
			{
				isClipped = false;
				return;
			}

			if (contentLayout != 0 || (scaleInfo.m_dwTypeProp & DravoTec.WinForms.Internal.GalleryProp.Axis) == 0 || scaleInfo.m_useXData)
			{
				isClipped = false;
				return;
			}

			isClipped = !isHighlighted && !scaleInfo.m_horizontalChart && verticalScroll.ColumnIndex <= scaleInfo.m_plotAreaBounds.Left - scaleInfo.m_chartAreaBounds.Left;
			if (!isClipped)
				return;

			int pointWidth = scaleInfo.m_plotAreaBounds.Width / scaleInfo.m_pointsPerPage;
			int remainder = scaleInfo.m_plotAreaBounds.Width % scaleInfo.m_pointsPerPage;
			if (pointWidth < columnWidth)
			{
				isClipped = false;
				return;
			}

			lastHitIndex = remainder;
			verticalScroll.ColumnIndex = scaleInfo.m_plotAreaBounds.Left - scaleInfo.m_chartAreaBounds.Left + 1;
			columnWidth = pointWidth;
		}

		/// <summary>
		/// Hidden columns and rows are the ceiling of the overflow counted in cells. For 12 columns
		/// of 40 plus a 60-pixel header in a width of 500, the overflow is 1.0, so 11 columns show.
		/// A second pass takes 8 pixels off for each scroll bar that is now needed. The clipped
		/// case stops after the first pass.
		/// </summary>
		private void UpdateScrollLayout(DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo, ref System.Drawing.Rectangle rect)
		{
			bool scrollBarsChecked = false;
			int width = rect.Width;
			int height = rect.Height;
			int hiddenColumns = 0;
			int hiddenRows = 0;

			while (true)
			{
				int rowCount = showHeader ? verticalScroll.ItemCount + 1 : verticalScroll.ItemCount;
				double excessColumns = ((double)(horizontalScroll.ItemCount * columnWidth + verticalScroll.ColumnIndex) - (double)width) / columnWidth;
				double excessRows = ((double)(rowCount * rowHeight) - (double)height) / rowHeight;
				excessColumns = Math.Max(excessColumns, 0d);
				excessRows = Math.Max(excessRows, 0d);
				hiddenColumns = (int)Math.Ceiling(excessColumns);
				horizontalScroll.VisibleCount = horizontalScroll.ItemCount - hiddenColumns;
				hiddenRows = (int)Math.Ceiling(excessRows);
				verticalScroll.VisibleCount = verticalScroll.ItemCount - hiddenRows;

				if (isClipped)
				{
					if (isHighlighted)
						verticalScroll.VisibleCount = scaleInfo.m_pointsPerPage;
					else
						horizontalScroll.VisibleCount = scaleInfo.m_pointsPerPage;
					break;
				}

				if (scrollBarsChecked)
					break;

				scrollBarsChecked = true;
				if (HasHorizontalScroll())
					height -= 8;
				if (HasVerticalScroll())
					width -= 8;
			}

			// At least one row and one column always stay visible, which also keeps the division
			// below from using zero. Scroll positions are clamped to the hidden count.
			verticalScroll.VisibleCount = Math.Max(1, verticalScroll.VisibleCount);
			horizontalScroll.VisibleCount = Math.Max(1, horizontalScroll.VisibleCount);
			verticalScroll.ScrollPosition = Math.Min(hiddenRows, verticalScroll.ScrollPosition);
			horizontalScroll.ScrollPosition = Math.Min(hiddenColumns, horizontalScroll.ScrollPosition);

			if (isClipped)
			{
				if (isHighlighted)
					verticalScroll.ScrollPosition = scaleInfo.m_scrollPosition;
				else
					horizontalScroll.ScrollPosition = scaleInfo.m_scrollPosition;
			}
			else if (contentLayout == 0)
			{
				// Columns widen to fill the width. The pixels left over go to lastHitIndex and are
				// added to the bounds width.
				columnWidth = Math.Max(columnWidth, (width - verticalScroll.ColumnIndex - 1) / horizontalScroll.VisibleCount);
				lastHitIndex = (width - verticalScroll.ColumnIndex - 1) % horizontalScroll.VisibleCount;
			}

			SetBounds(rect);
			if (HasHorizontalScroll())
				horizontalScroll.Attach(this, bounds.Width, DravoTec.WinForms.Internal.EmbeddedScrollBar.Flags.Horz | DravoTec.WinForms.Internal.EmbeddedScrollBar.Flags.DrawBox);
			if (HasVerticalScroll())
				verticalScroll.Attach(this, bounds.Height, DravoTec.WinForms.Internal.EmbeddedScrollBar.Flags.DrawBox | DravoTec.WinForms.Internal.EmbeddedScrollBar.Flags.Inverted);
		}

		/// <summary>
		/// outerBounds keeps the whole rectangle. bounds covers only the cells: it starts below the
		/// header row and right of the row-header column, and is sized to the visible cells plus
		/// the leftover pixels.
		/// </summary>
		private void SetBounds(System.Drawing.Rectangle rect)
		{
			bounds = rect;
			outerBounds = rect;
			if (showHeader)
				bounds.Y += rowHeight;

			bounds.Height = verticalScroll.VisibleCount * rowHeight;
			bounds.X += verticalScroll.ColumnIndex;
			bounds.Width = horizontalScroll.VisibleCount * columnWidth + lastHitIndex;
		}

		/// <summary>
		/// Series labels come from the scaled data's series legend, and point labels come from the
		/// global X axis attributes.
		/// </summary>
		private DravoTec.WinForms.Internal.ILegendItemCollection GetLegendItems(bool series)
		{
			if (series)
				return (DravoTec.WinForms.Internal.ILegendItemCollection)ambient.ScaleInfo.m_data.GetSeriesLegend();

			return ambient.GlobalAttributes.axisX;
		}

		private bool IsSeriesShown(int seriesIndex)
		{
			// When hidden series are shown, every index counts as shown.
			if (!showHiddenSeries)
				return ambient.IsSeriesVisible(seriesIndex);

			return true;
		}
	}
}
