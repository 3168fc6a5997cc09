/*
 * Callback that receives EditableListEventArgs and no sender argument.
 */
namespace DravoTec.WinForms.Internal.UI
{
	public delegate void EditableListEventHandler(EditableListEventArgs args);
}
