using System;
using System.Collections.Generic;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// A filter made of one FieldFiltering a field: the item passes when every active field filter passes.
	public class FilterConditionCollection : IFilteringCondition
	{
		private readonly Dictionary<DataField, FieldFiltering> filters = new Dictionary<DataField, FieldFiltering>();
		private readonly List<DataField> order = new List<DataField>();
		private EventHandler conditionsChanged;

		// The collection to edit for a filter: the filter itself when it is one, a new empty one otherwise.
		public static FilterConditionCollection Create(IFilteringCondition filter, DataFieldCollection fields)
		{
			FilterConditionCollection collection = filter as FilterConditionCollection;
			return collection ?? new FilterConditionCollection();
		}

		public FieldFiltering this[DataField field]
		{
			get
			{
				FieldFiltering filtering;
				if (!this.filters.TryGetValue(field, out filtering))
				{
					filtering = new FieldFiltering(field);
					filtering.Changed += new EventHandler(this.OnFilteringChanged);
					this.filters.Add(field, filtering);
					this.order.Add(field);
				}
				return filtering;
			}
		}

		public int Count
		{
			get { return this.order.Count; }
		}

		public event EventHandler ConditionsChanged
		{
			add { this.conditionsChanged += value; }
			remove { this.conditionsChanged -= value; }
		}

		private void OnFilteringChanged(object sender, EventArgs e)
		{
			if (this.conditionsChanged != null)
				this.conditionsChanged(this, e);
		}

		public bool Evaluate(object item, DataFieldCollection fields)
		{
			foreach (DataField field in this.order)
			{
				if (!this.filters[field].Evaluate(item))
					return false;
			}
			return true;
		}
	}
}
