/*
 * A context menu entry built from one command of a command collection. GetItems turns a command's
 * sub-command IDs into items, or, for a color picker command, into sixteen palette entries that
 * each carry a subId. The constructor measures the item once, and the owning menu stores layout,
 * selection and state on it through IContextMenuItem. OnClick opens the command's hosted control
 * or a sub-menu, or else sends the command ID and sub-index to the handler or the collection.
 * OnPaint draws the separator, highlight, check mark, swatch, text and arrow within the item's
 * bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// A menu item that shows one command: its text, check mark and state; a click runs the command
	// or opens its sub-menu.
	public class CommandMenuItem : IContextMenuItem
	{
		/// <summary>
		/// Left column reserved for the check mark or palette swatch; the text starts after it.
		/// </summary>
		private const int CheckWidth = 20;
		/// <summary>
		/// Right column kept for the sub-menu arrow.
		/// </summary>
		private const int ArrowWidth = 14;

		private readonly ICommand command;
		private readonly ICommandCollection commands;
		private readonly CommandEventHandler handler;
		private readonly ICommandContext context;
		/// <summary>
		/// -1 for a plain command item; 0 to 15 for a palette entry, which then shows no check mark
		/// and opens no sub-menu.
		/// </summary>
		private readonly int subId;
		/// <summary>
		/// When set, replaces the command's text; GetItems sets it for palette entries.
		/// </summary>
		private readonly string text;
		private readonly bool afterSeparator;
		private ContextMenu menu;
		private Point location;
		private int width;
		private int height;
		private bool selected;
		private bool visible = true;
		private bool forceList;
		private DrawItemCmdState state;

		public CommandMenuItem(ICommandCollection commands, ICommand command, bool afterSeparator, CommandEventHandler handler, ICommandContext context)
			: this(commands, command, -1, null, afterSeparator, handler, context)
		{
		}

		internal CommandMenuItem(ICommandCollection commands, ICommand command, int subId, string text, bool afterSeparator, CommandEventHandler handler, ICommandContext context)
		{
			this.commands = commands;
			this.command = command;
			this.subId = subId;
			this.text = text;
			this.afterSeparator = afterSeparator;
			this.handler = handler;
			this.context = context;
			// Width and height are measured once here from the text; this class does not remeasure
			// if the command's text changes later.
			Measure();
		}

		public ICommand Command
		{
			get { return this.command; }
		}

		// Adds the visible sub-commands of a command to a menu's item list.
		public static void GetItems(ICommandCollection commands, ICommand command, IList<IContextMenuItem> items, CommandEventHandler handler, bool includeHidden, CommandEventHandler notify, ICommandContext context)
		{
			Command cmd = command as Command;
			if (cmd != null && (cmd.Style & CommandStyle.ColorPicker) != 0)
			{
				// A color picker command named "Color" yields entries "Color 1" to "Color 16",
				// with subId 0 to 15.
				for (int i = 0; i < 16; i++)
					items.Add(new CommandMenuItem(commands, command, i, command.Text + " " + (i + 1).ToString(), false, handler ?? notify, context));
				return;
			}

			bool separator = false;
			foreach (int id in command.SubCommands)
			{
				// IDs of zero or below, and IDs the collection does not know, act as separators.
				int index = (id > 0) ? commands.GetCommandIndexFromID(id) : -1;
				if (index < 0)
				{
					// A separator counts only after an earlier item, so leading ones are dropped;
					// it stays pending across hidden items, and runs of separators collapse into
					// one flag on the next item added.
					separator = items.Count > 0;
					continue;
				}
				ICommand sub = commands.GetCommandFromIndex(index);
				if (!sub.Visible && !includeHidden)
					continue;
				// The handler takes precedence over notify.
				items.Add(new CommandMenuItem(commands, sub, separator, handler ?? notify, context));
				separator = false;
			}
		}

		private void Measure()
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				Size size = TextRenderer.MeasureText(graphics, ((IContextMenuItem)this).Text ?? string.Empty, SystemFonts.MenuFont);
				// Check column, text, arrow column and 8 pixels of padding: text 60 pixels wide
				// gives 20+60+14+8 = 102.
				this.width = CheckWidth + size.Width + ArrowWidth + 8;
				// Items after a separator are 5 pixels taller, which leaves room for the line
				// OnPaint draws.
				this.height = size.Height + 6 + (this.afterSeparator ? 5 : 0);
			}
		}

		private bool HasSubItems
		{
			get
			{
				Command cmd = this.command as Command;
				// Palette entries never open a sub-menu, even when the command has sub-items.
				return this.subId < 0 && cmd != null && cmd.HasSubItems;
			}
		}

		int IContextMenuItem.ID
		{
			get { return this.command.ID; }
		}

		string IContextMenuItem.Text
		{
			get { return this.text ?? this.command.Text; }
		}

		string IContextMenuItem.AlternateText
		{
			get { return null; }
		}

		bool IContextMenuItem.AfterSeparator
		{
			get { return this.afterSeparator; }
		}

		bool IContextMenuItem.Checked
		{
			get { return this.subId < 0 && this.command.Checked; }
		}

		bool IContextMenuItem.CloseOnClick
		{
			// Items that open a sub-menu or a hosted control keep the menu open.
			get { return !HasSubItems && string.IsNullOrEmpty(this.command.ControlTypeName); }
		}

		string IContextMenuItem.ControlTypeName
		{
			get { return this.command.ControlTypeName; }
		}

		bool IContextMenuItem.ForceList
		{
			get { return this.forceList; }
			set { this.forceList = value; }
		}

		int IContextMenuItem.ImageIndex
		{
			get { return (this.command is Command) ? ((Command)this.command).ImageIndex : -1; }
		}

		ContextMenu IContextMenuItem.Menu
		{
			get { return this.menu; }
			set { this.menu = value; }
		}

		MenuItemRightImageMode IContextMenuItem.RightImageMode
		{
			get { return HasSubItems ? MenuItemRightImageMode.Plus : MenuItemRightImageMode.Image; }
		}

		Size IContextMenuItem.RightImageSize
		{
			get { return Size.Empty; }
		}

		Image IContextMenuItem.RightImageStrip
		{
			get { return null; }
		}

		bool IContextMenuItem.Selected
		{
			get { return this.selected; }
			set { this.selected = value; }
		}

		bool IContextMenuItem.Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		DrawItemCmdState IContextMenuItem.State
		{
			get { return this.state; }
			set { this.state = value; }
		}

		Point IContextMenuItem.Location
		{
			get { return this.location; }
			set { this.location = value; }
		}

		int IContextMenuItem.Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		int IContextMenuItem.Height
		{
			get { return this.height; }
			set { this.height = value; }
		}

		void IContextMenuItem.OnClick(MouseEventArgs e)
		{
			// Clicks on a disabled command are ignored.
			if (!this.command.Enabled)
				return;

			// Both special branches need an owning menu; without one, the click falls through to
			// running the command.
			if (!string.IsNullOrEmpty(this.command.ControlTypeName) && this.menu != null)
			{
				CommandUI.ShowContainer(this.menu, this, this.menu.ParentControl);
				return;
			}

			if (HasSubItems && this.menu != null)
			{
				// A menu with no parent control owns its sub-menu itself.
				Control owner = this.menu.ParentControl ?? (Control)this.menu;
				ContextMenu sub = CommandUI.CreateMenu(owner, this.commands, this.command, this.handler, CommandMenuFlags.None, null, this.context, null);
				// The sub-menu opens level with this item at its right edge, converted from menu
				// to screen coordinates.
				sub.Location = this.menu.PointToScreen(new Point(this.location.X + this.width, this.location.Y));
				sub.PrepareLayout();
				sub.Show(this.menu);
				return;
			}

			CommandsEventArgs args;
			if (this.handler != null)
			{
				// Math.Max turns the -1 of a plain command into 0; palette entries pass their own
				// index.
				args = new CommandsEventArgs(this.command.ID, Math.Max(this.subId, 0), this.context, CommandEventNotify.Execute);
				this.handler(this.menu, args);
			}
			else if (this.commands is CommandCollection)
			{
				((CommandCollection)this.commands).FireCommand(this.command.ID, Math.Max(this.subId, 0), this.context, this.menu);
			}
		}

		void IContextMenuItem.OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle bounds = e.ClipRectangle;
			if (this.afterSeparator)
			{
				using (Pen pen = new Pen(SystemColors.ControlDark))
					g.DrawLine(pen, bounds.X + CheckWidth, bounds.Y + 2, bounds.Right - 4, bounds.Y + 2);
				// Shifts the drawing area below the separator line by the same 5 pixels Measure
				// added to the height.
				bounds = new Rectangle(bounds.X, bounds.Y + 5, bounds.Width, bounds.Height - 5);
			}

			// Only a selected, enabled item gets the highlight; a selected disabled item stays
			// flat.
			bool hot = (this.state & DrawItemCmdState.ItemSelected) != 0 && this.command.Enabled;
			if (hot)
			{
				// The rectangle is shrunk so that its border is drawn inside the item's bounds.
				Rectangle rc = new Rectangle(bounds.X + 1, bounds.Y, bounds.Width - 3, bounds.Height - 1);
				using (Brush brush = new SolidBrush(MenuColors.MenuBackHighlighted))
					g.FillRectangle(brush, rc);
				using (Pen pen = new Pen(MenuColors.MenuBorderHighlighted))
					g.DrawRectangle(pen, rc);
			}

			Color textColor = this.command.Enabled ? SystemColors.MenuText : SystemColors.GrayText;
			if (((IContextMenuItem)this).Checked)
			{
				// A 12-pixel glyph, centred vertically in the check column.
				Rectangle check = new Rectangle(bounds.X + 4, bounds.Y + (bounds.Height - 12) / 2, 12, 12);
				ControlPaint.DrawMenuGlyph(g, check, MenuGlyph.Checkmark, textColor, Color.Transparent);
			}

			IAmbient ambient = (this.menu != null) ? this.menu.ParentControl as IAmbient : null;
			// A swatch is drawn only for palette entries whose menu's parent control supplies the
			// palette.
			if (this.subId >= 0 && ambient != null)
			{
				// a palette entry: a swatch of the color it picks
				Rectangle swatch = new Rectangle(bounds.X + 4, bounds.Y + 3, 12, bounds.Height - 6);
				using (Brush brush = new SolidBrush(ambient.GetPaletteColor(this.subId)))
					g.FillRectangle(brush, swatch);
				g.DrawRectangle(SystemPens.ControlDark, swatch);
			}

			// The text gets the space between the check column and the arrow column.
			Rectangle textBounds = new Rectangle(bounds.X + CheckWidth, bounds.Y, bounds.Width - CheckWidth - ArrowWidth, bounds.Height);
			TextRenderer.DrawText(g, ((IContextMenuItem)this).Text ?? string.Empty, SystemFonts.MenuFont, textBounds, textColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);

			if (HasSubItems)
			{
				// A 10-pixel arrow, vertically centred in the right column.
				Rectangle arrow = new Rectangle(bounds.Right - ArrowWidth, bounds.Y + (bounds.Height - 10) / 2, 10, 10);
				ControlPaint.DrawMenuGlyph(g, arrow, MenuGlyph.Arrow, textColor, Color.Transparent);
			}
		}
	}
}
