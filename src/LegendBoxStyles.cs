using System;

namespace DravoTec.WinForms
{
	// LegendBox.Style: ShowMenu shows the legend box context menu; HidePartial leaves out a row that does not fit
	// entirely; Wordbreak wraps the item texts; RightAlign lays the items out right to left.
	[Flags]
	public enum LegendBoxStyles
	{
		None = 0,
		ShowMenu = 0x1,
		HidePartial = 0x2,
		Wordbreak = 0x4,
		RightAlign = 0x8
	}
}
