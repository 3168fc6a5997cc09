using System;

namespace DravoTec.WinForms.Internal
{
	// The design-time data of the bubble gallery: series go in pairs, a value and the size of its bubble.
	internal sealed class DesignObjectProvider : IGalleryDesign
	{
		private double min;
		private double max = 100.0;

		int IGalleryDesign.DesiredSeries
		{
			get { return -1; }
		}

		int IGalleryDesign.DesiredPoints
		{
			get { return -1; }
		}

		void IGalleryDesign.SetRange(double min, double max)
		{
			this.min = min;
			this.max = max;
		}

		// data[0] is already filled; the other series of the row get values, and every second one a size.
		void IGalleryDesign.GetRandomData(double[] data, Random random, int numPoints, int series, int numSeries)
		{
			double span = Math.Abs(this.max - this.min);
			for (int i = 1; i < data.Length; i++)
			{
				if (i % 2 == 1)
					data[i] = span * (0.1 + 0.4 * random.NextDouble());
				else
					data[i] = this.min + span * random.NextDouble();
			}
		}

		string IGalleryDesign.GetLabel(int index)
		{
			return null;
		}
	}
}
