/*
 * Holds a tree of tagged nodes with string attributes, text and children, built from an XML object
 * or from a compact binary stream. Both readers recurse, setting each child's parent to the node
 * reading it, and pass every string through RxString.InternLocal with a shared static pool object
 * that ClearStringPool replaces with a fresh one. The binary reader also keeps a per-call list of
 * strings already read, which later back-references index into. Delete tears the tree down
 * recursively, and Remove detaches a node from its parent's child list.
 */
using System;
using _root;
using System.Collections;
using flash.net;
using flash.utils;
using flash.system;
using engine.types;

using PlayScript;
using PlayScript.DynamicRuntime;
namespace engine.core
{
	using Object = _root.Object;
	
	#region using

	#endregion //using

	public class RxXMLNode : Object
	{
		
		//--------------------------------------
		// Static Methods
		//--------------------------------------

		public static void ClearStringPool()
		{
			s_stringPool = new Object();
		}

		//--------------------------------------
		// Methods
		//--------------------------------------

		public RxXMLNode(string tag = null)
		{
			m_tag = tag;
		}

		public virtual void InitializeFromXML(XML xml)
		{
			if (xml != null)
			{
				_readXMLNode(xml, null);
			}
		}

		public virtual bool InitializeFromBinary(ByteArray data)
		{
			// RxSPF.Work3 runs on the data before its length is checked. The return value is false
			// after a non-empty stream is read and true when the data is empty.
			RxSPF.Work3(data);
			if (data.length > 0)
			{
				var stringReference = new Vector<string>(0);
				_readBinaryNode(data, null, stringReference);
				return false;
			}
			return true;
		}

		public virtual void Remove()
		{
			// Only the parent's child list changes; this node's m_parent stays set.
			if (m_parent != null)
			{
				var index = (int) m_parent.m_children.indexOf(this);
				m_parent.m_children.splice(index, 1u);
			}
		}

		public virtual void RemoveAttribute(string name)
		{
			Support.Delete(m_attributes, name);
		}

		public virtual object GetAttributes()
		{
			return m_attributes;
		}

		public virtual void SetAttributes(object attributes)
		{
			m_attributes = attributes;
		}

		public virtual Vector<RxXMLNode> GetChildren()
		{
			return m_children;
		}

		public virtual void AddChild(RxXMLNode child)
		{
			// The child's parent is not set here, so its GetParent result is left as it was.
			if (m_children == null)
			{
				m_children = new Vector<RxXMLNode>(0);
			}
			m_children.push(child);
		}

		public virtual RxXMLNode GetParent()
		{
			return m_parent;
		}

		public virtual string GetTag()
		{
			return m_tag;
		}

		public virtual string GetText()
		{
			// A node with no text returns an empty string, never null.
			return m_text == null ? string.Empty : m_text;
		}

		public virtual RxXMLNode GetFirstChildWithTag(string tag)
		{
			// Returns the first match in child order, compared with ==, or null when there are no
			// children or no match.
			if (m_children != null)
			{
				foreach (RxXMLNode child_loopVar in m_children)
				{
					RxXMLNode child = child_loopVar;
					if (child.GetTag() == tag)
					{
						return child;
					}
				}
			}
			return null;
		}

		public virtual Vector<RxXMLNode> GetChildrenWithTag(string tag)
		{
			// Always returns a new vector, which is empty when nothing matches.
			Vector<RxXMLNode> list = new Vector<RxXMLNode>();
			if (m_children != null)
			{
				foreach (RxXMLNode child_loopVar in m_children)
				{
					RxXMLNode child = child_loopVar;
					if (child.GetTag() == tag)
					{
						list.push(child);
					}
				}
			}
			return list;
		}

		public override string toString()
		{
			return _toString(0);
		}

		public virtual void Delete()
		{
			// Children are deleted depth-first before the links are cleared; m_tag and m_text are
			// kept.
			if (m_children != null)
			{
				foreach (RxXMLNode child_loopVar in m_children)
				{
					RxXMLNode child = child_loopVar;
					child.Delete();
				}
				m_children = null;
			}
			m_parent = null;
			m_attributes = null;
		}

		//--------------------------------------
		// Private / Protected Methods
		//--------------------------------------

		private string _toString(int indentCount)
		{
			// The indent is cut from the spaces constant, so once indentCount reaches its length,
			// deeper levels stop indenting further.
			var indent = _root.String.substr(spaces, 0, indentCount);
			var tag = string.Empty;
			tag += "\n" + indent + "tag: " + m_tag + "\n";
			IEnumerator attributes = PlayScript.Dynamic.GetKeyEnumerator(m_attributes);
			while (attributes.MoveNext())
			{
				var attribute = PSConverter.ToString(attributes.Current);
				tag = tag + indent + attribute + ": " + ((dynamic) m_attributes)[attribute] + "\n";
			}
			if (m_children != null)
			{
				foreach (RxXMLNode child_loopVar in m_children)
				{
					var child = child_loopVar;
					tag += child._toString(indentCount + 2);
				}
			}
			return tag;
		}

		/// <summary>
		/// Reads the tag, all attributes and the child nodes. Text children set m_text, and when
		/// there are several, the last one wins. Element children recurse with this node as their
		/// parent.
		/// </summary>
		private void _readXMLNode(XML xml, RxXMLNode parent)
		{
			m_parent = parent;
			m_tag = xml.name();
			m_tag = RxString.InternLocal(s_stringPool, m_tag);
			var attributeList = xml.attributes();
			int i;
			if (attributeList.length() > 0)
			{
				m_attributes = new Object();
				for (i = 0; i < attributeList.length(); i++)
				{
					var attribute = (XML) PSConverter.UntypedToObject(attributeList[i]);
					var name = attribute.name();
					var value = attribute.toString();
					name = RxString.InternLocal(s_stringPool, name);
					value = RxString.InternLocal(s_stringPool, value);
					((dynamic) m_attributes)[name] = value;
				}
			}
			var children = xml.children();
			for (i = 0; i < children.length(); i++)
			{
				var child = (XML) PSConverter.UntypedToObject(children[i]);
				if (child.nodeKind() == "text")
				{
					m_text = RxString.InternLocal(s_stringPool, PSConverter.ToString(child.valueOf()));
				}
				else
				{
					if (m_children == null)
					{
						m_children = new Vector<RxXMLNode>(0);
					}
					var newChild = new RxXMLNode();
					newChild._readXMLNode(child, this);
					m_children.push(newChild);
				}
			}
			// Only the root call releases the XML, and it does so after the whole subtree has been
			// read from it.
			if (parent == null)
			{
				flash.system.System.disposeXML(xml);
			}
		}

		/// <summary>
		/// Reads a variable-length uint. If the low bit is 1, value&gt;&gt;1 indexes a string
		/// already read; 7 returns stringReference[3]. If the low bit is 0, value&gt;&gt;1 UTF-8
		/// bytes follow and are stored for later references; 10 reads 5 bytes. Both writer and
		/// reader must push strings in the same order.
		/// </summary>
		private string _readString(ByteArray data, Vector<string> stringReference)
		{
			var value = RxUintv.Get(data);
			if ((value & 1) != 0)
			{
				var index = value >> 1;
				return stringReference[index];
			}
			var length = value >> 1;
			var stringValue = RxString.InternLocal(s_stringPool, data.readUTFBytes(length));
			stringReference.push(stringValue);
			return stringValue;
		}

		/// <summary>
		/// Reads the binary layout in this order: tag, attribute count, name/value string pairs,
		/// text, child count, then each child. Text is always read here, unlike the XML path.
		/// </summary>
		private void _readBinaryNode(ByteArray data, RxXMLNode parent, Vector<string> stringReference)
		{
			m_parent = parent;
			m_tag = _readString(data, stringReference);
			var attributes = RxUintv.Get(data);
			int i;
			if (attributes > 0)
			{
				m_attributes = new Object();
				for (i = 0; i < attributes; i++)
				{
					var name = _readString(data, stringReference);
					var value = _readString(data, stringReference);
					((dynamic) m_attributes)[name] = value;
				}
			}
			m_text = _readString(data, stringReference);
			var childrenSize = RxUintv.Get(data);
			if (childrenSize > 0)
			{
				// Sized up front because the child count is known ahead of time.
				m_children = new Vector<RxXMLNode>(childrenSize, false);
				for (i = 0; i < childrenSize; i++)
				{
					var newChild = new RxXMLNode();
					newChild._readBinaryNode(data, this, stringReference);
					m_children[i] = newChild;
				}
			}
		}

		//--------------------------------------
		// Private / Protected Properties
		//--------------------------------------

		private static object s_stringPool = new Object();

		private const string spaces = "                               ";

		private string m_tag;

		private string m_text;

		private object m_attributes;

		private Vector<RxXMLNode> m_children;

		private RxXMLNode m_parent;
	}
}
