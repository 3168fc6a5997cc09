using System;

namespace DravoTec.WinForms
{
	// Raised for each painted point: Attributes is the index of the ConditionalAttributes that applies (-1: none).
	public sealed class ConditionalAttributesEventArgs : EventArgs
	{
		private int series;
		private int point;
		private int attributes;

		public ConditionalAttributesEventArgs(int series, int point)
		{
			this.series = series;
			this.point = point;
			this.attributes = -1;
		}

		public int Series
		{
			get { return this.series; }
			set { this.series = value; }
		}

		public int Point
		{
			get { return this.point; }
			set { this.point = value; }
		}

		public int Attributes
		{
			get { return this.attributes; }
			set { this.attributes = value; }
		}
	}
}
