/*
 * Converts DataUnit values to and from text for property grids and designer code. ConvertFrom
 * turns a double or a string into a DataUnit. ConvertTo writes the number back as
 * culture-formatted text, or as an InstanceDescriptor that calls one of two DataUnit constructors.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace DravoTec.WinForms
{
	// Shows a DataUnit as its number ("Hidden" for a hidden value) and reads it back; a date is read as a date.
	public class DataUnitConverter : TypeConverter
	{
		private const string HiddenText = "Hidden";

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || sourceType == typeof(double) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A double is wrapped directly, with no culture or text rules applied.
			if (value is double)
				return new DataUnit((double)value);
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			text = text.Trim();
			// Empty or whitespace-only text and "Hidden" in any letter case both give the
			// parameterless DataUnit.
			if (text.Length == 0 || string.Equals(text, HiddenText, StringComparison.OrdinalIgnoreCase))
				return new DataUnit();
			culture = culture ?? CultureInfo.CurrentCulture;
			double number;
			// Plain numbers are tried first, then dates, and numbers with group separators only
			// last, so text that reads as a date is never taken as a number with thousands
			// separators.
			if (double.TryParse(text, NumberStyles.Float, culture, out number))
				return new DataUnit(number);
			DateTime date;
			if (DateTime.TryParse(text, culture, DateTimeStyles.None, out date))
				return new DataUnit(date);
			if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out number))
				return new DataUnit(number);
			throw new FormatException("'" + text + "' is not a valid value.");
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			DataUnit unit = value as DataUnit;
			if (destinationType == typeof(string))
			{
				// A null value also shows as "Hidden".
				if (unit == null || unit.IsHidden)
					return HiddenText;
				return ((double)unit).ToString(culture ?? CultureInfo.CurrentCulture);
			}
			if (destinationType == typeof(InstanceDescriptor) && unit != null)
			{
				// A hidden unit is emitted as the parameterless constructor and any other unit as
				// the double constructor with its number, so the generated code rebuilds the same
				// value.
				if (unit.IsHidden)
					return new InstanceDescriptor(typeof(DataUnit).GetConstructor(Type.EmptyTypes), new object[0]);
				return new InstanceDescriptor(typeof(DataUnit).GetConstructor(new Type[] { typeof(double) }), new object[] { (double)unit });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
