using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	// a chart element painted in its own rectangle
	public interface IUIObjPaint
	{
		Rectangle Bounds { get; }
	}
}
