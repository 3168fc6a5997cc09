using System;
using System.ComponentModel;
using System.IO;
using System.Drawing.Design;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Professional;
using System.Drawing.Imaging;
using SysaVo.WinForms.Collections;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Configuration;
using DravoTec.WinForms.Serializing;
using DravoTec.WinForms.Configuration;
using DravoTec.WinForms.Data;
using Cfx = DravoTec.WinForms;
using Cfd = DravoTec.WinForms.Data;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Serves as a condition for axis sections.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SectionCondition : RangeConditionBase, IPropertyManagerContainer
	{
		#region constructors
		/// <summary>
		/// Initializes a new instance of the SectionCondition class.
		/// </summary>
		public SectionCondition()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SectionCondition class and sets its 
		/// section to the one specified.
		/// </summary>
		public SectionCondition(AxisSection section)
			: this()
		{
			this.section = propertyManager.Set(section, 
				SectionDefaults.Zero);
		}

		internal SectionCondition(ChartLogic _chartLogic): this()
		{
			host = _chartLogic;
		}
		#endregion constructors

		#region methods
		#region protected - overriden
		private PropertyManager.ContainerCollection GetNestedComponents()
		{
			PropertyManager.ContainerCollection cc = new PropertyManager.ContainerCollection(1);
			// The section must implement IPropertyManagerContainer or this cast throws. A new
			// collection is built on every call, so it always reflects the current section
			// instance.
			cc.Add((IPropertyManagerContainer)section, SectionDefaults.Zero);
			return cc;
		}

		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Own state goes at (level, index), the base at (level + 1, 0) and the nested section
			// at (level + 1, 1). RestorePropertyManagers must use exactly the same slots or state
			// is restored into the wrong manager.
			propertyManager.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			GetNestedComponents().ResolveNestedProperties(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Mirrors the slot layout used by ResolveNestedProperties.
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			GetNestedComponents().RestorePropertyManagers(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
		}

		protected override void ResetDirty()
		{
			base.ResetDirty();
			GetNestedComponents().ResetDirty(ref propertyManager);
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			GetNestedComponents().MakeSetDirty(ref propertyManager);
		}

		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			// Base data, then this manager, then the section; Load reads them back in the same
			// order, so keep both in step.
			base.Save(writer);
			propertyManager.Save(writer);
			if (propertyManager.ShouldSerialize(writer, SectionDefaults.Zero))
				writer.WriteObject("Section", section, typeof(AxisSection));
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			propertyManager.Load(reader);
			// Bit 1 of the reader style decides what happens when no "Section" entry is read:
			// clear means reset to the default, set means keep the current value.
			bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;
			// Starts false so a skipped read also counts as missing and, with resetMissing, leads
			// to a reset.
			bool found = false;
			if (propertyManager.ShouldSerialize(reader, SectionDefaults.Zero))
			{
				AxisSection loaded = (AxisSection)reader.ReadObject("Section", section, typeof(AxisSection), out found);
				if (found)
					section = propertyManager.Set(loaded, SectionDefaults.Zero);
			}
			if (resetMissing && !found)
				section = propertyManager.Reset<AxisSection>(SectionDefaults.Zero, null);
		}
		#endregion protected - overriden
		#region public

        /// <summary>
        /// Determines whether the condition is met or not for the specific value.
        /// </summary>
        /// <param name="value">The value you're checking to check in compliance with the condition.</param>
        public override bool Evaluate(double value)
        {
            // Bounds are read from the section each time, so changing the section's numbers
            // changes the result without replacing the condition.
            return InRange(value, false, section.FromNumeric, false, section.ToNumeric);
        }

        /// <summary>
        /// Returns a string representation of the condition.
        /// </summary>
        public override String ToString()
        {
            return section.ToString();
        }

		#endregion public
		#region private
		private void Repaint()
		{
			PaintInternal();
		}
		#endregion private
		#endregion methods
		#region properties
		#region public
		/// <summary>
		/// Gets or sets the section used for range checking.
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedDescription("SectionCondition.Section")]
		public AxisSection Section
		{
			get
			{
				return section;
			}
			set
			{
				// The value is recorded through the manager before Repaint, so the redraw sees the
				// new section.
				section = propertyManager.Set(value, SectionDefaults.Zero);
				Repaint();
			}
		}
		#endregion public
		#endregion properties
		#region data
		static readonly string[] propertyNames = new string[] { "Section" };

		PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);

		AxisSection section;

		private static class SectionDefaults
		{
			/// <summary>
			/// Identifier passed to the property manager for "Section", the only entry in
			/// propertyNames; keep the two aligned if properties are added.
			/// </summary>
			public const int Zero = 0;
		}
		#endregion data
	}

	/// <summary>
	/// Serves as a custom line condition on axis values.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CustomGridLineCondition : Condition, IPropertyManagerContainer
	{
		#region constructors
		/// <summary>
		/// Initializes an instance of the CustomGridLineCondition class.
		/// </summary>
		public CustomGridLineCondition()
			: base()
		{
		}

		/// <summary>
		/// Initializes an instance of the CustomGridLineCondition class and sets its 
		/// GridLine property to the specified CustomGridLine instance.
		/// </summary>
		/// <param name="gridLine">The custom grid line to set the GridLine property to.</param>
		public CustomGridLineCondition(CustomGridLine gridLine)
			: this()
		{
			this.gridLine = propertyManager.Set(gridLine,
				GridLineDefaults.Zero);
		}

		internal CustomGridLineCondition(ChartLogic _chartLogic)
			: this()
		{
			host = _chartLogic;
		}
		#endregion constructors

		#region methods

		#region protected - overriden
		private PropertyManager.ContainerCollection GetNestedComponents()
		{
			PropertyManager.ContainerCollection cc = new PropertyManager.ContainerCollection(1);
			// The grid line must implement IPropertyManagerContainer or the cast throws.
			cc.Add((IPropertyManagerContainer)gridLine, GridLineDefaults.Zero);
			return cc;
		}

		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Slot layout (level, index), (level + 1, 0) for the base, (level + 1, 1) for the grid
			// line; RestorePropertyManagers depends on it matching.
			propertyManager.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			GetNestedComponents().ResolveNestedProperties(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			GetNestedComponents().RestorePropertyManagers(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
		}

		protected override void ResetDirty()
		{
			base.ResetDirty();
			GetNestedComponents().ResetDirty(ref propertyManager);
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			GetNestedComponents().MakeSetDirty(ref propertyManager);
		}

		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			// Write order must match the read order in Load.
			base.Save(writer);
			propertyManager.Save(writer);
			if (propertyManager.ShouldSerialize(writer, GridLineDefaults.Zero))
				writer.WriteObject("GridLine", gridLine, typeof(CustomGridLine));
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			propertyManager.Load(reader);
			// Same rule as SectionCondition: with bit 1 clear, a missing "GridLine" entry resets
			// the line to its default; with it set, the current line is kept.
			bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;
			bool found = false;
			if (propertyManager.ShouldSerialize(reader, GridLineDefaults.Zero))
			{
				CustomGridLine loaded = (CustomGridLine)reader.ReadObject("GridLine", gridLine, typeof(CustomGridLine), out found);
				if (found)
					gridLine = propertyManager.Set(loaded, GridLineDefaults.Zero);
			}
			if (resetMissing && !found)
				gridLine = propertyManager.Reset<CustomGridLine>(GridLineDefaults.Zero, null);
		}
		#endregion protected - overriden

		#region public
		/// <summary>
		/// Determines whether the condition is met or not for the specific value.
		/// </summary>
		/// <param name="value">The value you're checking to check in compliance with the condition.</param>
		public override bool Evaluate(double value)
		{
			// The comparison is inclusive: with NumericValue 10, a value of 10 meets the condition
			// and 9.99 does not.
			bool result = value >= gridLine.NumericValue;

			// Inverse flips the outcome, so with NumericValue 10 and Inverse set, 10 gives false
			// and 9 gives true.
			return Inverse ? !result : result;
		}

		/// <summary>
		/// Returns a string representation of the condition.
		/// </summary>
		public override String ToString()
		{
			return gridLine.ToString();
		}

		#endregion public

		#region private
		private void Repaint()
		{
			PaintInternal();
		}
		#endregion private

		#endregion methods

		#region properties

		#region public
		/// <summary>
		/// Gets or sets the grid line that receives format values where 
		/// applicable, i.e. if the condition is met.
		/// </summary>
		[LocalizedDescription("Condition.To")]
		[NotifyParentProperty(true)]
		public CustomGridLine GridLine
		{
			get
			{
				return gridLine;
			}
			set
			{
				// Store through the manager first so the repaint uses the new line.
				gridLine = propertyManager.Set(value, GridLineDefaults.Zero);
				Repaint();
			}
		}
		#endregion public

		#endregion properties

		#region data
		static readonly string[] propertyNames = new string[] { "GridLine" };

		PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);

		#region internal

		CustomGridLine gridLine;

		private static class GridLineDefaults
		{
			/// <summary>
			/// Identifier for "GridLine", the only entry in propertyNames; keep them aligned.
			/// </summary>
			public const int Zero = 0;
		}

		#endregion internal of data
		#endregion data
	}
}
