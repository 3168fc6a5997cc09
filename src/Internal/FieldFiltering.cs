using System;
using System.Collections.ObjectModel;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// The filter on one field: the item passes when any of the conditions is true.
	public class FieldFiltering
	{
		private readonly DataField field;
		private readonly Collection<TreeFieldFilteringConditionContainer> conditions = new Collection<TreeFieldFilteringConditionContainer>();
		private bool enabled;
		private bool filterOn;
		private EventHandler changed;

		public FieldFiltering(DataField field)
		{
			this.field = field;
		}

		public DataField Field
		{
			get { return this.field; }
		}

		public Collection<TreeFieldFilteringConditionContainer> Conditions
		{
			get { return this.conditions; }
		}

		// Whether the conditions are applied.
		public bool Enabled
		{
			get { return this.enabled; }
			set
			{
				if (this.enabled == value)
					return;
				this.enabled = value;
				this.ForceChange();
			}
		}

		// Whether the filter is shown as on in the menus; turning it on applies the conditions.
		public bool FilterOn
		{
			get { return this.filterOn; }
			set
			{
				this.filterOn = value;
				if (value)
					this.Enabled = true;
			}
		}

		public bool IsActive
		{
			get { return this.enabled && this.conditions.Count > 0; }
		}

		public event EventHandler Changed
		{
			add { this.changed += value; }
			remove { this.changed -= value; }
		}

		public void ForceChange()
		{
			if (this.changed != null)
				this.changed(this, EventArgs.Empty);
		}

		public bool Evaluate(object item)
		{
			if (!this.IsActive)
				return true;
			foreach (TreeFieldFilteringConditionContainer condition in this.conditions)
			{
				if (condition.Evaluate(item))
					return true;
			}
			return false;
		}
	}
}
