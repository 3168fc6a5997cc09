using System;

namespace DravoTec.WinForms.Adornments.Internal
{
	// the part of an adornment to lay out or draw
	public enum AdornmentItem
	{
		None = 0,
		All = 1,
		Left = 2,
		Border = 3,
		Shadow = 4,
		InterShadow = 5,
		Plot = 6,
		Null = 7
	}

	[Flags]
	public enum AdornmentFlags
	{
		None = 0,
		NoBars = 0x1,
		Border = 0x2,
		DrawBorder = 0x4,
		NeedsBackgroundRecalc = 0x8,
		Handled = 0x10,
		Painted = 0x20
	}
}
