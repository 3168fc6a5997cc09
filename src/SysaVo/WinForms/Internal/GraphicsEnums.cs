/*
 * Enums for drawing: gradient directions, bit flags for what a painted mark highlights, and bit
 * flags choosing which kinds of drawing are anti-aliased.
 */
using System;

namespace SysaVo.WinForms.Internal
{
	public enum GradientType
	{
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal
	}

	[Flags]
	public enum PaintMarkFlags
	{
		None = 0,
		HighlightSeries = 1,
		HighlightPoint = 2,
		HighlightMarker = 4,
		NoHighlightAttr = 8
	}

	[Flags]
	public enum SmoothFlags
	{
		None = 0,
		Lines = 0x1,
		Fill = 0x2,
		Graphics = Lines | Fill,
		Border = 0x4,
		Transform = 0x8,
		Text = 0x20,
		All = Lines | Fill | Border | Transform | Text
	}
}
