namespace DravoTec.WinForms.Internal
{
	public abstract partial class PaintMarkBase
	{
		// A connected series starts a new segment where the look of its points changes: the pen (color, line,
		// border, effect) and, for the galleries that fill their segments, the fill.
		public static bool IsSegmentBreak(PaintMarkBase paint, AttributesBase previous, AttributesBase current, LogicalItem[] items, int previousIndex, int currentIndex)
		{
			if (ReferenceEquals(previous, current))
				return false;
			if (!ChartPainter.AreAttributesEqual(previous, current))
				return true;
			return (previous.typeProp & GalleryProp.NeedPen) == 0 && !ChartPainter.AreFillAttributesEqual(previous, current);
		}
	}
}
