/*
 * Wraps a Java OnInitIapListener so managed code can call onSucceedInitIap on it, and forwards the
 * same call from Java to the managed object found for the Java instance. Setup and teardown match
 * the other listener wrappers: a type check in Validate, a global class reference held from
 * construction until Dispose, a static delegate built on demand, and a per-instance method ID
 * looked up on the first call.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnInitIapListener", DoNotGenerateAcw=true)]
	internal class IOnInitIapListenerInvoker : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener {
		/// <summary>
		/// Used by Validate to reject handles that are not OnInitIapListener instances.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/listener/OnInitIapListener");

		IntPtr class_ref;

		public IOnInitIapListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.samsung.android.sdk.iap.lib.listener.OnInitIapListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing after the delete leaves later Dispose calls nothing to free.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnInitIapListenerInvoker); }
		}


		static Delegate cb_onSucceedInitIap;
#pragma warning disable 0169
		static Delegate GetOnSucceedInitIapHandler ()
		{
			if (cb_onSucceedInitIap == null)
				cb_onSucceedInitIap = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnSucceedInitIap);
			return cb_onSucceedInitIap;
		}

		/// <summary>
		/// The call carries no arguments, so only the target object has to be resolved before
		/// forwarding.
		/// </summary>
		static void n_OnSucceedInitIap (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnSucceedInitIap ();
		}
#pragma warning restore 0169

		IntPtr id_onSucceedInitIap;
		public void OnSucceedInitIap () {
			// With the ()V signature, the call needs no JValue arguments.
			if (id_onSucceedInitIap == IntPtr.Zero)
				id_onSucceedInitIap = JNIEnv.GetMethodID (class_ref, "onSucceedInitIap", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSucceedInitIap);
		}

	}
}
