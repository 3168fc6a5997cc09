using System.Drawing;
using System.Drawing.Drawing2D;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Adornments.Internal
{
	// what a bar or frame is painting: the graphics, the parts asked for and the rectangles they go in
	public struct PaintInfo
	{
		public IGraphicsEx gx;
		public PaintBar paintBar;
		public AdornmentInfo adornmentInfo;
		public IAdornment adornment;
		public IAdornment adornmentBack;
		public Rectangle r;
		public Rectangle rClient;
		public Rectangle rMain;
		public GraphicsPath clippingPath;
	}
}
