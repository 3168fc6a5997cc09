/*
 * Measures and draws context-menu items for the menu code that calls OnMeasureItem and OnDrawItem,
 * and hit-tests the right-hand button through InsideRightIcon. Measuring and drawing use the same
 * Padding, icon column width and right-area width, so the widths measured match the areas drawn.
 * An icon strip set through SetImage gives each item its icon by index, with cells laid side by
 * side. Colors come from MenuColors and the system colors.
 */
using System;
using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	// Menu items in the flat (Office XP) look: an icon column at the left, the text, a button at the right,
	// and a framed highlight under the selected item.
	public class PaintXP : IMenuItemPaint
	{
		private const int Padding = 4;
		private Image strip;
		/// <summary>
		/// Icon cells are 16×16 until SetImage gives another size.
		/// </summary>
		private Size iconSize = new Size(16, 16);

		/// <summary>
		/// The strip holds one row of icons of the given width; item i's icon is the cell starting
		/// at x = i × width.
		/// </summary>
		public void SetImage(Image strip, int width, int height)
		{
			this.strip = strip;
			this.iconSize = new Size(width, height);
		}

		private int IconColumnWidth
		{
			get { return this.iconSize.Width + 2 * Padding; }
		}

		/// <summary>
		/// The right area exists only in Plus mode or when there is a right image strip. A
		/// 16-pixel-wide image gives 16 + 8 = 24 pixels; without one the width is 0.
		/// </summary>
		private static int RightAreaWidth(IContextMenuItem item)
		{
			if (item.RightImageMode != MenuItemRightImageMode.Plus && item.RightImageStrip == null)
				return 0;
			return item.RightImageSize.Width + 2 * Padding;
		}

		private static Rectangle GetBounds(IContextMenuItem item)
		{
			return new Rectangle(item.Location, new Size(item.Width, item.Height));
		}

		private static Rectangle GetRightIconBounds(IContextMenuItem item, Rectangle bounds)
		{
			Size size = item.RightImageSize;
			return new Rectangle(bounds.Right - Padding - size.Width, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
		}

		/// <summary>
		/// Worked example: text measuring 50.3 × 14.2, icons shown, no right area. The width is 51
		/// + 8 + 0 + (16 + 8) = 83 and the height is max(15, 16) + 4 = 20. A missing font falls
		/// back to the system menu font and missing text to an empty string.
		/// </summary>
		public void OnMeasureItem(MeasureItemCmdEventArgs e, CommandPaintFlags flags, IContextMenuItem item)
		{
			Font font = e.Font ?? SystemFonts.MenuFont;
			SizeF text = e.Graphics.MeasureString(item.Text ?? string.Empty, font);
			int width = (int)Math.Ceiling(text.Width) + 2 * Padding + RightAreaWidth(item);
			if ((flags & CommandPaintFlags.Icons) != 0)
				width += IconColumnWidth;
			e.ItemWidth = width;
			e.ItemHeight = Math.Max((int)Math.Ceiling(text.Height), this.iconSize.Height) + Padding;
		}

		public void OnDrawItem(DrawItemCmdEventArgs e, CommandPaintFlags flags, HiliteFlags hilite, IContextMenuItem item)
		{
			Graphics g = e.Graphics;
			Rectangle bounds = GetBounds(item);
			// A hot-lit item is highlighted like a selected one, but a disabled item never gets
			// the highlight or its border.
			bool selected = (e.State & (DrawItemCmdState.ItemSelected | DrawItemCmdState.HotLight)) != 0;
			bool disabled = (e.State & DrawItemCmdState.ItemDisabled) != 0;
			// An item counts as checked if either the draw state or the item itself says so.
			bool isChecked = (e.State & DrawItemCmdState.ItemChecked) != 0 || item.Checked;

			// The whole item rectangle is filled first, so the later icon, text and button are
			// painted on top of it.
			using (SolidBrush back = new SolidBrush(selected && !disabled ? MenuColors.MenuBackHighlighted : MenuColors.MenuBackNotSelected))
				g.FillRectangle(back, bounds);
			if (selected && !disabled)
			{
				using (Pen border = new Pen(MenuColors.MenuBorderHighlighted))
					g.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}

			int textLeft = bounds.X + Padding;
			if ((flags & CommandPaintFlags.Icons) != 0)
			{
				// The icon sits Padding pixels in from the left edge and is centred vertically in
				// the item.
				Rectangle icon = new Rectangle(bounds.X + Padding, bounds.Y + (bounds.Height - this.iconSize.Height) / 2, this.iconSize.Width, this.iconSize.Height);
				if (isChecked)
				{
					using (SolidBrush checkBack = new SolidBrush(MenuColors.MenuBackHighlighted))
						g.FillRectangle(checkBack, Rectangle.Inflate(icon, 2, 2));
					using (Pen checkBorder = new Pen(MenuColors.MenuBorderSelected))
						g.DrawRectangle(checkBorder, Rectangle.Inflate(icon, 2, 2));
				}
				// An icon from the strip takes the place of the drawn check mark; the tick appears
				// only on checked items that have no icon.
				if (this.strip != null && item.ImageIndex >= 0)
					g.DrawImage(this.strip, icon, new Rectangle(item.ImageIndex * this.iconSize.Width, 0, this.iconSize.Width, this.iconSize.Height), GraphicsUnit.Pixel);
				else if (isChecked)
					DrawCheck(g, icon, disabled ? SystemColors.GrayText : SystemColors.MenuText);
				// The text then starts after the full icon column and one more Padding.
				textLeft = bounds.X + IconColumnWidth + Padding;
			}

			// The text box ends before the right area and its padding. NoWrap and
			// EllipsisCharacter below keep long text on one line and cut it off with an ellipsis.
			Rectangle textBounds = new Rectangle(textLeft, bounds.Y, bounds.Right - textLeft - RightAreaWidth(item) - Padding, bounds.Height);
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			using (SolidBrush text = new SolidBrush(disabled ? SystemColors.GrayText : SystemColors.MenuText))
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				g.DrawString(item.Text ?? string.Empty, e.Font ?? SystemFonts.MenuFont, text, textBounds, format);
			}

			DrawRightImage(g, item, bounds, selected);
		}

		/// <summary>
		/// A three-point tick: down from the left quarter to just left of the centre bottom, then
		/// up to the top right quarter.
		/// </summary>
		private static void DrawCheck(Graphics g, Rectangle r, Color color)
		{
			using (Pen pen = new Pen(color, 2))
			{
				g.DrawLines(pen, new Point[]
				{
					new Point(r.X + r.Width / 4, r.Y + r.Height / 2),
					new Point(r.X + r.Width / 2 - 1, r.Y + 3 * r.Height / 4),
					new Point(r.X + 3 * r.Width / 4 + 1, r.Y + r.Height / 4)
				});
			}
		}

		private static void DrawRightImage(Graphics g, IContextMenuItem item, Rectangle bounds, bool selected)
		{
			// The right image area is right-aligned, Padding pixels in, and centred vertically,
			// matching InsideRightIcon.
			Rectangle r = GetRightIconBounds(item, bounds);
			switch (item.RightImageMode)
			{
				case MenuItemRightImageMode.Plus:
					using (Pen pen = new Pen(SystemColors.MenuText, 2))
					{
						// The plus is two 2-pixel strokes, each inset 2 pixels from the edges of
						// the area.
						g.DrawLine(pen, r.X + 2, r.Y + r.Height / 2, r.Right - 2, r.Y + r.Height / 2);
						g.DrawLine(pen, r.X + r.Width / 2, r.Y + 2, r.X + r.Width / 2, r.Bottom - 2);
					}
					break;
				case MenuItemRightImageMode.Image:
					if (item.RightImageStrip != null)
						g.DrawImage(item.RightImageStrip, r);
					break;
				default:
					// the strip holds the normal button and then the hot one
					if (item.RightImageStrip != null)
					{
						// The hot cell is used only when the item is selected and the strip is at
						// least two cells wide; otherwise the normal cell is shown.
						int cell = selected && item.RightImageStrip.Width >= 2 * r.Width ? 1 : 0;
						g.DrawImage(item.RightImageStrip, r, new Rectangle(cell * r.Width, 0, r.Width, r.Height), GraphicsUnit.Pixel);
					}
					break;
			}
		}

		/// <summary>
		/// Hit-tests with the same bounds used for drawing, so a click matches what is shown; with
		/// no right area it returns false.
		/// </summary>
		public bool InsideRightIcon(IContextMenuItem item, Point point)
		{
			if (item.RightImageMode != MenuItemRightImageMode.Plus && item.RightImageStrip == null)
				return false;
			return GetRightIconBounds(item, GetBounds(item)).Contains(point);
		}
	}
}
