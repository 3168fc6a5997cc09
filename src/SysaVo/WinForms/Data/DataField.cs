/*
 * DataField reads one column from bound items and turns its values into doubles or text for
 * charting. GetValue lets an analysis group answer for itself and maps an int row index through
 * the owning DataSourceSettings. GetItemValue then uses GetValueDelegate or ReadValue and applies
 * the null rules. ReadValue resolves the dotted DataPath into a chain of property descriptors once
 * and caches it until DataPath changes. GroupMembership and AggregationMethod default lazily to
 * the first entry of their lists. Persistence tracks ID, DisplayName, DataPath, Format and Visible
 * by index in the property manager, then writes the group membership and chart settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data.Expressions;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data
{
	// A column of the bound data: where its values are read (DataPath), how they are shown,
	// and how the analysis layer groups, filters and aggregates them.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DataField : IDataFieldEx, IPropertyManagerContainer, IPersistable
	{
		public interface IAggregationMethod
		{
			string Key { get; }
			string DisplayName { get; }
			double Aggregate(IList<double> values);
		}

		public interface IGroupMembership
		{
			string Name { get; }
		}

		/// <summary>
		/// The order here fixes the index each setter, Save and Load pass to the property manager
		/// (ID 0 through Visible 4). Inserting a name shifts every index after it.
		/// </summary>
		private static readonly string[] PropertyNames = { "ID", "DisplayName", "DataPath", "Format", "Visible" };

		private PropertyManager propertyManager = new PropertyManager(PropertyNames, new int[0]);
		private string id;
		private string displayName;
		private string dataPath;
		private string format;
		private bool visible = true;
		private DataField parentField;
		private IGroupMembership groupMembership;
		private IAggregationMethod aggregationMethod;
		private CultureInfo culture;
		private NullUsage nullUsage;
		private object nullValue;
		private Func<object, object> getValueDelegate;
		private IDataFieldContainer container;
		/// <summary>
		/// Caches the descriptor chain that ReadValue resolved for DataPath. The DataPath setter
		/// clears it, and IDataFieldEx can replace it.
		/// </summary>
		private PropertyDescriptor[] propertyDescriptors;
		private NumericConverter doubleConverter;
		private Dictionary<string, object> dynamicProperties;
		private EventHandler readStart;
		private EventHandler rowRead;
		/// <summary>
		/// Guards Save against re-entry while the chart settings are written.
		/// </summary>
		private bool savingChartSettings;

		public DataField()
		{
		}

		public DataField(string dataPath)
		{
			// The path also becomes the ID, so DataFieldCollection.Find(path) finds a field built
			// this way.
			this.ID = dataPath;
			this.DataPath = dataPath;
		}

		public override string ToString()
		{
			return this.DisplayName ?? string.Empty;
		}

		#region Properties

		public string ID
		{
			get { return this.id; }
			set { this.id = this.propertyManager.Set(value, 0); }
		}

		public string DisplayName
		{
			// Falls back to the ID, then to the path: new DataField("Sales") with no DisplayName
			// shows "Sales".
			get { return string.IsNullOrEmpty(this.displayName) ? (this.id ?? this.dataPath) : this.displayName; }
			set { this.displayName = this.propertyManager.Set(value, 1); }
		}

		public string DataPath
		{
			get { return this.dataPath; }
			set
			{
				this.dataPath = this.propertyManager.Set(value, 2);
				// Clearing the cache makes the next ReadValue resolve the new path against the
				// item it reads.
				this.propertyDescriptors = null;
			}
		}

		public string Format
		{
			get { return this.format; }
			set { this.format = this.propertyManager.Set(value, 3); }
		}

		[DefaultValue(true)]
		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = this.propertyManager.Set(value, 4); }
		}

		[Browsable(false)]
		public DataField ParentField
		{
			get { return this.parentField; }
			set { this.parentField = value; }
		}

		public CultureInfo Culture
		{
			// When no culture is set, the current culture is taken at each read, not when the
			// field is created.
			get { return this.culture ?? CultureInfo.CurrentCulture; }
			set { this.culture = value; }
		}

		public NullUsage NullUsage
		{
			get { return this.nullUsage; }
			set { this.nullUsage = value; }
		}

		public object NullValue
		{
			get { return this.nullValue; }
			set { this.nullValue = value; }
		}

		// Overrides how a value is read from an item (used for computed fields).
		[Browsable(false)]
		public Func<object, object> GetValueDelegate
		{
			get { return this.getValueDelegate; }
			set { this.getValueDelegate = value; }
		}

		// A measure is aggregated (Y values); the other fields group, label or filter.
		public virtual bool IsMeasure
		{
			get { return false; }
		}

		public virtual bool CanGroupBy
		{
			get { return !this.IsMeasure; }
		}

		public virtual bool CanFilterBy
		{
			get { return true; }
		}

		public virtual bool CanPivotBy
		{
			// Pivoting follows grouping, which follows IsMeasure, so one override of IsMeasure
			// changes all three.
			get { return this.CanGroupBy; }
		}

		public virtual bool CanSortBy
		{
			get { return true; }
		}

		public IGroupMembership GroupMembership
		{
			get
			{
				// Caches the first entry of GroupMembershipList; it stays null if the list is
				// empty. Setting null makes the next read pick the first entry again.
				if (this.groupMembership == null)
				{
					foreach (IGroupMembership membership in this.GroupMembershipList)
					{
						this.groupMembership = membership;
						break;
					}
				}
				return this.groupMembership;
			}
			set { this.groupMembership = value; }
		}

		[Browsable(false)]
		public virtual IEnumerable<IGroupMembership> GroupMembershipList
		{
			// Each read builds a new array and a new ByValue, which is why the getter above keeps
			// the instance it picked.
			get { return new IGroupMembership[] { new GroupMemberships.ByValue() }; }
		}

		public IAggregationMethod AggregationMethod
		{
			get
			{
				// Same lazy default as GroupMembership: the first method of AggregationMethodList
				// is kept.
				if (this.aggregationMethod == null)
				{
					foreach (IAggregationMethod method in this.AggregationMethodList)
					{
						this.aggregationMethod = method;
						break;
					}
				}
				return this.aggregationMethod;
			}
			set { this.aggregationMethod = value; }
		}

		[Browsable(false)]
		public virtual IEnumerable<IAggregationMethod> AggregationMethodList
		{
			get { return new IAggregationMethod[] { AggregationMethods.Count }; }
		}

		#endregion

		#region Values

		// Reads the field's value from a data item; an int is taken as a row index of the owner's data source.
		public object GetValue(object item)
		{
			// An analysis group supplies its own value for this field, and no path is read.
			DataSourceSettings.AnalysisGroup group = item as DataSourceSettings.AnalysisGroup;
			if (group != null)
				return group.GetValue(this);
			// A row index is mapped only when the container is a DataSourceSettings; otherwise the
			// boxed int itself is read as the item.
			if (item is int)
			{
				DataSourceSettings settings = this.container as DataSourceSettings;
				if (settings != null)
					item = settings.GetDataItem((int)item);
			}
			return this.GetItemValue(item);
		}

		internal object GetItemValue(object item)
		{
			object value;
			// The delegate takes precedence over DataPath.
			if (this.getValueDelegate != null)
				value = this.getValueDelegate(item);
			else
				value = this.ReadValue(item);
			// DBNull is turned into null, so database nulls and missing values are handled alike.
			if (value is DBNull)
				value = null;
			// Only NullUsage.Database replaces a null with NullValue; in any other mode null is
			// returned.
			if (value == null && this.nullUsage == NullUsage.Database)
				return this.nullValue;
			return value;
		}

		protected virtual object ReadValue(object item)
		{
			if (item == null)
				return null;
			// The chain is resolved from the first item that resolves and then reused for every
			// later item, so items are expected to expose the same properties.
			PropertyDescriptor[] descriptors = this.propertyDescriptors;
			if (descriptors == null)
			{
				descriptors = ResolveDescriptors(item, this.dataPath);
				// An unresolved path returns null without caching, so resolution is tried again on
				// the next item.
				if (descriptors == null)
					return null;
				this.propertyDescriptors = descriptors;
			}
			object value = item;
			// Walking stops at the first null, so "Customer.Name" on an item whose Customer is
			// null yields null.
			for (int i = 0; i < descriptors.Length && value != null; i++)
			{
				if (descriptors[i] == ItemPropertyDescriptor.Instance)
					continue;
				value = descriptors[i].GetValue(value);
			}
			return value;
		}

		// Finds the chain of properties named by a dotted path ("Customer.Name") on an item.
		internal static PropertyDescriptor[] ResolveDescriptors(object item, string path)
		{
			// An empty path means the item itself, read through ItemPropertyDescriptor.
			if (string.IsNullOrEmpty(path))
				return new PropertyDescriptor[] { ItemPropertyDescriptor.Instance };
			// "Customer.Name" gives two parts. Each part is looked up, ignoring case, on the
			// actual value produced by the previous step.
			string[] parts = path.Split('.');
			PropertyDescriptor[] result = new PropertyDescriptor[parts.Length];
			object current = item;
			for (int i = 0; i < parts.Length; i++)
			{
				PropertyDescriptorCollection properties = current != null ? TypeDescriptor.GetProperties(current) : null;
				PropertyDescriptor pd = properties == null ? null : properties.Find(parts[i], true);
				// One missing property, or a null value partway along the path, fails the whole
				// chain with null.
				if (pd == null)
					return null;
				result[i] = pd;
				current = current == null ? null : pd.GetValue(current);
			}
			return result;
		}

		/// <summary>
		/// Replaces field with the member of fields that has the same ID. The reference is left
		/// unchanged when either argument is null or no ID matches.
		/// </summary>
		public static void ResolveReference(ref DataField field, DataFieldCollection fields)
		{
			if (field == null || fields == null)
				return;
			DataField found = fields.Find(field.ID);
			if (found != null)
				field = found;
		}

		/// <summary>
		/// Null and unconvertible values give DataUnit.Hidden. Dates and time spans go through
		/// DataUnit, and booleans give 1 or 0.
		/// </summary>
		internal virtual double ToDouble(object value)
		{
			if (value == null)
				return DataUnit.Hidden;
			if (value is DateTime)
				return DataUnit.DateToDouble((DateTime)value);
			if (value is TimeSpan)
				return DataUnit.TimeSpanToDouble((TimeSpan)value);
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is string)
			{
				double d;
				// Strings are parsed in the field's Culture: "1,5" gives 1.5 in a culture that
				// uses a comma as the decimal separator. NumericConverter instead parses with the
				// invariant culture and returns NaN.
				return double.TryParse((string)value, NumberStyles.Any, this.Culture, out d) ? d : DataUnit.Hidden;
			}
			try
			{
				// Every other type goes through Convert with the invariant culture, and a cast
				// failure gives Hidden.
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				return DataUnit.Hidden;
			}
		}

		internal virtual string ToText(object value)
		{
			if (value == null)
				return string.Empty;
			IFormattable formattable = value as IFormattable;
			// Formattable values use the field's Format and Culture; a null Format gives the
			// type's general form.
			if (formattable != null)
				return formattable.ToString(this.format, this.Culture);
			return value.ToString();
		}

		#endregion

		#region IDataFieldEx

		IDataFieldContainer IDataFieldEx.Container
		{
			get { return this.container; }
			set { this.container = value; }
		}

		PropertyDescriptor[] IDataFieldEx.PropertyDescriptors
		{
			get { return this.propertyDescriptors; }
			set { this.propertyDescriptors = value; }
		}

		PropertyDescriptor IDataFieldEx.ItemDescriptor
		{
			get { return ItemPropertyDescriptor.Instance; }
		}

		NumericConverter IDataFieldEx.DoubleConverter
		{
			get
			{
				// Created on first use and then kept for the field's lifetime.
				if (this.doubleConverter == null)
					this.doubleConverter = new NumericConverter();
				return this.doubleConverter;
			}
		}

		event EventHandler IDataFieldEx.ReadStart
		{
			add { this.readStart += value; }
			remove { this.readStart -= value; }
		}

		event EventHandler IDataFieldEx.RowRead
		{
			add { this.rowRead += value; }
			remove { this.rowRead -= value; }
		}

		void IDataFieldEx.OnReadStart()
		{
			if (this.readStart != null)
				this.readStart(this, EventArgs.Empty);
		}

		// Conditions listen to each value read (the sender is the value as a double).
		void IDataFieldEx.OnRowRead(double value)
		{
			if (this.rowRead != null)
				this.rowRead(value, EventArgs.Empty);
		}

		/// <summary>
		/// A FieldValue operand reads this field's value from whatever item a condition evaluates.
		/// </summary>
		IOperand<object> IDataFieldEx.CreateLeafOperand()
		{
			return new FieldValue(this);
		}

		IOperand<object> IDataFieldEx.CreateLeafOperand(object value)
		{
			return new Constant(value);
		}

		ConditionEditorContainer IDataFieldEx.GetFilterEditor()
		{
			// Starts the editor with a new filtering container for this field.
			return ((IDataFieldEx)this).GetFilterEditor(new TreeFieldFilteringConditionContainer(this));
		}

		ConditionEditorContainer IDataFieldEx.GetFilterEditor(TreeFieldFilteringConditionContainer condition)
		{
			return new ConditionEditorContainer(this, condition);
		}

		IRenderableItem IDataFieldEx.CreateRenderableItem()
		{
			return this.CreateRenderableItem();
		}

		protected virtual IRenderableItem CreateRenderableItem()
		{
			// Subclasses override this to render their values as something other than text.
			return new TextItem();
		}

		object IDataFieldEx.GetDynamicProperty(string name)
		{
			object value;
			// A name that was never set and one set to null both read back as null.
			if (this.dynamicProperties != null && this.dynamicProperties.TryGetValue(name, out value))
				return value;
			return null;
		}

		void IDataFieldEx.SetDynamicProperty(string name, object value)
		{
			if (this.dynamicProperties == null)
				this.dynamicProperties = new Dictionary<string, object>();
			// The indexer overwrites any earlier value stored under the same name.
			this.dynamicProperties[name] = value;
		}

		#endregion

		#region Persistence

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Writes the manager's state at the given level and index, then reports whether any
			// property is set or dirty.
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = this.propertyManager.IsAnySet;
			isAnyPropertyDirty = this.propertyManager.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.propertyManager.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			this.propertyManager.MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			// The manager's own data is written first, and each property is then written only when
			// ShouldSerialize allows its index.
			this.propertyManager.Save(writer);
			if (this.propertyManager.ShouldSerialize(writer, 0))
				writer.Write("ID", this.id);
			if (this.propertyManager.ShouldSerialize(writer, 1))
				writer.Write("DisplayName", this.displayName);
			if (this.propertyManager.ShouldSerialize(writer, 2))
				writer.Write("DataPath", this.dataPath);
			if (this.propertyManager.ShouldSerialize(writer, 3))
				writer.Write("Format", this.format);
			if (this.propertyManager.ShouldSerialize(writer, 4))
				writer.Write("Visible", this.visible);
			// a group membership the file can hold (the ones of the Grouping menu); one it cannot stays with the field
			if (this.groupMembership is IPersistable)
				writer.WriteObject("GroupMembership", this.groupMembership, null);
			// The chart settings (the field's use in the chart) write their field in turn: they are written once.
			if (!this.savingChartSettings)
			{
				this.savingChartSettings = true;
				writer.WriteObject("ChartExtendedSettings", this.GetChartExtendedSettings(), null);
				this.savingChartSettings = false;
			}
		}

		void IPersistable.Load(IPersistReader reader)
		{
			this.propertyManager.Load(reader);
			// text is reset before each Read, so each property starts from null.
			string text = null;
			// Starts true, matching Visible's default.
			bool flag = true;
			if (this.propertyManager.ShouldSerialize(reader, 0) && reader.Read("ID", ref text))
				this.id = this.propertyManager.Set(text, 0);
			text = null;
			if (this.propertyManager.ShouldSerialize(reader, 1) && reader.Read("DisplayName", ref text))
				this.displayName = this.propertyManager.Set(text, 1);
			text = null;
			// DataPath goes through its setter, unlike the other properties, so the cached
			// descriptors are cleared as well.
			if (this.propertyManager.ShouldSerialize(reader, 2) && reader.Read("DataPath", ref text))
				this.DataPath = text;
			text = null;
			if (this.propertyManager.ShouldSerialize(reader, 3) && reader.Read("Format", ref text))
				this.format = this.propertyManager.Set(text, 3);
			if (this.propertyManager.ShouldSerialize(reader, 4) && reader.Read("Visible", ref flag))
				this.visible = this.propertyManager.Set(flag, 4);
			// The current membership is passed in, and the reader's result becomes the field's
			// membership.
			this.groupMembership = (IGroupMembership)reader.ReadObject("GroupMembership", this.groupMembership, null, out flag);
			// Chart settings are read into the existing settings object, and the return value is
			// not used.
			reader.ReadObject("ChartExtendedSettings", this.GetChartExtendedSettings(), null, out flag);
		}

		#endregion

		// Stands for the item itself when the data source is a list of plain values.
		private sealed class ItemPropertyDescriptor : TypedPropertyDescriptor
		{
			internal static readonly ItemPropertyDescriptor Instance = new ItemPropertyDescriptor();

			private ItemPropertyDescriptor() : base("Value", typeof(object))
			{
			}

			/// <summary>
			/// Returns the component unchanged, so the value read is the item itself.
			/// </summary>
			public override object GetValue(object component)
			{
				return component;
			}
		}
	}
}
