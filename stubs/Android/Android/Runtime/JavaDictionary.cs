// Stand-in for Android.Runtime.JavaDictionary<K,V> of Mono.Android: a java.util.HashMap seen as an
// IDictionary. Here the entries live in this object; its handle is what JNI calls pass (see JNIEnv.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	/// <summary>
	/// Maps keys to values behind a java/util/HashMap registration, but the entries sit in a
	/// managed Dictionary rather than in a Java map reached through JNI. So a dictionary built from
	/// a handle alone starts empty, where Mono.Android's would show the Java map's contents.
	/// </summary>
	[Register ("java/util/HashMap", DoNotGenerateAcw = true)]
	public class JavaDictionary<K, V> : Java.Lang.Object, IDictionary<K, V>
	{
		readonly Dictionary<K, V> items = new Dictionary<K, V> ();

		public JavaDictionary ()
		{
		}

		public JavaDictionary (IDictionary<K, V> items)
		{
			if (items == null)
				throw new ArgumentNullException ("items");
			foreach (var kv in items)
				this.items [kv.Key] = kv.Value;
		}

		public JavaDictionary (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public static IDictionary<K, V> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return null;
			var dict = JNIEnv.PeekPeer (handle) as IDictionary<K, V>;
			return dict ?? new JavaDictionary<K, V> (handle, transfer);
		}

		public static IntPtr ToLocalJniHandle (IDictionary<K, V> dictionary)
		{
			if (dictionary == null)
				return IntPtr.Zero;
			var dict = dictionary as JavaDictionary<K, V>;
			return dict != null ? dict.Handle : JNIEnv.MarkLocal (new JavaDictionary<K, V> (dictionary).Handle);
		}

		public V this [K key] {
			get { return items [key]; }
			set { items [key] = value; }
		}

		public ICollection<K> Keys { get { return items.Keys; } }
		public ICollection<V> Values { get { return items.Values; } }
		public int Count { get { return items.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void Add (K key, V value) { items.Add (key, value); }
		public void Add (KeyValuePair<K, V> item) { items.Add (item.Key, item.Value); }
		public void Clear () { items.Clear (); }
		public bool Contains (KeyValuePair<K, V> item) { return ((ICollection<KeyValuePair<K, V>>) items).Contains (item); }
		public bool ContainsKey (K key) { return items.ContainsKey (key); }
		public void CopyTo (KeyValuePair<K, V>[] array, int arrayIndex) { ((ICollection<KeyValuePair<K, V>>) items).CopyTo (array, arrayIndex); }
		public bool Remove (K key) { return items.Remove (key); }
		public bool Remove (KeyValuePair<K, V> item) { return ((ICollection<KeyValuePair<K, V>>) items).Remove (item); }
		public bool TryGetValue (K key, out V value) { return items.TryGetValue (key, out value); }
		public IEnumerator<KeyValuePair<K, V>> GetEnumerator () { return items.GetEnumerator (); }
		IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator (); }
	}
}
