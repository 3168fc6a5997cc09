/*
 * A flat button that, when clicked, opens a borderless form just below itself, owned by the
 * button's form. Subclasses add content by overriding FillPanel, which runs after Panel is set and
 * before the form is shown. The panel closes on its own Deactivate, on the next OpenPanel, or when
 * the button is disposed. OnPaint draws the whole button: its background, the DrawInnerImage
 * content, and the border and arrow when AlwaysPaintBorderAndArrow, hover or focus calls for them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	// A button with a drop arrow: a click opens a pop-up panel under it that the subclass fills.
	[ToolboxItem(false)]
	public class DropdownButton : Button
	{
		/// <summary>
		/// Pixels kept free at the right edge for the arrow.
		/// </summary>
		private const int ArrowWidth = 12;

		private Form panel;
		private bool alwaysPaintBorderAndArrow = true;

		public DropdownButton()
		{
			this.FlatStyle = FlatStyle.Flat;
			this.UseVisualStyleBackColor = false;
			this.BackColor = SystemColors.Window;
		}

		public bool AlwaysPaintBorderAndArrow
		{
			get { return this.alwaysPaintBorderAndArrow; }
			set
			{
				this.alwaysPaintBorderAndArrow = value;
				Invalidate();
			}
		}

		// The pop-up window, while it is open.
		public Form Panel
		{
			get { return this.panel; }
		}

		protected virtual void FillPanel()
		{
		}

		// Draws what the button shows (an image, a color...) in the area left of the arrow.
		protected virtual void DrawInnerImage(Graphics g, Rectangle drawingRect, Rectangle clipRectangle)
		{
			TextRenderer.DrawText(g, this.Text, this.Font, drawingRect, this.Enabled ? this.ForeColor : SystemColors.GrayText,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			OpenPanel();
		}

		internal void OpenPanel()
		{
			// Any panel already open is closed first, so each button has at most one.
			ClosePanel();
			Form form = new Form();
			form.FormBorderStyle = FormBorderStyle.None;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.Manual;
			form.BackColor = SystemColors.Window;
			form.Deactivate += delegate (object sender, EventArgs args) { ClosePanel(); };
			this.panel = form;
			// Panel already returns the new form here, so FillPanel can add controls to it and
			// size it before it is placed and shown.
			FillPanel();
			// The panel's top-left corner goes at the button's bottom-left corner, in screen
			// coordinates.
			form.Location = PointToScreen(new Point(0, this.Height));
			form.Show(FindForm());
		}

		internal void ClosePanel()
		{
			Form form = this.panel;
			// Panel is cleared at once; the dispose waits in the message queue, so the form is not
			// disposed while its Deactivate event is still being raised.
			this.panel = null;
			if (form != null && !form.IsDisposed)
				form.BeginInvoke(new MethodInvoker(form.Dispose));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = this.ClientRectangle;
			using (Brush back = new SolidBrush(this.BackColor))
				g.FillRectangle(back, r);

			// The content area is inset 3 pixels and leaves out the arrow; a 100x24 button gives
			// (3, 3, 82, 18), and nothing is drawn when the width or height is not positive.
			Rectangle inner = new Rectangle(r.X + 3, r.Y + 3, r.Width - ArrowWidth - 6, r.Height - 6);
			if (inner.Width > 0 && inner.Height > 0)
				DrawInnerImage(g, inner, e.ClipRectangle);

			// Hover is taken from the cursor position when the paint happens, not tracked through
			// mouse events.
			bool hot = this.ClientRectangle.Contains(PointToClient(Control.MousePosition));
			if (this.alwaysPaintBorderAndArrow || hot || this.Focused)
			{
				Color border = this.Enabled ? (hot ? MenuColors.MenuBorderHighlighted : SystemColors.ControlDark) : SystemColors.ControlLight;
				using (Pen pen = new Pen(border))
					g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
				// The arrow is a triangle 6 pixels wide and 3 tall; for a 100x24 button, ax = 90
				// and ay = 11, giving (90,11), (96,11), (93,14).
				int ax = r.Right - ArrowWidth + 2;
				int ay = r.Y + r.Height / 2 - 1;
				Point[] arrow = new Point[] { new Point(ax, ay), new Point(ax + 6, ay), new Point(ax + 3, ay + 3) };
				using (Brush brush = new SolidBrush(this.Enabled ? SystemColors.ControlText : SystemColors.GrayText))
					g.FillPolygon(brush, arrow);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.panel != null && !this.panel.IsDisposed)
				this.panel.Dispose();
			this.panel = null;
			base.Dispose(disposing);
		}
	}
}
