/*
 * Group memberships map a field value to a group key with GetGroupKey; values whose keys are equal
 * fall in one group, and GetGroupLabel turns a key into its label. Base supplies labelling through
 * its own Format or the field's formatting, equality by type and Name, and persistence of Format
 * followed by a subclass hook. SameGroup filters items by comparing the key of an item's value
 * with the key of a reference value. ByValue, ByDate, ByRange and ByFirstLetter differ only in how
 * they compute keys and labels.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data
{
	// The ways a field's values can be put into groups.
	public static class GroupMemberships
	{
		public abstract class Base : DataField.IGroupMembership, IGroupMembershipEx, IPersistable
		{
			private string format;

			protected Base(string format)
			{
				this.format = format;
			}

			public abstract string Name { get; }

			// The format of the group labels (edited by the group membership control).
			public string Format
			{
				get { return this.format; }
				set { this.format = value; }
			}

			public abstract object GetGroupKey(object value);

			/// <summary>
			/// A null key gives an empty label. The membership's own Format wins only when it is
			/// set and the key is formattable; otherwise the field's Format applies.
			/// </summary>
			public virtual string GetGroupLabel(object key, DataField field)
			{
				if (key == null)
					return string.Empty;
				IFormattable formattable = key as IFormattable;
				if (formattable != null && !string.IsNullOrEmpty(this.format))
					return formattable.ToString(this.format, field.Culture);
				return field.ToText(key);
			}

			public IOperand<bool> CreateFilterCondition(IOperand<object> field, IOperand<object> value)
			{
				return new SameGroup(this, field, value);
			}

			public Control GetInputControls()
			{
				return new GroupMembershipUserControl(this);
			}

			public override bool Equals(object obj)
			{
				Base other = obj as Base;
				// Equality uses only the type and Name: Format and subclass fields such as Step
				// take no part.
				return other != null && other.GetType() == this.GetType() && other.Name == this.Name;
			}

			public override int GetHashCode()
			{
				// Hashes the Name, consistent with Equals.
				return this.Name.GetHashCode();
			}

			public override string ToString()
			{
				return this.Name;
			}

			void IPersistable.Save(IPersistWriter writer)
			{
				// Base writes Format before the subclass settings, and Load reads them in the same
				// order.
				writer.Write("Format", this.format);
				this.Save(writer);
			}

			void IPersistable.Load(IPersistReader reader)
			{
				reader.Read("Format", ref this.format);
				this.Load(reader);
			}

			// the settings of a kind of group beside its format
			protected virtual void Save(IPersistWriter writer)
			{
			}

			protected virtual void Load(IPersistReader reader)
			{
			}
		}

		// True when the item's value falls in the same group as the reference value.
		private sealed class SameGroup : IOperand<bool>, IPersistable
		{
			private IGroupMembershipEx membership;
			private IOperand<object> field;
			private IOperand<object> value;

			private SameGroup()
			{
			}

			internal SameGroup(IGroupMembershipEx membership, IOperand<object> field, IOperand<object> value)
			{
				this.membership = membership;
				this.field = field;
				this.value = value;
			}

			void IPersistable.Save(IPersistWriter writer)
			{
				writer.WriteObject("Membership", this.membership, null);
				writer.WriteObject("Field", this.field, null);
				writer.WriteObject("Value", this.value, null);
			}

			void IPersistable.Load(IPersistReader reader)
			{
				bool found;
				this.membership = (IGroupMembershipEx)reader.ReadObject("Membership", null, null, out found);
				this.field = (IOperand<object>)reader.ReadObject("Field", null, null, out found);
				this.value = (IOperand<object>)reader.ReadObject("Value", null, null, out found);
			}

			public bool Evaluate(object item)
			{
				// Both operands are evaluated on the same item and their keys compared with
				// object.Equals, so boxed DateTime keys compare by value. With ByDate Month, two
				// days of the same month share one key.
				return object.Equals(this.membership.GetGroupKey(this.field.Evaluate(item)),
					this.membership.GetGroupKey(this.value.Evaluate(item)));
			}
		}

		public sealed class ByValue : Base
		{
			public ByValue() : base(null)
			{
			}

			public override string Name
			{
				get { return "Value"; }
			}

			/// <summary>
			/// The value is its own key, so each distinct value forms its own group.
			/// </summary>
			public override object GetGroupKey(object value)
			{
				return value;
			}
		}

		public enum DatePart
		{
			Year,
			Quarter,
			Month,
			Day
		}

		public sealed class ByDate : Base
		{
			private DatePart part;

			private ByDate() : base(null)
			{
			}

			/// <summary>
			/// Quarter has no default format (null), which lets GetGroupLabel build the quarter
			/// label itself.
			/// </summary>
			public ByDate(DatePart part) : base(DefaultFormat(part))
			{
				this.part = part;
			}

			protected override void Save(IPersistWriter writer)
			{
				writer.WriteEnum("Part", (ulong)this.part, typeof(DatePart));
			}

			protected override void Load(IPersistReader reader)
			{
				bool found;
				this.part = (DatePart)reader.ReadEnum("Part", typeof(DatePart), out found);
			}

			public DatePart Part
			{
				get { return this.part; }
			}

			public override string Name
			{
				get { return this.part.ToString(); }
			}

			private static string DefaultFormat(DatePart part)
			{
				switch (part)
				{
					case DatePart.Year:
						return "yyyy";
					case DatePart.Month:
						return "MMM yyyy";
					case DatePart.Day:
						return "d";
					default:
						return null;
				}
			}

			public override object GetGroupKey(object value)
			{
				// Values that are not dates are returned unchanged and so group by value.
				if (!(value is DateTime))
					return value;
				DateTime date = (DateTime)value;
				switch (this.part)
				{
					case DatePart.Year:
						return new DateTime(date.Year, 1, 1);
					case DatePart.Quarter:
						// For month 8: (8 - 1) / 3 * 3 + 1 = 7, so the key is the first day of
						// month 7.
						return new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);
					case DatePart.Month:
						return new DateTime(date.Year, date.Month, 1);
					default:
						// Day, and any other part, keeps only the date, dropping the time.
						return date.Date;
				}
			}

			public override string GetGroupLabel(object key, DataField field)
			{
				// With no Format set, a key in month 7 gives (7 - 1) / 3 + 1 = 3, so the label is
				// the year followed by " Q3".
				if (this.part == DatePart.Quarter && key is DateTime && string.IsNullOrEmpty(this.Format))
				{
					DateTime date = (DateTime)key;
					return date.Year.ToString(CultureInfo.InvariantCulture) + " Q" + ((date.Month - 1) / 3 + 1).ToString(CultureInfo.InvariantCulture);
				}
				return base.GetGroupLabel(key, field);
			}
		}

		public sealed class ByRange : Base
		{
			private double step;

			private ByRange() : base(null)
			{
			}

			public ByRange(double step) : base(null)
			{
				this.step = step;
			}

			protected override void Save(IPersistWriter writer)
			{
				writer.Write("Step", this.step);
			}

			protected override void Load(IPersistReader reader)
			{
				reader.Read("Step", ref this.step);
			}

			public double Step
			{
				get { return this.step; }
				set { this.step = value; }
			}

			public override string Name
			{
				get { return "Range"; }
			}

			public override object GetGroupKey(object value)
			{
				// A null value or a step of zero or less turns bucketing off, and the value is its
				// own key.
				if (value == null || this.step <= 0)
					return value;
				double d;
				try
				{
					d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
				catch (InvalidCastException)
				{
					return value;
				}
				catch (FormatException)
				{
					return value;
				}
				// With step 10, 27 gives 20 and -3 gives Math.Floor(-0.3) * 10 = -10.
				return Math.Floor(d / this.step) * this.step;
			}

			public override string GetGroupLabel(object key, DataField field)
			{
				// A key that is not a double, such as a value that failed conversion, is labelled
				// as a plain value.
				if (!(key is double))
					return base.GetGroupLabel(key, field);
				double from = (double)key;
				// With step 10, key 20 gives "20 - 30" in the field's formatting; the upper bound
				// is the start of the next bucket.
				return field.ToText(from) + " - " + field.ToText(from + this.step);
			}
		}

		public sealed class ByFirstLetter : Base
		{
			public ByFirstLetter() : base(null)
			{
			}

			public override string Name
			{
				get { return "First letter"; }
			}

			public override object GetGroupKey(object value)
			{
				string text = value == null ? null : value.ToString();
				// Null or empty text shares the empty key. The invariant upper case puts "apple"
				// and "Avocado" together under "A".
				return string.IsNullOrEmpty(text) ? string.Empty : char.ToUpperInvariant(text[0]).ToString();
			}
		}
	}
}
