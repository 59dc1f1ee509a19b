/*
 * Bridges Java calls on the no-argument OnInitIapListener interface to a .NET EventHandler: each
 * OnSucceedInitIap call invokes Handler with the stored sender and a new empty EventArgs.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnInitIapListener']"
	[Register ("mono/com/samsung/android/sdk/iap/lib/listener/OnInitIapListenerImplementor")]
	internal sealed class IOnInitIapListenerImplementor : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener
	{
		internal static bool __IsEmpty (IOnInitIapListenerImplementor value)
		{
			return value.Handler == null;
		}
		/// <summary>
		/// Creation has two steps: StartCreateInstance yields a local handle that the base object
		/// takes over (TransferLocalRef), and FinishCreateInstance completes it with the "()V"
		/// constructor signature before sender is stored.
		/// </summary>
		public IOnInitIapListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/samsung/android/sdk/iap/lib/listener/OnInitIapListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		private object sender;

		public EventHandler Handler;

		public void OnSucceedInitIap ()
		{
			// If no delegate is attached, the call from Java is silently dropped.
			EventHandler __h = Handler;
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}
	}
}
