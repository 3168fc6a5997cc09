/*
 * Converts between DataField values and the text a property grid shows. ConvertFrom trims the text
 * and maps an empty string or "(none)" to null. Otherwise it looks for a field with that exact ID
 * among the data fields of every Chart in the context's container, and if none matches it wraps
 * the text in a ReferenceDataField. ConvertTo writes the ID back, or "(none)" for null.
 * GetStandardValues lists null first and then the same fields, so the drop-down and typed text
 * resolve against one set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// Edits a DataField property by the ID of a field: the drop-down lists the fields of the chart(s)
	// of the design container; an ID typed in is kept as a reference, resolved when the data is bound.
	public class DataFieldReferenceConverter : TypeConverter
	{
		private const string NoneText = "(none)";

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			text = text.Trim();
			// "(none)" is the text ConvertTo writes for null, so it comes back as null.
			if (text.Length == 0 || text == NoneText)
				return null;
			foreach (DataField field in GetFields(context))
			{
				// The ID comparison is exact and case-sensitive. If two charts both have a field
				// with that ID, the first chart's field wins.
				if (field.ID == text)
					return field;
			}
			return new ReferenceDataField(text);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				DataField field = value as DataField;
				return field == null ? NoneText : field.ID;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<object> values = new List<object>();
			values.Add(null);
			foreach (DataField field in GetFields(context))
				values.Add(field);
			return new StandardValuesCollection(values);
		}

		private static IEnumerable<DataField> GetFields(ITypeDescriptorContext context)
		{
			// With no container, such as a grid outside a designer, the list is empty and every
			// typed ID becomes a ReferenceDataField.
			if (context == null || context.Container == null)
				yield break;
			foreach (IComponent component in context.Container.Components)
			{
				Chart chart = component as Chart;
				if (chart == null)
					continue;
				foreach (DataField field in chart.DataSourceSettings.DataFields)
					yield return field;
			}
		}
	}
}
