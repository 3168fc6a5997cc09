namespace DravoTec.WinForms.Internal.UI
{
	// The container of the sorting menu items: they sort on click and open no option form.
	internal sealed class SortingContainer : MenuContainer
	{
		public SortingContainer()
		{
		}
	}
}
