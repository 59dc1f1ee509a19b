/*
 * Declares the managed form of a Java callback interface with one Bundle-taking method, plus an
 * invoker that wraps a Java object implementing it. Calls from .NET go through ResponseCallback
 * and AsBinder, which look up and cache JNI method IDs against a global class reference held per
 * instance. Calls from Java arrive at the static n_ handlers, whose delegates are created once and
 * cached; they find the managed object for the Java handle and call its method. The class
 * reference lives from construction until Dispose.
 */
using System;
using Android.Runtime;

namespace Com.Sec.Android.Iap {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPServiceCallback']"
	[Register ("com/sec/android/iap/IAPServiceCallback", "", "Com.Sec.Android.Iap.IAPServiceCallbackInvoker")]
	public interface IAPServiceCallback : global::Android.OS.IInterface, global::Android.Runtime.IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sec.android.iap']/interface[@name='IAPServiceCallback']/method[@name='responseCallback' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		[Register ("responseCallback", "(Landroid/os/Bundle;)V", "GetResponseCallback_Landroid_os_Bundle_Handler:Com.Sec.Android.Iap.IAPServiceCallbackInvoker, SamsungIAPHelperBinding")]
		void ResponseCallback (global::Android.OS.Bundle p0);
	}

	/// <summary>
	/// DoNotGenerateAcw stops the build from generating a Java callable wrapper, because the named
	/// Java type already exists.
	/// </summary>
	[Register ("com/sec/android/iap/IAPServiceCallback", DoNotGenerateAcw=true)]
	internal class IAPServiceCallbackInvoker : global::Java.Lang.Object, IAPServiceCallback {

		/// <summary>
		/// Resolved once when the type is initialized, and used only by Validate to check instance
		/// types.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/sec/android/iap/IAPServiceCallback");

		/// <summary>
		/// Global reference to the runtime class of the wrapped object. It is created in the
		/// constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static IAPServiceCallback GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Sec.Android.Iap.IAPServiceCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle, so a Java object of another class
		/// fails with InvalidCastException instead of being wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.sec.android.iap.IAPServiceCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete means a second Dispose skips DeleteGlobalRef.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IAPServiceCallbackInvoker); }
		}

		public IAPServiceCallbackInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Stores the object's actual class rather than the interface class. The local
			// reference from GetObjectClass is deleted once it has been promoted to a global
			// reference.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_responseCallback_Landroid_os_Bundle_;
#pragma warning disable 0169
		/// <summary>
		/// The runtime reaches this method by the name given in the interface method's Register
		/// attribute. The delegate is built once and reused.
		/// </summary>
		static Delegate GetResponseCallback_Landroid_os_Bundle_Handler ()
		{
			if (cb_responseCallback_Landroid_os_Bundle_ == null)
				cb_responseCallback_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ResponseCallback_Landroid_os_Bundle_);
			return cb_responseCallback_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Entry point for calls from Java. Both handles are borrowed with DoNotTransfer, so the
		/// Java side keeps ownership of the references.
		/// </summary>
		static void n_ResponseCallback_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Sec.Android.Iap.IAPServiceCallback __this = global::Java.Lang.Object.GetObject<Com.Sec.Android.Iap.IAPServiceCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ResponseCallback (p0);
		}
#pragma warning restore 0169

		IntPtr id_responseCallback_Landroid_os_Bundle_;
		public void ResponseCallback (global::Android.OS.Bundle p0)
		{
			// The method ID is looked up on the first call and then cached for this instance.
			if (id_responseCallback_Landroid_os_Bundle_ == IntPtr.Zero)
				id_responseCallback_Landroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "responseCallback", "(Landroid/os/Bundle;)V");
			try {

				// When this object is exactly the invoker type, a virtual call dispatches on the
				// Java object. For any subclass, the call goes nonvirtually to ThresholdClass,
				// which is the class captured at construction.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_responseCallback_Landroid_os_Bundle_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, id_responseCallback_Landroid_os_Bundle_, new JValue (p0));
			} finally {
			}
		}

		static Delegate cb_asBinder;
#pragma warning disable 0169
		static Delegate GetAsBinderHandler ()
		{
			if (cb_asBinder == null)
				cb_asBinder = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_AsBinder);
			return cb_asBinder;
		}

		static IntPtr n_AsBinder (IntPtr jnienv, IntPtr native__this)
		{
			Com.Sec.Android.Iap.IAPServiceCallback __this = global::Java.Lang.Object.GetObject<Com.Sec.Android.Iap.IAPServiceCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands the Java caller a local reference to the binder.
			return JNIEnv.ToLocalJniHandle (__this.AsBinder ());
		}
#pragma warning restore 0169

		IntPtr id_asBinder;
		public global::Android.OS.IBinder AsBinder ()
		{
			if (id_asBinder == IntPtr.Zero)
				id_asBinder = JNIEnv.GetMethodID (class_ref, "asBinder", "()Landroid/os/IBinder;");
			try {
				 // CallObjectMethod returns a local reference, and TransferLocalRef passes its
				 // ownership to the wrapper that GetObject produces.
				 return global::Java.Lang.Object.GetObject<global::Android.OS.IBinder> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_asBinder), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
