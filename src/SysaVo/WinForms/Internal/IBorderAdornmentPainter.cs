using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;

namespace SysaVo.WinForms.Internal
{
	// a border whose shape is not a plain rectangle (rounded, with shadow)
	public interface IBorderAdornmentPainter
	{
		// paints the part of r that lies outside the border shape
		void FillOutsideMargin(IGraphicsEx g, PaintInfo paintInfo, Rectangle r);

		// sets paintInfo.clippingPath to the inside of the border shape for the given part
		void GetClippingPath(IGraphicsEx g, AdornmentItem item, ref PaintInfo paintInfo, Rectangle r);
	}
}
