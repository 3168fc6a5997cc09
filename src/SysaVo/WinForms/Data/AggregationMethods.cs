/*
 * Offers five shared aggregation methods, each a Method object holding a key, a display name and a
 * function from a list of doubles to one double. With no values, Sum and Count give 0 while
 * Average, Minimum and Maximum give NaN.
 */
using System;
using System.Collections.Generic;

namespace SysaVo.WinForms.Data
{
	// How the values of a measure that fall in one group are reduced to one value.
	public static class AggregationMethods
	{
		public static readonly DataField.IAggregationMethod Sum = new Method("Sum", "Sum", values =>
		{
			double total = 0;
			foreach (double v in values)
				total += v;
			return total;
		});

		public static readonly DataField.IAggregationMethod Average = new Method("Average", "Average", values =>
		{
			double total = 0;
			foreach (double v in values)
				total += v;
			// Divides by the number of all values; an empty list gives NaN.
			return values.Count == 0 ? double.NaN : total / values.Count;
		});

		public static readonly DataField.IAggregationMethod Minimum = new Method("Min", "Minimum", values =>
		{
			// NaN marks no value yet, so the first value replaces it; a NaN in the input never
			// wins a comparison and is passed over, e.g. 5, NaN, 3 gives 3. Maximum works the same
			// way.
			double result = double.NaN;
			foreach (double v in values)
				if (double.IsNaN(result) || v < result)
					result = v;
			return result;
		});

		public static readonly DataField.IAggregationMethod Maximum = new Method("Max", "Maximum", values =>
		{
			double result = double.NaN;
			foreach (double v in values)
				if (double.IsNaN(result) || v > result)
					result = v;
			return result;
		});

		/// <summary>
		/// Counts every value, NaN included.
		/// </summary>
		public static readonly DataField.IAggregationMethod Count = new Method("Count", "Count", values => values.Count);

		private sealed class Method : DataField.IAggregationMethod
		{
			private readonly string key;
			private readonly string displayName;
			private readonly Func<IList<double>, double> aggregate;

			internal Method(string key, string displayName, Func<IList<double>, double> aggregate)
			{
				this.key = key;
				this.displayName = displayName;
				this.aggregate = aggregate;
			}

			public string Key
			{
				get { return this.key; }
			}

			public string DisplayName
			{
				get { return this.displayName; }
			}

			public double Aggregate(IList<double> values)
			{
				return this.aggregate(values);
			}

			public override string ToString()
			{
				return this.displayName;
			}
		}
	}
}
