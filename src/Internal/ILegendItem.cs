namespace DravoTec.WinForms.Internal
{
	// One line of the legend box: its text, its key and the attributes its marker is painted with.
	public interface ILegendItem
	{
		int Index { get; }
		ILegendItemCollection Collection { get; }
		LegendItemReference Parent { get; }
		string LegendText { get; }
		string KeyText { get; }
		bool ContinousMarker { get; }
		AttributesBase GetAttributes(PaintMarkBase paintMark);
		bool ShouldDrawLine(AttributesBase attributes);
	}
}
