using System;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// Calculator that represents the statistics for all series in a chart.
	///  The statistic values for the all series calculator are derived from
	/// the values of all other calculators. An Avg:Y value in this calculator
	/// indicates the average value among all series in the chart
	/// (avg of Avg:Y in all series).
	/// </summary>
	public class AllSeriesCalculator : IStatisticsProvider
	{
		private Chart chart;

		// Number of series defined in the chart.
		private int seriesCount;

		// Indicates that the results must be recalculated.
		private bool resultsDirty;

		// Event that gets fired when the statistics change.
		private EventHandler statisticsChanged;

		private double[] results;

		#region IStatisticsProvider Members

		/// <summary>
		/// The add and remove accessors swap the delegate in a compare-and-exchange loop: if
		/// another thread replaced the field between the read and the exchange, the loop retries
		/// against the newer value so no subscription is lost.
		/// </summary>
		event EventHandler IStatisticsProvider.StatisticsChanged
		{
			add
			{
				EventHandler initialValue;
				EventHandler currentValue = statisticsChanged;
				do
				{
					initialValue = currentValue;
					EventHandler newValue = (EventHandler)Delegate.Combine(initialValue, value);
					currentValue = System.Threading.Interlocked.CompareExchange(ref statisticsChanged, newValue, initialValue);
				} while (!(ReferenceEquals(currentValue, initialValue)));
			}
			remove
			{
				EventHandler initialValue;
				EventHandler currentValue = statisticsChanged;
				do
				{
					initialValue = currentValue;
					EventHandler newValue = (EventHandler)Delegate.Remove(initialValue, value);
					currentValue = System.Threading.Interlocked.CompareExchange(ref statisticsChanged, newValue, initialValue);
				} while (!(ReferenceEquals(currentValue, initialValue)));
			}
		}

		#endregion

		/// <summary>
		/// Construct an all series calculator that is not associated with any chart instance.
		/// </summary>
		public AllSeriesCalculator() : this (null)
		{}

		/// <summary>
		/// Construct an all series calculator for a specific chart instance.
		/// </summary>
		/// <param name="chart">Chart instance that is associated with this
		/// AllSeriesCalculator.</param>
		
		internal AllSeriesCalculator(Chart chart)
		{
			this.chart = chart;
			this.seriesCount = 0;

			// One index per element of AxisCollection2
			results = new double[Enum.GetValues(typeof(AxisCollection2)).Length];
		}

		internal void SetChart(Chart chart)
		{
			this.chart = chart;
		}

		internal double[] Results
		{
			get
			{
				return results;
			}
			private set
			{
				results = value;
			}
		}

		// Gets all calculators.
		internal SeriesStatistics[] Calculators
		{
			get
			{
				if (chart == null ||
					chart.RawSeriesAttributes == null ||
					chart.RawSeriesAttributes.Count == 0)
					return null;

				SeriesAttributesCollection seriesAttributes = null;

				// While the chart holds fewer series than the last data load reported, the raw
				// attribute list is enumerated instead of the filtered one.
				if (chart.Series.Count < seriesCount)
					seriesAttributes = chart.RawSeriesAttributes;
				else
					seriesAttributes = chart.SeriesAttributes;

				SeriesStatistics[] calculators = new SeriesStatistics[seriesAttributes.Count];

				int count = 0;

				foreach (SeriesAttributes serie in seriesAttributes)
				{
					calculators[count++] = serie.Calculator;
				}

				return calculators;
			}
		}

		internal IStatisticsProvider GetCalculator(SeriesReference sr)
		{
			SeriesAttributes sa = null;

			if (chart.RawSeriesAttributes == null)
				return this;

			// A reference naming a data field or a non-negative index resolves to that series'
			// calculator, or null if none matches; any other reference yields this all-series
			// calculator.
			if (sr.DataField != null || sr.SeriesIndex >= 0)
			{
				sa = sr.FindSeriesAttributes(chart.RawSeriesAttributes);

				if (sa != null)
					return sa.Calculator;

				return null;
			}

			return this;
		}

		// Notification from Chart.
		internal void ApplyData(IData data)
		{
			int i;

			// Null data is ignored without raising StatisticsChanged.
			if (data == null)
				return;

			seriesCount = data.Series;

			// Distribute notification to all series calculators.
			if (Calculators != null)
			{
				for (i = 0; i < seriesCount; ++i)
				{
					Calculators[i].LoadData(data);
				}
			}

			// Set flag to recalculate results.
			resultsDirty = true;

			// Notify that statistics have changed.
			if (statisticsChanged != null)
				statisticsChanged(this, EventArgs.Empty);
		}

		// Compute statistics results from all calculators.
		private void Calculate()
		{
			// The flag is cleared first, so every early return below leaves the previous Results
			// in place until the next data load.
			resultsDirty = false;

			if (seriesCount < 1)
				return;
			
			IStatistics[] unused = null;
			SeriesStatistics[] calculators = Calculators;

			if (calculators == null)
				return;

			double sumYaverage = 0d, sumY2average = 0d;
			double[] sortedYvalues = null, sortedY2values = null;

			for ( int i = 0; i < seriesCount; i++ )
			{
				if (!calculators[i].HasValues())
					continue;

				// Both lists stay sorted in ascending order, as the median and quartile indexing
				// requires.
				if (sortedYvalues == null)
					sortedYvalues = calculators[i].GetYValues();
				else
					sortedYvalues = Merge(sortedYvalues, calculators[i].GetYValues());

				if (sortedY2values == null)
					sortedY2values = calculators[i].GetXValues();
				else
					sortedY2values = Merge(sortedY2values, calculators[i].GetXValues());

				// Calculate average value.
				sumYaverage += calculators[i].GetStatistic(ValueKind.YAverage);
				
				// Calculate Y2 average value.
				sumY2average += calculators[i].GetStatistic(ValueKind.Y2Average);
			}

			if (sortedYvalues == null)
				return;

			int count = sortedYvalues.Length;
				
			// Calculate median value
			Results[(int)AxisCollection2.YMedian] = count % 2 == 0 ? (sortedYvalues[count / 2] + sortedYvalues[count / 2 - 1]) / 2.0 : sortedYvalues[count / 2];

			// Calculate median value
			Results[(int)AxisCollection2.Y2Median] = count % 2 == 0 ? (sortedY2values[count / 2] + sortedY2values[count / 2 - 1]) / 2.0 : sortedY2values[count / 2];

			// Calculate standard deviation and quartiles.
			Summary(sortedYvalues, false);
			Summary(sortedY2values, true);

			// Calculate average.
			sumYaverage /= seriesCount;

			// Calculate Y2 average.
			sumY2average /= seriesCount;
			
			// Set results.
			Results[(int)AxisCollection2.YAverage] = sumYaverage;
			Results[(int)AxisCollection2.Y2Average] = sumY2average;
		}

		/// <summary>
		/// sortedValues must be non-empty and sorted ascending.
		/// </summary>
		private void Summary(double[] sortedValues, bool calc)
		{
			int count = sortedValues.Length;

			double mean = 0.0, sumSquare = 0.0, tmp, tmp2;

			int i = 0;

			// Calculate summation
			for( ; i < count; i++ )
			{
				mean += sortedValues[i];
			}

			mean /= count;
			tmp  = 0;

			// Calculate sumation of square
			for( i = 0; i < count; i++ )
			{
				tmp2 = sortedValues[i];
				tmp = tmp2 - mean;
				sumSquare += tmp * tmp;
			}

			double variance;
			// Dividing by count gives the population deviation, not the sample one.
			variance =  sumSquare / count;
			
			double result = Math.Sqrt(variance);
			Results[calc ? (int) AxisCollection2.Y2StdDev : (int) AxisCollection2.YStdDev] = result;

			// Calculate quartiles.
			Results[calc ? (int) AxisCollection2.Y2Q1 : (int) AxisCollection2.YQ1] = count % 4 == 0 ?
				(sortedValues[count/4] + sortedValues[count/4 - 1]) / 2 :
				sortedValues[count/4];							
	
			Results[calc ? (int) AxisCollection2.Y2Q3 : (int) AxisCollection2.YQ3] = (count * 3) % 4 == 0 ?
				(sortedValues[(count * 3)/4] + sortedValues[(count * 3)/4 - 1]) / 2 :
				sortedValues[(count * 3)/4];										
		}

		/// <summary>
		/// Merges two ascending arrays into one ascending array of their combined length; on ties
		/// the old value comes first, and either input may be empty.
		/// </summary>
		private double[] Merge(double[] oldValues, double[] newValues)
		{
			var mergedCollection = new double[oldValues.Length + newValues.Length];
			int mergedIndex = 0;
			int oldIndex = 0, newIndex = 0;


			while (oldIndex != oldValues.Length || newIndex != newValues.Length)
			{
				if (oldIndex == oldValues.Length)
				{
					mergedCollection[mergedIndex++] = newValues[newIndex++];
				}
				else if (newIndex == newValues.Length)
				{
					mergedCollection[mergedIndex++] = oldValues[oldIndex++];
				}
				else if (oldValues[oldIndex] <= newValues[newIndex])
				{
					mergedCollection[mergedIndex++] = oldValues[oldIndex++];
				}
				else
				{
					mergedCollection[mergedIndex++] = newValues[newIndex++];
				}
			}

			return mergedCollection;
		}
		#region IStatisticsProvider Members
		//Explicit interface member implementations:
		double IStatisticsProvider.GetStatistics(int type)
		{
			return GetStatistics((AxisCollection2)type);
		}

		// Obtain statistics for type.
		internal double GetStatistics(AxisCollection2 type)
		{
			// Statistics are computed lazily, only when read after a data change.
			if (resultsDirty)
			{
				Calculate();
			}

			return Results[(int)type];
		}
		#endregion
	}
}
