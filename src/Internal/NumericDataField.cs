/*
 * Marks a data column as a numeric measure and lists how it can be aggregated and grouped.
 */
using System;
using System.Collections.Generic;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// A numeric column: a measure, aggregated when the data is grouped.
	public class NumericDataField : DataField
	{
		public NumericDataField()
		{
		}

		public NumericDataField(string dataPath) : base(dataPath)
		{
		}

		/// <summary>
		/// Accepts the built-in integer, floating-point and decimal types, with a nullable wrapper
		/// unwrapped first so that int? qualifies; Boolean, Char, String, DateTime and every other
		/// type code fall through to false.
		/// </summary>
		public static bool SupportsDataType(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			switch (Type.GetTypeCode(type))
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

		public override bool IsMeasure
		{
			get { return true; }
		}

		/// <summary>
		/// Each read returns a new array, so changing one does not affect the next read.
		/// </summary>
		public override IEnumerable<DataField.IAggregationMethod> AggregationMethodList
		{
			get
			{
				return new DataField.IAggregationMethod[]
				{
					AggregationMethods.Sum, AggregationMethods.Average, AggregationMethods.Minimum,
					AggregationMethods.Maximum, AggregationMethods.Count
				};
			}
		}

		public override IEnumerable<DataField.IGroupMembership> GroupMembershipList
		{
			// ByRange is built with 10 here; each read makes new instances.
			get { return new DataField.IGroupMembership[] { new GroupMemberships.ByValue(), new GroupMemberships.ByRange(10) }; }
		}
	}
}
