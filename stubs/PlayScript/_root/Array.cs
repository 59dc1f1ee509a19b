// Stands in for the PlayScript runtime: the ActionScript builtin Array (a dynamic list of untyped elements)
// with its ActionScript methods (push/pop/splice/sort with options/indexOf/join/concat/slice, settable length),
// the enumerator struct the compiler emits for `for each`, and Array_fn, the global function Array(...).
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	public class Array : Object, IList<object>, IList
	{
		public const uint CASEINSENSITIVE = 1;
		public const uint DESCENDING = 2;
		public const uint UNIQUESORT = 4;
		public const uint RETURNINDEXEDARRAY = 8;
		public const uint NUMERIC = 16;

		private readonly List<object> m_list;

		public Array()
		{
			m_list = new List<object>();
		}

		/// <summary>new Array(n) makes n empty slots; new Array(a, b, ...) (also given as a typed C# array) or a single non-number holds the elements.</summary>
		public Array(object arg)
		{
			m_list = new List<object>();
			if (arg is int || arg is uint || arg is double || arg is long || arg is float)
			{
				double n = Convert.ToDouble(arg);
				if (n < 0 || n != Math.floor(n) || n > uint.MaxValue) throw new RangeError("Array index is not a positive integer (" + n + ").");
				length = (uint)n;
			}
			else if (arg is System.Array values)
			{
				foreach (object value in values)
					m_list.Add(value);
			}
			else
			{
				m_list.Add(arg);
			}
		}

		public Array(int length)
		{
			m_list = new List<object>();
			if (length < 0) throw new RangeError("Array index is not a positive integer (" + length + ").");
			this.length = (uint)length;
		}

		public Array(uint length)
		{
			m_list = new List<object>((int)System.Math.Min(length, 1024u));
			this.length = length;
		}

		public Array(params object[] values)
		{
			m_list = new List<object>(values ?? System.Array.Empty<object>());
		}

		private Array(List<object> list, bool owned)
		{
			m_list = owned ? list : new List<object>(list);
		}

		/// <summary>An Array holding the given values (strings count as one value).</summary>
		public static Array FromEnumerable(IEnumerable values)
		{
			var list = new List<object>();
			if (values is string) list.Add(values);
			else if (values != null) foreach (var v in values) list.Add(v);
			return new Array(list, true);
		}

		internal List<object> List { get { return m_list; } }

		// C# array initializers stand for ActionScript array literals: new[] { a, b } is [a, b].
		public static implicit operator Array(object[] values) { return values == null ? null : new Array(new List<object>(values), true); }
		public static implicit operator Array(int[] values) { return values == null ? null : FromEnumerable(values); }
		public static implicit operator Array(uint[] values) { return values == null ? null : FromEnumerable(values); }
		public static implicit operator Array(double[] values) { return values == null ? null : FromEnumerable(values); }
		public static implicit operator Array(bool[] values) { return values == null ? null : FromEnumerable(values); }

		public uint length
		{
			get { return (uint)m_list.Count; }
			set
			{
				int n = (int)value;
				if (n < m_list.Count) m_list.RemoveRange(n, m_list.Count - n);
				else while (m_list.Count < n) m_list.Add(null);
			}
		}

		public int Count { get { return m_list.Count; } }

		public override dynamic this[int index]
		{
			get { return GetAt(index); }
			set { SetAt(index, value); }
		}

		// The int indexer is an override, so inside this class `this[(int)i]` binds to this[long]:
		// the other indexers reach the elements through these two.
		private dynamic GetAt(int index)
		{
			return index >= 0 && index < m_list.Count ? m_list[index] : null;
		}

		private void SetAt(int index, dynamic value)
		{
			if (index < 0)
			{
				base[index.ToString()] = value;
				return;
			}
			while (m_list.Count <= index) m_list.Add(null);
			m_list[index] = value;
		}

		public dynamic this[uint index]
		{
			get { return index < (uint)m_list.Count ? m_list[(int)index] : null; }
			set { SetAt((int)index, value); }
		}

		public dynamic this[long index]
		{
			get { return GetAt((int)index); }
			set { SetAt((int)index, value); }
		}

		public dynamic this[double index]
		{
			get
			{
				if (index >= 0 && index == System.Math.Floor(index)) return GetAt((int)index);
				return base[PSConverter.ToString(index)];
			}
			set
			{
				if (index >= 0 && index == System.Math.Floor(index)) SetAt((int)index, value);
				else base[PSConverter.ToString(index)] = value;
			}
		}

		public override dynamic this[string key]
		{
			get
			{
				int i;
				if (TryIndex(key, out i)) return GetAt(i);
				return base[key];
			}
			set
			{
				int i;
				if (TryIndex(key, out i)) SetAt(i, value);
				else base[key] = value;
			}
		}

		public override dynamic this[object key]
		{
			get
			{
				if (key is int) return GetAt((int)key);
				if (key is uint) return this[(uint)key];
				if (key is double) return this[(double)key];
				return this[PSConverter.ToString(key)];
			}
			set
			{
				if (key is int) SetAt((int)key, value);
				else if (key is uint) this[(uint)key] = value;
				else if (key is double) this[(double)key] = value;
				else this[PSConverter.ToString(key)] = value;
			}
		}

		private static bool TryIndex(string key, out int index)
		{
			index = -1;
			if (string.IsNullOrEmpty(key) || key.Length > 10) return false;
			foreach (char c in key) if (c < '0' || c > '9') return false;
			long l = long.Parse(key);
			if (l > int.MaxValue) return false;
			index = (int)l;
			return true;
		}

		public override bool hasOwnProperty(string name)
		{
			int i;
			if (TryIndex(name, out i)) return i < m_list.Count;
			return base.hasOwnProperty(name);
		}

		public override bool deleteProperty(string name)
		{
			int i;
			if (TryIndex(name, out i))
			{
				if (i < m_list.Count) m_list[i] = null;
				return true;
			}
			return base.deleteProperty(name);
		}

		public override IEnumerable<string> Keys
		{
			get
			{
				for (int i = 0; i < m_list.Count; i++) yield return i.ToString();
				foreach (var k in base.Keys) yield return k;
			}
		}

		public override IEnumerable<object> Values
		{
			get { return m_list; }
		}

		// --- ActionScript methods -----------------------------------------------------------------

		public uint push(object value)
		{
			m_list.Add(value);
			return (uint)m_list.Count;
		}

		public uint push(object value, params object[] more)
		{
			m_list.Add(value);
			if (more != null) m_list.AddRange(more);
			return (uint)m_list.Count;
		}

		public object pop()
		{
			if (m_list.Count == 0) return null;
			object v = m_list[m_list.Count - 1];
			m_list.RemoveAt(m_list.Count - 1);
			return v;
		}

		public object shift()
		{
			if (m_list.Count == 0) return null;
			object v = m_list[0];
			m_list.RemoveAt(0);
			return v;
		}

		public uint unshift(params object[] values)
		{
			if (values == null) m_list.Insert(0, null);
			else m_list.InsertRange(0, values);
			return (uint)m_list.Count;
		}

		public void Add(object value)
		{
			m_list.Add(value);
		}

		public Array concat(params object[] args)
		{
			var result = new Array(m_list, false);
			if (args != null)
			{
				foreach (var a in args)
				{
					if (a is Array) result.m_list.AddRange(((Array)a).m_list);
					else if (a is IVector) foreach (var v in (IEnumerable)a) result.m_list.Add(v);
					else result.m_list.Add(a);
				}
			}
			return result;
		}

		public Array slice(int startIndex = 0, int endIndex = 16777215)
		{
			int n = m_list.Count;
			int s = Range(startIndex, n), e = Range(endIndex, n);
			var result = new Array();
			for (int i = s; i < e; i++) result.m_list.Add(m_list[i]);
			return result;
		}

		public Array slice(double startIndex, double endIndex = 16777215)
		{
			return slice(ClampToInt(startIndex), ClampToInt(endIndex));
		}

		internal static int ClampToInt(double d)
		{
			if (double.IsNaN(d)) return 0;
			if (d > int.MaxValue) return int.MaxValue;
			if (d < int.MinValue) return int.MinValue;
			return (int)d;
		}

		internal static int Range(int index, int count)
		{
			if (index < 0) index += count;
			if (index < 0) return 0;
			return index > count ? count : index;
		}

		public Array splice(int startIndex, uint deleteCount = 4294967295u, params object[] values)
		{
			int n = m_list.Count;
			int s = Range(startIndex, n);
			int d = (int)System.Math.Min((long)deleteCount, n - s);
			var removed = new Array(m_list.GetRange(s, d), true);
			m_list.RemoveRange(s, d);
			if (values != null && values.Length > 0) m_list.InsertRange(s, values);
			return removed;
		}

		public Array splice(int startIndex, int deleteCount, params object[] values)
		{
			return splice(startIndex, deleteCount < 0 ? 0u : (uint)deleteCount, values);
		}

		public Array splice(double startIndex, double deleteCount, params object[] values)
		{
			return splice(ClampToInt(startIndex), deleteCount < 0 || double.IsNaN(deleteCount) ? 0u : (uint)System.Math.Min(deleteCount, uint.MaxValue), values);
		}

		public int indexOf(object searchElement, int fromIndex = 0)
		{
			for (int i = Range(fromIndex, m_list.Count); i < m_list.Count; i++)
			{
				if (PSBinaryOperation.StrictEquals(m_list[i], searchElement)) return i;
			}
			return -1;
		}

		public string join(object sep = null)
		{
			string s = sep == null ? "," : PSConverter.ToString(sep);
			var parts = new string[m_list.Count];
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = m_list[i] == null ? "" : PSConverter.ToString(m_list[i]);
			}
			return string.Join(s, parts);
		}

		/// <summary>
		/// The thisObject argument is ignored in this stub, and the callback is called without it;
		/// ActionScript's filter calls the callback with thisObject as its this.
		/// </summary>
		public Array filter(Delegate callback, object thisObject = null)
		{
			var result = new Array();
			for (int i = 0; i < m_list.Count; i++)
			{
				object v = m_list[i];
				if (PSConverter.ToBoolean(Dynamic.InvokeCallback(callback, v, i, this))) result.m_list.Add(v);
			}
			return result;
		}

		/// <summary>
		/// As in filter, thisObject is ignored in this stub, while ActionScript's map calls the
		/// callback with thisObject as its this.
		/// </summary>
		public Array map(Delegate callback, object thisObject = null)
		{
			var result = new Array();
			for (int i = 0; i < m_list.Count; i++)
			{
				result.m_list.Add(Dynamic.InvokeCallback(callback, m_list[i], i, this));
			}
			return result;
		}

		/// <summary>sort(), sort(options), sort(compareFunction), sort(compareFunction, options).</summary>
		public Array sort(params object[] args)
		{
			Delegate compare = null;
			uint options = 0;
			if (args != null)
			{
				foreach (var a in args)
				{
					if (a is Delegate) compare = (Delegate)a;
					else if (a != null) options = PSConverter.ToUInt(a);
				}
			}
			var sorted = SortSupport.Sort(m_list, compare, options);
			// When UNIQUESORT finds equal elements, this stub returns null. ActionScript returns 0
			// in that case. In both, the array is left unchanged.
			if (sorted == null) return null; // UNIQUESORT found equal elements
			if ((options & RETURNINDEXEDARRAY) != 0)
			{
				var indices = new Array();
				foreach (var i in sorted) indices.m_list.Add(i);
				return indices;
			}
			var copy = new List<object>(m_list);
			for (int i = 0; i < sorted.Count; i++) m_list[i] = copy[sorted[i]];
			return this;
		}

		/// <summary>sortOn(fieldName or names, options): sorts objects by the named properties.</summary>
		public Array sortOn(object names, object options = null)
		{
			var fields = new List<string>();
			var fieldOptions = new List<uint>();
			if (names is Array) foreach (var n in ((Array)names).m_list) fields.Add(PSConverter.ToString(n));
			else fields.Add(PSConverter.ToString(names));
			uint common = 0;
			if (options is Array) foreach (var o in ((Array)options).m_list) fieldOptions.Add(PSConverter.ToUInt(o));
			else if (options != null) common = PSConverter.ToUInt(options);
			while (fieldOptions.Count < fields.Count) fieldOptions.Add(common);

			var keys = new List<int>();
			for (int i = 0; i < m_list.Count; i++) keys.Add(i);
			Comparison<int> cmp = (a, b) =>
			{
				for (int f = 0; f < fields.Count; f++)
				{
					object va = PSGetMember.GetMemberValue(m_list[a], fields[f]);
					object vb = PSGetMember.GetMemberValue(m_list[b], fields[f]);
					int c = SortSupport.CompareValues(va, vb, fieldOptions[f]);
					if ((fieldOptions[f] & DESCENDING) != 0) c = -c;
					if (c != 0) return c;
				}
				return a.CompareTo(b);
			};
			// UNIQUESORT is never checked in this stub's sortOn, so equal sort fields still sort
			// by original position. ActionScript's sortOn with UNIQUESORT returns 0 and leaves the
			// array unchanged when two elements have equal sort fields.
			keys.Sort(cmp);
			if ((common & RETURNINDEXEDARRAY) != 0)
			{
				var indices = new Array();
				foreach (var k in keys) indices.m_list.Add(k);
				return indices;
			}
			var copy = new List<object>(m_list);
			for (int i = 0; i < keys.Count; i++) m_list[i] = copy[keys[i]];
			return this;
		}

		public override string toString()
		{
			return join(",");
		}

		public override string toLocaleString()
		{
			return toString();
		}

		// --- helpers the compiled code calls ----------------------------------------------------

		public static ArrayEnumeratorStruct GetValueEnumerator(Array array)
		{
			return new ArrayEnumeratorStruct(array);
		}

		public ArrayEnumeratorStruct GetValueEnumerator()
		{
			return new ArrayEnumeratorStruct(this);
		}

		/// <summary>The elements converted to T.</summary>
		public IEnumerable<T> AsEnumerable<T>()
		{
			foreach (var v in m_list) yield return PSConverter.ConvertTo<T>(v);
		}

		public object[] ToDebugValues()
		{
			return m_list.ToArray();
		}

		public object[] ToArray()
		{
			return m_list.ToArray();
		}

		/// <summary>Walks by index, as ActionScript's for each does: the loop may change the list, and what it appends is visited.</summary>
		public IEnumerator<object> GetEnumerator()
		{
			for (int i = 0; i < m_list.Count; i++)
				yield return m_list[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>The enumerator the compiler emits for `for each (var v in array)`: walks the values.</summary>
		public struct ArrayEnumeratorStruct
		{
			private readonly Array m_array;
			private int m_index;

			public ArrayEnumeratorStruct(Array array)
			{
				m_array = array;
				m_index = -1;
			}

			public bool MoveNext()
			{
				if (m_array == null) return false;
				m_index++;
				return m_index < m_array.m_list.Count;
			}

			public dynamic Current
			{
				get { return m_array.m_list[m_index]; }
			}
		}

		// --- IList<object> / IList ----------------------------------------------------------

		object IList<object>.this[int index] { get { return this[index]; } set { this[index] = value; } }
		object IList.this[int index] { get { return this[index]; } set { this[index] = value; } }
		int ICollection<object>.Count { get { return m_list.Count; } }
		int ICollection.Count { get { return m_list.Count; } }
		bool ICollection<object>.IsReadOnly { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		bool IList.IsFixedSize { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		bool ICollection.IsSynchronized { get { return false; } }
		int IList<object>.IndexOf(object item) { return indexOf(item); }
		int IList.IndexOf(object item) { return indexOf(item); }
		void IList<object>.Insert(int index, object item) { m_list.Insert(index, item); }
		void IList.Insert(int index, object item) { m_list.Insert(index, item); }
		void IList<object>.RemoveAt(int index) { m_list.RemoveAt(index); }
		void IList.RemoveAt(int index) { m_list.RemoveAt(index); }
		int IList.Add(object value) { m_list.Add(value); return m_list.Count - 1; }
		public void Clear() { m_list.Clear(); }
		public bool Contains(object item) { return indexOf(item) >= 0; }
		void ICollection<object>.CopyTo(object[] array, int arrayIndex) { m_list.CopyTo(array, arrayIndex); }
		void ICollection.CopyTo(System.Array array, int index) { ((ICollection)m_list).CopyTo(array, index); }
		bool ICollection<object>.Remove(object item) { return m_list.Remove(item); }
		void IList.Remove(object value) { m_list.Remove(value); }
	}

	/// <summary>The array literal [a, b, ...] as PlayScript compiles it: the arguments are the elements, [n] too (new Array(n) has n slots).</summary>
	public static class Array_fn
	{
		public static Array Array()
		{
			return new Array();
		}

		public static Array Array(params object[] args)
		{
			// Array((object)new T[] { a, b }) is how the compiled code passes the elements as one C# array.
			if (args != null && args.Length == 1 && args[0] is System.Array) return global::_root.Array.FromEnumerable((System.Array)args[0]);
			return new Array(args);
		}

		public static Array Array(IEnumerable values)
		{
			// [obj]: an object that is not a list is one element.
			return values is Object && !(values is IList) ? new Array((object)values) : global::_root.Array.FromEnumerable(values);
		}

		/// <summary>Array("s"): one string is one element, not a list of its characters.</summary>
		public static Array Array(string value)
		{
			return new Array((object)value);
		}
	}

	/// <summary>Sorting with ActionScript's Array options, shared by Array and Vector.</summary>
	internal static class SortSupport
	{
		/// <summary>Returns the sorted order as indices into values, or null when UNIQUESORT finds equal elements.</summary>
		public static List<int> Sort(IList values, Delegate compare, uint options)
		{
			var order = new List<int>(values.Count);
			for (int i = 0; i < values.Count; i++) order.Add(i);
			bool duplicate = false;
			Comparison<int> cmp = (a, b) =>
			{
				int c;
				if (compare != null)
				{
					double d = PSConverter.ToNumber(Dynamic.InvokeDelegate(compare, new object[] { values[a], values[b] }));
					c = d < 0 ? -1 : (d > 0 ? 1 : 0);
				}
				else
				{
					c = CompareValues(values[a], values[b], options);
				}
				if ((options & Array.DESCENDING) != 0) c = -c;
				if (c == 0 && a != b) duplicate = true;
				return c != 0 ? c : a.CompareTo(b);
			};
			order.Sort(cmp);
			if ((options & Array.UNIQUESORT) != 0 && duplicate) return null;
			return order;
		}

		public static int CompareValues(object a, object b, uint options)
		{
			if ((options & Array.NUMERIC) != 0)
			{
				double da = PSConverter.ToNumber(a), db = PSConverter.ToNumber(b);
				if (double.IsNaN(da)) return double.IsNaN(db) ? 0 : 1;
				if (double.IsNaN(db)) return -1;
				return da.CompareTo(db);
			}
			// ActionScript sorts undefined last, then compares string forms
			if (a == null) return b == null ? 0 : 1;
			if (b == null) return -1;
			string sa = PSConverter.ToString(a), sb = PSConverter.ToString(b);
			if ((options & Array.CASEINSENSITIVE) != 0) return string.Compare(sa, sb, StringComparison.OrdinalIgnoreCase);
			return string.CompareOrdinal(sa, sb);
		}
	}
}

namespace _root
{
	/// <summary>An Array made from a list of values (new _Array(values)).</summary>
	public class _Array : Array
	{
		public _Array(params object[] values) : base(values)
		{
		}
	}

	/// <summary>An Object made by the compiler for an object literal (new _Object { {key, value} }).</summary>
	public class _Object : Object
	{
	}

	/// <summary>The String functions, as some compiled files name the class (_String.indexOf(s, ...)).</summary>
	public class _String : String
	{
	}

	/// <summary>The compiler's checked cast: the value as T, or null when it is no T.</summary>
	public static class RC
	{
		public static T As<T>(object value) where T : class
		{
			return value as T;
		}
	}

	/// <summary>Holder of the event metadata the compiler records for classes; nothing is read from it at run time.</summary>
	public static class Events
	{
	}
}
