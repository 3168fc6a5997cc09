/*
 * One value array of the chart data, indexed by series and point, or by point alone.
 */
namespace DravoTec.WinForms.Internal
{
	public interface IDataElement
	{
		double this[int series, int point] { get; set; }
		double this[int point] { get; set; }
		bool HasData { get; }
		bool Shared { get; }
		int GetMinIndex(int series);
		int GetMaxIndex(int series);
	}
}
