/*
 * Wraps a Java object implementing OnGetItemListener so .NET code can call it, and routes calls
 * arriving from Java to a managed IOnGetItemListener. Construction checks the handle's Java type
 * and holds the object's runtime class as a global reference until Dispose. OnGetItem resolves the
 * Java method ID once per instance and converts the item list to a Java list for the call. The
 * static n_ method goes the other way, turning raw JNI handles into an ErrorVo and an
 * IList<ItemVo>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnGetItemListener", DoNotGenerateAcw=true)]
	internal class IOnGetItemListenerInvoker : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListener {
		/// <summary>
		/// Resolved once for the type and read only by Validate for its instance check.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/listener/OnGetItemListener");

		IntPtr class_ref;

		/// <summary>
		/// Validate runs as the base constructor's argument, so a handle of the wrong Java type
		/// throws before the base constructor runs.
		/// </summary>
		public IOnGetItemListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference valid only in the current JNI frame, so it
			// is promoted to a global one in class_ref and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListener> (handle, transfer);
		}

		/// <summary>
		/// Returns the handle unchanged when it is an instance of the Java interface; otherwise the
		/// exception names the class actually found.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.samsung.android.sdk.iap.lib.listener.OnGetItemListener"));
			return handle;
		}

		/// <summary>
		/// class_ref is zeroed after release so a second Dispose does not delete the same global
		/// reference again.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnGetItemListenerInvoker); }
		}


		static Delegate cb_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the JNI-callable delegate on the first request and returns that cached instance
		/// afterwards.
		/// </summary>
		static Delegate GetOnGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_Handler ()
		{
			if (cb_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ == null)
				cb_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_);
			return cb_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Handles from Java are borrowed (DoNotTransfer), so the wrappers made here take no
		/// ownership. The list is exposed as an IList&lt;ItemVo&gt; over the Java list.
		/// </summary>
		static void n_OnGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListener __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0 = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo> p1 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnGetItem (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first OnGetItem call on this instance fills it from class_ref.
		/// </summary>
		IntPtr id_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_;
		public void OnGetItem (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::System.Collections.Generic.IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo> p1) {
			// The signature names java.util.ArrayList, so the managed list must be turned into a
			// Java list object before the call.
			if (id_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "onGetItem", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Ljava/util/ArrayList;)V");
			// The item list goes to Java as a new local list reference, released after the call.
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ItemVo>.ToLocalJniHandle (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onGetItem_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}
	}
}
