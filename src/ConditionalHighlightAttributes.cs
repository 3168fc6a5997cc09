using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms {
    /// <summary>Determines when the conditional highlight adornment fires.</summary>
    public enum HighlightCondition {
        /// <summary>Fires when the value is greater than the <see cref="ConditionalHighlightAttributes.Point" /> property.</summary>
        GreaterThan = 0,
        /// <summary>Fires when the value is greater than or equal to the <see cref="ConditionalHighlightAttributes.Point" /> property.</summary>
        GreaterThanEqual = 1,
        /// <summary>Fires when the value is lower than the <see cref="ConditionalHighlightAttributes.Point" /> property.</summary>
        LowerThan = 2,
        /// <summary>Fires when the value is lower than or equal to the <see cref="ConditionalHighlightAttributes.Point" /> property.</summary>
        LowerThanEqual = 3,
        /// <summary>Fires when the value is equal to the <see cref="ConditionalHighlightAttributes.Point" /> property.</summary>
        Equal = 4,
        /// <summary>Never fires.</summary>
        None = 5,
        /// <summary>Fires for the values the axis highlights.</summary>
        Values = 6,
        /// <summary>Same as <see cref="LowerThan" />.</summary>
        LessThan = LowerThan
    }

    /// <summary>The conditional Highlight adornment can be used to highlight a series, when the assigned value matches a certain defined condition.<para> For more information about adornments check the <see cref="DravoTec.WinForms.Adornments" /></para></summary>
    public sealed class ConditionalHighlightAttributes : IPropertyManagerContainer, IPersistable {
        private void SaveState(System.IO.BinaryWriter aBW, int nPropertiesId, int nNestedPorpertyId, bool xSerializingDefaults, out bool xIsAnySet, out bool xIsAnyDirty) {
            this.propertyManager.SaveState(aBW, nPropertiesId, nNestedPorpertyId);
            xIsAnySet = this.propertyManager.IsAnySet;
            xIsAnyDirty = this.propertyManager.IsAnyDirty;
        }
        void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter aBW, int nPropertiesId, int nNestedPorpertyId, bool xSerializingDefaults, out bool xIsAnySet, out bool xIsAnyDirty) {            
            this.SaveState(aBW, nPropertiesId, nNestedPorpertyId, xSerializingDefaults, out xIsAnySet, out xIsAnyDirty);
        }
        private void RestoreFromState(System.IO.BinaryReader aBR, int nPropertiesId, int nNestedPorpertyId, bool xIsDefault) {
            this.propertyManager.RestoreFromState(aBR, nPropertiesId, nNestedPorpertyId);
        }
        void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader aBR, int nPropertiesId, int nNestedPorpertyId, bool xIsDefault) {
            this.RestoreFromState(aBR, nPropertiesId, nNestedPorpertyId, xIsDefault);
        }
        private void ResetDirty() {
            this.propertyManager.ResetDirty();
        }
        void IPropertyManagerContainer.ResetDirty() {
            this.ResetDirty();
        }
        private void MakeSetDirty() {
            this.propertyManager.MakeSetDirty();
        }
        void IPropertyManagerContainer.MakeSetDirty() {
            this.MakeSetDirty();
        }
        void IPersistable.Save(IPersistWriter aPW) {
            this.OnSave(aPW);
        }
        private void OnSave(IPersistWriter aPW) {
            this.propertyManager.Save(aPW);
            // Only properties the manager reports for this writer are written.
            if (this.propertyManager.ShouldSerialize(aPW, PropertyIndexes.PointIndex)) {
                aPW.Write("Point", this.point);
            }
            if (this.propertyManager.ShouldSerialize(aPW, PropertyIndexes.ConditionIndex)) {
                // The enum is passed as ulong together with its type.
                aPW.WriteEnum("Condition", (ulong)this.condition, typeof(HighlightCondition));
            }
        }
        void IPersistable.Load(IPersistReader aPR) {
            this.OnLoad(aPR);
        }
        private void OnLoad(IPersistReader aPR) {
            // The manager's own state is read before the properties, in the same order OnSave
            // writes them.
            this.propertyManager.Load(aPR);
            // Designer serialization keeps current values for entries that are absent. Any other
            // style resets each absent property to its default, so a load gives the same state
            // whatever the previous values were.
            bool xIsNotDesignerSerialization = (aPR.Style & PersistStyle.DesignerSerialization) == 0;
            bool xIsValueSet = false;
            if (this.propertyManager.ShouldSerialize(aPR, PropertyIndexes.PointIndex)) {
                int xPoint = 0;
                xIsValueSet = aPR.Read("Point", ref xPoint);
                if (xIsValueSet) {
                    // Set stores the value in the manager, marks it as set and returns it, which
                    // keeps the field and the manager's tracking in step.
                    this.point = this.propertyManager.Set(xPoint, PropertyIndexes.PointIndex);
                }
            }
            // This also runs when ShouldSerialize skipped the read, because xIsValueSet is still
            // false then.
            if (xIsNotDesignerSerialization && !xIsValueSet) {
                ResetPoint();
            }
            // Cleared again so the result of reading Point cannot suppress the Condition reset
            // below.
            xIsValueSet = false;
            if (this.propertyManager.ShouldSerialize(aPR, PropertyIndexes.ConditionIndex)) {
                HighlightCondition xCondition = (HighlightCondition)aPR.ReadEnum("Condition", typeof(HighlightCondition), out xIsValueSet);
                if (xIsValueSet) {
                    this.condition = this.propertyManager.Set(xCondition, PropertyIndexes.ConditionIndex);
                }
            }
            if (xIsNotDesignerSerialization && !xIsValueSet) {
                ResetCondition();
            }
        }
        private PropertyManager.ContainerCollection Containers {
            get {
                return null;
            }
        }
        /// <summary>
        /// The static Names array is initialized before any instance exists, so this instance
        /// initializer can use it even though it is declared further down.
        /// </summary>
        private PropertyManager propertyManager = new PropertyManager(ConditionalHighlightAttributes.Names, new int[0]);
        /// <summary>
        /// The order must match PropertyIndexes, with "Point" at 0 and "Condition" at 1.
        /// </summary>
        private static readonly string[] Names = new string[] {
    "Point",
    "Condition"};
        private static class PropertyIndexes {
            public const int PointIndex = 0;
            public const int ConditionIndex = 1;
        }
        /// <summary>
        /// The designer finds this method by name through the ShouldSerialize/Reset convention, so
        /// only explicitly set values are written.
        /// </summary>
        private bool ShouldSerializePoint() {
            return this.propertyManager.IsSet(PropertyIndexes.PointIndex);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetPoint() {
            // -3 must agree with the constructor and with the DefaultValue attribute on Point.
            this.point = this.propertyManager.Reset(PropertyIndexes.PointIndex, -3);
        }
        private int point;
        private bool ShouldSerializeCondition() {
            return this.propertyManager.IsSet(PropertyIndexes.ConditionIndex);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetCondition() {
            this.condition = this.propertyManager.Reset(PropertyIndexes.ConditionIndex, HighlightCondition.GreaterThan);
        }
        private HighlightCondition condition;
        /// <summary>The point of reference at which to highlight, for all points that fit the <see cref="Condition" />.
        /// <para>Default value: -3</para></summary>
        [System.ComponentModel.DefaultValue((int)-3)]
        public int Point {
            get {
                return this.point;
            }
            set {
                this.point = this.propertyManager.Set(value, PropertyIndexes.PointIndex);
            }
        }

        /// <summary>Decides which condition needs to fire for the highlight to happen.
        /// <para>Default value: HighlightCondition.GreaterThan</para></summary>
        [System.ComponentModel.DefaultValue(HighlightCondition.GreaterThan)]
        public HighlightCondition Condition {
            get {
                return this.condition;
            }
            set {
                this.condition = this.propertyManager.Set(value, PropertyIndexes.ConditionIndex);
            }
        }

        /// <summary>Constructor for COnditionalHighlightAttributes
        /// </summary>
        public ConditionalHighlightAttributes(){
            // These are assigned directly rather than through Set, so neither property counts as
            // set after construction. The values must equal the Reset defaults and the
            // DefaultValue attributes.
            this.point = -3;
            this.condition = HighlightCondition.GreaterThan;
                }
            }
        }
