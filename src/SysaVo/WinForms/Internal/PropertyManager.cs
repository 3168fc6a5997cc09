/*
 * Tracks per-property state for one object in bit arrays indexed like its names array: whether
 * each property is set, whether it changed since ResetDirty, and whether it is always written.
 * Property setters route through Set and Reset, and getters through Get, so the bits follow every
 * assignment. On output, ShouldSerialize decides per property and Save can prefix a bitmask; on
 * input, Load reads that mask and ShouldSerialize answers from it. SaveState and RestoreFromState
 * copy the bits to and from a binary stream, and the nested container classes push the same
 * operations down into child objects and fold their state back into the owner's property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SysaVo.WinForms.Internal
{
	// Keeps, for one object, which of its numbered properties (the indices of its PropertyNames array)
	// have been set away from their defaults, and which of them changed since the last ResetDirty.
	public sealed class PropertyManager
	{
		public delegate T GetValueDelegate<T>();

		private const string MaskName = "PropertyManager";

		private readonly string[] names;
		private readonly BitArray set;
		private readonly BitArray dirty;
		private readonly BitArray alwaysSerialize;
		/// <summary>
		/// Null unless Load read a mask; then it says which properties the stream holds.
		/// </summary>
		private BitArray loaded;

		public PropertyManager(string[] names, int[] alwaysSerialize)
		{
			this.names = names;
			// A null names array gives zero properties; every index then fails on the bit arrays.
			int count = names == null ? 0 : names.Length;
			this.set = new BitArray(count);
			this.dirty = new BitArray(count);
			this.alwaysSerialize = new BitArray(count);
			// Out-of-range indices are ignored and duplicates are harmless; a null array throws
			// when enumerated.
			foreach (int index in alwaysSerialize)
			{
				if (index >= 0 && index < count)
					this.alwaysSerialize[index] = true;
			}
		}

		public int Count
		{
			get { return this.set.Length; }
		}

		public string GetName(int index)
		{
			return this.names[index];
		}

		public bool IsSet(int index)
		{
			return this.set[index];
		}

		public bool IsDirty(int index)
		{
			return this.dirty[index];
		}

		/// <summary>
		/// Marks set and dirty even when the value equals the old one, and returns it so a setter
		/// can assign and track in one expression.
		/// </summary>
		public T Set<T>(T value, int index)
		{
			this.set[index] = true;
			this.dirty[index] = true;
			return value;
		}

		/// <summary>
		/// Dirty only when the property was set before; resetting an unset property changes nothing
		/// but returns the default.
		/// </summary>
		public T Reset<T>(int index, T defaultValue)
		{
			if (this.set[index])
				this.dirty[index] = true;
			this.set[index] = false;
			return defaultValue;
		}

		/// <summary>
		/// The default delegate runs only for an unset property, so a costly default is computed
		/// only when needed.
		/// </summary>
		public T Get<T>(T value, int index, GetValueDelegate<T> getDefault)
		{
			if (this.set[index])
				return value;
			return getDefault();
		}

		public bool IsAnySet
		{
			get { return IsAny(this.set); }
		}

		public bool IsAnyDirty
		{
			get { return IsAny(this.dirty); }
		}

		/// <summary>
		/// Clears the change marks only; the set bits stay.
		/// </summary>
		public void ResetDirty()
		{
			this.dirty.SetAll(false);
		}

		/// <summary>
		/// Afterwards every set property also reads as changed.
		/// </summary>
		public void MakeSetDirty()
		{
			for (int i = 0; i < this.set.Length; i++)
			{
				if (this.set[i])
					this.dirty[i] = true;
			}
		}

		/// <summary>
		/// Out-of-range indices are ignored. Without reverseOperations a nested object cannot clear
		/// the set bit, and the dirty bit is never cleared here.
		/// </summary>
		internal void SetNested(int index, bool isSet, bool isDirty, bool reverseOperations)
		{
			if (index < 0 || index >= this.set.Length)
				return;
			if (isSet)
				this.set[index] = true;
			else if (reverseOperations)
				this.set[index] = false;
			if (isDirty)
				this.dirty[index] = true;
		}

		// A writer writes a property when it is set (or always serialized); a writer that writes defaults
		// writes every property, and a differential writer only the ones changed since ResetDirty.
		public bool ShouldSerialize(IPersistWriter writer, int index)
		{
			if (this.alwaysSerialize[index])
				return true;
			// The writer must also implement IPersistBase, or this cast throws
			// InvalidCastException.
			PersistStyle style = ((IPersistBase)writer).Style;
			if ((style & PersistStyle.Defaults) != 0)
				return true;
			if ((style & PersistStyle.Differential) != 0)
				return this.dirty[index];
			return this.set[index];
		}

		// A binary stream holds only what its writer wrote, in order: Load read the mask of those properties.
		// A named stream is asked for every property and reports the missing ones itself.
		public bool ShouldSerialize(IPersistReader reader, int index)
		{
			if (this.loaded != null)
				return this.loaded[index];
			// With no mask, because the reader is not binary or Load was not called, every
			// property is offered to the reader.
			return true;
		}

		public void Save(IPersistWriter writer)
		{
			if ((((IPersistBase)writer).Style & PersistStyle.Binary) == 0)
				return;
			// One int per 32 properties: 40 properties give 2 words, and property 33 goes to bit 1
			// of word 1.
			int[] mask = new int[(this.set.Length + 31) / 32];
			for (int i = 0; i < this.set.Length; i++)
			{
				if (ShouldSerialize(writer, i))
					mask[i / 32] |= 1 << (i % 32);
			}
			for (int n = 0; n < mask.Length; n++)
				writer.Write(MaskName, mask[n]);
		}

		public void Load(IPersistReader reader)
		{
			// Cleared first so a non-binary reader leaves no stale mask from an earlier load.
			this.loaded = null;
			if ((((IPersistBase)reader).Style & PersistStyle.Binary) == 0)
				return;
			BitArray bits = new BitArray(this.set.Length);
			int words = (this.set.Length + 31) / 32;
			for (int n = 0; n < words; n++)
			{
				int word = 0;
				reader.Read(MaskName, ref word);
				// Bits past the property count in the last word are ignored.
				for (int b = 0; b < 32 && n * 32 + b < bits.Length; b++)
					bits[n * 32 + b] = (word & (1 << b)) != 0;
			}
			this.loaded = bits;
		}

		// Saves the set and dirty state, tagged with its place in the tree of nested managers,
		// so that RestoreFromState can put it back (templates and undo rest on this).
		public void SaveState(BinaryWriter writer, int level, int index)
		{
			// Layout: level, index and count as Int32, then the set bits, then the dirty bits,
			// each (count+7)/8 bytes; 10 properties give 2 bytes each.
			writer.Write(level);
			writer.Write(index);
			writer.Write(this.set.Length);
			WriteBits(writer, this.set);
			WriteBits(writer, this.dirty);
		}

		public void RestoreFromState(BinaryReader reader, int level, int index)
		{
			int savedLevel = reader.ReadInt32();
			int savedIndex = reader.ReadInt32();
			int count = reader.ReadInt32();
			// The header must match this manager's place in the tree and its size, so state read
			// in a different order or for another object throws instead of being applied.
			if (savedLevel != level || savedIndex != index || count != this.set.Length)
				throw new InvalidOperationException("Property state does not match this object.");
			ReadBits(reader, this.set);
			ReadBits(reader, this.dirty);
		}

		private static void WriteBits(BinaryWriter writer, BitArray bits)
		{
			byte[] bytes = new byte[(bits.Length + 7) / 8];
			// BitArray.CopyTo puts bit 0 into the lowest bit of byte 0, the same order the
			// BitArray(byte[]) constructor in ReadBits uses.
			bits.CopyTo(bytes, 0);
			writer.Write(bytes);
		}

		private static void ReadBits(BinaryReader reader, BitArray bits)
		{
			byte[] bytes = reader.ReadBytes((bits.Length + 7) / 8);
			BitArray read = new BitArray(bytes);
			for (int i = 0; i < bits.Length; i++)
				bits[i] = read[i];
		}

		private static bool IsAny(BitArray bits)
		{
			for (int i = 0; i < bits.Length; i++)
			{
				if (bits[i])
					return true;
			}
			return false;
		}

		// Nested objects held by one property of their owner: the owner's property counts as set
		// (and dirty) when anything inside the nested object is.
		public sealed class ContainerCollection
		{
			/// <summary>
			/// Kept parallel with indices: entry i pairs a nested container with the owner's
			/// property that holds it; Add keeps both lists aligned.
			/// </summary>
			private readonly List<IPropertyManagerContainer> containers;
			private readonly List<int> indices;

			public ContainerCollection(int capacity)
			{
				this.containers = new List<IPropertyManagerContainer>(capacity);
				this.indices = new List<int>(capacity);
			}

			public void Add(IPropertyManagerContainer container, int propertyIndex)
			{
				this.containers.Add(container);
				this.indices.Add(propertyIndex);
			}

			public void ResolveNestedProperties(ref PropertyManager manager, BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, ref bool isAnyPropertySet, ref bool isAnyPropertyDirty)
			{
				for (int i = 0; i < this.containers.Count; i++)
				{
					IPropertyManagerContainer container = this.containers[i];
					if (container == null)
						continue;
					bool nestedSet, nestedDirty;
					// Each container is tagged index+i, so a saved stream must list containers in
					// this same order.
					container.ResolveNestedProperties(savedPropertyManagers, level, index + i, reverseOperations, out nestedSet, out nestedDirty);
					manager.SetNested(this.indices[i], nestedSet, nestedDirty, reverseOperations);
				}
				// Taken after folding, so the owner's own properties count as well as the nested
				// ones.
				isAnyPropertySet = isAnyPropertySet || manager.IsAnySet;
				isAnyPropertyDirty = isAnyPropertyDirty || manager.IsAnyDirty;
			}

			public void RestorePropertyManagers(ref PropertyManager manager, BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
			{
				for (int i = 0; i < this.containers.Count; i++)
				{
					IPropertyManagerContainer container = this.containers[i];
					if (container != null)
						container.RestorePropertyManagers(savedPropertyManagers, level, index + i, reverseOperations);
				}
			}

			public void ResetDirty(ref PropertyManager manager)
			{
				manager.ResetDirty();
				foreach (IPropertyManagerContainer container in this.containers)
				{
					if (container != null)
						container.ResetDirty();
				}
			}

			public void MakeSetDirty(ref PropertyManager manager)
			{
				manager.MakeSetDirty();
				foreach (IPropertyManagerContainer container in this.containers)
				{
					if (container != null)
						container.MakeSetDirty();
				}
			}
		}

		// A collection seen as one nested container: each of its items is a nested container in turn.
		public sealed class CollectionContainer<T> : IPropertyManagerContainer
		{
			private readonly IEnumerable collection;

			public CollectionContainer(IEnumerable collection)
			{
				this.collection = collection;
			}

			void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
			{
				isAnyPropertySet = isAnyPropertyDirty = false;
				if (this.collection == null)
					return;
				// Counts every item, including ones that are not containers, so the tag matches
				// each item's position in the enumeration.
				int i = 0;
				foreach (object item in this.collection)
				{
					IPropertyManagerContainer container = item as IPropertyManagerContainer;
					if (container != null)
					{
						bool nestedSet, nestedDirty;
						// Items sit one level below the collection.
						container.ResolveNestedProperties(savedPropertyManagers, level + 1, i, reverseOperations, out nestedSet, out nestedDirty);
						isAnyPropertySet |= nestedSet;
						isAnyPropertyDirty |= nestedDirty;
					}
					i++;
				}
			}

			void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
			{
				if (this.collection == null)
					return;
				int i = 0;
				foreach (object item in this.collection)
				{
					IPropertyManagerContainer container = item as IPropertyManagerContainer;
					if (container != null)
						container.RestorePropertyManagers(savedPropertyManagers, level + 1, i, reverseOperations);
					i++;
				}
			}

			void IPropertyManagerContainer.ResetDirty()
			{
				if (this.collection == null)
					return;
				foreach (object item in this.collection)
				{
					IPropertyManagerContainer container = item as IPropertyManagerContainer;
					if (container != null)
						container.ResetDirty();
				}
			}

			void IPropertyManagerContainer.MakeSetDirty()
			{
				if (this.collection == null)
					return;
				foreach (object item in this.collection)
				{
					IPropertyManagerContainer container = item as IPropertyManagerContainer;
					if (container != null)
						container.MakeSetDirty();
				}
			}
		}
	}
}
