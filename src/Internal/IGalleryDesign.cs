using System;

namespace DravoTec.WinForms.Internal
{
	// What a gallery asks of the random (design-time) data: how many series and points and which values.
	public interface IGalleryDesign
	{
		int DesiredSeries { get; }
		int DesiredPoints { get; }
		void SetRange(double min, double max);
		void GetRandomData(double[] data, Random random, int numPoints, int series, int numSeries);
		string GetLabel(int index);
	}
}
