// Stand-in for Java.Lang.Integer of Mono.Android (java.lang.Integer): a boxed Java int; holds its value.
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Integer", DoNotGenerateAcw = true)]
	public sealed class Integer : Number
	{
		readonly int value;

		public Integer (int value)
		{
			this.value = value;
		}

		/// <summary>
		/// Here a wrapped Integer's value is always 0, while Mono.Android reads it from the Java
		/// object.
		/// </summary>
		public Integer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override double DoubleValue () { return value; }
		public override float FloatValue () { return value; }
		public override int IntValue () { return value; }
		public override long LongValue () { return value; }

		public override string ToString ()
		{
			return value.ToString (System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
