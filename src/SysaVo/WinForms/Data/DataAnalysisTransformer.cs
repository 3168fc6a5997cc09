/*
 * Holds the settings of one data analysis: three field lists for grouping, pivoting and sorting,
 * three filters, a sorting comparer and an EnableUI flag. On save, each field list becomes its
 * fields' IDs joined by newlines; on load, each list is refilled with ReferenceDataField
 * placeholders carrying those IDs, and ResolveReferences then swaps them for the bound fields.
 * Only filters that implement IPersistable reach the file, and ThresholdGroupFilter and
 * SortingExpression are not written. EnableUI goes through slot 0 of a PropertyManager, whose set
 * and dirty state the IPropertyManagerContainer members save, restore and reset.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data
{
	// The settings of one data analysis: the fields it groups, pivots and sorts by, and its filters.
	public class DataAnalysisTransformer : IDataAnalysisTransformer, IPropertyManagerContainer, IPersistable
	{
		/// <summary>
		/// Index 0 is EnableUI, the slot its setter passes to the property manager.
		/// </summary>
		private static readonly string[] PropertyNames = { "EnableUI", "Grouping", "Pivoting", "Sorting" };

		private PropertyManager propertyManager = new PropertyManager(PropertyNames, new int[0]);
		private readonly DataFieldCollection grouping = new DataFieldCollection();
		private readonly DataFieldCollection pivoting = new DataFieldCollection();
		private readonly DataFieldCollection sorting = new DataFieldCollection();
		private IFilteringCondition itemsFilter;
		private IFilteringCondition groupsFilter;
		private IFilteringCondition thresholdGroupFilter;
		private IComparer sortingExpression;
		private bool enableUI = true;

		public DataFieldCollection Grouping
		{
			get { return this.grouping; }
		}

		public DataFieldCollection Pivoting
		{
			get { return this.pivoting; }
		}

		public DataFieldCollection Sorting
		{
			get { return this.sorting; }
		}

		public IFilteringCondition ItemsFilter
		{
			get { return this.itemsFilter; }
			set { this.itemsFilter = value; }
		}

		public IFilteringCondition GroupsFilter
		{
			get { return this.groupsFilter; }
			set { this.groupsFilter = value; }
		}

		public IFilteringCondition ThresholdGroupFilter
		{
			get { return this.thresholdGroupFilter; }
			set { this.thresholdGroupFilter = value; }
		}

		public IComparer SortingExpression
		{
			get { return this.sortingExpression; }
			set { this.sortingExpression = value; }
		}

		public bool EnableUI
		{
			get { return this.enableUI; }
			set { this.enableUI = this.propertyManager.Set(value, 0); }
		}

		// After loading, the field lists hold references by ID; this swaps them for the bound fields,
		// whose owner then reads its data again when the lists change.
		internal void ResolveReferences(DataFieldCollection fields)
		{
			Resolve(this.grouping, fields);
			Resolve(this.pivoting, fields);
			Resolve(this.sorting, fields);
			// Set after the swaps, so while the owner is still unset the replacements invalidate
			// nothing; from here on, changes to any of the three lists make the fields' owner
			// invalidate its data.
			this.grouping.Owner = this.pivoting.Owner = this.sorting.Owner = fields.Owner;
		}

		private static void Resolve(DataFieldCollection list, DataFieldCollection fields)
		{
			for (int i = 0; i < list.Count; i++)
			{
				DataField field = list[i];
				// ResolveReference may replace the field with the matching one from fields;
				// writing it back keeps its position in the list.
				DataField.ResolveReference(ref field, fields);
				list[i] = field;
			}
		}

		/// <summary>
		/// E.g. fields with IDs a and b give a, a newline, then b; an empty list gives an empty
		/// string.
		/// </summary>
		private static string JoinIds(DataFieldCollection list)
		{
			StringBuilder text = new StringBuilder();
			foreach (DataField field in list)
			{
				if (text.Length > 0)
					text.Append('\n');
				text.Append(field.ID);
			}
			return text.ToString();
		}

		private static void ReadIds(DataFieldCollection list, string text)
		{
			// Clears first, so a null or empty text leaves the list empty instead of keeping old
			// fields.
			list.Clear();
			if (string.IsNullOrEmpty(text))
				return;
			foreach (string id in text.Split('\n'))
				list.Add(new ReferenceDataField(id));
		}

		/// <summary>
		/// Writes this object's manager state at the given level and index and reports whether any
		/// property is set or dirty.
		/// </summary>
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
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
			writer.Write("EnableUI", this.enableUI);
			// An empty list still writes an empty string, which Load reads back as an empty list.
			writer.Write("Grouping", JoinIds(this.grouping));
			writer.Write("Pivoting", JoinIds(this.pivoting));
			writer.Write("Sorting", JoinIds(this.sorting));
			// a filter the file can hold (a drill-down's, a condition tree); one it cannot stays with the transformer
			if (this.itemsFilter is IPersistable)
				writer.WriteObject("ItemsFilter", this.itemsFilter, null);
			if (this.groupsFilter is IPersistable)
				writer.WriteObject("GroupsFilter", this.groupsFilter, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			string text = null;
			reader.Read("EnableUI", ref this.enableUI);
			// A list whose key is missing keeps its current fields; text goes back to null before
			// each read so one key's value does not carry into the next.
			if (reader.Read("Grouping", ref text))
				ReadIds(this.grouping, text);
			text = null;
			if (reader.Read("Pivoting", ref text))
				ReadIds(this.pivoting, text);
			text = null;
			if (reader.Read("Sorting", ref text))
				ReadIds(this.sorting, text);
			// A filter absent from the file is dropped if it is persistable and kept otherwise.
			this.itemsFilter = ReadFilter(reader, "ItemsFilter", this.itemsFilter);
			this.groupsFilter = ReadFilter(reader, "GroupsFilter", this.groupsFilter);
		}

		// the filter the file holds, else none; a filter a file cannot hold is kept
		private static IFilteringCondition ReadFilter(IPersistReader reader, string name, IFilteringCondition filter)
		{
			bool found;
			// found tells whether the key exists, so a stored null still replaces the current
			// filter.
			IFilteringCondition read = (IFilteringCondition)reader.ReadObject(name, null, null, out found);
			if (found)
				return read;
			return filter is IPersistable ? null : filter;
		}
	}
}
