using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A scale whose pixels are proportional to its values.
	public class LinearAxisScale : AxisScale
	{
		public LinearAxisScale()
		{
		}

		public LinearAxisScale(IAmbient ambient)
			: base(ambient)
		{
		}

		public override string ToString()
		{
			return "Linear scale";
		}
	}
}
