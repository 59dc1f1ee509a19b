// Stands in for the PlayScript runtime: the ActionScript builtins Function (apply on a delegate),
// Class, Namespace and QName.
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	public static class Function
	{
		/// <summary>fn.apply(thisArg, argArray): calls the delegate with the array's elements as arguments.</summary>
		public static object apply(Delegate fn, object thisArg, Array argArray = null)
		{
			// thisArg is ignored in every overload here, whereas ActionScript's apply uses it as
			// this for a function not bound to an object.
			return Dynamic.InvokeDelegate(fn, argArray == null ? new object[0] : argArray.ToArray());
		}

		public static object apply(Delegate fn, object thisArg, object argArray)
		{
			if (argArray is Array) return apply(fn, thisArg, (Array)argArray);
			if (argArray is object[]) return Dynamic.InvokeDelegate(fn, (object[])argArray);
			// Any other enumerable, a string included, is spread into arguments here. A non-null
			// value that is not enumerable calls fn with no arguments, where ActionScript's apply
			// throws a TypeError for a second argument that is not an array.
			if (argArray is System.Collections.IEnumerable) return apply(fn, thisArg, Array.FromEnumerable((System.Collections.IEnumerable)argArray));
			return Dynamic.InvokeDelegate(fn, new object[0]);
		}

		public static object apply(object fn, object thisArg, object argArray)
		{
			var d = fn as Delegate;
			if (d == null) throw new TypeError("Error #1006: value is not a function.");
			return apply(d, thisArg, argArray);
		}

		public static int get_length(Delegate fn)
		{
			return fn == null ? 0 : fn.Method.GetParameters().Length;
		}
	}

	/// <summary>An ActionScript class value: wraps the .NET type it stands for.</summary>
	public class Class
	{
		private readonly Type m_type;

		public Class(Type type)
		{
			m_type = type;
		}

		public Type Type { get { return m_type; } }

		public static implicit operator Class(Type type)
		{
			return type == null ? null : new Class(type);
		}

		public static implicit operator Type(Class cls)
		{
			return cls == null ? null : cls.m_type;
		}

		public override bool Equals(object obj)
		{
			var other = obj as Class;
			if (other != null) return other.m_type == m_type;
			return obj is Type && (Type)obj == m_type;
		}

		public override int GetHashCode()
		{
			return m_type == null ? 0 : m_type.GetHashCode();
		}

		public override string ToString()
		{
			return "[class " + (m_type == null ? "null" : m_type.Name) + "]";
		}

		public string toString()
		{
			return ToString();
		}
	}

	/// <summary>An XML namespace: prefix and uri.</summary>
	public class Namespace
	{
		public Namespace()
		{
			prefix = "";
			uri = "";
		}

		public Namespace(object uriValue)
		{
			if (uriValue is Namespace)
			{
				prefix = ((Namespace)uriValue).prefix;
				uri = ((Namespace)uriValue).uri;
			}
			else
			{
				uri = uriValue == null ? "" : PSConverter.ToString(uriValue);
				prefix = uri.Length == 0 ? "" : null;
			}
		}

		public Namespace(object prefixValue, object uriValue)
		{
			prefix = prefixValue == null ? null : PSConverter.ToString(prefixValue);
			uri = uriValue == null ? "" : PSConverter.ToString(uriValue);
		}

		public string prefix { get; private set; }
		public string uri { get; private set; }

		public string toString() { return uri; }
		public override string ToString() { return uri; }
		public string valueOf() { return uri; }

		public override bool Equals(object obj)
		{
			var ns = obj as Namespace;
			return ns != null && ns.uri == uri;
		}

		public override int GetHashCode()
		{
			return uri.GetHashCode();
		}
	}

	/// <summary>An XML qualified name: namespace uri and local name.</summary>
	public class QName
	{
		public QName(object name)
		{
			if (name is QName)
			{
				uri = ((QName)name).uri;
				localName = ((QName)name).localName;
			}
			else
			{
				uri = "";
				localName = name == null ? "" : PSConverter.ToString(name);
			}
		}

		public QName(object ns, object name)
		{
			if (ns is Namespace) uri = ((Namespace)ns).uri;
			else uri = ns == null ? null : PSConverter.ToString(ns);
			localName = name is QName ? ((QName)name).localName : PSConverter.ToString(name);
		}

		public string localName { get; private set; }
		public string uri { get; private set; }

		/// <summary>A QName used as a String is its toString().</summary>
		public static implicit operator string(QName q)
		{
			return q == null ? null : q.toString();
		}

		public string toString()
		{
			return string.IsNullOrEmpty(uri) ? localName : uri + "::" + localName;
		}

		public override string ToString()
		{
			return toString();
		}

		public override bool Equals(object obj)
		{
			var q = obj as QName;
			return q != null && q.uri == uri && q.localName == localName;
		}

		public override int GetHashCode()
		{
			return (localName ?? "").GetHashCode();
		}
	}
}
