using System.ComponentModel;
using System.Globalization;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
    /// <summary>
    /// Represents the condition definition class.
    /// </summary>
    /// <remarks>
    /// <para>A Range object defines a value range within which a variable is valid.</para>
    /// </remarks>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class PercentageRangeCondition : RangeConditionBase, IPropertyManagerContainer
    {
        /// <summary>
        /// The order of these names must match the PropertyIndex constants (From = 0, FromOpen = 1,
        /// To = 2, ToOpen = 3), because the manager is addressed by those indices.
        /// </summary>
        private static readonly string[] PropertyNames = new string[4] { "From", "FromOpen", "To", "ToOpen" };
        private PropertyManager properties = new PropertyManager(PercentageRangeCondition.PropertyNames, new int[0]);
        private double minValue;
        private double maxValue;
        private double rangeFrom;
        private double rangeTo;
        private bool fromOpen;
        private bool toOpen;

        PropertyManager.ContainerCollection GetContainerCollection()
        {
            return null;
        }

        /// <summary>
        /// Initializes a new instance of the PercentageRangeCondition class.
        /// </summary>
        public PercentageRangeCondition()
            : this(double.NegativeInfinity, double.PositiveInfinity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PercentageRangeCondition class with the given range.
        /// </summary>
        public PercentageRangeCondition(double from, double to)
        {
            // Both bounds go through the setters, so the property manager sees them and a repaint
            // is requested.
            From = from;
            To = to;
        }

        /// <summary>
        /// Handles the ReadRow event of the Control.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnReadRow(object sender, System.EventArgs e)
        {
            // Unboxing throws unless sender is a boxed double. A boxed int, for example, fails.
            double yValue = (double)sender;
            // This keeps a running extreme over the rows read since OnReadStart.
            this.maxValue = System.Math.Max(yValue, this.maxValue);
            this.minValue = System.Math.Min(yValue, this.minValue);
        }

        /// <summary>
        /// Handles the ReadStart event of the Control.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnReadStart(object sender, System.EventArgs e)
        {
            // The seeds are the opposite extremes, so the first row replaces both of them.
            this.minValue = double.MaxValue;
            this.maxValue = double.MinValue;
        }

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="link">the host to be linked to the condition.</param>
        internal PercentageRangeCondition(ConditionHost link)
            : this()
        {
            base.host = link;
        }

        /// <summary>
        /// Evaluates the condition.
        /// </summary>
        /// <param name="obj">the evaluated object.</param>
        /// <param name="data">the data holding the evaluated values.</param>
        /// <param name="seriesIndex">the index of the evaluated serie.</param>
        /// <param name="pointIndex">the index of the evaluated point.</param>
        /// <remarks>
        /// <para>This method returns True if the point's condition is true.</para>
        /// </remarks>
        protected internal override bool Evaluate(object obj, IData data, int seriesIndex, int pointIndex)
        {
            if (!Active) 
            {
                return false;
            }
            double value = double.NaN;
            // These are reset on every call, so a false result leaves conditionPercentage at 0.
            this.minValue = double.MaxValue;
            this.maxValue = double.MinValue;
            conditionPercentage = 0.0;
            IDataElement values;
            switch (DataElement) 
            {
                case DataElement.YValue:
                    values = data.Y;
                    this.minValue = data.Y[seriesIndex, data.Y.GetMinIndex(seriesIndex)];
                    this.maxValue = data.Y[seriesIndex, data.Y.GetMaxIndex(seriesIndex)];
                    break;
                case DataElement.XValue:
                    values = data.X;
                    // If X has no data, the 1-based point position stands in for the X value. The
                    // Y and YFrom cases leave value as NaN instead.
                    value = pointIndex + 1;
                    this.minValue = data.X[seriesIndex, data.X.GetMinIndex(seriesIndex)];
                    this.maxValue = data.X[seriesIndex, data.X.GetMaxIndex(seriesIndex)];
                    break;
                case DataElement.IniValue:
                default:
                    values = data.YFrom;
                    this.minValue = data.YFrom[seriesIndex, data.YFrom.GetMinIndex(seriesIndex)];
                    this.maxValue = data.YFrom[seriesIndex, data.YFrom.GetMaxIndex(seriesIndex)];
                    break;
            }
            // The point value is only read when the element has data. Otherwise the fallback set
            // in the switch is used.
            if (values.HasData) 
            {
                value = values[seriesIndex, pointIndex];
            }
            return Evaluate(value);
        }

        /// <summary>
        /// Evaluates the condition.
        /// </summary>
        /// <param name="value">a value to evaluate.</param>
        /// <remarks>
        /// <para>This method returns True if value is inside the range.</para>
        /// </remarks>
        public override bool Evaluate(double value)
        {
            if (DataUnit.IsValueHidden(value)) 
            {
                return false;
            }
            // minValue and maxValue must already hold the series extremes, either from the
            // overload above or from OnReadStart/OnReadRow. The value is turned into a fraction of
            // that span, so From and To are fractions too: min 10, max 50 and value 30 give (30 -
            // 10) / 40 = 0.5.
            double num = this.maxValue - this.minValue;
            value -= this.minValue;
            // Values below the series minimum are rejected before dividing.
            if (value < 0.0) 
            {
                return false;
            }
            // When every value in the series is equal, num is zero and 0 / 0 yields NaN rather
            // than throwing.
            value = value / num;
            if (InRange(value, this.fromOpen, this.rangeFrom, this.toOpen, this.rangeTo)) 
            {
                value -= this.rangeFrom;
                // This is the position inside From..To. With From 0.2, To 0.6 and a fraction of
                // 0.5, it is (0.5 - 0.2) / 0.4 = 0.75. With the default infinite bounds it is
                // infinity over infinity, which is NaN.
                conditionPercentage = value / (this.rangeTo - this.rangeFrom);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a string that represents the object.
        /// </summary>
        public override string ToString()
        {
            // CurrentCulture is used, so the number format varies by locale. This text is for
            // display, not for parsing back.
            return string.Format(CultureInfo.CurrentCulture, "From {0} To {1}", this.rangeFrom, this.rangeTo);
        }

        /// <summary>
        /// Gets or sets the lower bound of the range.
        /// </summary>
        [DefaultValue(double.NegativeInfinity)]
        [LocalizedDescription("Condition.From")]
        [NotifyParentProperty(true)]
        public double From
        {
            get
            {
                return this.rangeFrom;
            }
            set
            {
                // The stored value is whatever the manager returns, and every change triggers a
                // repaint.
                this.rangeFrom = this.properties.Set(value, PropertyIndex.FromIndex);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets whether the lower bound is excluded from the range.
        /// </summary>
        [DefaultValue(false)]
        [LocalizedDescription("Condition.FromOpen")]
        [NotifyParentProperty(true)]
        public bool FromOpen
        {
            get
            {
                return this.fromOpen;
            }
            set
            {
                this.fromOpen = this.properties.Set(value, PropertyIndex.FromOpenIndex);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the upper bound of the range.
        /// </summary>
        [DefaultValue(double.PositiveInfinity)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("Condition.To")]
        public double To
        {
            get
            {
                return this.rangeTo;
            }
            set
            {
                this.rangeTo = this.properties.Set(value, PropertyIndex.ToIndex);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets whether the upper bound is excluded from the range.
        /// </summary>
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("Condition.ToOpen")]
        public bool ToOpen
        {
            get
            {
                return this.toOpen;
            }
            set
            {
                this.toOpen = this.properties.Set(value, PropertyIndex.ToOpenIndex);
                Repaint();
            }
        }

        private void Repaint()
        {
            PaintInternal();
        }

        /// <summary>
        /// Serializes only interesting fields.
        /// </summary>
        [System.CLSCompliant(false)]
        protected override void Save(IPersistWriter writer)
        {
            // The base state and the manager state are written before the fields. Load reads them
            // back in the same order.
            base.Save(writer);
            this.properties.Save(writer);
            // Each field is written only when the manager says it should be serialized.
            if (this.properties.ShouldSerialize(writer, PropertyIndex.FromIndex)) 
            {
                writer.Write("From", this.rangeFrom);
            }
            if (this.properties.ShouldSerialize(writer, PropertyIndex.FromOpenIndex)) 
            {
                writer.Write("FromOpen", this.fromOpen);
            }
            if (this.properties.ShouldSerialize(writer, PropertyIndex.ToIndex)) 
            {
                writer.Write("To", this.rangeTo);
            }
            if (this.properties.ShouldSerialize(writer, PropertyIndex.ToOpenIndex)) 
            {
                writer.Write("ToOpen", this.toOpen);
            }
        }

        /// <summary>
        /// Unserializes only interesting fields.
        /// </summary>
        [System.CLSCompliant(false)]
        protected override void Load(IPersistReader reader)
        {
            base.Load(reader);
            this.properties.Load(reader);
            // In a non-differential read, any field that is absent is reset to its default. In a
            // differential read it keeps its current value.
            bool resetUnread = (reader.Style & PersistStyle.Differential) == 0;
            bool valueSet = false;
            if (this.properties.ShouldSerialize(reader, PropertyIndex.FromIndex)) 
            {
                double value = 0.0;
                valueSet = reader.Read("From", ref value);
                if (valueSet) 
                {
                    this.rangeFrom = this.properties.Set(value, PropertyIndex.FromIndex);
                }
            }
            if (resetUnread && !valueSet) 
            {
                ResetFrom();
            }
            // valueSet is cleared so that the previous field's result cannot skip this field's
            // reset.
            valueSet = false;
            if (this.properties.ShouldSerialize(reader, PropertyIndex.FromOpenIndex)) 
            {
                bool value = false;
                valueSet = reader.Read("FromOpen", ref value);
                if (valueSet) 
                {
                    this.fromOpen = this.properties.Set(value, PropertyIndex.FromOpenIndex);
                }
            }
            if (resetUnread && !valueSet) 
            {
                ResetFromOpen();
            }
            valueSet = false;
            if (this.properties.ShouldSerialize(reader, PropertyIndex.ToIndex)) 
            {
                double value = 0.0;
                valueSet = reader.Read("To", ref value);
                if (valueSet) 
                {
                    this.rangeTo = this.properties.Set(value, PropertyIndex.ToIndex);
                }
            }
            if (resetUnread && !valueSet) 
            {
                ResetTo();
            }
            valueSet = false;
            if (this.properties.ShouldSerialize(reader, PropertyIndex.ToOpenIndex)) 
            {
                bool value = false;
                valueSet = reader.Read("ToOpen", ref value);
                if (valueSet) 
                {
                    this.toOpen = this.properties.Set(value, PropertyIndex.ToOpenIndex);
                }
            }
            if (resetUnread && !valueSet) 
            {
                ResetToOpen();
            }
        }

        /// <summary>
        /// This private method is found by name through the ShouldSerialize&lt;Property&gt;
        /// convention of System.ComponentModel. Together with ResetFrom it drives designer
        /// serialization and the property grid's reset.
        /// </summary>
        private bool ShouldSerializeFrom()
        {
            return this.properties.IsSet(PropertyIndex.FromIndex);
        }

        /// <summary>
        /// Returns the From property to its default value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFrom()
        {
            // The default must stay equal to the DefaultValue attribute and to the parameterless
            // constructor.
            this.rangeFrom = this.properties.Reset(PropertyIndex.FromIndex, double.NegativeInfinity);
            PaintInternal();
        }

        private bool ShouldSerializeFromOpen()
        {
            return this.properties.IsSet(PropertyIndex.FromOpenIndex);
        }

        /// <summary>
        /// Returns the FromOpen property to its default value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFromOpen()
        {
            this.fromOpen = this.properties.Reset(PropertyIndex.FromOpenIndex, false);
            PaintInternal();
        }

        private bool ShouldSerializeTo()
        {
            return this.properties.IsSet(PropertyIndex.ToIndex);
        }

        /// <summary>
        /// Returns the To property to its default value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetTo()
        {
            // The default must stay equal to the DefaultValue attribute and to the parameterless
            // constructor.
            this.rangeTo = this.properties.Reset(PropertyIndex.ToIndex, double.PositiveInfinity);
            PaintInternal();
        }

        private bool ShouldSerializeToOpen()
        {
            return this.properties.IsSet(PropertyIndex.ToOpenIndex);
        }

        /// <summary>
        /// Returns the ToOpen property to its default value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetToOpen()
        {
            this.toOpen = this.properties.Reset(PropertyIndex.ToOpenIndex, false);
            PaintInternal();
        }

        /// <summary>
        /// Reset dirty state of all properties.
        /// </summary>
        protected override void ResetDirty() 
        {
            base.ResetDirty();
            this.properties.ResetDirty();
        }

        /// <summary>
        /// Makes all the properties dirty.
        /// </summary>
        protected override void MakeSetDirty()
        {
            base.MakeSetDirty();
            this.properties.MakeSetDirty();
        }

        /// <summary>
        /// Saves all property managers to a BinaryWriter.
        /// </summary>
        [System.CLSCompliant(false)]
        protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        { 
            // This manager is saved at the given level and index before the base class is saved at
            // level + 1, index 0. RestorePropertyManagers must follow the same scheme to read it
            // back.
            properties.SaveState(savedPropertyManagers, level, index);
            base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
            // The base call assigns the out flags, so this manager's state is OR-ed in afterwards.
            isAnyPropertySet = isAnyPropertySet || properties.IsAnySet;
            isAnyPropertyDirty = isAnyPropertyDirty || properties.IsAnyDirty;
        }

        /// <summary>
        /// Restores all property managers from a BinaryReader.
        /// </summary>
        [System.CLSCompliant(false)]
        protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        { 
            // This must mirror ResolveNestedProperties: own state first, then the base class at
            // level + 1, index 0.
            properties.RestoreFromState(savedPropertyManagers, level, index);
            base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
        }

        private static class PropertyIndex
        {
            /// <summary>
            /// These values are positions in PropertyNames and must stay in step with that array.
            /// </summary>
            public const int FromIndex = 0;
            public const int FromOpenIndex = 1;
            public const int ToIndex = 2;
            public const int ToOpenIndex = 3;
        }
    }
}
