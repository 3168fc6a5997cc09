/*
 * Axis style bits in a 64-bit enum, combined with OR. Hidden and Staggered are second names for
 * Hide and Show2Levels, so testing either name tests the same bit.
 */
using System;

namespace DravoTec.WinForms
{
	[Flags]
	public enum AxisStyles : long
	{
		None = 0,
		Notify = 0x1,
		Hide = 0x2,
		Hidden = Hide,
		ForceZero = 0x4,
		BreakZero = 0x8,
		Show2Levels = 0x10,
		Staggered = Show2Levels,
		Inverted = 0x20,
		HideText = 0x40,
		GridFront = 0x80,
		DoNotReset = 0x100,
		AutoMinorStep = 0x200,
		DetectArea = 0x400,
		ForceBaseline = 0x800,
		GroupLabels = 0x1000,
		NotClipped = 0x2000,
		AllowHalf = 0x4000,
		AutoCenter = 0x8000,
		AutoFirstLabel = 0x10000,
		Centered = 0x20000,
		FixRightAligned = 0x40000,
		HighlightValues = 0x80000,
		IgnoreLabels = 0x100000,
		LongTick = 0x200000,
		RotateText = 0x400000,
		RoundStep = 0x800000,
		ShowEnds = 0x1000000,
		AutoLabelLayout = 0x2000000,
		SingleLine = 0x4000000,
		/// <summary>
		/// Default combines six bits into 0x2814204.
		/// </summary>
		Default = ForceZero | AutoMinorStep | AllowHalf | AutoFirstLabel | RoundStep | AutoLabelLayout,
	}
}
