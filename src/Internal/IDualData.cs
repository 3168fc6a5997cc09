/*
 * Exposes Data and RawData sets, a DualData flag and two calls that recalculate or prepare only
 * when needed.
 */
namespace DravoTec.WinForms.Internal
{
	public interface IDualData
	{
		IDataEx Data { get; }
		IDataEx RawData { get; }
		bool DualData { get; set; }
		bool RecalculateScaleIfNeeded();
		void PrepareRandomDataIfNeeded();
	}
}
