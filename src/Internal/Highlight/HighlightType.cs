/*
 * Kinds of chart item whose highlight state can be queried; GridPaintState uses SeriesPoint.
 */
namespace DravoTec.WinForms.Internal.Highlight
{
	public enum HighlightType
	{
		Series = 0,
		Point = 1,
		SeriesPoint = 2,
		Axis = 3,
		AxisValue = 4,
		AxisSection = 5,
		AxisSectionText = 6,
		Attributes = 7,
		CustomGridLine = 8,
		Pane = 9,
		Unknown = 10
	}
}
