// Stand-in for Java.Lang.Enum of Mono.Android: base of the bound Java enums. Their constants are Java
// objects read through the JNIEnv stand-in, so without the SDK's class they come back null.
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract class Enum : Java.Lang.Object
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
