// Stands in for the PlayScript runtime: PlayScript.Expando, the dynamic object type the PlayScript compiler uses
// for ActionScript object literals and untyped records (ExpandoObject: named values, also readable through C#
// dynamic), the IDynamicObject interface the dynamic runtime uses to reach such objects, and ObjectExpando.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PlayScript.Expando
{
	/// <summary>An object whose properties are set and read by name at run time.</summary>
	public interface IDynamicObject
	{
		object __GetDynamicValue(string name);
		bool __TryGetDynamicValue(string name, out object value);
		void __SetDynamicValue(string name, object value);
		bool __DeleteDynamicValue(object name);
		bool __HasDynamicValue(string name);
		IEnumerable __GetDynamicNames();
	}

	/// <summary>A bag of named values: an ActionScript Object that is also a string-keyed dictionary.</summary>
	public class ExpandoObject : _root.Object, IDictionary<string, object>
	{
		public ExpandoObject()
		{
		}

		public ExpandoObject(IDictionary<string, object> values)
		{
			if (values != null) foreach (var kv in values) this[kv.Key] = kv.Value;
		}

		ICollection<string> IDictionary<string, object>.Keys { get { return new List<string>(Keys); } }
		ICollection<object> IDictionary<string, object>.Values { get { return new List<object>(Values); } }
		int ICollection<KeyValuePair<string, object>>.Count { get { return Count; } }
		bool ICollection<KeyValuePair<string, object>>.IsReadOnly { get { return false; } }

		object IDictionary<string, object>.this[string key]
		{
			get { return this[key]; }
			set { this[key] = value; }
		}

		public bool Remove(string key)
		{
			bool had = ContainsKey(key);
			deleteProperty(key);
			return had;
		}

		public void Clear()
		{
			foreach (var k in new List<string>(Keys)) deleteProperty(k);
		}

		void IDictionary<string, object>.Add(string key, object value) { this[key] = value; }
		void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) { this[item.Key] = item.Value; }
		bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) { object v; return TryGetValue(item.Key, out v) && Equals(v, item.Value); }
		bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) { return Remove(item.Key); }

		void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			foreach (var kv in this) array[arrayIndex++] = kv;
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			foreach (var k in new List<string>(Keys)) yield return new KeyValuePair<string, object>(k, this[k]);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>An ExpandoObject in the role of a plain ActionScript Object.</summary>
	public class ObjectExpando : ExpandoObject
	{
	}

	/// <summary>Debug view of an expando's contents; the compiled files only name it (using aliases).</summary>
	public static class debug
	{
	}
}

namespace PlayScript.DynObject
{
	/// <summary>What the runtime needs of a dynamic object to list its keys.</summary>
	public interface IDynamicObjectSemantics
	{
		int __GetKeyCount();
		IEnumerable<string> __GetKeys();
	}
}
