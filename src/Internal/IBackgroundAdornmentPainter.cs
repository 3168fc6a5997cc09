using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms.Internal
{
	// a background that can give the brush it fills with
	public interface IBackgroundAdornmentPainter
	{
		Brush BuildBrush(Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo, out Brush brush);
	}
}
