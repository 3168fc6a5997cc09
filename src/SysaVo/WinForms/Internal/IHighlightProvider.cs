using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	// What HighlightController asks of the control whose items it highlights.
	internal interface IHighlightProvider
	{
		// Whether highlighting is on now.
		bool IsHighlightEnabled();

		// The tooltip text of the item at the point, the expander of its macros and the item itself.
		string GetToolTipText(Point point, out FormatStringExpander.MacroExpanderDelegate resolver, out object target);

		// The bounds of the item, to place the tooltip.
		Rectangle GetItemBounds(object target);

		// Clears the highlight.
		void ClearHighlight();
	}
}
