/*
 * Checks chart studies and conditional attributes by painting charts into bitmaps and reading back
 * either the data grid or pixel colours. The tests read study results only after a paint, and
 * conditional colouring is checked by sampling coloured runs along a pixel row. Conditions are
 * also checked across an undo, a binary and XML export and import, and a data-source filter. A
 * gallery sweep checks that each listed chart type paints a visible amount of colour.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Expressions;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	/// <summary>
	/// xUnit runs tests of one collection one after another, never in parallel.
	/// </summary>
	[Collection("Chart")]
	public class StudyAndConditionTests
	{
		/// <summary>
		/// Only series 0 is filled; any other series keeps whatever values the chart gives it by
		/// default.
		/// </summary>
		private static Chart ChartWithValues(int series, params double[] values)
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = series;
			chart.Data.Points = values.Length;
			for (int p = 0; p < values.Length; p++)
				chart.Data[0, p] = values[p];
			return chart;
		}

		private static Bitmap Paint(Chart chart)
		{
			Bitmap bitmap = new Bitmap(chart.Width, chart.Height);
			chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
			return bitmap;
		}

		private static bool IsColoured(Color c)
		{
			// Spread between the strongest and weakest channel: pure red gives 255 - 0 = 255 and
			// counts, while greys, black and white give 0 and are skipped.
			return Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 60;
		}

		// The colour of each coloured run met along one row of the bitmap, left to right.
		private static List<Color> RunsAlongRow(Bitmap bitmap, int y)
		{
			List<Color> runs = new List<Color>();
			int start = -1;
			// The loop runs one step past the last column, so a run touching the right edge is
			// still closed and recorded.
			for (int x = 0; x <= bitmap.Width; x++)
			{
				bool coloured = x < bitmap.Width && IsColoured(bitmap.GetPixel(x, y));
				if (coloured && start < 0)
					start = x;
				else if (!coloured && start >= 0)
				{
					// Samples the run's middle, not its edges: a run from x=10 ended at x=20 is
					// read at (10+20)/2 = 15.
					runs.Add(bitmap.GetPixel((start + x) / 2, y));
					start = -1;
				}
			}
			return runs;
		}

		/// <summary>
		/// Series 1 becomes a study of series 0 and keeps the same point count.
		/// </summary>
		private static Chart StudyOf(SeriesStudyType type, params double[] values)
		{
			Chart chart = ChartWithValues(2, values);
			chart.Series[1].Study.TargetSeries.SeriesIndex = 0;
			chart.Series[1].Study.SeriesStudyType = type;
			return chart;
		}

		[Fact]
		public void MovingAverageStudyAveragesTheTargetSeries()
		{
			Chart chart = StudyOf(SeriesStudyType.MovingAverage7, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
			Paint(chart);

			// The window grows from the start until it holds 7 values: p=1 gives (1+2)/2 = 1.5,
			// p=6 gives 28/7 = 4, and p=7 gives (2+...+8)/7 = 5.
			double[] expected = { 1, 1.5, 2, 2.5, 3, 3.5, 4, 5, 6, 7 };
			for (int p = 0; p < expected.Length; p++)
				Assert.Equal(expected[p], chart.Data[1, p], 9);
		}

		[Fact]
		public void MovingAverageLeavesHiddenValuesOutOfItsWindow()
		{
			Chart chart = StudyOf(SeriesStudyType.MovingAverage7, 1, 2, 3, double.NaN, 5, 6);
			MovingAverageProcessor processor = new MovingAverageProcessor(chart.Series[1].Study);
			processor.Period = 3;
			chart.Series[1].Study.Processor = processor;
			Paint(chart);

			// With period 3, p=2 is (1+2+3)/3; the NaN stays NaN, and p=4 reaches back past it to
			// (2+3+5)/3.
			Assert.Equal(2.0, chart.Data[1, 2], 9);
			Assert.True(double.IsNaN(chart.Data[1, 3]));
			Assert.Equal(10 / 3.0, chart.Data[1, 4], 9);
			Assert.Equal(14 / 3.0, chart.Data[1, 5], 9);
		}

		[Fact]
		public void StudyFollowsTheDataChangedAfterAPaint()
		{
			// 3, 5, 7, 9 lie on one line, so the fitted value at p=3 is exactly 9.
			Chart chart = StudyOf(SeriesStudyType.LinearRegression, 3, 5, 7, 9);
			Paint(chart);
			Assert.Equal(9.0, chart.Data[1, 3], 9);

			for (int p = 0; p < 4; p++)
				chart.Data[0, p] = 12 - 3 * p;
			Paint(chart);
			// The new values 12, 9, 6, 3 are also a straight line, so the fit equals the data.
			Assert.Equal(12.0, chart.Data[1, 0], 9);
			Assert.Equal(3.0, chart.Data[1, 3], 9);

			// a custom study whose delegate is not given yet leaves the series as it is
			chart.Series[1].Study.SeriesStudyType = SeriesStudyType.Custom;
			chart.Data[0, 0] = 20;
			Paint(chart);
			// The source is now 20, but the study still holds the earlier 12.
			Assert.Equal(12.0, chart.Data[1, 0], 9);
		}

		private static void AssertSecondAndFourthBarsRed(Chart chart)
		{
			// Row 260 is expected to cross every bar, with each bar as its own coloured run.
			List<Color> bars = RunsAlongRow(Paint(chart), 260);
			Assert.Equal(4, bars.Count);
			Assert.NotEqual(Color.Red.ToArgb(), bars[0].ToArgb());
			Assert.Equal(Color.Red.ToArgb(), bars[1].ToArgb());
			Assert.NotEqual(Color.Red.ToArgb(), bars[2].ToArgb());
			Assert.Equal(Color.Red.ToArgb(), bars[3].ToArgb());
		}

		[Fact]
		public void ConditionColoursThePointsItMatches()
		{
			Chart chart = ChartWithValues(1, 10, 25, 12, 28);
			chart.Gallery = Gallery.Bar;
			Paint(chart);
			// The range 20 to 30 takes 25 and 28 but not 10 and 12, so the second and fourth bars
			// are red.
			ConditionalAttributes condition = new ConditionalAttributes(20, 30, Color.Red);
			condition.Text = "Target met";
			chart.ConditionalAttributes.Add(condition);

			AssertSecondAndFourthBarsRed(chart);
			// added after the first paint, the condition has its key in the legend
			Bitmap bitmap = Paint(chart);
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;
			int red = 0;
			for (int x = legend.Left; x < legend.Right; x++)
			{
				for (int y = legend.Top; y < legend.Bottom; y++)
					red += bitmap.GetPixel(x, y).ToArgb() == Color.Red.ToArgb() ? 1 : 0;
			}
			Assert.NotEqual(0, red);

			// an undo and both chart files keep it
			chart.Commands.FireCommand((int)CommandId.DataGrid, 0, null);
			chart.UndoRedo.Undo();
			AssertSecondAndFourthBarsRed(chart);
			foreach (FileFormat format in new[] { FileFormat.Binary, FileFormat.Xml })
			{
				MemoryStream stream = new MemoryStream();
				chart.Export(format, stream);
				Chart copy = LicensedChart.Create();
				copy.Import(format, new MemoryStream(stream.ToArray()));
				AssertSecondAndFourthBarsRed(copy);
			}

			// a complex data condition colours the rows its filter passes, and none once it is inactive
			DataTable table = new DataTable();
			table.Columns.Add("Amount", typeof(double));
			table.Rows.Add(10.0);
			table.Rows.Add(200.0);
			Chart bound = LicensedChart.Create();
			bound.Gallery = Gallery.Bar;
			bound.DataSource = table;
			DataField amount = bound.DataSourceSettings.DataFields["Amount"];
			IDataFieldEx operand = amount;
			FilterConditionCollection filter = FilterConditionCollection.Create(null, bound.DataSourceSettings.DataFields);
			filter[amount].Conditions.Add(new TreeFieldFilteringConditionContainer(amount,
				new Compare(operand.CreateLeafOperand(), ComparisonOperator.GreaterThan, operand.CreateLeafOperand(100.0))));
			filter[amount].FilterOn = true;
			ConditionalAttributes passed = new ConditionalAttributes();
			passed.Condition = new ComplexDataCondition(filter);
			passed.Color = Color.Red;
			bound.ConditionalAttributes.Add(passed);
			Assert.Contains(Color.Red.ToArgb(), RunsAlongRow(Paint(bound), 260).ConvertAll(c => c.ToArgb()));
			passed.Condition.Active = false;
			Assert.DoesNotContain(Color.Red.ToArgb(), RunsAlongRow(Paint(bound), 260).ConvertAll(c => c.ToArgb()));
		}

		[Fact]
		public void ConditionOfOneSeriesLeavesTheOtherSeriesAlone()
		{
			// Every value is 25, inside the range, so only the series restriction decides the
			// colour.
			Chart chart = ChartWithValues(2, 25, 25);
			chart.Data[1, 0] = 25;
			chart.Data[1, 1] = 25;
			chart.Gallery = Gallery.Bar;
			ConditionalAttributes condition = new ConditionalAttributes(20, 30, Color.Red);
			condition.Series = 1;
			chart.ConditionalAttributes.Add(condition);

			List<Color> bars = RunsAlongRow(Paint(chart), 260);
			Assert.Equal(4, bars.Count);
			for (int i = 0; i < 4; i++)
				Assert.Equal(i % 2 == 1, bars[i].ToArgb() == Color.Red.ToArgb());
		}

		[Theory]
		[InlineData(Gallery.Lines)]
		[InlineData(Gallery.Step)]
		[InlineData(Gallery.Bar)]
		[InlineData(Gallery.Cube)]
		[InlineData(Gallery.Gantt)]
		[InlineData(Gallery.Area)]
		[InlineData(Gallery.Curve)]
		[InlineData(Gallery.CurveArea)]
		[InlineData(Gallery.Scatter)]
		[InlineData(Gallery.Pareto)]
		[InlineData(Gallery.Pyramid)]
		[InlineData(Gallery.Bubble)]
		[InlineData(Gallery.Surface)]
		[InlineData(Gallery.Contour)]
		public void GalleryWithAClassPaintsTheData(Gallery gallery)
		{
			Chart chart = ChartWithValues(2, 10, 25, 12, 28, 17, 21);
			for (int p = 0; p < 6; p++)
				chart.Data[1, p] = 5 + 2 * p;
			// Hiding the legend keeps its colour keys out of the pixel count.
			chart.LegendBox.Visible = false;
			chart.Gallery = gallery;
			Bitmap bitmap = Paint(chart);

			int coloured = 0;
			for (int x = 0; x < bitmap.Width; x++)
				for (int y = 0; y < bitmap.Height; y++)
					if (IsColoured(bitmap.GetPixel(x, y)))
						coloured++;
			Assert.Equal(gallery, chart.Gallery);
			// The gallery must still be the one set, and more than 300 coloured pixels shows the
			// data was drawn.
			Assert.True(coloured > 300, gallery + " painted " + coloured + " coloured pixels");
		}
	}
}
