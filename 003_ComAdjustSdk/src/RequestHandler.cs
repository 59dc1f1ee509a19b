/*
 * Exposes the Java class com.adjust.sdk.RequestHandler, a HandlerThread that implements
 * IRequestHandler, to C# through JNI. Class and method IDs are looked up lazily and kept in static
 * fields. The public constructor creates the Java object, and SendPackage forwards to the Java
 * method. n_SendPackage_Lcom_adjust_sdk_ActivityPackage_ carries calls made from Java back into
 * the managed SendPackage. The nested InternalHandler can only wrap a Java handle that already
 * exists.
 */
using System;
using Android.Runtime;

namespace Com.Adjust.Sdk
{
	[global::Android.Runtime.Register ("com/adjust/sdk/RequestHandler", DoNotGenerateAcw=true)]
	public class RequestHandler : global::Android.OS.HandlerThread, global::Com.Adjust.Sdk.IRequestHandler {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass stores the class it finds in java_class_handle, so later reads reuse
				// that stored handle.
				return JNIEnv.FindClass ("com/adjust/sdk/RequestHandler", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RequestHandler); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, and transfer decides who owns the reference.
		/// </summary>
		protected RequestHandler (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Lcom_adjust_sdk_IPackageHandler_;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.adjust.sdk']/class[@name='RequestHandler']/constructor[@name='RequestHandler' and count(parameter)=1 and parameter[1][@type='com.adjust.sdk.IPackageHandler']]"
		[Register (".ctor", "(Lcom/adjust/sdk/IPackageHandler;)V", "")]
		public RequestHandler (global::Com.Adjust.Sdk.IPackageHandler p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java object exists, so nothing else is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// A C# subclass maps to its own Java class, so the object is built from GetType() with
			// the same signature, not from the cached RequestHandler constructor ID.
			if (GetType () != typeof (RequestHandler)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Lcom/adjust/sdk/IPackageHandler;)V", new JValue (p0)),
					JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Lcom/adjust/sdk/IPackageHandler;)V", new JValue (p0));
				return;
			}

			// The constructor ID is looked up on the first call only and kept for later calls.
			if (id_ctor_Lcom_adjust_sdk_IPackageHandler_ == IntPtr.Zero)
				id_ctor_Lcom_adjust_sdk_IPackageHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/adjust/sdk/IPackageHandler;)V");
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_adjust_sdk_IPackageHandler_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_adjust_sdk_IPackageHandler_, new JValue (p0));
		}

		static IntPtr id_sendPackage_Lcom_adjust_sdk_ActivityPackage_;

		[Register ("sendPackage", "(Lcom/adjust/sdk/ActivityPackage;)V", "GetSendPackage_Lcom_adjust_sdk_ActivityPackage_Handler")]
		public virtual void SendPackage (global::Com.Adjust.Sdk.ActivityPackage p0)
		{
			if (id_sendPackage_Lcom_adjust_sdk_ActivityPackage_ == IntPtr.Zero)
				id_sendPackage_Lcom_adjust_sdk_ActivityPackage_ = JNIEnv.GetMethodID (class_ref, "sendPackage", "(Lcom/adjust/sdk/ActivityPackage;)V");

			// An exact RequestHandler makes a virtual call. For a subclass, the nonvirtual call
			// runs RequestHandler's own Java method, so a C# override that calls base does not
			// come back into itself through n_SendPackage.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_sendPackage_Lcom_adjust_sdk_ActivityPackage_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendPackage", "(Lcom/adjust/sdk/ActivityPackage;)V"), new JValue (p0));
		}

		static Delegate cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on SendPackage names this method, and it returns one delegate
		/// that is built on first use.
		/// </summary>
		static Delegate GetSendPackage_Lcom_adjust_sdk_ActivityPackage_Handler ()
		{
			if (cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_ == null)
				cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SendPackage_Lcom_adjust_sdk_ActivityPackage_);
			return cb_sendPackage_Lcom_adjust_sdk_ActivityPackage_;
		}

		/// <summary>
		/// Java calls this through the delegate. Both handles are wrapped without taking ownership,
		/// then the virtual SendPackage runs, so C# overrides take effect.
		/// </summary>
		static void n_SendPackage_Lcom_adjust_sdk_ActivityPackage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Adjust.Sdk.RequestHandler __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.RequestHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Adjust.Sdk.ActivityPackage p0 = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ActivityPackage> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SendPackage (p0);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("com/adjust/sdk/RequestHandler$InternalHandler", DoNotGenerateAcw=true)]
		public sealed class InternalHandler : global::Android.OS.Handler {
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/adjust/sdk/RequestHandler$InternalHandler", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (InternalHandler); }
			}

			/// <summary>
			/// Only code in this assembly can wrap an existing handle, and no constructor creates a
			/// new Java object.
			/// </summary>
			internal InternalHandler (IntPtr javaReference, JniHandleOwnership transfer)
				: base (javaReference, transfer)
			{
			}
		}
	}
}
