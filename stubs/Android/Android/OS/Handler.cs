// Stand-in for Android.OS.Handler of Mono.Android (android.os.Handler).
using System;
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/Handler", DoNotGenerateAcw = true)]
	public class Handler : Java.Lang.Object
	{
		/// <summary>
		/// Unlike Mono.Android's, creates no Java handler.
		/// </summary>
		public Handler ()
		{
		}

		protected Handler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
