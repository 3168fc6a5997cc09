namespace DravoTec.WinForms
{
	using System;

	/// <summary>
	/// Data for the AxisScroll, AxisScrollEnd and AxisSelChanged event.
	/// </summary>
	public sealed class AxisEventArgs : EventArgs
	{
		private Axis axis;

		/// <summary>
		/// Only created inside this assembly; handlers can read the axis but cannot replace it.
		/// </summary>
		internal AxisEventArgs(Axis axis)
		{
			Axis = axis;
		}

		/// <summary>
		/// Get the axis.
		/// </summary>
		public Axis Axis { get { return axis; } private set { axis = value; } }
	}
}
