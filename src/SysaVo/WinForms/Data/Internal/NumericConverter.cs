using System;
using System.Globalization;

namespace SysaVo.WinForms.Data.Internal
{
	// Turns a value read from a data source into a double: numbers as they are, dates as OLE automation
	// dates, time spans in days, booleans as 0/1, numeric strings parsed; nulls and the rest give NaN.
	public class NumericConverter
	{
		public virtual double ToDouble(object value)
		{
			if (value == null || value is DBNull)
				return double.NaN;
			if (value is DateTime)
				return ((DateTime)value).ToOADate();
			if (value is TimeSpan)
				return ((TimeSpan)value).TotalDays;
			if (value is bool)
				return (bool)value ? 1.0 : 0.0;
			string text = value as string;
			if (text != null)
			{
				double result;
				return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result) ? result : double.NaN;
			}
			IConvertible convertible = value as IConvertible;
			if (convertible == null)
				return double.NaN;
			try
			{
				return convertible.ToDouble(CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				return double.NaN;
			}
		}
	}
}
