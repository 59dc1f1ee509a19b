/*
 * Connects managed code to a Java OnPaymentListener in both directions. OnPayment sends an ErrorVo
 * and a PurchaseVo to the wrapped Java object. The static n_ method receives the same pair from
 * Java, turns each raw handle into its managed wrapper, and calls the managed listener.
 * Construction rejects handles that are not OnPaymentListener instances and keeps the runtime
 * class as a global reference until Dispose.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnPaymentListener", DoNotGenerateAcw=true)]
	internal class IOnPaymentListenerInvoker : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener {
		/// <summary>
		/// Fetched once for the type; only the instance check in Validate reads it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/listener/OnPaymentListener");

		IntPtr class_ref;

		public IOnPaymentListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass gives a local reference that would lapse with the current JNI frame,
			// so a global copy is stored and the local one is deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener> (handle, transfer);
		}

		/// <summary>
		/// Any handle that is not an instance of the Java interface causes an InvalidCastException
		/// naming its real class; a matching handle is returned as is.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.samsung.android.sdk.iap.lib.listener.OnPaymentListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Hands the global class reference from class_ref to the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnPaymentListenerInvoker); }
		}


		static Delegate cb_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is built only on the first request; later requests return the stored one.
		/// </summary>
		static Delegate GetOnPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_Handler ()
		{
			if (cb_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ == null)
				cb_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_);
			return cb_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_;
		}

		/// <summary>
		/// Both object arguments are wrapped with DoNotTransfer, so the references stay owned by
		/// the Java caller. They reach OnPayment in the order Java gave them.
		/// </summary>
		static void n_OnPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0 = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p1 = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPayment (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_;
		public void OnPayment (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::Com.Samsung.Android.Sdk.Iap.Lib.VO.PurchaseVo p1) {
			// Cached after the first lookup, so later calls on this instance skip GetMethodID.
			if (id_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ == IntPtr.Zero)
				id_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_ = JNIEnv.GetMethodID (class_ref, "onPayment", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Lcom/samsung/android/sdk/iap/lib/vo/PurchaseVo;)V");
			// Unlike the item list in OnGetItem, both objects go to Java as JValue arguments with
			// no conversion, so nothing is deleted after the call.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPayment_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Lcom_samsung_android_sdk_iap_lib_vo_PurchaseVo_, new JValue (p0), new JValue (p1));
		}
	}
}
