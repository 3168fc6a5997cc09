/*
 * Declares the chart-wide services its parts call: scale information, global attributes,
 * calculators, highlighting, legend items, commands, palette and series colors, per-series
 * visibility, stacking and axes, overlay registration, and layout updates. It extends
 * IFrameAmbient and IStringAmbient, so an implementer must provide their members too.
 */
using System.Drawing;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The chart as its parts see it (Chart implements it).
	public interface IAmbient : IFrameAmbient, IStringAmbient
	{
		ScaleInfoBase ScaleInfo { get; }
		AttributesBase GlobalAttributes { get; }
		AllSeriesCalculator Calculators { get; }
		IHighlightManager HighlightManager { get; }
		ILegendItemCollection[] LegendBoxItems { get; }
		bool HasDataSource { get; }
		bool HasExtensions { get; }
		bool DesignMode { get; }
		void Repaint(RepaintFlags flags);
		void SetFocus();
		SysaVo.WinForms.Internal.ICommand GetCommand(CommandId id);
		Color GetPaletteColor(int index);
		Color GetDefaultSeriesColor(int series);
		bool IsSeriesVisible(int series);
		bool IsSeriesStacked(int series);
		/// <summary>
		/// Both axes of the series come back through out parameters in a single call.
		/// </summary>
		void GetSeriesAxes(int series, out AxisX axisx, out AxisY axisy);
		void RemoveSeriesAttributes(int series);
		void ReplaceAxis(Axis oldAxis, Axis newAxis);
		void OnDataFieldAdded(DataField df);
		void RegisterOverlayItem(IOverlayItem item);
		void UnregisterOverlayItem(IOverlayItem item);
		void PrepareGraphics(IGraphicsEx g);
		void UpdateScaleInfo(IGraphicsEx g, bool calcul, Rectangle area);
		void ReloadLegendBox();
	}
}
