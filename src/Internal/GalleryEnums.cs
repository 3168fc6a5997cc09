/*
 * Defines the flag and value enums shared by gallery painting: attributes that differ between
 * series, bar options, bar shapes, stacking mode and state, logical item state, and pyramid
 * styles.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	// Which attributes differ between series (the global multiMask); 39 flags, so the enum is 64-bit.
	[Flags]
	public enum MultiFlag : long
	{
		None = 0,
		BarShape = 1L << 0,
		MarkerShape = 1L << 1,
		MarkerSize = 1L << 2,
		Picture = 1L << 3,
		Volume = 1L << 4,
		BorderWidth = 1L << 5,
		BorderStyle = 1L << 6,
		BorderColor = 1L << 7,
		PointLabelAlignment = 1L << 8,
		PointLabelAngle = 1L << 9,
		FillMode = 1L << 10,
		BorderEffect = 1L << 11,
		Color = 1L << 12,
		BkColor = 1L << 13,
		Link = 1L << 14,
		MarkerStep = 1L << 15,
		Stacked = 1L << 16,
		AxisY = 1L << 17,
		AxisX = 1L << 18,
		Gallery = 1L << 19,
		Pattern = 1L << 20,
		Visible = 1L << 21,
		Border = 1L << 22,
		PointLabels = 1L << 23,
		SeparateSlice = 1L << 24,
		PointLabelTextColor = 1L << 25,
		PointLabelBackColor = 1L << 26,
		PointLabelBorderColor = 1L << 27,
		PointLabelBorderWidth = 1L << 28,
		PointLabelFont = 1L << 29,
		Tag = 1L << 30,
		/// <summary>
		/// Written as 1L so it stays a positive long; an int 1 &lt;&lt; 31 would be negative and
		/// would sign-extend into the upper bits.
		/// </summary>
		Text = 1L << 31,
		LineCap = 1L << 32,
		InternalBorder = 1L << 33,
		MarkerFont = 1L << 34,
		MarkerWidth = 1L << 35,
		MarkerStyle = 1L << 36,
		SeriesOrder = 1L << 37,
		SingleColor = 1L << 38,
	}

	[Flags]
	public enum BarFlags
	{
		None = 0,
		New = 0x1,
		Compact = 0x2,
		CompactPaint = 0x4,
		PlotAreaOnly = 0x8,
		SupportTitles = 0x10,
		Resizeable = 0x20,
		InteractiveOnly = 0x40,
		InternalLine = 0x80,
		PaintBackground = 0x100,
	}

	public enum BarShape
	{
		Rectangle = 0,
		Cylinder = 1,
		Pyramid = 2,
		Cone = 3,
	}

	/// <summary>
	/// Stacked is a plain choice, not flags: Stacked100 is its own value, not Normal combined with
	/// anything.
	/// </summary>
	public enum Stacked
	{
		No = 0,
		Normal = 1,
		Stacked100 = 2,
	}

	/// <summary>
	/// These bits combine; for example, SomethingBelow | SomethingAbove is 0x3.
	/// </summary>
	[Flags]
	public enum SeriesStackedFlags
	{
		None = 0,
		SomethingBelow = 0x1,
		SomethingAbove = 0x2,
		Counted = 0x4,
	}

	/// <summary>
	/// The bits combine with | and are tested with &amp;; for example, ClippedX | ClippedY is 0xC0.
	/// </summary>
	[Flags]
	public enum LogicalItemFlags
	{
		None = 0,
		HiddenData = 0x1,
		BeginMarker = 0x2,
		EndMarker = 0x4,
		IsHidden = 0x8,
		ForceBreak = 0x10,
		IsEndMarker = 0x20,
		ClippedX = 0x40,
		ClippedY = 0x80,
		ClippedYFrom = 0x100,
		SegmentHiddenData = 0x200,
		SegmentBeginMarker = 0x400,
		SegmentEndMarker = 0x800,
		SegmentHasClippedXItems = 0x1000,
		SegmentHasClippedYItems = 0x2000,
		SegmentHasClippedYFromItems = 0x4000,
	}

	public enum PyramidStyle
	{
		UprightPyramid = 0,
		InvertedPyramid = 1,
		UprightCone = 2,
		InvertedCone = 3,
		Funnel = 4,
	}
}
