using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using Xunit;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class PersistenceTests
	{
		/// <summary>
		/// Every cell holds 10*(s+1)+p+0.5, so series 0 point 0 is 10.5 and series 1 point 2 is
		/// 22.5. The .5 shows whether a round trip drops the fractions.
		/// </summary>
		private static Chart ChartWithData(int series, int points)
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = series;
			chart.Data.Points = points;
			for (int s = 0; s < series; s++)
			{
				for (int p = 0; p < points; p++)
					chart.Data[s, p] = 10 * (s + 1) + p + 0.5;
			}
			return chart;
		}

		private static int CountRed(Bitmap bitmap)
		{
			int count = 0;
			for (int y = 0; y < bitmap.Height; y++)
			{
				for (int x = 0; x < bitmap.Width; x++)
				{
					Color c = bitmap.GetPixel(x, y);
					// Red at 255,0,0 passes with slack for anti-aliased edges. The yellow plot
					// area fails the G bound and light steel blue fails the R bound, so neither is
					// counted.
					if (c.R > 200 && c.G < 60 && c.B < 60)
						count++;
				}
			}
			return count;
		}

		[Fact]
		public void TextExportIsImportedAsTheSameValues()
		{
			Chart chart = ChartWithData(2, 3);
			MemoryStream stream = new MemoryStream();
			chart.Export(FileFormat.Text, stream);

			Chart copy = LicensedChart.Create();
			// The import reads a copy of the bytes, which starts at position 0 wherever Export
			// left the first stream.
			copy.Import(FileFormat.Text, new MemoryStream(stream.ToArray()));

			Assert.Equal(2, copy.Data.Series);
			Assert.Equal(3, copy.Data.Points);
			Assert.Equal(10.5, copy.Data[0, 0]);
			Assert.Equal(22.5, copy.Data[1, 2]);
		}

		[Fact]
		public void ChartFileImportedIntoAFreshChartPlotsTheDataWithItsTitlesAndColours()
		{
			Chart chart = ChartWithData(3, 5);
			chart.Gallery = Gallery.Bar;
			chart.Series[0].Color = Color.FromArgb(255, 0, 0);
			// Series 1 goes on the second Y axis, so the copy can be checked to point at its own
			// AxisY2 object and not at a new axis.
			chart.Series[1].AxisY = chart.AxisY2;
			chart.Titles.Add(new TitleDockable("Quarterly sales"));
			chart.Palette = "Schemes.Pastel";
			chart.ToolBar.Visible = true;
			foreach (FileFormat format in new[] { FileFormat.Binary, FileFormat.Xml })
			{
				MemoryStream stream = new MemoryStream();
				chart.Export(format, stream);
				Chart copy = LicensedChart.Create();
				copy.Import(format, new MemoryStream(stream.ToArray()));

				Assert.Equal("Quarterly sales", copy.Titles[0].Text);
				Assert.Equal("Schemes.Pastel", copy.Palette);
				Assert.Same(copy.AxisY, copy.Series[0].AxisY);
				Assert.Same(copy.AxisY2, copy.Series[1].AxisY);
				using (Bitmap bitmap = new Bitmap(copy.Width, copy.Height))
				{
					copy.DrawToBitmap(bitmap, new Rectangle(Point.Empty, copy.Size));
					// More than 1000 red pixels takes more than a legend key: the bars of series 0
					// were drawn in its colour.
					Assert.True(CountRed(bitmap) > 1000);
				}
				// the toolbar read from the file opens the palette picker on the chart, and a scheme picked applies
				ContextMenuHostToolbar bar = (ContextMenuHostToolbar)copy.ToolBar.InnerToolBar;
				bar.Execute(bar.Items.Find(item => item.CommandId == 29542));
				// The toolbar command is expected to open its menu as the newest open form, and
				// that form is the one taken here.
				ContextMenu menu = (ContextMenu)Application.OpenForms[Application.OpenForms.Count - 1];
				menu.GetItem(29542).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				((GalleryImageList)menu.OwnedForms[0].Controls.Find("m_paletteList", true)[0]).SelectedIndex = 0;
				Assert.Equal(((IContainerX)copy).PaletteNames[0], copy.Palette);
			}

			// a template applied before the data keeps its series colours for the data that comes
			MemoryStream template = new MemoryStream();
			chart.Export(FileFormat.BinaryTemplate, template);
			Chart themed = LicensedChart.Create();
			// The data is cleared before the template is read, so the template meets a chart with
			// no series and its colours must wait for series given later.
			themed.Data.Clear();
			themed.Import(FileFormat.BinaryTemplate, new MemoryStream(template.ToArray()));
			themed.Data.Series = 3;
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), themed.Series[0].Color.ToArgb());
			// the points given before the series too
			themed = LicensedChart.Create();
			themed.Data.Clear();
			themed.Import(FileFormat.BinaryTemplate, new MemoryStream(template.ToArray()));
			themed.Data.Points = 4;
			themed.Data.Series = 3;
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), themed.Series[0].Color.ToArgb());
			// and the data emptied (a read of no rows) and given again
			themed.Data.Clear();
			themed.Data.Series = 3;
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), themed.Series[0].Color.ToArgb());
		}

		[Fact]
		public void BitmapExportIsAPngOfTheExportImageSizeWithTheData()
		{
			Chart chart = ChartWithData(1, 3);
			chart.Gallery = Gallery.Bar;
			chart.AllSeries.Color = Color.FromArgb(255, 0, 0);
			chart.BackColor = Color.LightSteelBlue;
			chart.PlotAreaColor = Color.Yellow;
			chart.ExportImageSize = new Size(320, 200);
			MemoryStream stream = new MemoryStream();
			chart.Export(FileFormat.Bitmap, stream);

			stream.Position = 0;
			using (Bitmap image = new Bitmap(stream))
			{
				Assert.Equal(ImageFormat.Png.Guid, image.RawFormat.Guid);
				Assert.Equal(new Size(320, 200), image.Size);
				Assert.True(CountRed(image) > 100);
				// (160, 5) is at the top middle of the 320x200 image, outside the plot, so it
				// shows the back colour.
				Assert.Equal(Color.LightSteelBlue.ToArgb(), image.GetPixel(160, 5).ToArgb());
				int plotArea = 0;
				for (int x = 0; x < image.Width; x++)
				{
					for (int y = 0; y < image.Height; y++)
						plotArea += image.GetPixel(x, y).ToArgb() == Color.Yellow.ToArgb() ? 1 : 0;
				}
				// Over 3000 yellow pixels shows that the plot area was laid out at the export size
				// and not left empty.
				Assert.True(plotArea > 3000);
			}

			// an export or a paint at another size leaves the chart on screen as it was: its plot area, a zoom painted and one not painted yet
			Func<Rectangle> painted = () =>
			{
				using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
					chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
				// These are the plot bounds the chart worked out for its own size. An export or
				// paint at another size must not leave its own bounds here.
				return ((IAmbient)chart).ScaleInfo.m_plotAreaBounds;
			};
			chart.Data[0, 2] = 125;
			Rectangle plot = painted();
			chart.ExportImageSize = new Size(100, 60);
			chart.Export(FileFormat.Bitmap, new MemoryStream());
			Assert.Equal(plot, painted());
			DataUnit min, max;
			chart.AxisY.Zoom(20, 120);
			painted();
			// The view is read only after a paint, because the view on screen is what the metafile
			// and the 960x640 paint must leave alone.
			chart.AxisY.GetScrollView(out min, out max);
			double[] view = { (double)min, (double)max };
			chart.ExportImageSize = new Size(960, 640);
			chart.Export(FileFormat.Metafile, new MemoryStream());
			using (Bitmap bitmap = new Bitmap(960, 640))
			using (Graphics g = Graphics.FromImage(bitmap))
				chart.Paint(g, new Rectangle(0, 0, 960, 640), PaintStyles.None);
			// read at once, and after the next paint
			chart.AxisY.GetScrollView(out min, out max);
			Assert.Equal(view, new[] { (double)min, (double)max });
			painted();
			chart.AxisY.GetScrollView(out min, out max);
			Assert.Equal(view, new[] { (double)min, (double)max });
			chart.AxisX.Zoom(0.5, 1.5);
			chart.ExportImageSize = new Size(960, 300);
			chart.Export(FileFormat.Bitmap, new MemoryStream());
			painted();
			chart.AxisX.GetScrollView(out min, out max);
			Assert.Equal(new[] { 0.5, 1.5 }, new[] { (double)min, (double)max });
			// so does a thumbnail too small for a plot, made before a zoom is painted
			chart.AxisY.Zoom(20, 60);
			painted();
			chart.AxisY.GetScrollView(out min, out max);
			view = new[] { (double)min, (double)max };
			// The same zoom is set again with no paint after it, so the thumbnail is made while
			// the zoom is still waiting to be painted.
			chart.AxisY.Zoom(20, 60);
			chart.ExportImageSize = new Size(100, 60);
			chart.Export(FileFormat.Bitmap, new MemoryStream());
			painted();
			chart.AxisY.GetScrollView(out min, out max);
			Assert.Equal(view, new[] { (double)min, (double)max });
			// and so does one of a zoom set before the chart's first paint
			chart = ChartWithData(1, 20);
			chart.AxisX.Zoom(3, 8);
			// zoomed keeps the plot of a zoom set before any paint, so it can be compared later
			// with a chart whose image was exported before its first paint.
			Rectangle zoomed = plot = painted();
			chart.ExportImageSize = new Size(960, 640);
			chart.Export(FileFormat.Bitmap, new MemoryStream());
			Assert.Equal(plot, painted());
			chart.AxisX.GetScrollView(out min, out max);
			Assert.Equal(new[] { 3.0, 8.0 }, new[] { (double)min, (double)max });
			// a zoom pulled back inside the axis' end reads the screen's view at once after a metafile of another size
			chart.AxisX.Zoom(18, 30);
			painted();
			chart.AxisX.GetScrollView(out min, out max);
			view = new[] { (double)min, (double)max };
			chart.Export(FileFormat.Metafile, new MemoryStream());
			chart.AxisX.GetScrollView(out min, out max);
			Assert.Equal(view, new[] { (double)min, (double)max });
			// with the toolbar, a legend on the left and the data grid, a zoom on both axes stays where the screen has it
			chart = ChartWithData(1, 20);
			chart.ToolBar.Visible = true;
			chart.LegendBox.Dock = DockArea.Left;
			chart.DataGrid.Visible = true;
			painted();
			chart.AxisX.Zoom(18, 30);
			chart.AxisY.Zoom(12, 20);
			plot = painted();
			// The pixel is read again with no paint in between. A metafile that left the axis
			// scaled to its own size would move it.
			int pixel = chart.AxisX.ValueToPixel(19);
			chart.Export(FileFormat.Metafile, new MemoryStream());
			Assert.Equal(pixel, chart.AxisX.ValueToPixel(19));
			Assert.Equal(plot, painted());
			// and so do a thumbnail, at once, and an image made before the chart's first paint
			chart.AxisY.ZoomOff();
			chart.Data[0, 0] = 95;
			painted();
			pixel = chart.AxisY.ValueToPixel(15);
			chart.ExportImageSize = new Size(100, 60);
			chart.Export(FileFormat.Bitmap, new MemoryStream());
			Assert.Equal(pixel, chart.AxisY.ValueToPixel(15));
			chart = ChartWithData(1, 20);
			chart.AxisX.Zoom(3, 8);
			chart.ExportImageSize = new Size(960, 640);
			chart.Export(FileFormat.Bitmap, new MemoryStream());
			Assert.Equal(zoomed, painted());
			// a legend docked on another side, with the axis and a zoom scroll bar on that side
			foreach (DockArea dock in new[] { DockArea.Right, DockArea.Top, DockArea.Bottom })
			{
				chart = ChartWithData(1, 20);
				chart.LegendBox.Dock = dock;
				chart.AxisY.Position = AxisPosition.Far;
				// With the legend on top, the X axis moves to the top too, so the legend, the axis
				// and its scroll bar share one side.
				chart.AxisX.Position = dock == DockArea.Top ? AxisPosition.Far : AxisPosition.Near;
				painted();
				chart.AxisX.Zoom(3, 8);
				chart.AxisY.Zoom(12, 20);
				plot = painted();
				chart.Export(FileFormat.Metafile, new MemoryStream());
				Assert.Equal(plot, painted());
			}
		}

		[Fact]
		public void PrintPaintDrawsTheData()
		{
			Chart chart = ChartWithData(1, 3);
			chart.Gallery = Gallery.Bar;
			chart.AllSeries.Color = Color.FromArgb(255, 0, 0);
			chart.BackColor = Color.LightSteelBlue;
			using (Bitmap bitmap = new Bitmap(400, 300))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					chart.Paint(g, new Rectangle(0, 0, 400, 300), PaintStyles.Print);
				}
				Assert.True(CountRed(bitmap) > 100);
			}

			// the printer's own document paints its page (a bitmap here) inside the margins, left, right, top, bottom
			chart.Printer.ForceColors = true;
			chart.Printer.Margins = new System.Drawing.Printing.Margins(100, 100, 150, 150);
			PrintDocument document = chart.Printer.Document;
			System.Drawing.Printing.Margins m = chart.Printer.Margins;
			Assert.Equal(new[] { 100, 100, 150, 150 }, new[] { m.Left, m.Right, m.Top, m.Bottom });
			// PrintDocument's On... methods are protected, and reflection raises them without a
			// printer, so each page is drawn on a bitmap.
			Action<string, EventArgs> raise = (name, e) => typeof(PrintDocument).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new object[] { e });
			using (Bitmap page = new Bitmap(850, 1100))
			{
				using (Graphics g = Graphics.FromImage(page))
				{
					raise("OnBeginPrint", new PrintEventArgs());
					// The margin bounds are the 850x1100 page less the margins: 650x800 at (100,
					// 150) with the margins set above.
					raise("OnPrintPage", new PrintPageEventArgs(g, new Rectangle(m.Left, m.Top, 850 - m.Left - m.Right, 1100 - m.Top - m.Bottom), new Rectangle(0, 0, 850, 1100), document.DefaultPageSettings));
					raise("OnEndPrint", new PrintEventArgs());
				}
				Assert.True(CountRed(page) > 1000);
				// A new bitmap is transparent. (120, 140) lies above the top margin and (120, 160)
				// inside the margin bounds, where only a background would paint, so with
				// DrawBackground off both stay clear.
				Assert.Equal(0, page.GetPixel(120, 140).A);
				Assert.Equal(0, page.GetPixel(120, 160).A);
			}

			// zoomed to one point a page, each page is laid out after the scroll; DrawBackground prints the background
			chart.AxisX.Zoom(0.5, 1.5);
			chart.Printer.DrawBackground = true;
			List<int> red = new List<int>();
			PrintPageEventArgs args;
			raise("OnBeginPrint", new PrintEventArgs());
			do
			{
				using (Bitmap page = new Bitmap(850, 1100))
				{
					using (Graphics g = Graphics.FromImage(page))
					{
						args = new PrintPageEventArgs(g, new Rectangle(m.Left, m.Top, 850 - m.Left - m.Right, 1100 - m.Top - m.Bottom), new Rectangle(0, 0, 850, 1100), document.DefaultPageSettings);
						raise("OnPrintPage", args);
					}
					red.Add(CountRed(page));
					Assert.Equal(Color.LightSteelBlue.ToArgb(), page.GetPixel(120, 160).ToArgb());
				}
			} while (args.HasMorePages);
			raise("OnEndPrint", new PrintEventArgs());
			Assert.Equal(3, red.Count);
			Assert.True(red.TrueForAll(n => n > 1000));

			// zoomed to 2.5 of 8 points (as a drag zooms), the pages hold whole points: each bar is printed once
			chart.Data.Points = 8;
			for (int p = 0; p < 8; p++)
				chart.Data[0, p] = 10 + p;
			chart.AxisX.Zoom(0.5, 3.0);
			Func<Bitmap, int, int, bool> isRed = (b, x, y) => b.GetPixel(x, y).R > 200 && b.GetPixel(x, y).G < 60;
			DataUnit low, high;
			List<double> lows = new List<double>();
			Func<List<int>> print = () =>
			{
				List<int> bars = new List<int>();
				raise("OnBeginPrint", new PrintEventArgs());
				do
				{
					using (Bitmap page = new Bitmap(850, 1100))
					{
						using (Graphics g = Graphics.FromImage(page))
						{
							args = new PrintPageEventArgs(g, new Rectangle(m.Left, m.Top, 850 - m.Left - m.Right, 1100 - m.Top - m.Bottom), new Rectangle(0, 0, 850, 1100), document.DefaultPageSettings);
							raise("OnPrintPage", args);
						}
						red.Add(CountRed(page));
						chart.AxisY.GetScrollView(out low, out high);
						lows.Add((double)low);
						// The bars are found on the row two pixels above the plot bottom of the
						// page just printed, one bar at each red run's left edge. Its height is
						// counted in the column 10 pixels to the right.
						int bottom = ((IAmbient)chart).ScaleInfo.m_plotAreaBounds.Bottom - 2;
						for (int x = 1; x < page.Width - 10; x++)
						{
							if (isRed(page, x, bottom) && !isRed(page, x - 1, bottom))
								bars.Add(Enumerable.Range(0, bottom).Count(y => isRed(page, x + 10, y)));
						}
					}
				} while (args.HasMorePages);
				raise("OnEndPrint", new PrintEventArgs());
				return bars;
			};
			List<int> heights = print();
			// The values 10 to 17 give 8 different heights. So 8 distinct heights in 8 bars means
			// no bar was printed twice and none was lost.
			Assert.Equal(8, heights.Distinct().Count());
			Assert.Equal(8, heights.Count);

			// zoomed to 3 points and printed, the chart keeps its zoom: pages 2 to 3 print again the bars after page 1, up to the last
			chart.Printer.Margins = m = new System.Drawing.Printing.Margins(120, 120, 150, 150);
			chart.AxisX.Zoom(0.5, 3.5);
			heights = print();
			document.PrinterSettings.FromPage = 2;
			document.PrinterSettings.ToPage = 3;
			// With 3 points a page, pages 2 and 3 must hold exactly the bars after the first 3: 8
			// points give 3, 3 and 2.
			Assert.Equal(heights.Skip(3), print());

			// zoomed again and not painted, a second print prints the same pages as the first, so do pages 2 to 3, and the chart shows the zoom after them
			chart.Data.Points = 10;
			chart.Data[0, 8] = 18;
			chart.Data[0, 9] = 19;
			chart.AxisX.Zoom(0.5, 3.0);
			// The page range is set back to all pages, so the next two prints can be compared
			// whole.
			document.PrinterSettings.FromPage = 1;
			document.PrinterSettings.ToPage = 0;
			red.Clear();
			print();
			// The red count of each page stands for that page's content. It is copied before the
			// list is cleared.
			List<int> pages = red.ToList();
			red.Clear();
			print();
			Assert.Equal(pages, red);
			document.PrinterSettings.FromPage = 2;
			document.PrinterSettings.ToPage = 3;
			red.Clear();
			print();
			// Pages 2 to 3 must match the second and third pages of the full print.
			Assert.Equal(pages.Skip(1).Take(2), red);
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
			DataUnit min, max;
			chart.AxisX.GetScrollView(out min, out max);
			Assert.Equal(new[] { 0.5, 3.0 }, new[] { (double)min, (double)max });

			// zoomed in Y too and shown, a print keeps the Y view on screen
			chart.AxisY.Zoom(4, 16);
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
			chart.AxisY.GetScrollView(out min, out max);
			double[] viewY = { (double)min, (double)max };
			print();
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
			chart.AxisY.GetScrollView(out min, out max);
			Assert.Equal(viewY, new[] { (double)min, (double)max });

			// zoomed past the ends of X and Y and printed before a paint, the first page shows the Y view of the others
			chart.AxisX.Zoom(5, 12);
			chart.AxisY.Zoom(15, 30);
			document.PrinterSettings.FromPage = 1;
			document.PrinterSettings.ToPage = 0;
			lows.Clear();
			print();
			// A single distinct Y low means the first page, printed before any paint, used the
			// same Y view as every page after it.
			Assert.Single(lows.Distinct());
			// and printed again after the chart painted the zoom, the pages show the same Y view and as many points
			List<double> printed = lows.ToList();
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
			lows.Clear();
			print();
			Assert.Equal(printed, lows);

			// zoomed a pixel or two short of 3 points (a drag over 3 bars), the pages hold 3 points: each bar is printed once
			chart.Data.Points = 9;
			chart.AxisY.ZoomOff();
			// 1.995 to 4.963 spans 2.968 points, a little short of 3. The pages must still hold 3
			// whole points each, so 9 bars are printed once each.
			chart.AxisX.Zoom(1.995, 4.963);
			heights = print();
			Assert.Equal(9, heights.Count);
			Assert.Equal(9, heights.Distinct().Count());
		}

		[Fact]
		public void PersonalizeKeepsTheLookInTheStreamTheApplicationSupplies()
		{
			Chart chart = ChartWithData(1, 3);
			chart.Gallery = Gallery.Bar;
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
			chart.Personalize.Enabled = true;
			Assert.True(chart.Commands[(int)CommandId.LoadPersonalized].Enabled);
			Assert.True(chart.Commands[(int)CommandId.SavePersonalized].Enabled);
			// The default is taken before the handler is attached, so the recorded actions start
			// with the Save below.
			chart.Personalize.SetAsDefault();
			List<PersonalizeAction> actions = new List<PersonalizeAction>();
			MemoryStream store = new MemoryStream();
			chart.Personalize.Personalizing += delegate(object sender, PersonalizeEventArgs e)
			{
				actions.Add(e.Action);
				if (e.Action == PersonalizeAction.Save)
					e.Stream = store;
				else if (e.Action == PersonalizeAction.Load)
					e.Stream = new MemoryStream(store.ToArray());
			};

			chart.Gallery = Gallery.Lines;
			chart.Series[0].Color = Color.Red;
			chart.Titles.Add(new TitleDockable("Sales"));
			chart.Personalize.Save();
			Assert.True(store.Length > 0);
			chart.Gallery = Gallery.Area;
			chart.Series[0].Color = Color.Blue;
			chart.Titles.Clear();
			// The data changed after the save must survive the load. Personalization brings back
			// the look, not the values.
			chart.Data[0, 1] = 99;
			chart.Personalize.Load();
			Assert.Equal(Gallery.Lines, chart.Gallery);
			Assert.Equal(Color.Red, chart.Series[0].Color);
			Assert.Equal("Sales", chart.Titles[0].Text);
			Assert.Equal(99.0, chart.Data[0, 1]);

			chart.Personalize.RestoreDefault();
			Assert.Equal(Gallery.Bar, chart.Gallery);
			Assert.Equal(new[] { PersonalizeAction.Save, PersonalizeAction.Load, PersonalizeAction.RestoreDefault }, actions.ToArray());
		}

		[Fact]
		public void ImportRefusesAForeignOrNewerFileAndKeepsTheData()
		{
			Chart chart = ChartWithData(1, 2);
			byte[] garbage = new byte[64];
			// A fixed seed gives the same bytes on every run.
			new Random(7).NextBytes(garbage);
			FormatException foreign = Assert.Throws<FormatException>(() => chart.Import(FileFormat.Binary, new MemoryStream(garbage)));
			Assert.Equal("The file is not a chart file.", foreign.Message);
			Assert.Throws<FormatException>(() => chart.Import(FileFormat.Xml, new MemoryStream(garbage)));
			Assert.Throws<FormatException>(() => chart.Import(FileFormat.Xml, new MemoryStream(Encoding.UTF8.GetBytes("<settings><item>1</item></settings>"))));

			MemoryStream newer = new MemoryStream();
			// A minimal binary file whose header carries a _Build entry. The import must refuse it
			// as written by a newer version.
			using (PersistBinaryWrite writer = new PersistBinaryWrite(newer))
			{
				writer.Start(null, "CFX8");
				writer.Write("_Build", 28);
			}
			newer.Position = 0;
			FormatException version = Assert.Throws<FormatException>(() => chart.Import(FileFormat.Binary, newer));
			Assert.Equal("The file was saved by a newer version.", version.Message);
			// 11.5 is series 0 point 1 from ChartWithData, so none of the refused imports replaced
			// the data.
			Assert.Equal(11.5, chart.Data[0, 1]);
		}
	}
}
