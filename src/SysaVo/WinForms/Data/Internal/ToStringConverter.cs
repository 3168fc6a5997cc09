using System;
using System.Globalization;

namespace SysaVo.WinForms.Data.Internal
{
	// Turns a value read from a data source into text; numeric fields go through their numeric converter first.
	public class ToStringConverter
	{
		private readonly NumericConverter numericConverter;

		public ToStringConverter(NumericConverter numericConverter)
		{
			this.numericConverter = numericConverter;
		}

		public virtual string ConvertToString(object value, IFormatProvider provider)
		{
			if (value == null || value is DBNull)
				return string.Empty;
			if (this.numericConverter != null)
			{
				double d = this.numericConverter.ToDouble(value);
				return double.IsNaN(d) ? string.Empty : d.ToString(provider);
			}
			return Convert.ToString(value, provider);
		}
	}
}
