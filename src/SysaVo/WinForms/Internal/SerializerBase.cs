/*
 * Converts the values the readers and writers store to and from invariant text, and FromText
 * undoes ToText for each supported type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	// Text form of the values the persist readers and writers store (invariant, round-trippable).
	public static class SerializerBase
	{
		public static Color StringToColor(string text)
		{
			// A null text throws here; blank text gives Color.Empty.
			text = text.Trim();
			if (text.Length == 0)
				return Color.Empty;
			if (text[0] == '#')
			{
				int argb = int.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				// Six hex digits get full alpha: "#FF0000" becomes 0xFFFF0000, while eight digits
				// keep their own alpha.
				if (text.Length <= 7)
					argb |= unchecked((int)0xFF000000);
				return Color.FromArgb(argb);
			}
			return Color.FromName(text);
		}

		public static string ColorToString(Color color)
		{
			if (color.IsEmpty)
				return string.Empty;
			if (color.IsNamedColor)
				return color.Name;
			// Always eight hex digits with alpha, which StringToColor reads back unchanged.
			return "#" + color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}

		public static Font DefaultFont()
		{
			return Control.DefaultFont;
		}

		public static string ToText(object value)
		{
			if (value == null)
				return null;
			if (value is string)
				return (string)value;
			// Checked before IConvertible, which enums also implement, so enums store their
			// number, not their name.
			if (value is Enum)
				return Enum.Format(value.GetType(), value, "D");
			if (value is Color)
				return ColorToString((Color)value);
			if (value is Font)
			{
				Font font = (Font)value;
				// Name, size, style, unit and charset joined by ';', for example "Arial;9;0;3;1"
				// for a regular 9-point font.
				return string.Join(";", font.OriginalFontName ?? font.Name, font.Size.ToString("R", CultureInfo.InvariantCulture),
					((int)font.Style).ToString(CultureInfo.InvariantCulture), ((int)font.Unit).ToString(CultureInfo.InvariantCulture),
					font.GdiCharSet.ToString(CultureInfo.InvariantCulture));
			}
			if (value is CultureInfo)
				return ((CultureInfo)value).Name;
			if (value is DateTime)
				return ((DateTime)value).ToBinary().ToString(CultureInfo.InvariantCulture);
			if (value is TimeSpan)
				return ((TimeSpan)value).Ticks.ToString(CultureInfo.InvariantCulture);
			// "R" keeps enough digits for the value to parse back to the same double or float.
			if (value is double)
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is float)
				return ((float)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is IConvertible)
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			return TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
		}

		public static object FromText(string text, Type type)
		{
			if (text == null)
				return null;
			// With no target type, or string or object, the text is returned as it was stored.
			if (type == null || type == typeof(string) || type == typeof(object))
				return text;
			if (type.IsEnum)
			{
				// A leading minus goes through long so enums with negative values parse;
				// everything else goes through ulong, matching WriteEnum's unsigned text.
				if (text.StartsWith("-", StringComparison.Ordinal))
					return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
				return Enum.ToObject(type, ulong.Parse(text, CultureInfo.InvariantCulture));
			}
			if (type == typeof(Color))
				return StringToColor(text);
			if (type == typeof(Font))
			{
				string[] parts = text.Split(';');
				return new Font(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture),
					(FontStyle)int.Parse(parts[2], CultureInfo.InvariantCulture), (GraphicsUnit)int.Parse(parts[3], CultureInfo.InvariantCulture),
					byte.Parse(parts[4], CultureInfo.InvariantCulture));
			}
			if (type == typeof(CultureInfo))
				return CultureInfo.GetCultureInfo(text);
			if (type == typeof(DateTime))
				return DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
			if (type == typeof(TimeSpan))
				return new TimeSpan(long.Parse(text, CultureInfo.InvariantCulture));
			if (typeof(IConvertible).IsAssignableFrom(type))
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}
	}
}
