/*
 * Binds the Java interface com.adjust.sdk.IRequestHandler in both directions. A C# call to
 * SendPackage on a wrapped Java object goes through IRequestHandlerInvoker, which looks up
 * sendPackage on the object's own class and calls it. A Java call into a managed implementation
 * arrives in n_SendPackage, which finds the managed peer and calls its SendPackage. The invoker
 * owns one global class reference, created in its constructor and released in Dispose.
 */
using System;
using Android.Runtime;

namespace Com.Adjust.Sdk {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.adjust.sdk']/interface[@name='IRequestHandler']"
	/// <summary>
	/// Sends one activity package to the Adjust server; RequestHandler is the SDK's own
	/// implementation, a Java one is wrapped by IRequestHandlerInvoker.
	/// </summary>
	[Register ("com/adjust/sdk/IRequestHandler", "", "Com.Adjust.Sdk.IRequestHandlerInvoker")]
	public partial interface IRequestHandler : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/interface[@name='IRequestHandler']/method[@name='sendPackage' and count(parameter)=1 and parameter[1][@type='com.adjust.sdk.ActivityPackage']]"
		[Register ("sendPackage", "(Lcom/adjust/sdk/ActivityPackage;)V", "GetSendPackage_Lcom_adjust_sdk_ActivityPackage_Handler:Com.Adjust.Sdk.IRequestHandlerInvoker, AdjustSdk")]
		void SendPackage (Com.Adjust.Sdk.ActivityPackage p0);
	}

	[global::Android.Runtime.Register ("com/adjust/sdk/IRequestHandler", DoNotGenerateAcw=true)]
	internal class IRequestHandlerInvoker : global::Java.Lang.Object, IRequestHandler {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/adjust/sdk/IRequestHandler");
		IntPtr class_ref;

		/// <summary>
		/// Validate runs before the base constructor, so a handle whose object is not an
		/// IRequestHandler throws InvalidCastException and is never wrapped.
		/// </summary>
		public IRequestHandlerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			var lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		public static IRequestHandler GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IRequestHandler> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.adjust.sdk.IRequestHandler"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deleted before base.Dispose runs, and zeroed so that a repeated Dispose does not
			// delete it again.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IRequestHandlerInvoker); }
		}

#pragma warning disable 0169
		/// <summary>
		/// Held in a static field so the delegate Java calls into is never collected. The getter
		/// below creates it at most once, and the Register attribute on the interface method names
		/// that getter.
		/// </summary>
		static Delegate cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_;
		static Delegate GetSendPackage_Lcom_adjust_sdk_ActivityPackage_Handler ()
		{
			// CreateDelegate wraps n_SendPackage so an exception thrown in managed code is handled
			// by the runtime instead of crossing into Java unhandled.
			if (cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_ == null)
				cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SendPackage_Lcom_adjust_sdk_ActivityPackage_);
			return cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_;
		}

		static void n_SendPackage_Lcom_adjust_sdk_ActivityPackage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer because the JNI arguments belong to the calling Java frame; the
			// wrappers only borrow them.
			Com.Adjust.Sdk.IRequestHandler __this = global::Java.Lang.Object.GetObject<Com.Adjust.Sdk.IRequestHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Com.Adjust.Sdk.ActivityPackage p0 = global::Java.Lang.Object.GetObject<Com.Adjust.Sdk.ActivityPackage> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SendPackage (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// An instance field, unlike the static IDs elsewhere, because it is resolved against this
		/// object's own class_ref.
		/// </summary>
		IntPtr id_sendPackage_Lcom_adjust_sdk_ActivityPackage_;
		public void SendPackage (Com.Adjust.Sdk.ActivityPackage p0)
		{
			if (id_sendPackage_Lcom_adjust_sdk_ActivityPackage_ == IntPtr.Zero)
				id_sendPackage_Lcom_adjust_sdk_ActivityPackage_ = JNIEnv.GetMethodID (class_ref, "sendPackage", "(Lcom/adjust/sdk/ActivityPackage;)V");
			// A virtual call, so the implementation in the Java object's actual class runs.
			JNIEnv.CallVoidMethod (Handle, id_sendPackage_Lcom_adjust_sdk_ActivityPackage_, new JValue (p0));
		}
	}
}
