namespace DravoTec.WinForms.Internal
{
	// Index of each statistic in SeriesStatistics' table.
	public enum ValueKind
	{
		YAverage = 0,
		Y2Average,
		Mean,
		MeanX,
		StandardDeviation,
		StandardDeviationX,
		Slope,
		Intercept,
		Median,
		MedianX,
		LowerQuartile,
		LowerQuartileX,
		UpperQuartile,
		UpperQuartileX
	}
}
