/*
 * Lets .NET and Java code call each other through a Java listener interface whose single method,
 * onFinishedTracking, receives a ResponseData. The invoker wraps a Java object that implements the
 * interface, so that .NET calls go to Java through JNI. Its static native callback also turns
 * Java's handles into managed objects and passes the call to the managed implementation. The
 * implementor works the other way: it is a Java-visible object whose calls raise a .NET
 * EventHandler, with FinishedEventArgs carrying the response data.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Adjust.Sdk {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.adjust.sdk']/interface[@name='OnFinishedListener']"
	[Register ("com/adjust/sdk/OnFinishedListener", DoNotGenerateAcw=true)]
	internal class IOnFinishedListenerInvoker : Java.Lang.Object, IOnFinishedListener {

		/// <summary>
		/// The interface's class reference is looked up once per type; Validate checks each wrapped
		/// handle against it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/adjust/sdk/OnFinishedListener");
		IntPtr class_ref;

		public IOnFinishedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that stops being valid once the current
			// native frame ends, so it is turned into a global reference and the local one is
			// freed; Dispose releases the global reference.
			var lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		public static new IOnFinishedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IOnFinishedListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Throws before the base constructor takes ownership of a handle that does not
			// implement the interface.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.adjust.sdk.OnFinishedListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing the field keeps a second Dispose call from deleting the same global
			// reference twice.
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IOnFinishedListenerInvoker); }
		}


#pragma warning disable 0169
		static Delegate cb_onFinishedTracking_Lcom_adjust_sdk_ResponseData_;
#pragma warning restore 0169
		IntPtr id_onFinishedTracking_Lcom_adjust_sdk_ResponseData_;
		static Delegate GetOnFinishedTracking_Lcom_adjust_sdk_ResponseData_Handler ()
		{
			// The delegate is built on first use and cached in a static field, so every later
			// request returns the same instance.
			if (cb_onFinishedTracking_Lcom_adjust_sdk_ResponseData_ == null)
				cb_onFinishedTracking_Lcom_adjust_sdk_ResponseData_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFinishedTracking_Lcom_adjust_sdk_ResponseData_);
			return cb_onFinishedTracking_Lcom_adjust_sdk_ResponseData_;
		}

		/// <summary>
		/// Both handles are borrowed from Java (DoNotTransfer), so the managed wrappers do not take
		/// ownership of them.
		/// </summary>
		static void n_OnFinishedTracking_Lcom_adjust_sdk_ResponseData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Adjust.Sdk.IOnFinishedListener __this = Java.Lang.Object.GetObject<Com.Adjust.Sdk.IOnFinishedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Com.Adjust.Sdk.ResponseData p0 = Java.Lang.Object.GetObject<Com.Adjust.Sdk.ResponseData> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnFinishedTracking (p0);
		}

		public void OnFinishedTracking (Com.Adjust.Sdk.ResponseData p0)
		{
			// The method ID is resolved on the first call and cached for later calls on this
			// instance.
			if (id_onFinishedTracking_Lcom_adjust_sdk_ResponseData_ == IntPtr.Zero)
				id_onFinishedTracking_Lcom_adjust_sdk_ResponseData_ = JNIEnv.GetMethodID (class_ref, "onFinishedTracking", "(Lcom/adjust/sdk/ResponseData;)V");
			JNIEnv.CallVoidMethod (Handle, id_onFinishedTracking_Lcom_adjust_sdk_ResponseData_, new JValue (p0));
		}

	}

	public class FinishedEventArgs : global::System.EventArgs {

		public FinishedEventArgs (Com.Adjust.Sdk.ResponseData p0)
		{
			this.p0 = p0;
		}

		Com.Adjust.Sdk.ResponseData p0;
		public Com.Adjust.Sdk.ResponseData P0 {
			get { return p0; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/adjust/sdk/OnFinishedListenerImplementor")]
	internal sealed class IOnFinishedListenerImplementor : global::Java.Lang.Object, global::Com.Adjust.Sdk.IOnFinishedListener {

		object sender;
		public EventHandler<FinishedEventArgs> Handler;

		public IOnFinishedListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/adjust/sdk/OnFinishedListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// StartCreateInstance only allocates the Java object; this call runs its no-argument
			// constructor once the managed peer is bound to the handle.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) (this)).Handle, "()V");
			this.sender = sender;
		}


		public void OnFinishedTracking (global::Com.Adjust.Sdk.ResponseData p0)
		{
			// Copying the handler to a local means an unsubscribe between the null check and the
			// call cannot cause a null invocation.
			EventHandler<FinishedEventArgs> __h = Handler;
			if (__h != null)
				__h (sender, new FinishedEventArgs (p0));
		}

		internal static bool __IsEmpty (IOnFinishedListenerImplementor value)
		{
			// Reports true once every handler has been removed.
			return value.Handler == null;
		}
	}
}
