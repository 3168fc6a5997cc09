/*
 * Adds property-manager and persistence plumbing to a collection that needs an ambient. The
 * explicit interface members forward to protected virtual methods, so subclasses can override
 * them. The default versions pass each call on to the items that themselves implement
 * IPropertyManagerContainer and skip the rest. The index handed to each item is its position in
 * this collection, not the index this collection received.
 */
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A collection of persisted items: keeps the items' property managers (set and dirty state) with the owner's.
	internal abstract class ItemsCollection<T> : RequiresAmbientCollection<T>, IPropertyManagerContainer, IPersistable
	{
		protected ItemsCollection(IAmbient ambient, RepaintFlags repaintFlags)
			: base(ambient, true, repaintFlags)
		{
		}

		/// <summary>
		/// Results are ORed across items: the collection counts as set or dirty if any item reports
		/// so. Both stay false for an empty collection or one without container items.
		/// </summary>
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			isAnyPropertySet = isAnyPropertyDirty = false;
			for (int i = 0; i < Count; i++)
			{
				IPropertyManagerContainer container = this[i] as IPropertyManagerContainer;
				if (container == null)
					continue;
				bool set, dirty;
				container.ResolveNestedProperties(savedPropertyManagers, level, i, reverseOperations, out set, out dirty);
				isAnyPropertySet |= set;
				isAnyPropertyDirty |= dirty;
			}
		}

		/// <summary>
		/// Walks the items in the same order and with the same indexes as ResolveNestedProperties.
		/// </summary>
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			for (int i = 0; i < Count; i++)
			{
				IPropertyManagerContainer container = this[i] as IPropertyManagerContainer;
				if (container != null)
					container.RestorePropertyManagers(savedPropertyManagers, level, i, reverseOperations);
			}
		}

		protected virtual void ResetDirty()
		{
			foreach (T item in this)
			{
				IPropertyManagerContainer container = item as IPropertyManagerContainer;
				if (container != null)
					container.ResetDirty();
			}
		}

		protected virtual void MakeSetDirty()
		{
			foreach (T item in this)
			{
				IPropertyManagerContainer container = item as IPropertyManagerContainer;
				if (container != null)
					container.MakeSetDirty();
			}
		}

		// The items themselves are written by the owner as a collection; these hooks carry the collection's own properties.
		protected virtual void Save(IPersistWriter writer)
		{
		}

		protected virtual void Load(IPersistReader reader)
		{
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}
	}
}
