using System;
using SysaVo.WinForms.Internal;
using System.IO;
using DravoTec.WinForms.Serialization;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Represents the base class for a StudyProcessor.
	/// </summary>
	public abstract class StudyProcessorBase : IStudyProcessor, IPersistable, IPropertyManagerContainer
    {
    	/// <summary>
    	/// This is the study given to the constructor. CalculateData receives its study as a
    	/// separate argument.
    	/// </summary>
    	protected SeriesStudy study;

		#region Static

		private static readonly string[] _containerList = new string[]{};

		#endregion

		/// <summary>
		/// The base tracks no properties of its own, having an empty name list and a zero-length
		/// array. It still takes part in save, restore and dirty tracking, so derived classes can
		/// chain to it at level+1.
		/// </summary>
		private PropertyManager _propertyManager = new PropertyManager(_containerList, new int[0]);
		
        #region IStudyProcessor Members

        private IGalleryTypeEx _galleryEx;
        /// <summary>
        /// Gallery and GalleryEx are explicit interface members, reachable only through
        /// IStudyProcessor, which is why constructors cast this. GalleryEx starts null and nothing
        /// here sets it.
        /// </summary>
        DravoTec.WinForms.Internal.IGalleryTypeEx IStudyProcessor.GalleryEx
        {
            get
            {
                return _galleryEx;
            }
            set
            {
                _galleryEx = value;
            }
        }

        private IGalleryType _gallery;
        DravoTec.WinForms.Internal.IGalleryType IStudyProcessor.Gallery
        {
            get
            {
                return _gallery;
            }
            set
            {
                _gallery = value;
            }
        }

        /// <summary>
        /// Invoked when 'gallery-type' specific serial data posting is required.
        /// Executed in the same context as 'Studies.Update' method.
        /// </summary>
        /// <param name="study"></param>
        public abstract void CalculateData(SeriesStudy study);

        /// <summary>
        /// Gets the default gallery for this study type.
        /// </summary>
        public virtual Gallery DefaultGallery
        {
            get
            {
                return Gallery.Bar;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the StudyProcessorBase class.
        /// </summary>
        /// <param name="study">The study.</param>
        public StudyProcessorBase(SeriesStudy study)
		{
            // Every processor starts with a Bar gallery. Derived constructors run afterwards and
            // may replace it, as LineProcessor does.
            this.study = study;
            ((IStudyProcessor)this).Gallery = new DravoTec.WinForms.Galleries.Bar();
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
        [CLSCompliant(false)]
        protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations,
            out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            // This writes at the level and index it is given. Derived overrides write their own
            // state first and then call this with level+1 and index 0.
            _propertyManager.SaveState(savedPropertyManagers, level, index);

            // These flags are assigned, not OR-ed, so an override must combine its own flags only
            // after calling this.
            isAnyPropertySet = _propertyManager.IsAnySet;
            isAnyPropertyDirty = _propertyManager.IsAnyDirty;
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtuals, so overrides in
        /// derived classes run even when called through IPropertyManagerContainer.
        /// </summary>
        void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations,
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            this.ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
        }

        /// <summary>
        /// Deserializes the nested properties' state.
        /// </summary>
        /// <param name="savedPropertyManagers">The <see cref="BinaryReader"/> instance to use for state deserialization.</param>
        /// <param name="level">Level of deserialization (1 is the most nested level).</param>
        /// <param name="index">Index of this property manager.</param>
        /// <param name="reverseOperations">Indicates if this property manager will be used for a Undo or Redo operation.</param>
        [CLSCompliant(false)]
        protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            // This must read at the same level and index that ResolveNestedProperties wrote with,
            // or the restored state will not line up.
            _propertyManager.RestoreFromState(savedPropertyManagers, level, index);
        }

        void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            this.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
        }

        /// <summary>
        /// Resets all <see cref="PropertyManager"/>s to non-dirty state.
        /// </summary>
        protected virtual void ResetDirty()
        {
            _propertyManager.ResetDirty();
        }

        void IPropertyManagerContainer.ResetDirty()
        {
            this.ResetDirty();
        }

        /// <summary>
        /// Forces all properties to be set and dirty. 
        /// </summary>
        protected virtual void MakeSetDirty()
        {
            _propertyManager.MakeSetDirty();
        }

        void IPropertyManagerContainer.MakeSetDirty()
        {
            this.MakeSetDirty();
        }

        #endregion

        #region IPersistable Members

		/// <summary>
		/// This forwards to the protected virtual so that a derived Save runs when called through
		/// IPersistable.
		/// </summary>
		void IPersistable.Save(IPersistWriter writer)
		{
			this.Save(writer);
		}

		/// <summary>
		/// Used for serialization.
		/// </summary>
		/// <param name="writer"></param>
		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			// A derived Save calls this first, so base data always comes before derived data. Load
			// must read in that same order.
			_propertyManager.Save(writer);
        }

		void IPersistable.Load(IPersistReader reader)
		{
			this.Load(reader);
		}

		/// <summary>
		/// Used for deserialization.
		/// </summary>
		/// <param name="reader"></param>
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			_propertyManager.Load(reader);
        }
		#endregion
    }
}
