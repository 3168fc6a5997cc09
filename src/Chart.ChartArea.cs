/*
 * Routes mouse input over the chart to the plot-area element and turns it into chart events,
 * tracking, zoom, crosshairs, highlight, tooltips, links and a context menu. Chart passes each
 * mouse event to its frame after the base handler runs, and InitHelpers registers ChartAreaElement
 * as the frame's client mouse. For each event, the element hit-tests the point with a fresh
 * ChartPainter and reports it through IChartComponent. Only when the application leaves the event
 * unhandled does it act on the event itself. The element pressed at mouse down is kept in
 * downElement and reported again at mouse up, click and double-click. A trackable-element drag
 * (tracking) and a zoom drag (zoomFrom) are separate modes, and both are cleared at mouse up or
 * cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The plot area as an element of the frame: the mouse inside it, its tooltips and its context menu.
	public partial class Chart
	{
		private ChartAreaElement chartArea;

		internal ChartAreaElement ChartArea
		{
			get { return this.chartArea; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.frame.DispatchMouseMessage(DockableBarMouseMessage.MouseDown, e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.frame.DispatchMouseMessage(DockableBarMouseMessage.MouseUp, e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this.frame.DispatchMouseMessage(DockableBarMouseMessage.MouseMove, e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			this.frame.DispatchMouseMessage(DockableBarMouseMessage.MouseClick, e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			this.frame.DispatchMouseMessage(DockableBarMouseMessage.MouseDoubleClick, e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			// MouseLeave carries no mouse arguments, so an empty one with no button at 0,0 is
			// passed to keep a single dispatch signature.
			this.frame.DispatchMouseMessage(DockableBarMouseMessage.MouseLeave, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
		}

		internal sealed class ChartAreaElement : IDockableBarMouse, IHitTest, ICommandContext
		{
			private readonly Chart chart;
			private FormattedToolTip toolTip;
			private IHitTestElement tipElement;
			private IHitTestElement downElement;
			private ITrackableHitTestElement tracking;
			/// <summary>
			/// A value of (-1,-1) means no zoom drag is in progress; OnMouseUp tests only X &gt;=
			/// 0.
			/// </summary>
			private Point zoomFrom = new Point(-1, -1);
			/// <summary>
			/// Holds the last mouse point, or (-1,-1) once the mouse has left; PaintCrosshairs
			/// draws nothing unless the plot bounds contain this point.
			/// </summary>
			private Point crosshairs = new Point(-1, -1);

			internal ChartAreaElement(Chart chart)
			{
				this.chart = chart;
			}

			// With Chart.Crosshairs on, two lines across the plot area follow the mouse.
			internal void PaintCrosshairs(Graphics g)
			{
				// Both lines span the full plot bounds and cross at the last mouse point; they are
				// drawn without antialiasing and with a dotted pen in the chart's ForeColor.
				Rectangle plot = this.chart.chartScale.m_plotAreaBounds;
				if (!this.chart.Crosshairs || !plot.Contains(this.crosshairs))
					return;
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				using (Pen pen = new Pen(this.chart.ForeColor))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					g.DrawLine(pen, plot.Left, this.crosshairs.Y, plot.Right, this.crosshairs.Y);
					g.DrawLine(pen, this.crosshairs.X, plot.Top, this.crosshairs.X, plot.Bottom);
				}
			}

			private void MoveCrosshairs(Point location)
			{
				// Repaints only when crosshairs are on and the point actually changed; the whole
				// control is invalidated, so the old lines are erased by the full repaint.
				if (!this.chart.Crosshairs || location == this.crosshairs)
					return;
				this.crosshairs = location;
				this.chart.Invalidate();
			}

			public IHitTestElement HitTest(Point point)
			{
				HitType hit;
				// what changed since the last paint (a read that dropped the X values) is laid out first, as the paint lays it out
				this.chart.RecalculateBounds();
				// The hit type is discarded and only the element is returned; callers allow the
				// element to be null.
				return new ChartPainter(this.chart, true).HitTest(point.X, point.Y, out hit);
			}

			// Shows a tip beside the mouse (the value of a marker being dragged).
			internal void ShowTip(string text)
			{
				this.ShowTip(text, null, Point.Empty);
			}

			// Hides the tip.
			internal void HideTip()
			{
				if (this.toolTip != null)
					this.toolTip.Hide(this.chart);
				this.tipElement = null;
			}

			private void ShowTip(string text, FormatStringExpander expander, Point location)
			{
				// The tooltip is created on first use; an empty location means the current mouse
				// position, and the tip is drawn 12 pixels right of and 16 pixels below that
				// point.
				if (this.toolTip == null)
					this.toolTip = new FormattedToolTip();
				if (location.IsEmpty)
					location = this.chart.PointToClient(Control.MousePosition);
				this.toolTip.Expander = expander ?? new FormatStringExpander(text);
				this.toolTip.Show(text, this.chart, location.X + 12, location.Y + 16);
			}

			private void UpdateToolTip(IHitTestElement element, Point location)
			{
				// Staying on the element whose tip is already shown does nothing, so the tip does
				// not flicker; any other element first hides the old tip.
				if (element == this.tipElement)
					return;
				this.HideTip();
				SeriesPointIndex index = element == null ? null : element.Context as SeriesPointIndex;
				// Tips appear only with ToolTips on and only for elements whose Context is a
				// SeriesPointIndex with a series of 0 or more.
				if (!this.chart.ToolTips || index == null || index.series < 0)
					return;
				SeriesAttributes series = this.chart.GetSeries(index.series);
				string format = this.chart.GetToolTipFormat(series, element.HitType);
				GetTipEventArgs args = new GetTipEventArgs(element, this.chart.ExpandMacros(format, element.HitType, index.series, index.point, ExpandMacroStyles.None));
				this.chart.OnGetTip(args);
				// The application may change or clear the text in GetTip; empty text leaves
				// tipElement null, so the next move over the same element tries again.
				if (string.IsNullOrEmpty(args.Text))
					return;
				this.tipElement = element;
				this.ShowTip(args.Text, null, location);
			}

			void IDockableBarMouse.OnMouseDown(MouseEventArgs e)
			{
				// downElement holds the element under the press, so up, click and double-click
				// report it even if the mouse was released elsewhere.
				this.downElement = this.HitTest(e.Location);
				HitTestEventArgs args = new HitTestEventArgs(e, this.downElement);
				((IChartComponent)this.chart).OnMouseDown(args);
				// Only unhandled left presses start a drag; a trackable element that accepts
				// through MouseTrack takes priority over zoom, and capture keeps moves and the
				// release coming even outside the control.
				if (args.Handled || e.Button != MouseButtons.Left)
					return;
				ITrackableHitTestElement trackable = this.downElement as ITrackableHitTestElement;
				if (trackable != null && trackable.MouseTrack(e.X, e.Y))
				{
					// an arrow or the track of a scroll bar has no direction, but repeats until the mouse is up
					trackable.BeginMouseTrack(e.X, e.Y);
					this.tracking = trackable;
					this.chart.Capture = true;
				}
				else if (this.chart.Zoom && this.chart.chartScale.m_plotAreaBounds.Contains(e.Location))
				{
					// With Chart.Zoom on, a rectangle dragged across the plot area is zoomed to.
					this.zoomFrom = e.Location;
					this.chart.Capture = true;
				}
			}

			void IDockableBarMouse.OnMouseMove(MouseEventArgs e)
			{
				// While tracking, moves go only to the tracked element: no hit test, crosshairs,
				// events, highlight or tip updates.
				if (this.tracking != null)
				{
					this.tracking.MouseTracking(e.X, e.Y);
					return;
				}
				this.MoveCrosshairs(e.Location);
				IHitTestElement element = this.HitTest(e.Location);
				HitTestEventArgs args = new HitTestEventArgs(e, element);
				((IChartComponent)this.chart).OnMouseMove(args);
				if (args.Handled)
					return;
				this.chart.Highlight.ShowHighlightedObject(element as IHighlightObject, false);
				this.UpdateToolTip(element, e.Location);
			}

			void IDockableBarMouse.OnMouseUp(MouseEventArgs e)
			{
				if (this.tracking != null)
				{
					this.tracking.EndMouseTrack(e.X, e.Y);
					this.tracking = null;
					this.chart.Capture = false;
				}
				else if (this.zoomFrom.X >= 0)
				{
					// Built from either drag direction: a press at (200,150) and a release at
					// (120,90) give 120,90 to 200,150. The rectangle is clipped to the plot
					// bounds, and a result of zero width or height, such as a click without a
					// drag, applies no zoom.
					Rectangle zoom = Rectangle.FromLTRB(System.Math.Min(this.zoomFrom.X, e.X), System.Math.Min(this.zoomFrom.Y, e.Y), System.Math.Max(this.zoomFrom.X, e.X), System.Math.Max(this.zoomFrom.Y, e.Y));
					zoom.Intersect(this.chart.chartScale.m_plotAreaBounds);
					this.zoomFrom = new Point(-1, -1);
					this.chart.Capture = false;
					if (zoom.Width > 0 && zoom.Height > 0)
						this.chart.ApplyUserZoom(zoom.Left, zoom.Top, zoom.Right, zoom.Bottom);
				}
				// MouseUp is raised for every release, after any tracking or zoom has ended, and
				// carries the element under the press.
				HitTestEventArgs args = new HitTestEventArgs(e, this.downElement);
				((IChartComponent)this.chart).OnMouseUp(args);
				if (args.Handled)
					return;
				if (e.Button == MouseButtons.Right)
				{
					// An element that is itself an ICommandContext gets its own menu; otherwise
					// the plot area's menu is used.
					ICommandContext context = args.Object as ICommandContext ?? this;
					((IDisplayAmbient)this.chart).ShowContextMenu(e.Location, context);
				}
			}

			// The click is told to the application, then the link of the element clicked, if it has one.
			void IDockableBarMouse.OnMouseClick(MouseEventArgs e)
			{
				HitTestEventArgs args = new HitTestEventArgs(e, this.downElement);
				((IChartComponent)this.chart).OnMouseClick(args);
				IHotSpot hotSpot = this.downElement as IHotSpot;
				ILink link = hotSpot == null ? null : hotSpot.Link;
				// A handled click, a missing link or an empty FinalUrl leaves the URL unprocessed.
				if (!args.Handled && link != null && !string.IsNullOrEmpty(link.FinalUrl))
					this.chart.OnProcessUrl(this.downElement);
			}

			void IDockableBarMouse.OnMouseDoubleClick(MouseEventArgs e)
			{
				((IChartComponent)this.chart).OnMouseDoubleClick(new HitTestEventArgs(e, this.downElement));
			}

			void IDockableBarMouse.OnMouseHover(Point location)
			{
			}

			void IDockableBarMouse.OnMouseEnter()
			{
			}

			void IDockableBarMouse.OnMouseLeave()
			{
				// Moving the crosshairs to (-1,-1) repaints them away; the tip and highlight are
				// cleared as well.
				this.MoveCrosshairs(new Point(-1, -1));
				this.HideTip();
				this.chart.Highlight.ShowHighlightedObject(null, false);
			}

			void IDockableBarMouse.OnCancel()
			{
				// Drops both drag modes without calling EndMouseTrack or applying a zoom.
				this.tracking = null;
				this.zoomFrom = new Point(-1, -1);
				this.HideTip();
			}

			int ICommandContext.GetCommandMenu(out string title)
			{
				// The menu title comes from the string resources.
				title = GetStringResource("MenuTitleAllSeries");
				return 0x7322;
			}

			void ICommandContext.OnCommandEvent(object sender, CommandsEventArgs e, ref bool handled)
			{
			}
		}
	}
}
