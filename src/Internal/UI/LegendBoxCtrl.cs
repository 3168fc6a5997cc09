/*
 * Closes the generic MenuContainer over LegendBoxForm and adds no members of its own.
 */
namespace DravoTec.WinForms.Internal.UI
{
	internal class LegendBoxCtrl : MenuContainer<LegendBoxForm>
	{
	}
}
