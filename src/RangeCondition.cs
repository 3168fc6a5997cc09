using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Globalization;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Represents a condition that is met when a value falls within a range. Expands to its properties in the designer.
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public sealed class RangeCondition : RangeConditionBase, SysaVo.WinForms.Internal.IPropertyManagerContainer
	{
		#region Diagnostics

		/// <summary>
		/// The array of all possible property manager validators used by the <see cref="RangeCondition"/> class. The <see cref="PropertyIndex"/> class contains constants with the indices to this array.
		/// </summary>
		private static readonly string[] RangeConditionValidators = new string[] { "From", "FromOpen", "To", "ToOpen" };

		/// <summary>
		/// This class contains constants with the indices to the <see cref="PropertyManager"/>'s array of property validators used by the <see cref="RangeCondition"/> class.
		/// </summary>
		private static class PropertyIndex
		{
			public const int FromIndex = 0;
			public const int FromOpenIndex = 1;
			public const int ToIndex = 2;
			public const int ToOpenIndex = 3;
		}

		#endregion Diagnostics

		#region fields

		private double mFrom;
		private double mTo;
		private bool mFromOpen;
		private bool mToOpen;
		private PropertyManager ppman = new PropertyManager(RangeConditionValidators, new int[0]);

		#endregion fields

		#region constructors/destructors

		#region RangeCondition(...)

		/// <summary>
		/// Initializes a new instance of the <b>RangeCondition</b> class.
		/// </summary>
		public RangeCondition()
			: this(Double.NegativeInfinity, Double.PositiveInfinity)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>RangeCondition</b> class.
		/// </summary>
		/// <param name="from">Available through the <see cref="RangeCondition.From"/> property.</param>
		/// <param name="to">Available through the <see cref="RangeCondition.To"/> property.</param>
		public RangeCondition(double from, double to)
		{
			// Assigning through the setters marks From and To as set, so ShouldSerializeFrom and
			// ShouldSerializeTo return true even for the infinite defaults.
			From = from;
			To = to;
		}

		#endregion RangeCondition(...)

		#endregion constructors/destructors

		#region properties

		#region From

		/// <summary>
		/// Gets or sets the value at the beginning of the range.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[DefaultValue(Double.NegativeInfinity)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("Condition.From")]
		public DataUnit From
		{
			get
			{
				return (DataUnit)mFrom;
			}
			set
			{
				// Set records the property as set and returns the value to store.
				mFrom = ppman.Set((double)value, PropertyIndex.FromIndex);
				RepaintChart();
			}
		}

		private bool ShouldSerializeFrom()
		{
			return ppman.IsSet(PropertyIndex.FromIndex);
		}

		/// <summary>
		/// Resets the <see cref="From"/> property to its default value.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFrom()
		{
			// Reset clears the set flag and returns the default to store.
			mFrom = ppman.Reset(PropertyIndex.FromIndex, Double.NegativeInfinity);
			RepaintChart();
		}

		#endregion From

		#region FromOpen

		/// <summary>
		/// Determines whether the beginning of the range is represented by an open (<b>true</b>) or closed (<b>false</b>) value.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[DefaultValue(false)]
		[LocalizedDescription("Condition.FromOpen")]
		[NotifyParentProperty(true)]
		public bool FromOpen
		{
			get
			{
				return mFromOpen;
			}
			set
			{
				mFromOpen = ppman.Set(value, PropertyIndex.FromOpenIndex);
				RepaintChart();
			}
		}

		private bool ShouldSerializeFromOpen()
		{
			return ppman.IsSet(PropertyIndex.FromOpenIndex);
		}

		/// <summary>
		/// Resets the <see cref="FromOpen"/> property to its default value.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFromOpen()
		{
			mFromOpen = ppman.Reset(PropertyIndex.FromOpenIndex, false);
			RepaintChart();
		}

		#endregion FromOpen

		#region To

		/// <summary>
		/// Gets or sets the value at the end of the range.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[LocalizedDescription("Condition.To")]
		[NotifyParentProperty(true)]
		[DefaultValue(Double.PositiveInfinity)]
		public DataUnit To
		{
			get
			{
				return (DataUnit)mTo;
			}
			set
			{
				mTo = ppman.Set((double)value, PropertyIndex.ToIndex);
				RepaintChart();
			}
		}

		private bool ShouldSerializeTo()
		{
			return ppman.IsSet(PropertyIndex.ToIndex);
		}

		/// <summary>
		/// Resets the <see cref="To"/> property to its default value.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTo()
		{
			mTo = ppman.Reset(PropertyIndex.ToIndex, Double.PositiveInfinity);
			RepaintChart();
		}

		#endregion To

		#region ToOpen

		/// <summary>
		/// Determines whether the end of the range is represented by an open (<b>true</b>) or closed (<b>false</b>) value.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[DefaultValue(false)]
		[LocalizedDescription("Condition.ToOpen")]
		[NotifyParentProperty(true)]
		public bool ToOpen
		{
			get
			{
				return mToOpen;
			}
			set
			{
				mToOpen = ppman.Set(value, PropertyIndex.ToOpenIndex);
				RepaintChart();
			}
		}

		private bool ShouldSerializeToOpen()
		{
			return ppman.IsSet(PropertyIndex.ToOpenIndex);
		}

		/// <summary>
		/// Resets the <see cref="ToOpen"/> property to its default value.
		/// </summary>
		/// <remarks>
		/// Available at design-time.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetToOpen()
		{
			mToOpen = ppman.Reset(PropertyIndex.ToOpenIndex, false);
			RepaintChart();
		}

		#endregion ToOpen

		#endregion properties

		#region IPropertyManagerContainer implementation

		PropertyManager.ContainerCollection Managers
		{
			get
			{
				return null;
			}
		}

		#endregion IPropertyManagerContainer implementation

		#region Private methods

		void RepaintChart()
		{
			PaintInternal();
		}

		#endregion Private methods

		#region public methods

		/// <summary>
		/// Overidden; see the <see cref="RangeConditionBase.Evaluate"/>.
		/// </summary>
		public override bool Evaluate(double value)
		{
			// FromOpen and ToOpen tell InRange whether each end of the range is open or closed.
			return InRange(value, mFromOpen, mFrom, mToOpen, mTo);
		}

		/// <summary>
		/// Overiden; see the <see cref="Object.ToString"/> method.
		/// </summary>
		public override string ToString()
		{
			// The open flags are not shown; numbers use the current culture.
			return String.Format(CultureInfo.CurrentCulture, "From {0} To {1}", mFrom, mTo);
		}

		#endregion public methods

		#region property managers

		/// <summary>
		/// Overiden; see the <see cref="RangeConditionBase.ResolveNestedProperties"/> method.
		/// </summary>
		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level,
			int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// This object's manager goes at the given level and index, and the base's at level +
			// 1, index 0. RestorePropertyManagers must read them in this same layout.
			ppman.SaveState(savedPropertyManagers, level, index);

			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations,
				out isAnyPropertySet, out isAnyPropertyDirty);

			isAnyPropertySet |= ppman.IsAnySet;
			isAnyPropertyDirty |= ppman.IsAnyDirty;
		}

		/// <summary>
		/// Overidden; see the <see cref="RangeConditionBase.RestorePropertyManagers"/>.
		/// </summary>
		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level,
			int index, bool reverseOperations)
		{
			// Restores in the same order and layout as ResolveNestedProperties saved them.
			ppman.RestoreFromState(savedPropertyManagers, level, index);

			// restore the contained objects' property managers
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
		}

		/// <summary>
		/// Overridden; see the <see cref="RangeConditionBase.ResetDirty"/>.
		/// </summary>
		protected override void ResetDirty()
		{
			base.ResetDirty();
			ppman.ResetDirty();
		}

		/// <summary>
		/// Overridden; see the <see cref="RangeConditionBase.MakeSetDirty"/>.
		/// </summary>
		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			ppman.MakeSetDirty();
		}

		#endregion property managers

		#region persistence

		/// <summary>
		/// Overidden; see the <see cref="PersistBase.Save"/>.
		/// </summary>
		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save(writer);

			ppman.Save(writer);

			if (ppman.ShouldSerialize(writer, PropertyIndex.FromIndex))
				writer.Write("From", mFrom);

			if (ppman.ShouldSerialize(writer, PropertyIndex.FromOpenIndex))
				writer.Write("FromOpen", mFromOpen);

			if (ppman.ShouldSerialize(writer, PropertyIndex.ToIndex))
				writer.Write("To", mTo);

			if (ppman.ShouldSerialize(writer, PropertyIndex.ToOpenIndex))
				writer.Write("ToOpen", mToOpen);
		}

		/// <summary>
		/// Overridden; see the <see cref="PersistBase.Load"/> method.
		/// </summary>
		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);

			ppman.Load(reader);

			// Style bit 1 clear means a full load: any property not read from the stream is reset
			// to its default.
			bool resetMissing = (((int)((IPersistBase)reader).Style) & 1) == 0;
			// read is cleared before each property, so a value read for one property never counts
			// for the next. A property the manager does not serialize counts as not read.
			bool read = false;

			if (ppman.ShouldSerialize(reader, PropertyIndex.FromIndex))
			{
				double from = 0d;
				read = reader.Read("From", ref from);
				if (read)
					mFrom = ppman.Set(from, PropertyIndex.FromIndex);
			}
			if (resetMissing && !read)
				ResetFrom();

			read = false;
			if (ppman.ShouldSerialize(reader, PropertyIndex.FromOpenIndex))
			{
				bool fromOpen = false;
				read = reader.Read("FromOpen", ref fromOpen);
				if (read)
					mFromOpen = ppman.Set(fromOpen, PropertyIndex.FromOpenIndex);
			}
			if (resetMissing && !read)
				ResetFromOpen();

			read = false;
			if (ppman.ShouldSerialize(reader, PropertyIndex.ToIndex))
			{
				double to = 0d;
				read = reader.Read("To", ref to);
				if (read)
					mTo = ppman.Set(to, PropertyIndex.ToIndex);
			}
			if (resetMissing && !read)
				ResetTo();

			read = false;
			if (ppman.ShouldSerialize(reader, PropertyIndex.ToOpenIndex))
			{
				bool toOpen = false;
				read = reader.Read("ToOpen", ref toOpen);
				if (read)
					mToOpen = ppman.Set(toOpen, PropertyIndex.ToOpenIndex);
			}
			if (resetMissing && !read)
				ResetToOpen();
		}

		#endregion persistence

		#region internal methods

		internal RangeCondition(ConditionHost conditionHost) : this()
		{
			// The host is assigned only after this() has run, so the setters in the constructors
			// ran with no host.
			host = conditionHost;
		}

		#endregion internal methods
	}
}
