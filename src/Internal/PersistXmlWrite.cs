/*
 * Serializes a PersistNode tree to indented UTF-8 XML that PersistXmlRead reads back, writing one
 * element per node, depth-first in child order.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// XML layout: <Persist signature=".."> with one element a record (Value, Enum, Object, Collection, Array,
	// Properties) carrying name, type, value and null attributes; objects and collections nest their records.
	public class PersistXmlWrite : PersistWriterBase
	{
		private readonly Stream stream;

		public PersistXmlWrite(Stream stream, CultureInfo culture)
		{
			this.stream = stream;
		}

		internal override void WriteDocument(PersistNode document)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// UTF8Encoding(false) writes no byte order mark.
			settings.Encoding = new UTF8Encoding(false);
			// The stream stays open; disposing the writer flushes the output into it.
			settings.CloseOutput = false;
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("Persist");
				if (document.TypeName != null)
					writer.WriteAttributeString("signature", document.TypeName);
				foreach (PersistNode child in document.Children)
					WriteNode(writer, child);
				writer.WriteEndElement();
			}
		}

		private static void WriteNode(XmlWriter writer, PersistNode node)
		{
			// The element name is the kind's enum name, which the reader parses back.
			writer.WriteStartElement(node.Kind.ToString());
			// Null name, type and value are left out, and IsNull is written only when true, so the
			// reader's defaults restore them.
			if (node.Name != null)
				writer.WriteAttributeString("name", node.Name);
			if (node.TypeName != null)
				writer.WriteAttributeString("type", node.TypeName);
			if (node.Value != null)
				writer.WriteAttributeString("value", node.Value);
			if (node.IsNull)
				writer.WriteAttributeString("null", "true");
			foreach (PersistNode child in node.Children)
				WriteNode(writer, child);
			writer.WriteEndElement();
		}
	}
}
