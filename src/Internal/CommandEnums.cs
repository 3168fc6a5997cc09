using System;

namespace DravoTec.WinForms.Internal
{
	public enum ButtonStyles
	{
		None = 0,
		Flat = 1,
		Popup = 2
	}

	[Flags]
	public enum CommandStates
	{
		None = 0,
		Enabled = 0x1,
		Checked = 0x2,
		Visible = 0x4,
		// the command fires repeatedly while its button is held down
		Repeat = 0x8
	}

	[Flags]
	public enum CommandStyle
	{
		None = 0,
		// the command opens a drop-down with sub-commands instead of executing
		HasSubItems = 0x1,
		// the command belongs to a radio group: it reports the group's first id and its offset
		RadioGroup = 0x2,
		// the command is a toggle (shows a check mark)
		Toggle = 0x4,
		// the command picks one palette color (the color index is the sub-id)
		ColorPicker = 0x8,
		Separator = 0x10
	}

	// The keyboard messages an extension may handle.
	public enum IKeyboardXMethod
	{
		KeyDown = 0,
		KeyUp = 1,
		KeyPress = 2
	}
}
