namespace DravoTec.WinForms.Internal.UI
{
	// The drop-down of an axis section's range (Tools.Commands 29565).
	internal class SectionGridLineDataOptionCtrl : MenuContainer<SectionGridLineDataOptionForm>
	{
	}
}
