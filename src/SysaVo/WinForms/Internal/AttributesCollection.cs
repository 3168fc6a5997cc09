/*
 * A Panel that paints itself double buffered, is redrawn on resize, and draws a one-pixel
 * rectangle around its client area unless BorderTheme is None. Mouse enter and leave flip a hover
 * flag. Every property setter and hover change invalidates the panel, so the next paint picks up
 * the current border color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	// A panel drawn with a one-pixel border that lights up (BorderHoverColor) while the mouse is over it.
	// With UseAlternativeColors the resting border is the lighter control color instead of the dark one.
	internal class AttributesCollection : Panel
	{
		private BorderTheme borderTheme;
		private Color borderHoverColor = SystemColors.Highlight;
		private bool useAlternativeColors;
		private bool hover;

		public AttributesCollection()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public BorderTheme BorderTheme
		{
			get { return this.borderTheme; }
			set
			{
				this.borderTheme = value;
				Invalidate();
			}
		}

		public Color BorderHoverColor
		{
			get { return this.borderHoverColor; }
			set
			{
				this.borderHoverColor = value;
				Invalidate();
			}
		}

		public bool UseAlternativeColors
		{
			get { return this.useAlternativeColors; }
			set
			{
				this.useAlternativeColors = value;
				Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			this.hover = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.hover = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.borderTheme == BorderTheme.None)
				return;
			// Hover wins: while hovered the border always uses BorderHoverColor; otherwise it uses
			// ControlDark with UseAlternativeColors and ControlDarkDark without.
			Color color = this.hover ? this.borderHoverColor : (this.useAlternativeColors ? SystemColors.ControlDark : SystemColors.ControlDarkDark);
			Rectangle bounds = ClientRectangle;
			// DrawRectangle covers Width+1 by Height+1 pixels, so one is taken off to keep the
			// right and bottom edges visible; a 100x50 panel draws from 0,0 to 99,49.
			bounds.Width -= 1;
			bounds.Height -= 1;
			using (Pen pen = new Pen(color))
			{
				e.Graphics.DrawRectangle(pen, bounds);
			}
		}
	}
}
