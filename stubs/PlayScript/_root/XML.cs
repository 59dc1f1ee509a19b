// Stands in for the PlayScript runtime: the ActionScript builtins XML and XMLList (E4X) over System.Xml.Linq,
// the E4X query keys the compiler emits for xml.@attr / xml.child (E4X.Attribute, E4X.Elements), and XML_fn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	/// <summary>One XML node: an element, an attribute or a text node.</summary>
	public class XML : IEnumerable<XML>
	{
		private readonly XObject m_node;

		public XML()
		{
			m_node = new XText("");
		}

		/// <summary>new XML(source): parses a string; an XML or XMLList of one node is copied.</summary>
		public XML(object source)
		{
			if (source is XML)
			{
				m_node = Clone(((XML)source).m_node);
			}
			else if (source is XMLList && ((XMLList)source).length() == 1)
			{
				m_node = Clone(((XMLList)source)[0].m_node);
			}
			else if (source is XObject)
			{
				m_node = (XObject)source;
			}
			else
			{
				string text = source == null ? "" : PSConverter.ToString(source);
				m_node = Parse(text);
			}
		}

		internal XML(XObject node, bool wrap)
		{
			m_node = node;
		}

		internal XElement Element { get { return m_node as XElement; } }

		private static XObject Clone(XObject node)
		{
			if (node is XElement) return new XElement((XElement)node);
			if (node is XAttribute) return new XAttribute((XAttribute)node);
			if (node is XText) return new XText(((XText)node).Value);
			return node;
		}

		private static XObject Parse(string text)
		{
			string trimmed = text.Trim();
			if (trimmed.Length == 0 || trimmed[0] != '<') return new XText(text);
			try
			{
				var doc = XDocument.Parse(trimmed, LoadOptions.None);
				return doc.Root;
			}
			catch (XmlException e)
			{
				throw new TypeError("Error #1090: XML parser failure: element is malformed. " + e.Message);
			}
		}

		// --- E4X access ------------------------------------------------------------------------

		/// <summary>xml[key]: key from E4X.Elements / E4X.Attribute, a child name, or an index.</summary>
		public XMLList this[object key]
		{
			get
			{
				var q = key as E4X.Query;
				if (q != null) return q.Apply(this);
				if (key is int || key is uint || key is double)
				{
					var self = new XMLList();
					if (PSConverter.ToInt(key) == 0) self.Add(this);
					return self;
				}
				string name = PSConverter.ToString(key);
				if (name != null && name.StartsWith("@")) return attribute(name.Substring(1));
				return child(name);
			}
		}

		public XMLList this[string name]
		{
			get { return this[(object)name]; }
		}

		internal object GetChildOrAttribute(string name)
		{
			if (name.StartsWith("@")) return attribute(name.Substring(1));
			return child(name);
		}

		internal void SetChild(string name, object value)
		{
			var el = Element;
			if (el == null) return;
			if (name.StartsWith("@"))
			{
				el.SetAttributeValue(name.Substring(1), PSConverter.ToString(value));
				return;
			}
			var existing = el.Element(name);
			if (value is XML && ((XML)value).Element != null)
			{
				var copy = new XElement(((XML)value).Element);
				if (existing != null) existing.ReplaceWith(copy);
				else el.Add(copy);
				return;
			}
			if (existing != null) existing.Value = PSConverter.ToString(value);
			else el.Add(new XElement(name, PSConverter.ToString(value)));
		}

		internal bool DeleteChild(string name)
		{
			var el = Element;
			if (el == null) return false;
			if (name.StartsWith("@"))
			{
				var a = el.Attribute(name.Substring(1));
				if (a != null) a.Remove();
				return true;
			}
			foreach (var c in el.Elements(name).ToList()) c.Remove();
			return true;
		}

		public XMLList attribute(object attributeName)
		{
			var result = new XMLList();
			var el = Element;
			if (el == null) return result;
			string name = attributeName is QName ? ((QName)attributeName).localName : PSConverter.ToString(attributeName);
			if (name == "*") return attributes();
			var a = el.Attribute(name);
			if (a != null) result.Add(new XML(a, true));
			return result;
		}

		public XMLList attributes()
		{
			var result = new XMLList();
			var el = Element;
			if (el != null) foreach (var a in el.Attributes()) if (!a.IsNamespaceDeclaration) result.Add(new XML(a, true));
			return result;
		}

		public XMLList child(object propertyName)
		{
			var result = new XMLList();
			var el = Element;
			if (el == null) return result;
			if (propertyName is int || propertyName is uint || propertyName is double)
			{
				int i = PSConverter.ToInt(propertyName);
				var nodes = el.Nodes().Where(IsListed).ToList();
				if (i >= 0 && i < nodes.Count) result.Add(new XML(nodes[i], true));
				return result;
			}
			string name = propertyName is QName ? ((QName)propertyName).localName : PSConverter.ToString(propertyName);
			if (name == "*") return children();
			foreach (var c in el.Elements()) if (c.Name.LocalName == name) result.Add(new XML(c, true));
			return result;
		}

		private static bool IsListed(XNode n)
		{
			return n is XElement || (n is XText && !string.IsNullOrWhiteSpace(((XText)n).Value));
		}

		public XMLList children()
		{
			var result = new XMLList();
			var el = Element;
			if (el != null) foreach (var n in el.Nodes()) if (IsListed(n)) result.Add(new XML(n, true));
			return result;
		}

		public XMLList elements(object name = null)
		{
			var result = new XMLList();
			var el = Element;
			if (el == null) return result;
			string n = name == null ? "*" : PSConverter.ToString(name);
			foreach (var c in el.Elements()) if (n == "*" || c.Name.LocalName == n) result.Add(new XML(c, true));
			return result;
		}

		public XMLList text()
		{
			var result = new XMLList();
			var el = Element;
			if (el != null) foreach (var t in el.Nodes().OfType<XText>()) result.Add(new XML(t, true));
			return result;
		}

		public XML parent()
		{
			var p = m_node.Parent;
			return p == null ? null : new XML(p, true);
		}

		public XML appendChild(object child)
		{
			var el = Element;
			if (el == null) return this;
			if (child is XML)
			{
				var node = ((XML)child).m_node;
				if (node is XElement) el.Add(((XElement)node).Parent == null ? node : new XElement((XElement)node));
				else if (node is XAttribute) el.Add(new XAttribute((XAttribute)node));
				else if (node is XText) el.Add(new XText(((XText)node).Value));
			}
			else if (child is XMLList)
			{
				foreach (XML x in (XMLList)child) appendChild(x);
			}
			else
			{
				appendChild(new XML(child));
			}
			return this;
		}

		public dynamic name()
		{
			var el = m_node as XElement;
			if (el != null) return new QName(el.Name.NamespaceName, el.Name.LocalName);
			var a = m_node as XAttribute;
			if (a != null) return new QName(a.Name.NamespaceName, a.Name.LocalName);
			return null;
		}

		public void setName(object name)
		{
			var el = Element;
			// Only the local name is used, so a QName's namespace URI is dropped, and an attribute
			// node is never renamed because Element is null for it. ActionScript's setName applies
			// the QName's URI and renames attributes as well.
			if (el != null) el.Name = PSConverter.ToString(name is QName ? ((QName)name).localName : name);
		}

		public string nodeKind()
		{
			if (m_node is XElement) return "element";
			if (m_node is XAttribute) return "attribute";
			if (m_node is XComment) return "comment";
			if (m_node is XProcessingInstruction) return "processing-instruction";
			return "text";
		}

		public bool hasOwnProperty(string name)
		{
			var el = Element;
			if (el == null) return false;
			if (name.StartsWith("@")) return el.Attribute(name.Substring(1)) != null;
			return el.Element(name) != null;
		}

		public bool hasComplexContent()
		{
			var el = Element;
			return el != null && el.HasElements;
		}

		public int length()
		{
			return 1;
		}

		public XML copy()
		{
			return new XML(Clone(m_node), true);
		}

		/// <summary>ActionScript toString: text for simple content, markup for complex content.</summary>
		public string toString()
		{
			if (m_node is XAttribute) return ((XAttribute)m_node).Value;
			if (m_node is XText) return ((XText)m_node).Value;
			var el = Element;
			if (el != null && !el.HasElements) return el.Value;
			return toXMLString();
		}

		public string toXMLString()
		{
			if (m_node is XAttribute) return ((XAttribute)m_node).Value;
			if (m_node is XText) return System.Security.SecurityElement.Escape(((XText)m_node).Value);
			return m_node.ToString();
		}

		public XML valueOf()
		{
			return this;
		}

		public override string ToString()
		{
			return toString();
		}

		public IEnumerator<XML> GetEnumerator()
		{
			yield return this;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static explicit operator double(XML x) { return PSConverter.ToNumber(x == null ? null : x.toString()); }
		public static explicit operator int(XML x) { return PSConverter.ToInt(x == null ? null : x.toString()); }
		public static explicit operator uint(XML x) { return PSConverter.ToUInt(x == null ? null : x.toString()); }
		public static explicit operator bool(XML x) { return x != null && x.toString() == "true"; }
		public static explicit operator string(XML x) { return x == null ? null : x.toString(); }
	}

	/// <summary>An ordered list of XML nodes (the result of E4X queries).</summary>
	public class XMLList : IEnumerable<XML>
	{
		private readonly List<XML> m_items = new List<XML>();

		public XMLList()
		{
		}

		public XMLList(object source)
		{
			if (source is XMLList) m_items.AddRange(((XMLList)source).m_items);
			else if (source is XML) m_items.Add((XML)source);
			else if (source != null)
			{
				string text = PSConverter.ToString(source).Trim();
				if (text.Length > 0)
				{
					var root = new XML("<list>" + text + "</list>");
					m_items.AddRange(root.children());
				}
			}
		}

		internal void Add(XML x)
		{
			m_items.Add(x);
		}

		public int length()
		{
			return m_items.Count;
		}

		public XML this[int index]
		{
			get { return index >= 0 && index < m_items.Count ? m_items[index] : null; }
		}

		public XML this[uint index]
		{
			get { return this[(int)index]; }
		}

		public XMLList this[object key]
		{
			get
			{
				if (key is int || key is uint || key is double)
				{
					var one = new XMLList();
					var x = this[PSConverter.ToInt(key)];
					if (x != null) one.Add(x);
					return one;
				}
				var result = new XMLList();
				foreach (var x in m_items) result.m_items.AddRange(x[key].m_items);
				return result;
			}
		}

		public XMLList this[string name]
		{
			get { return this[(object)name]; }
		}

		public XMLList child(object propertyName)
		{
			var result = new XMLList();
			foreach (var x in m_items) result.m_items.AddRange(x.child(propertyName).m_items);
			return result;
		}

		public XMLList children()
		{
			var result = new XMLList();
			foreach (var x in m_items) result.m_items.AddRange(x.children().m_items);
			return result;
		}

		public XMLList attribute(object name)
		{
			var result = new XMLList();
			foreach (var x in m_items) result.m_items.AddRange(x.attribute(name).m_items);
			return result;
		}

		public XMLList elements(object name = null)
		{
			var result = new XMLList();
			foreach (var x in m_items) result.m_items.AddRange(x.elements(name).m_items);
			return result;
		}

		public bool hasOwnProperty(string name)
		{
			foreach (var x in m_items) if (x.hasOwnProperty(name)) return true;
			return false;
		}

		public string toString()
		{
			if (m_items.Count == 1) return m_items[0].toString();
			// Several items that each have simple content are concatenated as text in this stub.
			// For example, <a>1</a><a>2</a> gives "12" here, whereas ActionScript treats a list of
			// more than one element as complex content and returns the markup of each element.
			bool simple = m_items.All(x => !x.hasComplexContent());
			if (simple) return string.Concat(m_items.Select(x => x.toString()));
			return toXMLString();
		}

		public string toXMLString()
		{
			return string.Join("\n", m_items.Select(x => x.toXMLString()));
		}

		public XMLList valueOf()
		{
			return this;
		}

		public override string ToString()
		{
			return toString();
		}

		public IEnumerator<XML> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		public static explicit operator double(XMLList x) { return PSConverter.ToNumber(x == null ? null : x.toString()); }
		public static explicit operator int(XMLList x) { return PSConverter.ToInt(x == null ? null : x.toString()); }
		public static explicit operator uint(XMLList x) { return PSConverter.ToUInt(x == null ? null : x.toString()); }
		public static explicit operator bool(XMLList x) { return x != null && x.toString() == "true"; }
		public static explicit operator string(XMLList x) { return x == null ? null : x.toString(); }

		public static implicit operator XML(XMLList list)
		{
			if (list == null) return null;
			if (list.m_items.Count == 1) return list.m_items[0];
			if (list.m_items.Count == 0) return null;
			throw new TypeError("Error #1034: Type Coercion failed: cannot convert XMLList to XML.");
		}
	}

	/// <summary>The E4X query keys the compiler emits: xml.@name is xml[E4X.Elements(E4X.Attribute("name"))].</summary>
	public static class E4X
	{
		public sealed class Query
		{
			internal readonly string Name;
			internal readonly bool IsAttribute;
			internal readonly bool IsDescendants;

			internal Query(string name, bool isAttribute, bool isDescendants)
			{
				Name = name;
				IsAttribute = isAttribute;
				IsDescendants = isDescendants;
			}

			internal XMLList Apply(XML xml)
			{
				if (IsDescendants)
				{
					var result = new XMLList();
					if (xml.Element == null) return result;
					foreach (var d in xml.Element.Descendants())
					{
						if (IsAttribute)
						{
							// A "*" name matches no attribute here, so a descendant attribute
							// wildcard yields an empty list. ActionScript returns every
							// descendant's attributes for it.
							var a = Name == "*" ? null : d.Attribute(Name);
							if (a != null) result.Add(new XML(a, true));
						}
						else if (Name == "*" || d.Name.LocalName == Name)
						{
							result.Add(new XML(d, true));
						}
					}
					return result;
				}
				return IsAttribute ? xml.attribute(Name) : xml.child(Name);
			}

			public override string ToString()
			{
				return (IsAttribute ? "@" : "") + Name;
			}
		}

		public static Query Attribute(string name)
		{
			return new Query(name, true, false);
		}

		public static Query Elements(Query query)
		{
			return query;
		}
	}

	public static class XML_fn
	{
		public static XML XML(object value)
		{
			if (value is XML) return (XML)value;
			return new XML(value);
		}
	}
}
