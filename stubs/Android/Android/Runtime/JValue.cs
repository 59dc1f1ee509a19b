// Stand-in for Android.Runtime.JValue of Mono.Android: one argument of a JNI call (a primitive or an
// object handle). The JNIEnv stand-in takes the arguments and, having no Java SDK to hand them to, drops them.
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
	}
}
