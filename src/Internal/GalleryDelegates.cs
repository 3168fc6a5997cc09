/*
 * Delegate types for gallery painting. A LogicalItem is passed by ref so a callback can read or
 * change it in place. Segments are given as an item array with start and end indexes, and the
 * break test compares a previous and a current item with their attributes.
 */
namespace DravoTec.WinForms.Internal
{
	public delegate int GetYPixelDelegate(ref LogicalItem item);

	public delegate void LogicalItemPainterDelegate(PaintMarkBase paint, AttributesBase attributes, ref LogicalItem item);

	public delegate void SegmentPainterDelegate(PaintMarkBase paint, AttributesBase attributes, LogicalItem[] items, int start, int end);

	public delegate bool SegmentBreakTestDelegate(PaintMarkBase paint, AttributesBase previous, AttributesBase current, LogicalItem[] items, int previousIndex, int currentIndex);
}
