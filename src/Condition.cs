/*
 * Defines an abstract condition that takes one numeric value from a data point and passes it to a
 * subclass's Evaluate(double) to get a boolean. DataElement selects where that value comes from:
 * the X, Y or YFrom channel of the data, or a DataField read from the object under test. Each
 * property (Inverse, Active, DataElement, DataField) is recorded in a PropertyManager slot. These
 * slots drive Save/Load, the ShouldSerialize/Reset pairs, the nested state save and restore, and
 * the dirty-flag routines, and the DataField is handed to the manager as a nested container.
 * Property changes notify the owning ConditionHost, when one is set, through PaintInternal.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Design;

using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Represents the superclass for elements that can test data and return a boolean value.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class 
		Condition
		: MarshalByRefObject,
			IPropertyManagerContainer,
			IPersistable,
			ICondition
    {
		#region Private Members

		/// <summary>
		/// Names are listed in the same order as the PropertyIndexes constants (Inverse 0 through
		/// DataField 3), so keep the two in step when adding a property.
		/// </summary>
		private static readonly string[] _expansionProperties = { "Inverse", "Active", "DataElement", "DataField" };
		/// <exclude/>
		private PropertyManager			_pm = new PropertyManager( _expansionProperties, new int[] { } );
		/// <summary>
		/// Backing value for Active; the public constructor and ResetActive both give it true.
		/// </summary>
		private bool					_active;
		/// <summary>
		/// Backing value for DataElement; the public constructor and ResetDataElement both give it
		/// YValue, and assigning a non-null DataField switches it to DataElement.DataField.
		/// </summary>
		private DataElement				_dataElement;
		private bool					_inverse;

        /// <summary>
        /// While non-null, this condition is subscribed to the field's ReadStart and RowRead
        /// events; the DataField setter adds and removes those subscriptions.
        /// </summary>
        private SysaVo.WinForms.Data.DataField _dataField;

		/// <summary>
		/// Receives change notifications from PaintInternal; only the internal constructor assigns
		/// it, so it is null after the public constructor.
		/// </summary>
		internal ConditionHost host;

		#endregion Private Members
		#region Protected Members

		#region Helper Methods

		/// <summary>
		/// Builds a new one-entry collection on each call, holding the current DataField under its
		/// property index so nested save, restore and dirty operations reach the field's own state.
		/// </summary>
		private global::SysaVo.WinForms.Internal.PropertyManager.ContainerCollection CreateContainerCollection()
		{
            SysaVo.WinForms.Internal.PropertyManager.ContainerCollection containers = new SysaVo.WinForms.Internal.PropertyManager.ContainerCollection( 1 );
            containers.Add( (IPropertyManagerContainer)this.DataField, PropertyIndexes.DataFieldIndex );
            return containers;
		}

		/// <exclude/>
		[ CLSCompliant( false ) ]
		protected virtual void ResolveNestedProperties( BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations,out bool isAnyPropertySet,out bool isAnyPropertyDirty )
		{
			// Out parameters must be assigned before the nested call, which can only raise them to
			// true through its ref arguments.
			isAnyPropertyDirty = isAnyPropertySet = false;
			// This manager's state is written at the given level and index first, then the nested
			// field at level + 1 starting from index 0; RestorePropertyManagers reads in this same
			// order.
			_pm.SaveState( savedPropertyManagers, level, index );
			CreateContainerCollection().ResolveNestedProperties( ref _pm, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty );
		}

		/// <exclude/>
        void IPropertyManagerContainer.ResolveNestedProperties( BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty ) { ResolveNestedProperties( savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty ); }

        /// <exclude/>
		[ CLSCompliant( false ) ]
		protected virtual void RestorePropertyManagers( BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations )
		{
			// Mirrors ResolveNestedProperties step for step, so the reader consumes exactly what
			// was written: own state first, then the nested field one level deeper.
			_pm.RestoreFromState( savedPropertyManagers, level, index );
            CreateContainerCollection().RestorePropertyManagers( ref _pm, savedPropertyManagers, level + 1, 0, reverseOperations );
		}

        /// <exclude/>
        void IPropertyManagerContainer.RestorePropertyManagers( BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations ) { RestorePropertyManagers( savedPropertyManagers, level, index, reverseOperations ); }

		/// <exclude/>
        protected virtual void ResetDirty()
		{
			// Dirty flags of this manager and of the nested DataField are cleared together through
			// the container collection, which receives the manager by reference.
			CreateContainerCollection().ResetDirty( ref _pm );
		}

		/// <exclude/>
        void IPropertyManagerContainer.ResetDirty() { ResetDirty(); }

		/// <exclude/>
        protected virtual void MakeSetDirty()
		{
			CreateContainerCollection().MakeSetDirty( ref _pm );
		}

		/// <exclude/>
        void IPropertyManagerContainer.MakeSetDirty() { MakeSetDirty(); }

		/// <exclude/>
        void IPersistable.Save( IPersistWriter writer ) { Save( writer ); }

		/// <exclude/>
		[ CLSCompliant( false ) ]
		protected virtual void Save( IPersistWriter writer )
		{
			// The manager's own data goes first because Load calls _pm.Load before reading any
			// property; each property is then written only when the manager says it should be
			// serialized.
			_pm.Save( writer );
			if ( _pm.ShouldSerialize( writer, PropertyIndexes.InverseIndex ) ) writer.Write( "Inverse", _inverse ); 
			if ( _pm.ShouldSerialize( writer, PropertyIndexes.ActiveIndex ) ) writer.Write( "Active", _active ); 
			// The enum is written as its ulong value together with its type so ReadEnum can
			// convert it back.
			if ( _pm.ShouldSerialize( writer, PropertyIndexes.DataElementIndex ) ) writer.WriteEnum( "DataElement", (ulong)_dataElement, typeof( DataElement ) ); 
			if ( _pm.ShouldSerialize( writer, PropertyIndexes.DataFieldIndex ) ) writer.WriteObject( "DataField", _dataField, null );
		}

		/// <exclude/>
        void IPersistable.Load( IPersistReader reader ) { Load( reader ); }

		/// <exclude/>
		[ CLSCompliant( false ) ]
		protected virtual void Load( IPersistReader reader )
		{
			bool
				bActive,
				bInverse;
			DataElement
				nDataElement;
			DataField dataField;
			bool isSet;

			_pm.Load( reader );
			// A reader without the Schema11 style flag counts as legacy; for such streams a
			// property absent from the stream is reset to its default instead of keeping its
			// current value.
			bool isLegacy = ( reader.Style & PersistStyle.Schema11 ) == 0;

			// isSet is cleared before each property so one property's read result cannot carry
			// over to the next.
			isSet = false;
			if ( _pm.ShouldSerialize( reader, PropertyIndexes.InverseIndex ) )
			{
				bInverse = false;
				isSet = reader.Read( "Inverse", ref bInverse );
				if ( isSet ) _inverse = _pm.Set( bInverse, PropertyIndexes.InverseIndex );
			}
			// For example, a legacy stream without an Inverse entry resets Inverse to false and
			// notifies the host, while a Schema11 stream leaves the current value untouched.
			if ( !isSet && isLegacy ) ResetInverse();

			isSet = false;
			if ( _pm.ShouldSerialize( reader, PropertyIndexes.ActiveIndex ) )
			{
				bActive = false;
				isSet = reader.Read( "Active", ref bActive );
				if ( isSet ) _active = _pm.Set( bActive, PropertyIndexes.ActiveIndex );
			}
			if ( !isSet && isLegacy ) ResetActive();

			isSet = false;
			if ( _pm.ShouldSerialize( reader, PropertyIndexes.DataElementIndex ) )
			{
				nDataElement = (DataElement)reader.ReadEnum( "DataElement", typeof( DataElement ), out isSet );
				if ( isSet ) _dataElement = _pm.Set( nDataElement, PropertyIndexes.DataElementIndex );
			}
			if ( !isSet && isLegacy ) ResetDataElement();

			isSet = false;
			if ( _pm.ShouldSerialize( reader, PropertyIndexes.DataFieldIndex ) )
			{
                dataField = (DataField)reader.ReadObject( "DataField", _dataField, null, out isSet );
                // Assigned through the DataField property rather than the field so that event
                // subscriptions and the switch of DataElement take place; the setter calls _pm.Set
                // again.
                if ( isSet ) DataField = _pm.Set( dataField, PropertyIndexes.DataFieldIndex );
			}
			// Resetting to null through the property unsubscribes any old field and returns
			// DataElement to YValue.
			if ( !isSet && isLegacy ) DataField = _pm.Reset<DataField>( PropertyIndexes.DataFieldIndex, null );
		}

		/// <exclude/>
		private bool ShouldSerializeInverse()
		{
			// ShouldSerialize and Reset pairs report and clear the manager slot, so a property
			// counts as serialized only once it has been set through the manager.
			return _pm.IsSet( PropertyIndexes.InverseIndex );
		}

		/// <exclude/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetInverse()
		{
			// The manager returns the default false for the slot, and the host is then told of the
			// change.
			_inverse = _pm.Reset<bool>( PropertyIndexes.InverseIndex, false );
			PaintInternal();
		}

		/// <exclude/>
		private bool ShouldSerializeActive()
		{
			return _pm.IsSet( PropertyIndexes.ActiveIndex );
		}

		/// <exclude/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetActive()
		{
			_active = _pm.Reset<bool>( PropertyIndexes.ActiveIndex, true );
			PaintInternal();
		}

		/// <exclude/>
		private bool ShouldSerializeDataElement()
		{
			return _pm.IsSet( PropertyIndexes.DataElementIndex );
		}

		/// <exclude/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetDataElement()
		{
			_dataElement = _pm.Reset<DataElement>( PropertyIndexes.DataElementIndex, DravoTec.WinForms.DataElement.YValue );
			PaintInternal();
		}

		#endregion Helper Methods

		#region Event Handlers

		/// <exclude/>
		protected virtual void OnReadStart(object sender, EventArgs e)
		{
		}

		/// <exclude/>
		protected virtual void OnReadRow(object sender, EventArgs e)
		{
		}

		#endregion Event Handlers

		/// <exclude/>
		protected void PaintInternal()
		{
			// Without a host the notification is simply skipped.
			if ( host != null )
				host.OnConditionChanged();
		}

		#endregion Protected Members
        #region Public Members
        #region Constructors & Destructors

        /// <exclude/>
        internal Condition( ConditionHost owner )
        {
            host = owner;
        }

        /// <exclude/>
        public Condition()
        {
            // The defaults are assigned to the fields directly, not through _pm.Set.
            _active = true;
            _dataElement = DataElement.YValue;
        }
        #endregion Constructors & Destructors

        /// <exclude/>
        bool ICondition.Evaluate( object obj, IData data, int seriesIndex, int pointIndex) { return Evaluate( obj, data, seriesIndex, pointIndex); }

        #region Methods

        /// <summary>
        /// Evaluates this instance and, returns 'true' if it evaluates correctly.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="data">The data.</param>
        /// <param name="seriesIndex">Index of the series.</param>
        /// <param name="pointIndex">Index of the point.</param>
        protected internal virtual bool Evaluate( object obj, IData data, int seriesIndex, int pointIndex )
		{
			IDataElement i;
			double value;
			DataElement de;

			// An inactive condition returns false before reading any data, whatever the subclass
			// would decide.
			if (!_active) return false;

			i = null;
			value = double.NaN;
			de = this.DataElement;
			switch ( de )
			{
				case DataElement.XValue:
					i = data.X;
					// This is a fallback position value, 1-based, used only when the X channel has
					// no data; pointIndex 4 gives 5.
					value = pointIndex + 1;
					break;
				case DataElement.YValue:
					i = data.Y;
					break;
				case DataElement.DataField:
					// Here i stays null, so the channel read below never overrides the field
					// value; without a field, value remains NaN.
					if (this._dataField != null)
                        value = Convert.ToDouble(_dataField.GetValue(obj));
					break;
				// IniValue and any element not listed above read from the YFrom channel.
				case DataElement.IniValue:
				default:
					i = data.YFrom;
					break;
			}

			// The channel value replaces the fallback only when the channel reports data.
			if ( i != null && i.HasData ) value = i[ seriesIndex, pointIndex ];

            // Values that DataUnit treats as hidden make the condition false without calling the
            // subclass.
            if (DataUnit.IsValueHidden(value)) return false;

			return Evaluate( value );
		}

		/// <summary>
		/// Evaluates the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		public abstract bool Evaluate( double value );

		#endregion Methods
		#region Properties

		///<summary>Gets/Sets whether a <see cref="DravoTec.WinForms.Condition"/> is enabled/disabled.</summary>
		///<value>Contains the <see cref="bool"/> when the condition is enabled, otherwise <see langword="false"/>.</value>
		///<remarks>By default, the value of this property is set to <see langword="true"/>.</remarks> 
		[ NotifyParentProperty( true ) ]
		[ LocalizedDescription( "Condition.Active" ) ]
		[ DefaultValue( true ) ]
		public bool Active
		{
			get { return _active; }
			set
			{ 
				// Records the value in the Active slot so ShouldSerializeActive and Save treat it
				// as set, then notifies the host.
				_active = _pm.Set( value, PropertyIndexes.ActiveIndex );
				_active = value;
				PaintInternal();
			}
		}

		///<summary>Gets/Sets whether a <see cref="DravoTec.WinForms.Condition"/> is inverted/noninverted.</summary>
		///<value>Contains the <see cref="bool"/> when the condition is inverted/noninverted.</value>
		///<remarks>By default, the value of this property is set to <see langword="false"/>.</remarks> 
		[ NotifyParentProperty( true ) ]
		[ LocalizedDescription( "Condition.Inverse" ) ]
		[ DefaultValue( false ) ]
		public bool Inverse
		{
			get { return _inverse; }
			set
			{ 
				_inverse = _pm.Set( value, PropertyIndexes.InverseIndex );
				PaintInternal();
			}
		}

		///<summary>Gets/Sets the element of a given data point to evaluate.</summary>
		///<value>Contains a <see cref="DataElement"/> instance that represents the element to evaluate.</value>
		///<remarks>By default, the value of this property is set to <see cref="DataElement.YValue"/>.</remarks> 
        [ DefaultValue( DataElement.YValue ) ]
		[ NotifyParentProperty( true ) ]
		[ LocalizedDescription( "Condition.DataElement" ) ]
		public DataElement DataElement 
		{
            get { return _dataElement; }
            set 
            { 
                _dataElement = _pm.Set( value, PropertyIndexes.DataElementIndex );
				_dataElement = value;
				PaintInternal();
            }
		}

		///<summary>Gets/Sets the data field of the element to evaluate.</summary>
		///<value>Contains the data field whose value is evaluated.</value>
        [ Browsable( false ) ]
		[ NotifyParentProperty( true ) ]
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public SysaVo.WinForms.Data.DataField DataField
		{
			get { return _dataField; }
			set
			{
                // Detaching the old field removes both event handlers and resets DataElement to
                // YValue, which also notifies the host.
                if (_dataField != null)
                {
                    IDataFieldEx oldField = _dataField;
                    oldField.ReadStart -= OnReadStart;
                    oldField.RowRead -= OnReadRow;
                    ResetDataElement();
                }

                _dataField = _pm.Set(value, PropertyIndexes.DataFieldIndex);

                // A new field is subscribed and DataElement switches to DataField so that Evaluate
                // reads from it. For example, replacing field A with B unsubscribes A, resets to
                // YValue, then subscribes B and sets DataField; assigning null leaves DataElement
                // at YValue.
                if (_dataField != null)
                {
                    IDataFieldEx newField = _dataField;
                    newField.ReadStart += OnReadStart;
                    newField.RowRead += OnReadRow;
                    this.DataElement = DravoTec.WinForms.DataElement.DataField;
                }

                this.PaintInternal();
			}
		}

		#endregion Properties
        #endregion Public Members
        #region Private Members
        /// <summary>
        /// Slot indexes passed to every _pm call; they must match the positions of the names in
        /// _expansionProperties.
        /// </summary>
        private static class PropertyIndexes
        {
            public const int
                InverseIndex = 0,
                ActiveIndex = 1,
                DataElementIndex = 2,
                DataFieldIndex = 3;
        }
        #endregion Private Members
	}
}
