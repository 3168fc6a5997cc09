namespace DravoTec.WinForms.Internal.UI
{
	// The drop-down of an axis section's highlight options (Tools.Commands 29566).
	internal class SectionGridLineHighlightCtrl : MenuContainer<SectionGridLineHighlightForm>
	{
	}
}
