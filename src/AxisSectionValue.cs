/*
 * Holds an axis section bound as either a plain number or a calculation kind, and the property
 * setters keep the two from both being active. A PropertyManager tracks whether each of the two
 * slots is set and dirty. The nested-property methods write and read that tracking state through
 * binary streams. Save and Load use it to decide which properties are persisted. Implicit
 * conversions let a double or a calculation stand in for an instance, and converting back to
 * double yields the stored number.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using SysaVo.WinForms.Internal;
namespace DravoTec.WinForms
{
	/// <summary>
	/// Represents a boundary value of an axis section, given either as a number or as a calculation.
	/// </summary>
#pragma warning disable
	public class AxisSectionValue
#pragma warning restore
		: IPropertyManagerContainer, IPersistable
	{
		/// <summary>
		/// Array positions must match the PropertySlots constants below: index 0 is Calculation and
		/// index 1 is Value.
		/// </summary>
		private static readonly string[] propertyNames=
		{
			"Calculation",
			"Value",
		};

		/// <summary>
		/// Each instance owns its own manager, which holds the set and dirty flags for both named
		/// slots.
		/// </summary>
		private PropertyManager propertyManager=new PropertyManager(propertyNames,new int[0]);
		private static class PropertySlots
		{
			public const int CalculationSlot=0;
			public const int ValueSlot=1;
		}
		//
		// Constructors
		public AxisSectionValue(double value)
		{
			// Goes through the property setter, so the Value slot is marked set and Calculation is
			// reset to None.
			this.Value=value;
		}
		public AxisSectionValue(AxisSectionCalculation value)
		{
			// Goes through the setter, so any kind other than None also resets Value.
			this.Calculation=value;
		}
		public AxisSectionValue()
		{
		}
		//
		// Nested Properties
		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers,int level,int index,bool reverseOperations,out bool isAnyPropertySet,out bool isAnyPropertyDirty)
		{
			// Records only this instance's manager state at the given level and index;
			// reverseOperations is not used here.
			propertyManager.SaveState(savedPropertyManagers,level,index);
			isAnyPropertySet=propertyManager.IsAnySet;
			isAnyPropertyDirty=propertyManager.IsAnyDirty;
		}
		void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers,int level,int index,bool reverseOperations,out bool isAnyPropertySet,out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers,level,index,reverseOperations,out isAnyPropertySet,out isAnyPropertyDirty);
		}
		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers,int level,int index,bool reverseOperations)
		{
			propertyManager.RestoreFromState(savedPropertyManagers,level,index);
		}
		void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers,int level,int index,bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers,level,index,reverseOperations);
		}
		protected virtual void ResetDirty()
		{
			propertyManager.ResetDirty();
		}
		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}
		protected virtual void MakeSetDirty()
		{
			propertyManager.MakeSetDirty();
		}
		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}
		// End of Nested Properties
		// Serialization
		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}
		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			propertyManager.Save(writer);
			// The enum is written as its int value widened to ulong, together with its type.
			if(propertyManager.ShouldSerialize(writer,PropertySlots.CalculationSlot)) writer.WriteEnum("Calculation",(ulong)(int)calculation,typeof(AxisSectionCalculation));
			if(propertyManager.ShouldSerialize(writer,PropertySlots.ValueSlot)) writer.Write("Value",this.value);
		}
		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			AxisSectionCalculation calculation=default(AxisSectionCalculation);
			bool isCalculationSet=false;
			double value=default(double);
			bool isValueSet=false;

			propertyManager.Load(reader);
			// When the Light style flag is absent, properties missing from the input are reset to
			// their defaults; with Light, their current values are kept.
			bool resetUnset=(reader.Style&PersistStyles.Light)==0;
			if(propertyManager.ShouldSerialize(reader,PropertySlots.CalculationSlot))
			{
				calculation=(AxisSectionCalculation)(int)reader.ReadEnum("Calculation",typeof(AxisSectionCalculation),out isCalculationSet);
				// Assigns the backing field through the manager instead of the Calculation setter,
				// so loading a calculation does not clear an already loaded or current Value.
				if(isCalculationSet) this.calculation=propertyManager.Set(calculation,PropertySlots.CalculationSlot);
			}
			if(resetUnset&&!isCalculationSet) ResetCalculation();
			if(propertyManager.ShouldSerialize(reader,PropertySlots.ValueSlot))
			{
				// Value is passed by ref, so it is zeroed first and Read reports whether an entry
				// was actually found.
				value=0;isValueSet=reader.Read("Value",ref value);
				if(isValueSet) this.value=propertyManager.Set(value,PropertySlots.ValueSlot);
			}
			if(resetUnset&&!isValueSet) ResetValue();
		}
		// End of Serialization
		// Properties
		[SysaVo.WinForms.Internal.HiddenAPI]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeCalculation() { return propertyManager.IsSet(PropertySlots.CalculationSlot); }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCalculation() { calculation=propertyManager.Reset(PropertySlots.CalculationSlot,AxisSectionCalculation.None); }
		private bool ShouldSerializeValue() { return propertyManager.IsSet(PropertySlots.ValueSlot); }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetValue() { value=propertyManager.Reset(PropertySlots.ValueSlot,0.0); }
		// End of Properties
		private AxisSectionCalculation calculation;
		[NotifyParentProperty(true)]
		public AxisSectionCalculation Calculation
		{
			get { return calculation; }
			set
			{
				calculation=propertyManager.Set(value,PropertySlots.CalculationSlot);
				// For example, setting a calculation kind resets Value through ResetValue, while
				// setting None leaves Value as it was.
				if(calculation!=AxisSectionCalculation.None)
				{
					ResetValue();
				}
			}
		}
		private double value;
		[NotifyParentProperty(true)]
		public double Value
		{
			get { return value; }
			set
			{
				this.value=propertyManager.Set(value,PropertySlots.ValueSlot);
				// Assigning a number always clears the calculation, so after Value=5 ToString
				// prints the number.
				ResetCalculation();
			}
		}
		public static implicit operator AxisSectionValue(AxisSectionCalculation value) { return new AxisSectionValue(value); }
		public static implicit operator AxisSectionValue(double value) { return new AxisSectionValue(value); }
		/// <summary>
		/// A null instance converts to NaN; otherwise the raw number field is returned even when a
		/// calculation is active.
		/// </summary>
		public static implicit operator double(AxisSectionValue unit) { return unit==null?double.NaN:unit.value; }
		/// <summary>
		/// Returns the string representation of this value: the calculation if one is set, otherwise the number.
		/// </summary>
		public override string ToString()
		{
			// A calculation takes precedence; the number is shown only when Calculation is None.
			if(calculation==AxisSectionCalculation.None) return Value.ToString();
			else return calculation.ToString();
		}
	}
}
