/*
 * Identifies one chart series, either by an explicit index or by a data field matched against each
 * series' X or Y binding, and resolves it against the chart's series attributes. A property
 * manager records which of the two values was set explicitly; that flag decides lookup precedence
 * and what is written by Save and read back by Load. Setting either property raises the changing
 * event, stores the value, then raises the changed event. The ambient, supplied at construction or
 * later through SetAmbient, is cast to Chart when SeriesIndex has to be derived from the data
 * field.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public class SeriesReference : IPersistable, IRequiresAmbient, IPropertyManagerContainer
	{
		internal SeriesReference()
		{
			// -1 is the "no series" value, the same default that ResetSeriesIndex restores.
			_seriesIndex = -1;
		}

		internal SeriesReference(IAmbient ambient)
			: this()
		{
			Ambient = ambient;
		}

		internal IAmbient Ambient
		{
			get
			{
				return _ambient;
			}
			private set
			{
				_ambient = value;
			}
		}

		/// <summary>
		/// An explicitly set index wins and is used as a direct position, so an index outside the
		/// collection makes the indexer throw. Otherwise the first series whose X or Y binding
		/// equals the data field under == is returned. The result is null when there is no data
		/// field or no series matches.
		/// </summary>
		internal SeriesAttributes FindSeriesAttributes(Collection<SeriesAttributes> series)
		{
			if (_propertyManager.IsSet(PropertyKeys.SeriesIndexKey))
				return series[_seriesIndex];

			if (_dataField != null)
			{
				foreach (SeriesAttributes sa in series)
				{
					if (sa.Bindings.X == _dataField || sa.Bindings.Y == _dataField)
						return sa;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when no series is found, so callers must handle a missing legend entry.
		/// </summary>
		internal LegendItemReference CreateLegendItemReference(SeriesAttributesCollection series)
		{
			SeriesAttributes sa = FindSeriesAttributes(series);
			if (sa != null)
				return new LegendItemReference(series, sa.Series);
			return null;
		}

		#region IRequiresAmbient Members

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			Ambient = ambient;
		}

		#endregion

		[System.ComponentModel.DefaultValue(-1)]
		public int SeriesIndex
		{
			// Unless an index was set explicitly, the index is derived from the data field. For
			// example, if the data field matches a series whose Series value is 3, the getter
			// returns 3 even though _seriesIndex is still -1. A non-Chart ambient makes the cast
			// throw.
			get
			{
				if (_propertyManager.IsSet(PropertyKeys.SeriesIndexKey))
					return _seriesIndex;
				if (Ambient != null)
				{
					SeriesAttributes sa = FindSeriesAttributes(((Chart)Ambient).RawSeriesAttributes);
					if (sa != null)
						return sa.Series;
				}
				return _seriesIndex;
			}
			set
			{
				// Both setters raise the same pair of events, so subscribers cannot tell which
				// property changed.
				if (_seriesIndexAccessors != null)
					_seriesIndexAccessors(this, EventArgs.Empty);
				// Set also marks the index as explicit, which gives it precedence over the data
				// field in FindSeriesAttributes.
				_seriesIndex = _propertyManager.Set<int>(value, PropertyKeys.SeriesIndexKey);
				if (_dataFieldAccessors != null)
					_dataFieldAccessors(this, EventArgs.Empty);
			}
		}

		public DataField DataField
		{
			get
			{
				return _dataField;
			}
			set
			{
				if (_seriesIndexAccessors != null)
					_seriesIndexAccessors(this, EventArgs.Empty);
				_dataField = _propertyManager.Set<DataField>(value, PropertyKeys.DataFieldKey);
				if (_dataFieldAccessors != null)
					_dataFieldAccessors(this, EventArgs.Empty);
			}
		}

		public event EventHandler OnSeriesChanging
		{
			add
			{
				EventHandler handler;
				EventHandler priorHandler = _seriesIndexAccessors;
				// Lock-free subscribe: if another thread replaced the delegate between the read
				// and the exchange, CompareExchange returns the newer value and the loop retries
				// with it.
				do
				{
					handler = priorHandler;
					priorHandler = Interlocked.CompareExchange<EventHandler>(ref _seriesIndexAccessors, (EventHandler)
						Delegate.Combine(handler, value), handler);
				}
				while (priorHandler != handler);
			}
			remove
			{
				EventHandler handler;
				EventHandler priorHandler = _seriesIndexAccessors;
				do
				{
					handler = priorHandler;
					priorHandler = Interlocked.CompareExchange<EventHandler>(ref _seriesIndexAccessors, (EventHandler)
						Delegate.Remove(handler, value), handler);
				}
				while (priorHandler != handler);
			}
		}

		public event EventHandler OnSeriesChanged
		{
			add
			{
				EventHandler handler;
				EventHandler priorHandler = _dataFieldAccessors;
				do
				{
					handler = priorHandler;
					priorHandler = Interlocked.CompareExchange<EventHandler>(ref _dataFieldAccessors, (EventHandler)
						Delegate.Combine(handler, value), handler);
				}
				while (priorHandler != handler);
			}
			remove
			{
				EventHandler handler;
				EventHandler priorHandler = _dataFieldAccessors;
				do
				{
					handler = priorHandler;
					priorHandler = Interlocked.CompareExchange<EventHandler>(ref _dataFieldAccessors, (EventHandler)
						Delegate.Remove(handler, value), handler);
				}
				while (priorHandler != handler);
			}
		}

		/// <summary>
		/// Exposes the data field as the single nested container, so its property state is saved,
		/// restored and dirty-tracked one level below this object.
		/// </summary>
		private PropertyManager.ContainerCollection GetContainerCollection()
		{
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection(1);
			containers.Add(_dataField, 1);
			return containers;
		}

		[System.CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers,
			int level, int index, bool reverseOperations,
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Saves this object's own state at the given level before recursing. The out flags
			// start false and are accumulated by the nested call.
			_propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertyDirty = isAnyPropertySet = false;
			GetContainerCollection().ResolveNestedProperties(ref _propertyManager,
				savedPropertyManagers, level + 1, 0,
				reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers,
			int level, int index, bool reverseOperations,
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations,
				out isAnyPropertySet, out isAnyPropertyDirty);
		}

		[System.CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers,
			int level, int index, bool reverseOperations)
		{
			// Must restore in the same level and index order that ResolveNestedProperties used to
			// write.
			_propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			GetContainerCollection().RestorePropertyManagers(ref _propertyManager,
				savedPropertyManagers, level + 1, 0,
				reverseOperations);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers,
			int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		protected virtual void ResetDirty()
		{
			GetContainerCollection().ResetDirty(ref _propertyManager);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}

		protected virtual void MakeSetDirty()
		{
			GetContainerCollection().MakeSetDirty(ref _propertyManager);
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		[System.CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			_propertyManager.Save(writer);
			// Only values the property manager judges worth serializing for this writer are
			// emitted.
			if (_propertyManager.ShouldSerialize(writer, PropertyKeys.SeriesIndexKey))
				writer.Write("SeriesIndex", _seriesIndex);
			if (_propertyManager.ShouldSerialize(writer, PropertyKeys.DataFieldKey))
				writer.WriteObject("DataField", _dataField, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		[System.CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			_propertyManager.Load(reader);
			// When the reader's style lacks the Defaults flag, a property with no tag in the input
			// is reset to its default rather than left as it was.
			bool setting = (reader.Style & PersistStyles.Defaults) == 0;
			bool isTagPresent = false;
			if (_propertyManager.ShouldSerialize(reader, PropertyKeys.SeriesIndexKey))
			{
				int seriesIndex = 0;
				isTagPresent = reader.Read("SeriesIndex", ref seriesIndex);
				if (isTagPresent)
					_seriesIndex = _propertyManager.Set<int>(seriesIndex, PropertyKeys.SeriesIndexKey);
			}
			if (setting && !isTagPresent)
				ResetSeriesIndex();
			// Cleared so that the DataField check does not see the SeriesIndex tag result.
			isTagPresent = false;
			if (_propertyManager.ShouldSerialize(reader, PropertyKeys.DataFieldKey))
			{
				DataField dataField = (DataField)reader.ReadObject("DataField", _dataField, null, out isTagPresent);
				if (isTagPresent)
					_dataField = _propertyManager.Set<DataField>(dataField, PropertyKeys.DataFieldKey);
			}
			if (setting && !isTagPresent)
				_dataField = _propertyManager.Reset<DataField>(PropertyKeys.DataFieldKey, null);
		}

		private bool ShouldSerializeSeriesIndex()
		{
			return _propertyManager.IsSet(PropertyKeys.SeriesIndexKey);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetSeriesIndex()
		{
			_seriesIndex = _propertyManager.Reset<int>(PropertyKeys.SeriesIndexKey, -1);
		}

		/// <summary>
		/// The names array is ordered to match the PropertyKeys indices: 0 is SeriesIndex and 1 is
		/// DataField.
		/// </summary>
		private PropertyManager _propertyManager = new PropertyManager(_dataFieldNames, new int[0]);
		private IAmbient _ambient;
		private int _seriesIndex;
		private DataField _dataField;
		private System.EventHandler _seriesIndexAccessors;
		private System.EventHandler _dataFieldAccessors;
		private static readonly string[] _dataFieldNames = new string[]
		{
			"SeriesIndex",
			"DataField"
		};

		/// <summary>
		/// Keys used with the property manager. Their values must stay aligned with the order of
		/// _dataFieldNames.
		/// </summary>
		private static class PropertyKeys
		{
			public const int SeriesIndexKey = 0;
			public const int DataFieldKey = 1;
		}
	}
}
