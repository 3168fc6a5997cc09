using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms
{
	public sealed partial class AxisX
	{
		// Position of a point on an axis of point indexes: the middle of its category.
		// A category runs from its index to the next one: centred galleries put their point in its middle.
		internal double GetPointValue(int point, bool centered)
		{
			return centered ? point + 0.5 : point;
		}

		internal int PixelX(ScaleInfoBase scaleInfo, AxisScale scale, double value)
		{
			return ToAbsolutePosition(scaleInfo, scale, value);
		}

		public sealed partial class AxisBindings
		{
			// Binds the axis labels to a data field (the chart asks for the data again).
			internal void b(DataField dataField)
			{
				Label = dataField;
				if (m_ambient != null)
					m_ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.DataBind | RepaintFlags.ApplyToAll);
			}
		}
	}
}
