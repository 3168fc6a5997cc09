namespace DravoTec.WinForms.Internal
{
	// A legend item that carries the point attributes its marker is painted with.
	public interface ILegendItemWithAttributes : ILegendItem
	{
		PointAttributes Attributes { get; }
	}
}
