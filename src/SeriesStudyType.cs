/*
 * Lists the studies a series can carry, each with a fixed number.
 */
namespace DravoTec.WinForms
{
	public enum SeriesStudyType
	{
		None = 0,
		LinearRegression = 1,
		RateOfChange = 2,
		MovingAverage7 = 3,
		MovingAverage30 = 4,
		MovingAverage50 = 5,
		Custom = 6,
	}
}
