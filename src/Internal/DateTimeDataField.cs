/*
 * Defines a data field for date values that can group its items by raw value, or by year, quarter,
 * month or day.
 */
using System;
using System.Collections.Generic;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// A date column: X values or labels, grouped by year, quarter, month or day.
	public class DateTimeDataField : DataField
	{
		public DateTimeDataField()
		{
		}

		public DateTimeDataField(string dataPath) : base(dataPath)
		{
		}

		public override IEnumerable<DataField.IGroupMembership> GroupMembershipList
		{
			get
			{
				// Each get builds a new array of five new membership objects, in this order, so
				// callers never share instances.
				return new DataField.IGroupMembership[]
				{
					new GroupMemberships.ByValue(),
					new GroupMemberships.ByDate(GroupMemberships.DatePart.Year),
					new GroupMemberships.ByDate(GroupMemberships.DatePart.Quarter),
					new GroupMemberships.ByDate(GroupMemberships.DatePart.Month),
					new GroupMemberships.ByDate(GroupMemberships.DatePart.Day)
				};
			}
		}
	}
}
