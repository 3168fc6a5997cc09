using System;

namespace SysaVo.WinForms.Internal.Vector
{
	// how a data template is fitted into the rectangle it is painted in
	[Flags]
	public enum DataTemplatePaintFlags
	{
		None = 0,
		ExactBounds = 0x1,
		WriteVectors = 0x2,
		NoScale = 0x4,
		Middle = 0x8
	}

	public enum HorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	public enum VerticalAlignment
	{
		Top,
		Center,
		Bottom
	}
}
