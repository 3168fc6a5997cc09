/*
 * A control for picking one of four sides: it draws a central box with a strip on each allowed
 * side, fills the strip of the current side, and a click on an allowed strip makes that side
 * current and raises DockChanged. Box and Side work out all the geometry from the client size on
 * each paint and click, so a resize needs no stored layout. SetDock and SetAnchor only store the
 * value and repaint, without raising DockChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms;

namespace SysaVo.WinForms.Internal
{
	// Picks the side a bar or title is docked to: four arrows around a box.
	public class DockedSelector : Control
	{
		/// <summary>
		/// Starts on Top with all four sides allowed.
		/// </summary>
		private DockArea dock = DockArea.Top;
		private AnchorStyles available = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		private int borderWidth = 1;

		public event EventHandler DockChanged;

		public DockedSelector()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
		}

		public DockArea GetDock()
		{
			return this.dock;
		}

		public void SetDock(DockArea value)
		{
			this.dock = value;
			Invalidate();
		}

		// The sides that can be picked.
		public void SetAnchor(AnchorStyles value)
		{
			this.available = value;
			Invalidate();
		}

		protected void SetBorder(int value)
		{
			this.borderWidth = value;
			Invalidate();
		}

		/// <summary>
		/// Gives the AnchorStyles flag that is tested against the allowed sides; any area other
		/// than Left, Right or Bottom counts as Top.
		/// </summary>
		private static AnchorStyles ToAnchor(DockArea area)
		{
			switch (area)
			{
				case DockArea.Left: return AnchorStyles.Left;
				case DockArea.Right: return AnchorStyles.Right;
				case DockArea.Bottom: return AnchorStyles.Bottom;
				default: return AnchorStyles.Top;
			}
		}

		private Rectangle Box
		{
			get
			{
				// The margin is a quarter of the shorter client side; for example, a 40x32 client
				// gives m = 8 and the box (8, 8, 24, 16).
				int m = Math.Min(this.ClientSize.Width, this.ClientSize.Height) / 4;
				return new Rectangle(m, m, this.ClientSize.Width - 2 * m, this.ClientSize.Height - 2 * m);
			}
		}

		private Rectangle Side(DockArea area)
		{
			Rectangle box = this.Box;
			int m = box.X;
			switch (area)
			{
				// Each strip fills the margin minus a 2-pixel gap from the box; with m = 8 and the
				// box above, the left strip is (0, 8, 6, 16).
				case DockArea.Left: return new Rectangle(0, box.Y, m - 2, box.Height);
				case DockArea.Right: return new Rectangle(box.Right + 2, box.Y, m - 2, box.Height);
				case DockArea.Bottom: return new Rectangle(box.X, box.Bottom + 2, box.Width, m - 2);
				default: return new Rectangle(box.X, 0, box.Width, m - 2);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (!this.Enabled)
				return;
			foreach (DockArea area in new DockArea[] { DockArea.Left, DockArea.Top, DockArea.Right, DockArea.Bottom })
			{
				// A side counts only if it is allowed and its strip holds the click point; a click
				// in the box or a corner matches nothing.
				if ((this.available & ToAnchor(area)) == 0 || !Side(area).Contains(e.Location))
					continue;
				// Clicking the side that is already current changes nothing and raises no event.
				if (area != this.dock)
				{
					this.dock = area;
					Invalidate();
					if (this.DockChanged != null)
						this.DockChanged(this, EventArgs.Empty);
				}
				return;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			// A disabled selector is drawn in light lines, and its current strip gets a light fill
			// instead of the highlight.
			Color line = this.Enabled ? SystemColors.ControlDark : SystemColors.ControlLight;
			using (Pen pen = new Pen(line, this.borderWidth))
				g.DrawRectangle(pen, this.Box);
			foreach (DockArea area in new DockArea[] { DockArea.Left, DockArea.Top, DockArea.Right, DockArea.Bottom })
			{
				if ((this.available & ToAnchor(area)) == 0)
					continue;
				Rectangle side = Side(area);
				Color fill = (area == this.dock) ? (this.Enabled ? MenuColors.MenuBorderHighlighted : SystemColors.ControlLight) : SystemColors.Window;
				using (Brush brush = new SolidBrush(fill))
					g.FillRectangle(brush, side);
				using (Pen pen = new Pen(line))
					g.DrawRectangle(pen, side);
			}
		}
	}
}
