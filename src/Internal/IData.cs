namespace DravoTec.WinForms.Internal
{
	// Read side of the chart data: what the painters, scales and conditions use.
	public interface IData
	{
		IDataElement Y { get; }
		IDataElement X { get; }
		IDataElement YFrom { get; }
		int Series { get; }
		int Points { get; }
		double GetSeriesTotal(int series, out double min, out double max);
		double GetPointTotal(int point, out double min, out double max);
		ILabelCollection GetSeriesLegend();
		ILabelCollection GetValuesLegend(bool keyLabels);
		int GetPointIndex(int point);
	}
}
