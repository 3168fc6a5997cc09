/*
 * Keeps a process-wide table of color lists, built once by the static constructor, and resolves a
 * palette name to one of them. Find compares the full name case-insensitively in the order the
 * groups were added and otherwise falls back to the first list of the first group. An instance
 * keeps the name exactly as given, even after a fallback, and hands out copies of the shared
 * array. PaletteConverter turns a stored name back into an instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DravoTec.WinForms.Internal
{
	// A named set of series colors (Chart.Palette). Palettes come in groups; a palette is named "Group.Name", or just
	// "Group" for the first palette of a group. Unknown names give the default palette.
	[TypeConverter(typeof(PaletteConverter))]
	public sealed class Palette
	{
		/// <summary>
		/// Subs[i] names Colors[i]; every group built here has one color array per sub name, which
		/// Find relies on when it indexes Colors.
		/// </summary>
		private sealed class Group
		{
			public readonly string Name;
			public readonly string[] Subs;
			public readonly Color[][] Colors;

			public Group(string name, string[] subs, Color[][] colors)
			{
				this.Name = name;
				this.Subs = subs;
				this.Colors = colors;
			}
		}

		/// <summary>
		/// Order matters: entry 0 is the fallback palette, and an earlier group wins when two full
		/// names match.
		/// </summary>
		private static readonly List<Group> groups = new List<Group>();

		private readonly string name;
		private readonly Color[] colors;

		/// <summary>
		/// Colors come from three sources: literal hex lists, shades of one base color, and hues
		/// spread from the group name.
		/// </summary>
		static Palette()
		{
			Add("Default", new string[] { "Default" },
				"3366CC,DC3912,FF9900,109618,990099,0099C6,DD4477,66AA00,B82E2E,316395,994499,22AA99,AAAA11,6633CC,E67300,8B0707");
			Add("DravoTec7", new string[] { "DravoTec7" },
				"4F81BD,C0504D,9BBB59,8064A2,4BACC6,F79646,2C4D75,772C2A,5F7530,4D3B62,276A7C,B65708");
			Add("Schemes", new string[] { "Classic", "Alternate", "Pastel", "Vivid" },
				"0000FF,FF0000,00FF00,FFFF00,FF00FF,00FFFF,800000,008000,000080,808000,800080,008080",
				"6B8E23,CD853F,4682B4,D2691E,708090,9ACD32,B8860B,5F9EA0,BC8F8F,2E8B57",
				"AEC6CF,FFB347,B39EB5,77DD77,FF6961,CFCFC4,FDFD96,836953,F49AC2,CB99C9",
				"E6194B,3CB44B,FFE119,4363D8,F58231,911EB4,46F0F0,F032E6,BCF60C,FABEBE");
			Add("Schemes2", new string[] { "Earth", "Ocean", "Spring" },
				"8C510A,BF812D,DFC27D,80CDC1,35978F,01665E,543005,C7EAE5",
				"08306B,08519C,2171B5,4292C6,6BAED6,9ECAE1,C6DBEF,DEEBF7",
				"1B9E77,D95F02,7570B3,E7298A,66A61E,E6AB02,A6761D,666666");
			Add("DravoTec6", new string[] { "Default", "Modern", "Business", "Bright" },
				"0000A0,A00000,00A000,A0A000,A000A0,00A0A0,606060,C06000",
				"5B9BD5,ED7D31,A5A5A5,FFC000,4472C4,70AD47,255E91,9E480E",
				"1F497D,943634,4F6228,3F3151,205867,974806,0F243E,632423",
				"FF4040,40FF40,4040FF,FFFF40,FF40FF,40FFFF,FF8000,8000FF");
			Add("Schemes3", new string[] { "Mesa" },
				"A6611A,DFC27D,80CDC1,018571,D01C8B,F1B6DA,B8E186,4DAC26");
			Add("HighContrast", new string[] { "HighContrast" },
				"000000,FFFFFF,FFFF00,00FFFF,FF00FF,00FF00,FF0000,0000FF");
			AddShades("Blues", Color.FromArgb(33, 102, 172));
			AddShades("Greens", Color.FromArgb(35, 139, 69));
			AddShades("Reds", Color.FromArgb(203, 24, 29));
			AddShades("Oranges", Color.FromArgb(230, 85, 13));
			AddShades("Purples", Color.FromArgb(106, 81, 163));
			AddShades("Magentas", Color.FromArgb(174, 1, 126));
			AddShades("Mono", Color.FromArgb(64, 64, 64));
			foreach (string hued in new string[] { "Belltown", "Breeze", "Cardinal", "Citrus", "Granite", "Jet", "Lacquer",
				"Lichen", "Metro", "Obsidian", "Petal", "Plastic", "Pocket", "Reflector", "SP_Classic", "SP_Default",
				"SP_Simple", "Verdant", "Vintage", "Wheat" })
				AddHues(hued, new string[] { hued });
			AddHues("Mobile", new string[] { "Light", "Dark" });
			AddHues("Robot", new string[] { "Light", "Dark" });
		}

		private static void Add(string group, string[] subs, params string[] specs)
		{
			Color[][] colors = new Color[specs.Length][];
			for (int i = 0; i < specs.Length; i++)
			{
				// Each spec is a comma list of six-digit hex RGB values; such a value parses to an
				// int with a zero alpha byte, so the outer FromArgb sets alpha to 255.
				string[] parts = specs[i].Split(',');
				colors[i] = new Color[parts.Length];
				for (int j = 0; j < parts.Length; j++)
					colors[i][j] = Color.FromArgb(255, Color.FromArgb(Convert.ToInt32(parts[j], 16)));
			}
			groups.Add(new Group(group, subs, colors));
		}

		// Eight shades of one color, dark to light.
		private static void AddShades(string group, Color color)
		{
			Color[] colors = new Color[8];
			for (int i = 0; i < colors.Length; i++)
			{
				// mix runs from 0 to 7/9, so the first shade is the base color and the last stops
				// short of white; for Blues the red channel goes from 33 at i = 0 to 33 + 222 ×
				// 7/9 ≈ 205 at i = 7, truncated.
				float mix = i / 9f;
				colors[i] = Color.FromArgb((int)(color.R + (255 - color.R) * mix), (int)(color.G + (255 - color.G) * mix), (int)(color.B + (255 - color.B) * mix));
			}
			groups.Add(new Group(group, new string[] { group }, new Color[][] { colors }));
		}

		// Ten colors around the color wheel, starting from a hue taken from the name (darker for a "Dark" palette).
		private static void AddHues(string group, string[] subs)
		{
			int seed = 0;
			// A string hash kept in 0..359 gives each group its own start hue; for "Jet" it steps
			// 74, 235, 201.
			foreach (char c in group)
				seed = (seed * 31 + c) % 360;
			Color[][] colors = new Color[subs.Length][];
			for (int s = 0; s < subs.Length; s++)
			{
				// Only the exact sub name "Dark" gets the lower value; "Light" and every other
				// name get 0.85.
				double value = subs[s] == "Dark" ? 0.55 : 0.85;
				colors[s] = new Color[10];
				for (int i = 0; i < 10; i++)
					colors[s][i] = FromHsv((seed + i * 137) % 360, 0.6, value);
			}
			groups.Add(new Group(group, subs, colors));
		}

		/// <summary>
		/// HSV to RGB with hue in degrees and saturation and value in 0..1; channels are truncated,
		/// so hue 0, saturation 0.6, value 0.85 gives (216, 86, 86).
		/// </summary>
		private static Color FromHsv(double hue, double saturation, double value)
		{
			double c = value * saturation;
			double x = c * (1 - Math.Abs((hue / 60) % 2 - 1));
			double m = value - c;
			double r = 0, g = 0, b = 0;
			if (hue < 60) { r = c; g = x; }
			else if (hue < 120) { r = x; g = c; }
			else if (hue < 180) { g = c; b = x; }
			else if (hue < 240) { g = x; b = c; }
			else if (hue < 300) { r = x; b = c; }
			else { r = c; b = x; }
			return Color.FromArgb((int)((r + m) * 255), (int)((g + m) * 255), (int)((b + m) * 255));
		}

		private static string FullName(Group group, int sub)
		{
			// The first sub-palette is named by the group alone, so "Schemes" selects Classic and
			// "Schemes.Alternate" the second list.
			return sub == 0 ? group.Name : group.Name + "." + group.Subs[sub];
		}

		private static Color[] Find(string name)
		{
			if (name != null)
			{
				foreach (Group group in groups)
				{
					for (int i = 0; i < group.Subs.Length; i++)
					{
						if (string.Equals(FullName(group, i), name, StringComparison.OrdinalIgnoreCase))
							return group.Colors[i];
					}
				}
			}
			return groups[0].Colors[0];
		}

		public Palette(string name)
		{
			this.name = name;
			// colors references the shared table array, not a copy.
			this.colors = Find(name);
		}

		public string Name
		{
			get { return this.name; }
		}

		public Color[] Colors
		{
			// Returns a copy so that callers cannot change the shared table.
			get { return (Color[])this.colors.Clone(); }
		}

		// The color of a series: the palette's colors, repeated.
		public Color GetSeriesColor(int series)
		{
			if (series < 0)
				series = 0;
			// Wraps around: with 16 colors, series 17 gets index 1.
			return this.colors[series % this.colors.Length];
		}

		// Puts the names of the group's palettes into the slots given for them (-1: not listed).
		public void GetSubPalettes(string group, string[] names, int[] slots)
		{
			// slots[i] is the index in names for sub-palette i; a negative or out-of-range slot is
			// skipped. Only the first matching group is used, and an unknown group leaves names
			// untouched.
			foreach (Group g in groups)
			{
				if (!string.Equals(g.Name, group, StringComparison.OrdinalIgnoreCase))
					continue;
				for (int i = 0; i < g.Subs.Length && i < slots.Length; i++)
				{
					if (slots[i] >= 0 && slots[i] < names.Length)
						names[slots[i]] = FullName(g, i);
				}
				return;
			}
		}

		// Draws the palette's colors as side-by-side bars (the palette menu's preview).
		public static void DrawPreview(Graphics graphics, Rectangle bounds, string name)
		{
			Color[] colors = Find(name);
			int count = Math.Min(colors.Length, 8);
			for (int i = 0; i < count; i++)
			{
				// Bar edges come from cumulative integer division, so the bars tile the width
				// without gaps: width 100 and 8 colors give edges 0, 12, 25, 37, 50 and so on.
				int left = bounds.Left + bounds.Width * i / count;
				int right = bounds.Left + bounds.Width * (i + 1) / count;
				using (SolidBrush brush = new SolidBrush(colors[i]))
					graphics.FillRectangle(brush, left, bounds.Top, right - left, bounds.Height);
			}
			// Width and height minus one keep the outline inside bounds, since DrawRectangle
			// covers one pixel past them.
			graphics.DrawRectangle(Pens.Gray, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
		}

		public override string ToString()
		{
			return this.name;
		}
	}

	// A chart file stores a palette as its name (ToString); reads it back by that name.
	public class PaletteConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string name = value as string;
			// Any string converts, because unknown names fall back to the default colors; other
			// inputs go to the base converter.
			return name != null ? new Palette(name) : base.ConvertFrom(context, culture, value);
		}
	}
}
