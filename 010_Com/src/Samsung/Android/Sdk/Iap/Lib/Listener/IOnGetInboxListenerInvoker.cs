/*
 * Lets a Java object implementing OnGetInboxListener be used from C#, and lets Java call a C#
 * implementation. Calls from Java arrive through the handler delegate named in the interface's
 * Register attribute. That handler wraps the native this and its arguments without taking
 * ownership and calls OnGetItemInbox on the managed listener. Calls from C# go the other way,
 * through a JNI call on the Java object. The constructor checks the handle's type and keeps a
 * global reference to its runtime class, which Dispose releases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {
	/// <summary>
	/// Wraps a Java object that implements OnGetInboxListener so C# code can hold it as
	/// IOnGetInboxListener.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnGetInboxListener", DoNotGenerateAcw=true)]
	internal class IOnGetInboxListenerInvoker : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListener {
		/// <summary>
		/// The interface class, loaded once for the type and used only to check incoming handles.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/listener/OnGetInboxListener");

		IntPtr class_ref;

		/// <summary>
		/// Validate runs as the base constructor argument, so a handle of the wrong type throws
		/// InvalidCastException before any wrapper is built.
		/// </summary>
		public IOnGetInboxListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// The class from GetObjectClass is a local reference that would not outlive the
			// current JNI frame, so it is kept as a global one and the local is freed.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.samsung.android.sdk.iap.lib.listener.OnGetInboxListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing after the delete lets Dispose run more than once without releasing the same
			// global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnGetInboxListenerInvoker); }
		}

		static Delegate cb_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetOnGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_Handler ()
		{
			if (cb_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ == null)
				cb_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_);
			return cb_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Entry point called from Java; both arguments are borrowed (DoNotTransfer).
		/// </summary>
		static void n_OnGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListener __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0 = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The Java ArrayList is wrapped rather than converted, so the listener reads Java's
			// list through IList.
			global::System.Collections.Generic.IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> p1 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnGetItemInbox (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached per instance because it is resolved against this object's own class_ref.
		/// </summary>
		IntPtr id_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_;
		public unsafe void OnGetItemInbox (global::Com.Samsung.Android.Sdk.Iap.Lib.VO.ErrorVo p0, global::System.Collections.Generic.IList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo> p1)
		{
			if (id_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "onGetItemInbox", "(Lcom/samsung/android/sdk/iap/lib/vo/ErrorVo;Ljava/util/ArrayList;)V");
			// The managed list goes to Java as a new local list reference, released after the call.
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Com.Samsung.Android.Sdk.Iap.Lib.VO.InboxVo>.ToLocalJniHandle (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onGetItemInbox_Lcom_samsung_android_sdk_iap_lib_vo_ErrorVo_Ljava_util_ArrayList_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}
	}
}
