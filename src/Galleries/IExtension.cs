namespace DravoTec.WinForms.Galleries
{
	// Marks the objects that can live in the chart's ExtensionCollection.
	public interface IExtension
	{
	}
}
