/*
 * Converts between int series indexes and the text a property grid edits, and hands any other
 * input or destination type to Int32Converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DravoTec.WinForms.Internal
{
	// Shows a series index as "Series N" (1-based) and -1 as "(All)".
	public class SeriesIndexConverter : Int32Converter
	{
		private const string AllText = "(All)";
		private const string SeriesText = "Series ";

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			text = text.Trim();
			// The "(All)" match is case-sensitive and applies after trimming; blank text also
			// means all.
			if (text.Length == 0 || text == AllText)
				return -1;
			if (text.StartsWith(SeriesText, StringComparison.OrdinalIgnoreCase))
				return int.Parse(text.Substring(SeriesText.Length), culture ?? CultureInfo.CurrentCulture) - 1;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is int)
			{
				int series = (int)value;
				// Any negative index shows as "(All)", so -5 reads back as -1.
				return series < 0 ? AllText : SeriesText + (series + 1).ToString(culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
