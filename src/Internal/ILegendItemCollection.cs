using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// A group of legend items the legend box lists (series, axis labels, sections, conditional attributes, custom items).
	public interface ILegendItemCollection
	{
		bool ShowInLegend { get; }
		bool HasKeyLegends { get; }
		IEnumerable<ILegendItem> GetItems(bool reverse, bool textOnly, bool includeHidden);
		Size GetTextExtent(IGraphicsEx gx, Font font, out bool fixedWidth, out Size keySize);
		bool GetHighlightArgs(Chart chart, int index, HighlightEventArgs args);
	}
}
