/*
 * Tests the chart's layout, hit testing, highlighting and legend by painting small bar charts to
 * bitmaps and checking pixels and rectangles. BarChart builds a fixed 400 by 300 chart with two
 * series, and Paint renders it and returns the bitmap. InBar computes a point inside a given bar
 * from the pane rectangle, which the tests read after a paint. Mouse input is sent straight
 * through IDisplayAmbient.DispatchMouseMessage; tests that need real layout passes show a form and
 * pump its messages.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class FrameTests
	{
		private static Chart BarChart()
		{
			// Values are 10(s + 1) + 5p, so series 0 holds 10, 15, 20 and series 1 holds 20, 25,
			// 30.
			Chart chart = LicensedChart.Create(400, 300);
			chart.Gallery = Gallery.Bar;
			chart.Data.Series = 2;
			chart.Data.Points = 3;
			for (int s = 0; s < 2; s++)
			{
				for (int p = 0; p < 3; p++)
					chart.Data[s, p] = 10 * (s + 1) + 5 * p;
			}
			return chart;
		}

		private static Bitmap Paint(Chart chart)
		{
			// Painting also lays out the panes, legend and titles whose rectangles the tests read
			// afterwards.
			Bitmap bitmap = new Bitmap(400, 300);
			chart.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
			return bitmap;
		}

		// the middle of the bar of a series at a point, a little above the X axis
		private static Point InBar(Rectangle plot, int series, int point)
		{
			// Assumes three equal categories, with series 0 left of centre and series 1 right of
			// it by an eighth of a category. For a plot 300 wide at X 50, series 1 at point 2
			// gives 50 + 200 + 50 + 12 = 312.
			int category = plot.Width / 3;
			return new Point(plot.X + category * point + category / 2 + (series == 0 ? -category / 8 : category / 8), plot.Bottom - 5);
		}

		[Fact]
		public void LegendDockedRightAndTitleOnTopShrinkThePlotArea()
		{
			Chart plain = BarChart();
			// A reference layout with no legend; its plot rectangle is the baseline for the shifts
			// checked below.
			plain.LegendBox.Visible = false;
			Paint(plain);
			Rectangle bare = plain.Panes[0].BoundingRectangle;

			Chart chart = BarChart();
			chart.Series[0].Text = "Sales";
			chart.Series[1].Text = "Costs";
			Font font = new Font(FontFamily.GenericSansSerif, 30);
			chart.Titles.Add(new TitleDockable("Quarterly"));
			chart.Titles[0].Font = font;
			Paint(chart);
			Rectangle plot = chart.Panes[0].BoundingRectangle;
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;

			// The legend reaches 30 pixels past where the bare plot ended, and a 10-pixel gap
			// separates it from the plot. The title pushes the top down by about its font height
			// plus 4, while left and bottom stay put.
			Assert.Equal(bare.Right + 30, legend.Right);
			Assert.Equal(legend.Left - 10, plot.Right);
			Assert.InRange(plot.Top - 4, (int)font.GetHeight(), (int)font.GetHeight() + 10);
			Assert.Equal(bare.Left, plot.Left);
			Assert.Equal(bare.Bottom, plot.Bottom);

			// without the title the plot grows back; a margin set on the chart is kept
			chart.Titles.Clear();
			chart.PlotAreaMargin.Left = 75;
			Paint(chart);
			plot = chart.Panes[0].BoundingRectangle;
			// With the title gone, the top returns to the baseline, and the left margin of 75 puts
			// the plot 40 pixels right of the baseline.
			Assert.Equal(bare.Top, plot.Top);
			Assert.Equal(bare.Left + 40, plot.Left);
		}

		[Fact]
		public void HitTestOnABarFindsItsSeriesAndPoint()
		{
			Chart chart = BarChart();
			Paint(chart);
			Rectangle plot = chart.Panes[0].BoundingRectangle;

			// Series 1 at point 2 is the tallest bar, with value 30.
			Point bar = InBar(plot, 1, 2);
			HitTestEventArgs hit = chart.HitTest(bar.X, bar.Y);
			Assert.Equal(HitType.Point, hit.HitType);
			Assert.Equal(1, hit.Series);
			Assert.Equal(2, hit.Point);

			Point low = InBar(plot, 0, 0);
			// Two pixels below the plot top is above the shortest bar, value 10, so the test
			// expects no point and series -1.
			HitTestEventArgs above = chart.HitTest(low.X, plot.Top + 2);
			Assert.NotEqual(HitType.Point, above.HitType);
			Assert.Equal(-1, above.Series);
		}

		[Fact]
		public void MouseOverABarDimsTheOtherSeries()
		{
			Chart chart = BarChart();
			chart.ToolTips = false;
			Bitmap before = Paint(chart);
			Rectangle plot = chart.Panes[0].BoundingRectangle;
			Point first = InBar(plot, 0, 1);
			Point second = InBar(plot, 1, 1);

			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseMove, new MouseEventArgs(MouseButtons.None, 0, first.X, first.Y, 0));
			// Moving over series 0 at point 1 starts highlighting.
			Assert.True(chart.Highlight.IsHighlighting);
			Bitmap after = Paint(chart);

			// The hovered bar keeps its colour while the other series' bar turns brighter, which
			// is how dimming shows in the pixels.
			Assert.Equal(before.GetPixel(first.X, first.Y), after.GetPixel(first.X, first.Y));
			Color dimmed = after.GetPixel(second.X, second.Y);
			Assert.NotEqual(before.GetPixel(second.X, second.Y), dimmed);
			Assert.True(dimmed.GetBrightness() > before.GetPixel(second.X, second.Y).GetBrightness());

			// the mouse leaving the chart after that paint takes the dimming away
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseLeave, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
			Assert.False(chart.Highlight.IsHighlighting);

			// after a click on the border, which no bar has, a legend item takes the mouse from the bar hovered
			chart.Series[1].Text = "Costs";
			Paint(chart);
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;
			Point key = new Point(legend.Left + legend.Width / 2, legend.Top);
			while (chart.HitTest(key.X, key.Y).HitType != HitType.LegendBox)
				key.Y++;
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseDown, new MouseEventArgs(MouseButtons.Left, 1, first.X, 2, 0));
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseUp, new MouseEventArgs(MouseButtons.Left, 1, first.X, 2, 0));
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseMove, new MouseEventArgs(MouseButtons.None, 0, first.X, first.Y, 0));
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseMove, new MouseEventArgs(MouseButtons.None, 0, key.X, key.Y, 0));
			// After the border click and two moves, first over the bar and then onto the legend
			// key, highlighting is still on.
			Assert.True(chart.Highlight.IsHighlighting);
		}

		[Fact]
		public void MouseOverALegendItemLeavesTheGridHeaderUndimmed()
		{
			Chart chart = BarChart();
			chart.ToolTips = false;
			chart.Series[0].Text = "Sales";
			chart.Series[1].Text = "Costs";
			chart.DataGrid.Visible = true;
			// DimText lets highlighting dim the grid text, so the test checks that the header
			// escapes it.
			chart.DataGrid.Highlight.DimText = true;
			Bitmap before = Paint(chart);
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;
			Point key = new Point(legend.Left + legend.Width / 2, legend.Top);
			while (chart.HitTest(key.X, key.Y).HitType != HitType.LegendBox)
				key.Y++;
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseMove, new MouseEventArgs(MouseButtons.None, 0, key.X, key.Y, 0));
			Assert.True(chart.Highlight.IsHighlighting);
			Bitmap after = Paint(chart);

			// the header row, painted after the dimmed name of the last series, keeps its colours
			Rectangle grid = ((IDockableBar)chart.DataGrid).ClientRectangle;
			// The top third of the grid, less two rows, is taken as the header row and must match
			// pixel for pixel.
			for (int y = grid.Top; y < grid.Top + grid.Height / 3 - 2; y++)
			{
				for (int x = grid.Left; x < grid.Right; x++)
					Assert.Equal(before.GetPixel(x, y), after.GetPixel(x, y));
			}
		}

		[Fact]
		public void LegendBoxPaintsTheKeysInTheSeriesColours()
		{
			Chart chart = BarChart();
			chart.Series[0].Text = "Sales";
			chart.Series[1].Text = "Costs";
			Bitmap bitmap = Paint(chart);
			Rectangle plot = chart.Panes[0].BoundingRectangle;
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;

			// Takes each series' bar colour from the painted bitmap and requires an exact match
			// somewhere inside the legend rectangle.
			for (int s = 0; s < 2; s++)
			{
				Point bar = InBar(plot, s, 0);
				Color colour = bitmap.GetPixel(bar.X, bar.Y);
				bool found = false;
				for (int x = legend.Left; x < legend.Right && !found; x++)
				{
					for (int y = legend.Top; y < legend.Bottom && !found; y++)
						found = bitmap.GetPixel(x, y) == colour;
				}
				Assert.True(found, "no key of series " + s);
			}
		}

		[Fact]
		public void LegendListsTheTitledSeriesAndHitTestFindsThem()
		{
			Chart chart = BarChart();
			chart.Series[1].Text = "Costs";
			Paint(chart);
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;

			// Only series 1 has a title, so every legend row the hit test finds belongs to series
			// 1, and at least one row must be found.
			int hits = 0;
			for (int y = legend.Top; y < legend.Bottom; y++)
			{
				HitTestEventArgs hit = chart.HitTest(legend.Left + legend.Width / 2, y);
				if (hit.HitType != HitType.LegendBox)
					continue;
				hits++;
				Assert.Equal(1, hit.Series);
			}
			Assert.NotEqual(0, hits);

			// the pixels of the painted legend that match, where the legend's hit test finds only the given series (-1: any)
			Func<Chart, int, Func<Color, bool>, int> inLegend = (painted, series, match) =>
			{
				// Paints again and counts matching pixels over the whole legend box. When a series
				// is given, each legend hit in the centre column must report that series.
				Bitmap bitmap = Paint(painted);
				Rectangle box = ((IDockableBar)painted.LegendBox).ClientRectangle;
				int count = 0;
				for (int y = box.Top; y < box.Bottom; y++)
				{
					HitTestEventArgs hit = painted.HitTest(box.Left + box.Width / 2, y);
					if (series >= 0 && hit.HitType == HitType.LegendBox)
						Assert.Equal(series, hit.Series);
					for (int x = box.Left; x < box.Right; x++)
						count += match(bitmap.GetPixel(x, y)) ? 1 : 0;
				}
				return count;
			};
			// Loose colour bounds, so anti-aliased text still counts as lime or fuchsia.
			Func<Color, bool> lime = colour => colour.G > 160 && colour.R < 100 && colour.B < 100;
			Func<Color, bool> fuchsia = colour => colour.R > 160 && colour.G < 100 && colour.B > 160;
			chart.Series[0].Text = "Sales";
			// With series 1 hidden from the legend and series 0 shown in lime, lime pixels appear
			// and only series 0 answers the hit test.
			chart.LegendBox.ItemAttributes[(ILegendBoxItemCollection)chart.Series, 1].Visible = false;
			chart.LegendBox.ItemAttributes[(ILegendBoxItemCollection)chart.Series, 0].TextColor = Color.Lime;
			Assert.NotEqual(0, inLegend(chart, 0, lime));

			// attributes set on the whole collection reach its items
			chart.LegendBox.ItemAttributes[(ILegendBoxItemCollection)chart.Series, 1].Visible = true;
			// TextColor set on the whole collection still colours the text. Passing -1 skips the
			// series check, since both series are listed.
			chart.LegendBox.ItemAttributes[(ILegendBoxItemCollection)chart.Series].TextColor = Color.Fuchsia;
			Assert.NotEqual(0, inLegend(chart, -1, fuchsia));

			// a chart file puts back the item attributes it holds and drops the chart's own, also a file that sets no gallery
			Chart saved = LicensedChart.Create(400, 300);
			saved.Data.Series = 2;
			saved.Data.Points = 3;
			saved.Series[0].Text = "Sales";
			saved.Series[1].Text = "Costs";
			saved.LegendBox.ItemAttributes[(ILegendBoxItemCollection)saved.Series, 0].Visible = false;
			MemoryStream file = new MemoryStream();
			saved.Export(FileFormat.Binary, file);
			Chart copy = BarChart();
			copy.LegendBox.ItemAttributes[(ILegendBoxItemCollection)copy.Series].TextColor = Color.Fuchsia;
			copy.Import(FileFormat.Binary, new MemoryStream(file.ToArray()));
			Assert.Equal(0, inLegend(copy, 1, fuchsia));

			// a title set on a shown chart, longer to a section or new to a grid line, widens the legend
			using (Form form = new Form())
			{
				// A real form makes layout run through the message loop, and DoEvents lets each
				// title change re-lay out the chart before the width is compared.
				Chart shown = BarChart();
				AxisSection section = new AxisSection(12, 14, Color.Yellow);
				section.Title.Text = "Band";
				shown.AxisY.Sections.Add(section);
				shown.AxisY.CustomGridLines.Add(new CustomGridLine(20));
				form.ClientSize = shown.Size;
				form.Controls.Add(shown);
				form.Show();
				foreach (Title title in new[] { section.Title, shown.AxisY.CustomGridLines[0].Title })
				{
					Application.DoEvents();
					int width = ((IDockableBar)shown.LegendBox).ClientRectangle.Width;
					// The section title grows from Band to a longer text, while the grid line
					// title goes from unset to text.
					title.Text = title == section.Title ? "Target for Q4" : "Target for Q4 and Q1";
					Application.DoEvents();
					Assert.True(((IDockableBar)shown.LegendBox).ClientRectangle.Width > width, title.Text);
				}
			}
		}

		[Fact]
		public void AxisAndPaneTitlesSettleAndThePaneTitleLiesLevelOverItsPane()
		{
			using (Form form = new Form())
			{
				// Series 1 moves to a second pane, and both titles are set after the form is
				// shown, so layout has to settle through the message loop.
				Chart chart = BarChart();
				chart.Panes.Add(new Pane());
				chart.Series[1].Pane = chart.Panes[1];
				form.ClientSize = chart.Size;
				form.Controls.Add(chart);
				int paints = 0;
				// a layout that asks for one more paint each time repaints for ever: hiding the chart ends it
				chart.PrePaint += (sender, e) => { if (++paints == 30) chart.Visible = false; };
				form.Show();
				chart.AxisY.Title.Text = "Sales";
				chart.Panes[1].Title.Text = "Volume";
				for (int i = 0; i < 50; i++)
					Application.DoEvents();
				// Fifty DoEvents rounds give the layout time to settle; more than five paints
				// counts as a repaint loop.
				Assert.InRange(paints, 1, 5);

				// The strip from just below pane 0 down to pane 1 holds pane 1's title. Its dark
				// ink must be more than three times wider than tall, so the text lies level.
				Rectangle ink = Ink(Paint(chart), Rectangle.FromLTRB(chart.Panes[1].BoundingRectangle.Left, chart.Panes[0].BoundingRectangle.Bottom + 3, chart.Panes[1].BoundingRectangle.Right, chart.Panes[1].BoundingRectangle.Top));
				Assert.True(ink.Width > 3 * ink.Height, ink.ToString());

				// a horizontal chart sets its panes side by side: the title turns in the tall strip between them
				chart.Gallery = Gallery.Gantt;
				// Gantt places pane 1 to the left of pane 0. The ink in the strip between them
				// must be more than three times taller than wide, so the title is turned.
				ink = Ink(Paint(chart), Rectangle.FromLTRB(chart.Panes[1].BoundingRectangle.Right, chart.Panes[1].BoundingRectangle.Top, chart.Panes[0].BoundingRectangle.Left - 3, chart.Panes[1].BoundingRectangle.Bottom));
				Assert.True(ink.Height > 3 * ink.Width, ink.ToString());
			}
		}

		// the bounds of the dark pixels in a strip
		private static Rectangle Ink(Bitmap bitmap, Rectangle strip)
		{
			// Stays empty when no pixel is darker than 0.3 brightness. Otherwise the union grows
			// to cover each dark pixel found.
			Rectangle ink = Rectangle.Empty;
			for (int x = strip.Left; x < strip.Right; x++)
			{
				for (int y = strip.Top; y < strip.Bottom; y++)
				{
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.3f)
						ink = ink.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(ink, new Rectangle(x, y, 1, 1));
				}
			}
			return ink;
		}
	}
}
