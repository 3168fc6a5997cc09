using System;

namespace DravoTec.WinForms.Internal
{
	// The values the first commit's literals read: a pane's Y axes are painted with 2079 (b|c|d|e|f|i, the X axes' parts)
	// or 2048 (i), and a title hit clears 0x2000 (a).
	[Flags]
	internal enum AxisPartFlags
	{
		None = 0,
		a = 0x2000,
		b = 0x2,
		c = 0x4,
		Labels = 0x8,
		Title = 0x10,
		/// <summary>
		/// CustomGridLines holds the lowest bit even though it is listed later; the masks depend on
		/// the values, not the order.
		/// </summary>
		CustomGridLines = 0x1,
		InterlacedScales = 0x40,
		h = 0x80,
		SecondPass = 0x100,
		ScaleHit = 0x200,
		TitleHit = 0x400,
		FirstPass = 0x800,
		ScrollBarHit = 0x1000,
	}

	internal static class AxisProperty
	{
		public const int LineSpacing = 14;
		public const int MaxSizePercentage = 15;
		public const int LabelTrimming = 16;
		public const int PixelsPerUnit = 22;
		public const int ZoomMaxLimitInPixels = 23;
		public const int MarginFromMin = 27;
		public const int MarginFromMax = 28;
	}

	// Index of each statistic in AllSeriesCalculator's results, as AxisSection.CalculateMinIndex asks for them.
	internal enum AxisCollection2
	{
		/// <summary>
		/// Indexes run from 0: the Y statistics are 0 to 4 and the Y2 ones are 5 to 9, so each Y2
		/// entry is its Y entry plus 5.
		/// </summary>
		YStdDev,
		YQ1,
		YQ3,
		YMedian,
		YAverage,
		Y2StdDev,
		Y2Q1,
		Y2Q3,
		Y2Median,
		Y2Average,
	}
}
