namespace DravoTec.WinForms.Internal.Highlight
{
	// The series and point a highlight state is asked for (or that a resolver fills in); -1: none, -2: any.
	public class SeriesPointInfo
	{
		private int series = -1;
		private int point = -1;
		private bool forcePoint;
		private bool inBetween;
		private bool connectedMarkers;

		public int Series
		{
			get { return series; }
			set { series = value; }
		}

		public int Point
		{
			get { return point; }
			set { point = value; }
		}

		public bool ForcePoint
		{
			get { return forcePoint; }
			set { forcePoint = value; }
		}

		public bool InBetween
		{
			get { return inBetween; }
			set { inBetween = value; }
		}

		public bool ConnectedMarkers
		{
			get { return connectedMarkers; }
			set { connectedMarkers = value; }
		}
	}
}
