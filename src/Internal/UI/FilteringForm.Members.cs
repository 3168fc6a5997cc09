namespace DravoTec.WinForms.Internal.UI
{
	internal partial class FilteringForm
	{
		// The menu item of the field whose filter the form edits.
		private FilterItem m_item;
	}
}
