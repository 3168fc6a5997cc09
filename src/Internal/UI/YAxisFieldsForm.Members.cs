namespace DravoTec.WinForms.Internal.UI
{
	internal partial class YAxisFieldsForm
	{
		// The menu item of the field the form edits.
		private SeriesFieldItem m_fieldItem;
	}
}
