/*
 * AlignmentSelector draws nine cells and maps a clicked cell's column to the horizontal alignment
 * and its row to the vertical one, casting each index 0 to 2 to StringAlignment Near, Center and
 * Far. A click repaints the control and calls the handlers added through AddChangedHandler. The
 * Set methods repaint but call no handler. The names array is indexed by the same values to build
 * the alignment text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// A 3x3 grid that picks a horizontal and a vertical text alignment.
	public class AlignmentSelector : Control
	{
		private StringAlignment horizontal = StringAlignment.Center;
		private StringAlignment vertical = StringAlignment.Center;
		/// <summary>
		/// Indexed by the StringAlignment value, so the order must stay Near, Center, Far;
		/// LoadAlignmentNames replaces the array.
		/// </summary>
		private string[] names = new string[] { "Near", "Center", "Far" };
		private EventHandler changed;

		public AlignmentSelector()
		{
			// User-drawn and double buffered, and redrawn whenever it is resized.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
		}

		// Sets the horizontal alignment.
		public void SetHorizontalAlignment(StringAlignment value)
		{
			// Changing the alignment from code calls none of the changed handlers.
			this.horizontal = value;
			Invalidate();
		}

		// Sets the vertical alignment.
		public void SetVerticalAlignment(StringAlignment value)
		{
			this.vertical = value;
			Invalidate();
		}

		// The horizontal alignment.
		public StringAlignment GetHorizontalAlignment()
		{
			return this.horizontal;
		}

		// The vertical alignment.
		public StringAlignment GetVerticalAlignment()
		{
			return this.vertical;
		}

		// The alignment as text ("Near, Center").
		public string GetAlignmentText()
		{
			// Vertical comes first: vertical Far with horizontal Near gives "Far, Near".
			return this.names[(int)this.vertical] + ", " + this.names[(int)this.horizontal];
		}

		// Loads the names of the alignments.
		public void LoadAlignmentNames(IAmbient ambient)
		{
			IStringAmbient strings = ambient as IStringAmbient;
			// Without a string table the current names are kept.
			if (strings == null)
				return;
			this.names = new string[] { strings.GetStringFromTable("Near"), strings.GetStringFromTable("Center"), strings.GetStringFromTable("Far") };
		}

		public void AddChangedHandler(EventHandler handler)
		{
			this.changed += handler;
		}

		public void RemoveChangedHandler(EventHandler handler)
		{
			this.changed -= handler;
		}

		private Rectangle Cell(int column, int row)
		{
			// Integer division after one pixel is reserved for the last border: a width of 61
			// gives cells 20 pixels wide.
			int w = (this.ClientSize.Width - 1) / 3;
			int h = (this.ClientSize.Height - 1) / 3;
			return new Rectangle(column * w, row * h, w, h);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Clicks on a disabled control change nothing.
			if (!this.Enabled)
				return;
			for (int row = 0; row < 3; row++)
			{
				for (int column = 0; column < 3; column++)
				{
					// Clicks on leftover pixels outside every cell select nothing.
					if (!Cell(column, row).Contains(e.Location))
						continue;
					this.horizontal = (StringAlignment)column;
					this.vertical = (StringAlignment)row;
					Invalidate();
					if (this.changed != null)
						this.changed(this, EventArgs.Empty);
					return;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Color line = this.Enabled ? SystemColors.ControlDark : SystemColors.ControlLight;
			for (int row = 0; row < 3; row++)
			{
				for (int column = 0; column < 3; column++)
				{
					Rectangle cell = Cell(column, row);
					// Each cell is inset by 3 pixels, leaving a gap between boxes.
					Rectangle box = new Rectangle(cell.X + 3, cell.Y + 3, cell.Width - 6, cell.Height - 6);
					bool selected = column == (int)this.horizontal && row == (int)this.vertical;
					// The selected box is highlighted when enabled and greyed when disabled; the
					// others use the window color.
					using (Brush brush = new SolidBrush(selected ? (this.Enabled ? MenuColors.MenuBorderHighlighted : SystemColors.ControlLight) : SystemColors.Window))
						g.FillRectangle(brush, box);
					using (Pen pen = new Pen(line))
						g.DrawRectangle(pen, box);
				}
			}
		}
	}
}
