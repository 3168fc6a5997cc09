/*
 * Adds to IAmbient the calls a data object makes on the chart: reporting changed values or size,
 * adjusting or resetting axis scales, building legends for given data, loading from a provider or
 * DataValues, and invalidating or scrolling points.
 */
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The chart as its data sees it (Chart implements it).
	public interface IDataAmbient : IAmbient
	{
		void DataChanged(IData data);
		void DataSizeChanged(IData sender);
		void AdjustAxesScale();
		void ResetAxesScale();
		ILabelCollection GetSeriesLegend(IData data);
		ILabelCollection GetValuesLegend(IData data, bool keyLabels);
		void ReadFromDataProvider(IDataProvider provider);
		void SetData(DataValues data);
		void ClearBindings();
		object GetDataItemByIndex(int series, int point);
		void InvalidatePoint(int point, GalleryProp galleryProp, bool connected, bool eraseBackground, int markerSize);
		void ScrollPlotArea(int points, bool scrollLabels, bool update);
	}
}
