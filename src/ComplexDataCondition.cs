/*
 * Decides chart conditions per data point by running a filtering expression over the data item at
 * that series and point, optionally inverted, while the single-value Evaluate overload accepts
 * every value. Its one tracked property, Filtering, is saved, loaded, snapshotted and restored
 * alongside the base condition's state through a property manager. SetAmbient must supply the data
 * ambient and field container before the per-point Evaluate runs, since that method dereferences
 * both along with the filter.
 */
namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Internal;
    using SysaVo.WinForms.Data.Expressions;
    using SysaVo.WinForms.Data.Internal;
    using SysaVo.WinForms.Internal;
    using System;
    using System.ComponentModel;
    using System.IO;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class ComplexDataCondition : Condition, IPropertyManagerContainer, IRequiresAmbient
    {
        private static readonly string[] propertyNames;
        private IFilteringCondition filtering;
        private IDataFieldContainer dataFieldContainer;
        private IDataAmbient dataAmbient;
        /// <summary>
        /// Tracks set and dirty flags for the single "Filtering" property at index 0, matching
        /// propertyNames.
        /// </summary>
        private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[] { 0 });

        [CLSCompliant(false)]
        protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            // This manager is written at the given level and index, then the base state goes one
            // level deeper at index 0, so RestorePropertyManagers must read in the same order.
            this.propertyManager.SaveState(savedPropertyManagers, level, index);
            base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
            // Flags from this manager are OR-ed into the base results, so either side marks the
            // whole condition as set or dirty.
            isAnyPropertySet |= this.propertyManager.IsAnySet;
            isAnyPropertyDirty |= this.propertyManager.IsAnyDirty;
        }

        [CLSCompliant(false)]
        protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
            // Mirrors ResolveNestedProperties: own state first, then the base at level + 1 and
            // index 0.
            base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
        }

        protected override void ResetDirty()
        {
            base.ResetDirty();
            this.propertyManager.ResetDirty();
        }

        protected override void MakeSetDirty()
        {
            base.MakeSetDirty();
            this.propertyManager.MakeSetDirty();
        }

        [CLSCompliant(false)]
        protected override void Save(IPersistWriter writer)
        {
            base.Save(writer);
            this.propertyManager.Save(writer);
            writer.WriteObject("Filtering", this.filtering, null);
        }

        [CLSCompliant(false)]
        protected override void Load(IPersistReader reader)
        {
            base.Load(reader);
            this.propertyManager.Load(reader);
            bool stylePreviouslySet = (reader.Style & PersistStyle.PropertyPreviouslySet) == PersistStyle.PropertyPreviouslySet;
            bool loaded = false;
            if (this.propertyManager.ShouldSerialize(reader, 0))
            {
                IFilteringCondition value = (IFilteringCondition) reader.ReadObject("Filtering", this.filtering, null, out loaded);
                if (loaded)
                {
                    this.filtering = value;
                }
            }
            // When the reader does not mark the property as previously set and no Filtering value
            // was read, the field is cleared so an earlier filter does not survive the load.
            if (!stylePreviouslySet && !loaded)
            {
                this.filtering = null;
            }
        }

        public ComplexDataCondition()
        {
        }

        public ComplexDataCondition(IFilteringCondition filteringCondition)
        {
            this.filtering = filteringCondition;
        }

        protected internal override bool Evaluate(object obj, IData data, int seriesIndex, int pointIndex)
        {
            // Inactive conditions match nothing, before any inversion is applied.
            if (!base.Active)
                return false;
            // The data item is looked up by series and point index in the ambient and tested
            // against the container's data fields; obj and data are not used.
            bool flag = this.filtering.Evaluate(this.dataAmbient.GetDataItemByIndex(seriesIndex, pointIndex), this.dataFieldContainer.DataFields);
            return (!base.Inverse ? flag : !flag);
        }

        public override bool Evaluate(double value) => 
            true;

        void IRequiresAmbient.SetAmbient(IAmbient ambient)
        {
            // The as casts leave a field null when the ambient lacks that interface, which the
            // per-point Evaluate would then dereference.
            this.dataAmbient = ambient as IDataAmbient;
            this.dataFieldContainer = ambient as IDataFieldContainer;
        }

        public IFilteringCondition Filtering
        {
            get => 
                this.filtering;
            set
            {
                this.filtering = value;
                // Each assignment repaints at once through OnFilteringChanged, even when the value
                // is unchanged.
                this.OnFilteringChanged();
            }
        }

        private void OnFilteringChanged()
        {
            this.PaintInternal();
        }

        static ComplexDataCondition()
        {
            propertyNames = new string[] { "Filtering" };
        }
    }
}
