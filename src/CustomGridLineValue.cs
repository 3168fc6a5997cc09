/*
 * Holds one grid line position as either an automatic calculation mode or a fixed double, keeping
 * the two mutually exclusive through the property setters. A per-instance property manager tracks
 * whether each of the two slots has been set or changed, by slot index. Save and Load use that
 * tracking to decide which of the two values go through the persistence writer and reader. The
 * explicit interface members only forward to protected virtual methods, so subclasses can override
 * persistence and dirty handling.
 */
namespace DravoTec.WinForms 
{
    using System;
    using SysaVo.WinForms.Internal;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.IO;
    using System.Drawing.Design;

    /// <summary>
    /// Used to automatically and manually specify State for axis grid line and doubles for grid line location.
    /// </summary>
    public class CustomGridLineValue : IPropertyManagerContainer, IPersistable
    {
#region // Construction:
        public CustomGridLineValue(DataUnit value)
        {
            // Goes through the Value setter rather than the field, so Calculation is reset at the
            // same time.
            Value = (double)value;
        }

        public CustomGridLineValue(CustomGridLineCalculation value)
        {
            Calculation = value;
        }                

        public CustomGridLineValue()
        {
        }

        public static implicit operator CustomGridLineValue(CustomGridLineCalculation value)
        {
            return new CustomGridLineValue(value);
        }
        public static implicit operator CustomGridLineValue(double value)
        {
            // Converts to DataUnit only to reach the DataUnit constructor, which converts back to
            // double and assigns Value.
            return new CustomGridLineValue((DataUnit)value);
        }
        public static implicit operator double(CustomGridLineValue unit)
        {
            // A null reference converts to NaN instead of throwing, so a missing grid line value
            // reads as "not a number".
            if ((unit == null))
                return double.NaN;
            // Returns the stored double even when a Calculation is active; in that case the field
            // holds whatever ResetValue left there.
            return unit.gridLineValue; 

        }

#endregion

#region // IPersistable:

        /// <summary>
        /// Filled by the static constructor, which runs before any instance field initializer, so
        /// propertyManager always receives the two names.
        /// </summary>
        private static readonly string[] propertyNames;
        private SysaVo.WinForms.Internal.PropertyManager propertyManager = new SysaVo.WinForms.Internal.PropertyManager(propertyNames, new int[] { });
        private CustomGridLineCalculation calculation;
        private double gridLineValue;

        [CLSCompliant(false)]
        protected virtual void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            // Writes this instance's set and dirty state at the given nesting level and index;
            // RestorePropertyManagers reads it back with the same level and index.
            propertyManager.SaveState(savedPropertyManagers, level, index);

            isAnyPropertySet = propertyManager.IsAnySet;
            isAnyPropertyDirty = propertyManager.IsAnyDirty;
        }
        void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
        }
        [CLSCompliant(false)]
        protected virtual void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            propertyManager.RestoreFromState(savedPropertyManagers, level, index);
        }
        void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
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
        
        void IPersistable.Save(IPersistWriter writer)
        {
            Save(writer);
        }
        [CLSCompliant(false)]
        protected virtual void Save(IPersistWriter writer)
        {
            propertyManager.Save(writer);

            if (propertyManager.ShouldSerialize(writer, GridLineIndices.CalculationIndex))
                writer.WriteEnum("Calculation", (ulong)(int)calculation, typeof(CustomGridLineCalculation));

            if (propertyManager.ShouldSerialize(writer, GridLineIndices.ValueIndex))
                writer.Write("Value", gridLineValue);
        }

        void IPersistable.Load(IPersistReader reader)
        {
            Load(reader);
        }
        [CLSCompliant(false)]
        protected virtual void Load(IPersistReader reader)
        {
            propertyManager.Load(reader);
            // When bit 0 of the reader style is clear, any property absent from the stream is
            // reset to its default instead of keeping its current value.
            bool resetMissing = ((int)reader.Style & 1) == 0;
            bool found = false;

            if (propertyManager.ShouldSerialize(reader, GridLineIndices.CalculationIndex))
            {
                // Load assigns the fields directly rather than through the setters, so a stream
                // holding both Calculation and Value keeps both.
                CustomGridLineCalculation loadedCalculation = (CustomGridLineCalculation)(int)reader.ReadEnum("Calculation", typeof(CustomGridLineCalculation), out found);
                if (found)
                    calculation = propertyManager.Set(loadedCalculation, GridLineIndices.CalculationIndex);
            }
            if (resetMissing && !found)
                ResetCalculation();

            // Clears the flag left over from Calculation; otherwise a found Calculation would stop
            // a missing Value from being reset.
            found = false;
            if (propertyManager.ShouldSerialize(reader, GridLineIndices.ValueIndex))
            {
                double loadedValue = 0d;
                found = reader.Read("Value", ref loadedValue);
                if (found)
                    gridLineValue = propertyManager.Set(loadedValue, GridLineIndices.ValueIndex);
            }
            if (resetMissing && !found)
                ResetValue();
        }
#endregion

#region // Object Model:

        /// <summary>
        /// Determines whether the property "Calculation" is set and should be serialized.
        /// </summary>
        [HiddenAPI]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeCalculation()
        {
            return propertyManager.IsSet(GridLineIndices.CalculationIndex);
        }
        /// <summary>
        ///  Resets the property "Calculation" to its default value and marks it as unset.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetCalculation()
        {
            // The default None means the value is given manually through Value.
            calculation = propertyManager.Reset(GridLineIndices.CalculationIndex, CustomGridLineCalculation.None);
        }

        private bool ShouldSerializeValue()
        {
            return propertyManager.IsSet(GridLineIndices.ValueIndex);
        }
        /// <summary>
        ///  Resets the property "Value" to its default value and marks it as unset.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetValue()
        {
            gridLineValue = propertyManager.Reset(GridLineIndices.ValueIndex, 0d);
        }

        /// <summary>
        /// Get or set Calculation to CustomGridLineCalculation
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(CustomGridLineCalculation.None)]
        public CustomGridLineCalculation Calculation
        {
            get
            {
                return calculation; 
            }
            set
            {
                // Only a real calculation clears Value; assigning None keeps the current Value, so
                // ToString then shows that number.
                calculation = propertyManager.Set(value, GridLineIndices.CalculationIndex);
                if (calculation != CustomGridLineCalculation.None)
                    ResetValue();
            }
        }
        /// <summary>
        /// Get or set Value to Double
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        public double Value
        {
            get
            {
                return gridLineValue;
            }
            set
            {
                gridLineValue = propertyManager.Set(value, GridLineIndices.ValueIndex);
                // Any assignment to Value, including zero, switches the line back to manual
                // placement by resetting Calculation to None.
                ResetCalculation();
            }
        }
#endregion

        public override string ToString()
        {
            // For example, with Calculation None and Value 2.5, the result is the text of 2.5.
            if (Calculation != CustomGridLineCalculation.None)
                return Calculation.ToString();
            return Value.ToString();
        }

        static CustomGridLineValue()
        {
            propertyNames = new string[] { "Calculation", "Value" };
        }

        private static class GridLineIndices
        {
            /// <summary>
            /// These indices must match the order of the names in propertyNames: 0 is Calculation
            /// and 1 is Value.
            /// </summary>
            public const int CalculationIndex = 0;
            public const int ValueIndex = 1;
        }
    }
}
