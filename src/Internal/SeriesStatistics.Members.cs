/*
 * Implements IStatisticsProvider explicitly by forwarding its event and statistic lookup to the
 * class's own members.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	internal partial class SeriesStatistics
	{
		event EventHandler IStatisticsProvider.StatisticsChanged
		{
			add { this.AddChanged(value); }
			remove { this.RemoveChanged(value); }
		}

		double IStatisticsProvider.GetStatistics(int type)
		{
			return this.GetStatistic(type);
		}
	}
}
