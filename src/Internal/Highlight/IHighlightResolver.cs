/*
 * Gives per-item highlight state and highlight ability, like the manager's queries, plus event
 * args and key handling.
 */
using DravoTec.WinForms;

namespace DravoTec.WinForms.Internal.Highlight
{
	public interface IHighlightResolver
	{
		HighlightState GetState(HighlightType itemType, object item);
		Highlightable CanHighlight(HighlightType itemType, object item);
		HighlightingEventArgs GetHighlightingEventArgs();
		bool OnKey();
	}
}
