namespace DravoTec.WinForms.Internal
{
	// Index of each statistic in SeriesStatistics' table, as AxisSection.CalculateMinIndex asks for them.
	public enum ValueKind
	{
		Median = 0,
		Mean,
		StandardDeviation,
		LowerQuartile,
		UpperQuartile,
		MedianX,
		MeanX,
		StandardDeviationX,
		LowerQuartileX,
		UpperQuartileX,
		Slope,
		Intercept,
		YAverage = Mean,
		Y2Average = MeanX
	}
}
