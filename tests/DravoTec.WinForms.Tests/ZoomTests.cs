/*
 * Exercises the chart's zooming and scrolling the way callers and users reach it: through direct
 * ZoomToWindow, ZoomToPercentage and axis Zoom calls, and through key and mouse handlers invoked
 * by reflection. After each step the tests read each axis's scroll view back as a pair of numbers.
 * A paint has to come between a change and the reading, because the plot bounds and the laid-out
 * view exist only after the chart draws; PaintedPlotArea and Application.DoEvents supply that
 * paint. Event order is checked by appending each raised event's name to a string.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	/// <summary>
	/// xUnit runs every test in the "Chart" collection one after another, never in parallel with
	/// each other.
	/// </summary>
	[Collection("Chart")]
	public class ZoomTests
	{
		/// <summary>
		/// One series of 20 points holding 0, 5, …, 95, so x spans point indices and y spans 0 to
		/// 95.
		/// </summary>
		private static Chart ChartWithData()
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 1;
			chart.Data.Points = 20;
			for (int p = 0; p < 20; p++)
				chart.Data[0, p] = 5 * p;
			return chart;
		}

		/// <summary>
		/// Drawing into a throwaway bitmap forces a layout; only after it does the scale info
		/// reached through IAmbient hold the current plot bounds.
		/// </summary>
		private static Rectangle PaintedPlotArea(Chart chart)
		{
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
			return ((IAmbient)chart).ScaleInfo.m_plotAreaBounds;
		}

		/// <summary>
		/// Returns the view as [min, max] so that Assert.Equal can compare two views element by
		/// element.
		/// </summary>
		private static double[] View(Axis axis)
		{
			DataUnit min, max;
			axis.GetScrollView(out min, out max);
			return new double[] { (double)min, (double)max };
		}

		private static void PressKey(Chart chart, Keys key)
		{
			// OnKeyDown is protected, so it is reached by reflection; Invoke dispatches to the
			// chart's own override.
			MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
			onKeyDown.Invoke(chart, new object[] { new KeyEventArgs(key) });
		}

		[Fact]
		public void ZoomToWindowShowsTheValuesUnderTheRectangle()
		{
			Chart chart = ChartWithData();
			chart.Zoom = true;
			Rectangle plot = PaintedPlotArea(chart);
			int x1 = plot.Left + plot.Width / 4, x2 = plot.Left + plot.Width / 2;
			int y1 = plot.Top + plot.Height / 4, y2 = plot.Top + plot.Height / 2;
			double fromX = (double)chart.AxisX.PixelToValue(x1), toX = (double)chart.AxisX.PixelToValue(x2);
			// Pixel y grows downward, so the lower pixel y2 gives the smaller value.
			double fromY = (double)chart.AxisY.PixelToValue(y2), toY = (double)chart.AxisY.PixelToValue(y1);
			string raised = "";
			chart.UserZooming += (s, e) => raised += "zooming(" + e.X1 + "," + e.Y1 + ")";
			chart.UserZoom += (s, e) => raised += "zoom";

			chart.ZoomToWindow(x1, y1, x2, y2);

			Assert.Equal("zooming(" + x1 + "," + y1 + ")zoom", raised);
			PaintedPlotArea(chart);
			double[] x = View(chart.AxisX), y = View(chart.AxisY);
			// The data span of one pixel serves as the tolerance, since the window's edges round
			// to whole pixels.
			double pixelX = (toX - fromX) / (x2 - x1), pixelY = (toY - fromY) / (y2 - y1);
			Assert.InRange(x[0], fromX - pixelX, fromX + pixelX);
			Assert.InRange(x[1], toX - pixelX, toX + pixelX);
			Assert.InRange(y[0], fromY - pixelY, fromY + pixelY);
			Assert.InRange(y[1], toY - pixelY, toY + pixelY);
			// Checks that the window is narrower than the data's full ranges of 19 and 95, so a
			// zoom really happened.
			Assert.True(toX - fromX < 19 && toY - fromY < 95);
		}

		private static void Mouse(Chart chart, string message, MouseButtons button, int x, int y, bool paint = true)
		{
			// Looks up the handler that takes a single MouseEventArgs, such as OnMouseDown, by its
			// name.
			MethodInfo on = typeof(Chart).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
			on.Invoke(chart, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
			// With paint false the repaint stays pending, which lets the next message reach the
			// chart before the zoom is drawn.
			if (paint)
				Application.DoEvents();
		}

		[Fact]
		public void DraggingARectangleOverThePlotZoomsToIt()
		{
			// The form is shown so that the chart has a window and Application.DoEvents has real
			// paint messages to process.
			using (Form form = new Form())
			{
				Chart chart = ChartWithData();
				form.ClientSize = chart.Size;
				form.Controls.Add(chart);
				form.Show();
				chart.Zoom = true;
				Rectangle plot = PaintedPlotArea(chart);
				int x1 = plot.Left + plot.Width / 4, x2 = plot.Left + plot.Width / 2, y = plot.Top + plot.Height / 2;
				double fromX = (double)chart.AxisX.PixelToValue(x1), toX = (double)chart.AxisX.PixelToValue(x2);
				string raised = "";
				chart.UserZooming += (s, e) => raised += "zooming(" + e.X1 + "," + e.Y1 + ")";

				// The drag runs right to left and upward, from (x2, y+20) to (x1, y), yet
				// UserZooming reports (x1, y): the smaller x and y of the two corners.
				Mouse(chart, "OnMouseDown", MouseButtons.Left, x2, y + 20);
				Mouse(chart, "OnMouseMove", MouseButtons.Left, x1, y);
				// the mouse moves on before the chart paints the zoom
				Mouse(chart, "OnMouseUp", MouseButtons.Left, x1, y, false);
				Mouse(chart, "OnMouseMove", MouseButtons.None, x1 + 5, y);

				Assert.Equal("zooming(" + x1 + "," + y + ")", raised);
				PaintedPlotArea(chart);
				double pixelX = (toX - fromX) / (x2 - x1);
				Assert.InRange(View(chart.AxisX)[0], fromX - pixelX, fromX + pixelX);
				Assert.InRange(View(chart.AxisX)[1], toX - pixelX, toX + pixelX);

				// one click on the scroll bar's right arrow scrolls one point, and no more once the button is up
				int bar = plot.Bottom;
				// Scans down from the plot's bottom edge, near its right end, until the hit test
				// reports the scroll bar.
				while (bar < chart.Height && chart.HitTest(plot.Right - 4, bar).HitType != HitType.Scroll)
					bar++;
				Mouse(chart, "OnMouseDown", MouseButtons.Left, plot.Right - 4, bar);
				Mouse(chart, "OnMouseUp", MouseButtons.Left, plot.Right - 4, bar);
				double[] scrolled = View(chart.AxisX);
				// One point is one unit on this x axis, so the view's start moves from fromX to
				// fromX + 1.
				Assert.InRange(scrolled[0], fromX + 1 - pixelX, fromX + 1 + pixelX);
				// Pumps messages for 600 ms so that any repeat timer still running would scroll
				// again; the view must stay as it was.
				for (System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew(); watch.ElapsedMilliseconds < 600; )
					Application.DoEvents();
				Assert.Equal(scrolled, View(chart.AxisX));

				// a drag past the plot to the control's corner stops at the plot's right and bottom edges
				plot = PaintedPlotArea(chart);
				double[] viewX = View(chart.AxisX), viewY = View(chart.AxisY);
				Mouse(chart, "OnMouseDown", MouseButtons.Left, plot.Left + plot.Width / 2, plot.Top + plot.Height / 2);
				// The release lands at the control's bottom-right corner, outside the plot.
				Mouse(chart, "OnMouseUp", MouseButtons.Left, chart.Width - 1, chart.Height - 1);
				PaintedPlotArea(chart);
				Assert.InRange(View(chart.AxisX)[1], viewX[1] - 0.05, viewX[1] + 0.05);
				Assert.InRange(View(chart.AxisY)[0], viewY[0] - 0.1, viewY[0] + 0.1);

				// and one to the top-left corner at the plot's left and top edges: the ends of the axes
				chart.Zoom = false;
				chart.Zoom = true;
				plot = PaintedPlotArea(chart);
				viewX = View(chart.AxisX);
				viewY = View(chart.AxisY);
				// the chart on screen is painted before the drag
				Application.DoEvents();
				Mouse(chart, "OnMouseDown", MouseButtons.Left, plot.Left + plot.Width / 2, plot.Top + plot.Height / 2);
				Mouse(chart, "OnMouseUp", MouseButtons.Left, 0, 0);
				PaintedPlotArea(chart);
				// The drag from the middle to the top keeps only the upper half, so the y minimum
				// rises by more than 10.
				Assert.True(View(chart.AxisY)[0] > viewY[0] + 10);
				Assert.InRange(View(chart.AxisX)[0], viewX[0] - 0.05, viewX[0] + 0.05);
				Assert.InRange(View(chart.AxisY)[1], viewY[1] - 0.1, viewY[1] + 0.1);

				// a paint at another size leaves the zoom on screen as it was
				viewX = View(chart.AxisX);
				viewY = View(chart.AxisY);
				using (Bitmap bitmap = new Bitmap(960, 640))
				using (Graphics g = Graphics.FromImage(bitmap))
					chart.Paint(g, new Rectangle(0, 0, 960, 640), PaintStyles.None);
				PaintedPlotArea(chart);
				Assert.Equal(viewX, View(chart.AxisX));
				Assert.Equal(viewY, View(chart.AxisY));

				// a zoom past the axes' ends is pulled back inside them, also when the first paint at a new size lays it out
				chart.Size = new Size(360, 280);
				// Both requests run past the ends, and the checks below expect the widths kept and
				// the ranges moved back: x 18 to 30 is 12 wide, ending at 20.5 and so starting at
				// 8.5; y 90 to 130 is 40 wide, ending at 100 and so starting at 60.
				chart.AxisX.Zoom(18, 30);
				chart.AxisY.Zoom(90, 130);
				// the first paint, an image here, already shows the zoom pulled back, as the paints after it do
				System.IO.MemoryStream first = new System.IO.MemoryStream(), later = new System.IO.MemoryStream();
				chart.Export(SysaVo.WinForms.Internal.FileFormat.Bitmap, first);
				Application.DoEvents();
				chart.Export(SysaVo.WinForms.Internal.FileFormat.Bitmap, later);
				// Equal bytes show that the first export already drew the pulled-back zoom.
				Assert.Equal(first.ToArray(), later.ToArray());
				Assert.InRange(View(chart.AxisX)[0], 8.45, 8.55);
				Assert.InRange(View(chart.AxisX)[1], 20.45, 20.55);
				Assert.InRange(View(chart.AxisY)[0], 59.9, 60.1);
				Assert.InRange(View(chart.AxisY)[1], 99.9, 100.1);

				// the zoom at the axes' ends stays at them when the chart grows, also with a paint at another size before the chart paints its new size
				foreach (Size other in new[] { Size.Empty, new Size(960, 640) })
				{
					chart.Size = new Size(chart.Width + 40, chart.Height + 40);
					// Size.Empty means no extra paint at another size.
					if (!other.IsEmpty)
						using (Bitmap bitmap = new Bitmap(other.Width, other.Height))
						using (Graphics g = Graphics.FromImage(bitmap))
							chart.Paint(g, new Rectangle(Point.Empty, other), PaintStyles.None);
					PaintedPlotArea(chart);
					Assert.InRange(View(chart.AxisX)[1], 20.45, 20.55);
					Assert.InRange(View(chart.AxisY)[1], 99.9, 100.1);
				}
				// a new zoom after them shows its own range, not the scroll position kept from before the pull-backs
				chart.AxisX.Zoom(5, 9);
				chart.AxisY.Zoom(90, 130);
				PaintedPlotArea(chart);
				Assert.InRange(View(chart.AxisX)[0], 4.95, 5.05);
				Assert.InRange(View(chart.AxisY)[0], 59.9, 60.1);

				// a docked data grid too shows the pulled-back zoom's columns from the first paint
				Chart gridded = ChartWithData();
				for (int p = 0; p < 20; p++)
					gridded.Data[0, p] = 10000.5 * p;
				gridded.DataGrid.Visible = true;
				gridded.AxisX.Zoom(18, 30);
				first = new System.IO.MemoryStream();
				later = new System.IO.MemoryStream();
				gridded.Export(SysaVo.WinForms.Internal.FileFormat.Bitmap, first);
				gridded.Export(SysaVo.WinForms.Internal.FileFormat.Bitmap, later);
				Assert.Equal(first.ToArray(), later.ToArray());
			}
		}

		[Fact]
		public void ZoomToPercentageShowsThatShareOfTheValuesAroundTheMiddle()
		{
			Chart chart = ChartWithData();
			PaintedPlotArea(chart);
			double[] all = View(chart.AxisX);

			chart.ZoomToPercentage(25);

			PaintedPlotArea(chart);
			double[] x = View(chart.AxisX);
			// 25% of the full span is expected, within 20% to 30% of it.
			Assert.InRange(x[1] - x[0], 0.2 * (all[1] - all[0]), 0.3 * (all[1] - all[0]));
			// Comparing the sums of the ends checks that the window stays centred within one unit.
			Assert.InRange(x[0] + x[1], all[0] + all[1] - 1, all[0] + all[1] + 1);
		}

		[Fact]
		public void CancelledUserZoomingKeepsTheView()
		{
			Chart chart = ChartWithData();
			Rectangle plot = PaintedPlotArea(chart);
			double[] before = View(chart.AxisX);
			bool zoomed = false;
			// Setting Handled cancels the zoom, so UserZoom must not fire and the view must not
			// change.
			chart.UserZooming += (s, e) => e.Handled = true;
			chart.UserZoom += (s, e) => zoomed = true;

			chart.Zoom = true;
			chart.ZoomToWindow(plot.Left + 10, plot.Top + 10, plot.Left + plot.Width / 3, plot.Top + plot.Height / 3);

			Assert.False(zoomed);
			Assert.Equal(before, View(chart.AxisX));
		}

		[Fact]
		public void KeysScrollAZoomedChart()
		{
			Chart chart = ChartWithData();
			Rectangle plot = PaintedPlotArea(chart);
			chart.Zoom = true;
			// Zooms to the leftmost quarter of the plot at its full height.
			chart.ZoomToWindow(plot.Left, plot.Top, plot.Left + plot.Width / 4, plot.Bottom);
			PaintedPlotArea(chart);
			int scrolled = 0;
			chart.UserScroll += (s, e) => scrolled++;

			PressKey(chart, Keys.End);
			PaintedPlotArea(chart);
			Assert.Equal(1.0, chart.AxisX.ScrollPositionPercentage, 2);
			PressKey(chart, Keys.Left);
			PaintedPlotArea(chart);
			Assert.True(chart.AxisX.ScrollPositionPercentage < 1.0);
			PressKey(chart, Keys.Home);
			PaintedPlotArea(chart);
			Assert.Equal(0.0, chart.AxisX.ScrollPositionPercentage, 2);
			// Home returns the view's start to 0.5, the left end of the x range.
			Assert.Equal(0.5, View(chart.AxisX)[0], 2);
			// Each of the three key presses raises UserScroll exactly once.
			Assert.Equal(3, scrolled);
		}

		[Fact]
		public void ZoomOffAndZoomFalseRestoreTheFullView()
		{
			Chart chart = ChartWithData();
			Rectangle plot = PaintedPlotArea(chart);
			double[] x = View(chart.AxisX), y = View(chart.AxisY);
			chart.Zoom = true;
			chart.ZoomToWindow(plot.Left + 20, plot.Top + 20, plot.Left + plot.Width / 2, plot.Top + plot.Height / 2);
			PaintedPlotArea(chart);
			// PageUp scrolls the zoomed view, so the x view differs from the one read before
			// zooming.
			PressKey(chart, Keys.PageUp);
			PaintedPlotArea(chart);

			// ZoomOff on the y axis restores only y; x stays zoomed.
			chart.AxisY.ZoomOff();
			PaintedPlotArea(chart);
			Assert.Equal(y, View(chart.AxisY));
			Assert.NotEqual(x, View(chart.AxisX));
			chart.AxisY.Zoom(10, 30);
			PaintedPlotArea(chart);
			Assert.Equal(10.0, View(chart.AxisY)[0], 0);

			// Setting Zoom to false restores the full x view as well.
			chart.Zoom = false;
			PaintedPlotArea(chart);
			Assert.Equal(x, View(chart.AxisX));
		}
	}
}
