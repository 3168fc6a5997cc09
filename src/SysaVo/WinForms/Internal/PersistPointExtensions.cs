/*
 * Adds Point support to the persist reader and writer by storing a point as a string record.
 */
using System.Drawing;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	// A point is persisted as its invariant "x, y" text.
	internal static class PersistPointExtensions
	{
		public static void Write(this IPersistWriter writer, string name, Point value)
		{
			writer.Write(name, string.Format(CultureInfo.InvariantCulture, "{0}, {1}", value.X, value.Y));
		}

		/// <summary>
		/// "12, -5" parses to (12, -5). A missing or null record, a part count other than two, or a
		/// part that is not an integer returns false and leaves value as it was.
		/// </summary>
		public static bool Read(this IPersistReader reader, string name, ref Point value)
		{
			string text = null;
			if (!reader.Read(name, ref text) || text == null)
				return false;
			string[] parts = text.Split(',');
			int x, y;
			if (parts.Length != 2 ||
				!int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out x) ||
				!int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
				return false;
			value = new Point(x, y);
			return true;
		}
	}
}
