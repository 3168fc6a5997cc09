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

	public interface IDualData
	{
		IDataEx Data { get; }
		IDataEx RawData { get; }
		bool DualData { get; set; }
		bool RecalculateScaleIfNeeded();
		void PrepareRandomDataIfNeeded();
	}
}
