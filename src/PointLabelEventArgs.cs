namespace DravoTec.WinForms
{
	using System;

	/// <summary>
	/// Data for the PointLabel event.
	/// </summary>
	public sealed class PointLabelEventArgs : EventArgs
	{
		private string text;
		private bool textChanged;
		private int series;
		private int point;
		/// <summary>
		/// Independent of TextChanged, so a handler may change the text, handle the label, or both.
		/// </summary>
		private bool handled;
		private Axis axis;

		internal PointLabelEventArgs(string text, int series, int point, Axis axis)
		{
			// Writes the field directly so the incoming text is not reported as changed.
			this.text = text;
			Series = series;
			Point = point;
			Axis = axis;
		}

		/// <summary>
		/// Set by any assignment to Text, even of an identical string, and never cleared; only code
		/// in this assembly reads it.
		/// </summary>
		internal bool TextChanged { get { return textChanged; } private set { textChanged = value; } }
		
		/// <summary>
		/// The series that owns the label, may be the Secondary series.
		/// </summary>
		public int Series { get { return series; } private set { series = value; } }
		
		/// <summary>
		/// The series point index for the label.
		/// </summary>
		public int Point { get { return point; } private set { point = value; } }

		/// <summary>
		/// Get/set if label is handled (custom rendered).
		/// </summary>
		public bool Handled { get { return handled; } set { handled = value; } }
		
		/// <summary>
		/// Get the <see cref="Axis"/> to be ascociated with the label.
		/// </summary>
		public Axis Axis { get { return axis; } private set { axis = value; } }
		
		/// <summary>
		/// Get/set the text of the label.
		/// </summary>
		public string Text { get { return text; } set { text = value; TextChanged = true; } }
	}
}
