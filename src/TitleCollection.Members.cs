using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// the names the chart calls the title collection's layout, paint, hit test and search by
	internal sealed partial class TitleCollection
	{
		// adds the space of the chart titles to the plot area margins (x, y, width, height: left, top, right, bottom)
		internal void a(IGraphicsEx graphics, RepaintFlags flags, ref Rectangle margins)
		{
			LayoutTitles(graphics, flags, ref margins);
		}

		// paints the titles in the zones around the plot area
		internal void b(ChartPainter painter, Rectangle[] rects)
		{
			PaintTitles(painter, rects);
		}

		internal IHitTestElement a(ChartPainter painter, Rectangle[] rects)
		{
			return HitTest(painter, rects);
		}

		internal TitleDockable a(DockArea dock, TitleOptions options)
		{
			return FindDocked(dock, options);
		}
	}
}
