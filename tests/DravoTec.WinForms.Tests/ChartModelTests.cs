/*
 * Checks the chart model as a whole: attribute inheritance from all series to a series to a point,
 * series reordering, export and import including templates, serialization flags, binding to tables
 * and data sets, compaction by dates, and command undo. Many tests run a change through UndoRedo
 * and then through chart files, to show that the change survives both. UndoRedo's Undo restores a
 * full chart snapshot and moves the current state to the redo stack. Colours that come back from a
 * restore or import are compared through ToArgb.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class ChartModelTests
	{
		/// <summary>
		/// Series s, point p holds 10 * (s + 1) + p, so series 0 reads 10, 11, and so on, and
		/// series 2 point 4 is 34.
		/// </summary>
		private static Chart ChartWithData(int series, int points)
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = series;
			chart.Data.Points = points;
			for (int s = 0; s < series; s++)
			{
				for (int p = 0; p < points; p++)
					chart.Data[s, p] = 10 * (s + 1) + p;
			}
			return chart;
		}

		[Fact]
		public void PointsAndSeriesInheritWhatTheyDoNotSet()
		{
			Chart chart = ChartWithData(2, 4);
			chart.AllSeries.Color = Color.Red;
			chart.Series[1].Color = Color.Blue;
			chart.Points[1, 2].Color = Color.Green;

			Assert.Equal(Color.Red, chart.Series[0].Color);
			Assert.Equal(Color.Blue, chart.Series[1].Color);
			Assert.Equal(Color.Green, chart.Points[1, 2].Color);
			// Point (1,3) sets nothing, so it takes series 1's blue rather than the green of its
			// neighbour.
			Assert.Equal(Color.Blue, chart.Points[1, 3].Color);

			// an undo and both chart files keep what a point sets
			chart.Commands.FireCommand((int)CommandId.DataGrid, 0, null);
			// Undo takes the chart back to the snapshot saved before the DataGrid command. The
			// point's green is part of that snapshot and must come back.
			chart.UndoRedo.Undo();
			// Color equality also compares whether a colour is a named one, so a restored value is
			// checked by its ARGB value alone.
			Assert.Equal(Color.Green.ToArgb(), chart.Points[1, 2].Color.ToArgb());
			// and drops what a point set after it: the host's own undo step
			chart.UndoRedo.BeginOperation();
			chart.Points[1, 3].Color = Color.Yellow;
			chart.UndoRedo.EndOperation("Colour");
			// The yellow was set inside the operation, after the snapshot, so Undo restores the
			// blue inherited from series 1.
			chart.UndoRedo.Undo();
			Assert.Equal(Color.Blue.ToArgb(), chart.Points[1, 3].Color.ToArgb());
			// Both file formats must carry the point's own green into a new chart.
			foreach (FileFormat format in new[] { FileFormat.Binary, FileFormat.Xml })
			{
				MemoryStream stream = new MemoryStream();
				chart.Export(format, stream);
				Chart copy = LicensedChart.Create();
				copy.Import(format, new MemoryStream(stream.ToArray()));
				Assert.Equal(Color.Green.ToArgb(), copy.Points[1, 2].Color.ToArgb());
			}

			// Resetting the series colour drops its blue, so it inherits red from AllSeries again.
			chart.Series[1].ResetColor();
			Assert.Equal(Color.Red, chart.Series[1].Color);
		}

		[Fact]
		public void BringToFrontMovesTheSeriesFirstAndSendToBackLast()
		{
			Chart chart = ChartWithData(3, 2);
			// Bringing series 2 to the front moves it to index 0, so the first points read 30, 10,
			// 20. SendToBack then moves series 0 last, giving 10, 20, 30 again.
			chart.Series[2].BringToFront();
			chart.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			Assert.Equal(3, chart.Series.Count);
			Assert.Equal(new[] { 30.0, 10.0, 20.0 }, new[] { chart.Data[0, 0], chart.Data[1, 0], chart.Data[2, 0] });

			chart.Series[0].SendToBack();
			chart.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			Assert.Equal(new[] { 10.0, 20.0, 30.0 }, new[] { chart.Data[0, 0], chart.Data[1, 0], chart.Data[2, 0] });

			// on a bound chart each field keeps its series, colour and place through a read, an undo and a redo
			DataTable table = new DataTable();
			table.Columns.Add("Month", typeof(string));
			table.Columns.Add("Sales", typeof(double));
			table.Columns.Add("Cost", typeof(double));
			table.Rows.Add("Jan", 10.0, 4.0);
			Chart bound = LicensedChart.Create();
			bound.DataSource = table;
			bound.Series[0].Color = Color.Red;
			// Series 0 is bound to Sales and red. Bringing series 1 (Cost) to the front inside an
			// undo operation puts Sales at index 1.
			bound.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			bound.UndoRedo.BeginOperation();
			bound.Series[1].BringToFront();
			bound.UndoRedo.EndOperation("Bring to Front");
			bound.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			// Step 0 rereads the data, step 1 undoes the move and step 2 redoes it. Sales is
			// expected at index 1 after the read and the redo, and at 0 after the undo. Each time
			// it keeps its value 10 and its red, with Cost's 4 in the other place.
			for (int step = 0; step < 3; step++)
			{
				if (step == 0)
					bound.DataSourceSettings.ReadData();
				else if (step == 1)
					bound.UndoRedo.Undo();
				else
					bound.UndoRedo.Redo();
				bound.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
				int sales = step == 1 ? 0 : 1;
				Assert.Equal("Sales", bound.Series[sales].Text);
				Assert.Equal(10.0, bound.Data[sales, 0]);
				Assert.Equal(Color.Red.ToArgb(), bound.Series[sales].Color.ToArgb());
				Assert.Equal(4.0, bound.Data[1 - sales, 0]);
			}
		}

		[Theory]
		[InlineData(FileFormat.Binary)]
		[InlineData(FileFormat.Xml)]
		public void ExportedChartIsImportedWithItsSettingsAndData(FileFormat format)
		{
			Chart chart = ChartWithData(2, 3);
			chart.Gallery = Gallery.Lines;
			chart.PageColor = Color.Bisque;
			chart.Points[0, 2].Color = Color.Green;
			chart.DataGrid.Cells[1, 2].BackColor = Color.Red;
			MemoryStream stream = new MemoryStream();
			chart.Export(format, stream);

			// the copy's own point and grid cell attributes give way to the file's
			Chart copy = LicensedChart.Create();
			// These settings of the copy are not in the file, so the import must drop them: point
			// (0,1) falls back to its series colour, and cell (0,1) loses its blue.
			copy.Points[0, 1].Color = Color.Yellow;
			copy.DataGrid.Cells[0, 1].BackColor = Color.Blue;
			stream.Position = 0;
			copy.Import(format, stream);

			Assert.Equal(Gallery.Lines, copy.Gallery);
			Assert.Equal(Color.Bisque.ToArgb(), copy.PageColor.ToArgb());
			Assert.Equal(2, copy.Data.Series);
			Assert.Equal(3, copy.Data.Points);
			// Series 1, point 2 holds 10 * 2 + 2 = 22.
			Assert.Equal(22.0, copy.Data[1, 2]);
			Assert.Equal(Color.Green.ToArgb(), copy.Points[0, 2].Color.ToArgb());
			Assert.Equal(copy.Series[0].Color.ToArgb(), copy.Points[0, 1].Color.ToArgb());
			Assert.Equal(Color.Red.ToArgb(), copy.DataGrid.Cells[1, 2].BackColor.ToArgb());
			Assert.NotEqual(Color.Blue.ToArgb(), copy.DataGrid.Cells[0, 1].BackColor.ToArgb());
		}

		[Fact]
		public void TemplateCarriesTheLookButLeavesTheDataAlone()
		{
			Chart source = ChartWithData(1, 2);
			source.Gallery = Gallery.Area;
			MemoryStream template = new MemoryStream();
			source.Export(FileFormat.BinaryTemplate, template);

			// The target's 3 by 5 data must survive the template, which carries the look, such as
			// the gallery. Point (2,4) is 10 * 3 + 4 = 34.
			Chart target = ChartWithData(3, 5);
			template.Position = 0;
			target.Import(FileFormat.BinaryTemplate, template);

			Assert.Equal(Gallery.Area, target.Gallery);
			Assert.Equal(3, target.Data.Series);
			Assert.Equal(5, target.Data.Points);
			Assert.Equal(34.0, target.Data[2, 4]);
		}

		[Fact]
		public void PropertySetAndResetDecideWhatIsSaved()
		{
			Chart chart = LicensedChart.Create();
			// ShouldSerializePalette is false at the default, true once the palette is set, and
			// false again after ResetPalette, which brings back Default.
			Assert.False(chart.ShouldSerializePalette());
			chart.Palette = "Schemes.Pastel";
			Assert.True(chart.ShouldSerializePalette());
			chart.ResetPalette();
			Assert.False(chart.ShouldSerializePalette());
			Assert.Equal("Default", chart.Palette);

			chart.Monochrome = true;
			chart.ResetMonochrome();
			Assert.False(chart.Monochrome);
			chart.Crosshairs = true;
			chart.ResetCrosshairs();
			Assert.False(chart.Crosshairs);
		}

		[Fact]
		public void DataTableColumnsBecomeSeriesAndLabels()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Month", typeof(string));
			table.Columns.Add("Sales", typeof(double));
			table.Columns.Add("Costs", typeof(double));
			table.Rows.Add("Jan", 10.0, 4.0);
			table.Rows.Add("Feb", 20.0, 8.0);
			table.Rows.Add("Mar", 30.0, 9.0);

			// Binding the table makes the text column Month the X labels and each numeric column a
			// series named after it, with one point per row: Sales is series 0 and Costs series 1.
			Chart chart = LicensedChart.Create();
			chart.DataSource = table;

			Assert.Equal(2, chart.Data.Series);
			Assert.Equal(3, chart.Data.Points);
			Assert.Equal(20.0, chart.Data[0, 1]);
			Assert.Equal(9.0, chart.Data[1, 2]);
			Assert.Equal("Sales", chart.Series[0].Text);
			Assert.Equal("Feb", chart.AxisX.Labels[1]);
			// a DataSet shows its first table
			DataSet set = new DataSet();
			set.Tables.Add(table.Copy());
			Chart fromSet = LicensedChart.Create();
			fromSet.DataSource = set;
			Assert.Equal(2, fromSet.Data.Series);
			Assert.Equal(20.0, fromSet.Data[0, 1]);

			// The series keep their fields through an undo, and their colours through a read of no rows.
			chart.Series[1].Color = Color.Red;
			// Show3D is fired to have a command undo step; undoing it must keep series 1 bound to
			// the Costs field.
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			chart.UndoRedo.Undo();
			Assert.Equal("Costs", chart.Series[1].Bindings.Y.ID);
			// Reading while the table is empty, and again after its rows are merged back, must
			// keep series 1's red.
			DataTable rows = table.Copy();
			table.Rows.Clear();
			chart.DataSourceSettings.ReadData();
			table.Merge(rows);
			chart.DataSourceSettings.ReadData();
			Assert.Equal(Color.Red.ToArgb(), chart.Series[1].Color.ToArgb());
			// a series removed (the remove icon) stays out; added back by the fields menu, it follows its field's Visible
			chart.Data.RemoveSeries(1);
			chart.DataSourceSettings.ReadData();
			Assert.Equal(1, chart.Data.Series);
			DataFieldChartExtensions.BindDataFieldToChart(chart.DataSourceSettings.DataFields["Costs"], chart);
			chart.DataSourceSettings.DataFields["Costs"].Visible = false;
			chart.DataSourceSettings.ReadData();
			Assert.Equal(1, chart.Data.Series);

			// A field hidden or given another use after the first read is no longer a series, as it would not be in the
			// first, and is one again at its place when shown (here by undo too); the X use gives the X values; a series that the host binds
			// itself keeps its field, hidden or not.
			DataTable days = table.Copy();
			// Day is a computed column, Sales / 10, placed second, so the series are Day, Sales
			// and Costs, and Costs is series 2.
			days.Columns.Add("Day", typeof(double), "Sales / 10").SetOrdinal(1);
			Chart daily = LicensedChart.Create();
			daily.DataSource = days;
			Assert.Equal(3, daily.Data.Series);
			daily.Series[2].Color = Color.Red;
			// Hiding Sales and showing it again with rereads must put it back in its place,
			// leaving Costs at index 2 with its red.
			daily.DataSourceSettings.DataFields["Sales"].Visible = false;
			daily.DataSourceSettings.ReadData();
			daily.DataSourceSettings.DataFields["Sales"].Visible = true;
			daily.DataSourceSettings.ReadData();
			Assert.Equal(Color.Red.ToArgb(), daily.Series[2].Color.ToArgb());
			// Hiding Costs inside an undo operation leaves 2 series. Undo restores the snapshot
			// with Costs visible, which a reread shows as 3 series, and Redo hides it again.
			daily.UndoRedo.BeginOperation();
			daily.DataSourceSettings.DataFields["Costs"].Visible = false;
			daily.DataSourceSettings.ReadData();
			daily.UndoRedo.EndOperation("Hide");
			Assert.Equal(2, daily.Data.Series);
			daily.UndoRedo.Undo();
			daily.DataSourceSettings.ReadData();
			Assert.Equal(3, daily.Data.Series);
			daily.UndoRedo.Redo();
			// With Day used as labels and Costs still hidden, only Sales remains a series.
			daily.DataSourceSettings.DataFields["Day"].GetChartExtendedSettings().Usage = DataFieldUsage.Label;
			daily.DataSourceSettings.ReadData();
			Assert.Equal(1, daily.Data.Series);
			Assert.Equal("Sales", daily.Series[0].Bindings.Y.ID);
			// Used as X values, Day gives point 2 the value 30 / 10 = 3.
			daily.DataSourceSettings.DataFields["Day"].GetChartExtendedSettings().Usage = DataFieldUsage.XValue;
			daily.DataSourceSettings.ReadData();
			Assert.Equal(3.0, (double)daily.Data.X[0, 2]);
			// a read that drops the X values again, then the pointer on a point before the next paint
			daily.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			Point marker = daily.MarkerToPixel(0, 1);
			daily.DataSourceSettings.DataFields["Day"].GetChartExtendedSettings().Usage = DataFieldUsage.Label;
			daily.DataSourceSettings.ReadData();
			Assert.Equal(HitType.Point, daily.HitTest(marker.X, marker.Y).HitType);
			// The host binds series 0 to Costs itself, and that binding holds whether the field is
			// hidden or not, so point 2 reads Mar's cost of 9.
			daily.Series[0].Bindings.Y = daily.DataSourceSettings.DataFields["Costs"];
			daily.DataSourceSettings.ReadData();
			Assert.Equal(9.0, daily.Data[0, 2]);

			// Costs as the X values of Sales: kept when the data is read again, and by the chart file.
			Chart xy = LicensedChart.Create();
			// The fields are declared before the data source, with Costs used as the X values, so
			// Sales is the only series and its point 2 has X 9.
			xy.DataSourceSettings.DataFields.Add(new NumericDataField("Sales"));
			xy.DataSourceSettings.DataFields.Add(new NumericDataField("Costs"));
			xy.DataSourceSettings.DataFields["Costs"].GetChartExtendedSettings().Usage = DataFieldUsage.XValue;
			xy.DataSource = table;
			xy.DataSourceSettings.ReadData();
			Assert.Equal(9.0, (double)xy.Data.X[0, 2]);
			MemoryStream file = new MemoryStream();
			xy.Export(FileFormat.Binary, file);
			// The imported chart is given the table again; the file must carry Costs' X use so the
			// data still reads as one series with X 9.
			Chart imported = LicensedChart.Create();
			file.Position = 0;
			imported.Import(FileFormat.Binary, file);
			imported.DataSource = table;
			Assert.Equal(1, imported.Data.Series);
			Assert.Equal(9.0, (double)imported.Data.X[0, 2]);
		}

		[Fact]
		public void DailyValuesCompactByMonthAndBack()
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 1;
			chart.Data.Points = 90;
			DateTime start = new DateTime(2025, 1, 1);
			// Days 0 to 30 hold 1, days 31 to 58 hold 2 and the rest hold 3, so each of the three
			// months the days cover has one value.
			for (int p = 0; p < 90; p++)
			{
				chart.Data.X[0, p] = start.AddDays(p);
				chart.Data[0, p] = p < 31 ? 1 : p < 59 ? 2 : 3;
			}
			chart.Data.Compact(DataUnit.Month);
			// Compacting changes the data shown, which is read through IDualData rather than the
			// points set above: three month points, the second holding 2.
			DravoTec.WinForms.Internal.IData shown = ((DravoTec.WinForms.Internal.IDualData)chart).Data;
			Assert.Equal(3, shown.Points);
			Assert.Equal(2.0, shown.Y[0, 1]);

			// The Quarter command compacts by 90 days: a calendar quarter, as 30 days is a month.
			chart.Data.Compact((DataUnit)(90 * DataUnit.Day));
			Assert.Equal(1, ((DravoTec.WinForms.Internal.IDualData)chart).Data.Points);

			// UndoCompact brings back all 90 daily points.
			chart.Data.UndoCompact();
			Assert.Equal(90, ((DravoTec.WinForms.Internal.IDualData)chart).Data.Points);

			// Compact Month is undone and redone.
			chart.Commands.FireCommand((int)CommandId.CompactMonth, 0, null);
			chart.UndoRedo.Undo();
			Assert.Equal(90, ((DravoTec.WinForms.Internal.IDualData)chart).Data.Points);
			chart.UndoRedo.Redo();
			Assert.Equal(3, ((DravoTec.WinForms.Internal.IDualData)chart).Data.Points);
		}

		[Fact]
		public void CommandChangesTheChartAndUndoRestoresIt()
		{
			Chart chart = ChartWithData(1, 3);
			chart.Palette = "Schemes.Pastel";
			bool before = chart.View3D.Enabled;

			// Show3D toggles the 3D view. Undo restores the whole snapshot, so the toggle reverts
			// while the palette set before the command stays.
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			Assert.NotEqual(before, chart.View3D.Enabled);

			chart.UndoRedo.Undo();
			Assert.Equal(before, chart.View3D.Enabled);
			Assert.Equal("Schemes.Pastel", chart.Palette);
		}
	}
}
