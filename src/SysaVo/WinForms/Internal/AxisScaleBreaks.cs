/*
 * AxisScaleBreaks is the list of custom grid lines of one axis. Each line added is given that
 * axis, and inserting the first line reloads the legend box, because the legend shows the
 * collection only while it is not empty. Paint draws each line through ChartPainter.DrawMark and
 * places its title against the plot area. HitTest paints thin bands over the lines from last to
 * first and checks them against the test point. Draw reserves margin space for the titles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace SysaVo.WinForms.Internal
{
	// The custom grid lines of an axis: painted across the plot area, hit-tested, given room for their titles,
	// and listed in the legend by their titles.
	internal sealed class AxisScaleBreaks : LabelAwareCollection<CustomGridLine>, ILegendItemCollection, ILegendBoxItemCollection
	{
		/// <summary>
		/// A 5-pixel band spans from 2 pixels before the line's position to 2 after it (5 / 2 = 2).
		/// </summary>
		private const int HitWidth = 5;
		private const int TitleGap = 2;

		private Axis axis;

		public AxisScaleBreaks()
			: this(null, null)
		{
		}

		internal AxisScaleBreaks(IAmbient ambient, Axis axis)
			: base(ambient, true, RepaintFlags.Invalidate | RepaintFlags.Margins)
		{
			this.axis = axis;
		}

		protected override void PrepareItemBeforeAdding(CustomGridLine item, int index)
		{
			// The axis is set before the base preparation runs.
			if (item != null)
				item.Axis = axis;
			base.PrepareItemBeforeAdding(item, index);
		}

		protected override void InsertItem(int index, CustomGridLine item)
		{
			// Only the insert that takes the count from 0 to 1 reloads the legend box, when
			// ShowInLegend turns true.
			if (Count == 0 && Ambient != null)
				Ambient.ReloadLegendBox();
			base.InsertItem(index, item);
		}

		bool ILegendItemCollection.ShowInLegend
		{
			get { return Count != 0; }
		}

		bool ILegendItemCollection.HasKeyLegends
		{
			get { return false; }
		}

		// measured anew each time: a line's title changes without the collection knowing
		Size ILegendItemCollection.GetTextExtent(IGraphicsEx gx, Font font, out bool fixedWidth, out Size keySize)
		{
			keySize = Size.Empty;
			ClearCount();
			return GetTextExtent(gx, font, false, out fixedWidth);
		}

		bool ILegendItemCollection.GetHighlightArgs(Chart chart, int index, HighlightEventArgs args)
		{
			return false;
		}

		IEnumerable<ILegendItem> ILegendItemCollection.GetItems(bool reverse, bool textOnly, bool includeHidden)
		{
			// With textOnly, lines without a title are left out; reverse is passed on to the
			// filter.
			return AlphaColors.FilterItems<ILegendItem, CustomGridLine>(Items, reverse, line => !textOnly || line.HasTitle);
		}

		// The axis the lines belong to (after loading).
		internal void SetAxis(Axis owner)
		{
			// Reassigns the axis of every line already in the collection, not only the lines added
			// later.
			axis = owner;
			foreach (CustomGridLine line in this)
				line.Axis = owner;
		}

		// Paints the lines, and their titles at the end of the plot area.
		internal void Paint(ChartPainter painter, Axis owner, bool front)
		{
			ScaleInfoBase scaleInfo = painter.m_scaleInfo;
			// The flag chooses whether lines and titles are laid out as in the vertical branch of
			// PaintTitle or the other one.
			bool vertical = owner.IsScrollableFor(scaleInfo);
			foreach (CustomGridLine line in this)
			{
				painter.m_gx.CurrentObject = line;
				int position = painter.DrawMark(!front, line.NumericValue, owner, vertical, line.Grids.Major, true, HighlightState.Normal);
				// A negative position from DrawMark skips the title.
				if (position >= 0 && line.HasTitle)
					PaintTitle(painter, line, vertical, position);
				painter.m_gx.CurrentObject = null;
			}
		}

		private static void PaintTitle(ChartPainter painter, CustomGridLine line, bool vertical, int position)
		{
			Title title = line.Title;
			Rectangle plot = painter.m_scaleInfo.m_plotAreaBounds;
			// An empty title color falls back to the color of the line's major grid.
			Color color = title.TextColor.IsEmpty ? line.Grids.Major.Color : title.TextColor;
			using (SolidBrush brush = new SolidBrush(color))
			{
				SizeF size = painter.m_gx.MeasureString(title.Text, title.Font, 0, false);
				// In the vertical case the title sits just right of the line at the top of the
				// plot; otherwise it sits past the plot's right edge, centered on the line.
				if (vertical)
					painter.m_gx.DrawString(title.Text, title.Font, brush, position + TitleGap, plot.Top + TitleGap, StringFormat.GenericDefault);
				else
					painter.m_gx.DrawString(title.Text, title.Font, brush, plot.Right + TitleGap, position - size.Height / 2, StringFormat.GenericDefault);
			}
		}

		// The line under the hit-test point, if any.
		internal IHitTestElement HitTest(ChartPainter painter, Axis owner, bool front)
		{
			ScaleInfoBase scaleInfo = painter.m_scaleInfo;
			bool vertical = owner.IsScrollableFor(scaleInfo);
			// Lines are checked from last to first, so the last-added line wins where bands
			// overlap.
			for (int i = Count - 1; i >= 0; i--)
			{
				CustomGridLine line = this[i];
				int position = owner.GetPixelPosition(scaleInfo, line.NumericValue);
				Rectangle band = vertical
					? new Rectangle(position - HitWidth / 2, scaleInfo.m_plotAreaBounds.Top, HitWidth, scaleInfo.m_plotAreaBounds.Height)
					: new Rectangle(scaleInfo.m_plotAreaBounds.Left, position - HitWidth / 2, scaleInfo.m_plotAreaBounds.Width, HitWidth);
				// The band is painted with the hit-test painter, and HitTestCheck then reports
				// whether it covered the test point.
				painter.m_gx.PaintRectangle(Brushes.Black, null, band);
				if (painter.HitTestCheck())
					return line;
			}
			return null;
		}

		// Keeps room in the margin across from the axis for the titles of horizontal lines.
		internal void Draw(ScaleInfoBase scaleInfo, Axis owner, RepaintFlags repaint, ref Rectangle rect, IGraphicsEx graphics)
		{
			// Only in the non-vertical case do titles need margin room.
			if (owner.IsScrollableFor(scaleInfo))
				return;
			int width = 0;
			foreach (CustomGridLine line in this)
			{
				if (!line.HasTitle)
					continue;
				SizeF size = graphics.MeasureString(line.Title.Text, line.Title.Font, 0, false);
				// The widest title plus a gap on each side: a width of 40.3 gives 41 + 4 = 45.
				width = Math.Max(width, (int)Math.Ceiling(size.Width) + TitleGap * 2);
			}
			if (width == 0)
				return;
			// The room goes to the right margin when the axis affects the left margin, and to the
			// left margin otherwise.
			RepaintFlags side = (owner.AffectedMargins & RepaintFlags.LeftMargin) != 0 ? RepaintFlags.RightMargin : RepaintFlags.LeftMargin;
			RectangleLayout.AdjustForMargin(ref rect, side, width);
		}
	}
}
