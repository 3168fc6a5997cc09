namespace DravoTec.WinForms
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Data for the CustomPaint event.
	/// </summary>
	public sealed class CustomPaintEventArgs : EventArgs
	{
		/// <summary>
		/// Starts false; a handler sets it to skip standard rendering.
		/// </summary>
		private bool handled;
		private int width;
		private int height;
		private Graphics graphics;

		/// <summary>
		/// Width and height are passed in separately and are not read back from the graphics
		/// object.
		/// </summary>
		internal CustomPaintEventArgs(Graphics graphics, int width, int height)
		{
			Width = width;
			Height = height;
			Graphics = graphics;
		}
		
		/// <summary>
		/// Prevent standard rendering.
		/// </summary>
		public bool Handled { get { return handled; } set { handled = value; } }

		/// <summary>
		/// Control width.
		/// </summary>
		public int Width { get { return width; } private set { width = value; } }

		/// <summary>
		/// Control height.
		/// </summary>
		public int Height { get { return height; } private set { height = value; } }

		/// <summary>
		/// Get the graphics object.
		/// </summary>
		public Graphics Graphics { get { return graphics; } private set { graphics = value; } }
	}
}
