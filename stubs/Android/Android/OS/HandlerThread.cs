// Stand-in for Android.OS.HandlerThread of Mono.Android (android.os.HandlerThread): a Java thread with a looper.
using System;
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/HandlerThread", DoNotGenerateAcw = true)]
	public class HandlerThread : Java.Lang.Thread
	{
		protected HandlerThread (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
