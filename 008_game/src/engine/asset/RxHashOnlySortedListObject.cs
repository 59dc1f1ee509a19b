using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript.DynamicRuntime;

namespace engine.asset
{
	/// <summary>
	/// Compact replacement for a name-to-value object: it keeps only a 32-bit hash of each name,
	/// in a sorted list searched by halving, next to the value. Lookups, membership tests and
	/// writes by name work as on the object it replaces; the names themselves are not kept, so
	/// the keys cannot be listed, and two names with the same hash share one entry.
	/// </summary>
	public class RxHashOnlySortedListObject : IDictionary
	{
		private int[] m_hashes = new int[0];
		private object[] m_values = new object[0];
		private int m_count;

		public RxHashOnlySortedListObject()
		{
		}

		/// <summary>
		/// Builds the compact form of every name and value of source. Null gives null.
		/// </summary>
		public static object From(object source)
		{
			if (source == null)
			{
				return null;
			}
			RxHashOnlySortedListObject result = new RxHashOnlySortedListObject();
			IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(source);
			while (keys.MoveNext())
			{
				object key = keys.Current;
				result[key] = PlayScript.Dynamic.GetIndex(source, key);
			}
			return result;
		}

		/// <summary>
		/// FNV-1a over the UTF-16 code units of the name, so the hash is the same on every run.
		/// </summary>
		private static int Hash(object key)
		{
			string name = PSConverter.ToString(key) ?? "null";
			uint hash = 2166136261;
			for (int i = 0; i < name.Length; i++)
			{
				hash ^= name[i];
				hash *= 16777619;
			}
			return (int)hash;
		}

		private int Find(int hash)
		{
			return System.Array.BinarySearch(m_hashes, 0, m_count, hash);
		}

		public object this[object key]
		{
			get
			{
				int index = Find(Hash(key));
				return index >= 0 ? m_values[index] : null;
			}
			set
			{
				int hash = Hash(key);
				int index = Find(hash);
				if (index >= 0)
				{
					m_values[index] = value;
					return;
				}
				index = ~index;
				if (m_count == m_hashes.Length)
				{
					int capacity = m_count == 0 ? 8 : m_count * 2;
					System.Array.Resize(ref m_hashes, capacity);
					System.Array.Resize(ref m_values, capacity);
				}
				System.Array.Copy(m_hashes, index, m_hashes, index + 1, m_count - index);
				System.Array.Copy(m_values, index, m_values, index + 1, m_count - index);
				m_hashes[index] = hash;
				m_values[index] = value;
				m_count++;
			}
		}

		public bool Contains(object key)
		{
			return Find(Hash(key)) >= 0;
		}

		public void Add(object key, object value)
		{
			this[key] = value;
		}

		public void Remove(object key)
		{
			int index = Find(Hash(key));
			if (index >= 0)
			{
				System.Array.Copy(m_hashes, index + 1, m_hashes, index, m_count - index - 1);
				System.Array.Copy(m_values, index + 1, m_values, index, m_count - index - 1);
				m_count--;
				m_values[m_count] = null;
			}
		}

		public void Clear()
		{
			m_hashes = new int[0];
			m_values = new object[0];
			m_count = 0;
		}

		public int Count
		{
			get { return m_count; }
		}

		/// <summary>
		/// Empty: only hashes are kept.
		/// </summary>
		public ICollection Keys
		{
			get { return new object[0]; }
		}

		public ICollection Values
		{
			get
			{
				object[] values = new object[m_count];
				System.Array.Copy(m_values, values, m_count);
				return values;
			}
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public void CopyTo(System.Array array, int index)
		{
			for (int i = 0; i < m_count; i++)
			{
				array.SetValue(new DictionaryEntry(m_hashes[i], m_values[i]), index + i);
			}
		}

		/// <summary>
		/// Entries carry the hash in place of the name.
		/// </summary>
		public IDictionaryEnumerator GetEnumerator()
		{
			Hashtable entries = new Hashtable();
			for (int i = 0; i < m_count; i++)
			{
				entries[m_hashes[i]] = m_values[i];
			}
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
