/*
 * Lets Java deliver OnPaymentListener callbacks to .NET code. The Java peer created in the
 * constructor receives OnPayment. The ErrorVo and PurchaseVo it gets are packed unchanged, in that
 * order, into PaymentEventArgs P0 and P1 and passed with the stored sender to Handler.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.listener']/interface[@name='OnPaymentListener']"
	[Register ("mono/com/samsung/android/sdk/iap/lib/listener/OnPaymentListenerImplementor")]
	internal sealed class IOnPaymentListenerImplementor : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener
	{
		/// <summary>
		/// A null Handler makes this report empty, and OnPayment then raises nothing.
		/// </summary>
		internal static bool __IsEmpty (IOnPaymentListenerImplementor value)
		{
			return value.Handler == null;
		}
		public IOnPaymentListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/samsung/android/sdk/iap/lib/listener/OnPaymentListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		private object sender;

		public EventHandler<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.PaymentEventArgs> Handler;


		public void OnPayment (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p1)
		{
			// The local copy keeps the checked delegate and the invoked delegate the same.
			EventHandler<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.PaymentEventArgs> __h = Handler;
			if (__h != null)
				__h (sender, new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.PaymentEventArgs (p0, p1));
		}
	}
}
