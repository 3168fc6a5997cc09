using System.Drawing;
using SysaVo.WinForms.Internal.Vector;

namespace SysaVo.WinForms.Internal
{
	// how a template is being painted: the mapping of template units to the device, the opacity and the flags
	public class ShapePaintInfo
	{
		public float ScaleX = 1;
		public float ScaleY = 1;
		public float OffsetX;
		public float OffsetY;
		public float Opacity = 1;
		public DataTemplatePaintFlags Flags;

		public PointF Map(float x, float y)
		{
			return new PointF(this.OffsetX + x * this.ScaleX, this.OffsetY + y * this.ScaleY);
		}

		public RectangleF Map(RectangleF rect)
		{
			PointF p = Map(rect.X, rect.Y);
			return new RectangleF(p.X, p.Y, rect.Width * this.ScaleX, rect.Height * this.ScaleY);
		}
	}
}
