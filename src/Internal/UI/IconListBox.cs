/*
 * An owner-drawn list box that draws each item as an icon from an embedded strip image, followed
 * by the item's text. The constructor cuts the strip into 25x20 cells. OnDrawItem uses the cell at
 * ImageOffset plus the item's index, so the items must line up with the strip from that offset.
 * Selected, enabled rows get a highlight fill and border; disabled rows get a greyed icon and grey
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	internal sealed class IconListBox : ListBox
	{
		private ImageList imageList;
		private int imageOffset;
		public IconListBox()
		{
			this.imageList = new ImageList();
			this.imageList.ColorDepth = ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new Size(25, 20);
			this.imageList.TransparentColor = Color.Magenta;
			Bitmap bitmap = new Bitmap(typeof(Chart), "Res.ListBoxIcons.png");
			// AddStrip cuts the bitmap into 25-pixel-wide cells, so icon n starts at x = 25n in
			// the strip.
			this.imageList.Images.AddStrip(bitmap);
			// Owner drawing routes every row's painting through OnDrawItem below.
			base.DrawMode = DrawMode.OwnerDrawFixed;
			this.BackColor = SystemColors.Control;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.imageList.Dispose();
			}
			base.Dispose(disposing);
		}
		public int ImageOffset
		{
			get
			{
				return this.imageOffset;
			}
			set
			{
				this.imageOffset = value;
				// Repaints so every visible row picks up icons from the new offset.
				base.Invalidate();
			}
		}
		public ImageList IconImageList
		{
			get
			{
				return this.imageList;
			}
		}
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Index is -1 when there is nothing to draw, for example an empty list that has focus.
			if (e.Index < 0)
			{
				return;
			}
			if (e.Index >= base.Items.Count)
			{
				return;
			}
			Rectangle bounds = e.Bounds;
			Graphics graphics = e.Graphics;
			Color color = this.ForeColor;
			if ((e.State & DrawItemState.Selected) != DrawItemState.None && (e.State & DrawItemState.Disabled) == DrawItemState.None)
			{
				Rectangle rect = bounds;
				rect.Inflate(-1, -1);
				graphics.FillRectangle(Brushes.White, rect);
				Brush brush = new SolidBrush(MenuColors.MenuBackHighlighted);
				try
				{
					graphics.FillRectangle(brush, rect);
				}
				finally
				{
					if (brush != null)
					{
						brush.Dispose();
					}
				}
				Pen pen = new Pen(MenuColors.MenuBorderHighlighted, 1f);
				try
				{
					graphics.DrawRectangle(pen, rect);
				}
				finally
				{
					if (pen != null)
					{
						pen.Dispose();
					}
				}
				color = MenuColors.MenuBorderHighlighted;
			}
			// With offset 3, item 2 uses strip cell 5.
			int num = this.imageOffset + e.Index;
			Size imageSize = this.imageList.ImageSize;
			if ((e.State & DrawItemState.Disabled) != DrawItemState.None)
			{
				// The icon is centred vertically: for a row from Y=40 to 56, (40+56-20+1)/2 = 38,
				// so the 20-pixel icon spans 38 to 58, centred on the row.
				AlphaColors.DrawImageDisabled(graphics, this.imageList.Images[num], new Rectangle(bounds.X + 1, (bounds.Y + bounds.Bottom - imageSize.Height + 1) / 2, imageSize.Width, imageSize.Height));
				color = SystemColors.GrayText;
			}
			else
			{
				graphics.DrawImageUnscaled(this.imageList.Images[num], bounds.X + 1, (bounds.Y + bounds.Bottom - imageSize.Height + 1) / 2);
			}
			// Moves the text area right, past the icon plus a 1-pixel gap.
			bounds.X += imageSize.Width + 1;
			bounds.Width -= imageSize.Width + 1;
			Brush brush2 = new SolidBrush(color);
			try
			{
				StringFormat stringFormat = new StringFormat();
				stringFormat.LineAlignment = StringAlignment.Center;
				graphics.DrawString(base.Items[e.Index].ToString(), e.Font, brush2, bounds, stringFormat);
				stringFormat.Dispose();
			}
			finally
			{
				if (brush2 != null)
				{
					brush2.Dispose();
				}
			}
		}
	}
}
