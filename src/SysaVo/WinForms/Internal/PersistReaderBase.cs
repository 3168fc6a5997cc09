/*
 * Loads objects from a tree of PersistNode records that a derived class supplies through
 * ReadDocument, which runs once on first use. Start compares the root's type name with a signature
 * and picks up the FileContents record. After that, each Read takes a record from the scope on top
 * of the stack and turns its text into a value through SerializerBase.FromText. Reading an
 * IPersistable object, or a collection's Properties record, pushes that record's children as a new
 * scope and calls the object's Load with this reader, so nested Load calls read their own records.
 * Type names in records are resolved against referenced and loaded assemblies, and instances are
 * built by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace SysaVo.WinForms.Internal
{
	// Reads the document tree the derived format loads. Each object is a scope; a name is looked up among the
	// records of the current scope not yet read (from the last one read on), a null name takes the next record.
	public abstract class PersistReaderBase : IPersistReader
	{
		/// <summary>
		/// One level of records. Used marks records already read, so two records with the same name
		/// are returned in turn; Cursor is where the next search starts.
		/// </summary>
		private sealed class Scope
		{
			public readonly List<PersistNode> Nodes;
			public readonly bool[] Used;
			public int Cursor;

			public Scope(List<PersistNode> nodes)
			{
				Nodes = nodes;
				Used = new bool[nodes.Count];
			}
		}

		/// <summary>
		/// The bottom scope is the root's children, pushed by EnsureDocument; each object being
		/// loaded pushes its own children on top and pops them afterwards.
		/// </summary>
		private readonly Stack<Scope> scopes = new Stack<Scope>();
		/// <summary>
		/// Assemblies named through AddAssemblyReference, searched by ResolveType before all loaded
		/// assemblies.
		/// </summary>
		private readonly List<Assembly> assemblies = new List<Assembly>();
		private PersistNode document;
		private PersistStyle style;
		/// <summary>
		/// -1 means not known yet; Start fills it from the document unless a caller has already set
		/// it.
		/// </summary>
		private int fileContents = -1;
		private int fileVersion = 27;

		protected PersistReaderBase(PersistStyle style)
		{
			this.style = style;
		}

		internal abstract PersistNode ReadDocument();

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
		/// The document is read only once, whether Start or the first Find triggers it; later calls
		/// reuse the same tree and scope.
		/// </summary>
		private void EnsureDocument()
		{
			if (document != null)
				return;
			document = ReadDocument();
			scopes.Push(new Scope(document.Children));
		}

		public virtual bool Start(object root, string signature)
		{
			EnsureDocument();
			// A template is read as embedded (no header read): the contents it was written with still apply.
			PersistNode contents = document.Children.Find(n => n.Name == "FileContents" && n.Kind == PersistNodeKind.Enum);
			if (fileContents == -1 && contents != null)
				fileContents = (int)ulong.Parse(contents.Value, CultureInfo.InvariantCulture);
			// Null and empty signatures are treated as equal on both sides.
			return (document.TypeName ?? string.Empty) == (signature ?? string.Empty);
		}

		public void AddAssemblyReference(AssemblyName name)
		{
			try
			{
				// Only IO failures, such as a missing or unloadable assembly file, are ignored;
				// the reference is then simply skipped.
				assemblies.Add(Assembly.Load(name));
			}
			catch (IOException)
			{
			}
		}

		public void AddAssemblyReference(string name, Version version)
		{
			// A null name is ignored rather than building an AssemblyName from it.
			if (name == null)
				return;
			AssemblyName assemblyName = new AssemblyName(name);
			assemblyName.Version = version;
			AddAssemblyReference(assemblyName);
		}

		private PersistNode Find(string name)
		{
			EnsureDocument();
			Scope scope = scopes.Peek();
			int count = scope.Nodes.Count;
			for (int n = 0; n < count; n++)
			{
				// The search wraps around: with 4 records and Cursor 2 it checks 2, 3, 0, 1.
				// Records read in the order they were written are found at once, and out-of-order
				// names are still found. A Cursor equal to the count wraps to 0.
				int i = (scope.Cursor + n) % count;
				if (scope.Used[i])
					continue;
				if (name == null || scope.Nodes[i].Name == name)
				{
					scope.Used[i] = true;
					scope.Cursor = i + 1;
					return scope.Nodes[i];
				}
			}
			return null;
		}

		private bool ReadValue<T>(string name, ref T value)
		{
			PersistNode node = Find(name);
			// A missing record, or a null value for a value type, returns false and leaves value
			// unchanged. For reference types such as string, a null value is passed on to
			// FromText.
			if (node == null || (node.Value == null && typeof(T).IsValueType))
				return false;
			value = (T)SerializerBase.FromText(node.Value, typeof(T));
			return true;
		}

		public bool Read(string name, ref bool value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref byte value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref sbyte value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref char value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref short value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref ushort value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref int value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref uint value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref long value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref ulong value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref float value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref double value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref decimal value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref string value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref DateTime value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref TimeSpan value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref Color value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref Font value) { return ReadValue(name, ref value); }
		public bool Read(string name, ref CultureInfo value) { return ReadValue(name, ref value); }

		public ulong ReadEnum(string name, Type type, out bool found)
		{
			PersistNode node = Find(name);
			found = node != null;
			if (node == null)
				return 0;
			// The enum's raw number is stored as invariant unsigned text; a missing record gives 0
			// with found set to false.
			return ulong.Parse(node.Value, CultureInfo.InvariantCulture);
		}

		public object ReadObject(string name, object value, Type type, out bool found)
		{
			PersistNode node = Find(name);
			found = node != null;
			// A missing record gives back the caller's value, so defaults the caller set remain.
			if (node == null)
				return value;
			return ReadObjectNode(node, value, type);
		}

		private object ReadObjectNode(PersistNode node, object existing, Type type)
		{
			if (node.IsNull)
				return null;
			// The type comes first from the record's type name, then from the declared type, then
			// from the existing instance.
			Type actual = ResolveType(node.TypeName) ?? type;
			if (actual == null && existing != null)
				actual = existing.GetType();
			if (actual != null && typeof(IPersistable).IsAssignableFrom(actual))
			{
				// The existing instance is filled in only when its type matches exactly; otherwise
				// a new instance is created, loaded and returned.
				object target = existing != null && existing.GetType() == actual ? existing : CreateInstance(actual);
				LoadScope(node.Children, (IPersistable)target);
				return target;
			}
			// Anything that is not IPersistable is rebuilt from its stored text.
			return SerializerBase.FromText(node.Value, actual);
		}

		private void LoadScope(List<PersistNode> nodes, IPersistable target)
		{
			// Popping in finally keeps the scope stack balanced even if Load throws, so the outer
			// object's reads continue in its own scope.
			scopes.Push(new Scope(nodes));
			try
			{
				target.Load(this);
			}
			finally
			{
				scopes.Pop();
			}
		}

		public object ReadCollection(string name, object value, Type collectionType, Type itemType, out bool found)
		{
			PersistNode node = Find(name);
			found = node != null;
			if (node == null)
				return value;
			if (node.IsNull)
				return null;
			// The passed collection is reused when given; otherwise one is created from the
			// recorded type, falling back to the declared collection type.
			object collection = value ?? CreateInstance(ResolveType(node.TypeName) ?? collectionType);
			List<PersistNode> items = new List<PersistNode>();
			foreach (PersistNode child in node.Children)
			{
				// A Properties child holds the collection's own settings, loaded through its
				// IPersistable Load; every other child is an item.
				if (child.Kind == PersistNodeKind.Properties)
				{
					IPersistable persistable = collection as IPersistable;
					if (persistable != null)
						LoadScope(child.Children, persistable);
				}
				else
				{
					items.Add(child);
				}
			}
			IList list = collection as IList;
			IListPersist listPersist = collection as IListPersist;
			if (listPersist != null)
			{
				// Each item name is a comma-separated index path, for example "2,0". last tracks
				// the highest first index, so with first indices 0, 1 and 3 a list of 6 is trimmed
				// to 4.
				int last = -1;
				foreach (PersistNode item in items)
				{
					int[] index = SplitIndex(item.Name);
					// The item already at that index is passed in, so it can be filled in place.
					object itemValue = ReadObjectNode(item, listPersist.ItemFromIndex(index), itemType);
					listPersist.SetItem(index, itemValue);
					last = Math.Max(last, index[0]);
				}
				if (list != null)
				{
					while (list.Count > last + 1)
						list.RemoveAt(list.Count - 1);
				}
				return collection;
			}
			// A plain IList is matched by position: the existing item at each position is offered
			// for reuse, and a slot is written only when a different object comes back.
			for (int i = 0; i < items.Count; i++)
			{
				object existing = i < list.Count ? list[i] : null;
				object itemValue = ReadObjectNode(items[i], existing, itemType);
				if (i >= list.Count)
					list.Add(itemValue);
				else if (!ReferenceEquals(existing, itemValue))
					list[i] = itemValue;
			}
			// Items beyond the number stored are removed from the end.
			while (list.Count > items.Count)
				list.RemoveAt(list.Count - 1);
			return collection;
		}

		public object ReadArray(string name, object value, Type arrayType, Type itemType, out bool found)
		{
			PersistNode node = Find(name);
			found = node != null;
			if (node == null)
				return value;
			if (node.IsNull)
				return null;
			// The element type comes from itemType, then from the array type's element type, then
			// falls back to object. A new array is always built; the passed value is not reused.
			Type elementType = itemType ?? (arrayType != null ? arrayType.GetElementType() : null) ?? typeof(object);
			Array array = Array.CreateInstance(elementType, node.Children.Count);
			for (int i = 0; i < node.Children.Count; i++)
				array.SetValue(ReadObjectNode(node.Children[i], null, elementType), i);
			return array;
		}

		private static int[] SplitIndex(string text)
		{
			// Each part is parsed as an invariant integer, for example "1,3" gives {1, 3}.
			string[] parts = text.Split(',');
			int[] index = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				index[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
			return index;
		}

		/// <summary>
		/// Search order: Type.GetType, then the referenced assemblies in the order they were added,
		/// then every assembly loaded in the app domain. Null means no match.
		/// </summary>
		private Type ResolveType(string name)
		{
			if (name == null)
				return null;
			Type type = Type.GetType(name, false);
			if (type != null)
				return type;
			foreach (Assembly assembly in assemblies)
			{
				type = assembly.GetType(name, false);
				if (type != null)
					return type;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(name, false);
				if (type != null)
					return type;
			}
			return null;
		}

		private static object CreateInstance(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// A parameterless constructor, public or not, is used when there is one.
			ConstructorInfo constructor = type.GetConstructor(flags, null, Type.EmptyTypes, null);
			if (constructor != null)
				return constructor.Invoke(null);
			foreach (ConstructorInfo candidate in type.GetConstructors(flags))
			{
				// Otherwise the constructor with the fewest parameters wins; on a tie the first
				// one found is kept.
				if (constructor == null || candidate.GetParameters().Length < constructor.GetParameters().Length)
					constructor = candidate;
			}
			ParameterInfo[] parameters = constructor.GetParameters();
			object[] args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				// Value-type parameters get their default value and reference parameters get null.
				if (parameters[i].ParameterType.IsValueType)
					args[i] = Activator.CreateInstance(parameters[i].ParameterType);
			}
			return constructor.Invoke(args);
		}

		/// <summary>
		/// No resources are held here; derived formats may override this.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
