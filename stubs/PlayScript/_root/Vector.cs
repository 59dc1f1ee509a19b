// Stands in for the PlayScript runtime: the ActionScript builtin Vector.<T> (a typed, optionally fixed-length list)
// with its ActionScript methods, the enumerator struct the compiler emits for `for each`, and Vector_fn, the
// global conversion function Vector.<T>(source).
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	/// <summary>What the dynamic runtime sees of any Vector.&lt;T&gt;.</summary>
	public interface IVector : IEnumerable
	{
		uint length { get; set; }
		object GetUntyped(int index);
		void SetUntyped(int index, object value);
		Type ElementType { get; }
	}

	public class Vector<T> : Object, IList<T>, IVector, IList
	{
		private readonly List<T> m_list;
		private bool m_fixed;

		public Vector()
		{
			m_list = new List<T>();
		}

		public Vector(int length, bool @fixed = false)
		{
			if (length < 0) throw new RangeError("Vector length " + length + " is negative.");
			m_list = new List<T>(length);
			for (int i = 0; i < length; i++) m_list.Add(default(T));
			m_fixed = @fixed;
		}

		public Vector(uint length, bool @fixed = false) : this((int)length, @fixed)
		{
		}

		public Vector(double length, bool @fixed = false) : this((int)length, @fixed)
		{
		}

		/// <summary>A vector holding the given values.</summary>
		public Vector(IEnumerable<T> values)
		{
			m_list = values == null ? new List<T>() : new List<T>(values);
		}

		public Vector(Vector<T> values, bool @fixed = false)
		{
			m_list = values == null ? new List<T>() : new List<T>(values.m_list);
			m_fixed = @fixed;
		}

		/// <summary>A vector holding an Array's elements converted to T.</summary>
		public Vector(Array values, bool @fixed = false)
		{
			m_list = new List<T>();
			if (values != null) foreach (var v in values) m_list.Add(PSConverter.ConvertTo<T>(v));
			m_fixed = @fixed;
		}

		public Vector(T[] values, bool @fixed = false)
		{
			m_list = values == null ? new List<T>() : new List<T>(values);
			m_fixed = @fixed;
		}

		public Type ElementType { get { return typeof(T); } }

		public uint length
		{
			get { return (uint)m_list.Count; }
			set
			{
				CheckFixed();
				int n = (int)value;
				if (n < m_list.Count) m_list.RemoveRange(n, m_list.Count - n);
				else while (m_list.Count < n) m_list.Add(default(T));
			}
		}

		private void CheckFixed()
		{
			if (m_fixed) throw new RangeError("Cannot change the length of a fixed Vector.");
		}

		public new T this[int index]
		{
			get
			{
				if (index < 0 || index >= m_list.Count) throw new RangeError("The index " + index + " is out of range " + m_list.Count + ".");
				return m_list[index];
			}
			set
			{
				if (index == m_list.Count && !m_fixed)
				{
					m_list.Add(value);
					return;
				}
				if (index < 0 || index >= m_list.Count) throw new RangeError("The index " + index + " is out of range " + m_list.Count + ".");
				m_list[index] = value;
			}
		}

		public T this[uint index]
		{
			get { return this[(int)index]; }
			set { this[(int)index] = value; }
		}

		public T this[long index]
		{
			get { return this[(int)index]; }
			set { this[(int)index] = value; }
		}

		public T this[double index]
		{
			get { return this[(int)index]; }
			set { this[(int)index] = value; }
		}

		public override dynamic this[string key]
		{
			get
			{
				int i;
				if (int.TryParse(key, out i)) return this[i];
				return base[key];
			}
			set
			{
				int i;
				if (int.TryParse(key, out i)) this[i] = PSConverter.ConvertTo<T>(value);
				else base[key] = value;
			}
		}

		public override dynamic this[object key]
		{
			get { return key is int || key is uint || key is double ? (object)this[PSConverter.ToInt(key)] : this[PSConverter.ToString(key)]; }
			set
			{
				if (key is int || key is uint || key is double) this[PSConverter.ToInt(key)] = PSConverter.ConvertTo<T>(value);
				else this[PSConverter.ToString(key)] = value;
			}
		}

		object IVector.GetUntyped(int index)
		{
			return this[index];
		}

		void IVector.SetUntyped(int index, object value)
		{
			this[index] = PSConverter.ConvertTo<T>(value);
		}

		public override bool hasOwnProperty(string name)
		{
			int i;
			if (int.TryParse(name, out i)) return i >= 0 && i < m_list.Count;
			return base.hasOwnProperty(name);
		}

		public override IEnumerable<string> Keys
		{
			get
			{
				for (int i = 0; i < m_list.Count; i++) yield return i.ToString();
			}
		}

		public override IEnumerable<object> Values
		{
			get
			{
				foreach (var v in m_list) yield return v;
			}
		}

		// --- ActionScript methods -----------------------------------------------------------------

		public uint push(T value)
		{
			CheckFixed();
			m_list.Add(value);
			return (uint)m_list.Count;
		}

		public uint push(T value, params T[] more)
		{
			CheckFixed();
			m_list.Add(value);
			if (more != null) m_list.AddRange(more);
			return (uint)m_list.Count;
		}

		public void Add(T value)
		{
			m_list.Add(value);
		}

		public T pop()
		{
			CheckFixed();
			if (m_list.Count == 0) return default(T);
			T v = m_list[m_list.Count - 1];
			m_list.RemoveAt(m_list.Count - 1);
			return v;
		}

		public T shift()
		{
			CheckFixed();
			if (m_list.Count == 0) return default(T);
			T v = m_list[0];
			m_list.RemoveAt(0);
			return v;
		}

		public uint unshift(params T[] values)
		{
			CheckFixed();
			if (values != null) m_list.InsertRange(0, values);
			return (uint)m_list.Count;
		}

		public void insertAt(int index, T element)
		{
			CheckFixed();
			m_list.Insert(Array.Range(index, m_list.Count), element);
		}

		public T removeAt(int index)
		{
			CheckFixed();
			int i = index < 0 ? index + m_list.Count : index;
			if (i < 0 || i >= m_list.Count) throw new RangeError("The index " + index + " is out of range " + m_list.Count + ".");
			T v = m_list[i];
			m_list.RemoveAt(i);
			return v;
		}

		public T at(int index)
		{
			int i = index < 0 ? index + m_list.Count : index;
			return i >= 0 && i < m_list.Count ? m_list[i] : default(T);
		}

		/// <summary>
		/// Any argument is accepted here: an enumerable has its elements converted to T and
		/// appended, and any other value is converted and appended itself. ActionScript instead
		/// throws TypeError for an argument that is not a Vector of the same base type.
		/// </summary>
		public Vector<T> concat(params object[] args)
		{
			var result = new Vector<T>(m_list);
			if (args != null)
			{
				foreach (var a in args)
				{
					if (a is IEnumerable<T>) result.m_list.AddRange((IEnumerable<T>)a);
					else if (a is IEnumerable && !(a is string)) foreach (var v in (IEnumerable)a) result.m_list.Add(PSConverter.ConvertTo<T>(v));
					else result.m_list.Add(PSConverter.ConvertTo<T>(a));
				}
			}
			return result;
		}

		public Vector<T> slice(int startIndex = 0, int endIndex = 16777215)
		{
			int n = m_list.Count;
			int s = Array.Range(startIndex, n), e = Array.Range(endIndex, n);
			return new Vector<T>(e > s ? m_list.GetRange(s, e - s) : new List<T>());
		}

		public Vector<T> slice(double startIndex, double endIndex = 16777215)
		{
			return slice(Array.ClampToInt(startIndex), Array.ClampToInt(endIndex));
		}

		public Vector<T> splice(int startIndex, uint deleteCount = 4294967295u, params T[] items)
		{
			int n = m_list.Count;
			int s = Array.Range(startIndex, n);
			int d = (int)System.Math.Min((long)deleteCount, n - s);
			// Any deletion or insertion on a fixed vector throws RangeError in this stub, even
			// when as many items go in as come out. ActionScript throws only when the splice
			// changes the length. For example, splice(0, 2, a, b) on a fixed vector of four throws
			// here but not there.
			if (m_fixed && (d != 0 || (items != null && items.Length != 0))) CheckFixed();
			var removed = new Vector<T>(m_list.GetRange(s, d));
			m_list.RemoveRange(s, d);
			if (items != null && items.Length > 0) m_list.InsertRange(s, items);
			return removed;
		}

		public Vector<T> splice(int startIndex, int deleteCount, params T[] items)
		{
			return splice(startIndex, deleteCount < 0 ? 0u : (uint)deleteCount, items);
		}

		public Vector<T> splice(double startIndex, double deleteCount, params T[] items)
		{
			return splice(Array.ClampToInt(startIndex), deleteCount < 0 || double.IsNaN(deleteCount) ? 0u : (uint)System.Math.Min(deleteCount, uint.MaxValue), items);
		}

		public int indexOf(T searchElement, int fromIndex = 0)
		{
			var eq = EqualityComparer<T>.Default;
			for (int i = Array.Range(fromIndex, m_list.Count); i < m_list.Count; i++)
			{
				if (eq.Equals(m_list[i], searchElement)) return i;
			}
			return -1;
		}

		public string join(string sep = ",")
		{
			var parts = new string[m_list.Count];
			for (int i = 0; i < parts.Length; i++)
			{
				object v = m_list[i];
				parts[i] = v == null ? "null" : PSConverter.ToString(v);
			}
			return string.Join(sep ?? ",", parts);
		}

		public Vector<T> reverse()
		{
			m_list.Reverse();
			return this;
		}

		/// <summary>
		/// thisObject is ignored in this stub: the callback gets only the element, its index and
		/// this vector. ActionScript passes thisObject as the callback's this. The same holds for
		/// map and some below.
		/// </summary>
		public Vector<T> filter(Delegate callback, object thisObject = null)
		{
			var result = new Vector<T>();
			for (int i = 0; i < m_list.Count; i++)
			{
				if (PSConverter.ToBoolean(Dynamic.InvokeCallback(callback, m_list[i], i, this))) result.m_list.Add(m_list[i]);
			}
			return result;
		}

		public Vector<T> map(Delegate callback, object thisObject = null)
		{
			var result = new Vector<T>();
			for (int i = 0; i < m_list.Count; i++)
			{
				result.m_list.Add(PSConverter.ConvertTo<T>(Dynamic.InvokeCallback(callback, m_list[i], i, this)));
			}
			return result;
		}

		public bool some(Delegate callback, object thisObject = null)
		{
			for (int i = 0; i < m_list.Count; i++)
			{
				if (PSConverter.ToBoolean(Dynamic.InvokeCallback(callback, m_list[i], i, this))) return true;
			}
			return false;
		}

		/// <summary>sort(compareFunction) or sort(options): sorts in place and returns this vector.</summary>
		public Vector<T> sort(object sortBehavior)
		{
			Delegate compare = sortBehavior as Delegate;
			uint options = compare == null && sortBehavior != null ? PSConverter.ToUInt(sortBehavior) : 0u;
			var order = SortSupport.Sort(m_list, compare, options);
			if (order == null) return this;
			var copy = new List<T>(m_list);
			for (int i = 0; i < order.Count; i++) m_list[i] = copy[order[i]];
			return this;
		}

		public override string toString()
		{
			return join(",");
		}

		// --- helpers the compiled code calls ----------------------------------------------------

		public static VectorEnumeratorStruct GetValueEnumerator(Vector<T> vector)
		{
			return new VectorEnumeratorStruct(vector);
		}

		public VectorEnumeratorStruct GetValueEnumerator()
		{
			return new VectorEnumeratorStruct(this);
		}

		/// <summary>Walks by index, as ActionScript's for each does: the loop may change the list, and what it appends is visited.</summary>
		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < m_list.Count; i++)
				yield return m_list[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>The enumerator the compiler emits for `for each (var v in vector)`.</summary>
		public struct VectorEnumeratorStruct
		{
			private readonly Vector<T> m_vector;
			private int m_index;

			public VectorEnumeratorStruct(Vector<T> vector)
			{
				m_vector = vector;
				m_index = -1;
			}

			public bool MoveNext()
			{
				if (m_vector == null) return false;
				m_index++;
				return m_index < m_vector.m_list.Count;
			}

			public T Current
			{
				get { return m_vector.m_list[m_index]; }
			}
		}

		// --- IList<T> / IList ----------------------------------------------------------------

		T IList<T>.this[int index] { get { return this[index]; } set { this[index] = value; } }
		object IList.this[int index] { get { return this[index]; } set { this[index] = PSConverter.ConvertTo<T>(value); } }
		int ICollection<T>.Count { get { return m_list.Count; } }
		int ICollection.Count { get { return m_list.Count; } }
		bool ICollection<T>.IsReadOnly { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		bool IList.IsFixedSize { get { return m_fixed; } }
		object ICollection.SyncRoot { get { return this; } }
		bool ICollection.IsSynchronized { get { return false; } }
		int IList<T>.IndexOf(T item) { return indexOf(item); }
		int IList.IndexOf(object item) { return item is T ? indexOf((T)item) : -1; }
		void IList<T>.Insert(int index, T item) { insertAt(index, item); }
		void IList.Insert(int index, object item) { insertAt(index, PSConverter.ConvertTo<T>(item)); }
		void IList<T>.RemoveAt(int index) { removeAt(index); }
		void IList.RemoveAt(int index) { removeAt(index); }
		int IList.Add(object value) { push(PSConverter.ConvertTo<T>(value)); return m_list.Count - 1; }
		public void Clear() { CheckFixed(); m_list.Clear(); }
		public bool Contains(T item) { return m_list.Contains(item); }
		bool IList.Contains(object item) { return item is T && m_list.Contains((T)item); }
		public void CopyTo(T[] array, int arrayIndex) { m_list.CopyTo(array, arrayIndex); }
		void ICollection.CopyTo(System.Array array, int index) { ((ICollection)m_list).CopyTo(array, index); }
		public bool Remove(T item) { CheckFixed(); return m_list.Remove(item); }
		void IList.Remove(object value) { if (value is T) Remove((T)value); }
	}

	/// <summary>The global function Vector.&lt;T&gt;(source): a new vector from an Array, a Vector or a list of values.</summary>
	public static class Vector_fn
	{
		public static Vector<T> Vector<T>(object source)
		{
			var result = new Vector<T>();
			if (source == null) return result;
			// Any non-string enumerable is accepted here, where ActionScript's Vector.<T>() throws
			// TypeError for a source that is not an Array or a Vector.
			if (source is IEnumerable && !(source is string))
			{
				foreach (var v in (IEnumerable)source) result.Add(PSConverter.ConvertTo<T>(v));
				return result;
			}
			throw new TypeError("Type Coercion failed: cannot convert " + PSConverter.ToString(source) + " to Vector.<" + typeof(T).Name + ">.");
		}
	}
}
