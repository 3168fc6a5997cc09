/*
 * A toolbar of command buttons painted inside a host window or an owner control. Init builds one
 * item per command id, UpdateLayout places the items left to right and computes Size, and Draw
 * paints them from those bounds. The mouse handlers keep the hot and pressed indexes that Draw
 * reads, and a press and release on the same button reaches Execute. Execute passes the command to
 * a field chooser host, opens a drop-down ContextMenu, or fires the command through the
 * collection. While a drop-down is open, dropDownOpen blocks further clicks and highlighting until
 * the menu's Closed event clears it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms;

namespace SysaVo.WinForms.Internal
{
	// A row of command buttons. It lays the buttons out, paints them, tracks the mouse and
	// runs the command of the button clicked (or opens its drop-down).
	internal class ContextMenuHostToolbar : IToolBar, IToolBarItemHost, IHighlightProvider
	{
		private const int SeparatorWidth = 7;
		/// <summary>
		/// Lower bound of a button's width: text measuring up to 15 pixels, which is 23 less the 8
		/// of padding, still gets 23.
		/// </summary>
		private const int MinButtonWidth = 23;

		private readonly IContextMenuHost host;
		private readonly List<ToolBarItem> items = new List<ToolBarItem>();
		private ICommandCollection commands;
		private Control ownerControl;
		private Point origin;
		private Font font;
		/// <summary>
		/// Added to the origin on the left and top, and again on the right and bottom, when Size is
		/// computed.
		/// </summary>
		private int padding = 2;
		private Size size;
		/// <summary>
		/// Indexes into items, -1 for none; Init resets both because old indexes would point at
		/// other buttons.
		/// </summary>
		private int hot = -1;
		private int pressed = -1;
		/// <summary>
		/// Set by OnDropDownOpened and cleared by OnDropDownClosed; while true, Execute returns at
		/// once and highlighting is off.
		/// </summary>
		private bool dropDownOpen;

		public ContextMenuHostToolbar(IContextMenuHost host)
		{
			this.host = host;
		}

		public ICommandCollection Commands
		{
			get { return this.commands; }
			// Existing items are attached to the new collection before the relayout; a null
			// collection leaves their ToolBar as it was.
			set
			{
				this.commands = value;
				if (value != null)
				{
					foreach (ToolBarItem item in this.items)
						item.ToolBar = this;
				}
				UpdateLayout();
			}
		}

		public bool HasItems
		{
			get { return this.items.Count > 0; }
		}

		public List<ToolBarItem> Items
		{
			get { return this.items; }
		}

		// The control menus open from when there is no host window.
		internal Control OwnerControl
		{
			// A host, when present, wins over ownerControl, so the setter only matters for a
			// toolbar without a host.
			get { return (this.host != null) ? this.host.InnerControl : this.ownerControl; }
			set { this.ownerControl = value; }
		}

		internal Point Origin
		{
			get { return this.origin; }
			set { this.origin = value; }
		}

		internal Font Font
		{
			get
			{
				if (this.host != null && this.host.Font != null)
					return this.host.Font;
				return this.font ?? SystemFonts.MenuFont;
			}
			set { this.font = value; }
		}

		internal Size Size
		{
			get { return this.size; }
		}

		public void Init(int[] commandIds)
		{
			this.items.Clear();
			if (commandIds != null)
			{
				foreach (int id in commandIds)
					this.items.Add((this.commands != null || id == -1) ? new ToolBarItem(this, id) : new ToolBarItem(id));
			}
			this.hot = this.pressed = -1;
			UpdateLayout();
		}

		public void SetPadding(int value)
		{
			this.padding = value;
			UpdateLayout();
		}

		private bool IsSeparator(ToolBarItem item)
		{
			// An item whose command cannot be resolved is also treated as a separator, so Draw and
			// HitTest never reach a null command.
			return item.CommandIndex < 0 || item.Command == null;
		}

		// Places the buttons from left to right.
		public void UpdateLayout()
		{
			Font f = this.Font;
			int height = f.Height + 10;
			int x = this.origin.X + this.padding;
			int y = this.origin.Y + this.padding;
			foreach (ToolBarItem item in this.items)
			{
				// Items created before a collection existed are attached on the next layout.
				if (item.ToolBar == null && this.commands != null)
					item.ToolBar = this;
				if (IsSeparator(item))
				{
					item.bounds = new Rectangle(x, y, SeparatorWidth, height);
					x += SeparatorWidth;
					continue;
				}
				ICommand command = item.Command;
				if (!command.Visible)
				{
					// An empty rectangle takes no width, is skipped by Draw and contains no point,
					// so HitTest cannot return the hidden button.
					item.bounds = Rectangle.Empty;
					continue;
				}
				// Example: text measuring 40 pixels gives 48, and a command with sub-items adds 10
				// for the arrow, giving 58.
				int width = Math.Max(MinButtonWidth, TextRenderer.MeasureText(command.Text ?? string.Empty, f).Width + 8);
				if (command is SysaVo.WinForms.Command && ((SysaVo.WinForms.Command)command).HasSubItems)
					width += 10;
				item.bounds = new Rectangle(x, y, width, height);
				x += width;
			}
			// Example: origin (0,0), padding 2 and two 30-pixel buttons leave x at 62, so the
			// width is 64; a 13-pixel font gives height 23 + 4 = 27.
			this.size = new Size(x - this.origin.X + this.padding, height + 2 * this.padding);
		}

		public void AdjustSize()
		{
			if (this.host == null)
				return;
			// Uses the size of the last UpdateLayout, so it must run after that call.
			this.host.Width = this.size.Width;
			this.host.Height = this.size.Height;
		}

		public void Draw(IGraphicsEx gx)
		{
			Draw(gx.Graphics);
		}

		internal void Draw(Graphics g)
		{
			Font f = this.Font;
			for (int index = 0; index < this.items.Count; index++)
			{
				ToolBarItem item = this.items[index];
				Rectangle r = item.bounds;
				if (r.IsEmpty)
					continue;
				if (IsSeparator(item))
				{
					using (Pen pen = new Pen(SystemColors.ControlDark))
						g.DrawLine(pen, r.X + r.Width / 2, r.Y + 2, r.X + r.Width / 2, r.Bottom - 2);
					continue;
				}
				ICommand command = item.Command;
				bool enabled = command.Enabled;
				// A checked command draws as pressed; a disabled command never gets a highlight.
				bool down = enabled && (index == this.pressed || command.Checked);
				if (enabled && (index == this.hot || down))
				{
					Rectangle rc = new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1);
					using (Brush brush = new SolidBrush(down ? MenuColors.MenuBorderHighlighted : MenuColors.MenuBackHighlighted))
						g.FillRectangle(brush, rc);
					using (Pen pen = new Pen(MenuColors.MenuBorderSelected))
						g.DrawRectangle(pen, rc);
				}
				Rectangle textBounds = r;
				if (command is SysaVo.WinForms.Command && ((SysaVo.WinForms.Command)command).HasSubItems)
				{
					// Takes back the 10 pixels UpdateLayout added, so the text centres left of the
					// arrow.
					textBounds.Width -= 10;
					Rectangle arrow = new Rectangle(r.Right - 11, r.Y + (r.Height - 8) / 2, 8, 8);
					ControlPaint.DrawMenuGlyph(g, arrow, MenuGlyph.Arrow, enabled ? SystemColors.ControlText : SystemColors.GrayText, Color.Transparent);
				}
				TextRenderer.DrawText(g, command.Text ?? string.Empty, f, textBounds, enabled ? SystemColors.ControlText : SystemColors.GrayText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
		}

		private int HitTest(Point point)
		{
			for (int index = 0; index < this.items.Count; index++)
			{
				ToolBarItem item = this.items[index];
				if (!IsSeparator(item) && item.bounds.Contains(point))
					return index;
			}
			return -1;
		}

		private void Invalidate()
		{
			if (this.host != null)
				this.host.Invalidate();
			else if (this.ownerControl != null)
				this.ownerControl.Invalidate();
		}

		public void HandleMouseDown(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			// Pressing on a separator or an empty area stores -1, so the release cannot count as a
			// click.
			this.pressed = HitTest(e.Location);
			Invalidate();
		}

		public void HandleMouseMove(MouseEventArgs e)
		{
			int index = HitTest(e.Location);
			if (index == this.hot)
				return;
			this.hot = index;
			Invalidate();
		}

		public void HandleMouseUp(MouseEventArgs e)
		{
			int index = HitTest(e.Location);
			// A click needs the release over the same button that was pressed; dragging off
			// cancels it.
			bool click = index >= 0 && index == this.pressed;
			this.pressed = -1;
			Invalidate();
			if (click)
				Execute(this.items[index]);
		}

		// Runs the command of a button, or opens its drop-down under the button.
		internal void Execute(ToolBarItem item)
		{
			ICommand command = item.Command;
			if (command == null || !command.Enabled || this.dropDownOpen)
				return;

			// A field chooser host runs the command itself, without a menu or the collection.
			FieldChooserForm chooser = this.host as FieldChooserForm;
			if (chooser != null)
			{
				chooser.ExecuteCommand(command);
				return;
			}

			SysaVo.WinForms.Command cmd = command as SysaVo.WinForms.Command;
			if (cmd != null && (cmd.HasSubItems || !string.IsNullOrEmpty(cmd.ControlTypeName)))
			{
				Control owner = this.OwnerControl;
				ContextMenu menu = CommandUI.CreateMenu(owner, this.commands, command, null, CommandMenuFlags.ForceContent, null, null, null);
				// The menu opens under the button's bottom-left corner, in screen coordinates when
				// there is an owner.
				menu.Location = (owner != null) ? owner.PointToScreen(new Point(item.bounds.Left, item.bounds.Bottom)) : new Point(item.bounds.Left, item.bounds.Bottom);
				menu.PrepareLayout();
				OnDropDownOpened(menu, EventArgs.Empty);
				// The Closed handler clears dropDownOpen and pressed, so the toolbar takes clicks
				// again.
				menu.Closed += new EventHandler(OnDropDownClosed);
				menu.Show(owner);
				return;
			}

			SysaVo.WinForms.CommandCollection collection = this.commands as SysaVo.WinForms.CommandCollection;
			// A collection of another type leaves the click without effect.
			if (collection != null)
				collection.FireCommand(command.ID, 0, null);
		}

		public void OnDropDownOpened(object sender, EventArgs e)
		{
			this.dropDownOpen = true;
			Invalidate();
		}

		public void OnDropDownClosed(object sender, EventArgs e)
		{
			this.dropDownOpen = false;
			this.pressed = -1;
			Invalidate();
		}

		IToolBarItemHost IToolBarItemHost.GetLayoutToolBar()
		{
			return this;
		}

		void IToolBarItemHost.UpdateItemLayout()
		{
			UpdateLayout();
			Invalidate();
		}

		bool IHighlightProvider.IsHighlightEnabled()
		{
			return this.items.Count > 0 && !this.dropDownOpen;
		}

		string IHighlightProvider.GetToolTipText(Point point, out FormatStringExpander.MacroExpanderDelegate resolver, out object target)
		{
			resolver = null;
			int index = HitTest(point);
			if (index < 0)
			{
				target = null;
				return null;
			}
			ToolBarItem item = this.items[index];
			// The item is returned as the target, so GetItemBounds can give its rectangle.
			target = item;
			SysaVo.WinForms.Command cmd = item.Command as SysaVo.WinForms.Command;
			if (cmd != null && !string.IsNullOrEmpty(cmd.ToolTip))
				return cmd.ToolTip;
			return item.Command.Text;
		}

		Rectangle IHighlightProvider.GetItemBounds(object target)
		{
			ToolBarItem item = target as ToolBarItem;
			return (item != null) ? item.bounds : Rectangle.Empty;
		}

		void IHighlightProvider.ClearHighlight()
		{
			// Skips the repaint when nothing is hot.
			if (this.hot < 0)
				return;
			this.hot = -1;
			Invalidate();
		}
	}
}
