/*
 * Loads a PersistNode tree from the binary layout PersistBinaryWrite produces: the magic string,
 * then each node recursively. A stream without the magic, or one that fails while being read,
 * gives an empty Object node instead of a partial tree.
 */
using System;
using System.IO;
using System.Text;

namespace SysaVo.WinForms.Internal
{
	public class PersistBinaryRead : PersistReaderBase
	{
		private readonly Stream stream;

		/// <summary>
		/// Binary settings in the lightweight style; the style can still be changed later through
		/// the Style property.
		/// </summary>
		public PersistBinaryRead(Stream stream) : base(PersistStyle.BinarySettings | PersistStyle.LightWeight)
		{
			this.stream = stream;
		}

		internal override PersistNode ReadDocument()
		{
			// leaveOpen is true, so disposing the reader leaves the caller's stream open.
			using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
			{
				// A foreign or damaged file gives an empty document without signature: the reader's owner refuses it.
				try
				{
					if (reader.ReadString() == PersistBinaryWrite.Magic)
						return ReadNode(reader);
				}
				catch (Exception e) when (e is IOException || e is FormatException || e is OverflowException)
				{
				}
				return new PersistNode(PersistNodeKind.Object, null);
			}
		}

		/// <summary>
		/// The fields are read in exactly the order WriteNode writes them; the child count says how
		/// many nodes to read recursively.
		/// </summary>
		private static PersistNode ReadNode(BinaryReader reader)
		{
			PersistNodeKind kind = (PersistNodeKind)reader.ReadByte();
			PersistNode node = new PersistNode(kind, ReadString(reader));
			node.TypeName = ReadString(reader);
			node.Value = ReadString(reader);
			node.IsNull = reader.ReadBoolean();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
				node.Children.Add(ReadNode(reader));
			return node;
		}

		private static string ReadString(BinaryReader reader)
		{
			// A presence flag comes before each string, so null and "" survive the round trip as
			// different values.
			return reader.ReadBoolean() ? reader.ReadString() : null;
		}
	}
}
