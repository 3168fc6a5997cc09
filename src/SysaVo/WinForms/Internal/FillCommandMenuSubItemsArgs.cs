using System.Collections.Generic;

namespace SysaVo.WinForms.Internal
{
	// Handed to a command's FillMenuSubItemsDelegate: the list to fill and the element the menu is for.
	public class FillCommandMenuSubItemsArgs
	{
		private readonly IList<IContextMenuItem> menuItems;
		private readonly object context;

		public FillCommandMenuSubItemsArgs(IList<IContextMenuItem> menuItems, object context)
		{
			this.menuItems = menuItems;
			this.context = context;
		}

		public IList<IContextMenuItem> MenuItems { get { return this.menuItems; } }
		public object Context { get { return this.context; } }
	}
}
