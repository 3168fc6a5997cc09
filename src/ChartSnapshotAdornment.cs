/*
 * Captures a bitmap of the chart with its legend box and data grid hidden, then paints that bitmap
 * in place of the live chart. On attach it removes all bars from the docking frame and sets
 * PaintNoChart. On detach it re-adds those bars and flips the flag back. The snapshot is created
 * in OnAttaching, which has to run before any painting.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using SysaVo.WinForms.Internal;

using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms 
{
	internal sealed class ChartSnapshotAdornment : AdornmentBase 
	{
		private System.Drawing.Bitmap snapshot;

		/// <summary>
		/// Holds the bars taken from the frame on attach so that detach can add them back.
		/// </summary>
		private List<Internal.IDockableBar> removedBars;

		public ChartSnapshotAdornment(Chart chart)
			: base(chart) 
		{
		}

		protected override void ReleaseResources() 
		{
			this.snapshot.Dispose();
		}

		protected override void OnAttaching() 
		{
			// The legend and grid are hidden only for the capture, and their previous visibility
			// is restored afterwards.
			bool display = this.chart.LegendBox.Visible;
			bool visible = this.chart.DataGrid.Visible;
			this.chart.LegendBox.Visible = false;
			this.chart.DataGrid.Visible = false;
			this.snapshot = this.chart.CreateBitmap((Stream)null);
			this.chart.LegendBox.Visible = display;
			this.chart.DataGrid.Visible = visible;
		}

		protected override AdornmentFlags PaintAdornment(AdornmentItem item, IGraphicsEx gfx, ref Rectangle bounds, ref AdornmentInfo ai, ref PaintInfo info) 
		{
			Color backColor = ai.clrBack;
			using (var solidBrush = new SolidBrush(backColor)) 
			{
				gfx.CurrentObject = this;
				// The bounds are filled with the back colour before the snapshot is drawn over
				// them.
				gfx.PaintRectangle(solidBrush, null, bounds);
				gfx.CurrentObject = null;
				gfx.ReleaseObject();
			}
			gfx.DrawImage(this.snapshot, new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
			return AdornmentFlags.Handled;
		}

		protected override void OnAttached(Internal.DockableFrame frame) 
		{
			base.OnAttached(frame);
			if (this.removedBars == null) 
			{
				this.removedBars = new List<Internal.IDockableBar>();
			}
			// The bars are copied into a list first and removed in a second loop, so frame.Bars is
			// not changed while it is being enumerated.
			foreach (Internal.IDockableBar bar in frame.Bars) 
			{
				this.removedBars.Add(bar);
			}
			foreach (Internal.IDockableBar removedBar in this.removedBars) 
			{
				frame.RemoveBar(removedBar);
			}
			this.chart.ExtraStyle = (this.chart.ExtraStyle | ChartStyles.PaintNoChart);
		}

		protected override void OnDetaching() 
		{
			base.OnDetaching();
			if (this.removedBars == null) 
			{
				return;
			}
			foreach (Internal.IDockableBar bar in this.removedBars) 
			{
				base.frame.AddBar(bar, true);
			}
			// Clearing the list lets a later attach start empty instead of re-adding stale bars.
			this.removedBars.Clear();
			// XOR flips back the PaintNoChart bit that OnAttached set.
			this.chart.ExtraStyle = (this.chart.ExtraStyle ^ ChartStyles.PaintNoChart);
		}
	}
}
