// Stand-in for Java.Lang.Double of Mono.Android (java.lang.Double): holds its value.
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Double", DoNotGenerateAcw = true)]
	public sealed class Double : Number
	{
		readonly double value;

		public Double (double value)
		{
			this.value = value;
		}

		public Double (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override double DoubleValue () { return value; }
		public override float FloatValue () { return (float) value; }
		public override int IntValue () { return (int) value; }
		public override long LongValue () { return (long) value; }

		public override string ToString ()
		{
			// Java's Double.toString prints 1.0 as "1.0", but this invariant .NET formatting
			// prints "1".
			return value.ToString (System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
