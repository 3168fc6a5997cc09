/*
 * Tests a mouse point on a chart to decide whether to highlight.
 */
using System.Drawing;

using DravoTec.WinForms;

namespace DravoTec.WinForms.Internal.Highlight
{
	public interface IHighlightSource
	{
		bool IsHighlight(Chart chart, Point ptMouse, HighlightEventArgs args);
	}
}
