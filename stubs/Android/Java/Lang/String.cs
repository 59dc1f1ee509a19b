// Stand-in for Java.Lang.String of Mono.Android: a java.lang.String; the JNIEnv stand-in holds its text.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/String", DoNotGenerateAcw = true)]
	public sealed class String : Java.Lang.Object, ICharSequence
	{
		readonly string value;

		/// <summary>
		/// The transfer argument is ignored: the handle is always wrapped as DoNotTransfer, whereas
		/// Mono.Android takes ownership as transfer says.
		/// </summary>
		public String (IntPtr handle, JniHandleOwnership transfer) : base (handle, JniHandleOwnership.DoNotTransfer)
		{
			value = JNIEnv.GetString (handle, JniHandleOwnership.DoNotTransfer) ?? "";
		}

		public String (string value) : base (JNIEnv.NewString (value ?? ""), JniHandleOwnership.TransferLocalRef)
		{
			this.value = value ?? "";
		}

		public char CharAt (int index)
		{
			return value [index];
		}

		public int Length ()
		{
			return value.Length;
		}

		public ICharSequence SubSequenceFormatted (int start, int end)
		{
			return new String (value.Substring (start, end - start));
		}

		public override string ToString ()
		{
			return value;
		}

		public IEnumerator<char> GetEnumerator ()
		{
			return value.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}
}
