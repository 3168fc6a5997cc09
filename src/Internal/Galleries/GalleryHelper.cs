/*
 * Decides whether a gallery item can be applied to a chart's current data. ValidateGalleryItem
 * reads what data layout the item's gallery expects and its gallery attributes, which the item's
 * validation delegate may replace. It rejects galleries that need x-values while pivoting is
 * active. Otherwise it passes only when the chart's series count fits the gallery.
 */
using System;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal.Galleries
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal class GalleryHelper
	{
		public static bool ValidateGalleryItem(GalleryItem item, Chart chart, IDataAnalysisTransformer transformer)
		{
			bool hasXValues = false;
			bool fromValues = false;
			bool xValues = false;
			hasXValues = ((chart.RandomData.Style & RandomDataStyles.XValues) != 0);
			bool result = true;
			IGalleryType galleryType = null;
			Gallery gallery;
			// The x-value and from-value flags come from the target gallery's defaults, not from
			// the user's chart.
			IGalleryType targetType = GalleryHelper.GetGalleryInfo(item, chart, out fromValues, out xValues, out gallery);
			if (item.ValidationDelegate != null)
			{
				// A null result here makes CheckSeriesCount accept any count that survives its
				// earlier checks.
				galleryType = item.ValidationDelegate(chart);
			}
			else
			{
				galleryType = targetType;
			}
			// A null transformer, or one with no pivot entries, counts as not pivoting.
			bool pivoting = transformer != null && transformer.Pivoting.Count > 0;
			result = GalleryHelper.IsPivotingCompatible(xValues, pivoting);
			if (result)
			{
				result = GalleryHelper.CheckSeriesCount(chart, galleryType, item.Gallery, hasXValues, fromValues, xValues);
			}
			return result;
		}
		
		private static bool IsPivotingCompatible(bool xValues, bool pivoting)
		{
			if (xValues)
			{
				return !pivoting;
			}
			return true;
		}
		
		/// <summary>
		/// Assigning the gallery to a new Chart exposes that gallery's default data style. Returns
		/// null when its attributes do not implement IGalleryType.
		/// </summary>
		private static IGalleryType GetGalleryInfo(GalleryItem item, Chart chart, out bool fromValues, out bool xValues, out Gallery gallery)
		{
			Chart galleryChart = new Chart();
			galleryChart.Gallery = item.Gallery;
			fromValues = (galleryChart.RandomData.Style & RandomDataStyles.FromValues) != 0;
			xValues = (galleryChart.RandomData.Style & RandomDataStyles.XValues) != 0;
			gallery = galleryChart.Gallery;
			return galleryChart.GalleryAttributes as IGalleryType;
		}
		
		/// <summary>
		/// Example: 5 series with x-values gives 4. From-values halves an even 4 to 2. The check
		/// then passes if GetNumSeries returns 2 and fails if it returns 3.
		/// </summary>
		private static bool CheckSeriesCount(Chart chart, IGalleryType galleryType, Gallery gallery, bool hasXValues, bool fromValues, bool xValues)
		{
			int count = 0;
			GalleryHelper.CountSeries(out count, chart);
			if (count == 0)
			{
				return false;
			}
			if (xValues)
			{
				count--;
			}
			if (count == 0)
			{
				return false;
			}
			if (fromValues)
			{
				if (count % 2 != 0)
				{
					return false;
				}
				count /= 2;
			}
			if (galleryType == null)
			{
				return true;
			}
			int required = galleryType.GetNumSeries((int)gallery);
			if (required <= 1)
			{
				return true;
			}
			return count % required == 0;
		}
		
		/// <summary>
		/// Returns 0 to 3: one for each of the X, Y and YFrom bindings that is a measure. A null
		/// series, or one without bindings, gives 0.
		/// </summary>
		private static int CountMeasureBindings(SeriesAttributes series)
		{
			int result = 0;
			if (series != null && series.HasBindings)
			{
				DataField x = series.Bindings.X;
				DataField y = series.Bindings.Y;
				DataField yFrom = series.Bindings.YFrom;
				if (x != null && x.IsMeasure)
				{
					result++;
				}
				if (y != null && y.IsMeasure)
				{
					result++;
				}
				if (yFrom != null && yFrom.IsMeasure)
				{
					result++;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Without data fields, AllSeries adds its measure bindings and each series adds at least
		/// 1. Otherwise only visible numeric fields count.
		/// </summary>
		private static void CountSeries(out int count, Chart chart)
		{
			count = 0;
			if (chart.DataSourceSettings.DataFields.Count <= 0)
			{
				count = GalleryHelper.CountMeasureBindings(chart.AllSeries);
				foreach (SeriesAttributes seriesAttributes in chart.Series)
				{
					count += Math.Max(1, GalleryHelper.CountMeasureBindings(seriesAttributes));
				}
				return;
			}
			foreach (DataField dataField in chart.DataSourceSettings.DataFields)
			{
				if (dataField.Visible && dataField is NumericDataField)
				{
					count++;
				}
			}
		}
	}
}
