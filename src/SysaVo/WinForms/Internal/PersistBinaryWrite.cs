/*
 * Writes a PersistNode tree to a stream as the magic string followed by each node in depth-first
 * order, in the layout PersistBinaryRead expects. Strings carry a presence flag so that null
 * fields stay null.
 */
using System.IO;
using System.Text;

namespace SysaVo.WinForms.Internal
{
	// Binary layout: "SVPB", then each record as kind, name, type, value, null flag, child count, children.
	public class PersistBinaryWrite : PersistWriterBase
	{
		internal const string Magic = "SVPB";
		private readonly Stream stream;

		public PersistBinaryWrite(Stream stream)
		{
			this.stream = stream;
		}

		internal override void WriteDocument(PersistNode document)
		{
			// leaveOpen is true, so the caller keeps ownership of the stream.
			using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
			{
				writer.Write(Magic);
				WriteNode(writer, document);
			}
		}

		private static void WriteNode(BinaryWriter writer, PersistNode node)
		{
			// The kind fits in one byte because PersistNodeKind is based on byte.
			writer.Write((byte)node.Kind);
			WriteString(writer, node.Name);
			WriteString(writer, node.TypeName);
			WriteString(writer, node.Value);
			writer.Write(node.IsNull);
			// The count is written before the children so the reader knows how many nodes to read.
			writer.Write(node.Children.Count);
			foreach (PersistNode child in node.Children)
				WriteNode(writer, child);
		}

		private static void WriteString(BinaryWriter writer, string text)
		{
			writer.Write(text != null);
			if (text != null)
				writer.Write(text);
		}
	}
}
