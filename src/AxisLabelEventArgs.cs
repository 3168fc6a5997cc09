namespace DravoTec.WinForms
{
	using System;

	/// <summary>
	/// Data for the AxisLabel event.
	/// </summary>
	public sealed class AxisLabelEventArgs : EventArgs
	{
		private string text;
		private bool textChanged;
		private Axis axis;

		internal AxisLabelEventArgs(Axis axis, string text)
		{
			Axis = axis;
			// Writes the field directly so the initial text does not count as a change; only a
			// handler's write to Text sets TextChanged.
			this.text = text;
		}

		internal bool TextChanged { get { return textChanged; } private set { textChanged = value; } }

		/// <summary>
		/// Get the Axis.
		/// </summary>
		public Axis Axis { get { return axis; } private set { axis = value; } }
		
		/// <summary>
		/// Change the label.
		/// </summary>
		public string Text { get { return text; } set { text = value; TextChanged = true; } }
	}
}
