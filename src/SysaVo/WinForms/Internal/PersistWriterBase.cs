/*
 * Collects everything written through the persist interface into an in-memory tree of PersistNode
 * objects rooted at one document node. A stack of scopes decides where each node goes: writes
 * append to the node on top, and an IPersistable value pushes its own node, saves itself back
 * through this same writer, then pops. Nothing reaches a stream while writing; Dispose hands the
 * finished tree once to the derived class's WriteDocument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	// Builds the document tree; the derived format stores it when the writer is disposed.
	public abstract class PersistWriterBase : IPersistWriter
	{
		/// <summary>
		/// The root node, stored at the bottom of the scope stack for the writer's whole life.
		/// </summary>
		private readonly PersistNode document = new PersistNode(PersistNodeKind.Object, null);
		private readonly Stack<PersistNode> scopes = new Stack<PersistNode>();
		/// <summary>
		/// Starts as 0x300, both settings bits set.
		/// </summary>
		private PersistStyle style = PersistStyle.BinarySettings | PersistStyle.LightWeight;
		private int fileContents = -1;
		private int fileVersion = 27;
		private bool disposed;

		protected PersistWriterBase()
		{
			scopes.Push(document);
		}

		internal abstract void WriteDocument(PersistNode document);

		public PersistStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		public int FileContents
		{
			get { return fileContents; }
			set { fileContents = value; }
		}

		public int FileVersion
		{
			get { return fileVersion; }
			set { fileVersion = value; }
		}

		/// <summary>
		/// Only records the signature as the root's type name; the root object is not written here
		/// and the call always reports success.
		/// </summary>
		public bool Start(object root, string signature)
		{
			document.TypeName = signature;
			return true;
		}

		private void Add(PersistNode node)
		{
			scopes.Peek().Children.Add(node);
		}

		/// <summary>
		/// Example: Write("Width", 12) appends a Value node named Width with text "12"; a null
		/// string gives a node with IsNull set and a null Value.
		/// </summary>
		private void WriteValue(string name, object value)
		{
			PersistNode node = new PersistNode(PersistNodeKind.Value, name);
			node.Value = SerializerBase.ToText(value);
			node.IsNull = value == null;
			Add(node);
		}

		public void Write(string name, bool value) { WriteValue(name, value); }
		public void Write(string name, byte value) { WriteValue(name, value); }
		public void Write(string name, sbyte value) { WriteValue(name, value); }
		public void Write(string name, char value) { WriteValue(name, value); }
		public void Write(string name, short value) { WriteValue(name, value); }
		public void Write(string name, ushort value) { WriteValue(name, value); }
		public void Write(string name, int value) { WriteValue(name, value); }
		public void Write(string name, uint value) { WriteValue(name, value); }
		public void Write(string name, long value) { WriteValue(name, value); }
		public void Write(string name, ulong value) { WriteValue(name, value); }
		public void Write(string name, float value) { WriteValue(name, value); }
		public void Write(string name, double value) { WriteValue(name, value); }
		public void Write(string name, decimal value) { WriteValue(name, value); }
		public void Write(string name, string value) { WriteValue(name, value); }
		public void Write(string name, DateTime value) { WriteValue(name, value); }
		public void Write(string name, TimeSpan value) { WriteValue(name, value); }
		public void Write(string name, Color value) { WriteValue(name, value); }
		public void Write(string name, Font value) { WriteValue(name, value); }
		public void Write(string name, CultureInfo value) { WriteValue(name, value); }

		public void WriteEnum(string name, ulong value, Type type)
		{
			PersistNode node = new PersistNode(PersistNodeKind.Enum, name);
			node.TypeName = type != null ? type.FullName : null;
			// Stored as unsigned decimal text; the enum type's full name is kept beside it, or
			// null when no type is passed.
			node.Value = value.ToString(CultureInfo.InvariantCulture);
			Add(node);
		}

		/// <summary>
		/// Builds the node without attaching it; callers choose the parent. The type name comes
		/// from the runtime object, so a derived instance records its own type.
		/// </summary>
		private PersistNode MakeObjectNode(string name, object value)
		{
			PersistNode node = new PersistNode(PersistNodeKind.Object, name);
			if (value == null)
			{
				node.IsNull = true;
				return node;
			}
			node.TypeName = value.GetType().FullName;
			IPersistable persistable = value as IPersistable;
			if (persistable != null)
			{
				// Everything Save writes lands as children of this node until the Pop.
				scopes.Push(node);
				persistable.Save(this);
				scopes.Pop();
			}
			else
			{
				// Values that cannot save themselves are kept as a single text value.
				node.Value = SerializerBase.ToText(value);
			}
			return node;
		}

		public void WriteObject(string name, object value, Type type)
		{
			Add(MakeObjectNode(name, value));
		}

		public void WriteCollection(string name, object value, Type collectionType, Type itemType)
		{
			PersistNode node = new PersistNode(PersistNodeKind.Collection, name);
			// Attached before it is filled, so even a null collection leaves a node in the tree.
			Add(node);
			if (value == null)
			{
				node.IsNull = true;
				return;
			}
			node.TypeName = value.GetType().FullName;
			IPersistable persistable = value as IPersistable;
			if (persistable != null)
			{
				// The collection's own properties go into a Properties child placed ahead of every
				// item.
				PersistNode properties = new PersistNode(PersistNodeKind.Properties, null);
				node.Children.Add(properties);
				scopes.Push(properties);
				persistable.Save(this);
				scopes.Pop();
			}
			IListPersist listPersist = value as IListPersist;
			// A non-null value must be IEnumerable, or this cast throws InvalidCastException.
			foreach (object enumerated in (IEnumerable)value)
			{
				if (listPersist != null)
				{
					int[] index;
					object item;
					listPersist.EnumeratedItemToIndex(enumerated, out index, out item);
					// Names the item by its index path, for example {2,0} becomes "2,0".
					node.Children.Add(MakeObjectNode(JoinIndex(index), item));
				}
				else
				{
					node.Children.Add(MakeObjectNode(null, enumerated));
				}
			}
		}

		public void WriteArray(string name, object value, Type arrayType, Type itemType)
		{
			PersistNode node = new PersistNode(PersistNodeKind.Array, name);
			Add(node);
			if (value == null)
			{
				node.IsNull = true;
				return;
			}
			node.TypeName = value.GetType().FullName;
			// Items are stored in enumeration order; a multi-dimensional array is flattened row by
			// row and only its type name records the shape.
			foreach (object item in (IEnumerable)value)
				node.Children.Add(MakeObjectNode(null, item));
		}

		/// <summary>
		/// Joins with commas in invariant culture; an empty index array gives an empty name.
		/// </summary>
		private static string JoinIndex(int[] index)
		{
			string[] parts = new string[index.Length];
			for (int i = 0; i < index.Length; i++)
				parts[i] = index[i].ToString(CultureInfo.InvariantCulture);
			return string.Join(",", parts);
		}

		public void Dispose()
		{
			// The flag makes a second Dispose a no-op, so the document is handed to WriteDocument
			// only once.
			if (disposed)
				return;
			disposed = true;
			WriteDocument(document);
		}
	}
}
