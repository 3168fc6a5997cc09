/*
 * Bit flags for data source styles, combined with OR; None is 0.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	public enum DataSourceStyles
	{
		None = 0,
		DatesAsLabels = 1
	}
}
