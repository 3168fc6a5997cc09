using System.Collections.ObjectModel;
using System.ComponentModel;
using SysaVo.WinForms.Data.Internal;

namespace SysaVo.WinForms.Data
{
	// The data fields of a container (owned list), or a selection of them (grouping, pivoting, sorting).
	public class DataFieldCollection : Collection<DataField>
	{
		private static readonly ListChangedEventArgs ResetArgs = new ListChangedEventArgs(ListChangedType.Reset, -1);
		private IDataFieldContainer owner;

		public DataFieldCollection()
		{
		}

		public DataFieldCollection(IDataFieldContainer owner)
		{
			this.owner = owner;
		}

		// The container told of the changes (a selection takes the one of the fields it selects from).
		internal IDataFieldContainer Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		public DataField this[string id]
		{
			get { return this.Find(id); }
		}

		public DataField Find(string id)
		{
			foreach (DataField field in this)
			{
				if (field.ID == id)
					return field;
			}
			return null;
		}

		protected override void InsertItem(int index, DataField item)
		{
			base.InsertItem(index, item);
			if (this.owner != null)
			{
				((IDataFieldEx)item).Container = this.owner;
				this.owner.InvalidateData(ResetArgs);
			}
		}

		protected override void SetItem(int index, DataField item)
		{
			base.SetItem(index, item);
			if (this.owner != null)
			{
				((IDataFieldEx)item).Container = this.owner;
				this.owner.InvalidateData(ResetArgs);
			}
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			if (this.owner != null)
				this.owner.InvalidateData(ResetArgs);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			if (this.owner != null)
				this.owner.InvalidateData(ResetArgs);
		}
	}
}
