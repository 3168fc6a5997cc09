using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	// A part of the chart (legend box, data grid, ...) that finds the element under a point.
	public interface IHitTest
	{
		IHitTestElement HitTest(Point point);
	}
}
