// Stand-in for Java.Lang.Thread of Mono.Android (java.lang.Thread), base of Android.OS.HandlerThread.
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Thread", DoNotGenerateAcw = true)]
	public class Thread : Java.Lang.Object, IRunnable
	{
		public Thread ()
		{
		}

		protected Thread (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public virtual void Run ()
		{
		}
	}
}
