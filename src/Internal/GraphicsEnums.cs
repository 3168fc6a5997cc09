using System;

namespace DravoTec.WinForms.Internal
{
	public enum ClippingMember
	{
		YValues,
		YFromValues
	}

	[Flags]
	public enum ClippingZones
	{
		None = 0,
		/// <summary>
		/// One bit per edge, so a point beyond a corner carries two. IsClippedBreak ANDs two
		/// points' zones to find a shared edge.
		/// </summary>
		Left = 1,
		Top = 2,
		Right = 4,
		Bottom = 8
	}

	[Flags]
	public enum DrawTextStyles
	{
		SingleLine = 1,
		WordBreak = 2,
		NoClipping = 4,
		RichText = 8,
		RightAlignBug = 16
	}

	public enum ElementColor
	{
		Background,
		AlternateBackground,
		AxesAndGridlines,
		AxesAlternate,
		Axis,
		AxisShady,
		AxisLabels,
		AxisSections,
		BackDataArea,
		BaseArea,
		Border,
		BorderLight,
		CustomGridLines,
		DataArea,
		DataBackground,
		HighlightBackText,
		HighlightBorder,
		HighlightText,
		LegendBackground,
		LegendText,
		PointLabels,
		ScrollBar,
		ScrollBar3D,
		TitlesBack,
		TitlesFore
	}

	// the faces of a solid to paint; the low four bits are left to the BorderEffect the galleries add in
	[Flags]
	public enum Face
	{
		Front = 0x10,
		Back = 0x20,
		Left = 0x40,
		Right = 0x80,
		Top = 0x100,
		Bottom = 0x200,
		/// <summary>
		/// All is 0x3F0, the six faces only. NoShadows and SoftEdges are options and stay out of
		/// it.
		/// </summary>
		All = Front | Back | Left | Right | Top | Bottom,
		NoShadows = 0x400,
		SoftEdges = 0x800
	}

	public enum FillMode
	{
		Solid = 0,
		Gradient = 1,
		Pattern = 2,
		Monochrome = 3
	}

	[Flags]
	public enum Flag3D
	{
		None = 0,
		Horizontal = 1,
		InternalBorder = 2,
		NoShadow = 4
	}

	public enum MarkerShape
	{
		None = 0,
		Rect = 1,
		Circle = 2,
		Triangle = 3,
		Diamond = 4,
		Marble = 5,
		HorizontalLine = 6,
		VerticalLine = 7,
		Cross = 8,
		InvertedTriangle = 9,
		X = 10,
		Picture = 11,
		Many = 12,
		Template = 13
	}

	[Flags]
	public enum MarkerStyle
	{
		None = 0,
		Hollow = 1
	}

	// the paint flags of Chart.Paint; they go on to the frame as PaintBar flags of the same values
	[Flags]
	public enum PaintStyles
	{
		None = 0,
		Print = 0x1000
	}

	[Flags]
	public enum RepaintFlags
	{
		None = 0,
		/// <summary>
		/// Empty is a second name for None (0).
		/// </summary>
		Empty = 0,
		Invalidate = 0x1,
		SizeChanged = 0x2,
		LeftMargin = 0x4,
		RightMargin = 0x8,
		TopMargin = 0x10,
		BottomMargin = 0x20,
		/// <summary>
		/// Left, Right, Top and Bottom are aliases of the margin flags, not extra bits.
		/// </summary>
		Left = LeftMargin,
		Right = RightMargin,
		Top = TopMargin,
		Bottom = BottomMargin,
		Margins = LeftMargin | RightMargin | TopMargin | BottomMargin,
		RecalcLayout = 0x40,
		RecalcScale = 0x80,
		DataBind = 0x100,
		ApplyToAll = 0x200,
		CommandsOther = 0x400,
		CommandsAxis = 0x800,
		Commands3D = 0x1000,
		CommandsGallery = 0x2000,
		CommandsAll = CommandsOther | CommandsAxis | Commands3D | CommandsGallery,
		RefreshSpecialObjects = 0x4000,
		LegendBox = 0x8000,
		InvalidateFrame = 0x10000,
		Update3D = 0x20000,
		DataGrid = 0x40000,
		AttributesChanged = 0x80000,
		ReorderSeries = 0x100000,
		GalleryCheck = 0x200000,
		ToolBar = 0x400000,
		MenuBar = 0x800000,
		ReloadDesignTimeData = 0x1000000,
		RecalcConditions = 0x2000000,
		OverlayItems = 0x4000000,
		NoDirty = 0x8000000,
		DrawingViewports = 0x10000000,
		Axes = 0x20000000,
		/// <summary>
		/// RecalcLayoutFull is 0xFC (layout, all four margins and scale).
		/// </summary>
		RecalcLayoutFull = RecalcLayout | Margins | RecalcScale,
		/// <summary>
		/// InvalidateAll is 0xC58001: the control, frame, legend box, data grid, toolbar and menu
		/// bar.
		/// </summary>
		InvalidateAll = Invalidate | InvalidateFrame | LegendBox | DataGrid | ToolBar | MenuBar
	}
}
