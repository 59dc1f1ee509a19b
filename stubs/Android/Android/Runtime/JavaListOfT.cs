// Stand-in for Android.Runtime.JavaList<T> of Mono.Android: a java.util.ArrayList of T seen as an IList<T>.
// The items live in this object (see JavaList.cs); its handle is what JNI calls pass. An item held as a Java object's
// handle is seen as its managed peer of type T.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	/// <summary>A java.util.List of T seen as an IList&lt;T&gt;.</summary>
	[Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
	public class JavaList<T> : JavaList, IList<T>
	{
		public JavaList ()
		{
		}

		public JavaList (IEnumerable<T> items) : base (items)
		{
		}

		public JavaList (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public static new IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return null;
			var list = JNIEnv.PeekPeer (handle);
			if (list is IList<T>)
				return (IList<T>) list;
			var result = new JavaList<T> (handle, transfer);
			if (list is IList) {
				foreach (var item in (IList) list)
					result.items.Add (item is IntPtr ? Java.Lang.Object.GetObject ((IntPtr) item, JniHandleOwnership.DoNotTransfer, typeof (T)) : item);
			}
			return result;
		}

		public static IntPtr ToLocalJniHandle (IList<T> items)
		{
			if (items == null)
				return IntPtr.Zero;
			var list = items as JavaList<T>;
			return list != null ? list.Handle : JNIEnv.MarkLocal (new JavaList<T> (items).Handle);
		}

		public new T this [int index] {
			get { return (T) items [index]; }
			set { items [index] = value; }
		}

		public void Add (T item) { items.Add (item); }
		public bool Contains (T item) { return items.Contains (item); }
		public int IndexOf (T item) { return items.IndexOf (item); }
		public void Insert (int index, T item) { items.Insert (index, item); }
		public bool Remove (T item) { return items.Remove (item); }

		public void CopyTo (T[] array, int arrayIndex)
		{
			for (int i = 0; i < items.Count; i++)
				array [arrayIndex + i] = (T) items [i];
		}

		public new IEnumerator<T> GetEnumerator ()
		{
			foreach (var item in items)
				yield return (T) item;
		}
	}
}
