/*
 * Drives charts by sending mouse messages straight through IDisplayAmbient.DispatchMouseMessage,
 * with no real input, and checks what the chart does with them. The line chart is painted once
 * into a spare bitmap before tests map values to pixels with Marker or call HitTest. The tests
 * cover hit testing, dragging markers with the DataChangedByUser event, links raised through
 * ProcessUrl and kept by undo and XML export, and the data grid on a shown form: editing a cell,
 * highlight on hover, and read-only behaviour. Handlers added in a test collect the event
 * arguments, which the asserts then read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class InteractionTests
	{
		private static Chart LineChart()
		{
			Chart chart = LicensedChart.Create(400, 300);
			chart.Gallery = Gallery.Lines;
			// Tooltips are turned off.
			chart.ToolTips = false;
			chart.Data.Series = 1;
			chart.Data.Points = 3;
			for (int p = 0; p < 3; p++)
				chart.Data[0, p] = 10 * (p + 1);
			chart.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			return chart;
		}

		// the centre of the marker of a point (the X axis counts points from 1)
		private static Point Marker(Chart chart, int point, double value)
		{
			// Marker(chart, 1, 20) gives the X pixel of axis value 2 and the Y pixel of 20.
			return new Point(chart.AxisX.ValueToPixel(point + 1), chart.AxisY.ValueToPixel(value));
		}

		private static void Mouse(Chart chart, DockableBarMouseMessage message, Point at)
		{
			// Only a move goes with no button; every other message carries the left button and a
			// click count of 1.
			MouseButtons button = message == DockableBarMouseMessage.MouseMove ? MouseButtons.None : MouseButtons.Left;
			((IDisplayAmbient)chart).DispatchMouseMessage(message, new MouseEventArgs(button, 1, at.X, at.Y, 0));
		}

		private static void Drag(Chart chart, Point from, Point to)
		{
			// One move between down and up; the move's position is the drop point.
			Mouse(chart, DockableBarMouseMessage.MouseDown, from);
			Mouse(chart, DockableBarMouseMessage.MouseMove, to);
			Mouse(chart, DockableBarMouseMessage.MouseUp, to);
		}

		[Fact]
		public void HitTestTellsTheLineBetweenPointsFromAPointAndTheAxisValue()
		{
			Chart chart = LineChart();
			Point first = Marker(chart, 0, 10), second = Marker(chart, 1, 20);

			// The midpoint of the first two markers hits the line between them, reported as Point
			// 0, the point the segment starts from; the marker itself hits the point.
			HitTestEventArgs between = chart.HitTest((first.X + second.X) / 2, (first.Y + second.Y) / 2);
			Assert.Equal(HitType.Between, between.HitType);
			Assert.Equal(0, between.Point);
			Assert.Equal(HitType.Point, chart.HitTest(second.X, second.Y).HitType);

			// Ten pixels left of the plot area, at the height of value 30, falls on the Y axis,
			// and Value is the axis value there.
			HitTestEventArgs label = chart.HitTest(((IAmbient)chart).ScaleInfo.m_plotAreaBounds.Left - 10, Marker(chart, 2, 30).Y);
			Assert.Equal(HitType.Axis, label.HitType);
			Assert.Same(chart.AxisY, ((AxisScale)label.Object).Axis);
			Assert.InRange((double)label.Value, 29.0, 31.0);
		}

		[Fact]
		public void DraggingAMarkerChangesItsValueAndTellsTheApplication()
		{
			Chart chart = LineChart();
			chart.AllowDrag = true;
			List<PointLabelEventArgs> changes = new List<PointLabelEventArgs>();
			chart.DataChangedByUser += (sender, e) => changes.Add(e);

			// Dragging point 1 from 20 to 25 changes only that point, raises one event, and the
			// event's Text parses as the new value in the chart's culture.
			Drag(chart, Marker(chart, 1, 20), Marker(chart, 1, 25));

			Assert.InRange(chart.Data[0, 1], 24.0, 26.0);
			Assert.Equal(10, chart.Data[0, 0]);
			PointLabelEventArgs change = Assert.Single(changes);
			Assert.Equal(0, change.Series);
			Assert.Equal(1, change.Point);
			Assert.InRange(double.Parse(change.Text, ((IStringAmbient)chart).Culture), 24.0, 26.0);
		}

		[Fact]
		public void MarkersStayPutUnlessDraggingIsAllowed()
		{
			Chart chart = LineChart();
			bool raised = false;
			chart.DataChangedByUser += (sender, e) => raised = true;

			// AllowDrag is left at its default here.
			Drag(chart, Marker(chart, 1, 20), Marker(chart, 1, 25));

			Assert.Equal(20, chart.Data[0, 1]);
			Assert.False(raised);
		}

		[Fact]
		public void TheApplicationCanRefuseADraggedValue()
		{
			Chart chart = LineChart();
			chart.AllowDrag = true;
			// Setting Handled refuses the change, so point 2 keeps 30 after a drag to 20.
			chart.DataChangedByUser += (sender, e) => e.Handled = true;

			Drag(chart, Marker(chart, 2, 30), Marker(chart, 2, 20));

			Assert.Equal(30, chart.Data[0, 2]);
		}

		[Fact]
		public void ClickingALinkedPointRaisesProcessUrlWithItsMacrosExpanded()
		{
			Chart chart = LineChart();
			chart.Series[0].Text = "Sales";
			// The series link uses the %s and %v macros; point 1 gets a link of its own.
			chart.Series[0].Link.Url = "http://example.org/?s=%s&v=%v";
			chart.Series[0].Link.Target = "_blank";
			chart.Points[0, 1].Link.Url = "http://example.org/one";
			List<ProcessUrlEventArgs> urls = new List<ProcessUrlEventArgs>();
			chart.ProcessUrl += (sender, e) => urls.Add(e);
			HitTestEventArgs clicked = null;
			chart.MouseClick += (sender, e) => clicked = e;

			Point marker = Marker(chart, 2, 30);
			// Down, up, then click on point 2 (value 30): %s becomes the series text and %v the
			// value, and Target comes through unchanged.
			Mouse(chart, DockableBarMouseMessage.MouseDown, marker);
			Mouse(chart, DockableBarMouseMessage.MouseUp, marker);
			Mouse(chart, DockableBarMouseMessage.MouseClick, marker);

			Assert.NotNull(clicked);
			Assert.Equal(0, clicked.Series);
			Assert.Equal(2, clicked.Point);
			ProcessUrlEventArgs url = Assert.Single(urls);
			Assert.Equal("http://example.org/?s=Sales&v=30", url.Url);
			Assert.Equal("_blank", url.Target);
			Assert.Equal(2, url.Point);

			marker = Marker(chart, 1, 20);
			Mouse(chart, DockableBarMouseMessage.MouseDown, marker);
			// Point 1 raises its own link, not the series one.
			Mouse(chart, DockableBarMouseMessage.MouseClick, marker);
			Assert.Equal("http://example.org/one", urls[1].Url);

			// an undo step and a chart file keep the links
			chart.UndoRedo.BeginOperation();
			chart.Points[0, 1].Link.Url = null;
			chart.UndoRedo.EndOperation("Link");
			chart.UndoRedo.Undo();
			MemoryStream stream = new MemoryStream();
			chart.Export(FileFormat.Xml, stream);
			Chart copy = LineChart();
			copy.ProcessUrl += (sender, e) => urls.Add(e);
			copy.Import(FileFormat.Xml, new MemoryStream(stream.ToArray()));
			// marker still points at point 1 from the original chart; the copy has the same size
			// and data, so it lands on the same point there; each chart then adds two links in
			// order, urls 2 and 3, then 4 and 5.
			foreach (Chart read in new[] { chart, copy })
			{
				foreach (Point at in new[] { marker, Marker(read, 2, 30) })
				{
					Mouse(read, DockableBarMouseMessage.MouseDown, at);
					Mouse(read, DockableBarMouseMessage.MouseClick, at);
				}
			}
			Assert.Equal(new[] { "http://example.org/one", "http://example.org/?s=Sales&v=30" }, new[] { urls[2].Url, urls[3].Url });
			Assert.Equal(new[] { "http://example.org/one", "http://example.org/?s=Sales&v=30" }, new[] { urls[4].Url, urls[5].Url });
		}

		// a bar chart on a shown form (the cell editor needs the focus) whose data grid shows under the plot
		private static Chart GridChart(Form form, bool readOnly)
		{
			// Series 0 holds 10, 11, 12 and series 1 holds 20, 21, 22, so the last cell of the
			// first series reads 12.
			Chart chart = LicensedChart.Create(400, 300);
			chart.Gallery = Gallery.Bar;
			chart.Data.Series = 2;
			chart.Data.Points = 3;
			for (int s = 0; s < 2; s++)
			{
				for (int p = 0; p < 3; p++)
					chart.Data[s, p] = 10 * (s + 1) + p;
			}
			chart.DataGrid.Visible = true;
			chart.DataGrid.ReadOnly = readOnly;
			form.ClientSize = chart.Size;
			form.Controls.Add(chart);
			form.Show();
			chart.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
			return chart;
		}

		// the grid has a header row, then a row per series; the last column is the last point
		private static TextBox DoubleClickLastCellOfFirstSeries(Chart chart)
		{
			Rectangle grid = ((IDockableBar)chart.DataGrid).ClientRectangle;
			// Ten pixels in from the grid's right edge, at half its height; the editor is the
			// first TextBox among the chart's child controls, or null if there is none.
			Point cell = new Point(grid.Right - 10, grid.Top + grid.Height / 2);
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseDoubleClick, new MouseEventArgs(MouseButtons.Left, 2, cell.X, cell.Y, 0));
			foreach (Control control in chart.Controls)
			{
				if (control is TextBox)
					return (TextBox)control;
			}
			return null;
		}

		[Fact]
		public void EditingAGridCellChangesTheValueAndTellsTheApplication()
		{
			using (Form form = new Form())
			{
				Chart chart = GridChart(form, false);
				List<PointLabelEventArgs> changes = new List<PointLabelEventArgs>();
				chart.DataChangedByUser += (sender, e) => changes.Add(e);

				TextBox editor = DoubleClickLastCellOfFirstSeries(chart);
				Assert.NotNull(editor);
				Assert.Equal("12", editor.Text);
				// Moving the focus to the chart ends the edit; only point 2 of series 0 changes,
				// and one event carries the new text.
				editor.Text = "99";
				chart.Focus();

				Assert.Equal(99, chart.Data[0, 2]);
				Assert.Equal(22, chart.Data[1, 2]);
				PointLabelEventArgs change = Assert.Single(changes);
				Assert.Equal(0, change.Series);
				Assert.Equal(2, change.Point);
				Assert.Equal("99", change.Text);

				// once the mouse has left the grid, hovering a cell highlights its bar again
				Rectangle grid = ((IDockableBar)chart.DataGrid).ClientRectangle;
				// Moving 20 pixels above the grid clears the highlight; going back onto the cell
				// sets it again.
				Mouse(chart, DockableBarMouseMessage.MouseMove, new Point(grid.Right - 10, grid.Top - 20));
				Assert.False(chart.Highlight.IsHighlighting);
				Mouse(chart, DockableBarMouseMessage.MouseMove, new Point(grid.Right - 10, grid.Top + grid.Height / 2));
				Assert.True(chart.Highlight.IsHighlighting);
				// and after the form paints it, the mouse leaving the control takes it away
				Application.DoEvents();
				Mouse(chart, DockableBarMouseMessage.MouseLeave, Point.Empty);
				Assert.False(chart.Highlight.IsHighlighting);

				// a click without a move after the grid is hidden goes to the bar now under the pointer
				Point cell = new Point(grid.Right - 10, grid.Top + grid.Height / 2);
				Mouse(chart, DockableBarMouseMessage.MouseMove, cell);
				chart.DataGrid.Visible = false;
				Application.DoEvents();
				HitTestEventArgs clicked = null;
				chart.MouseClick += (sender, e) => clicked = e;
				Mouse(chart, DockableBarMouseMessage.MouseDown, cell);
				Mouse(chart, DockableBarMouseMessage.MouseClick, cell);
				Mouse(chart, DockableBarMouseMessage.MouseUp, cell);
				Assert.Equal(chart.HitTest(cell.X, cell.Y).HitType, clicked.HitType);
				Assert.NotEqual(HitType.DataGrid, clicked.HitType);

				// the action bar the hover woke ends with the chart when the form closes at once, also after an undo during the hover
				chart.Commands.FireCommand((int)CommandId.DataGrid, 0, null);
				Application.DoEvents();
				Mouse(chart, DockableBarMouseMessage.MouseMove, new Point(grid.Left + 3, grid.Top + 3));
				chart.UndoRedo.Undo();
				form.Close();
				for (System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew(); watch.ElapsedMilliseconds < 600; )
					Application.DoEvents();
			}
		}

		[Fact]
		public void AReadOnlyGridOpensNoEditor()
		{
			using (Form form = new Form())
			{
				Chart chart = GridChart(form, true);

				// A double-click opens no editor and the value stays 12, yet the hit test still
				// finds series 0, point 2 in the grid.
				Assert.Null(DoubleClickLastCellOfFirstSeries(chart));
				Assert.Equal(12, chart.Data[0, 2]);
				Rectangle grid = ((IDockableBar)chart.DataGrid).ClientRectangle;
				HitTestEventArgs hit = chart.HitTest(grid.Right - 10, grid.Top + grid.Height / 2);
				Assert.Equal(HitType.DataGrid, hit.HitType);
				Assert.Equal(0, hit.Series);
				Assert.Equal(2, hit.Point);

				// an export and a cancelled undo step leave the grid of untitled series as it was
				Func<Bitmap> paint = () =>
				{
					Bitmap bitmap = new Bitmap(400, 300);
					chart.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
					return bitmap.Clone(grid, bitmap.PixelFormat);
				};
				Bitmap before = paint();
				chart.Export(FileFormat.Binary, new MemoryStream());
				chart.UndoRedo.BeginOperation();
				chart.UndoRedo.CancelOperation();
				Bitmap after = paint();
				for (int x = 0; x < grid.Width; x++)
				{
					for (int y = 0; y < grid.Height; y++)
						Assert.Equal(before.GetPixel(x, y), after.GetPixel(x, y));
				}
			}
		}
	}
}
