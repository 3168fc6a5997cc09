namespace DravoTec.WinForms.Internal.Highlight
{
	// An axis (and the value on it) whose highlight state is asked for; a resolver fills in the value.
	public class AxisValue
	{
		private Axis axis;
		private double value;

		public AxisValue(Axis axis)
		{
			this.axis = axis;
		}

		public Axis Axis
		{
			get { return axis; }
			set { axis = value; }
		}

		public double Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}
}
