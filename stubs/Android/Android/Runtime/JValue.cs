// Stand-in for Android.Runtime.JValue of Mono.Android: one argument of a JNI call (a primitive or an
// object handle). The JNIEnv stand-in hands them to the Java classes and managed peers that answer calls, and else drops them.
using System;

namespace Android.Runtime
{
	public struct JValue
	{
		readonly long j;
		readonly double d;
		readonly IntPtr l;

		public JValue (bool value) : this () { j = value ? 1 : 0; }
		public JValue (sbyte value) : this () { j = value; }
		public JValue (char value) : this () { j = value; }
		public JValue (short value) : this () { j = value; }
		public JValue (int value) : this () { j = value; }
		public JValue (long value) : this () { j = value; }
		public JValue (float value) : this () { d = value; }
		public JValue (double value) : this () { d = value; }
		public JValue (IntPtr value) : this () { l = value; }
		public JValue (IJavaObject value) : this () { l = value == null ? IntPtr.Zero : value.Handle; }

		/// <summary>The argument as a value of type (a handle for IntPtr).</summary>
		internal object As (Type type)
		{
			if (type == typeof (IntPtr))
				return l;
			if (type == typeof (bool))
				return j != 0;
			if (type == typeof (float) || type == typeof (double))
				return Convert.ChangeType (d, type);
			return Convert.ChangeType (j, type);
		}

		internal IntPtr Handle {
			get { return l; }
		}
	}
}
