// Stands in for the PlayScript runtime (flash API): flash.utils.Dictionary (keys of any type,
// compared by identity for objects; a missing key reads as undefined, i.e. null) and its typed
// form Dictionary<K,V>, plus the key/value enumerators the compiler emits for for-in/for-each.
using System;
using System.Collections;
using System.Collections.Generic;

namespace flash.utils
{
	public class Dictionary<K, V> : System.Collections.Generic.Dictionary<K, V>
	{
		public Dictionary()
		{
		}

		public Dictionary(int capacity) : base(capacity)
		{
		}

		public Dictionary(IEqualityComparer<K> comparer) : base(comparer)
		{
		}

		public Dictionary(bool weakKeys) : this()
		{
		}

		/// <summary>A missing key reads as the default value instead of throwing.</summary>
		public new V this[K key]
		{
			get
			{
				V value;
				return key != null && TryGetValue(key, out value) ? value : default(V);
			}
			set { base[key] = value; }
		}

		public bool hasOwnProperty(object key)
		{
			return key is K && ContainsKey((K)key);
		}
	}

	public class Dictionary : Dictionary<object, object>
	{
		/// <summary>Keys compared as ActionScript does: numbers by value, everything else by Equals.</summary>
		private sealed class KeyComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b)
			{
				if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
				return object.Equals(a, b);
			}

			public int GetHashCode(object o)
			{
				if (IsNumber(o)) return Convert.ToDouble(o).GetHashCode();
				return o.GetHashCode();
			}

			private static bool IsNumber(object o)
			{
				return o is int || o is uint || o is double || o is float || o is long || o is short || o is ushort || o is byte || o is sbyte || o is ulong;
			}
		}

		private readonly bool m_weakKeys;

		public Dictionary(bool weakKeys = false) : base(new KeyComparer())
		{
			m_weakKeys = weakKeys;
		}

		/// <summary>A missing key reads as undefined (null); a null key is never stored.</summary>
		public new dynamic this[object key]
		{
			get
			{
				object value;
				return key != null && TryGetValue(key, out value) ? value : null;
			}
			set
			{
				if (key == null) key = "null";
				base[key] = value;
			}
		}

		public new bool hasOwnProperty(object key)
		{
			return key != null && ContainsKey(key);
		}

		public static IEnumerator GetKeyEnumerator(object dictionary)
		{
			var d = dictionary as Dictionary<object, object>;
			if (d != null) return d.Keys.GetEnumerator();
			var dict = dictionary as IDictionary;
			if (dict != null) return dict.Keys.GetEnumerator();
			return PlayScript.Dynamic.GetKeyEnumerator(dictionary);
		}

		public static IEnumerator GetValueEnumerator(object dictionary)
		{
			var d = dictionary as Dictionary<object, object>;
			if (d != null) return d.Values.GetEnumerator();
			var dict = dictionary as IDictionary;
			if (dict != null) return dict.Values.GetEnumerator();
			return PlayScript.Dynamic.GetValueEnumerator(dictionary);
		}

		public IEnumerator GetKeyEnumerator()
		{
			return Keys.GetEnumerator();
		}

		public IEnumerator GetValueEnumerator()
		{
			return Values.GetEnumerator();
		}
	}
}
