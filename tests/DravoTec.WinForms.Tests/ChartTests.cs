/*
 * Paints each chart into a bitmap with DrawToBitmap and counts pixels of a known colour, column by
 * column, to check what was drawn: bar heights against their data, licence messages, markers
 * painted by the application and crosshairs. Hit tests and mouse messages sent through
 * IDisplayAmbient read the layout of the last paint, so each test paints before it probes with the
 * mouse. Most charts come from LicensedChart.Create, and the licence tests switch the licence with
 * the static UseContext and SetLicenseString calls. Sharing the "Chart" collection with
 * CommandTests makes xUnit run these tests one after another, so the static licence settings of
 * one test never overlap another's.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Drawing;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class ChartTests
	{
		/// <summary>
		/// Draws the whole chart into a new bitmap of the chart's size. The caller owns the bitmap,
		/// which is why every caller either wraps it in using or disposes it at once.
		/// </summary>
		private static Bitmap Paint(Chart chart)
		{
			Bitmap bitmap = new Bitmap(chart.Width, chart.Height);
			chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
			return bitmap;
		}

		// The height in pixels of the run of the given colour in the column x.
		private static int ColumnHeight(Bitmap bitmap, int x, Color color)
		{
			// Counts matching pixels anywhere in the column, so any shape of the same colour adds
			// in. Comparing ToArgb values instead of the Color structs matters because Color
			// equality also compares names, and Color.Lime would not equal an ARGB pixel read back
			// from the bitmap.
			int count = 0;
			for (int y = 0; y < bitmap.Height; y++)
			{
				if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
					count++;
			}
			return count;
		}

		[Fact]
		public void WithoutALicenceTheChartIsNotCreated()
		{
			// With a null context, the constructor itself throws, so no chart object exists to
			// test further.
			LicensedChart.UseContext(null);
			Assert.Throws<LicenseException>(() => new Chart());
		}

		[Fact]
		public void BarsArePaintedWithTheHeightsAndColoursOfTheData()
		{
			Chart chart = LicensedChart.Create(400, 300);
			chart.Gallery = Gallery.Bar;
			chart.LegendBox.Visible = false;
			chart.Data.Series = 1;
			chart.Data.Points = 3;
			chart.Data[0, 0] = 10;
			chart.Data[0, 1] = 20;
			chart.Data[0, 2] = 40;
			// Pinning the Y axis to 0..40 makes each bar's pixel height proportional to its value,
			// so 20 and 40 must paint two and four times the height of 10.
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 40;
			// An unusual red that nothing else on the chart uses, so ColumnHeight picks up only
			// the bars.
			chart.Series[0].Color = Color.FromArgb(200, 30, 40);

			// no gallery leaves the plot blank, and the bars come back with Bar
			chart.Gallery = Gallery.None;
			using (Bitmap blank = Paint(chart))
				Assert.Equal(0, ColumnHeight(blank, blank.Width / 2, chart.Series[0].Color));
			// With nothing plotted, a hit test at the centre must find only background.
			Assert.Equal(HitType.Background, chart.HitTest(chart.Width / 2, chart.Height / 2).HitType);
			// a series' own Bar has no axes to draw on with no gallery, an undefined one or Pie: it paints nothing
			chart.Series[0].Gallery = Gallery.Bar;
			foreach (Gallery gallery in new[] { Gallery.None, (Gallery)99, Gallery.Pie })
			{
				// Each gallery is painted before its hit test, so the test reads that gallery's
				// own layout.
				chart.Gallery = gallery;
				using (Bitmap blank = Paint(chart))
					Assert.Equal(0, ColumnHeight(blank, blank.Width / 2, chart.Series[0].Color));
				Assert.Equal(HitType.Background, chart.HitTest(chart.Width / 2, chart.Height / 2).HitType);
			}
			// with no data of its own, the chart shows its sample data with no gallery too, and its bars once it has Bar
			Chart sample = LicensedChart.Create(400, 300);
			sample.Gallery = Gallery.None;
			Paint(sample).Dispose();
			sample.Gallery = Gallery.Bar;
			Paint(sample).Dispose();
			// After the Bar paint, the centre of the sample chart holds something other than
			// background.
			Assert.NotEqual(HitType.Background, sample.HitTest(sample.Width / 2, sample.Height / 2).HitType);
			// Bar comes back for the whole chart, while the series' own Bar set above stays in
			// place.
			chart.Gallery = Gallery.Bar;

			using (Bitmap bitmap = Paint(chart))
			{
				int[] heights = new int[3];
				int column = 0;
				// Scans left to right: the first coloured column of a bar gives that bar's height,
				// then x is moved past the bar's last coloured column so each bar is counted once;
				// the scan stops after three bars.
				for (int x = 0; x < bitmap.Width && column < 3; x++)
				{
					int height = ColumnHeight(bitmap, x, chart.Series[0].Color);
					if (height == 0)
						continue;
					heights[column++] = height;
					while (x < bitmap.Width && ColumnHeight(bitmap, x, chart.Series[0].Color) > 0)
						x++;
				}
				Assert.Equal(3, column);
				// A few pixels of slack absorb rounding at the bar ends: with heights[0] = 50,
				// heights[1] must lie in 97..103 and heights[2] in 196..204.
				Assert.InRange(heights[1], 2 * heights[0] - 3, 2 * heights[0] + 3);
				Assert.InRange(heights[2], 4 * heights[0] - 4, 4 * heights[0] + 4);
			}
			// a series' own Lines in its cell of a Doughnut paints nothing either, and the mouse over it finds nothing
			chart.Data.Series = 2;
			chart.Gallery = Gallery.Doughnut;
			chart.Series[1].Gallery = Gallery.Lines;
			Paint(chart).Dispose();
			// Probes the right half at mid-height after the Doughnut paint, where the hit must
			// still be background.
			Assert.Equal(HitType.Background, chart.HitTest(chart.Width * 3 / 4, chart.Height / 2).HitType);
		}

		[Fact]
		public void AKeyThatFailsVerificationShowsTheLicenceMessageInsteadOfTheData()
		{
			// With the context cleared, the chart is built from the licence string alone: unlike
			// the null context above, a key that fails verification still yields a chart, only
			// with IsValidLicense false.
			LicensedChart.UseContext(null);
			Chart.SetLicenseString("not a licence key");
			Chart chart = new Chart();
			chart.Size = new Size(300, 200);
			chart.Gallery = Gallery.Bar;
			chart.LegendBox.Visible = false;
			chart.Data.Series = 1;
			chart.Data.Points = 2;
			chart.Data[0, 0] = 5;
			chart.Data[0, 1] = 7;
			chart.Series[0].Color = Color.FromArgb(200, 30, 40);

			Assert.False(chart.IsValidLicense);
			using (Bitmap bitmap = Paint(chart))
			{
				// Samples every second column, and each must hold no series colour. Dark pixels in
				// a 16-row band around the vertical middle are counted as the licence message
				// text.
				int message = 0;
				for (int x = 0; x < bitmap.Width; x += 2)
				{
					Assert.Equal(0, ColumnHeight(bitmap, x, chart.Series[0].Color));
					for (int y = bitmap.Height / 2 - 8; y < bitmap.Height / 2 + 8; y++)
						message += bitmap.GetPixel(x, y).GetBrightness() < 0.5f ? 1 : 0;
				}
				Assert.True(message > 0);
			}
			// Resets the licence string so later charts in this collection are not built with the
			// failing key.
			Chart.SetLicenseString(null);

			// a saved evaluation key paints the data with only its own text under the chart; an expired one its message
			foreach (string expires in new[] { "2099-12-31", "2001-01-01" })
			{
				// The context is Base64 of UTF-8 key/value pairs naming the chart type and an
				// expiry. One expiry lies far ahead and one in the past, and only the first gives
				// a valid licence.
				LicensedChart.UseContext(Convert.ToBase64String(Encoding.UTF8.GetBytes("Type=DravoTec.WinForms.Chart;Expires=" + expires)));
				chart = new Chart();
				chart.Size = new Size(400, 300);
				chart.Gallery = Gallery.Bar;
				chart.LegendBox.Visible = false;
				// With no series or point counts set, writing a single value is enough for red
				// bars whenever the data is painted.
				chart.Data[0, 0] = 5;
				chart.Series[0].Color = Color.FromArgb(200, 30, 40);
				bool evaluation = expires == "2099-12-31";
				Assert.Equal(evaluation, chart.IsValidLicense);
				using (Bitmap bitmap = Paint(chart))
				{
					// red sums series-coloured pixels, edge counts dark pixels on the bottom row,
					// message counts the middle band, and sides counts two strips about 30 pixels
					// wide near the left and right edges, 4 to 20 rows above the bottom.
					int red = 0, message = 0, sides = 0, edge = 0;
					for (int x = 0; x < bitmap.Width; x += 2)
					{
						red += ColumnHeight(bitmap, x, chart.Series[0].Color);
						edge += bitmap.GetPixel(x, bitmap.Height - 1).GetBrightness() < 0.5f ? 1 : 0;
						for (int y = bitmap.Height / 2 - 8; y < bitmap.Height / 2 + 8; y++)
							message += bitmap.GetPixel(x, y).GetBrightness() < 0.5f ? 1 : 0;
						for (int y = bitmap.Height - 20; y < bitmap.Height - 4 && (x >= 10 && x < 40 || x > 360 && x < 390); y++)
							sides += bitmap.GetPixel(x, y).GetBrightness() < 0.5f ? 1 : 0;
					}
					Assert.Equal(evaluation, red > 0);
					// the text under the chart stands inside the border, off the chart's last row
					Assert.Equal(0, edge);
					// The valid evaluation key keeps dark text out of the lower side strips; the
					// expired key must show its message in the middle band.
					if (evaluation)
						Assert.Equal(0, sides);
					else
						Assert.True(message > 0);
				}
			}

			// zoomed in a shown form, the expired chart asks for no other paint after one
			chart.Data.Series = 2;
			chart.Data.Points = 6;
			// The chart kept from the last loop pass carries the expired key; it gets two series
			// of six points and zooms X from 2 to 5.
			chart.AxisX.Zoom(2, 5);
			using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
			{
				form.ClientSize = chart.Size;
				form.Controls.Add(chart);
				form.Show();
				// The first paint after showing may invalidate. The handler is attached only after
				// that paint, so asked counts the invalidations of the second paint alone.
				Paint(chart).Dispose();
				int asked = 0;
				chart.Invalidated += (sender, e) => asked++;
				Paint(chart).Dispose();
				Assert.Equal(0, asked);
				// Pumps the shown form's pending messages before the undo and redo steps.
				System.Windows.Forms.Application.DoEvents();

				// after an undo and a redo, a click on the chart opens the licence's option dialog once
				chart.UndoRedo.BeginOperation();
				chart.Gallery = Gallery.Lines;
				chart.UndoRedo.EndOperation("Gallery");
				chart.UndoRedo.Undo();
				Paint(chart).Dispose();
				chart.UndoRedo.Redo();
				Paint(chart).Dispose();
				int dialogs = 0;
				// The click below blocks inside a modal dialog. A WinForms timer still ticks in
				// that dialog's message loop, so on each tick it closes the first modal form it
				// finds and counts it; a second dialog would be counted on a later tick.
				using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
				{
					timer.Tick += (sender, e) =>
					{
						foreach (System.Windows.Forms.Form open in System.Windows.Forms.Application.OpenForms)
						{
							if (open.Modal)
							{
								dialogs++;
								open.Close();
								break;
							}
						}
					};
					timer.Start();
					// OnMouseDown is protected on Control, so reflection invokes it directly with
					// a left click at (10, 10).
					typeof(System.Windows.Forms.Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(chart, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 10, 10, 0) });
				}
				// The timer is stopped and disposed when its using block ends, so dialogs is final
				// here.
				Assert.Equal(1, dialogs);
			}
		}

		[Fact]
		public void MarkerEventsLetTheApplicationPaintThePointMarkers()
		{
			Chart chart = LicensedChart.Create(300, 200);
			chart.Gallery = Gallery.Lines;
			chart.LegendBox.Visible = false;
			chart.Data.Series = 1;
			chart.Data.Points = 3;
			chart.Data[0, 0] = 1;
			chart.Data[0, 1] = 2;
			chart.Data[0, 2] = 3;
			int painted = 0;
			// The handler paints a 7-by-7 lime square centred on each point and sets Handled;
			// PaintMarker still fires once per point, and those calls are counted in painted.
			chart.PrePaintMarker += (sender, e) =>
			{
				e.Graphics.FillRectangle(Brushes.Lime, e.Position.X - 3, e.Position.Y - 3, 7, 7);
				e.Handled = true;
			};
			chart.PaintMarker += (sender, e) => painted++;

			using (Bitmap bitmap = Paint(chart))
			{
				int lime = 0;
				for (int x = 0; x < bitmap.Width; x++)
					lime += ColumnHeight(bitmap, x, Color.Lime);
				// Each square covers 49 pixels, so three markers give at most 147. The lower bound
				// of 120 allows up to nine pixels per square to be covered or clipped.
				Assert.InRange(lime, 3 * 40, 3 * 49);
			}
			Assert.Equal(3, painted);
		}

		[Fact]
		public void HoveringAPointAsksForItsTipWithTheFormatExpanded()
		{
			Chart chart = LicensedChart.Create(300, 200);
			chart.Gallery = Gallery.Bar;
			chart.LegendBox.Visible = false;
			chart.ToolTipFormat = "Value %v";
			chart.Data.Series = 1;
			chart.Data.Points = 3;
			chart.Data[0, 0] = 10;
			chart.Data[0, 1] = 30;
			chart.Data[0, 2] = 20;
			chart.Series[0].Color = Color.FromArgb(200, 30, 40);
			string tip = null;
			int tipPoint = -1;
			// %v in ToolTipFormat expands to the point's value, so hovering the second bar (value
			// 30) must hand the handler "Value 30" and point index 1. The handler clears e.Text
			// after recording it.
			chart.GetTip += (sender, e) =>
			{
				tip = e.Text;
				tipPoint = e.Point;
				e.Text = null;
			};

			Point inBar = Point.Empty;
			using (Bitmap bitmap = Paint(chart))
			{
				int bars = 0;
				// Finds the second bar's first coloured column and aims 3 pixels inside it at
				// mid-height, which the tallest bar is expected to reach.
				for (int x = 0; x < bitmap.Width && inBar.IsEmpty; x++)
				{
					if (ColumnHeight(bitmap, x, chart.Series[0].Color) == 0)
						continue;
					if (++bars == 2)
						inBar = new Point(x + 3, bitmap.Height / 2);
					while (ColumnHeight(bitmap, x, chart.Series[0].Color) > 0)
						x++;
				}
			}
			((DravoTec.WinForms.Internal.IDisplayAmbient)chart).DispatchMouseMessage(DravoTec.WinForms.Internal.DockableBarMouseMessage.MouseMove, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, inBar.X, inBar.Y, 0));

			Assert.Equal("Value 30", tip);
			Assert.Equal(1, tipPoint);
		}

		[Fact]
		public void HitTestAlongALineFindsThePointItsSegmentStartsAt()
		{
			Chart chart = LicensedChart.Create(400, 300);
			chart.Gallery = Gallery.Lines;
			chart.LegendBox.Visible = false;
			chart.Data.Series = 1;
			chart.Data.Points = 4;
			for (int p = 0; p < 4; p++)
				chart.Data[0, p] = 10;
			// Painting first gives the axes the pixel scales that ValueToPixel and HitTest read.
			Paint(chart).Dispose();

			int y = chart.AxisY.ValueToPixel(10);
			for (int p = 0; p < 3; p++)
			{
				// X values count points from 1, so ValueToPixel(p + 1) is point p. Twenty pixels
				// to its right on the flat line at 10 lies on the segment from p to p + 1, and the
				// hit must name point p.
				HitTestEventArgs hit = chart.HitTest(chart.AxisX.ValueToPixel(p + 1) + 20, y);
				Assert.Equal(0, hit.Series);
				Assert.Equal(p, hit.Point);
			}
		}

		[Fact]
		public void CrosshairsFollowTheMouseAcrossThePlotArea()
		{
			Chart chart = LicensedChart.Create(300, 200);
			chart.LegendBox.Visible = false;
			// The crosshair lines are drawn in ForeColor, set to magenta so they can be counted.
			chart.Crosshairs = true;
			chart.ForeColor = Color.Magenta;
			chart.Data.Series = 1;
			chart.Data.Points = 3;
			Paint(chart).Dispose();
			// The pane's bounding rectangle is read after a paint, once the layout exists.
			Rectangle plot = chart.Panes[0].BoundingRectangle;
			Point mouse = new Point(plot.Left + plot.Width / 3, plot.Top + plot.Height / 2);

			((DravoTec.WinForms.Internal.IDisplayAmbient)chart).DispatchMouseMessage(DravoTec.WinForms.Internal.DockableBarMouseMessage.MouseMove, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, mouse.X, mouse.Y, 0));

			using (Bitmap bitmap = Paint(chart))
			{
				int across = 0;
				for (int x = plot.Left; x < plot.Right; x++)
				{
					if (bitmap.GetPixel(x, mouse.Y).ToArgb() == Color.Magenta.ToArgb())
						across++;
				}
				// The horizontal line must cover at least a third of the plot width on the mouse's
				// row, and the vertical line at least a third of the plot height in the mouse's
				// column.
				Assert.InRange(across, plot.Width / 3, plot.Width);
				Assert.True(ColumnHeight(bitmap, mouse.X, Color.Magenta) >= plot.Height / 3);
			}

			// after that paint, a move into the border strip leaves the plot area and takes the lines away
			((DravoTec.WinForms.Internal.IDisplayAmbient)chart).DispatchMouseMessage(DravoTec.WinForms.Internal.DockableBarMouseMessage.MouseMove, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, 1, mouse.Y, 0));
			// At x = 1 the mouse is outside the plot, so the mouse's former column must hold no
			// magenta at all.
			using (Bitmap bitmap = Paint(chart))
				Assert.Equal(0, ColumnHeight(bitmap, mouse.X, Color.Magenta));
		}
	}
}
