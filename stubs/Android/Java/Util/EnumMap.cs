// Stand-in for Java.Util.EnumMap of Mono.Android (java.util.EnumMap); bindings only pass it through.
using System;
using Android.Runtime;

namespace Java.Util
{
	[Register ("java/util/EnumMap", DoNotGenerateAcw = true)]
	public class EnumMap : Java.Lang.Object
	{
		protected EnumMap (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
