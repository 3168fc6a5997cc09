/*
 * Binds a licensed chart to a small five-row sales table through a data-analysis transformer, then
 * checks how grouping by one field and saved analysis views decide the labels and values the chart
 * reads. Views are saved and replaced through private static methods of the save form, reached by
 * reflection, and moved between charts through binary chart files and view collections. Each check
 * reads the data again with ReadData, or rebinds the chart, before comparing labels. Further tests
 * cover culture-specific number and date formatting, the fallback of localized strings, and a text
 * export sent to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.UI;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class ViewsAndCultureTests
	{
		/// <summary>
		/// Summed by Region, the rows give East 300, North 10 + 150 = 160 and South 200 + 5 = 205;
		/// summed by Product, they give Bolts 200 + 150 = 350 and Nuts 10 + 5 + 300 = 315.
		/// </summary>
		private static Chart BoundToSales()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Region", typeof(string));
			table.Columns.Add("Product", typeof(string));
			table.Columns.Add("Amount", typeof(double));
			table.Rows.Add("North", "Nuts", 10.0);
			table.Rows.Add("South", "Bolts", 200.0);
			table.Rows.Add("North", "Bolts", 150.0);
			table.Rows.Add("South", "Nuts", 5.0);
			table.Rows.Add("East", "Nuts", 300.0);
			Chart chart = LicensedChart.Create();
			chart.DataSourceSettings.DataAnalysisTransformer = new DataAnalysisTransformer();
			chart.DataSource = table;
			return chart;
		}

		// Groups the data of the chart, or of its current view, by one field.
		private static void GroupBy(Chart chart, string field)
		{
			// The grouping is cleared first, so the chart always ends up grouped by exactly one
			// field rather than by a list that grows with each call.
			DataFieldCollection grouping = chart.DataSourceSettings.DataAnalysisTransformer.Grouping;
			grouping.Clear();
			grouping.Add(chart.DataSourceSettings.DataFields[field]);
		}

		// What the save form's button does with "save to new view".
		private static void SaveNewView(Chart chart, string name)
		{
			// The method is found by its name string, so renaming AddView makes GetMethod return
			// null and the Invoke call throw at run time.
			typeof(DataAnalysisSaveCurrentForm).GetMethod("AddView", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { chart, name });
		}

		// What the save form's button does with "replace existing view".
		private static void ReplaceView(Chart chart, string name)
		{
			// The view to replace is looked up by name, so that name must already exist in
			// DataAnalysisViews.
			typeof(DataAnalysisSaveCurrentForm).GetMethod("ChangeView", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { chart, chart.DataAnalysisViews[name] });
		}

		private static List<string> Labels(Chart chart)
		{
			List<string> labels = new List<string>();
			for (int p = 0; p < chart.Data.Points; p++)
				labels.Add(chart.AxisX.Labels[p] + "=" + chart.Data[0, p]);
			return labels;
		}

		[Fact]
		public void SwitchingTheCurrentViewRegroupsTheData()
		{
			Chart chart = BoundToSales();
			// This is the transformer set in BoundToSales; it is changed in place further on,
			// without being set again.
			IDataAnalysisTransformer own = chart.DataSourceSettings.DataAnalysisTransformer;
			// Opening the Views menu of the toolbar first makes the view to come back to.
			chart.ToolBar.Visible = true;
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
			ContextMenuHostToolbar bar = (ContextMenuHostToolbar)chart.ToolBar.InnerToolBar;
			bar.Execute(bar.Items.Find(item => item.CommandId == (int)CommandId.DataAnalysisViews));
			Application.OpenForms[Application.OpenForms.Count - 1].Close();
			Assert.Equal("Default View", chart.DataAnalysisViews.Current.Name);
			// The transformer the host set still drives it, changed in place or replaced.
			own.Grouping.Add(chart.DataSourceSettings.DataFields["Region"]);
			chart.DataSourceSettings.ReadData();
			Assert.Equal(new[] { "East=300", "North=160", "South=205" }, Labels(chart));
			DataAnalysisTransformer byProduct = new DataAnalysisTransformer();
			byProduct.Grouping.Add(chart.DataSourceSettings.DataFields["Product"]);
			chart.DataSourceSettings.DataAnalysisTransformer = byProduct;
			chart.DataSourceSettings.ReadData();
			Assert.Equal(new[] { "Bolts=350", "Nuts=315" }, Labels(chart));
			// So it does after an undo, and in a chart that imports the file of this one.
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			chart.Commands.FireCommand((int)CommandId.Undo, 0, null);
			// The byProduct transformer is still the one in effect after the undo, so switching
			// its grouping field to Region brings back the region totals.
			byProduct.Grouping[0] = chart.DataSourceSettings.DataFields["Region"];
			chart.DataSourceSettings.ReadData();
			Assert.Equal(new[] { "East=300", "North=160", "South=205" }, Labels(chart));
			MemoryStream file = new MemoryStream();
			chart.Export(FileFormat.Binary, file);
			Chart imported = BoundToSales();
			// The transformer of the second chart is kept before the import, and grouping it
			// afterwards must still drive the data read after rebinding.
			IDataAnalysisTransformer kept = imported.DataSourceSettings.DataAnalysisTransformer;
			file.Position = 0;
			imported.Import(FileFormat.Binary, file);
			imported.DataSource = chart.DataSource;
			kept.Grouping.Clear();
			kept.Grouping.Add(imported.DataSourceSettings.DataFields["Product"]);
			imported.DataSourceSettings.ReadData();
			Assert.Equal(new[] { "Bolts=350", "Nuts=315" }, Labels(imported));
			GroupBy(chart, "Region");
			SaveNewView(chart, "By region");
			// The last view saved becomes the current one, so regrouping by Product and reading
			// again is done under "By product".
			SaveNewView(chart, "By product");
			GroupBy(chart, "Product");
			chart.DataSourceSettings.ReadData();
			Assert.Equal("By product", chart.DataAnalysisViews.Current.Name);
			Assert.Equal(new[] { "Bolts=350", "Nuts=315" }, Labels(chart));

			// Setting Current on its own is not enough to regroup: ReadData must run before the
			// labels change.
			chart.DataAnalysisViews.Current = chart.DataAnalysisViews["By region"];
			chart.DataSourceSettings.ReadData();
			Assert.Equal(new[] { "East=300", "North=160", "South=205" }, Labels(chart));
			// a view replaced by the current analysis and then regrouped leaves the view it was taken from as it was
			ReplaceView(chart, "By product");
			GroupBy(chart, "Product");
			chart.DataAnalysisViews.Current = chart.DataAnalysisViews["By region"];
			chart.DataSourceSettings.ReadData();
			Assert.Equal(new[] { "East=300", "North=160", "South=205" }, Labels(chart));
		}

		[Fact]
		public void ViewSavedToAFileAndLoadedBackGroupsTheSameWay()
		{
			Chart chart = BoundToSales();
			GroupBy(chart, "Region");
			SaveNewView(chart, "By region");
			chart.DataSourceSettings.ReadData();
			List<string> saved = Labels(chart);
			MemoryStream file = new MemoryStream();
			chart.Export(FileFormat.Binary, file);

			// A bare view collection reads only the views out of the chart file; the chart holds
			// one saved view.
			DataAnalysisViewCollection loaded = new DataAnalysisViewCollection();
			file.Position = 0;
			loaded.Import(FileFormat.Binary, file);
			Assert.Equal(1, loaded.Count);

			Chart other = BoundToSales();
			// Importing the view makes it current in the other chart, which then groups the same
			// way as the chart that saved it.
			DataAnalysisSaveCurrentForm.ImportView(other, loaded[0]);
			other.DataSourceSettings.ReadData();
			Assert.Equal("By region", other.DataAnalysisViews.Current.Name);
			Assert.Equal(saved, Labels(other));

			// The chart file itself: read into a chart without the views, then again over the views it read.
			Chart imported = LicensedChart.Create();
			Assert.Empty(imported.DataAnalysisViews);
			// The second pass imports the same file over the views read by the first pass, and the
			// labels must come out the same.
			for (int i = 0; i < 2; i++)
			{
				file.Position = 0;
				imported.Import(FileFormat.Binary, file);
				imported.DataSource = other.DataSource;
				Assert.Equal(saved, Labels(imported));
			}

			// Saved on a second view: the file brings back the fields and that view, and undo keeps the binding.
			SaveNewView(chart, "By product");
			GroupBy(chart, "Product");
			chart.DataSourceSettings.ReadData();
			saved = Labels(chart);
			file = new MemoryStream();
			chart.Export(FileFormat.Binary, file);
			imported = LicensedChart.Create();
			file.Position = 0;
			imported.Import(FileFormat.Binary, file);
			// The three fields Region, Product and Amount come back from the file, before the
			// imported chart is bound to any data source.
			Assert.Equal(3, imported.DataSourceSettings.DataFields.Count);
			Assert.Equal("By product", imported.DataAnalysisViews.Current.Name);
			imported.DataSource = other.DataSource;
			Assert.Equal(saved, Labels(imported));
			imported.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			imported.Commands.FireCommand((int)CommandId.Undo, 0, null);
			// After the 3D toggle and its undo, the chart must still hold the very same data
			// source object.
			Assert.Same(other.DataSource, imported.DataSource);

			// The views alone, picked in a chart before it is bound, take its fields once it is.
			Chart unbound = LicensedChart.Create();
			file.Position = 0;
			// The views are read into a chart that has no data source yet, and the fields are
			// resolved only once DataSource is set.
			unbound.DataAnalysisViews.Import(FileFormat.Binary, file);
			unbound.DataAnalysisViews.Current = unbound.DataAnalysisViews["By product"];
			unbound.DataSource = other.DataSource;
			Assert.Equal(saved, Labels(unbound));
		}

		[Fact]
		public void LoadedViewsAreRenamedWhenTakenAndUncheckingTheCurrentOneLeavesTheChartSaveable()
		{
			Chart chart = BoundToSales();
			GroupBy(chart, "Region");
			SaveNewView(chart, "By region");
			DataAnalysisView first = new DataAnalysisView();
			first.Name = "By region";
			DataAnalysisSaveCurrentForm.ImportView(chart, first);
			DataAnalysisView second = new DataAnalysisView();
			second.Name = "By region";
			DataAnalysisSaveCurrentForm.ImportView(chart, second);

			// The first view imported under a name already in use gets the localized "Imported"
			// suffix, and a second clash also gets " 2"; together with the saved view, the chart
			// holds three views.
			string imported = "By region " + chart.GetMessageText("Imported");
			Assert.Equal("By region (imported)", imported);
			Assert.Equal(imported, first.ID);
			Assert.Equal(imported + " 2", second.ID);
			Assert.Equal(3, chart.DataAnalysisViews.Count);

			DataAnalysisSaveCurrentForm.RemoveViewAndDrillDowns(chart, chart.DataAnalysisViews["By region"]);
			// The test passes if exporting does not throw after the current view and its
			// drill-downs have been removed.
			chart.Export(FileFormat.Binary, new MemoryStream());
		}

		[Fact]
		public void ChartCultureFormatsAxisLabelsAndTips()
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 1;
			chart.Data.Points = 2;
			chart.Data[0, 0] = 1.5;
			chart.Data[0, 1] = 2500.25;
			chart.Culture = new CultureInfo("de-DE");
			// One decimal on the axis labels and two decimals on data values let the German
			// decimal comma and thousands separator show in the output.
			chart.AxisY.LabelsFormat.Decimals = 1;
			chart.AxisY.DataFormat.Decimals = 2;
			// With Notify in the axis style, painting raises GetAxisLabel, and the handler keeps
			// only the texts of AxisY.
			chart.AxisY.Style |= AxisStyles.Notify;
			List<string> texts = new List<string>();
			chart.GetAxisLabel += (sender, e) => { if (e.Axis == chart.AxisY) texts.Add(e.Text); };
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));

			Assert.NotEmpty(texts);
			// Every Y label must end in ",0", and the macro %v for point 1 must give 2500.25 in
			// German form, with a dot grouping thousands and a comma before the decimals.
			Assert.All(texts, t => Assert.EndsWith(",0", t));
			Assert.Equal("2.500,25", chart.ExpandMacros("%v", HitType.Point, 0, 1, ExpandMacroStyles.None));
			// a date typed in that culture for a value reads as the date
			Assert.Equal(new DateTime(2024, 12, 31), (DateTime)(DataUnit)System.ComponentModel.TypeDescriptor.GetConverter(typeof(DataUnit)).ConvertFrom(null, chart.Culture, "31.12.2024"));
		}

		[Fact]
		public void UnknownCultureFallsBackToTheNeutralStrings()
		{
			Chart chart = LicensedChart.Create();
			string english = ((IStringAmbient)chart).GetStringFromTable("NoData");
			Chart german = LicensedChart.Create();
			german.Culture = new CultureInfo("de-DE");
			// The German chart must return the same "NoData" string as the chart left in its
			// default culture.
			Assert.Equal(english, ((IStringAmbient)german).GetStringFromTable("NoData"));
		}

		[Fact]
		public void TextExportWithoutAStreamPutsTheValuesOnTheClipboard()
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 1;
			chart.Data.Points = 2;
			chart.Data[0, 0] = 12;
			chart.Data[0, 1] = 34;
			// Export is called with no stream, and the test then reads the values from the
			// clipboard as Unicode text.
			chart.Export(FileFormat.Text);
			object text = Clipboard.GetDataObject().GetData(DataFormats.UnicodeText);
			// The series name comes first and then one value per line; joining with a trailing
			// empty string means the last line also ends in a newline.
			Assert.Equal(string.Join(Environment.NewLine, "Series1", "12", "34", string.Empty), text);
		}
	}
}
