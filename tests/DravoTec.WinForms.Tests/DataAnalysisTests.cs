/*
 * Tests the chart's data analysis, drill-down, real-time and random-data features against small
 * in-memory data sets. BoundToSales and RealTimeChart build charts in known states. Paint renders
 * to a throwaway bitmap so work that happens during painting runs. AssertValues compares series 0
 * with expected numbers. Several tests change one chart through a sequence of steps, so each
 * assertion depends on the state the earlier steps left behind.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Expressions;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using Xunit;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Tests
{
	/// <summary>
	/// In xUnit, tests that share the "Chart" collection run one after another, never in parallel
	/// with each other.
	/// </summary>
	[Collection("Chart")]
	public class DataAnalysisTests
	{
		/// <summary>
		/// Builds a chart bound to six sales rows grouped by Region. The groups come out as East,
		/// North and South, so the summed points are 300, 410 (10 + 150 + 250) and 205 (200 + 5).
		/// Product is a computed column, "P" followed by Amount, so each row has its own text, such
		/// as P150.
		/// </summary>
		private static Chart BoundToSales()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Region", typeof(string));
			table.Columns.Add("Amount", typeof(double));
			table.Columns.Add("Product", typeof(string), "'P' + Amount");
			table.Rows.Add("North", 10.0);
			table.Rows.Add("South", 200.0);
			table.Rows.Add("North", 150.0);
			table.Rows.Add("South", 5.0);
			table.Rows.Add("East", 300.0);
			table.Rows.Add("North", 250.0);

			Chart chart = LicensedChart.Create();
			chart.DataSourceSettings.DataAnalysisTransformer = new DataAnalysisTransformer();
			chart.DataSource = table;
			// The Region field is looked up only after DataSource is set, and ReadData then
			// produces the grouped points.
			chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Add(chart.DataSourceSettings.DataFields["Region"]);
			chart.DataSourceSettings.ReadData();
			return chart;
		}

		/// <summary>
		/// Builds a one-series chart with a five-point buffer and feeds it the values 0, 1, 2 and
		/// so on up to added - 1. Each value gets its own BeginAddData/EndAddData pair and is
		/// written at point 0 of the block just opened.
		/// </summary>
		private static Chart RealTimeChart(RealTimeMode mode, RealTimeAction action, int added)
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 1;
			chart.RealTime.BufferSize = 5;
			chart.RealTime.Mode = mode;
			for (int i = 0; i < added; i++)
			{
				chart.RealTime.BeginAddData(1, action);
				chart.Data[0, 0] = i;
				chart.RealTime.EndAddData(false, false);
			}
			return chart;
		}

		/// <summary>
		/// Used where a change takes effect only while painting, such as a newly added sort field.
		/// </summary>
		private static void Paint(Chart chart)
		{
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
		}

		/// <summary>
		/// Checks that the chart has exactly as many points as values given, and that series 0
		/// holds them in that order.
		/// </summary>
		private static void AssertValues(Chart chart, params double[] values)
		{
			Assert.Equal(values.Length, chart.Data.Points);
			for (int p = 0; p < values.Length; p++)
				Assert.Equal(values[p], chart.Data[0, p]);
		}

		[Fact]
		public void FilteredRowsAreGroupedAndSummedIntoPoints()
		{
			Chart chart = BoundToSales();
			DataField amount = chart.DataSourceSettings.DataFields["Amount"];
			IDataAnalysisTransformer transformer = chart.DataSourceSettings.DataAnalysisTransformer;
			// Builds a filter over the current fields from the transformer's existing one and
			// keeps rows whose Amount is above 100. Those are South 200, North 150, East 300 and
			// North 250, which sum to East 300, North 400 and South 200.
			FilterConditionCollection filter = FilterConditionCollection.Create(transformer.ItemsFilter, chart.DataSourceSettings.DataFields);
			IDataFieldEx operand = amount;
			filter[amount].Conditions.Add(new TreeFieldFilteringConditionContainer(amount,
				new Compare(operand.CreateLeafOperand(), ComparisonOperator.GreaterThan, operand.CreateLeafOperand(100.0))));
			filter[amount].FilterOn = true;
			// Assigning the filter back to the transformer and reading again applies it.
			transformer.ItemsFilter = filter;
			chart.DataSourceSettings.ReadData();

			Assert.Equal(1, chart.Data.Series);
			Assert.Equal("Amount", chart.Series[0].Text);
			Assert.Equal("North", chart.AxisX.Labels[1]);
			AssertValues(chart, 300, 400, 200);
			// a text field grouped by range keeps its values as groups
			chart.DataSourceSettings.DataFields["Region"].GroupMembership = new GroupMemberships.ByRange(10);
			chart.DataSourceSettings.ReadData();
			AssertValues(chart, 300, 400, 200);

			// A field chosen in the Sorting menu takes effect on the next paint.
			Paint(chart);
			// With the filter still on, sorting by Amount reorders the three sums in ascending
			// order: South 200, East 300, North 400.
			transformer.Sorting.Add(amount);
			Paint(chart);
			AssertValues(chart, 200, 300, 400);

			// pivoted, each series is bound to Amount: Amount's remove icon in the Y axis fields menu removes them all,
			// and with the rows gone the click returns; a bound read reads each measure once
			transformer.Pivoting.Add(chart.DataSourceSettings.DataFields["Product"]);
			// Pivoting on Product makes one series for each distinct product among the four
			// filtered rows. Reading twice checks that the count stays at 4 rather than doubling.
			chart.DataSourceSettings.ReadData();
			chart.DataSourceSettings.ReadData();
			Assert.Equal(4, chart.Series.Count);
			Assert.All(chart.Series, series => Assert.Same(amount, series.Bindings.Y));
			// Hiding Amount drops every series bound to it; showing it again brings them back
			// before the menu click.
			amount.Visible = false;
			chart.DataSourceSettings.ReadData();
			Assert.DoesNotContain(chart.Series, series => series.Bindings.Y == amount);
			amount.Visible = true;
			chart.DataSourceSettings.ReadData();
			Assert.True(ClickRemoveIcon(chart));
			// The remove icon has taken away every Amount series, leaving none.
			Assert.Equal(0, chart.Data.Series);
			chart.DataSourceSettings.ReadData();
			((DataTable)chart.DataSource).Rows.Clear();
			chart.DataSourceSettings.ReadData();
			// With all table rows cleared, the click on the remove icon must still return within
			// the timeout.
			Assert.True(ClickRemoveIcon(chart));

			// a date field grouped by month, as the Grouping menu sets it, is grouped so after an undo
			DataTable sales = new DataTable();
			sales.Columns.Add("Date", typeof(DateTime));
			sales.Columns.Add("Amount", typeof(double));
			sales.Rows.Add(new DateTime(2024, 1, 5), 3.0);
			sales.Rows.Add(new DateTime(2024, 1, 20), 4.0);
			sales.Rows.Add(new DateTime(2024, 2, 5), 6.0);
			// A fresh chart on dated rows: grouped by month, the first two rows sum to 7 and the
			// third row gives 6. The Show3D command and its undo check that the month grouping
			// still applies at the next paint.
			chart = LicensedChart.Create();
			chart.DataSourceSettings.DataAnalysisTransformer = new DataAnalysisTransformer();
			chart.DataSource = sales;
			DataField date = chart.DataSourceSettings.DataFields["Date"];
			chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Add(date);
			date.GroupMembership = new GroupMemberships.ByDate(GroupMemberships.DatePart.Month);
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			chart.UndoRedo.Undo();
			Paint(chart);
			AssertValues(chart, 7, 6);
		}

		/// <summary>
		/// Opens the Y axis fields menu and clicks 12 pixels in from the right edge of its first
		/// item, halfway down. The click runs as a thread-pool task with a five-second wait, so a
		/// click that never returns gives false instead of hanging the test. The menu is closed in
		/// either case.
		/// </summary>
		private static bool ClickRemoveIcon(Chart chart)
		{
			ContextMenu menu = CommandUI.CreateMenu(chart, chart.Commands, chart.Commands[(int)CommandId.YAxisFields], null, CommandMenuFlags.ForceContent, null, null, null);
			menu.Show();
			IContextMenuItem item = menu.MenuItems[0];
			MouseEventArgs onRemoveIcon = new MouseEventArgs(MouseButtons.Left, 1, item.Location.X + item.Width - 12, item.Location.Y + item.Height / 2, 0);
			bool returned = Task.Run(() => item.OnClick(onRemoveIcon)).Wait(5000);
			menu.Close();
			return returned;
		}

		[Fact]
		public void DrillingIntoAGroupShowsItsRowsAndDrillingUpRegroups()
		{
			Chart chart = BoundToSales();
			// Top level: East 300, North 410, South 205.
			AssertValues(chart, 300, 410, 205);
			chart.DrillDownType = DrillDownType.InPlace;

			// Drilling into the North group shows its three rows, 10, 150 and 250, each labelled
			// with its Product text, P150 in the middle.
			chart.PerformDrillDown(0, 1);
			chart.DataSourceSettings.ReadData();
			AssertValues(chart, 10, 150, 250);
			Assert.Equal("P150", chart.AxisX.Labels[1]);

			// an undo step's undo and redo, and a chart file, keep the drilled view's rows
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			chart.UndoRedo.Undo();
			Paint(chart);
			AssertValues(chart, 10, 150, 250);
			chart.UndoRedo.Redo();
			// An XML export of the drilled chart, imported into a fresh grouped chart, must show
			// the same drilled view.
			MemoryStream file = new MemoryStream();
			chart.Export(FileFormat.Xml, file);
			Chart copy = BoundToSales();
			copy.Import(FileFormat.Xml, new MemoryStream(file.ToArray()));
			foreach (Chart read in new[] { chart, copy })
			{
				Paint(read);
				AssertValues(read, 10, 150, 250);
				Assert.Equal("P150", read.AxisX.Labels[1]);
			}

			// two levels down, an undo takes no labels from either level's group field
			chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Add(chart.DataSourceSettings.DataFields["Product"]);
			// Adding Product as a second group splits North into P10, P150 and P250. Drilling into
			// P150 leaves the single row 150, and after the undo the axis label is null rather
			// than a group name.
			chart.DataSourceSettings.ReadData();
			chart.PerformDrillDown(0, 1);
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			chart.UndoRedo.Undo();
			Paint(chart);
			AssertValues(chart, 150);
			Assert.Null(chart.AxisX.Labels[0]);
			// This returns to the first drill level, so the loop below takes both chart and copy
			// up one more level, back to the Region groups.
			chart.PerformDrillUp();

			foreach (Chart read in new[] { chart, copy })
			{
				read.PerformDrillUp();
				read.DataSourceSettings.ReadData();
				AssertValues(read, 300, 410, 205);
			}

			// with no group and no drill-down view, a point drilled into leaves the rows as they are
			Chart rows = BoundToSales();
			// With grouping cleared, each row is its own point, so drilling expands nothing and
			// the six amounts stay in table order.
			rows.DataSourceSettings.DataAnalysisTransformer.Grouping.Clear();
			rows.DataSourceSettings.ReadData();
			rows.DrillDownType = DrillDownType.InPlace;
			rows.PerformDrillDown(0, 1);
			rows.DataSourceSettings.ReadData();
			AssertValues(rows, 10, 200, 150, 5, 300, 250);
		}

		[Fact]
		public void ScrollKeepsTheNewestPointsAtTheEnd()
		{
			// Eight values go into a five-point buffer. Scroll drops the three oldest, leaving 3
			// to 7, and the buffer reports full.
			Chart chart = RealTimeChart(RealTimeMode.Scroll, RealTimeAction.AllPoints, 8);
			Assert.True(chart.RealTime.IsBufferFull);
			// A host sets the mode and the action without the Internal namespace.
			Assert.Equal(typeof(Chart).Namespace, typeof(RealTimeMode).Namespace);
			Assert.Equal(typeof(Chart).Namespace, typeof(RealTimeAction).Namespace);
			AssertValues(chart, 3, 4, 5, 6, 7);
			// EndAddData without a matching BeginAddData throws.
			Assert.Throws<InvalidOperationException>(() => chart.RealTime.EndAddData(false, false));
		}

		[Fact]
		public void LoopOverwritesTheOldestPointsInPlace()
		{
			// Values 0 to 4 fill the five slots, then 5, 6 and 7 wrap round and overwrite slots 0
			// to 2, giving 5, 6, 7, 3, 4.
			Chart chart = RealTimeChart(RealTimeMode.Loop, RealTimeAction.AllPoints, 8);
			AssertValues(chart, 5, 6, 7, 3, 4);
		}

		[Fact]
		public void TheOtherActionInsertsTheNewPointsInFront()
		{
			// Append puts each new value at point 0 and pushes older ones right. Three values read
			// 2, 1, 0; eight keep only the newest five, 7 down to 3.
			AssertValues(RealTimeChart(RealTimeMode.Scroll, RealTimeAction.Append, 3), 2, 1, 0);
			AssertValues(RealTimeChart(RealTimeMode.Scroll, RealTimeAction.Append, 8), 7, 6, 5, 4, 3);

			// the lowest value is found where the values moved to
			Chart chart = RealTimeChart(RealTimeMode.Scroll, RealTimeAction.Append, 3);
			// The minimum, 0, sits at index 2 before the fourth value goes in front and at index 3
			// after it, so the lookup must follow the shift.
			Assert.Equal(0.0, (double)chart.Data.Y[0, chart.Data.Y.GetMinIndex(0)]);
			chart.RealTime.BeginAddData(1, RealTimeAction.Append);
			chart.Data[0, 0] = 3;
			chart.RealTime.EndAddData(false, false);
			Assert.Equal(0.0, (double)chart.Data.Y[0, chart.Data.Y.GetMinIndex(0)]);
		}

		[Fact]
		public void RandomDataFillsTheSeriesPointsAndColumnsSet()
		{
			Chart chart = LicensedChart.Create();
			// Two series of seven points with X values and labels. The last point of series 1 is
			// visible, X at point 6 exceeds X at point 0, and label 6 is set.
			chart.RandomData.Style = RandomDataStyles.XValues | RandomDataStyles.Labels;
			chart.RandomData.Series = 2;
			chart.RandomData.Points = 7;

			Assert.Equal(2, chart.Data.Series);
			Assert.Equal(7, chart.Data.Points);
			Assert.False(DataUnit.IsValueHidden(chart.Data[1, 6]));
			Assert.True(chart.Data.X[0, 6] > chart.Data.X[0, 0]);
			Assert.False(string.IsNullOrEmpty(chart.AxisX.Labels[6]));

			// A data file takes the place of the random values.
			string file = System.IO.Path.GetTempFileName();
			// A tab-separated file with a header row: Month becomes the labels and Sales the
			// values, giving three points with 7 at Feb. The file is deleted right after the
			// assignment, so it must be read when File is set.
			System.IO.File.WriteAllText(file, "Month\tSales\nJan\t5\nFeb\t7\nMar\t9\n");
			chart.RandomData.File = file;
			System.IO.File.Delete(file);
			Assert.Equal(3, chart.Data.Points);
			Assert.Equal(7.0, chart.Data[0, 1]);
			Assert.Equal("Feb", chart.AxisX.Labels[1]);
		}
	}
}
