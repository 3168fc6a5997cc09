using System;

namespace SysaVo.WinForms.Internal
{
	// the stage of a frame layout reported to the frame client
	public enum LayoutClientState
	{
		PreLayout = 0,
		Layout = 1,
		PostLayout = 2,
		LayoutPaint = 3,
		PreLayoutPaint = 4
	}

	[Flags]
	public enum TitleOptions
	{
		None = 0,
		PlotAreaOnly = 0x1,
		NeedsRender = 0x2,
		PaintedInBorder = 0x4,
		d = 0x10,
		ShowInBorder = 0x20,
		f = 0x40
	}

	[Flags]
	public enum UITrackDirection
	{
		None = 0,
		Horizontal = 0x1,
		Vertical = 0x2,
		Both = 0x3
	}

	public enum BorderTheme
	{
		None = 0,
		Flat = 1
	}

	// margins of the plot area in use; same bits as the RepaintFlags margins
	[Flags]
	public enum UsedMargins
	{
		Left = 0x4,
		Right = 0x8,
		Top = 0x10,
		Bottom = 0x20
	}
}
