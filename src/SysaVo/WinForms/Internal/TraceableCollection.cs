using System.Collections.ObjectModel;
using System.IO;

namespace SysaVo.WinForms.Internal
{
	// A collection that keeps track of its own changes and of the property state of its items, so that it can
	// stand as one nested property of its owner (PropertyManager.ContainerCollection): it counts as set when it
	// holds items, and as dirty when items were added, replaced or removed, or one of them is, since ResetDirty.
	public class TraceableCollection<T> : Collection<T>, IPropertyManagerContainer
	{
		private bool changed;

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			this.changed = true;
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			this.changed = true;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			this.changed = true;
		}

		protected override void ClearItems()
		{
			if (Count > 0)
				this.changed = true;
			base.ClearItems();
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			isAnyPropertySet = Count > 0;
			isAnyPropertyDirty = this.changed;
			for (int i = 0; i < Count; i++)
			{
				IPropertyManagerContainer container = this[i] as IPropertyManagerContainer;
				if (container == null)
					continue;
				bool itemSet, itemDirty;
				container.ResolveNestedProperties(savedPropertyManagers, level + 1, i, reverseOperations, out itemSet, out itemDirty);
				isAnyPropertySet |= itemSet;
				isAnyPropertyDirty |= itemDirty;
			}
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			for (int i = 0; i < Count; i++)
			{
				IPropertyManagerContainer container = this[i] as IPropertyManagerContainer;
				if (container != null)
					container.RestorePropertyManagers(savedPropertyManagers, level + 1, i, reverseOperations);
			}
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.changed = false;
			foreach (T item in this)
			{
				IPropertyManagerContainer container = item as IPropertyManagerContainer;
				if (container != null)
					container.ResetDirty();
			}
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			if (Count > 0)
				this.changed = true;
			foreach (T item in this)
			{
				IPropertyManagerContainer container = item as IPropertyManagerContainer;
				if (container != null)
					container.MakeSetDirty();
			}
		}
	}
}
