// Stand-in for Android.Runtime.JavaList of Mono.Android: a java.util.ArrayList seen as an IList. Here the
// list's items live in this object; its handle is what JNI calls pass (see JNIEnv.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	/// <summary>
	/// Holds items behind a java/util/ArrayList registration, but the items sit in a managed List
	/// rather than in a Java list reached through JNI. So a list built from a handle alone starts
	/// empty, where Mono.Android's would show the Java list's contents.
	/// </summary>
	[Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
	public class JavaList : Java.Lang.Object, IList
	{
		internal readonly List<object> items = new List<object> ();

		public JavaList ()
		{
		}

		public JavaList (IEnumerable items)
		{
			if (items == null)
				throw new ArgumentNullException ("items");
			foreach (var item in items)
				this.items.Add (item);
		}

		public JavaList (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public static IList FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return null;
			var list = JNIEnv.PeekPeer (handle) as IList;
			return list ?? new JavaList (handle, transfer);
		}

		public static IntPtr ToLocalJniHandle (IList items)
		{
			if (items == null)
				return IntPtr.Zero;
			var list = items as JavaList;
			return list != null ? list.Handle : JNIEnv.MarkLocal (new JavaList (items).Handle);
		}

		public object this [int index] {
			get { return items [index]; }
			set { items [index] = value; }
		}

		public int Count { get { return items.Count; } }
		public bool IsFixedSize { get { return false; } }
		public bool IsReadOnly { get { return false; } }
		public bool IsSynchronized { get { return false; } }
		public object SyncRoot { get { return items; } }

		public int Add (object item) { items.Add (item); return items.Count - 1; }
		public void Clear () { items.Clear (); }
		public bool Contains (object item) { return items.Contains (item); }
		public int IndexOf (object item) { return items.IndexOf (item); }
		public void Insert (int index, object item) { items.Insert (index, item); }
		public void Remove (object item) { items.Remove (item); }
		public void RemoveAt (int index) { items.RemoveAt (index); }
		public void CopyTo (Array array, int index) { ((ICollection) items).CopyTo (array, index); }
		public IEnumerator GetEnumerator () { return items.GetEnumerator (); }
	}
}
