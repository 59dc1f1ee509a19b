// Stand-in for Android.Content.BroadcastReceiver of Mono.Android (android.content.BroadcastReceiver).
using System;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		/// <summary>
		/// Empty here, unlike Mono.Android, whose constructor creates the Java receiver.
		/// </summary>
		protected BroadcastReceiver ()
		{
		}

		protected BroadcastReceiver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public abstract void OnReceive (Context context, Intent intent);
	}
}
