namespace DravoTec.WinForms
{
	// Its namespace is the prefix of the chart's embedded resources (Chart.GetResourceFullName).
	internal sealed class ResourceAnchor
	{
		private ResourceAnchor()
		{
		}
	}
}
