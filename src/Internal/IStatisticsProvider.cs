/*
 * Lets a consumer read a statistic by its integer type and subscribe to recalculation through the
 * provider's StatisticsChanged event.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	// A series calculator (SeriesStatistics) or the all-series one (AllSeriesCalculator).
	public interface IStatisticsProvider
	{
		event EventHandler StatisticsChanged;
		double GetStatistics(int type);
	}

	/// <summary>
	/// Thin wrappers: GetValue forwards to GetStatistics, and the handler methods add to or remove
	/// from StatisticsChanged.
	/// </summary>
	public static class StatisticsProviderExtensions
	{
		public static double GetValue(this IStatisticsProvider provider, int type)
		{
			return provider.GetStatistics(type);
		}

		public static void AddCalculatedHandler(this IStatisticsProvider provider, EventHandler handler)
		{
			provider.StatisticsChanged += handler;
		}

		public static void RemoveCalculatedHandler(this IStatisticsProvider provider, EventHandler handler)
		{
			provider.StatisticsChanged -= handler;
		}
	}
}
