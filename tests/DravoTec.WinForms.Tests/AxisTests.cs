/*
 * Checks how chart axes scale, map values to pixels and label themselves, using small charts built
 * in code and the labels a real paint produces. ChartWithValues makes a one-series line chart and
 * ChartOfDays gives it X values one day apart; PaintedLabels paints into a bitmap while it
 * collects one axis' GetAxisLabel texts. Most tests compare those texts, or the axis' Min, Max and
 * Step, with worked values. Others send a chart through a binary export and import, or drive the Y
 * axis' right-click menu through the chart's mouse dispatch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using Xunit;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Tests
{
	/// <summary>
	/// The xUnit collection makes these tests run one at a time with every other class in the
	/// "Chart" collection, never in parallel with them.
	/// </summary>
	[Collection("Chart")]
	public class AxisTests
	{
		/// <summary>
		/// Value p becomes point p of series 0, so the point count follows the array length; an
		/// empty array gives a chart with no points.
		/// </summary>
		private static Chart ChartWithValues(params double[] values)
		{
			Chart chart = LicensedChart.Create();
			chart.Gallery = Gallery.Lines;
			chart.Data.Series = 1;
			chart.Data.Points = values.Length;
			for (int p = 0; p < values.Length; p++)
				chart.Data[0, p] = values[p];
			return chart;
		}

		private static Chart ChartOfDays(int days)
		{
			// Every Y value stays zero; only the X values, one day apart, matter here, and the
			// Date format makes the X axis label them as dates.
			Chart chart = ChartWithValues(new double[days]);
			for (int p = 0; p < days; p++)
				chart.Data.X[0, p] = new DateTime(2025, 1, 1).AddDays(p);
			chart.AxisX.LabelsFormat.Format = AxisFormat.Date;
			return chart;
		}

		// Paints the chart and returns the labels the axis drew, in order.
		private static List<string> PaintedLabels(Chart chart, Axis axis)
		{
			List<string> texts = new List<string>();
			// The invariant culture fixes the number and date text that the assertions compare,
			// such as "1,000" with a comma as the group separator.
			axis.LabelsFormat.Culture = CultureInfo.InvariantCulture;
			// The axis raises GetAxisLabel only with the Notify style set; without it the returned
			// list stays empty.
			axis.Style |= AxisStyles.Notify;
			// The handler filters on the axis because every notifying axis of the chart raises the
			// event; each call adds one more handler to the chart.
			chart.GetAxisLabel += (sender, e) => { if (e.Axis == axis) texts.Add(e.Text); };
			// Drawing to a bitmap runs the chart's layout and paint, which raise the label events;
			// the picture itself is thrown away.
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
			return texts;
		}

		[Fact]
		public void AutoScaleOfKnownDataGivesRoundMinMaxAndStep()
		{
			Chart chart = ChartWithValues(12, 47, 83);
			// UpdateSizeNow scales the axes at once, so Min, Max and Step can be read without a
			// paint: 12 to 83 becomes 0 to 90, the first multiple of the 10 step above 83.
			chart.UpdateSizeNow();
			Assert.Equal(0.0, (double)chart.AxisY.Min);
			Assert.Equal(90.0, (double)chart.AxisY.Max);
			Assert.Equal(10.0, (double)chart.AxisY.Step);
		}

		[Fact]
		public void StackingSeriesAfterAPaintScalesToTheStacks()
		{
			Chart chart = ChartWithValues(8, 8);
			chart.Gallery = Gallery.Bar;
			chart.Data[1, 0] = chart.Data[1, 1] = 16;
			chart.Data[2, 0] = chart.Data[2, 1] = 24;
			// Each paint rescales the Y axis for the stacking set just before it, so every later
			// assertion checks a change made after an earlier paint.
			PaintedLabels(chart, chart.AxisY);

			chart.Series[1].Stacked = chart.Series[2].Stacked = true;
			PaintedLabels(chart, chart.AxisY);
			chart.AllSeries.Stacked = DravoTec.WinForms.Internal.Stacked.Normal;
			chart.Series[0].Stacked = false;
			PaintedLabels(chart, chart.AxisY);
			// 48 is the sum of the three series at one point, 8 + 16 + 24, so the axis must reach
			// at least the full stack.
			Assert.True((double)chart.AxisY.Max >= 48.0, "AxisY ends at " + chart.AxisY.Max);

			// two stacks (8 + 16 and 24 + 8) are added up apart; unstacked again, the axis fits the values
			chart.Data[3, 0] = chart.Data[3, 1] = 8;
			// Series 3 adds 8 at both points before series 2 is unstacked.
			chart.Series[2].Stacked = false;
			PaintedLabels(chart, chart.AxisY);
			// The highest stack is now 24 + 8 = 32, so the axis ends between 32 and 40.
			Assert.InRange((double)chart.AxisY.Max, 32.0, 40.0);
			chart.AllSeries.Stacked = DravoTec.WinForms.Internal.Stacked.No;
			PaintedLabels(chart, chart.AxisY);
			// With no stacking, the largest single value, 24, sets the top, so the axis ends
			// between 24 and 30.
			Assert.InRange((double)chart.AxisY.Max, 24.0, 30.0);
		}

		[Fact]
		public void ValueToPixelIsLinearAndPixelToValueGoesBack()
		{
			Chart chart = ChartWithValues(12, 47, 83);
			chart.UpdateSizeNow();
			// The data scale from 0 to 90, as the first test shows; pixel rows grow downward, so
			// 90 sits above 0.
			int bottom = chart.AxisY.ValueToPixel(0.0);
			int top = chart.AxisY.ValueToPixel(90.0);
			Assert.True(top < bottom);
			Assert.InRange(chart.AxisY.ValueToPixel(45.0), (top + bottom) / 2 - 1, (top + bottom) / 2 + 1);
			// A pixel covers perPixel units of value, so a round trip through whole pixels may
			// move 47 by at most that much.
			double perPixel = 90.0 / (bottom - top);
			Assert.InRange((double)chart.AxisY.PixelToValue(chart.AxisY.ValueToPixel(47.0)), 47.0 - perPixel, 47.0 + perPixel);
		}

		[Fact]
		public void CategoryLabelsSitUnderTheirPoints()
		{
			Chart chart = ChartWithValues(10, 20, 40);
			chart.AxisX.Labels[0] = "A";
			chart.AxisX.Labels[1] = "B";
			chart.AxisX.Labels[2] = "C";
			Assert.Equal(new[] { "A", "B", "C" }, PaintedLabels(chart, chart.AxisX));
			// The three categories sit at 1, 2 and 3 with half a category of margin on each side,
			// giving 0.5 to 3.5; the loop checks that point p is drawn at axis value p + 1.
			Assert.Equal(0.5, (double)chart.AxisX.Min);
			Assert.Equal(3.5, (double)chart.AxisX.Max);
			for (int p = 0; p < 3; p++)
				Assert.Equal(chart.AxisX.ValueToPixel(p + 1), chart.MarkerToPixel(0, p).X);
		}

		[Fact]
		public void CalculatedSectionsSpanTheStandardDeviationAndTheQuartiles()
		{
			Chart chart = ChartWithValues(10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60);
			AxisSectionValue deviation = new AxisSectionValue(SysaVo.WinForms.Internal.AxisSectionCalculation.StandardDeviation1);
			AxisSection all = new AxisSection(deviation, deviation, Color.Yellow);
			AxisSectionValue quartile = new AxisSectionValue(SysaVo.WinForms.Internal.AxisSectionCalculation.Quartile);
			AxisSection series = new AxisSection(quartile, quartile, Color.Green);
			series.Series.SeriesIndex = 0;
			chart.AxisY.Sections.Add(all);
			chart.AxisY.Sections.Add(series);
			PaintedLabels(chart, chart.AxisY);

			// The eleven values from 10 to 60 have a mean of 35, and their squared deviations add
			// to 2750; 2750 / 11 = 250, whose root is 5 * sqrt(10), about 15.81.
			double spread = 5 * Math.Sqrt(10);
			Assert.Equal(35 - spread, all.FromNumeric, 9);
			Assert.Equal(35 + spread, all.ToNumeric, 9);
			// Of the eleven sorted values, the third, 20, and the ninth, 50, are the quartiles
			// that the section linked to series 0 spans.
			Assert.Equal(new[] { 20.0, 50.0 }, new[] { series.FromNumeric, series.ToNumeric });

			// a custom grid line comes back from an undo step and from a chart file, and the chart paints it;
			// the file's untitled line drops the title of the line it is read into
			chart.UndoRedo.BeginOperation();
			// The line is added inside an undo operation, then undone and redone, so it must come
			// back from the redo before the export.
			chart.AxisY.CustomGridLines.Add(new CustomGridLine(30));
			chart.AxisY.CustomGridLines[0].Grids.Major.Color = Color.Red;
			chart.UndoRedo.EndOperation("Gridline");
			chart.UndoRedo.Undo();
			chart.UndoRedo.Redo();
			PaintedLabels(chart, chart.AxisY);
			MemoryStream file = new MemoryStream();
			chart.Export(FileFormat.Binary, file);
			Chart copy = ChartWithValues(1, 2);
			copy.AxisY.CustomGridLines.Add(new CustomGridLine(70));
			copy.AxisY.CustomGridLines[0].Title.Text = "Ceiling";
			copy.Import(FileFormat.Binary, new MemoryStream(file.ToArray()));
			Assert.Equal(30.0, Assert.Single(copy.AxisY.CustomGridLines).NumericValue);
			Assert.Equal("", copy.AxisY.CustomGridLines[0].Title.Text);
			using (Bitmap bitmap = new Bitmap(copy.Width, copy.Height))
			{
				copy.DrawToBitmap(bitmap, new Rectangle(Point.Empty, copy.Size));
				int red = 0;
				// The loop counts the pixels of the line's row, ValueToPixel(30), that are exactly
				// red; more than half the width shows the imported line is painted in its own
				// colour.
				for (int x = 0; x < bitmap.Width; x++)
					red += bitmap.GetPixel(x, copy.AxisY.ValueToPixel(30)).ToArgb() == Color.Red.ToArgb() ? 1 : 0;
				Assert.True(red > bitmap.Width / 2, red + " px");
			}

			// the Y axis menu's Add Gridline puts the line where the axis was right-clicked
			Point at = new Point(((IAmbient)copy).ScaleInfo.m_plotAreaBounds.Left - 10, copy.AxisY.ValueToPixel(10));
			((IDisplayAmbient)copy).DispatchMouseMessage(DockableBarMouseMessage.MouseDown, new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
			((IDisplayAmbient)copy).DispatchMouseMessage(DockableBarMouseMessage.MouseUp, new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
			// The menu that the right-click opened is the newest open form.
			ContextMenu menu = (ContextMenu)Application.OpenForms[Application.OpenForms.Count - 1];
			menu.GetItem((int)CommandId.AddGridLine).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			menu.Close();
			// The right-click was at the pixel of value 10, so the new line lands within one unit
			// of it; it is at index 1 because the imported line at 30 is at index 0.
			Assert.InRange(copy.AxisY.CustomGridLines[1].NumericValue, 9.0, 11.0);

			// a section given another calculation before it is on an axis spans it once it is there
			AxisSection later = new AxisSection(quartile, quartile, Color.Blue);
			// Both ends switch from the quartile to the deviation value before the section joins
			// the axis, so it must then span exactly what the section all spans.
			later.From = later.To = deviation;
			chart.AxisY.Sections.Add(later);
			PaintedLabels(chart, chart.AxisY);
			Assert.Equal(new[] { all.FromNumeric, all.ToNumeric }, new[] { later.FromNumeric, later.ToNumeric });

			// with the scale broken at zero, the ticks below zero are painted after a section with its own grid at the top
			Chart broken = ChartWithValues(-20, 10, 40);
			broken.AxisY.Style |= AxisStyles.BreakZero;
			AxisSection top = new AxisSection(25, 60, Color.Yellow);
			top.Grids.Major.Visible = true;
			broken.AxisY.Sections.Add(top);
			// "-20" among the labels shows that the part of the broken axis below zero was
			// labelled.
			Assert.Contains("-20", PaintedLabels(broken, broken.AxisY));
		}

		[Fact]
		public void LogarithmicScaleRunsAndIsLabelledByPowersOfTheBase()
		{
			Chart chart = ChartWithValues(3, 450, 7000);
			chart.AxisY.LogBase = 10;
			// Log10 of the values 3 to 7000 lies between 0 and 4, so the scale widens to whole
			// powers, from 1 to 10000, with one label at each power.
			Assert.Equal(new[] { "1", "10", "100", "1,000", "10,000" }, PaintedLabels(chart, chart.AxisY));
			Assert.Equal(1.0, (double)chart.AxisY.Min);
			Assert.Equal(10000.0, (double)chart.AxisY.Max);
			int middle = (chart.AxisY.ValueToPixel(1.0) + chart.AxisY.ValueToPixel(10000.0)) / 2;
			// 100 is the power 2, half of 4, so on the log scale it falls midway between the
			// pixels of 1 and 10000.
			Assert.InRange(chart.AxisY.ValueToPixel(100.0), middle - 1, middle + 1);

			// the intermediate labels asked for come back from a chart file
			((LogarithmicAxisScale)chart.AxisY.Scales[0]).ShowIntermediateLabels = true;
			MemoryStream file = new MemoryStream();
			chart.Export(FileFormat.Binary, file);
			Chart copy = ChartWithValues(3, 450, 7000);
			copy.Import(FileFormat.Binary, new MemoryStream(file.ToArray()));
			// The cast works only because setting LogBase made the first scale a
			// LogarithmicAxisScale, on the copy as well as on the original.
			Assert.True(((LogarithmicAxisScale)copy.AxisY.Scales[0]).ShowIntermediateLabels);
		}

		[Fact]
		public void DateTimeTicksOfAFewDaysFallOnEachDay()
		{
			Chart chart = ChartOfDays(4);
			// Four points a day apart get a step of one day and one invariant short-date label per
			// day.
			Assert.Equal(new[] { "01/01/2025", "01/02/2025", "01/03/2025", "01/04/2025" }, PaintedLabels(chart, chart.AxisX));
			Assert.Equal(TimeSpan.FromDays(1), (TimeSpan)chart.AxisX.Step);
		}

		[Fact]
		public void DateTimeTicksOfFourMonthsFallOnEachMonth()
		{
			Chart chart = ChartOfDays(120);
			// 120 days span four months, so the ticks fall on month starts with a 30-day step;
			// only the first label carries the year, and the axis starts on the first day.
			Assert.Equal(new[] { "Jan `25", "Feb", "Mar", "Apr" }, PaintedLabels(chart, chart.AxisX));
			Assert.Equal(TimeSpan.FromDays(30), (TimeSpan)chart.AxisX.Step);
			Assert.Equal(new DateTime(2025, 1, 1), (DateTime)chart.AxisX.Min);
		}
	}
}
