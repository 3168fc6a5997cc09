namespace DravoTec.WinForms.Internal.UI
{
	// The drop-down of the "3D Options" command (Tools.Commands 29495).
	internal class ThreeDOptionsCtrl : MenuContainer<ThreeDOptionsForm>
	{
	}
}
