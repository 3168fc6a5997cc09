/*
 * Checks what the chart writes to and reads from chart files, and how macros in text expand.
 * IsSaved asks the component model whether a property's current value would be serialized, which
 * is how the tests tell set values from defaults. The file tests export one chart and import it
 * into another, whose own changes must then be reset or replaced.
 */
using System.ComponentModel;
using System.Data;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class BaseLayerTests
	{
		private static Chart ChartWithData()
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 2;
			chart.Data.Points = 3;
			for (int s = 0; s < 2; s++)
			{
				for (int p = 0; p < 3; p++)
					chart.Data[s, p] = 10 * (s + 1) + p;
			}
			chart.Series[0].Text = "Sales";
			return chart;
		}

		private static bool IsSaved(object owner, string property)
		{
			return TypeDescriptor.GetProperties(owner)[property].ShouldSerializeValue(owner);
		}

		[Theory]
		[InlineData(FileFormat.Binary)]
		[InlineData(FileFormat.Xml)]
		public void NestedSettingsSaveWhatWasSetAndImportResetsTheRest(FileFormat format)
		{
			Chart chart = LicensedChart.Create();
			chart.View3D.AngleY = 60;
			chart.Printer.Compress = true;
			// Setting AngleY also marks Rotated as set, while the untouched AngleX and Depth stay
			// unsaved.
			Assert.True(IsSaved(chart.View3D, "AngleY") && IsSaved(chart.View3D, "Rotated"));
			Assert.False(IsSaved(chart.View3D, "AngleX") || IsSaved(chart.View3D, "Depth"));
			MemoryStream stream = new MemoryStream();
			chart.Export(format, stream);

			Chart copy = LicensedChart.Create();
			copy.View3D.AngleX = 10;
			copy.Printer.ForceColors = true;
			stream.Position = 0;
			// The import resets what the file lacks: the copy's AngleX of 10 returns to the
			// default 30, and ForceColors returns to false.
			copy.Import(format, stream);
			Assert.Equal(60, copy.View3D.AngleY);
			Assert.True(copy.View3D.Rotated);
			Assert.Equal(30, copy.View3D.AngleX);
			Assert.False(IsSaved(copy.View3D, "AngleX"));
			Assert.True(copy.Printer.Compress);
			Assert.False(copy.Printer.ForceColors);

			// Resetting makes the value a default again: 30, and no longer saved.
			copy.View3D.ResetAngleY();
			Assert.False(IsSaved(copy.View3D, "AngleY"));
			Assert.Equal(30, copy.View3D.AngleY);
		}

		[Fact]
		public void LegendItemsAddedToTheCollectionAreSavedWithTheChart()
		{
			Chart chart = LicensedChart.Create();
			CustomLegendItem item = new CustomLegendItem();
			item.Text = "Target";
			chart.LegendBox.CustomItems.Add(item);
			MemoryStream stream = new MemoryStream();
			chart.Export(FileFormat.Binary, stream);

			Chart copy = LicensedChart.Create();
			stream.Position = 0;
			copy.Import(FileFormat.Binary, stream);
			Assert.Equal("Target", Assert.Single(copy.LegendBox.CustomItems).Text);
		}

		[Fact]
		public void MacrosExpandToTheValuesOfTheirPoint()
		{
			Chart chart = ChartWithData();
			// Series 0 holds 10, 11 and 12, totalling 33. Point 1 is 11, and 11 / 33 prints as
			// 33%, with %% giving a literal percent sign.
			Assert.Equal("Sales: 11 of 33 (33%)", chart.ExpandMacros("%s: %v of %t (%p%%)", HitType.Point, 0, 1, ExpandMacroStyles.None));
			// The pair after %v is an offset from the current series 0, point 1. So (1,1) reads
			// series 1 point 2, which is 22, and (0,-1) reads point 0, which is 10.
			Assert.Equal("22 / 10", chart.ExpandMacros("%v(1,1) / %v(0,-1)", HitType.Point, 0, 1, ExpandMacroStyles.None));
			// An unknown macro becomes a marker text, and a percent sign with nothing valid after
			// it is kept as written.
			Assert.Equal("<unknown macro> at 100% (v", chart.ExpandMacros("%q at 100% (v", HitType.Point, 0, 1, ExpandMacroStyles.None));
		}

		[Fact]
		public void ToolTipFieldsExpandFromTheDataSourceRow()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Month", typeof(string));
			table.Columns.Add("Sales", typeof(double));
			table.Rows.Add("Jan", 10.0);
			table.Rows.Add("Feb", 20.0);
			table.Rows.Add("Mar", 30.0);
			Chart chart = LicensedChart.Create();
			chart.DataSource = table;
			chart.ToolTipFormat = "%[Month]: %v, then %[Month](0,1)";

			string format = chart.GetToolTipFormat(chart.Series[0], HitType.Point);
			// The row of point 1 gives Feb and 20; the (0,1) offset moves the field to the next
			// row, Mar.
			Assert.Equal("Feb: 20, then Mar", chart.ExpandMacros(format, HitType.Point, 0, 1, ExpandMacroStyles.None));
		}
	}
}
