/*
 * Signature for handlers of IHighlightManager.Highlighted, given sender and HighlightEventArgs.
 */
namespace DravoTec.WinForms.Internal.Highlight
{
	public delegate void HighlightEventHandler(object sender, HighlightEventArgs e);
}
