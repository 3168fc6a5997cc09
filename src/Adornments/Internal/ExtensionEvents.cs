namespace DravoTec.WinForms.Adornments.Internal
{
	// The group of an extension call: painting of the chart area, the chart itself, content (keyboard) and data.
	public enum ExtensionEvents
	{
		/// <summary>
		/// Explicit values keep each group's number fixed even if members are reordered or added.
		/// </summary>
		Chart = 0,
		Paint = 1,
		Content = 2,
		DataEvent = 3,
	}
}
