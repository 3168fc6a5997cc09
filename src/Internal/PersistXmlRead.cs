/*
 * Rebuilds a PersistNode tree from an XML stream in the layout PersistXmlWrite produces, for
 * PersistReaderBase to apply. The whole stream is loaded into an XmlDocument, the root's signature
 * attribute becomes the document's TypeName, and ReadNode turns each child element into a node,
 * recursively.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	public class PersistXmlRead : PersistReaderBase
	{
		private readonly Stream stream;

		public PersistXmlRead(Stream stream, CultureInfo culture) : base(PersistStyle.BinarySettings | PersistStyle.LightWeight)
		{
			this.stream = stream;
		}

		internal override PersistNode ReadDocument()
		{
			XmlDocument xml = new XmlDocument();
			XmlReaderSettings settings = new XmlReaderSettings();
			// The stream stays open for the caller after reading.
			settings.CloseInput = false;
			// A foreign or damaged file gives an empty document without signature: the reader's owner refuses it.
			try
			{
				using (XmlReader reader = XmlReader.Create(stream, settings))
				{
					xml.Load(reader);
				}
			}
			catch (XmlException)
			{
				return new PersistNode(PersistNodeKind.Object, null);
			}
			XmlElement root = xml.DocumentElement;
			PersistNode document = new PersistNode(PersistNodeKind.Object, null);
			// A well-formed document with another root also yields an empty node with no
			// signature.
			if (root.LocalName != "Persist")
				return document;
			document.TypeName = root.HasAttribute("signature") ? root.GetAttribute("signature") : null;
			foreach (XmlNode child in root.ChildNodes)
			{
				if (child is XmlElement)
					document.Children.Add(ReadNode((XmlElement)child));
			}
			return document;
		}

		private static PersistNode ReadNode(XmlElement element)
		{
			// The element name must be a PersistNodeKind name, as the writer emits
			// Kind.ToString().
			PersistNodeKind kind = (PersistNodeKind)Enum.Parse(typeof(PersistNodeKind), element.LocalName);
			// HasAttribute is checked first so that a missing attribute comes back as null,
			// matching the writer, which leaves null fields out.
			PersistNode node = new PersistNode(kind, element.HasAttribute("name") ? element.GetAttribute("name") : null);
			node.TypeName = element.HasAttribute("type") ? element.GetAttribute("type") : null;
			node.Value = element.HasAttribute("value") ? element.GetAttribute("value") : null;
			node.IsNull = element.GetAttribute("null") == "true";
			foreach (XmlNode child in element.ChildNodes)
			{
				if (child is XmlElement)
					node.Children.Add(ReadNode((XmlElement)child));
			}
			return node;
		}
	}
}
