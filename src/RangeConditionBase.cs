/*
 * Adds a property manager to a Condition's persistence and offers a bounds test for range
 * conditions. Save and Load handle base data before this manager's, while snapshots save and
 * restore this manager's state first and give the base the next level at index 0. Dirty resets and
 * marks cover both.
 */
using System;
using System.ComponentModel;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms;

namespace DravoTec.WinForms {
	[TypeConverter (typeof (ExpandableObjectConverter))]
	public abstract class RangeConditionBase : Condition, IPropertyManagerContainer {
		private PropertyManager propertyManager = new PropertyManager (sAllManagedProperties, new int[0]);
		protected double conditionPercentage;
		private static readonly string[] sAllManagedProperties = new string[] {
		};

		protected RangeConditionBase () {
		}

		PropertyManager.ContainerCollection PropertyManagers {
			get {
				return null;
			}
		}
	
		[CLSCompliant(false)]
		protected override void ResolveNestedProperties (System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty) {
			// This manager's snapshot takes the given level and index, and the base gets level+1
			// and index 0; RestorePropertyManagers must mirror this when reading back.
			propertyManager.SaveState (savedPropertyManagers, level, index);
			base.ResolveNestedProperties (savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			// Merges this manager's set and dirty flags into the base's results, so a change on
			// either side is reported.
			isAnyPropertySet |= propertyManager.IsAnySet;
			isAnyPropertyDirty |= propertyManager.IsAnyDirty;
		}
	
		[CLSCompliant(false)]
		protected override void RestorePropertyManagers (System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations) {
			propertyManager.RestoreFromState (savedPropertyManagers, level, index);
			base.RestorePropertyManagers (savedPropertyManagers, level + 1, 0, reverseOperations);
		}

		protected override void ResetDirty () {
			base.ResetDirty ();
			propertyManager.ResetDirty ();
		}

		protected override void MakeSetDirty () {
			base.MakeSetDirty ();
			propertyManager.MakeSetDirty ();
		}
	
		[CLSCompliant(false)]
		protected override void Save (SysaVo.WinForms.Internal.IPersistWriter writer) {
			base.Save (writer);
			propertyManager.Save (writer);
		}

		[CLSCompliant(false)]
		protected override void Load (SysaVo.WinForms.Internal.IPersistReader reader) {
			base.Load (reader);
			propertyManager.Load (reader);
		}
	
		/// <summary>
		/// An open bound excludes its endpoint. With Inverse set, the result is the complement: for
		/// from 0 open and to 10 closed, 0 is out and 10 is in, while inverted 0 is in and 10 is
		/// out.
		/// </summary>
		protected bool InRange (double value, bool fromOpen, double from, bool toOpen, double to) {
			bool inFrom;
			if (fromOpen)
				inFrom = value > from;
			else
				inFrom = value >= from;
			bool inTo;
			if (toOpen)
				inTo = value < to;
			else
				inTo = value <= to;
			if (Inverse) {
				if (!inFrom)
					return true;
				return !inTo;
			}
			if (!inFrom)
				return false;
			return inTo;
		}

		internal double ConditionPercentage {
			get {
				return 	conditionPercentage;
			}
		}
	}
}
