/*
 * Wraps a ContextMenuHostToolbar as a dockable bar. Painting, size requests and mouse input all go
 * to the inner toolbar, which lays itself out again before each paint or size report. The bar
 * starts hidden, docked to the top, with z-order 10.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The chart's toolbar (and menu bar): a dockable bar that shows a row of command buttons.
	public class DockableToolBar : DockableBar
	{
		private readonly ContextMenuHostToolbar toolBar;
		private bool showImages = true;

		public DockableToolBar() : this(null)
		{
		}

		public DockableToolBar(Chart chart) : base(ElementColor.Background)
		{
			// The inner toolbar's owner control is the chart, which is null when the parameterless
			// constructor is used.
			this.toolBar = new ContextMenuHostToolbar(null);
			this.toolBar.OwnerControl = chart;
		}

		// Whether the buttons show their command images (the menu bar shows texts only).
		public bool ShowImages
		{
			get { return this.showImages; }
			set { this.showImages = value; }
		}

		internal IToolBar InnerToolBar
		{
			get { return this.toolBar; }
		}

		// The buttons of the bar, in order: a host adds or removes ToolBarItems here.
		public List<ToolBarItem> Items
		{
			get { return this.toolBar.Items; }
		}

		protected override bool PaintClient(PaintBar paint, ref PaintInfo paintInfo)
		{
			this.toolBar.Origin = paintInfo.rClient.Location;
			// Layout is refreshed at each paint, since items may have been added or removed since
			// the last one.
			this.toolBar.UpdateLayout();
			this.toolBar.Draw(paintInfo.gx);
			return true;
		}

		protected override Size GetCompactDisplaySizeAndLayout(IGraphicsEx gx, Rectangle r, out ContentLayout layout)
		{
			layout = default(ContentLayout);
			// The compact size is the toolbar's laid-out size; no content layout is filled in.
			this.toolBar.UpdateLayout();
			return this.toolBar.Size;
		}

		protected override int OnBarEvent(BarEvent barEvent, object param)
		{
			switch (barEvent)
			{
				case BarEvent.BestSize:
				{
					// BestSize passes a BarBestSize whose size field is set to the laid-out
					// toolbar size; the method returns 0 for every event.
					BarBestSize bestSize = (BarBestSize)param;
					this.toolBar.UpdateLayout();
					bestSize.size = this.toolBar.Size;
					break;
				}
				case BarEvent.SizeChanged:
				case BarEvent.ChangeClient:
					this.toolBar.UpdateLayout();
					break;
			}
			return 0;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.toolBar.HandleMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			this.toolBar.HandleMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.toolBar.HandleMouseUp(e);
		}

		/// <summary>
		/// Leaving the bar clears any button highlight.
		/// </summary>
		protected override void OnMouseLeave()
		{
			((IHighlightProvider)this.toolBar).ClearHighlight();
		}

		protected override DockBorder DefaultDockBorder
		{
			get { return (DockBorder)0; }
		}

		protected override DockArea DefaultDock
		{
			get { return DockArea.Top; }
		}

		protected override bool DefaultVisible
		{
			get { return false; }
		}

		protected override int DefaultZOrder
		{
			get { return 10; }
		}

		public override string ToString()
		{
			return "ToolBar";
		}
	}
}
