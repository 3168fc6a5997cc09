/*
 * Evaluates a comparison of two operands taken from an item. Contains tests whether the first
 * value's text includes the second's, ignoring case under the current culture, and is false when
 * either is null. The other operators map the sign of CompareValues to a bool. The operator is
 * persisted as an enum between the two operand objects.
 */
using System;
using System.Collections;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	public enum ComparisonOperator
	{
		Equal,
		NotEqual,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual,
		Contains
	}

	// Compares two values: numbers and dates by value, anything else by its text.
	public class Compare : IOperand<bool>, IPersistable
	{
		private IOperand<object> left;
		private IOperand<object> right;
		private ComparisonOperator op;

		private Compare()
		{
		}

		public Compare(IOperand<object> left, ComparisonOperator op, IOperand<object> right)
		{
			this.left = left;
			this.op = op;
			this.right = right;
		}

		public bool Evaluate(object item)
		{
			object a = this.left.Evaluate(item);
			object b = this.right.Evaluate(item);
			if (this.op == ComparisonOperator.Contains)
			{
				return a != null && b != null &&
					Convert.ToString(a).IndexOf(Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase) >= 0;
			}
			int c = CompareValues(a, b);
			switch (this.op)
			{
				case ComparisonOperator.Equal:
					return c == 0;
				case ComparisonOperator.NotEqual:
					return c != 0;
				case ComparisonOperator.LessThan:
					return c < 0;
				case ComparisonOperator.LessThanOrEqual:
					return c <= 0;
				case ComparisonOperator.GreaterThan:
					return c > 0;
				// GreaterThanOrEqual, and any value outside the named cases, lands here.
				default:
					return c >= 0;
			}
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.WriteObject("Left", this.left, null);
			writer.WriteEnum("Operator", (ulong)this.op, typeof(ComparisonOperator));
			writer.WriteObject("Right", this.right, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool found;
			this.left = (IOperand<object>)reader.ReadObject("Left", null, null, out found);
			this.op = (ComparisonOperator)reader.ReadEnum("Operator", typeof(ComparisonOperator), out found);
			this.right = (IOperand<object>)reader.ReadObject("Right", null, null, out found);
		}

		public static int CompareValues(object a, object b)
		{
			// Null and DBNull are equal to each other and less than any other value, e.g. null
			// against 0 gives -1.
			if (a == null || a is DBNull)
				return (b == null || b is DBNull) ? 0 : -1;
			if (b == null || b is DBNull)
				return 1;
			// Mixed numeric types compare as doubles, e.g. int 2 and decimal 2.0 give 0; same-type
			// comparable values use their own CompareTo; anything else, such as a string against a
			// date, compares their text with the default comparer.
			if (IsNumeric(a) && IsNumeric(b))
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a.GetType() == b.GetType() && a is IComparable)
				return ((IComparable)a).CompareTo(b);
			return Comparer.Default.Compare(Convert.ToString(a), Convert.ToString(b));
		}

		internal static bool IsNumeric(object value)
		{
			// Only these numeric type codes count; bool, char, strings and dates do not.
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
			}
			return false;
		}
	}
}
