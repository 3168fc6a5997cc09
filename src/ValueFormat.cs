/*
 * Holds how an axis writes its values as text, and converts doubles to that text and back. Each
 * setter records its value in a PropertyManager by the property's index in propertyNames, then
 * asks the ambient to repaint. The Reset methods and Load go through the same manager but do not
 * repaint. ComputedFormat builds the .NET format string from the kind and the decimals unless a
 * custom format overrides them. FormatNumber and Parse then treat the value as a date, a time
 * span, a percentage or a plain number according to the kind.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// How the values of an axis are written as text: a format kind, a number of decimals or a custom .NET format, and a culture.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class ValueFormat : IPropertyManagerContainer, IPersistable, IRequiresAmbient
	{
		/// <summary>
		/// The order must match the PropertyIndex constants, since the manager knows each property
		/// only by its position here.
		/// </summary>
		private static readonly string[] propertyNames = new string[] { "Format", "Decimals", "CustomFormat", "Culture" };

		private static class PropertyIndex
		{
			public const int Format = 0;
			public const int Decimals = 1;
			public const int CustomFormat = 2;
			public const int Culture = 3;
		}

		/// <summary>
		/// Setters, Reset methods, Save, Load and the nested-property calls all share this manager,
		/// so each index means the same property in all of them.
		/// </summary>
		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);
		private IAmbient ambient;
		private AxisFormat format;
		private int decimals;
		private string customFormat;
		private CultureInfo culture;
		private RepaintFlags affectedMargins;

		public ValueFormat()
			: this(null)
		{
		}

		/// <summary>
		/// The ambient may be null here and set later through SetAmbient; until then setters store
		/// values without repainting.
		/// </summary>
		internal ValueFormat(IAmbient ambient)
		{
			this.ambient = ambient;
			this.format = AxisFormat.Number;
			this.decimals = 0;
			this.customFormat = string.Empty;
		}

		[DefaultValue(AxisFormat.Number)]
		public AxisFormat Format
		{
			get { return format; }
			set
			{
				format = propertyManager.Set(value, PropertyIndex.Format);
				Repaint();
			}
		}

		[DefaultValue(0)]
		public int Decimals
		{
			get { return decimals; }
			set
			{
				decimals = propertyManager.Set(value, PropertyIndex.Decimals);
				Repaint();
			}
		}

		[DefaultValue("")]
		public string CustomFormat
		{
			get { return customFormat; }
			set
			{
				// Null is stored as empty, so ComputedFormat and Save never see null.
				customFormat = propertyManager.Set(value ?? string.Empty, PropertyIndex.CustomFormat);
				Repaint();
			}
		}

		public CultureInfo Culture
		{
			// An unset culture falls back to the ambient's culture when it gives one, else to the
			// thread's current culture. Only a culture set explicitly is saved.
			get
			{
				if (culture != null)
					return culture;
				IStringAmbient stringAmbient = ambient as IStringAmbient;
				if (stringAmbient != null && stringAmbient.Culture != null)
					return stringAmbient.Culture;
				return CultureInfo.CurrentCulture;
			}
			set
			{
				culture = propertyManager.Set(value, PropertyIndex.Culture);
				Repaint();
			}
		}

		internal RepaintFlags AffectedMargins
		{
			get { return affectedMargins; }
			set { affectedMargins = value; }
		}

		internal bool IsDate
		{
			get { return format == AxisFormat.Date || format == AxisFormat.LongDate || format == AxisFormat.Time || format == AxisFormat.DateTime; }
		}

		internal bool IsDateTime
		{
			get { return format == AxisFormat.DateTime; }
		}

		internal bool IsTime
		{
			get { return format == AxisFormat.Time || format == AxisFormat.TimeSpan; }
		}

		internal bool IsPercentage
		{
			get { return format == AxisFormat.Percentage; }
		}

		internal bool IsNumeric
		{
			// This relies on the enum order: every kind declared before Date counts as numeric.
			get { return (int)format < (int)AxisFormat.Date; }
		}

		// The .NET format string the values are written with.
		internal string ComputedFormat
		{
			get
			{
				// A custom format is used only when it has no ';' section separator; otherwise the
				// kind decides. For example, "0.0" is used, while "0;(0)" falls back to the kind.
				if (!string.IsNullOrEmpty(customFormat) && customFormat.IndexOf(';') < 0)
					return customFormat;
				// Example: Currency with 2 decimals gives "C2"; the date and time kinds ignore
				// Decimals.
				string digits = decimals.ToString(CultureInfo.InvariantCulture);
				switch (format)
				{
					case AxisFormat.Number:
						return "N" + digits;
					case AxisFormat.Currency:
						return "C" + digits;
					case AxisFormat.Scientific:
						return "E" + digits;
					case AxisFormat.Percentage:
						return "P" + digits;
					case AxisFormat.Date:
						return "d";
					case AxisFormat.LongDate:
						return "D";
					case AxisFormat.Time:
						return "t";
					case AxisFormat.DateTime:
						return "g";
					case AxisFormat.TimeSpan:
						return "c";
					default:
						return "G";
				}
			}
		}

		public string FormatNumber(double value)
		{
			// Hidden values are written as empty text.
			if (DataUnit.IsValueHidden(value))
				return string.Empty;
			CultureInfo info = Culture;
			string pattern = ComputedFormat;
			try
			{
				// The double is converted to a DateTime or a TimeSpan first, so patterns such as
				// "d" or "c" apply to that value and not to the number.
				if (IsDate)
					return DataUnit.DoubleToDate(value).ToString(pattern, info);
				if (format == AxisFormat.TimeSpan)
					return DataUnit.DoubleToTimeSpan(value).ToString(pattern, info);
				return value.ToString(pattern, info);
			}
			catch (FormatException)
			{
				// A pattern the value's type rejects, such as a number format given to a date,
				// falls back to the culture's default text.
				return value.ToString(info);
			}
		}

		internal double Parse(string text)
		{
			CultureInfo info = Culture;
			if (IsDate)
				return DataUnit.DateToDouble(DateTime.Parse(text, info));
			if (format == AxisFormat.TimeSpan)
				return DataUnit.TimeSpanToDouble(TimeSpan.Parse(text, info));
			if (format == AxisFormat.Percentage)
				return double.Parse(text.Replace(info.NumberFormat.PercentSymbol, string.Empty), NumberStyles.Any, info) / 100.0;
			// NumberStyles.Any accepts group separators, currency symbols and exponents, as
			// written by the N, C and E formats.
			return double.Parse(text, NumberStyles.Any, info);
		}

		public override string ToString()
		{
			return format.ToString();
		}

		private void Repaint()
		{
			if (ambient != null)
				ambient.Repaint(affectedMargins | RepaintFlags.Invalidate | RepaintFlags.SizeChanged);
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		#region persistence

		public void ResetFormat()
		{
			// Returns the property to its default without repainting and stores the value the
			// manager gives back.
			format = propertyManager.Reset(PropertyIndex.Format, AxisFormat.Number);
		}

		public void ResetDecimals()
		{
			decimals = propertyManager.Reset(PropertyIndex.Decimals, 0);
		}

		public void ResetCustomFormat()
		{
			customFormat = propertyManager.Reset(PropertyIndex.CustomFormat, string.Empty);
		}

		public void ResetCulture()
		{
			// Null means the object has no culture of its own, so Culture falls back to the
			// ambient or current culture.
			culture = propertyManager.Reset<CultureInfo>(PropertyIndex.Culture, null);
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// The state is written at this level and index so that RestorePropertyManagers can
			// read it back from the same place.
			propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = propertyManager.IsAnySet;
			isAnyPropertyDirty = propertyManager.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			propertyManager.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			propertyManager.MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			// The manager's own state is written before the properties, and Load reads it in the
			// same order before asking ShouldSerialize.
			propertyManager.Save(writer);
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.Format))
				writer.WriteEnum("Format", (ulong)(int)format, typeof(AxisFormat));
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.Decimals))
				writer.Write("Decimals", decimals);
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.CustomFormat))
				writer.Write("CustomFormat", customFormat);
			// Only a culture set explicitly is written; the fallback cultures are not saved.
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.Culture) && culture != null)
				writer.Write("Culture", culture);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			propertyManager.Load(reader);
			bool found;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Format))
			{
				AxisFormat value = (AxisFormat)(int)reader.ReadEnum("Format", typeof(AxisFormat), out found);
				// A missing entry leaves the current value. A found one goes through Set as the
				// setters do, but without a repaint.
				if (found)
					format = propertyManager.Set(value, PropertyIndex.Format);
			}
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Decimals))
			{
				int value = 0;
				if (reader.Read("Decimals", ref value))
					decimals = propertyManager.Set(value, PropertyIndex.Decimals);
			}
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.CustomFormat))
			{
				string value = null;
				if (reader.Read("CustomFormat", ref value))
					customFormat = propertyManager.Set(value ?? string.Empty, PropertyIndex.CustomFormat);
			}
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Culture))
			{
				CultureInfo value = null;
				if (reader.Read("Culture", ref value))
					culture = propertyManager.Set(value, PropertyIndex.Culture);
			}
		}

		#endregion
	}
}
