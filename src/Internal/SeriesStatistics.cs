/*
 * Loads one series' Y values, with X values or point positions, from an IData source, skipping NaN
 * points, and computes summary statistics over them only when asked. LoadData fills the value
 * arrays, marks the statistics stale and raises the event registered through AddChanged. The next
 * GetStatistic call runs ComputeStatistics once and caches the results in stats, indexed by
 * ValueKind. Predict evaluates the cached least-squares line. ComputeMovingAverage is a static
 * helper that uses no instance state.
 */
namespace DravoTec.WinForms.Internal {
using System;

using DravoTec.WinForms.Data;

	internal partial class SeriesStatistics : IStatisticsProvider {
	    private double[] values;
	    private double[] valuesx;
	    private double[] valuesSorted;
	    private double[] stats;
	    /// <summary>
	    /// Count of non-NaN points copied by LoadData; only the first statsIndex entries of the
	    /// value arrays hold data.
	    /// </summary>
	    private int statsIndex;
	    private SeriesAttributes attributes;
	    /// <summary>
	    /// Set by LoadData and cleared by ComputeStatistics, so statistics are recomputed only
	    /// after new data is loaded.
	    /// </summary>
	    private bool arrange;
	    private IData data;
	    private bool visibleOnly;
	    private event EventHandler constantDataChanged;

	    public SeriesStatistics() {
	    }

	    internal SeriesStatistics(SeriesAttributes seriesAttributes) {
			attributes = seriesAttributes;
		}

		/// <summary>
		/// True only when the last LoadData found at least one non-NaN Y value.
		/// </summary>
		internal bool HasValues() {
			return visibleOnly;
		}

		internal IData Data() {
			return data;
		}

		internal SeriesAttributes Attributes {
			get { return attributes; }
		}

		internal void SetAttributes(SeriesAttributes seriesAttributes) {
			attributes = seriesAttributes;
		}

		internal void LoadData(IData idata) {
			visibleOnly = false;
			// One slot per ValueKind member, indexed by casting the enum to int; allocated before
			// the null check.
			stats = new double[Enum.GetValues(typeof(ValueKind)).Length];
			if (idata == null) {
				return;
			}
			data = idata;
			IDataElement yelemet = idata.Y;
			if (!yelemet.HasData) {
				return;
			}
			IDataElement xelement = idata.X;
			int points = idata.Points;
			bool hasX = xelement.HasData;
			values = new double[points];
			valuesSorted = new double[points];
			valuesx = new double[points];
			statsIndex = 0;
			for (int i = 0; i < points; i++) {
				double p = yelemet[GetSeriesIndex(), i];
				// double.Equals treats NaN as equal to NaN, unlike ==, so missing points are
				// skipped here.
				if (p.Equals(double.NaN)) {
					continue;
				}
				visibleOnly = true;
				values[statsIndex] = p;
				valuesSorted[statsIndex] = p;
				// Without an X column a point's position is its X, so if point 1 is NaN the kept X
				// values are 0 and 2.
				valuesx[statsIndex] = hasX ? xelement[GetSeriesIndex(), i] : i;
				statsIndex++;
			}
			arrange = true;
			if (constantDataChanged != null) {
				constantDataChanged(this, System.EventArgs.Empty);
			}
		}

		public void AddChanged(EventHandler e) {
			constantDataChanged += e;
		}

		public void RemoveChanged(EventHandler e) {
			constantDataChanged -= e;
		}

		/// <summary>
		/// A calculated series reads the data column of its study's target series.
		/// </summary>
		internal int GetSeriesIndex() {
			if (attributes.IsCalculated) {
				return attributes.Study.TargetSeries.SeriesIndex;
			}
			return attributes.Series;
		}

		private void ComputeStatistics() {
			arrange = false;
			if (values == null) {
				return;
			}
			int valuesCount = statsIndex;
			// Statistics from index 1 start as NaN, so a series with no valid points returns NaN
			// for them.
			for (int i = 1; i < stats.Length; i++) {
				stats[i] = double.NaN;
			}
			if (valuesCount < 1) {
				return;
			}

			double valuesSum = 0;
			double valuesxSum = 0;
			for (int p = 0; p < valuesCount; p++) {
				valuesSum += values[p];
				valuesxSum += valuesx[p];
			}

			double mean = valuesSum / valuesCount;
			double meanX = valuesxSum / valuesCount;
			double sumOfX = 0d;
			double sumOfY = 0d;
			double sumOfXY = 0d;
			for (int p = 0; p < valuesCount; p++) {
				double z = values[p] - mean;
				double w = valuesx[p] - meanX;
				sumOfY += z * z;
				sumOfX += w * w;
				sumOfXY += z * w;
			}
			stats[(int)ValueKind.Mean] = mean;
			stats[(int)ValueKind.MeanX] = meanX;

			// Dividing by n rather than n-1 gives population variance and standard deviation.
			double varianceY = sumOfY / valuesCount;
			double varianceX = sumOfX / valuesCount;
			sumOfXY /= valuesCount;
			stats[(int)ValueKind.StandardDeviation] = Math.Sqrt(varianceY);
			stats[(int)ValueKind.StandardDeviationX] = Math.Sqrt(varianceX);
			// With one point, or all X equal, varianceX is 0 and the slope becomes NaN or
			// infinite, as does the intercept.
			double slope = sumOfXY / varianceX;
			stats[(int)ValueKind.Slope] = slope;
			stats[(int)ValueKind.Intercept] = mean - slope * meanX;
			// Both arrays are sorted in place and separately, so afterwards GetYValues and
			// GetXValues return ascending values without their X/Y pairing.
			Array.Sort(values, 0, valuesCount);
			Array.Sort(valuesx, 0, valuesCount);

			stats[(int)ValueKind.Median] = valuesCount % 2 == 0 ?
				(values[valuesCount / 2] + values[valuesCount / 2 - 1]) / 2 :
				values[valuesCount / 2];
			// With n=4 sorted [1,2,3,4] the lower quartile is (2+1)/2=1.5 and the upper
			// (4+3)/2=3.5; with n=5 they are values[1] and values[3].
			stats[(int)ValueKind.LowerQuartile] = valuesCount % 4 == 0 ?
				(values[valuesCount / 4] + values[valuesCount / 4 - 1]) / 2 :
				values[valuesCount / 4];
			stats[(int)ValueKind.UpperQuartile] = valuesCount * 3 % 4 == 0 ?
				(values[valuesCount * 3 / 4] + values[valuesCount * 3 / 4 - 1]) / 2 :
				values[valuesCount * 3 / 4];
			stats[(int)ValueKind.MedianX] = valuesCount % 2 == 0 ?
				(valuesx[valuesCount / 2] + valuesx[valuesCount / 2 - 1]) / 2 :
				valuesx[valuesCount / 2];
			stats[(int)ValueKind.LowerQuartileX] = valuesCount % 4 == 0 ?
				(valuesx[valuesCount / 4] + valuesx[valuesCount / 4 - 1]) / 2 :
				valuesx[valuesCount / 4];
			stats[(int)ValueKind.UpperQuartileX] = valuesCount * 3 % 4 == 0 ?
				(valuesx[valuesCount * 3 / 4] + valuesx[valuesCount * 3 / 4 - 1]) / 2 :
				valuesx[valuesCount * 3 / 4];
		}

		/// <summary>
		/// ComputeStatistics then returns early and leaves stats as they were.
		/// </summary>
		internal void Reset() {
			values = null;
		}

		/// <summary>
		/// Change from index1 to index2 relative to index1: 50 then 60 gives 0.2.
		/// </summary>
		internal double GetRelativeChange(int index1, int index2) {
			double p = data.Y[GetSeriesIndex(), index1];
			double p0 = data.Y[GetSeriesIndex(), index2];
			if (p == 0) {
				return double.NaN;
			}
			return ((p0 - p) / p);
		}

		/// <summary>
		/// Writes a moving average of column into column destination of the same element, scaled by
		/// 10^inPer.
		/// </summary>
		internal static void ComputeMovingAverage(IDataElement origin, int column, int destination,
				int origLength, bool isOpen, int nPeriods, double inPer) {
			int start = 0;
			double sum = 0;
			double pow = Math.Pow(10, inPer);
			int p;

			if (nPeriods <= 0) {
				for (p = 0; p < origLength; p++) {
					origin[destination, p] = double.NaN;
				}
				return;
			}

			p = 0;
			// Warm-up covers the first nPeriods-1 valid points; each NaN increments start, which
			// lengthens the warm-up. isOpen writes partial averages instead of NaN.
			while (p < nPeriods - 1 + start && p < origLength) {
				if (!Double.IsNaN(origin[column, p])) {
					sum += origin[column, p];
					if (isOpen) {
						origin[destination, p] = sum / (p + 1 - start) * pow;
					} else {
						origin[destination, p] = double.NaN;
					}
				} else {
					start++;
					origin[destination, p] = double.NaN;
				}
				p++;
			}

			// start now points at the oldest value in the window, skipping NaNs, and is subtracted
			// once the window is full.
			start = 0;
			for (; p < origLength; p++) {
				while (start < origLength && Double.IsNaN(origin[column, start])) {
					start++;
				}
				if (!Double.IsNaN(origin[column, p])) {
					sum += origin[column, p];
					// For nPeriods=3 and inputs 1,2,3,4 the full-window results are 2 and 3.
					origin[destination, p] = sum / nPeriods * pow;
					sum -= origin[column, start];
					start++;
				} else {
					origin[destination, p] = double.NaN;
				}
			}
		}

		internal double[] GetYValues() {
			return values;
		}

		internal double[] GetXValues() {
			return valuesx;
		}

		/// <summary>
		/// Returns 0 before the first LoadData, when stats is still null.
		/// </summary>
		internal double GetStatistic(ValueKind agg) {
			if (arrange) {
				ComputeStatistics();
			}
			if (stats == null) {
				return 0;
			}
			return stats[(int)agg];
		}

		public double GetStatistic(int arg) {
			return GetStatistic((ValueKind)arg);
		}

		/// <summary>
		/// With intercept 1 and slope 2, an argument of 3 predicts 7.
		/// </summary>
		public double Predict(double arg) {
			return GetStatistic(ValueKind.Intercept) + GetStatistic(ValueKind.Slope) * arg;
		}
	}
}
