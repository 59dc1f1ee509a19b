/*
 * Wraps the Java ItemActivity class as a subclass of the BaseActivity wrapper and adds one
 * overridable method, SucceedBind. It keeps its own class reference, so ThresholdClass and
 * ThresholdType point at this Java class. Its constructor and SucceedBind use the same creation
 * and dispatch rules as BaseActivity.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Activity {
	
	[global::Android.Runtime.Register ("com/samsung/android/sdk/iap/lib/activity/ItemActivity", DoNotGenerateAcw=true)]
	public class ItemActivity : global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.BaseActivity {
		
		/// <summary>
		/// Hides the base class cache, so this class resolves and caches the ItemActivity Java
		/// class on its own.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/activity/ItemActivity", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ItemActivity); }
		}

		/// <summary>
		/// Adopts an existing Java handle; the transfer argument decides who releases the
		/// reference.
		/// </summary>
		protected ItemActivity (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public ItemActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass of ItemActivity gets a Java object of its own registered
				// type. Otherwise the cached ItemActivity constructor ID is used.
				if (GetType () != typeof (ItemActivity)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		
		/// <summary>
		/// Cached delegate that lets Java's succeedBind reach a managed override of SucceedBind.
		/// </summary>
		static Delegate cb_succeedBind;
#pragma warning disable 0169
		static Delegate GetSucceedBindHandler ()
		{
			if (cb_succeedBind == null)
				cb_succeedBind = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SucceedBind);
			return cb_succeedBind;
		}

		/// <summary>
		/// DoNotTransfer keeps the reference with the JNI call while the matching managed wrapper
		/// is found.
		/// </summary>
		static void n_SucceedBind (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.ItemActivity __this = global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Activity.ItemActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SucceedBind ();
		}
#pragma warning restore 0169

		static IntPtr id_succeedBind;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.activity']/class[@name='ItemActivity']/method[@name='succeedBind' and count(parameter)=0]"
		[global::Android.Runtime.Register ("succeedBind", "()V", "GetSucceedBindHandler")]
		protected virtual unsafe void SucceedBind ()
		{
			if (id_succeedBind == IntPtr.Zero)
				id_succeedBind = JNIEnv.GetMethodID (class_ref, "succeedBind", "()V");
			try {

				// When the runtime type is exactly ItemActivity, a virtual Java call is made.
				// Otherwise a non-virtual call runs the Java body, so an override that calls base
				// does not recurse.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_succeedBind);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "succeedBind", "()V"));
			} finally {
			}
		}
		
	}
}
