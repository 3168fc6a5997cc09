using System;
using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The painting of the series: the galleries with axes (PaintBars) and the galleries laid out in cells (p).
	internal sealed partial class ChartPainter
	{
		// the plot bounds saved by SavePlotAreaBounds() while the cells are painted
		private Rectangle m_savedPlotAreaBounds;

		#region Galleries with axes

		// Paints the visible series from m_firstSeries to m_lastSeries (in m_seriesSign order), each group of the
		// series its gallery needs at once: their logical items are built, clipped to the scale, painted by the
		// gallery; a second pass paints the markers and point labels over all the series (hit testing tests the
		// markers of each group right after it), the organized labels last. With one graphics per pane (measuring),
		// each series paints into the graphics of its pane.
		internal void PaintBars(IGraphicsEx[] paneGraphics)
		{
			List<int> groups = this.GetSeriesGroups();
			IGraphicsEx graphics = this.m_gx;
			// A clip region is set only when painting into one graphics in 2D.
			bool clip = paneGraphics == null && !this.IsFlag(AttributesFlags.Show3D);
			// pass 0 paints the galleries, the last pass the markers and point labels
			int passes = this.m_hitTesting ? 1 : 2;
			for (int pass = 0; pass < passes; pass++)
			for (int n = 0; n < groups.Count; n++)
			{
				// With a negative m_seriesSign the groups are walked last first, reversing the
				// paint order.
				int group = this.m_seriesSign >= 0 ? groups[n] : groups[groups.Count - 1 - n];
				SeriesAttributes first = this.m_chart.GetSeries(group);
				int count = Math.Max(first.RequiredSeries, 1);
				if (this.PaintsAllSeries(first))
					count = this.m_scaleInfo.m_seriesCount;
				// Never more series than remain from group: with 5 series, group 4 asking for 2
				// gets 1.
				count = Math.Min(count, this.m_scaleInfo.m_seriesCount - group);
				AttributesBase[] attributes = new AttributesBase[count];
				// in paint order (m_seriesSign), as the galleries read them
				for (int i = 0; i < count; i++)
					attributes[i] = this.GetSeriesAttributes(this.m_seriesSign >= 0 ? group + i : group + count - 1 - i);

				int pane = this.GetPaneIndex(attributes[0].axisY);
				Rectangle paneBounds;
				Rectangle clipRect = this.GetClipRectangle(pane, attributes[0].axisY, attributes[0].axisX, out paneBounds);
				// A group with no visible scale area is skipped in both passes.
				if (clipRect.IsEmpty)
					continue;

				LogicalItem[][] items = new LogicalItem[count][];
				for (int i = 0; i < count; i++)
				{
					attributes[i].bounds = paneBounds;
					items[i] = this.BuildLogicalItems(attributes[i], group, pane, ref clipRect);
				}
				// A single item is only the end marker: the series has no point to paint.
				if (items[0].Length <= 1)
					continue;

				// m_gx is swapped for the pane's graphics and set back further down; a continue
				// between here and there would leave it swapped.
				if (paneGraphics != null)
					this.m_gx = paneGraphics[pane];
				GraphicsRegion previousClip = null;
				GraphicsRegion clipRegion = null;
				if (clip)
				{
					previousClip = this.m_gx.Clip;
					Rectangle visible = paneBounds;
					visible.Width += 1;
					visible.Height += 1;
					clipRegion = this.m_gx.CreateRegion(visible);
					// The new clip is intersected with the one in place, so painting stays inside
					// both.
					if (previousClip != null && previousClip.Region != null && clipRegion.Region != null)
						clipRegion.Region.Intersect(previousClip.Region);
					this.m_gx.Clip = clipRegion;
				}

				object previousObject = this.m_gx.CurrentObject;
				this.m_gx.CurrentObject = first;
				this.m_highlightState = this.GetHighlightState(group, -1, false, false);
				if (pass == 0)
				{
					attributes[0].galleryType.Paint(this, attributes, items);
					// a marker hit is more precise than the bar or line under it: the markers are tested on a clean pixel
					if (this.m_hitTesting && this.m_hitPointObject != null && this.HitTestCheck())
						this.ResetHitTest();
				}
				if (pass == passes - 1)
					this.PaintSeriesMarkers(attributes, items);
				this.m_gx.CurrentObject = previousObject;

				if (clip)
				{
					this.m_gx.Clip = previousClip;
					clipRegion.Dispose();
					if (previousClip != null)
						previousClip.Dispose();
				}
				this.m_gx = graphics;
				this.m_highlightState = HighlightState.Normal;

				// Checked after m_gx, the clip and the highlight are put back, so stopping here
				// leaves them as found. It also skips arranging the labels.
				if (this.ShouldResetHitTest())
					return;
			}
			// Labels are organized only on a normal paint into one graphics.
			if (paneGraphics == null && !this.m_hitTesting && this.m_labelArranger != null)
				this.m_labelArranger.Render(this, true);
		}

		// The first series of each group of visible series painted together, in series order.
		private List<int> GetSeriesGroups()
		{
			List<int> groups = new List<int>();
			// Min and Max let the walk run upward whatever the order of m_firstSeries and
			// m_lastSeries.
			int first = Math.Min(this.m_firstSeries, this.m_lastSeries);
			int last = Math.Max(this.m_firstSeries, this.m_lastSeries);
			int required;
			for (int series = first; series <= last; series += required)
			{
				SeriesAttributes attributes = this.m_chart.GetSeries(series);
				// At least 1, so the loop always advances; hidden series still step by their own
				// RequiredSeries.
				required = Math.Max(attributes.RequiredSeries, 1);
				// a gallery that paints all series at once (a surface) takes them as one group
				if (this.PaintsAllSeries(attributes))
					required = last - series + 1;
				// a gallery the library has no painter for paints nothing
				if (attributes.Visible && attributes.GalleryType != null)
					groups.Add(series);
			}
			return groups;
		}

		// A gallery that asks for all the series in one paint answers -1 for NumSeriesPaint.
		private bool PaintsAllSeries(SeriesAttributes attributes)
		{
			IGalleryType type = attributes.GalleryType;
			// True only when GetAttr returns the int -1.
			return type != null && object.Equals(type.GetAttr((int)attributes.Gallery, GalleryAttribute.NumSeriesPaint, null, this), -1);
		}

		private int GetPaneIndex(AxisY axisY)
		{
			if (this.m_scaleInfo.m_paneInfo.Length <= 1)
				return 0;
			// Clamped into the panes there are: Pane.Index 5 with 3 panes gives 2.
			return Math.Min(Math.Max(axisY.Pane.Index, 0), this.m_scaleInfo.m_paneInfo.Length - 1);
		}

		// The scale of the Y axis in its pane, in logical orientation (x along the X axis, y along the values),
		// signed as the axes run: what ClipLogicalItem clips to. paneBounds: the same region on the screen.
		private Rectangle GetClipRectangle(int pane, AxisY axisY, AxisX axisX, out Rectangle paneBounds)
		{
			Rectangle scaleBounds;
			int scales = axisY.Scales.Count;
			this.ComputeScaleBounds(pane, axisY, axisY.Scales[0], axisX, out paneBounds, out scaleBounds);
			// With several scales only the first and the last are joined into the bounds.
			if (scales > 1)
			{
				Rectangle lastPaneBounds;
				Rectangle lastScaleBounds;
				this.ComputeScaleBounds(pane, axisY, axisY.Scales[scales - 1], axisX, out lastPaneBounds, out lastScaleBounds);
				paneBounds = UnionSigned(paneBounds, lastPaneBounds);
				scaleBounds = UnionSigned(scaleBounds, lastScaleBounds);
			}
			return scaleBounds;
		}

		/// <summary>
		/// Joins two signed rectangles and keeps the direction of first. Rectangle.IsEmpty is only
		/// the all-zero rectangle.
		/// </summary>
		private static Rectangle UnionSigned(Rectangle first, Rectangle second)
		{
			if (first.IsEmpty)
				return second;
			if (second.IsEmpty)
				return first;
			Rectangle union = Rectangle.Union(Normalize(first), Normalize(second));
			// first (100,0,-50,10), running 100 to 50, joined with (40,0,20,10) gives
			// (100,0,-60,10), running 100 to 40.
			if (first.Width < 0)
			{
				union.X = union.Right;
				union.Width = -union.Width;
			}
			if (first.Height < 0)
			{
				union.Y = union.Bottom;
				union.Height = -union.Height;
			}
			return union;
		}

		private static Rectangle Normalize(Rectangle rect)
		{
			return Rectangle.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom), Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));
		}

		// One logical item per point of the page (and the point on each side of it), hidden values left out,
		// clipped to clipRect; the array ends with an item flagged IsEndMarker.
		private LogicalItem[] BuildLogicalItems(AttributesBase attributes, int group, int pane, ref Rectangle clipRect)
		{
			int series = attributes.seriesIndex;
			IDataEx data = this.m_scaleInfo.m_data;
			AxisX axisX = attributes.axisX;
			AxisY axisY = attributes.axisY;
			bool connected = (attributes.typeProp & GalleryProp.Connected) != 0;
			bool centered = (attributes.typeProp & GalleryProp.Centered) != 0;
			bool stacked = attributes.stacked != Stacked.No;
			// Values start from their own YFrom value only in galleries that are not stacked, use
			// initial values and have YFrom data.
			bool hasFrom = !stacked && (attributes.typeProp & GalleryProp.UseIniValues) != 0 && data.YFrom.HasData;
			bool interpolate = data.InterpolateHidden;
			bool accumulated = (attributes.typeProp & GalleryProp.AcumScale) != 0 && !this.IsFlag(AttributesFlags.Show3D);

			double offset;
			double width;
			this.GetSlot(attributes, group, pane, out offset, out width);
			int zPixel;
			int slotDepth;
			this.GetDepth(attributes, group, pane, out zPixel, out slotDepth);

			double axisMin;
			double axisMax;
			axisY.GetScaleRange(out axisMin, out axisMax);
			// Zero clamped into the axis range: 10..50 gives 10, -20..30 gives 0, and a reversed
			// 50..10 gives 10.
			double baseValue = Math.Max(Math.Min(axisMin, axisMax), Math.Min(Math.Max(axisMin, axisMax), 0.0));
			double stackTotal = axisY.LabelsFormat.IsPercentage ? 1.0 : 100.0;

			int firstPage = this.m_scaleInfo.m_scrollPosition;
			int lastPage = firstPage + this.m_scaleInfo.m_pointsPerPage - 1;
			// Inclusive count of points; the array holds one extra slot for the end marker.
			int pointCount = Math.Abs(this.m_lastPoint - this.m_firstPoint) + 1;
			LogicalItem[] items = new LogicalItem[pointCount + 1];
			int count = 0;
			bool gap = false;
			int point = this.m_firstPoint;
			for (int i = 0; i < pointCount; i++, point += this.m_pointSign)
			{
				double value = data.Y[series, point];
				// A hidden value makes no item. It flags a gap, so the next kept item breaks the
				// line unless hidden values are interpolated or no item has been kept yet.
				if (DataUnit.IsValueHidden(value))
				{
					gap = true;
					continue;
				}

				LogicalItem item = new LogicalItem();
				item.pointIndex = point;
				double x = this.GetXValue(series, point, axisX, attributes.typeProp);
				item.xValue = x;
				if (centered)
				{
					item.xValuePixel = axisX.PixelX(this.m_scaleInfo, axisX.Scale, x);
				}
				else
				{
					item.xValuePixel = axisX.PixelX(this.m_scaleInfo, axisX.Scale, x + offset);
					item.slotWidth = axisX.PixelX(this.m_scaleInfo, axisX.Scale, x + offset + width) - item.xValuePixel;
				}

				double from = baseValue;
				if (hasFrom && !DataUnit.IsValueHidden(data.YFrom[series, point]))
					from = data.YFrom[series, point];
				if (stacked)
				{
					// from is the same-sign total below this series, and value becomes the top: 3
					// and 4 below with 5 here gives from 7 and value 12.
					from = this.GetStackBase(series, point, value >= 0.0);
					value += from;
					if (this.m_scaleInfo.m_stacked == Stacked.Stacked100)
					{
						double positiveSum;
						double negativeSum;
						this.SumValuesOnAxis(point, axisY, data, out positiveSum, out negativeSum);
						item.pointTotal = positiveSum + negativeSum;
						// Scaled by the total of the same-sign side: positive total 40, from 10
						// and top 30 give 25 and 75 of 100. A zero total leaves the values
						// unscaled.
						double sum = value >= 0.0 ? positiveSum : -negativeSum;
						if (sum != 0.0)
						{
							value = value * stackTotal / sum;
							from = from * stackTotal / sum;
						}
					}
				}
				item.yValue = value;
				item.yFromValue = from;
				item.yValuePixel = axisY.ValueToPixel(this.m_scaleInfo, value);
				item.yFromValuePixel = axisY.ValueToPixel(this.m_scaleInfo, from);
				item.zPixel = zPixel;
				item.slotDepth = slotDepth;
				// Points of the range that lie off the page are kept but flagged EndMarker.
				if (point < firstPage || point > lastPage)
					item.flags |= LogicalItemFlags.EndMarker;
				if (connected)
					item.clippingInfo = new ClippingInfo[] { new ClippingInfo(), new ClippingInfo() };

				items[count] = item;
				bool outside;
				// ClipLogicalItem works on items[count]. An item outside is not counted and its
				// slot is reused by the next point, while a gap seen before it still holds.
				this.ClipLogicalItem(connected, ref clipRect, count, items, false, hasFrom || stacked, out outside);
				if (outside)
					continue;
				// flat, a gallery on the accumulated scale (pareto) is handed the end of the slot, where the sum reaches the point
				if (accumulated)
					items[count].xValuePixel += items[count].slotWidth;
				if (gap && !interpolate && count > 0)
					items[count].flags |= LogicalItemFlags.ForceBreak;
				gap = false;
				count++;
			}
			// The closing item has point index -1, and the array is trimmed right after it.
			items[count] = new LogicalItem();
			items[count].pointIndex = -1;
			items[count].flags = LogicalItemFlags.IsEndMarker;
			Array.Resize(ref items, count + 1);
			return items;
		}

		// Where the bar of a series sits in its category, in X axis units from the point's value (as
		// Chart.MarkerToPixel computes it): the volume of the category shared by the series side by side.
		private void GetSlot(AttributesBase attributes, int group, int pane, out double offset, out double width)
		{
			// Volume is clamped to 1..100 percent. Volume 80 with 2 slots in slot 1 gives width
			// 0.4 and offset 0.5, or 0.0 with X data.
			double volume = Math.Max(1, Math.Min(100, (int)attributes.volume)) / 100.0;
			int slots = 1;
			int slot = 0;
			// With Cluster, the series get depth rows in GetDepth instead of slots here.
			if ((attributes.typeProp & GalleryProp.SideBySide) != 0 && !this.IsFlag(AttributesFlags.Cluster))
			{
				slots = Math.Max(this.m_scaleInfo.m_paneInfo[pane].sideBySide, 1);
				slot = Math.Min(this.GetSlotIndex(group, pane, true), slots - 1);
			}
			width = volume / slots;
			offset = (1.0 - volume) / 2.0 + slot * width;
			if (this.m_scaleInfo.m_useXData)
				offset -= 0.5;
		}

		// 3D: the depth of the series; clustered, each series (or stack) has its own row.
		private void GetDepth(AttributesBase attributes, int group, int pane, out int zPixel, out int slotDepth)
		{
			if (!this.IsFlag(AttributesFlags.Cluster))
			{
				zPixel = 0;
				slotDepth = this.m_scaleInfo.m_zMax;
				return;
			}
			int rows = Math.Max(this.m_scaleInfo.m_clusterCount, 1);
			// m_zMax 300 in 3 rows gives rows 100 deep; volume 60 in row 1 gives slotDepth 60 at
			// zPixel 120.
			int rowDepth = this.m_scaleInfo.m_zMax / rows;
			int row = Math.Min(this.GetSlotIndex(group, pane, false), rows - 1);
			slotDepth = Math.Max((int)(rowDepth * Math.Min(100, Math.Max(1, (int)attributes.volume)) / 100.0), 1);
			zPixel = row * rowDepth + (rowDepth - slotDepth) / 2;
		}

		// The number of slots (side by side) or rows (cluster) the visible series before this one start in its
		// pane; a series stacked on the previous one shares its slot. As ChartScale.SetupScales counts them.
		private int GetSlotIndex(int series, int pane, bool sideBySide)
		{
			int index = 0;
			int required;
			// Series 0 alone, 1 stacked on 0, 2 alone: series 1 gets index 0, the slot of series
			// 0, and series 2 gets 1.
			for (int other = 0; other < series; other += required)
			{
				SeriesAttributes attributes = this.m_chart.GetSeries(other);
				required = Math.Max(attributes.RequiredSeries, 1);
				if (!attributes.Visible || this.GetPaneIndex(attributes.AxisY) != pane)
					continue;
				if (sideBySide && (attributes.TypeProp & GalleryProp.SideBySide) == 0)
					continue;
				if (!this.IsStackedOnPrevious(other))
					index++;
			}
			if (this.IsStackedOnPrevious(series) && index > 0)
				index--;
			return index;
		}

		private bool IsStackedOnPrevious(int series)
		{
			SeriesStackedFlags[] info = this.m_scaleInfo.m_stackedInfo;
			// A null table, or a series past its end, counts as not stacked.
			return info != null && series < info.Length && (info[series] & SeriesStackedFlags.Counted) != 0;
		}

		// The sum of the values (of the same sign) of the visible series stacked below this one at the point.
		private double GetStackBase(int series, int point, bool positive)
		{
			double sum = 0.0;
			int other = series;
			// Walks down the chain of series stacked on the previous one, stopping at series 0.
			// Hidden series are skipped and hidden values count as zero.
			while (this.IsStackedOnPrevious(other) && other > 0)
			{
				other--;
				if (!this.Ambient.IsSeriesVisible(other))
					continue;
				double value = DataUnit.ReplaceHiddenWithZero(this.m_scaleInfo.m_data.Y[other, point]);
				if ((value >= 0.0) == positive)
					sum += value;
			}
			return sum;
		}

		#endregion

		#region Galleries without axes

		// Galleries without axes (pie, pyramid...): with several visible series of a one series gallery (or
		// several galleries), each series paints in its own cell of the plot area; otherwise the series paint together.
		private void PaintWithoutAxes()
		{
			int seriesCount = this.m_scaleInfo.m_seriesCount;
			this.SavePlotAreaBounds();
			if (this.m_scaleInfo.m_visibleSeriesCount > 1 && ((this.m_scaleInfo.m_dwTypeProp & GalleryProp.OneSeries) != 0 || this.IsMulti(MultiFlag.Gallery)))
			{
				// 5 visible series in 1 cluster give 5 cells; the loop stops once every cell is
				// painted.
				int cellCount = this.m_scaleInfo.m_visibleSeriesCount - this.m_scaleInfo.m_clusterCount + 1;
				int columns = this.GetCellColumnCount();
				int cellIndex = 0;
				int required;
				for (int series = 0; series < seriesCount && cellIndex < cellCount; series += required)
				{
					SeriesAttributes seriesAttributes = this.m_chart.GetSeries(series);
					required = Math.Max(seriesAttributes.RequiredSeries, 1);
					if (!seriesAttributes.Visible)
						continue;
					if (cellCount == 1)
						this.PaintCell(series, seriesCount - 1, columns, cellIndex);
					else
						this.PaintCell(series, series, columns, cellIndex);
					cellIndex++;
				}
			}
			else
			{
				this.PaintCell(this.m_scaleInfo.m_firstSeries, this.m_scaleInfo.m_lastSeries, 1, -1);
			}
			this.RestorePlotAreaBounds();
		}

		private void PaintCell(int firstSeries, int lastSeries, int columns, int cellIndex)
		{
			this.m_firstSeries = firstSeries;
			this.m_lastSeries = lastSeries;
			int first = Math.Min(firstSeries, lastSeries);
			// m_firstSeries and m_lastSeries keep the order given, while the attributes are always
			// read upward.
			AttributesBase[] attributes = new AttributesBase[Math.Abs(lastSeries - firstSeries) + 1];
			for (int i = 0; i < attributes.Length; i++)
				attributes[i] = this.GetSeriesAttributes(first + i);
			// Every series of the cell gets the cell bounds, sized from the volume of the first.
			this.SetCellBounds(columns, cellIndex, (int)attributes[0].volume);
			for (int i = 0; i < attributes.Length; i++)
				attributes[i].bounds = this.m_plotAreaBounds;
			object previousObject = this.m_gx.CurrentObject;
			this.m_gx.CurrentObject = this.m_chart.GetSeries(first);
			// a series whose own gallery draws on axes has none here: like a gallery without a painter, it paints nothing
			if (attributes[0].galleryType != null && (attributes[0].typeProp & GalleryProp.Axis) == 0)
				attributes[0].galleryType.Paint(this, attributes, null);
			this.m_gx.CurrentObject = previousObject;
			this.m_highlightState = HighlightState.Normal;
		}

		// The number of columns of cells: near square cells for the shape of the plot area.
		private int GetCellColumnCount()
		{
			int cellCount = Math.Max(this.m_scaleInfo.m_visibleSeriesCount - this.m_scaleInfo.m_clusterCount + 1, 1);
			Rectangle bounds = this.m_scaleInfo.m_plotAreaBounds;
			double ratio = (double)Math.Max(bounds.Width, 1) / Math.Max(bounds.Height, 1);
			// 5 cells in a 600x300 plot: ratio 2, sqrt(10) is about 3.16, so 4 columns. The result
			// stays within 1..cellCount.
			int columns = (int)Math.Ceiling(Math.Sqrt(cellCount * ratio));
			return Math.Max(1, Math.Min(columns, cellCount));
		}

		// Sets the plot bounds to a cell of the plot area (columns per row, row by row); cellIndex < 0: the whole
		// area. The galleries painted in cells size themselves inside it (volume is not a layout measure here).
		private void SetCellBounds(int columns, int cellIndex, int volume)
		{
			Rectangle bounds = this.m_scaleInfo.m_plotAreaBounds;
			if (cellIndex >= 0 && columns > 0)
			{
				int cellCount = Math.Max(this.m_scaleInfo.m_visibleSeriesCount - this.m_scaleInfo.m_clusterCount + 1, 1);
				int rows = (cellCount + columns - 1) / columns;
				// Integer division leaves any leftover pixels unused at the right and bottom. In
				// 600x300 with 4 columns and 2 rows, cell 5 is (left+150, top+150, 150, 150).
				int cellWidth = bounds.Width / columns;
				int cellHeight = bounds.Height / Math.Max(rows, 1);
				bounds = new Rectangle(bounds.Left + (cellIndex % columns) * cellWidth, bounds.Top + (cellIndex / columns) * cellHeight, cellWidth, cellHeight);
			}
			this.m_plotAreaBounds = bounds;
		}

		// Saves the plot bounds before the cells change them.
		private void SavePlotAreaBounds()
		{
			// One slot only: a second save before the restore overwrites the first.
			this.m_savedPlotAreaBounds = this.m_plotAreaBounds;
		}

		// Restores the plot bounds saved by SavePlotAreaBounds().
		private void RestorePlotAreaBounds()
		{
			this.m_plotAreaBounds = this.m_savedPlotAreaBounds;
		}

		#endregion
	}
}
