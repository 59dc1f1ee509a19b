/*
 * Wraps a Java OnIapBindListener for managed callers and forwards Java calls of onBindIapFinished
 * to a managed IOnIapBindListener. The constructor checks the handle's type and keeps the runtime
 * class as a global reference, which Dispose releases. OnBindIapFinished resolves the (I)V method
 * ID once per instance and passes the int straight through as a JValue.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Listener {
	[global::Android.Runtime.RegisterAttribute ("com/samsung/android/sdk/iap/lib/listener/OnIapBindListener", DoNotGenerateAcw=true)]
	internal class IOnIapBindListenerInvoker : global::Java.Lang.Object, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListener {
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/listener/OnIapBindListener");

		IntPtr class_ref;

		/// <summary>
		/// If Validate throws, the base constructor never runs and no class reference is taken.
		/// </summary>
		public IOnIapBindListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.samsung.android.sdk.iap.lib.listener.OnIapBindListener"));
			return handle;
		}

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
			get { return typeof (IOnIapBindListenerInvoker); }
		}


		static Delegate cb_onBindIapFinished_I;
#pragma warning disable 0169
		/// <summary>
		/// Created on the first request and cached in cb_onBindIapFinished_I for later ones.
		/// </summary>
		static Delegate GetOnBindIapFinished_IHandler ()
		{
			if (cb_onBindIapFinished_I == null)
				cb_onBindIapFinished_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnBindIapFinished_I);
			return cb_onBindIapFinished_I;
		}

		/// <summary>
		/// native__this is looked up without taking ownership; the int arrives as a plain value and
		/// needs no conversion.
		/// </summary>
		static void n_OnBindIapFinished_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListener __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnIapBindListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnBindIapFinished (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBindIapFinished_I;
		public void OnBindIapFinished (int p0) {
			if (id_onBindIapFinished_I == IntPtr.Zero)
				id_onBindIapFinished_I = JNIEnv.GetMethodID (class_ref, "onBindIapFinished", "(I)V");
			// The int is passed by value, so no reference has to be freed after the call.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onBindIapFinished_I, new JValue (p0));
		}
	}
}
