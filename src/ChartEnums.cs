/*
 * Chart-wide options and choices. ChartStyles and RandomDataStyles are bit flags combined with OR,
 * and in ChartStyles, ContextMenus shares MenusOnDemand's bit. Gallery numbers the chart types
 * from 1, with None as 0.
 */
using System;

namespace DravoTec.WinForms
{
	[Flags]
	public enum ChartStyles
	{
		None = 0,
		Monochrome = 0x1,
		ToolTips = 0x2,
		Crosshairs = 0x4,
		View3D = 0x8,
		OnlyChart = 0x10,
		PaintNoChart = 0x20,
		ArrowCursor = 0x40,
		CompressEqualX = 0x80,
		ForceDataDriven = 0x100,
		HideZLabels = 0x200,
		MenusOnDemand = 0x400,
		ContextMenus = MenusOnDemand,
		NoTextSmoothing = 0x800,
		IndependentScrollBars = 0x1000,
		ScrollBars = 0x4000,
		AllowScroll = 0x20000,
		DoubleBuffer = 0x40000,
		PointIndicators = 0x80000,
		ExportXValues = 0x100000,
		ToolTipText = 0x800000,
		/// <summary>
		/// Default turns on eight styles, value 0x9E4402; View3D, Monochrome and the other styles
		/// not listed start off.
		/// </summary>
		Default = ToolTips | MenusOnDemand | ScrollBars | AllowScroll | DoubleBuffer | PointIndicators | ExportXValues | ToolTipText,
	}

	public enum DrillDownDirection
	{
		Down = 0,
		Up = 1,
	}

	public enum DrillDownType
	{
		None = 0,
		InPlace = 1,
	}

	[Flags]
	public enum RandomDataStyles
	{
		None = 0,
		XValues = 0x1,
		FromValues = 0x2,
		NegativeValues = 0x4,
		Labels = 0x8,
		Disabled = 0x10,
	}

	public enum Gallery
	{
		None = 0,
		Lines = 1,
		Bar = 2,
		Area = 3,
		Scatter = 4,
		Pie = 5,
		Curve = 6,
		Pareto = 7,
		Step = 8,
		HighLowClose = 9,
		Surface = 10,
		Radar = 11,
		Cube = 12,
		Doughnut = 13,
		Pyramid = 14,
		Bubble = 15,
		OpenHighLowClose = 16,
		Candlestick = 17,
		Contour = 18,
		CurveArea = 19,
		Gantt = 20,
	}

	public enum PersonalizeAction
	{
		Save = 0,
		Load = 1,
		RestoreDefault = 2,
	}
}
