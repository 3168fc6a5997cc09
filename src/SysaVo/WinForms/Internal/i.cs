using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	// What HighlightController asks of the control whose items it highlights (obfuscated name).
	internal interface i
	{
		// Whether highlighting is on now.
		bool a();

		// The tooltip text of the item at the point, the expander of its macros and the item itself.
		string a(Point point, out FormatStringExpander.MacroExpanderDelegate resolver, out object target);

		// The bounds of the item, to place the tooltip.
		Rectangle a(object target);

		// Clears the highlight.
		void b();
	}
}
