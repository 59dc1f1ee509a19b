/*
 * Turns Java calls on the OnIapBindListener interface into a .NET delegate call. The constructor
 * creates the matching Java peer object. Each OnBindIapFinished call wraps its integer in
 * IapBindEventArgs and hands it, with the sender saved at construction, to the delegate held in
 * Handler.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnIapBindListener']"
	[Register ("mono/com/samsung/android/sdk/iap/lib/listener/OnIapBindListenerImplementor")]
	internal sealed class IOnIapBindListenerImplementor : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListener
	{
		/// <summary>
		/// True when no delegate is attached, in which case a call from Java does nothing.
		/// </summary>
		internal static bool __IsEmpty (IOnIapBindListenerImplementor value)
		{
			return value.Handler == null;
		}
		public IOnIapBindListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/samsung/android/sdk/iap/lib/listener/OnIapBindListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		private object sender;

		public EventHandler<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IapBindEventArgs> Handler;


		public void OnBindIapFinished (int p0)
		{
			// Reading Handler once into a local means the null check and the call see the same
			// delegate, even if the field changes between them.
			EventHandler<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IapBindEventArgs> __h = Handler;
			if (__h != null)
				__h (sender, new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IapBindEventArgs (p0));
		}
	}
}
