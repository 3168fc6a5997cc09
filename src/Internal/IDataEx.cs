/*
 * Extends IData with setters for the series and point counts. The new modifier hides IData's
 * read-only members, so a caller holding an IData reference still sees only the getters. It also
 * adds real-time offsets, update suspension and commit, clearing, shifting and series reordering.
 */
namespace DravoTec.WinForms.Internal
{
	// Write side and bookkeeping of the chart data.
	public interface IDataEx : IData
	{
		new int Series { get; set; }
		new int Points { get; set; }
		IData CompactedData { get; }
		bool InterpolateHidden { get; }
		int RealTimeHeadPosition { get; }
		int RealTimeDataOffset { get; }
		int RealTimeLabelOffset { get; }
		void AdjustSize(IDataElement element, int series, int point);
		int GetPointIndexFromOffset(int point);
		int GetIndexFromPoint(int index);
		void ScaleChanged();
		void Clear();
		void ShiftData(int offset);
		void SuspendUpdate();
		void ResumeUpdate();
		bool CommitChanges();
		bool RandomIfNeeded(bool dataBind);
		void RecalculateScale();
		void ReorderSeries(int[] order);
	}
}
