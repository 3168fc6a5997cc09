/*
 * Bit flags of series attributes; they combine, and HideSeries makes Radar skip a series.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	public enum AttributesFlags
	{
		None = 0,
		Show3D = 0x1,
		NoBorders = 0x2,
		Cluster = 0x4,
		EachBar = 0x8,
		Horizontal = 0x10,
		HideSeries = 0x20,
		InternalBorder = 0x40,
		UseBorderForLines = 0x80
	}
}
