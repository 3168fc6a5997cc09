/*
 * Turns each change a Collection makes into a ListChanged event: inserts, replacements, removals
 * and clears all pass through the protected overrides. Each event is raised after the base class
 * has changed the list, so handlers already see the new contents.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SysaVo.WinForms.Internal
{
	// A collection that tells its listeners each item added, replaced or removed, and each clear.
	public class MonitoredCollection<T> : Collection<T>
	{
		public event ListChangedEventHandler CollectionChanged;

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			OnCollectionChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			OnCollectionChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			// The index given is where the removed item used to be.
			OnCollectionChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			// A clear reports Reset with index -1, since no single position applies.
			OnCollectionChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected virtual void OnCollectionChanged(ListChangedEventArgs e)
		{
			// Copying the delegate first means a handler that unsubscribes during the call cannot
			// null it out between the check and the call.
			ListChangedEventHandler handler = CollectionChanged;
			if (handler != null)
				handler(this, e);
		}
	}
}
