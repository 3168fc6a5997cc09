/*
 * Shows the selected option on the button, or ButtonImage when one is set, and fills the drop-down
 * panel with one flat button per option laid out in a grid. Clicking an option closes the panel
 * and sets SelectedIndex. That setter is the only place selectedIndex is assigned, and
 * SelectedValue goes through it too. Each real change raises SelectedValueChanged and repaints.
 * Items is a plain list, so editing it does not adjust selectedIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal.UI
{
	// A drop-down button that picks one of its options (images and/or texts) from a grid pop-up.
	[ToolboxItem(false)]
	public class DropDownImageButton : DropdownButton
	{
		private readonly List<DropDownButtonOption> items = new List<DropDownButtonOption>();
		private ImageList imageList;
		private bool respectImageSize;
		private Image buttonImage;
		private int itemsPerRow = 1;
		/// <summary>
		/// -1 means nothing is selected.
		/// </summary>
		private int selectedIndex = -1;
		private EventHandler selectedValueChanged;

		public DropDownImageButton()
		{
		}

		public List<DropDownButtonOption> Items
		{
			get { return this.items; }
		}

		public ImageList ImageList
		{
			get { return this.imageList; }
			set { this.imageList = value; }
		}

		// Draw the images at their own size instead of stretching them to the button.
		public bool RespectImageSize
		{
			get { return this.respectImageSize; }
			set { this.respectImageSize = value; }
		}

		public Image ButtonImage
		{
			get { return this.buttonImage; }
			set
			{
				this.buttonImage = value;
				Invalidate();
			}
		}

		public int ItemsPerRow
		{
			get { return this.itemsPerRow; }
			// Kept at 1 or more because FillPanel divides and takes remainders by it.
			set { this.itemsPerRow = Math.Max(1, value); }
		}

		public int SelectedIndex
		{
			get { return this.selectedIndex; }
			set
			{
				// Any index outside 0..Count-1 becomes -1. For example, 5 with 3 items clears the
				// selection, and it raises the event only if something was selected before.
				if (value < -1 || value >= this.items.Count)
					value = -1;
				if (value == this.selectedIndex)
					return;
				this.selectedIndex = value;
				OnSelectedValueChanged(EventArgs.Empty);
				Invalidate();
			}
		}

		public DropDownButtonOption SelectedItem
		{
			// The range is checked again because Items can shrink after a selection.
			get { return (this.selectedIndex >= 0 && this.selectedIndex < this.items.Count) ? this.items[this.selectedIndex] : null; }
		}

		public object SelectedValue
		{
			get { return (this.SelectedItem != null) ? this.SelectedItem.Value : null; }
			set
			{
				int index = -1;
				for (int i = 0; i < this.items.Count; i++)
				{
					// The first option whose Value equals the given value wins. If none matches,
					// the selection is cleared.
					if (object.Equals(this.items[i].Value, value))
					{
						index = i;
						break;
					}
				}
				this.SelectedIndex = index;
			}
		}

		public event EventHandler SelectedValueChanged
		{
			add { this.selectedValueChanged += value; }
			remove { this.selectedValueChanged -= value; }
		}

		protected virtual void OnSelectedValueChanged(EventArgs e)
		{
			if (this.selectedValueChanged != null)
				this.selectedValueChanged(this, e);
		}

		protected override void DrawInnerImage(Graphics g, Rectangle drawingRect, Rectangle clipRectangle)
		{
			DropDownButtonOption option = this.SelectedItem;
			// ButtonImage takes precedence over the option's image. The option's text is used only
			// for an option without an image.
			Image image = this.buttonImage ?? ((option != null) ? option.Image : null);
			string text = (option != null && option.Image == null) ? option.ToString() : null;
			if (image != null)
			{
				// With RespectImageSize the image sits at the left, centered vertically and cut to
				// the drawing rectangle; otherwise it is stretched over it.
				Rectangle target = this.respectImageSize
					? new Rectangle(drawingRect.X, drawingRect.Y + (drawingRect.Height - image.Height) / 2, Math.Min(image.Width, drawingRect.Width), Math.Min(image.Height, drawingRect.Height))
					: drawingRect;
				g.DrawImage(image, target);
				if (this.buttonImage != null && !string.IsNullOrEmpty(this.Text))
				{
					// The control's Text goes to the right of a ButtonImage, 3 pixels from it.
					Rectangle rest = new Rectangle(target.Right + 3, drawingRect.Y, drawingRect.Right - target.Right - 3, drawingRect.Height);
					TextRenderer.DrawText(g, this.Text, this.Font, rest, this.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				}
				return;
			}
			TextRenderer.DrawText(g, text ?? this.Text, this.Font, drawingRect, this.Enabled ? this.ForeColor : SystemColors.GrayText,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
		}

		// Lays the options out in rows of ItemsPerRow buttons.
		protected override void FillPanel()
		{
			// By default a cell is the button's width less 2 (at least 24) by 22. With an image
			// list and several per row, a cell is the image size plus 8 each way.
			Size cell = new Size(Math.Max(this.Width - 2, 24), 22);
			if (this.imageList != null && this.itemsPerRow > 1)
				cell = new Size(this.imageList.ImageSize.Width + 8, this.imageList.ImageSize.Height + 8);

			int columns = this.itemsPerRow;
			for (int i = 0; i < this.items.Count; i++)
			{
				DropDownButtonOption option = this.items[i];
				Button button = new Button();
				button.FlatStyle = FlatStyle.Flat;
				button.FlatAppearance.BorderColor = (i == this.selectedIndex) ? MenuColors.MenuBorderHighlighted : SystemColors.Window;
				button.FlatAppearance.MouseOverBackColor = MenuColors.MenuBackHighlighted;
				button.Image = option.Image;
				button.Text = (option.Image == null) ? option.ToString() : string.Empty;
				button.TextAlign = ContentAlignment.MiddleLeft;
				// For example, option 4 with 3 columns lands in column 1, row 1, after a 1-pixel
				// border.
				button.Bounds = new Rectangle(1 + (i % columns) * cell.Width, 1 + (i / columns) * cell.Height, cell.Width, cell.Height);
				// The Tag carries the option's index for OnOptionClick.
				button.Tag = i;
				button.Click += new EventHandler(OnOptionClick);
				this.Panel.Controls.Add(button);
			}
			// Rows round up, so 4 options in 3 columns take 2 rows. The panel is narrower when
			// there are fewer options than columns, and keeps one cell when there are none.
			int rows = (this.items.Count + columns - 1) / columns;
			this.Panel.ClientSize = new Size(Math.Min(columns, Math.Max(this.items.Count, 1)) * cell.Width + 2, Math.Max(rows, 1) * cell.Height + 2);
		}

		private void OnOptionClick(object sender, EventArgs e)
		{
			int index = (int)((Control)sender).Tag;
			ClosePanel();
			this.SelectedIndex = index;
		}
	}
}
