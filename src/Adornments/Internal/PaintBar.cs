using System;

namespace DravoTec.WinForms.Adornments.Internal
{
	// what a paint pass of the frame and its bars draws
	[Flags]
	public enum PaintBar
	{
		Normal = 0,
		Client = 0x1,
		// the backgrounds, the frame's own included, which the frame paints under NoPaint
		Background = 0x2 | NoPaint,
		Fixed = 0x4,
		Docked = 0x8,
		Border = 0x10,
		Shadow = 0x20,
		Bars = 0x40,
		NoBackgrounds = 0x80,
		OnlyEdge = 0x100,
		NoPaint = 0x200,
		FillOutside = 0x400,
		NoParts = 0x800,
		Print = 0x1000,
		NoMetafile = 0x2000,
		Interactive = 0x4000,
		UseIABack = 0x8000,
		UsePenIBack = 0x10000,
		OnlyClient = 0x20000,
		NotInteractive = 0x40000,
		CalledByChart = 0x80000,
		HighlightEnabled = 0x100000,
		InnerShadowEnabled = 0x200000,
		Adornments = Client | Docked | Bars,
		AxisLabels = 0x800000,
		ChartArea = 0x1000000,
		DoubleBufferDisable = 0x2000000,
		EmptyPageWhenNoData = 0x4000000,
		Frame = 0x8000000,
		Immediate = 0x10000000,
		PreviewPaletteMode = 0x20000000
	}
}
