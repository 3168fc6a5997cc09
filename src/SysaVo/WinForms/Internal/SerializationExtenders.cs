/*
 * Stores values the persist interfaces lack an overload for as invariant text, such as a Size of
 * 640×480 saved as "640,480".
 */
using System.Drawing;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	// Values the persist interfaces have no overload for, stored as text.
	public static class SerializationExtenders
	{
		public static void Write(IPersistWriter writer, string name, Size value)
		{
			writer.Write(name, value.Width.ToString(CultureInfo.InvariantCulture) + "," + value.Height.ToString(CultureInfo.InvariantCulture));
		}

		public static bool Read(IPersistReader reader, string name, ref Size value)
		{
			string text = null;
			// When the reader has nothing under this name, the value is left untouched and false
			// is returned.
			if (!reader.Read(name, ref text))
				return false;
			string[] parts = text.Split(',');
			// Malformed text throws from int.Parse rather than returning false.
			value = new Size(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
			return true;
		}
	}
}
