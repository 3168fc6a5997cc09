using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	public sealed partial class AxisX
	{
		// Position of a point on an axis of point indexes: the middle of its category.
		internal double GetPointValue(int point, bool centered)
		{
			return point + 0.5;
		}

		internal int PixelX(ScaleInfoBase scaleInfo, AxisScale scale, double value)
		{
			return ToAbsolutePosition(scaleInfo, scale, value);
		}
	}
}
