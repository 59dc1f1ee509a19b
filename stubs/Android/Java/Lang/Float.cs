// Stand-in for Java.Lang.Float of Mono.Android (java.lang.Float): a boxed Java float; holds its value.
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Float", DoNotGenerateAcw = true)]
	public sealed class Float : Number
	{
		readonly float value;

		public Float (float value)
		{
			this.value = value;
		}

		public Float (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override double DoubleValue () { return value; }
		public override float FloatValue () { return value; }
		public override int IntValue () { return (int) value; }
		public override long LongValue () { return (long) value; }

		public override string ToString ()
		{
			// Java's Float.toString prints 1f as "1.0", but this invariant .NET formatting prints
			// "1".
			return value.ToString (System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
