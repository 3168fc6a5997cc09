namespace DravoTec.WinForms.Internal
{
	public abstract partial class PaintMarkBase
	{
		// A straight-clipped line also breaks where both ends of a segment lie beyond the same edge of the plot area.
		public static bool IsClippedBreak(PaintMarkBase paint, AttributesBase previous, AttributesBase current, LogicalItem[] items, int previousIndex, int currentIndex)
		{
			if (IsSegmentBreak(paint, previous, current, items, previousIndex, currentIndex))
				return true;
			ClippingInfo previousInfo = items[previousIndex].GetClippingInfo(ClippingMember.YValues);
			ClippingInfo currentInfo = items[currentIndex].GetClippingInfo(ClippingMember.YValues);
			// If either end has no clipping info, they can share no edge, so the segment does not
			// break.
			if (previousInfo == null || currentInfo == null)
				return false;
			// Both ends beyond Top (2 & 2) break the line. Top and Bottom (2 & 8 = 0) keep the
			// segment.
			return (previousInfo.zones & currentInfo.zones) != ClippingZones.None;
		}

		// A curve (a line only, never filled) breaks only where its pen changes.
		public static bool IsCurveBreak(PaintMarkBase paint, AttributesBase previous, AttributesBase current, LogicalItem[] items, int previousIndex, int currentIndex)
		{
			// The same attributes object means the same pen, so no comparison is needed.
			if (ReferenceEquals(previous, current))
				return false;
			return !ChartPainter.AreAttributesEqual(previous, current);
		}
	}
}
