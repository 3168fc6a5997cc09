using System;

namespace DravoTec.WinForms.Adornments.Internal
{
	// how the frame lays out its bars and client
	[Flags]
	public enum LayoutFlag
	{
		FullLayout = 0x1,
		NoVisible = 0x2,
		Interactive = 0x4,
		BuiltinBorder = 0x8,
		Print = 0x10,
		PrintLike = 0x20,
		ClientImage = 0x40,
		IgnoreBars = 0x80
	}
}
