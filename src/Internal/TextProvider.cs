/*
 * Reads the whole reader in the constructor and keeps each row as an object array, exposing
 * columns through read-only property descriptors so rows can be bound by column name. The
 * constructor parses in three passes: it collects the split lines, decides each column's type, and
 * then converts the cells. Once built, the rows never change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// Rows of a tab separated text (the chart's text file format): the first line holds the column names;
	// a column whose cells all read as numbers gives doubles, any other column strings.
	internal sealed class TextProvider : IDataProvider
	{
		private readonly List<object[]> rows = new List<object[]>();
		private readonly ItemProperties properties;

		public TextProvider(TextReader reader)
		{
			string header = reader.ReadLine();
			// With no header line there are zero columns, so every row becomes an empty array.
			string[] names = header == null ? new string[0] : header.Split('\t');
			List<string[]> cells = new List<string[]>();
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				// Blank lines are skipped and are not counted as rows.
				if (line.Length != 0)
					cells.Add(line.Split('\t'));
			}
			bool[] numeric = new bool[names.Length];
			for (int column = 0; column < names.Length; column++)
			{
				numeric[column] = true;
				foreach (string[] row in cells)
				{
					double number;
					// Missing or empty cells keep a column numeric; only a non-empty cell that
					// fails an invariant parse makes it text. Cells "1.5", "" and "x" give a
					// string column, and "1,5" also fails.
					if (column < row.Length && row[column].Length != 0 && !double.TryParse(row[column], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					{
						numeric[column] = false;
						break;
					}
				}
			}
			foreach (string[] row in cells)
			{
				// Rows are cut or padded to the header's column count.
				object[] values = new object[names.Length];
				for (int column = 0; column < names.Length; column++)
				{
					string text = column < row.Length ? row[column] : string.Empty;
					if (!numeric[column])
						values[column] = text;
					else if (text.Length == 0)
						values[column] = double.NaN;
					else
						values[column] = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				this.rows.Add(values);
			}
			PropertyDescriptor[] descriptors = new PropertyDescriptor[names.Length];
			for (int column = 0; column < names.Length; column++)
				descriptors[column] = new ColumnDescriptor(names[column], column, numeric[column] ? typeof(double) : typeof(string));
			this.properties = new ItemProperties(descriptors);
		}

		public ItemProperties GetItemProperties()
		{
			return this.properties;
		}

		public IEnumerator GetEnumerator()
		{
			return this.rows.GetEnumerator();
		}

		private sealed class ColumnDescriptor : PropertyDescriptor
		{
			private readonly int column;
			private readonly Type type;

			public ColumnDescriptor(string name, int column, Type type) : base(name, null)
			{
				this.column = column;
				this.type = type;
			}

			public override Type ComponentType
			{
				// Components are the row arrays themselves.
				get { return typeof(object[]); }
			}

			public override bool IsReadOnly
			{
				get { return true; }
			}

			public override Type PropertyType
			{
				get { return this.type; }
			}

			public override object GetValue(object component)
			{
				// Any component that isn't an object[] throws InvalidCastException.
				return ((object[])component)[this.column];
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override void SetValue(object component, object value)
			{
				throw new NotSupportedException();
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
	}
}
