using System;

namespace SysaVo.WinForms.Internal
{
	// What a command event reports: a plain execution, or a drag "take" of an item.
	public enum CommandEventNotify
	{
		Execute = 0,
		Take = 1
	}

	[Flags]
	public enum CommandMenuFlags
	{
		None = 0,
		// build the menu even when the command has no visible sub-commands
		ForceContent = 1
	}

	[Flags]
	public enum CommandPaintFlags
	{
		None = 0,
		ColorStrip = 0x2,
		Icons = 0x8,
		SelectionRect = 0x20,
		RedXForDisabledCheckedIndeterminate = 0x100,
		CheckIfNoImageList = 0x8000
	}

	[Flags]
	public enum DrawItemCmdState
	{
		None = 0,
		ItemChecked = 0x8,
		HotLight = 0x20,
		ItemDisabled = 0x40,
		ItemSelected = 0x4000
	}

	// What is drawn at the right of a menu item: a button cut from a strip
	// (normal, hot), the item's plain image, or a "+" sign.
	public enum MenuItemRightImageMode
	{
		Strip = 0,
		Image = 1,
		Plus = 2
	}
}
