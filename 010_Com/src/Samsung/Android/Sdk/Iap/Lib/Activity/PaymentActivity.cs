/*
 * Binds a Java activity class into .NET so that managed code can create it and call two of its
 * Java methods, and Java can call back into managed overrides. The class reference and method IDs
 * are looked up on first use and kept in static fields. Calls from Java enter through the static
 * n_ methods, whose delegates come from the handler getters named in each Register attribute.
 * Those methods find the managed wrapper and call its virtual method, which in turn calls the Java
 * implementation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Activity {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='PaymentActivity']"
	[global::Android.Runtime.Register ("com/samsung/android/sdk/iap/lib/activity/PaymentActivity", DoNotGenerateAcw=true)]
	public class PaymentActivity : global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnInitIapListener {
		/// <summary>
		/// Filled in by FindClass on the first read of class_ref and reused after that.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/activity/PaymentActivity", ref java_class_handle);
			}
		}

		/// <summary>
		/// This and ThresholdType let the method wrappers tell this exact class apart from a
		/// managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (PaymentActivity); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes over the JNI
		/// reference.
		/// </summary>
		protected PaymentActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='PaymentActivity']/constructor[@name='PaymentActivity' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public PaymentActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when the Java side created the object, so no second Java
			// instance is made.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// A managed subclass needs the Java type generated for it, so that Java calls
				// reach its overrides.
				if (GetType () != typeof (PaymentActivity)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The constructor ID is looked up once and cached across instances.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		static Delegate cb_onSucceedInitIap;
		static IntPtr id_onSucceedInitIap;
#pragma warning disable 0169
		static Delegate GetOnSucceedInitIapHandler ()
		{
			// The delegate is built once and kept in a static field, so each later registration
			// reuses it.
			if (cb_onSucceedInitIap == null)
				cb_onSucceedInitIap = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnSucceedInitIap);
			return cb_onSucceedInitIap;
		}

		static void n_OnSucceedInitIap (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer: the reference belongs to this JNI call, so the wrapper must not
			// release it.
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.PaymentActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.PaymentActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnSucceedInitIap ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='PaymentActivity']/method[@name='onSucceedInitIap' and count(parameter)=0]"
		[Register ("onSucceedInitIap", "()V", "GetOnSucceedInitIapHandler")]
		public virtual unsafe void OnSucceedInitIap ()
		{
			if (id_onSucceedInitIap == IntPtr.Zero)
				id_onSucceedInitIap = JNIEnv.GetMethodID (class_ref, "onSucceedInitIap", "()V");
			try {
				// A subclass gets a nonvirtual call to this class's Java method. A virtual call
				// would reach the subclass's Java override, which forwards back to the managed
				// override, so an override that calls base would recurse.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onSucceedInitIap);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onSucceedInitIap", "()V"));
			} finally {
			}
		}

		static Delegate cb_succeedBind;
		static IntPtr id_succeedBind;
#pragma warning disable 0169
		static Delegate GetSucceedBindHandler ()
		{
			if (cb_succeedBind == null)
				cb_succeedBind = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SucceedBind);
			return cb_succeedBind;
		}

		static void n_SucceedBind (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.PaymentActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.PaymentActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SucceedBind ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='PaymentActivity']/method[@name='succeedBind' and count(parameter)=0]"
		[Register ("succeedBind", "()V", "GetSucceedBindHandler")]
		protected virtual unsafe void SucceedBind ()
		{
			if (id_succeedBind == IntPtr.Zero)
				id_succeedBind = JNIEnv.GetMethodID (class_ref, "succeedBind", "()V");
			try {
				// Same dispatch rule as OnSucceedInitIap: a virtual call for this exact type,
				// otherwise a nonvirtual call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_succeedBind);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "succeedBind", "()V"));
			} finally {
			}
		}

	}
}
