// Stands in for the PlayScript runtime: the ActionScript builtin Object (a dynamic object holding named values)
// and Object_fn, the global function Object(...) that the PlayScript compiler emits for object literals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	/// <summary>
	/// ActionScript Object: every class of the game derives from it; a plain Object carries dynamic
	/// properties (keys and values) that can be read by name, by index or through C# dynamic.
	/// </summary>
	public class Object : DynamicObject, IEnumerable, PlayScript.Expando.IDynamicObject, PlayScript.DynObject.IDynamicObjectSemantics
	{
		private Dictionary<string, object> m_dynamic;

		public Object()
		{
		}

		/// <summary>new Object("k1", v1, "k2", v2, ...): alternating keys and values.</summary>
		public Object(params object[] keysAndValues)
		{
			if (keysAndValues == null) return;
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			{
				this[PSConverter.ToString(keysAndValues[i])] = keysAndValues[i + 1];
			}
		}

		internal Dictionary<string, object> DynamicValues
		{
			get
			{
				if (m_dynamic == null) m_dynamic = new Dictionary<string, object>();
				return m_dynamic;
			}
		}

		/// <summary>An object is true as a condition, as in ActionScript (also through dynamic).</summary>
		public static bool operator true(Object value)
		{
			return value != null;
		}

		public static bool operator false(Object value)
		{
			return value == null;
		}

		/// <summary>Collection initializer: new Object { {"key", value} }.</summary>
		public Object Add(string key, object value)
		{
			this[key] = value;
			return this;
		}

		/// <summary>Dynamic property by name (a null name is "null", as in ActionScript); a missing property reads as undefined (null).</summary>
		public virtual dynamic this[string key]
		{
			get
			{
				object value;
				key ??= "null";
				if (m_dynamic != null && m_dynamic.TryGetValue(key, out value)) return value;
				if (Dynamic.TryGetReflectedMember(this, key, out value)) return value;
				return null;
			}
			set
			{
				key ??= "null";
				if (Dynamic.TrySetReflectedMember(this, key, value)) return;
				DynamicValues[key] = value;
			}
		}

		public virtual dynamic this[object key]
		{
			get { return this[PSConverter.ToString(key)]; }
			set { this[PSConverter.ToString(key)] = value; }
		}

		public virtual dynamic this[int key]
		{
			get { return this[key.ToString()]; }
			set { this[key.ToString()] = value; }
		}

		public virtual bool hasOwnProperty(string name)
		{
			if (name == null) return false;
			if (m_dynamic != null && m_dynamic.ContainsKey(name)) return true;
			return Dynamic.HasReflectedMember(this, name);
		}

		public virtual bool hasOwnProperty(object name)
		{
			return hasOwnProperty(PSConverter.ToString(name));
		}

		/// <summary>hasOwnProperty applied to another value (ActionScript Object.prototype.hasOwnProperty.call(target, name)).</summary>
		protected static bool hasOwnProperty(object target, object name)
		{
			return Dynamic.hasOwnProperty(target, name);
		}

		/// <summary>Removes a dynamic property (ActionScript delete); true when the object has no such property afterwards.</summary>
		public virtual bool deleteProperty(string name)
		{
			if (m_dynamic != null) m_dynamic.Remove(name);
			return true;
		}

		public bool ContainsKey(string key)
		{
			return m_dynamic != null && m_dynamic.ContainsKey(key);
		}

		public bool TryGetValue(string key, out object value)
		{
			if (m_dynamic != null && m_dynamic.TryGetValue(key, out value)) return true;
			value = null;
			return false;
		}

		/// <summary>The names of the dynamic properties, in the order they were set.</summary>
		public virtual IEnumerable<string> Keys
		{
			get { return m_dynamic == null ? (IEnumerable<string>)System.Array.Empty<string>() : m_dynamic.Keys; }
		}

		public virtual IEnumerable<object> Values
		{
			get { return m_dynamic == null ? (IEnumerable<object>)System.Array.Empty<object>() : m_dynamic.Values; }
		}

		public int Count { get { return m_dynamic == null ? 0 : m_dynamic.Count; } }

		/// <summary>The dynamic (not declared) properties only.</summary>
		internal IEnumerable<string> DynamicKeys()
		{
			return m_dynamic == null ? (IEnumerable<string>)System.Array.Empty<string>() : new List<string>(m_dynamic.Keys);
		}

		int PlayScript.DynObject.IDynamicObjectSemantics.__GetKeyCount()
		{
			int n = 0;
			foreach (var k in Keys) n++;
			return n;
		}

		IEnumerable<string> PlayScript.DynObject.IDynamicObjectSemantics.__GetKeys()
		{
			return new List<string>(Keys);
		}

		public virtual object valueOf()
		{
			return this;
		}

		public virtual string toString()
		{
			if (GetType() == typeof(Object)) return "[object Object]";
			return "[object " + GetType().Name + "]";
		}

		public virtual string toLocaleString()
		{
			return toString();
		}

		public override string ToString()
		{
			return toString();
		}

		/// <summary>The class of this object (ActionScript obj.constructor).</summary>
		public virtual object constructor
		{
			get { return GetType(); }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)Keys).GetEnumerator();
		}

		// --- C# dynamic: unknown members are dynamic properties -----------------------------------

		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			result = this[binder.Name];
			return true;
		}

		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			this[binder.Name] = value;
			return true;
		}

		public override bool TryDeleteMember(DeleteMemberBinder binder)
		{
			return deleteProperty(binder.Name);
		}

		public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
		{
			result = indexes.Length == 1 ? this[PSConverter.ToString(indexes[0])] : null;
			return true;
		}

		public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
		{
			if (indexes.Length != 1) return false;
			this[PSConverter.ToString(indexes[0])] = value;
			return true;
		}

		public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
		{
			object member = this[binder.Name];
			if (member is Delegate)
			{
				result = Dynamic.InvokeDelegate((Delegate)member, args);
				return true;
			}
			result = null;
			return false;
		}

		public override IEnumerable<string> GetDynamicMemberNames()
		{
			return Keys;
		}

		// --- PlayScript.Expando.IDynamicObject ---------------------------------------------------

		object PlayScript.Expando.IDynamicObject.__GetDynamicValue(string name)
		{
			return this[name];
		}

		bool PlayScript.Expando.IDynamicObject.__TryGetDynamicValue(string name, out object value)
		{
			value = this[name];
			return value != null || hasOwnProperty(name);
		}

		void PlayScript.Expando.IDynamicObject.__SetDynamicValue(string name, object value)
		{
			this[name] = value;
		}

		bool PlayScript.Expando.IDynamicObject.__DeleteDynamicValue(object name)
		{
			return deleteProperty(PSConverter.ToString(name));
		}

		bool PlayScript.Expando.IDynamicObject.__HasDynamicValue(string name)
		{
			return hasOwnProperty(name);
		}

		IEnumerable PlayScript.Expando.IDynamicObject.__GetDynamicNames()
		{
			return Keys;
		}
	}

	/// <summary>The global function Object(...) of ActionScript, as the compiler emits it for object literals.</summary>
	public static class Object_fn
	{
		public static Object Object()
		{
			return new Object();
		}

		/// <summary>An object literal {k1: v1, ...}: keys and values side by side.</summary>
		public static Object Object(string[] keys, params object[] values)
		{
			var o = new Object();
			if (keys != null)
			{
				for (int i = 0; i < keys.Length; i++)
				{
					o.Add(keys[i], values != null && i < values.Length ? values[i] : null);
				}
			}
			return o;
		}

		/// <summary>An object literal written as alternating keys and values: Object("k1", v1, "k2", v2, ...).</summary>
		public static Object Object(string firstKey, object firstValue, params object[] moreKeysAndValues)
		{
			var o = new Object();
			o.Add(firstKey, firstValue);
			if (moreKeysAndValues != null)
			{
				for (int i = 0; i + 1 < moreKeysAndValues.Length; i += 2)
				{
					o.Add(PSConverter.ToString(moreKeysAndValues[i]), moreKeysAndValues[i + 1]);
				}
			}
			return o;
		}

		/// <summary>Object(value): the value itself as an object, a new Object for null.</summary>
		public static dynamic Object(object value)
		{
			return value ?? new Object();
		}
	}
}
