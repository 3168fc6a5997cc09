/*
 * Paints charts of several galleries into bitmaps and checks what is drawn by counting pixels of a
 * chosen colour. ChartOf builds a chart with one series of values and no legend, Paint renders it
 * at its own size through DrawToBitmap, and Count tallies exact ARGB matches over a band of
 * columns. Each test gives a series, point or label the colour First or Second, sets or changes
 * data, then paints and compares counts or single pixels with where the chart's own mapping
 * methods say the shapes lie. The xUnit collection attribute makes these tests run one after
 * another with the other classes in the same collection.
 */
using System.Drawing;
using System.Globalization;
using System.Threading;
using DravoTec.WinForms.Galleries;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class GalleryPaintTests
	{
		/// <summary>
		/// Count compares exact ARGB values, so only pixels painted in exactly these colours are
		/// counted and blended edge pixels are left out; the two colours are far apart, so reddish
		/// and bluish checks also tell them apart.
		/// </summary>
		private static readonly Color First = Color.FromArgb(200, 30, 40);
		private static readonly Color Second = Color.FromArgb(30, 60, 200);

		/// <summary>
		/// Data.Series is set before Points and the values are written to series 0; with no values
		/// the chart has zero points, and a test can set Points afterwards; the legend is hidden so
		/// its swatches add no pixels of the series colours to a count.
		/// </summary>
		private static Chart ChartOf(Gallery gallery, params double[] values)
		{
			Chart chart = LicensedChart.Create(400, 300);
			chart.Gallery = gallery;
			chart.LegendBox.Visible = false;
			chart.Data.Series = 1;
			chart.Data.Points = values.Length;
			for (int p = 0; p < values.Length; p++)
				chart.Data[0, p] = values[p];
			return chart;
		}

		/// <summary>
		/// The caller owns the returned bitmap; most tests dispose it with a using block.
		/// </summary>
		private static Bitmap Paint(Chart chart)
		{
			Bitmap bitmap = new Bitmap(chart.Width, chart.Height);
			chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
			return bitmap;
		}

		/// <summary>
		/// Counts columns x0 up to but not including x1 over every row, so Count(b, c, x, x + 1)
		/// counts one column; the range must lie inside the bitmap, or GetPixel throws.
		/// </summary>
		private static int Count(Bitmap bitmap, Color color, int x0, int x1)
		{
			int count = 0;
			for (int x = x0; x < x1; x++)
			{
				for (int y = 0; y < bitmap.Height; y++)
				{
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						count++;
				}
			}
			return count;
		}

		[Fact]
		public void PieSlicesShareTheirValuesAndAreaFillsDownToTheAxis()
		{
			// Values 1 and 3 should give the second slice three times the area of the first; 2.8
			// to 3.2 allows for rounding along the slice edges.
			Chart pie = ChartOf(Gallery.Pie, 1, 3);
			pie.Points[0, 0].Color = First;
			pie.Points[0, 1].Color = Second;
			using (Bitmap bitmap = Paint(pie))
			{
				int first = Count(bitmap, First, 0, bitmap.Width);
				int second = Count(bitmap, Second, 0, bitmap.Width);
				// Without this check a first slice of 0 pixels would let the range check pass as 0
				// in 0..0.
				Assert.True(first > 1000, "the first slice is painted in its colour");
				Assert.InRange(second, 2.8 * first, 3.2 * first);
			}

			// The axis is fixed at 0..40 and the middle value is 30, so the column under the peak
			// marker should be filled from the peak down to the pixel of value 0; the count may
			// fall 4 short of that height, or go 1 over, for the edges.
			Chart area = ChartOf(Gallery.Area, 10, 30, 10);
			area.AxisY.Min = 0;
			area.AxisY.Max = 40;
			area.Series[0].Color = First;
			using (Bitmap bitmap = Paint(area))
			{
				Point peak = area.MarkerToPixel(0, 1);
				int baseline = area.AxisY.ValueToPixel(0);
				int filled = Count(bitmap, First, peak.X, peak.X + 1);
				Assert.InRange(filled, baseline - peak.Y - 4, baseline - peak.Y + 1);
			}

			Chart curves = ChartOf(Gallery.CurveArea, 10, 10, 10);
			// Raising Series to 2 after ChartOf adds a second series above the first, and only it
			// is painted in Second, so the count checks a series other than the first.
			curves.Data.Series = 2;
			for (int p = 0; p < 3; p++)
				curves.Data[1, p] = 30;
			curves.Series[1].Color = Second;
			using (Bitmap bitmap = Paint(curves))
				Assert.True(Count(bitmap, Second, 0, bitmap.Width) > 1000, "every series of a curve area is painted");

			Chart bubble = ChartOf(Gallery.Bubble, 10, 20, 30, 40);
			bubble.Data.Series = 2;
			for (int p = 0; p < 4; p++)
				bubble.Data[1, p] = 1 << p;
			bubble.Series[0].Color = First;
			using (Bitmap bitmap = Paint(bubble))
			{
				Point center = bubble.MarkerToPixel(0, 3);
				Color color = bitmap.GetPixel(center.X, center.Y);
				// Pixel Y grows downward, so the centre of the point with value 40 must lie above
				// the pixel of 30; R more than 60 above B accepts First (R 200, B 40) with
				// shading.
				Assert.True(center.Y < bubble.AxisY.ValueToPixel(30) && color.R > color.B + 60, center + " " + color);
			}

			// The values sum to 100, so the axis maximum must reach at least 100, and the pixel
			// two rows below the last marker must be exactly First.
			Chart pareto = ChartOf(Gallery.Pareto, 50, 30, 10, 6, 4);
			pareto.Series[0].Color = First;
			using (Bitmap bitmap = Paint(pareto))
			{
				Point last = pareto.MarkerToPixel(0, 4);
				Assert.Equal(First.ToArgb(), bitmap.GetPixel(last.X, last.Y + 2).ToArgb());
				Assert.True(pareto.AxisY.Max >= 100, "the scale reaches the sum: " + pareto.AxisY.Max);
			}
		}

		[Fact]
		public void PointLabelsArePaintedOverEverySeries()
		{
			// Two series, 40 and 20 per point, with a long label format so labels are wide; only
			// the second series' labels are in Second, and the search looks in the 30 columns left
			// of the first series' second marker.
			Chart chart = ChartOf(Gallery.Bar, 40, 40);
			chart.Data.Series = 2;
			chart.Data[1, 0] = chart.Data[1, 1] = 20;
			chart.AllSeries.Volume = 100;
			chart.Series[0].Color = First;
			chart.AllSeries.PointLabels.Visible = true;
			chart.AllSeries.PointLabels.Format = "%v units sold in all of the shops";
			chart.Series[1].PointLabels.TextColor = Second;
			using (Bitmap bitmap = Paint(chart))
			{
				Point bar = chart.MarkerToPixel(0, 1);
				Assert.True(Count(bitmap, Second, bar.X - 30, bar.X) > 5, "the label of the second series lies over the next bar of the first");
			}

			// The same chart is painted again, now with the organizer placing the labels.
			chart.AllSeries.PointLabelOrganizer.Enabled = true;
			using (Bitmap bitmap = Paint(chart))
				Assert.True(Count(bitmap, Second, 0, bitmap.Width) > 20, "the organizer paints the labels");

			// a series that shows a marker every second point keeps its labels, and so does a format naming a field the data lacks
			chart.Series[1].MarkerStep = 2;
			// The data has no Region field.
			chart.AllSeries.PointLabels.Format = "%v units sold in %[Region]";
			using (Bitmap bitmap = Paint(chart))
				Assert.True(Count(bitmap, Second, 0, bitmap.Width) > 20, "the labels of the second series are painted");

			// the arranged label of a point hidden since is not painted again
			Chart arranged = ChartOf(Gallery.Bar, 10, 20, 30, 40);
			// Fixing the maximum keeps the scale the same in both paints, so the window taken from
			// the first paint still covers the same place after a point is hidden.
			arranged.AxisY.Max = 50;
			arranged.AllSeries.PointLabels.Visible = true;
			arranged.AllSeries.PointLabels.Font = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
			arranged.Series[0].PointLabels.TextColor = Second;
			arranged.AllSeries.PointLabelOrganizer.Enabled = true;
			arranged.AllSeries.PointLabelOrganizer.AutoArrange = true;
			// Kept from the first paint, before the point is hidden, so the second paint is
			// checked in the same 40-column window.
			Point last;
			using (Bitmap bitmap = Paint(arranged))
			{
				last = arranged.MarkerToPixel(0, 3);
				Assert.True(Count(bitmap, Second, last.X - 20, last.X + 20) > 20, "the last label is painted");
			}
			// Once point 3 is hidden, that window must hold no label pixel at all.
			arranged.Data[0, 3] = DataUnit.Hidden;
			using (Bitmap bitmap = Paint(arranged))
				Assert.Equal(0, Count(bitmap, Second, last.X - 20, last.X + 20));
		}

		[Fact]
		public void CompressedLineKeepsEachSegmentToItsOwnValues()
		{
			// ChartOf with no values gives zero points; 2000 points then share the 400-pixel
			// width, which CompressEqualX compresses, and the hidden point 1000 splits the line
			// into two segments.
			Chart chart = ChartOf(Gallery.Lines);
			chart.ExtraStyle |= ChartStyles.CompressEqualX;
			chart.Data.Points = 2000;
			for (int p = 0; p < 2000; p++)
				chart.Data[0, p] = 10;
			chart.Data[0, 0] = 90;
			chart.Data[0, 1000] = DataUnit.Hidden;
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 100;
			chart.Series[0].Color = First;
			using (Bitmap bitmap = Paint(chart))
			{
				// no stroke up to the first point's value where the second segment starts
				int y = chart.AxisY.ValueToPixel(70);
				for (int x = bitmap.Width / 4; x < bitmap.Width; x++)
					Assert.NotEqual(First.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
			}
		}

		[Fact]
		public void AHorizontalLineWithMorePointsThanPixelsRunsAlongItsValue()
		{
			// An array of 600 zeros gives 600 points, more than the chart's width in pixels.
			Chart chart = ChartOf(Gallery.Gantt, new double[600]);
			for (int p = 0; p < 600; p++)
				chart.Data[0, p] = 10;
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 40;
			chart.Series[0].Gallery = Gallery.Lines;
			chart.Series[0].Color = First;
			chart.ExtraStyle |= ChartStyles.CompressEqualX;
			using (Bitmap bitmap = Paint(chart))
			{
				// The value axis of this chart runs across, so ValueToPixel gives a column; the
				// line at 10 must cover more than 100 rows of it.
				int x = chart.AxisY.ValueToPixel(10);
				Assert.True(Count(bitmap, First, x, x + 1) > 100, "the line stands at its value across the plot");
			}
		}

		[Fact]
		public void ASurfaceTakesTheFirstSeriesColourFromEveryAngle()
		{
			// Three rising series; series 0 is First and series 2 is Second, so any bluish pixel
			// would mean another series' colour reached the surface.
			Chart chart = ChartOf(Gallery.Surface, 10, 13, 16, 19, 22);
			chart.Data.Series = 3;
			for (int p = 0; p < 5; p++)
			{
				chart.Data[1, p] = 15 + 3 * p;
				chart.Data[2, p] = 20 + 3 * p;
			}
			chart.Series[0].Color = First;
			chart.Series[2].Color = Second;
			// The check is repeated with AngleY at 0 and at 225.
			foreach (int angle in new[] { 0, 225 })
			{
				chart.View3D.AngleY = angle;
				int red = 0, blue = 0;
				using (Bitmap bitmap = Paint(chart))
				{
					for (int x = 0; x < bitmap.Width; x++)
					{
						for (int y = 0; y < bitmap.Height; y++)
						{
							Color color = bitmap.GetPixel(x, y);
							// A 60 margin counts shaded pixels as reddish or bluish and leaves
							// grey ones out.
							if (color.R > color.B + 60)
								red++;
							else if (color.B > color.R + 60)
								blue++;
						}
					}
				}
				Assert.True(red > 500 && blue == 0, angle + ": " + red + " red, " + blue + " blue");
			}
		}

		[Fact]
		public void ACurveGivenItsTemplateBeforeTheChartPaintsWithIt()
		{
			// The template is set on the Curve before the attributes are given to the chart.
			Curve curve = new Curve();
			curve.Template = VectorCurveTemplate.CurveArea;
			Chart chart = ChartOf(Gallery.Curve, 10, 30, 10);
			chart.GalleryAttributes = curve;
			chart.Series[0].Color = First;
			using (Bitmap bitmap = Paint(chart))
				Assert.True(Count(bitmap, First, 0, bitmap.Width) > 1000, "the curve area is filled");
		}

		[Fact]
		public void BubbleTemplateTextIsPaintedWhereTheDecimalSeparatorIsAComma()
		{
			// The culture is saved and fr-FR, whose decimal separator is a comma, is set while the
			// template's FontSize "10.5" is read; finally restores it so other tests keep their
			// culture.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
			try
			{
				Chart bubble = ChartOf(Gallery.Bubble, 10, 20);
				bubble.Data.Series = 2;
				bubble.Data[1, 0] = bubble.Data[1, 1] = 1;
				((Bubble)bubble.GalleryAttributes).Template = new VectorBubbleValue("<DataTemplate><TextBlock Text=\"W\" FontSize=\"10.5\" Foreground=\"#1E3CC8\" /></DataTemplate>");
				using (Bitmap bitmap = Paint(bubble))
				{
					Point center = bubble.MarkerToPixel(0, 1);
					// The template's foreground #1E3CC8 is 30, 60, 200, the colour Second, so its
					// text is found by counting Second near the bubble.
					Assert.True(Count(bitmap, Second, center.X - 20, center.X + 20) > 0, "the template's text is painted on the bubble");
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
