using System;
using System.Collections;
using System.Collections.Generic;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// LegendBox.ItemAttributes: the legend attributes (visible, order, text color, font style, expanded) set on a whole
	// legend collection (index -1) or on one of its items. Only what is asked for through the indexers is stored.
	// Persisted by the position of the collection among the chart's legend collections and the item index.
	public sealed class LegendItemAttributesCollection : IEnumerable, IRequiresAmbient, IListPersist
	{
		private sealed class Entry
		{
			public ILegendBoxItemCollection Collection;
			public int Position = -1;
			public int Index;
			public LegendItemAttributes Attributes;
		}

		// Orders the legend collections by the OrderIndex set on them; those without one keep their place.
		private sealed class OrderComparer : IComparer<ILegendItemCollection>
		{
			private readonly LegendItemAttributesCollection owner;

			public OrderComparer(LegendItemAttributesCollection owner)
			{
				this.owner = owner;
			}

			public int Compare(ILegendItemCollection x, ILegendItemCollection y)
			{
				int positionX = this.owner.PositionOf(x as ILegendBoxItemCollection);
				int positionY = this.owner.PositionOf(y as ILegendBoxItemCollection);
				int result = this.Key(x, positionX).CompareTo(this.Key(y, positionY));
				return result != 0 ? result : positionX.CompareTo(positionY);
			}

			private int Key(ILegendItemCollection collection, int position)
			{
				LegendItemAttributes attributes = this.owner.FindAttributes(collection as ILegendBoxItemCollection);
				if (attributes != null && attributes.OrderIndex >= 0)
					return attributes.OrderIndex;
				return position;
			}
		}

		private IAmbient ambient;
		private readonly List<Entry> entries = new List<Entry>();

		private LegendItemAttributesCollection()
		{
		}

		internal LegendItemAttributesCollection(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			foreach (Entry entry in this.entries)
				AmbientUtils.SetAmbient(entry.Attributes, ambient);
		}

		public int Count
		{
			get { return this.entries.Count; }
		}

		// The attributes of a whole legend collection (for instance Chart.Series), created when first asked for.
		public LegendItemAttributes this[ILegendBoxItemCollection collection]
		{
			get { return this[collection, -1]; }
		}

		// The attributes of one item of a legend collection, created when first asked for.
		public LegendItemAttributes this[ILegendBoxItemCollection collection, int index]
		{
			get
			{
				Entry entry = this.Find(collection, index);
				if (entry == null)
				{
					entry = new Entry();
					entry.Collection = collection;
					entry.Index = index;
					entry.Attributes = new LegendItemAttributes();
					AmbientUtils.SetAmbient(entry.Attributes, this.ambient);
					this.entries.Add(entry);
				}
				return entry.Attributes;
			}
		}

		// The attributes set on an item, or null.
		internal LegendItemAttributes FindAttributes(ILegendBoxItemCollection collection, int index)
		{
			Entry entry = this.Find(collection, index);
			return entry == null ? null : entry.Attributes;
		}

		// The attributes set on a whole collection, or null.
		internal LegendItemAttributes FindAttributes(ILegendBoxItemCollection collection)
		{
			return this.FindAttributes(collection, -1);
		}

		internal IComparer<ILegendItemCollection> CreateOrderComparer()
		{
			return new OrderComparer(this);
		}

		private ILegendItemCollection[] LegendCollections
		{
			get { return this.ambient == null ? null : this.ambient.LegendBoxItems; }
		}

		private int PositionOf(ILegendBoxItemCollection collection)
		{
			ILegendItemCollection[] collections = this.LegendCollections;
			if (collections == null || collection == null)
				return -1;
			return Array.IndexOf<object>(collections, collection);
		}

		// Entries read from a file know only the collection's position; they find the collection once the chart has it.
		private void Resolve(Entry entry)
		{
			if (entry.Collection != null || entry.Position < 0)
				return;
			ILegendItemCollection[] collections = this.LegendCollections;
			if (collections != null && entry.Position < collections.Length)
				entry.Collection = collections[entry.Position] as ILegendBoxItemCollection;
		}

		private Entry Find(ILegendBoxItemCollection collection, int index)
		{
			if (collection == null)
				return null;
			foreach (Entry entry in this.entries)
			{
				this.Resolve(entry);
				if (entry.Index == index && ReferenceEquals(entry.Collection, collection))
					return entry;
			}
			return null;
		}

		private Entry FindByPosition(int position, int index)
		{
			foreach (Entry entry in this.entries)
			{
				int entryPosition = entry.Collection != null ? this.PositionOf(entry.Collection) : entry.Position;
				if (entry.Index == index && entryPosition == position)
					return entry;
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (Entry entry in this.entries)
				yield return entry.Attributes;
		}

		#region IListPersist

		int IListPersist.GetIndexes(out string[] indexesNames)
		{
			indexesNames = new string[] { "Collection", "Item" };
			return 2;
		}

		void IListPersist.EnumeratedItemToIndex(object enumeratedItem, out int[] index, out object item)
		{
			foreach (Entry entry in this.entries)
			{
				if (ReferenceEquals(entry.Attributes, enumeratedItem))
				{
					int position = entry.Collection != null ? this.PositionOf(entry.Collection) : entry.Position;
					index = new int[] { position, entry.Index };
					item = entry.Attributes;
					return;
				}
			}
			index = new int[] { -1, -1 };
			item = enumeratedItem;
		}

		object IListPersist.ItemFromIndex(int[] index)
		{
			Entry entry = this.FindByPosition(index[0], index[1]);
			return entry == null ? null : entry.Attributes;
		}

		void IListPersist.SetItem(int[] index, object item)
		{
			Entry entry = this.FindByPosition(index[0], index[1]);
			if (entry == null)
			{
				entry = new Entry();
				entry.Position = index[0];
				entry.Index = index[1];
				this.entries.Add(entry);
			}
			entry.Attributes = (LegendItemAttributes)item;
			AmbientUtils.SetAmbient(entry.Attributes, this.ambient);
		}

		#endregion
	}
}
