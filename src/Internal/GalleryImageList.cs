using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal
{
	// A scrolling grid of pictured items (gallery types, palettes): each item shows its image from a horizontal
	// strip (image i at x = i * image width) and, when captions are on, its text below. A click selects the item and
	// raises ItemSelected. Items whose image is not in the strip get a plain placeholder picture.
	internal class GalleryImageList : ScrollableControl
	{
		private readonly List<ImageListItem> items = new List<ImageListItem>();
		private Image strip;
		private Size imageSize;
		private Size itemSize;
		private Size previewSize;
		private Size selectedSize;
		/// <summary>
		/// Kept at 1 or more by LargeIconsPerRow, because layout, hit testing and painting divide
		/// by it.
		/// </summary>
		private int iconsPerRow = 3;
		private int columnWidth;
		private int itemSpacing = 4;
		private bool captionEnabled = true;
		/// <summary>
		/// A count of lines, not pixels. Values below 1 count as 1 while captions are on.
		/// </summary>
		private int captionHeight = 1;
		private bool autoClosing;
		private int selectedIndex = -1;
		private int hotIndex = -1;

		public event EventHandler ItemSelected;
		public event EventHandler SelectedIndexChanged;

		public GalleryImageList()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			this.AutoScroll = true;
			this.BackColor = SystemColors.Window;
		}

		#region Properties

		/// <summary>
		/// ItemList and Items both return the one live list, not a copy.
		/// </summary>
		public List<ImageListItem> ItemList
		{
			get { return this.items; }
		}

		public List<ImageListItem> Items
		{
			get { return this.items; }
		}

		// The strip the item images are cut from.
		public Image LargeImageList
		{
			get { return this.strip; }
			set
			{
				this.strip = value;
				this.UpdateLayout();
			}
		}

		/// <summary>
		/// Another name for LargeImageList; setting it also relays the list out.
		/// </summary>
		public Image Images
		{
			get { return this.strip; }
			set { this.LargeImageList = value; }
		}

		public int LargeIconsPerRow
		{
			get { return this.iconsPerRow; }
			set
			{
				this.iconsPerRow = Math.Max(1, value);
				this.UpdateLayout();
			}
		}

		// The gap between columns, in pixels.
		public int ColumnWidth
		{
			get { return this.columnWidth; }
			set
			{
				this.columnWidth = value;
				this.UpdateLayout();
			}
		}

		public int ItemSpacing
		{
			get { return this.itemSpacing; }
			set
			{
				this.itemSpacing = value;
				this.UpdateLayout();
			}
		}

		// The size of one image of the strip.
		public Size ImageSize
		{
			get { return this.imageSize; }
			set
			{
				this.imageSize = value;
				this.UpdateLayout();
			}
		}

		// The size of an item's cell (image and caption).
		public Size ItemSize
		{
			get { return this.itemSize; }
			set
			{
				this.itemSize = value;
				this.UpdateLayout();
			}
		}

		public Size PreviewSize
		{
			get { return this.previewSize; }
			set
			{
				this.previewSize = value;
				this.UpdateLayout();
			}
		}

		public Size SelectedSize
		{
			get { return this.selectedSize; }
			set
			{
				this.selectedSize = value;
				this.UpdateLayout();
			}
		}

		public bool CaptionEnabled
		{
			get { return this.captionEnabled; }
			set
			{
				this.captionEnabled = value;
				this.UpdateLayout();
			}
		}

		// The caption height, in lines of text.
		public int CaptionHeight
		{
			get { return this.captionHeight; }
			set
			{
				this.captionHeight = value;
				this.UpdateLayout();
			}
		}

		// Whether the popup holding the list closes once an item is chosen (the popup reads it on ItemSelected).
		public bool AutoClosing
		{
			get { return this.autoClosing; }
			set { this.autoClosing = value; }
		}

		public int SelectedItemIndex
		{
			get { return this.selectedIndex; }
			set
			{
				// An index outside -1 to Count - 1 becomes -1 (no selection) instead of throwing.
				// Setting the current value raises no event.
				if (value < -1 || value >= this.items.Count)
					value = -1;
				if (value == this.selectedIndex)
					return;
				this.selectedIndex = value;
				this.Invalidate();
				if (this.SelectedIndexChanged != null)
					this.SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		public int SelectedIndex
		{
			get { return this.SelectedItemIndex; }
			set { this.SelectedItemIndex = value; }
		}

		public ImageListItem SelectedItem
		{
			// Checked again because items may have been removed from the live list after the index
			// was set.
			get { return this.selectedIndex < 0 || this.selectedIndex >= this.items.Count ? null : this.items[this.selectedIndex]; }
		}

		#endregion

		#region Short forms

		internal List<ImageListItem> GetItemList()
		{
			return this.ItemList;
		}

		internal void SetLargeIconsPerRow(int iconsPerRow)
		{
			this.LargeIconsPerRow = iconsPerRow;
		}

		internal void SetColumnWidth(int columnWidth)
		{
			this.ColumnWidth = columnWidth;
		}

		internal void SetItemSize(Size itemSize)
		{
			this.ItemSize = itemSize;
		}

		internal void SetImageSize(Size imageSize)
		{
			this.ImageSize = imageSize;
		}

		internal void SetLargeImageList(Image strip)
		{
			this.LargeImageList = strip;
		}

		internal void AddItemSelectedHandler(EventHandler itemSelected)
		{
			this.ItemSelected += itemSelected;
		}

		internal ImageListItem GetSelectedItem()
		{
			return this.SelectedItem;
		}

		internal void SetSelectedItemIndex(int index)
		{
			this.SelectedItemIndex = index;
		}

		#endregion

		#region Layout and painting

		private Size CellImageSize
		{
			get
			{
				// ImageSize wins over PreviewSize. With neither set, images are 32 x 32.
				if (!this.imageSize.IsEmpty)
					return this.imageSize;
				if (!this.previewSize.IsEmpty)
					return this.previewSize;
				return new Size(32, 32);
			}
		}

		private int CaptionPixels
		{
			// A 15-pixel font with CaptionHeight 2 gives 30 pixels; 0 when captions are off.
			get { return this.captionEnabled ? this.Font.Height * Math.Max(1, this.captionHeight) : 0; }
		}

		private Size CellSize
		{
			get
			{
				// ItemSize is used as given, with no spacing or caption added. The other sizes get
				// both: a 32 x 32 image, spacing 4 and a 15-pixel caption give a 36 x 51 cell.
				if (!this.itemSize.IsEmpty)
					return this.itemSize;
				if (!this.selectedSize.IsEmpty)
					return new Size(this.selectedSize.Width + this.itemSpacing, this.selectedSize.Height + this.itemSpacing + this.CaptionPixels);
				Size image = this.CellImageSize;
				return new Size(image.Width + this.itemSpacing, image.Height + this.itemSpacing + this.CaptionPixels);
			}
		}

		private Rectangle GetCellBounds(int index)
		{
			Size cell = this.CellSize;
			// With 3 per row, index 4 lands in column 1, row 1.
			int column = index % this.iconsPerRow;
			int row = index / this.iconsPerRow;
			// AutoScrollPosition is negative once scrolled, so adding it gives client coordinates,
			// the same ones mouse locations use.
			return new Rectangle(column * (cell.Width + this.columnWidth) + this.AutoScrollPosition.X,
				row * cell.Height + this.AutoScrollPosition.Y, cell.Width, cell.Height);
		}

		private void UpdateLayout()
		{
			Size cell = this.CellSize;
			int rows = (this.items.Count + this.iconsPerRow - 1) / this.iconsPerRow;
			// The width is 0, so only vertical scrolling is set up. Rows round up: 7 items at 3
			// per row give 3 rows.
			this.AutoScrollMinSize = new Size(0, rows * cell.Height);
			this.Invalidate();
		}

		private int HitTest(Point location)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (this.GetCellBounds(i).Contains(location))
					return i;
			}
			return -1;
		}

		// The item list is changed directly: the scroll range and picture follow at the next layout.
		protected override void OnLayout(LayoutEventArgs levent)
		{
			this.UpdateLayout();
			base.OnLayout(levent);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			this.UpdateLayout();
			base.OnVisibleChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Size image = this.CellImageSize;
			for (int i = 0; i < this.items.Count; i++)
			{
				Rectangle cell = this.GetCellBounds(i);
				// Cells outside the clip are skipped, but every item is still visited.
				if (!cell.IntersectsWith(e.ClipRectangle))
					continue;
				ImageListItem item = this.items[i];
				if (i == this.selectedIndex || i == this.hotIndex)
				{
					// When an item is both hot and selected, the selected colour and alpha (80)
					// win over the hot ones (120).
					Color back = i == this.selectedIndex ? SystemColors.Highlight : SystemColors.ControlLight;
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(i == this.selectedIndex ? 80 : 120, back)))
						g.FillRectangle(brush, cell);
					// Width - 1 and Height - 1 keep the frame inside the cell, because
					// DrawRectangle covers one pixel more than its size.
					g.DrawRectangle(SystemPens.Highlight, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
				}
				// Centred across the cell, with half the spacing above: a 36-wide cell and a
				// 32-wide image give a 2-pixel offset.
				Rectangle picture = new Rectangle(cell.X + (cell.Width - image.Width) / 2, cell.Y + this.itemSpacing / 2, image.Width, image.Height);
				this.PaintImage(g, item, picture);
				if (this.captionEnabled && item.ShowText && !string.IsNullOrEmpty(item.Text))
				{
					// The caption takes what is left below the picture. A small ItemSize can leave
					// it no height.
					Rectangle caption = new Rectangle(cell.X, picture.Bottom, cell.Width, cell.Bottom - picture.Bottom);
					TextRenderer.DrawText(g, item.Text, this.Font, caption, this.ForeColor,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
				}
			}
		}

		private void PaintImage(Graphics g, ImageListItem item, Rectangle bounds)
		{
			// An item's own Image wins over the strip.
			if (item.Image != null)
			{
				g.DrawImage(item.Image, bounds);
				return;
			}
			int stripWidth = this.imageSize.IsEmpty ? this.CellImageSize.Width : this.imageSize.Width;
			// Only images that lie wholly inside the strip are cut: with width 32 a 96-pixel strip
			// serves indexes 0 to 2, and index 3 gets the placeholder.
			if (this.strip != null && item.ImageIndex >= 0 && (item.ImageIndex + 1) * stripWidth <= this.strip.Width)
			{
				// The source is one image wide and at most as tall as both the strip and the
				// target, and it is scaled into bounds.
				Rectangle source = new Rectangle(item.ImageIndex * stripWidth, 0, stripWidth, Math.Min(this.strip.Height, bounds.Height));
				g.DrawImage(this.strip, bounds, source, GraphicsUnit.Pixel);
				return;
			}
			PaintPlaceholder(g, item, bounds, this.Font);
		}

		// The picture of an item whose art is missing: a framed box with the item's initials.
		internal static void PaintPlaceholder(Graphics g, ImageListItem item, Rectangle bounds, Font font)
		{
			g.FillRectangle(SystemBrushes.Control, bounds);
			g.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			string text = item.Text;
			// Falls back to Key. With neither text nor key, only the empty box is drawn.
			if (string.IsNullOrEmpty(text))
				text = item.Key;
			if (string.IsNullOrEmpty(text))
				return;
			// The first two characters, not word initials: "Area" gives "Ar".
			string initials = text.Length > 2 ? text.Substring(0, 2) : text;
			TextRenderer.DrawText(g, initials, font, bounds, SystemColors.ControlText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		#endregion

		#region Mouse

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = this.HitTest(e.Location);
			// Repaints only when the hot item changes, not on every move.
			if (index != this.hotIndex)
			{
				this.hotIndex = index;
				this.Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (this.hotIndex != -1)
			{
				this.hotIndex = -1;
				this.Invalidate();
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = this.HitTest(e.Location);
			if (index < 0)
				return;
			// ItemSelected fires on every click on an item, even one already selected.
			// SelectedIndexChanged fires only when the index changes. A click on empty space keeps
			// the selection.
			this.SelectedItemIndex = index;
			if (this.ItemSelected != null)
				this.ItemSelected(this, EventArgs.Empty);
		}

		#endregion
	}
}
