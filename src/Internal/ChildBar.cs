/*
 * Resizes a docked bar while its inner edge is dragged. The constructor records where the mouse
 * started and the bar's size including borders. Each move sets the new thickness from that start,
 * and mouse up or cancel ends the drag by releasing the bar's child bar. The other mouse events do
 * nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms.Internal
{
	// takes the mouse while the user drags the inner edge of a docked bar to resize it
	internal sealed class ChildBar : IDockableBarMouse
	{
		DockableBar bar;
		Point start;
		int startWidth;
		int startHeight;

		public ChildBar(DockableBar bar, int x, int y)
		{
			this.bar = bar;
			this.start = new Point(x, y);
			Rectangle bounds = bar.DisplayRectangleWithBorders;
			this.startWidth = bounds.Width;
			this.startHeight = bounds.Height;
		}

		// the new thickness of the bar for the mouse at (x, y)
		void Track(int x, int y)
		{
			int dx = x - this.start.X;
			int dy = y - this.start.Y;

			// Left and top grow as the drag moves right or down; right and bottom subtract, so
			// dragging toward the centre enlarges them. Sizes stop at 0: starting at 100 and
			// dragging 130 pixels inward gives 0, not -30.
			switch (this.bar.Dock)
			{
				case DockArea.Left:
					this.bar.Width = Math.Max(0, this.startWidth + dx);
					break;
				case DockArea.Right:
					this.bar.Width = Math.Max(0, this.startWidth - dx);
					break;
				case DockArea.Top:
					this.bar.Height = Math.Max(0, this.startHeight + dy);
					break;
				case DockArea.Bottom:
					this.bar.Height = Math.Max(0, this.startHeight - dy);
					break;
			}
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			Track(e.X, e.Y);
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			Track(e.X, e.Y);
			this.bar.ReleaseChildBar();
		}

		public void OnCancel()
		{
			if (AdornmentUtils.IsVertical(this.bar.Dock))
				this.bar.Width = this.startWidth;
			else
				this.bar.Height = this.startHeight;
			this.bar.ReleaseChildBar();
		}

		public void OnMouseDown(MouseEventArgs e)
		{
		}

		public void OnMouseClick(MouseEventArgs e)
		{
		}

		public void OnMouseDoubleClick(MouseEventArgs e)
		{
		}

		public void OnMouseHover(Point location)
		{
		}

		public void OnMouseEnter()
		{
		}

		public void OnMouseLeave()
		{
		}
	}
}
