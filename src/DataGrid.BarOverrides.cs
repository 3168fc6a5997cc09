/*
 * Handles the grid's mouse input, bar events, sizing, painting and hit testing. A left press on
 * either scroll bar stores it in scrollBar, and later moves, releases and cancels go to that bar
 * until the release or cancel clears it. Highlight handling runs only while verticalScroll.Offset
 * is -1. Size and client events set dataChanged, and sizing and painting test it before laying out
 * again. HitTest stores seriesPointIndex, which HitType, Context and GetCommandMenu then read, so
 * a hit test must come before them.
 */
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using DravoTec.WinForms.Adornments.Internal;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace DravoTec.WinForms
{
	public sealed partial class DataGrid:
		DockableBar,
		IPropertyManagerContainer,
		IRequiresAmbient,
		IHitTestElement,
		IHotSpot,
		IScrollBarContainer,
		ICommandProvider,
		ICommandContext,
		IHighlightSource,
		IDataBinder,
		IHitTest,
		IDockableBarMouse
	{
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			this.ambient.SetFocus();
			// Editing starts only on a writable grid showing raw data, but the focus call above
			// runs in every case.
			if (this.readOnly || !this.isRawData)
			{
				return;
			}
			// The out arguments write the hit row and column straight into the two scroll offsets,
			// which the highlight handlers test against -1. C# requires out values to be assigned,
			// so the offsets change even when the hit fails or BeginEdit returns false.
			if (this.HitTestCell(e.Location, out this.verticalScroll.Offset, out this.horizontalScroll.Offset) && this.BeginEdit())
			{
				((IDisplayAmbient)this.ambient).Repaint(this.outerBounds);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			this.ambient.SetFocus();
			// The horizontal bar is tested first, so if both bars report a hit, it wins, and the
			// return stops the vertical bar from tracking too.
			if (this.horizontalScroll.ScrollBar != null && this.horizontalScroll.ScrollBar.IsHit(e.X, e.Y))
			{
				this.scrollBar = this.horizontalScroll.ScrollBar;
				this.scrollBar.BeginTrack(e.X, e.Y);
				((IDisplayAmbient)this.ambient).Repaint(this.outerBounds);
				return;
			}
			if (this.verticalScroll.ScrollBar != null && this.verticalScroll.ScrollBar.IsHit(e.X, e.Y))
			{
				this.scrollBar = this.verticalScroll.ScrollBar;
				this.scrollBar.BeginTrack(e.X, e.Y);
				((IDisplayAmbient)this.ambient).Repaint(this.outerBounds);
			}
		}

		protected override void OnMouseMove(MouseEventArgs mouseArgs)
		{
			// While a bar is being dragged, every move goes to it and highlighting is skipped.
			if (this.scrollBar != null)
			{
				this.scrollBar.Track(mouseArgs.X, mouseArgs.Y);
				((IDisplayAmbient)this.ambient).Repaint(this.outerBounds);
				return;
			}
			if (this.verticalScroll.Offset == -1)
			{
				this.highlightAttributes.HandleMouseMove(mouseArgs, this);
			}
		}

		protected override void OnMouseUp(MouseEventArgs mouseArgs)
		{
			if (mouseArgs.Button != MouseButtons.Left)
			{
				return;
			}
			if (this.scrollBar != null)
			{
				this.scrollBar.EndTrack();
				// Clearing the field ends routing, so later moves reach the highlight code again.
				this.scrollBar = null;
				((IDisplayAmbient)this.ambient).Repaint(this.outerBounds);
			}
			if (this.verticalScroll.Offset == -1)
			{
				this.highlightAttributes.HandleMouseClick(mouseArgs, this);
			}
		}

		protected override void OnMouseLeave()
		{
			// A leave during a drag does not end the highlight, because the pointer may go back to
			// the bar.
			if (this.scrollBar == null && this.verticalScroll.Offset == -1)
			{
				((HighlightLegendAttributes)this.highlightAttributes).HandleHighlightLeave(this);
			}
		}

		protected override void OnMouseEnter()
		{
			if (this.verticalScroll.Offset == -1)
			{
				this.highlightAttributes.HandleHighlightEnter(this);
			}
		}

		protected override void OnCancel()
		{
			// Ends a drag without a repaint, unlike the release in OnMouseUp.
			if (this.scrollBar != null)
			{
				this.scrollBar.EndTrack();
				this.scrollBar = null;
			}
		}

		/// <summary>
		/// Returns 0 for every event, handled or not.
		/// </summary>
		protected override int OnBarEvent(BarEvent barEvent, object param)
		{
			switch (barEvent)
			{
			case BarEvent.Init:
				this.ApplyLayout();
				break;
			case BarEvent.ChangeClient:
				if ((bool)param)
				{
					this.dataChanged = true;
				}
				break;
			case BarEvent.SizeChanged:
				this.dataChanged = true;
				// The layout is always marked stale, but a repaint is requested only for a nonzero
				// param.
				if ((int)param != 0)
				{
					this.RequestRepaint();
				}
				break;
			case BarEvent.BestSize:
			{
				BarBestSize barBestSize = (BarBestSize)param;
				bool horz = AdornmentUtils.IsHorizontal(barBestSize.nDockPos);
				bool vert = AdornmentUtils.IsVertical(barBestSize.nDockPos);
				int width = barBestSize.rTotal.Width;
				int height = barBestSize.rTotal.Height;
				if (this.maxSizePercentage != 0)
				{
					// Integer percentage with truncation: a total width of 801 at 25 percent gives
					// 200.
					width = width * this.maxSizePercentage / 100;
					height = height * this.maxSizePercentage / 100;
				}
				Rectangle bounds;
				// Docked horizontally, the bar keeps the available width and limits only its
				// height; docked vertically, it limits only its width.
				if (horz)
				{
					bounds = new Rectangle(0, 0, barBestSize.sizeAvail.Width, height);
				}
				else if (vert)
				{
					bounds = new Rectangle(0, 0, width, barBestSize.sizeAvail.Height);
				}
				else
				{
					bounds = new Rectangle(0, 0, barBestSize.sizeAvail.Width, barBestSize.sizeAvail.Height);
				}
				// measuring keeps the placement that hit testing and the cells use
				Rectangle placed = this.outerBounds, placedCells = this.bounds;
				this.LayoutContent(barBestSize.gx, ref bounds, barBestSize.printing);
				this.outerBounds = placed;
				this.bounds = placedCells;
				barBestSize.size = this.CalculateContentSize();
				// Adds 8 to the height for a horizontal bar and 8 to the width for a vertical bar,
				// as GetCompactDisplaySizeAndLayout does.
				if (this.HasHorizontalScroll())
				{
					barBestSize.size.Height += 8;
				}
				if (this.HasVerticalScroll())
				{
					barBestSize.size.Width += 8;
				}
				// Marked stale so the next paint or compact sizing lays out again against the real
				// client rectangle rather than this measuring one.
				this.dataChanged = true;
				break;
			}
			case BarEvent.PrepareGraphics:
				if (this.ambient != null)
				{
					this.ambient.PrepareGraphics(param as IGraphicsEx);
				}
				break;
			case BarEvent.VisibleChanged:
				if (this.highlightAttributes != null)
				{
					((HighlightLegendAttributes)this.highlightAttributes).SetControlVisibility((bool)param);
				}
				this.Repaint2(DravoTec.WinForms.Internal.RepaintFlags.CommandsOther);
				break;
			}
			return 0;
		}

		protected override Size GetCompactDisplaySizeAndLayout(IGraphicsEx gx, Rectangle r, out ContentLayout layout)
		{
			// Without this flag the last layout and contentLayout are reused as they stand.
			if (this.dataChanged)
			{
				this.LayoutContent(gx, ref r, false);
			}
			Size result = this.CalculateContentSize();
			if (this.HasVerticalScroll())
			{
				result.Width += 8;
			}
			if (this.HasHorizontalScroll())
			{
				result.Height += 8;
			}
			layout = this.contentLayout;
			return result;
		}

		protected override bool PaintClient(PaintBar paint, ref PaintInfo paintInfo)
		{
			// Printing is assumed when any bit of this mask is set in the paint flags.
			bool printing = ((int)paint & 12288) != 0;
			ChartPainter painter = new ChartPainter(this.ambient as Chart, paintInfo.gx, paintInfo.paintBar);
			painter.PrepareDataRange(false);
			if (this.dataChanged)
			{
				// Painting lays out through the scaled path, which may also adjust rMain, while
				// sizing uses LayoutContent.
				this.LayoutScaledContent(paintInfo.gx, ref paintInfo.rClient, printing, ref paintInfo.rMain);
			}
			this.PaintGrid(painter, paintInfo.rClient, printing);
			painter.FinishPaint();
			return true;
		}

		private Size CalculateContentSize()
		{
			// Example: with ColumnIndex 40, columnStep 60 and 3 visible columns, the width is 40 +
			// 180 + 1 = 221.
			int width = this.verticalScroll.ColumnIndex + this.columnStep * this.horizontalScroll.VisibleCount + 1;
			int height;
			if (this.showHeader)
			{
				// The header takes one extra row: rowHeight 20 with 5 visible rows gives 120,
				// returned as 121.
				height = this.rowHeight * (this.verticalScroll.VisibleCount + 1);
			}
			else
			{
				height = this.rowHeight * this.verticalScroll.VisibleCount;
			}
			return new Size(width, height + 1);
		}

		IHitTestElement IHitTest.HitTest(Point point)
		{
			int row;
			int column;
			int series;
			int pointIndex;
			// The return value is ignored, so a miss still yields the assigned row and column, and
			// ComputeVisibleRange decides the series from them.
			this.HitTestCell(point, out row, out column);
			this.ComputeVisibleRange(row, column, out series, out pointIndex);
			this.seriesPointIndex = new SeriesPointIndex(series, pointIndex);
			// A missing series or a negative series index leaves no context, so HitType reports
			// Background and the grid's own menu is built.
			if (this.seriesPointIndex.SeriesInternal == null || this.seriesPointIndex.series < 0)
			{
				this.seriesPointIndex = null;
			}
			return this;
		}

		HitType IHitTestElement.HitType
		{
			get
			{
				if (this.seriesPointIndex == null)
				{
					return HitType.Background;
				}
				return HitType.DataGrid;
			}
		}

		object IHitTestElement.Context
		{
			get
			{
				return this.seriesPointIndex;
			}
		}

		int ICommandContext.GetCommandMenu(out string title)
		{
			if (this.seriesPointIndex != null)
			{
				return this.BuildSeriesMenu(this.seriesPointIndex.series, out title);
			}
			title = Chart.GetStringResource("MenuTitleDataGrid");
			// The command is offset from 29517 by the numeric Dock value and is checked to show
			// the current dock.
			ICommand command = this.ambient.GetCommand((CommandId)(29517 + (int)Dock));
			command.Checked = true;
			return 29600;
		}

		internal int BuildSeriesMenu(int iSeries, out string title)
		{
			Command command = (Command)this.ambient.GetCommand(CommandId.LegendBoxSeries);
			// Removes items from the end backwards so the remaining indices stay valid during the
			// loop.
			for (int num = command.SubCommands.Count - 1; num >= 0; num--)
			{
				command.SubCommands.RemoveAt(num);
			}
			ICommand seriesCommand = this.ambient.GetCommand(CommandId.Series);
			this.ambient.GetCommand(CommandId.LegendBoxEdit).Text = Chart.GetStringResource("MenuTitleDataGrid");
			// 29600 goes first, the same value the grid menu returns, so the grid's own entries
			// lead the series menu.
			command.SubCommands.Add(29600);
			PointAttributesUIObject uiObject = new PointAttributesUIObject((Chart)this.ambient, iSeries, -1, false, false);
			((ICommandContext)uiObject).GetCommandMenu(out title);
			// The series command's sub-commands are read after the point attributes object has
			// built its menu, so what that call placed there is copied in.
			foreach (int subCommand in (IEnumerable)seriesCommand.SubCommands)
			{
				command.SubCommands.Add(subCommand);
			}
			return command.ID;
		}
	}
}
