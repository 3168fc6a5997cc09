using System;
using SysaVo.WinForms.Internal;
using System.IO;
using DravoTec.WinForms.Serialization;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
    /// <summary>
    /// Represents the moving average <see cref="StudyProcessorBase"/> class.
    /// </summary>
    public class MovingAverageProcessor : StudyProcessorBase, IPropertyManagerContainer
    {
        #region Static

        private static readonly string[] _containerList = new string[] 
		{
			"Period"
		};

        #endregion

        #region Private Fields

        /// <summary>
        /// No range check is made here. The value goes unchanged to ComputeMovingAverage, and Load
        /// sets it to 0 when a non-binary source lacks it.
        /// </summary>
        private int _period;
        /// <summary>
        /// The manager tracks one property, "Period", at index 0 (Defaults.DefaultIndex). The int
        /// array has one entry to match the single name in _containerList.
        /// </summary>
        private PropertyManager _propertyManager = new PropertyManager(_containerList, new int[1]);

        #endregion

        /// <summary>
        /// Gets or sets the period.
        /// </summary>
        /// <value>The period.</value>
        public int Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
            }
        }

        #region IStudyProcessor Members

        /// <summary>
        /// Calculates the data.
        /// </summary>
        /// <param name="study">The study.</param>
        public override void CalculateData(SeriesStudy study)
        {
            // This reads the target series' Y values and writes the average into this study's
            // series in the same Y array, over all Points.
            DravoTec.WinForms.Internal.SeriesStatistics.ComputeMovingAverage(study.Calculator.Data().Y, study.TargetSeries.SeriesIndex, study.SeriesIndex, study.Calculator.Data().Points, true, this.Period, 0);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MovingAverageProcessor"/> class.
        /// </summary>
        /// <param name="study">The study.</param>
        public MovingAverageProcessor(SeriesStudy study)
            : base(study)
        {
        }

        #region IPropertyManagerContainer Members

#pragma warning disable 0169
        private PropertyManager.ContainerCollection Containers
        {
            get
            {
                return null;
            }
        }
#pragma warning restore 0169

        /// <summary>
        /// Serializes the nested properties' state.
        /// </summary>
        /// <param name="savedPropertyManagers">The <see cref="BinaryWriter"/> instance to use for state serialization.</param>
        /// <param name="level">Level of serialization (1 is the most nested level).</param>
        /// <param name="index">Index of this property manager.</param>
        /// <param name="reverseOperations">Indicates if this property manager will be used for a Undo or Redo operation.</param>
        /// <param name="isAnyPropertySet">True if any nested properties is set.</param>
        /// <param name="isAnyPropertyDirty">True if any nested properties is dirty.</param>
        /// <remarks>When no nested properties are set, nothing is written into 'savedPropertyManagers'.</remarks>
        [CLSCompliant(false)]
        protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations,
            out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            // This class's state is written at the given level before the base writes at level+1,
            // index 0. RestorePropertyManagers reads in that same order, so both methods must
            // change together.
            this._propertyManager.SaveState(savedPropertyManagers, level, index);

            base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);

            // The base assigns these flags, so this class's own flags are OR-ed in after that call
            // rather than before it.
            isAnyPropertySet |= this._propertyManager.IsAnySet;
            isAnyPropertyDirty |= this._propertyManager.IsAnyDirty;
        }

        /// <summary>
        /// Restore nested properties' state.
        /// </summary>
        /// <param name="savedPropertyManagers">The <see cref="BinaryReader"/> instance to use for state deserialization.</param>
        /// <param name="level">Level of deserialization (1 is the most nested level).</param>
        /// <param name="index">Index of this property manager.</param>
        /// <param name="reverseOperations">Indicates if this property manager will be used for a Undo or Redo operation.</param>
        [CLSCompliant(false)]
        protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            this._propertyManager.RestoreFromState(savedPropertyManagers, level, index);
            // This mirrors ResolveNestedProperties: this class is read first, then the base at
            // level+1, index 0.
            base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
        }

        /// <summary>
        /// Resets all <see cref="PropertyManager"/>s to non-dirty state.
        /// </summary>
        protected override void ResetDirty()
        {
            base.ResetDirty();
            this._propertyManager.ResetDirty();
        }

        /// <summary>
        /// Forces all properties to be set and dirty. 
        /// </summary>
        protected override void MakeSetDirty()
        {
            base.MakeSetDirty();
            this._propertyManager.MakeSetDirty();
        }

        #endregion

        #region Helper Methods

		/// <summary>
		/// Used for serialization.
		/// </summary>
		/// <param name="writer"></param>
		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			// Data is written as base data, then this manager, then "Period". Load reads it back
			// in the same sequence.
			base.Save(writer);
			this._propertyManager.Save(writer);

			writer.Write("Period", this.Period);
        }

		/// <summary>
		/// Used for deserialization.
		/// </summary>
		/// <param name="reader"></param>
		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			this._propertyManager.Load(reader);

			// For non-binary styles, a missing "Period" resets the property to 0 instead of
			// keeping the current value. Binary reads leave Period as it was.
			bool resetWhenMissing = (reader.Style & PersistStyles.Binary) == 0;
			bool hasData = false;
			// "Period" is read only when the manager reports that index 0 should be serialized for
			// this reader.
			if (this._propertyManager.ShouldSerialize(reader, Defaults.DefaultIndex))
			{
				int period = 0;
				hasData = reader.Read("Period", ref period);
				if (hasData)
					this.Period = period;
			}

			if (resetWhenMissing && !hasData)
				this.Period = 0;
		}
		#endregion

        #region Property Names

        /// <summary>
        /// Defines the indexes of serializable properties.
        /// </summary>
        private static class Defaults
        {
			/// <summary>
			/// This is Period's position in _containerList and in the manager's int array.
			/// </summary>
			public const int DefaultIndex = 0;
		}
		#endregion
	}
}
