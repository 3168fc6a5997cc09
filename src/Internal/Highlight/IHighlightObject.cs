/*
 * Decides from chart, context data and event args whether it is highlighted.
 */
using DravoTec.WinForms;

namespace DravoTec.WinForms.Internal.Highlight
{
	public interface IHighlightObject
	{
		bool IsHighlight(Chart chart, object contextData, HighlightEventArgs args);
	}
}
