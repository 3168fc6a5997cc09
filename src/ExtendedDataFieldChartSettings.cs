/*
 * Holds a data field's chart settings: X-axis preference, usage, related key field id and
 * preferred color index, each tracked in a shared PropertyManager under a fixed index. Setting
 * XAxisPreference, Usage or RelatedFieldId also asks the field's container to rebuild its data.
 * ComputePreferredColorIndex hands out a color index once and then stores it so later calls return
 * the same value. The PropertyManager also drives persistence: Save writes only entries it reports
 * as serializable, and Load resets any entry it could not read when the reader's style lacks the
 * PersistStyle.Other flag. The dirty-state and nested-state members forward to the manager and
 * recurse into the owning data field as a nested container.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Data;

using XAxisPreference = DravoTec.WinForms.XAxisPreference;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Serves as container for the charting related settings of the associated <see cref="SysaVo.WinForms.Data.DataField"/>.
	/// </summary>
	public class ExtendedDataFieldChartSettings : IPersistable, IPropertyManagerContainer
	{
		/// <summary>
		/// Chains to the private constructor so the X-axis default is in place before the data
		/// field is recorded under DataFieldKey in the property manager.
		/// </summary>
		internal ExtendedDataFieldChartSettings(DataField dataField)
			: this()
		{
			_DataField = _PropertyManager.Set(dataField, PropertyIndex.DataFieldKey);
		}

		private ExtendedDataFieldChartSettings()
		{
			// Grouping matches both the DefaultValue attribute and the value ResetXAxisPreference
			// restores, so designers treat a fresh instance as unchanged.
			_XAxisPreference = XAxisPreference.Grouping;
		}

		private DataField DataField
		{
			get
			{
				return _DataField;
			}
		}

		/// <summary>
		/// Gets/sets the preference for the X axis position when searching for a related <see cref="DataFieldRole.Key"/> data field.
		/// </summary>
		[System.ComponentModel.DefaultValue(XAxisPreference.Grouping)]
		public XAxisPreference XAxisPreference
		{
			get
			{
				return _XAxisPreference;
			}

			set
			{
				// The stored value is whatever Set returns for the XAxisKey slot; the container is
				// then asked to rebuild because this choice changes which key field is chosen.
				_XAxisPreference = _PropertyManager.Set(value, PropertyIndex.XAxisKey);
				InvalidateData();
			}
		}

		/// <summary>
		/// Gets/sets the preferred <see cref="DataFieldUsage"/> for the associated <see cref="DataField"/>.
		/// </summary>
		public DataFieldUsage Usage
		{
			get
			{
				return _Usage;
			}

			set
			{
				_Usage = _PropertyManager.Set(value, PropertyIndex.UsageKey);
				InvalidateData();
			}
		}

		/// <summary>
		/// Gets/sets the identifier of the <see cref="SysaVo.WinForms.Data.DataField"/> with <see cref="DataFieldRole.Key"/> role to use for the grouping clause.
		/// </summary>
		public string RelatedFieldId
		{
			get
			{
				return _RelatedFieldId;
			}

			set
			{
				_RelatedFieldId = _PropertyManager.Set(value, PropertyIndex.RelatedFieldKey);
				InvalidateData();
			}
		}

		private int PreferredColorIndex
		{
			get
			{
				return _PreferredColorIndex;
			}

			set
			{
				// This setter does not invalidate data, so changing the color index does not
				// trigger a rebuild.
				_PreferredColorIndex = _PropertyManager.Set(value, PropertyIndex.ColorIndexKey);
			}
		}

		/// <summary>
		/// Sends a ListChanged Reset to the owning container; when the data field has no container
		/// yet, the change is only stored.
		/// </summary>
		private void InvalidateData()
		{
			IDataFieldContainer container = ((IDataFieldEx)_DataField).Container;

			if (container != null)
				container.InvalidateData(resetArgs);
		}
		
		/// <summary>
		/// Returns an explicitly set index as is; otherwise keeps the caller's candidate unless
		/// another field in the same container already set it, and then moves it above the highest
		/// set index. Either way the result is stored, so later calls return it directly. Assumes
		/// the data field belongs to a container.
		/// </summary>
		internal void ComputePreferredColorIndex(ref int result)
		{
			if (_PropertyManager.IsSet(PropertyIndex.ColorIndexKey) == true)
			{
				result = PreferredColorIndex;
				return;
			}

			// maxIndex starts at 0, so set indices below zero never lower the offset.
			int maxIndex = 0;
			bool isTaken = false;
			
			foreach (DataField curDataField in ((IDataFieldEx)_DataField).Container.DataFields)
			{
				// This field is in the list too, but its own index is unset here, so it never
				// counts as taken.
				ExtendedDataFieldChartSettings curSettings = curDataField.GetChartExtendedSettings();

				if (curSettings._PropertyManager.IsSet(PropertyIndex.ColorIndexKey) == true)
				{
					int curIndex = curSettings.PreferredColorIndex;

					if (result == curIndex)
						isTaken = true;

					if (curIndex > maxIndex)
						maxIndex = curIndex;
				}
			}

			if (isTaken == true)
				result = maxIndex + result + 1;

			PreferredColorIndex = result;
		}

		/// <summary>
		/// The owning data field is the only nested container, registered under DataFieldKey.
		/// </summary>
		private SysaVo.WinForms.Internal.PropertyManager.ContainerCollection GetContainers()
		{
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection(1);
			containers.Add((IPropertyManagerContainer)_DataField, PropertyIndex.DataFieldKey);

			return containers;
		}

		/// <summary>
		/// Internally called by <see cref="ExtendedDataFieldChartSettings"/> object; you should not need to call it.
		/// </summary>
		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// This manager's state is saved at the caller's level and index before the nested data
			// field is handled at level + 1, index 0.
			_PropertyManager.SaveState(savedPropertyManagers, level, index);

			// Both flags start false; the nested call can only raise them by reference.
			isAnyPropertyDirty = isAnyPropertySet = false;
			GetContainers().ResolveNestedProperties(ref _PropertyManager, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		/// <summary>
		/// Internally called by <see cref="ExtendedDataFieldChartSettings"/> object; you should not need to call it.
		/// </summary>
		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Restores in the same order that ResolveNestedProperties saved: this manager first,
			// then the data field at level + 1.
			_PropertyManager.RestoreFromState(savedPropertyManagers, level, index);

			GetContainers().RestorePropertyManagers(ref _PropertyManager, savedPropertyManagers, level + 1, 0, reverseOperations);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		/// <summary>
		/// Internally called by <see cref="ExtendedDataFieldChartSettings"/> object; you should not need to call it.
		/// </summary>
		protected virtual void ResetDirty()
		{
			GetContainers().ResetDirty(ref _PropertyManager);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.ResetDirty();
		}

		/// <summary>
		/// Internally called by <see cref="ExtendedDataFieldChartSettings"/> object; you should not need to call it.
		/// </summary>
		protected virtual void MakeSetDirty()
		{
			GetContainers().MakeSetDirty(ref _PropertyManager);
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			this.MakeSetDirty();
		}

		void SysaVo.WinForms.Internal.IPersistable.Save(IPersistWriter writer)
		{
			this.Save(writer);
		}

		/// <summary>
		/// Internally called by <see cref="ExtendedDataFieldChartSettings"/> object; you should not need to call it.
		/// </summary>
		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			// The manager's own state is written before any property, and Load reads it back in
			// the same order.
			_PropertyManager.Save(writer);
			
			if (_PropertyManager.ShouldSerialize(writer, PropertyIndex.DataFieldKey) == true)
				writer.WriteObject(nameof(DataField), _DataField, (Type)null);
			if (_PropertyManager.ShouldSerialize(writer, PropertyIndex.XAxisKey) == true)
				writer.WriteEnum(nameof(XAxisPreference), (ulong)(int)_XAxisPreference, typeof(XAxisPreference));
			if (_PropertyManager.ShouldSerialize(writer, PropertyIndex.UsageKey) == true)
				writer.WriteEnum(nameof(Usage), (ulong)(int)_Usage, typeof(DataFieldUsage));
			if (_PropertyManager.ShouldSerialize(writer, PropertyIndex.RelatedFieldKey) == true)
				writer.Write(nameof(RelatedFieldId), _RelatedFieldId);
			if (_PropertyManager.ShouldSerialize(writer, PropertyIndex.ColorIndexKey) == true)
				writer.Write(nameof(PreferredColorIndex), _PreferredColorIndex);
		}
		
		void IPersistable.Load(IPersistReader reader)
		{
			this.Load(reader);
		}

		/// <summary>
		/// Internally called by <see cref="ExtendedDataFieldChartSettings"/> object; you should not need to call it.
		/// </summary>
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			_PropertyManager.Load(reader);
			// When the Other flag is absent the load is treated as a full structure load, so any
			// property missing from the stream is reset to its default instead of keeping its
			// current value.
			bool structureIsLoaded = ((int)reader.Style & (int)PersistStyle.Other) == 0;
			bool isRead = false;

			if (_PropertyManager.ShouldSerialize(reader, PropertyIndex.DataFieldKey) == true)
			{
				// isRead reports whether the stream actually held the entry; a false value leaves
				// the current field untouched.
				DataField tempDataField = (DataField)reader.ReadObject(nameof(DataField), _DataField, (Type)null, out isRead);

				if (isRead == true)
					_DataField = _PropertyManager.Set(tempDataField, PropertyIndex.DataFieldKey);
			}

			if ((structureIsLoaded == true) && (isRead == false))
			    _DataField = _PropertyManager.Reset<DataField>(PropertyIndex.DataFieldKey, null);

			// Cleared before each property so a read from the previous property cannot stop the
			// next one from being reset.
			isRead = false;

			if (_PropertyManager.ShouldSerialize(reader, PropertyIndex.XAxisKey) == true)
			{
				// Enums come back as a number and are cast through int to the enum type.
				XAxisPreference tempPreference = (XAxisPreference)(int)reader.ReadEnum(nameof(XAxisPreference), typeof(XAxisPreference), out isRead);

				if (isRead == true)
					_XAxisPreference = _PropertyManager.Set(tempPreference, PropertyIndex.XAxisKey);
			}

			if ((structureIsLoaded == true) && (isRead == false))
			    ResetXAxisPreference();

			isRead = false;

			if (_PropertyManager.ShouldSerialize(reader, PropertyIndex.UsageKey) == true)
			{
				DataFieldUsage tempUsage = (DataFieldUsage)(int)reader.ReadEnum(nameof(Usage), typeof(DataFieldUsage), out isRead);

				if (isRead == true)
					_Usage = _PropertyManager.Set(tempUsage, PropertyIndex.UsageKey);
			}

			if ((structureIsLoaded == true) && (isRead == false))
			    ResetUsage();

			isRead = false;

			if (_PropertyManager.ShouldSerialize(reader, PropertyIndex.RelatedFieldKey) == true)
			{
				// Starts at null so a missing entry never keeps a string from an earlier read.
				string tempString = null;
				isRead = reader.Read(nameof(RelatedFieldId), ref tempString);

				if (isRead == true)
					_RelatedFieldId = _PropertyManager.Set(tempString, PropertyIndex.RelatedFieldKey);
			}

			if ((structureIsLoaded == true) && (isRead == false))
			    ResetRelatedFieldId();

			isRead = false;

			if (_PropertyManager.ShouldSerialize(reader, PropertyIndex.ColorIndexKey) == true)
			{
				int tempNumber = default(int);
				isRead = reader.Read(nameof(PreferredColorIndex), ref tempNumber);

				if (isRead == true)
					_PreferredColorIndex = _PropertyManager.Set(tempNumber, PropertyIndex.ColorIndexKey);
			}

			if ((structureIsLoaded == true) && (isRead == false))
			    ResetPreferredColorIndex();
		}
		
		/// <summary>
		/// Designers find this by naming convention; a property is persisted only once it has been
		/// explicitly set in the manager.
		/// </summary>
		private bool ShouldSerializeXAxisPreference()
		{
			return _PropertyManager.IsSet(PropertyIndex.XAxisKey);
		}
		
		/// <summary>
		/// Used internally by designers to perform a reset operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetXAxisPreference()
		{
			// Clears the set flag for XAxisKey and returns Grouping, the same default the
			// constructor uses.
			_XAxisPreference = _PropertyManager.Reset(PropertyIndex.XAxisKey, XAxisPreference.Grouping);
		}

		private bool ShouldSerializeUsage()
		{
			return _PropertyManager.IsSet(PropertyIndex.UsageKey);
		}
		
		/// <summary>
		/// Used internally by designers to perform a reset operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetUsage()
		{
			_Usage = _PropertyManager.Reset(PropertyIndex.UsageKey, DataFieldUsage.Default);
		}

		private bool ShouldSerializeRelatedFieldId()
		{
			return _PropertyManager.IsSet(PropertyIndex.RelatedFieldKey);
		}
		
		/// <summary>
		/// Used internally by designers to perform a reset operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetRelatedFieldId()
		{
			// A reset related id is null, meaning no specific key field is named.
			_RelatedFieldId = _PropertyManager.Reset(PropertyIndex.RelatedFieldKey, (string)null);
		}

		private bool ShouldSerializePreferredColorIndex()
		{
			return _PropertyManager.IsSet(PropertyIndex.ColorIndexKey);
		}
		
		/// <summary>
		/// Used internally by designers to perform a reset operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPreferredColorIndex()
		{
			// Resets to 0 and clears the set flag, so the next ComputePreferredColorIndex computes
			// a fresh index.
			_PreferredColorIndex = _PropertyManager.Reset(PropertyIndex.ColorIndexKey, 0);
		}

		private int _PreferredColorIndex;
		private DataFieldUsage _Usage;
		private string _RelatedFieldId;
		private DataField _DataField;
		private XAxisPreference _XAxisPreference;
		/// <summary>
		/// One shared Reset argument object is sent on every invalidation, since it carries no
		/// per-call data.
		/// </summary>
		private static readonly ListChangedEventArgs resetArgs = new ListChangedEventArgs(ListChangedType.Reset, 0);
		/// <summary>
		/// Uses the static name table; static fields are initialized before any instance, so the
		/// table is ready even though it is declared below.
		/// </summary>
		private PropertyManager _PropertyManager = new PropertyManager(propertyNames, new int[0]);
		/// <summary>
		/// The order must match PropertyIndex: DataField is 0, XAxisPreference 1, Usage 2,
		/// RelatedFieldId 3, PreferredColorIndex 4.
		/// </summary>
		private static readonly string[] propertyNames = new string[] { nameof(DataField), nameof(XAxisPreference), nameof(Usage),nameof(RelatedFieldId), nameof(PreferredColorIndex)};
		private static class PropertyIndex
		{
			public const int XAxisKey = 1, UsageKey = 2, RelatedFieldKey = 3, ColorIndexKey = 4, DataFieldKey = 0;
		}
	}
}
