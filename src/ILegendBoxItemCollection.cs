namespace DravoTec.WinForms
{
	// Public face of a collection the legend box lists; LegendBox.ItemAttributes keys its attributes by it.
	public interface ILegendBoxItemCollection
	{
	}
}
