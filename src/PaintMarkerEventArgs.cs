namespace DravoTec.WinForms
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Data for the PaintMarker event.
	/// </summary>
	public sealed class PaintMarkerEventArgs : EventArgs
	{
		/// <summary>
		/// Series and Point are indexes, not objects; handlers look up the data themselves.
		/// </summary>
		private int series;
		private int point;
		private Graphics graphics;
		/// <summary>
		/// Held by value, so a handler cannot move the marker through this property.
		/// </summary>
		private Point position;
		/// <summary>
		/// Starts false; setting it true marks the marker as custom rendered.
		/// </summary>
		private bool handled;

		internal PaintMarkerEventArgs(Graphics graphics, int series, int point, Point position)
		{
			Graphics = graphics;
			Series = series;
			Point = point;
			Position = position;
		}

		/// <summary>
		/// The series that owns the point.
		/// </summary>
		public int Series { get { return series; } private set { series = value; } }

		/// <summary>
		/// The series point index for the point.
		/// </summary>
		public int Point { get { return point; } private set { point = value; } }

		/// <summary>
		/// Get the graphics object.
		/// </summary>
		public Graphics Graphics { get { return graphics; } private set { graphics = value; } }

		/// <summary>
		/// Position of marker.
		/// </summary>
		public Point Position { get { return position; } private set { position = value; } }

		/// <summary>
		/// Get/set if handled (custom rendered).
		/// </summary>
		public bool Handled { get { return handled; } set { handled = value; } }
	}
}
