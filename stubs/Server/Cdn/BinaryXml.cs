// Stands in for the content host's XML packer: turns a plain .xml (or .fnt) file into the node stream that the
// client's engine.core.RxXMLNode.InitializeFromBinary reads (binary/<name>.bxml, binary/<name>.bfnt), holding what
// RxXMLNode.InitializeFromXML would take from the text: the tag, the attributes in document order, the text (of
// several text children the last one; comments and processing instructions ignored, whitespace-only text ignored
// and text trimmed, as the player's XML parser does by default) and the child elements.
// Node (before RxSPF.Work3 wrapping): tag, attribute count (uintv), name and value of each attribute, text, child
// count (uintv), children. A string is a uintv: a new string is (UTF-8 byte count << 1) then the bytes, a string
// met before is (its index << 1) | 1, indices counting new strings in the order they are written.
// uintv (engine.types.RxUintv): 7 bits a byte, low group first, high bit set while more follow, 4th byte whole.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Server.Game;

namespace Server.Cdn
{
	public static class BinaryXml
	{
		/// <summary>The node stream (not yet Work3-wrapped) of a plain XML file.</summary>
		public static byte[] Pack(byte[] source)
		{
			XDocument document = XDocument.Parse(Text.Utf8(source), LoadOptions.None);
			var output = new MemoryStream();
			var strings = new Dictionary<string, int>(StringComparer.Ordinal);
			WriteNode(output, document.Root, strings);
			return output.ToArray();
		}

		private static void WriteNode(Stream output, XElement element, Dictionary<string, int> strings)
		{
			WriteString(output, element.Name.LocalName, strings);
			List<XAttribute> attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
			Wire.PutUintv(output, (uint)attributes.Count);
			foreach (XAttribute attribute in attributes)
			{
				WriteString(output, attribute.Name.LocalName, strings);
				WriteString(output, attribute.Value, strings);
			}
			string text = null;
			var children = new List<XElement>();
			foreach (XNode node in element.Nodes())
			{
				if (node is XElement)
				{
					children.Add((XElement)node);
				}
				else if (node is XText && !string.IsNullOrWhiteSpace(((XText)node).Value))
				{
					text = ((XText)node).Value.Trim();
				}
			}
			WriteString(output, text ?? "", strings);
			Wire.PutUintv(output, (uint)children.Count);
			foreach (XElement child in children)
			{
				WriteNode(output, child, strings);
			}
		}

		private static void WriteString(Stream output, string value, Dictionary<string, int> strings)
		{
			int index;
			if (strings.TryGetValue(value, out index))
			{
				Wire.PutUintv(output, ((uint)index << 1) | 1);
				return;
			}
			strings[value] = strings.Count;
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			Wire.PutUintv(output, (uint)bytes.Length << 1);
			output.Write(bytes, 0, bytes.Length);
		}
	}
}
