using System.Collections.Generic;

namespace SysaVo.WinForms.Internal
{
	internal enum PersistNodeKind : byte
	{
		Value,
		Enum,
		Object,
		Collection,
		Array,
		Properties,
	}

	// One record of a persisted document: the writers build a tree of them, the formats store the tree.
	internal sealed class PersistNode
	{
		public PersistNodeKind Kind;
		public string Name;
		public string TypeName;
		public string Value;
		public bool IsNull;
		public readonly List<PersistNode> Children = new List<PersistNode>();

		public PersistNode(PersistNodeKind kind, string name)
		{
			Kind = kind;
			Name = name;
		}
	}
}
