using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms
{
	public sealed partial class AxisX
	{
		// Position of a point on an axis of point indexes: point p (from 0) is at p + 1, its category runs from
		// p + 0.5 to p + 1.5; centred galleries put their point in its middle, the others get the category start.
		internal double GetPointValue(int point, bool centered)
		{
			return centered ? point + 1.0 : point + 0.5;
		}

		internal int PixelX(ScaleInfoBase scaleInfo, AxisScale scale, double value)
		{
			return ToAbsolutePosition(scaleInfo, scale, value);
		}

		public sealed partial class AxisBindings
		{
			// Binds the axis labels to a data field (the chart asks for the data again).
			internal void BindLabel(DataField dataField)
			{
				Label = dataField;
				// With no ambient yet, the binding is only stored; otherwise the chart is asked
				// for a data bind and a new layout, applied to all.
				if (m_ambient != null)
					m_ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.DataBind | RepaintFlags.ApplyToAll);
			}
		}
	}
}
