namespace DravoTec.WinForms.Internal
{
	// An axis section whose highlight state is asked for.
	public class AxisSectionTest
	{
		private readonly Axis axis;
		private readonly AxisSection section;

		public AxisSectionTest(Axis axis, AxisSection section)
		{
			this.axis = axis;
			this.section = section;
		}

		public Axis Axis
		{
			get { return axis; }
		}

		public AxisSection Section
		{
			get { return section; }
		}
	}
}
