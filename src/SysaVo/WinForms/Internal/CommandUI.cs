using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal.UI;

namespace SysaVo.WinForms.Internal
{
	// Builds the menus of commands: a command's drop-down, and the context menu of a chart element.
	public class CommandUI
	{
		public CommandUI()
		{
		}

		public static ContextMenu CreateMenu(Control parent, ICommandCollection commands, ICommand command, CommandEventHandler handler, CommandMenuFlags flags, string title, ICommandContext context, IMenuItemPaint paint)
		{
			ContextMenu menu = new ContextMenu();
			menu.Command = command;
			menu.MenuContext = context;
			menu.FixedSize = command.FixedMenuSize;
			if (title != null)
				menu.Text = title;
			menu.ParentControl = parent;

			// the chart readies its data analysis (a default view) before a menu of it is filled
			global::DravoTec.WinForms.Chart chart = parent as global::DravoTec.WinForms.Chart;
			if (chart != null)
				chart.ProcessCommand(command);

			Command cmd = command as Command;
			if (cmd != null && cmd.FillMenuSubItemsDelegate != null)
				cmd.FillMenuSubItemsDelegate(new FillCommandMenuSubItemsArgs(menu.MenuItems, context));
			else
				CommandMenuItem.GetItems(commands, command, menu.MenuItems, handler, false, null, context);

			if (menu.MenuItems.Count == 0 && (flags & CommandMenuFlags.ForceContent) != 0)
				menu.MenuItems.Add(new CommandMenuItem(commands, command, false, handler, context));

			foreach (IContextMenuItem item in menu.MenuItems)
				item.Menu = menu;
			return menu;
		}

		// Opens the context menu of an element at a point of the control: the element names
		// its menu command and handles the commands run from it.
		public static ContextMenu ShowContextMenu(Control parent, ICommandCollection commands, ICommandContext context, Point point)
		{
			if (commands == null || context == null)
				return null;
			string title;
			int id = context.GetCommandMenu(out title);
			int index = commands.GetCommandIndexFromID(id);
			if (index < 0)
				return null;
			ICommand command = commands.GetCommandFromIndex(index);
			ContextMenu menu = CreateMenu(parent, commands, command, null, CommandMenuFlags.None, title, context, null);
			if (menu.MenuItems.Count == 0)
			{
				menu.Dispose();
				return null;
			}
			menu.PrepareLayout();
			menu.Show(parent, point);
			return menu;
		}

		// Opens the editor container named by a menu item next to the menu.
		public static Control ShowContainer(ContextMenu menu, IContextMenuItem item, object chart)
		{
			MenuContainer container = MenuContainer.Create(item.ControlTypeName);
			if (container == null)
				return null;
			container.Initialize(chart as global::DravoTec.WinForms.Chart, menu, item, item.ID, menu.MenuContext ?? chart);
			if (!container.CanShow(chart))
				return null;
			Form popup = new Form();
			popup.FormBorderStyle = FormBorderStyle.None;
			popup.ShowInTaskbar = false;
			popup.StartPosition = FormStartPosition.Manual;
			popup.AutoSize = true;
			popup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			popup.Controls.Add(container);
			popup.Location = menu.PointToScreen(new Point(item.Location.X + item.Width, item.Location.Y));
			popup.Deactivate += delegate (object sender, System.EventArgs e)
			{
				if (popup.OwnedForms.Length > 0)
					return;
				popup.BeginInvoke(new MethodInvoker(delegate
				{
					popup.Close();
					if (!menu.IsDisposed)
						menu.CloseWithOwners();
				}));
			};
			popup.Show(menu);
			popup.Activate();
			return popup;
		}
	}
}
