namespace DravoTec.WinForms
{
	// The short names the axis painter calls the section walk by.
	internal partial class AxisSectionCollection
	{
		internal void a(bool reversed)
		{
			Reset(reversed);
		}

		internal void a(AxisPaintState state)
		{
			RestoreStyle(state);
		}

		internal AxisSection a(ChartPainter painter, Axis axis, bool major, double value, ref AxisPaintState state)
		{
			return ResolveSectionStyle(painter, axis, major, value, ref state);
		}
	}
}
