/*
 * Splits the format once, in the constructor, into literal strings and macro objects. Each call to
 * Expand walks that list and asks MacroExpander for each macro's item, so Measure and Paint, which
 * both expand again, show the values at the time of the call. ContainsFields parses a format
 * without keeping the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// Expands the macros of a label or tooltip format: "%v" (one letter), "%{SeriesText}" (a name),
	// "%[Field]" (a data field), each optionally followed by "(seriesOffset,pointOffset)"; "%%" is a percent sign.
	// MacroExpander turns each macro into the item that shows its value.
	public sealed class FormatStringExpander
	{
		public delegate IRenderableItem MacroExpanderDelegate(ExpandableMacro macro);

		/// <summary>
		/// Each element is either a string of literal text or an ExpandableMacro, in format order;
		/// literal text between two macros is merged into one string.
		/// </summary>
		private readonly List<object> parts;
		public MacroExpanderDelegate MacroExpander;

		public FormatStringExpander(string format)
		{
			this.parts = Parse(format);
		}

		public static bool ContainsFields(string format)
		{
			foreach (object part in Parse(format))
			{
				ExpandableMacro macro = part as ExpandableMacro;
				if (macro != null && macro.IsField)
					return true;
			}
			return false;
		}

		public string Expand()
		{
			StringBuilder sb = new StringBuilder();
			foreach (object part in this.parts)
			{
				ExpandableMacro macro = part as ExpandableMacro;
				if (macro == null)
				{
					sb.Append((string)part);
					continue;
				}
				// With no expander, or a null item, the macro is written back as it stood (for
				// example "%x"); an item whose Value is null adds nothing.
				IRenderableItem item = this.MacroExpander != null ? this.MacroExpander(macro) : null;
				if (item == null)
					sb.Append(macro.Text);
				else if (item.Value != null)
					sb.Append(Convert.ToString(item.Value, System.Globalization.CultureInfo.CurrentCulture));
			}
			return sb.ToString();
		}

		public Size Measure(Font font)
		{
			return TextRenderer.MeasureText(Expand(), font);
		}

		public void Paint(IGraphicsEx g, Font font, Color color, PointF location)
		{
			using (Brush brush = new SolidBrush(color))
			{
				g.Graphics.DrawString(Expand(), font, brush, location);
			}
		}

		private static List<object> Parse(string format)
		{
			List<object> parts = new List<object>();
			if (string.IsNullOrEmpty(format))
				return parts;
			StringBuilder literal = new StringBuilder();
			int i = 0;
			while (i < format.Length)
			{
				char c = format[i];
				// A '%' that ends the format is kept as a literal.
				if (c != '%' || i + 1 >= format.Length)
				{
					literal.Append(c);
					i++;
					continue;
				}
				char next = format[i + 1];
				if (next == '%')
				{
					literal.Append('%');
					i += 2;
					continue;
				}
				int start = i;
				string name;
				bool isField = false;
				if (next == '{' || next == '[')
				{
					// Without the closing bracket only the '%' is taken as literal, and the rest
					// is read on as text, so "%{abc" comes out unchanged.
					int close = format.IndexOf(next == '{' ? '}' : ']', i + 2);
					if (close < 0)
					{
						literal.Append(c);
						i++;
						continue;
					}
					name = format.Substring(i + 2, close - i - 2);
					isField = next == '[';
					i = close + 1;
				}
				else if (char.IsLetter(next))
				{
					name = next.ToString();
					i += 2;
				}
				else
				{
					// A '%' followed by anything other than a letter, bracket or '%' (a digit, a
					// space) is literal.
					literal.Append(c);
					i++;
					continue;
				}
				int index = 0, offset = 0;
				// The offsets are read only as exactly two integers in parentheses: "%v(1,-2)"
				// gives index 1 and offset -2, while in "%v(1)" the "(1)" stays literal text.
				if (i < format.Length && format[i] == '(')
				{
					int close = format.IndexOf(')', i);
					string[] numbers = close < 0 ? null : format.Substring(i + 1, close - i - 1).Split(',');
					int s, p;
					if (numbers != null && numbers.Length == 2 && int.TryParse(numbers[0], out s) && int.TryParse(numbers[1], out p))
					{
						index = s;
						offset = p;
						i = close + 1;
					}
				}
				if (literal.Length > 0)
				{
					parts.Add(literal.ToString());
					literal.Length = 0;
				}
				ExpandableMacro macro = new Token();
				// Text spans from the '%' to the end of any offsets, so the macro "%v(1,-2)" keeps
				// all of those characters.
				macro.Init(format.Substring(start, i - start), name, isField, index, offset);
				parts.Add(macro);
			}
			if (literal.Length > 0)
				parts.Add(literal.ToString());
			return parts;
		}
	}
}
