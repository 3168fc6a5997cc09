/*
 * Parses the text forms of template attributes: colors, floats, and lists of numbers or points.
 * Every number is read with the invariant culture, so a comma is only ever a separator.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	internal static class VectorUtils
	{
		// "#AARRGGBB", "#RRGGBB", "#RGB" or a color name
		public static Color ParseColor(string value)
		{
			value = value.Trim();
			if (!value.StartsWith("#", StringComparison.Ordinal))
				return Color.FromName(value);
			string hex = value.Substring(1);
			if (hex.Length == 3)
				hex = new string(new char[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
			uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			// Six or fewer digits mean no alpha was given, so the color is made opaque; eight
			// digits keep their own alpha.
			if (hex.Length <= 6)
				argb |= 0xFF000000;
			return Color.FromArgb(unchecked((int)argb));
		}

		public static float ParseFloat(string value)
		{
			return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		// "x,y x,y ..." or "x y x y ..."
		public static PointF[] ParsePoints(string value)
		{
			float[] numbers = ParseNumbers(value);
			// An odd count drops the last number: "1,2 3" gives the single point (1,2).
			PointF[] points = new PointF[numbers.Length / 2];
			for (int i = 0; i < points.Length; i++)
				points[i] = new PointF(numbers[2 * i], numbers[2 * i + 1]);
			return points;
		}

		public static float[] ParseNumbers(string value)
		{
			string[] parts = value.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			float[] numbers = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				numbers[i] = ParseFloat(parts[i]);
			return numbers;
		}
	}
}
