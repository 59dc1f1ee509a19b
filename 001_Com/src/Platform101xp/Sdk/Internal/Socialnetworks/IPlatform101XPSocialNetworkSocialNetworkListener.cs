/*
 * Connects the Java SocialNetworkListener callback interface to C# in both directions. The Invoker
 * wraps a Java object that implements the interface, so a C# call to OnResult is forwarded into
 * Java. n_OnResult takes a call coming from Java, turns the raw handles into managed objects and
 * calls OnResult on the managed listener. The Implementor is a managed listener with its own Java
 * peer. It turns each OnResult into one Handler call, passing the stored sender and the three
 * arguments packed into the event args.
 */
using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk.Internal.Socialnetworks
{
	[global::Android.Runtime.Register ("com/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork$SocialNetworkListener", DoNotGenerateAcw=true)]
	internal partial class IPlatform101XPSocialNetworkSocialNetworkListenerInvoker : global::Java.Lang.Object, IPlatform101XPSocialNetworkSocialNetworkListener {

		/// <summary>
		/// Resolved once, when the type is initialized; Validate uses it to check that every
		/// wrapped handle implements the listener interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork$SocialNetworkListener");

		/// <summary>
		/// A global reference to the wrapped object's actual runtime class, so instance method IDs
		/// resolve against that class; it is released in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkSocialNetworkListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkSocialNetworkListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor call, so a handle of the wrong Java type throws
		/// InvalidCastException before it is wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.platform101xp.sdk.internal.socialnetworks.Platform101XPSocialNetwork.SocialNetworkListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The class reference is deleted before the base dispose and then zeroed, so a second
			// Dispose does not delete it twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IPlatform101XPSocialNetworkSocialNetworkListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame; it is promoted to a global reference so it lasts as long as this wrapper,
			// then the local one is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IPlatform101XPSocialNetworkSocialNetworkListenerInvoker); }
		}

		static Delegate cb_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the native-callable delegate on the first call and caches it, so every later call
		/// returns the same delegate.
		/// </summary>
		static Delegate GetOnResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_Handler ()
		{
			if (cb_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_ == null)
				cb_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_);
			return cb_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_;
		}

		static void n_OnResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			// DoNotTransfer on each argument leaves the references owned by the Java caller; the
			// wrappers only borrow them for this call.
			global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkSocialNetworkListener __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkSocialNetworkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork p0 = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Platform101xp.Sdk.Platform101XPError p2 = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Platform101XPError> (native_p2, JniHandleOwnership.DoNotTransfer);
			// Arguments are passed in the Java signature's order: the social network, the string,
			// then the error.
			__this.OnResult (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Stored per instance rather than statically because the lookup uses this instance's
		/// class_ref.
		/// </summary>
		IntPtr id_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_;
		public unsafe void OnResult (global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork p0, string p1, global::Com.Platform101xp.Sdk.Platform101XPError p2)
		{
			if (id_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_ == IntPtr.Zero)
				id_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_ = JNIEnv.GetMethodID (class_ref, "onResult", "(Lcom/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork;Ljava/lang/String;Lcom/platform101xp/sdk/Platform101XPError;)V");
			// Only the string needs a local reference; the two objects go by their handles.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			// Freed once the call returns, so each OnResult call leaves no extra local reference
			// behind.
			JNIEnv.DeleteLocalRef (native_p1);
		}
	}

	/// <summary>
	/// Carries OnResult's three arguments unchanged to event subscribers through read-only
	/// properties.
	/// </summary>
	public class Platform101XPSocialNetworkSocialNetworkEventArgs : global::System.EventArgs {

		public Platform101XPSocialNetworkSocialNetworkEventArgs (global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork p0, string p1, global::Com.Platform101xp.Sdk.Platform101XPError p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork p0;
		public global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork P0 {
			get { return p0; }
		}

		string p1;
		public string P1 {
			get { return p1; }
		}

		global::Com.Platform101xp.Sdk.Platform101XPError p2;
		public global::Com.Platform101xp.Sdk.Platform101XPError P2 {
			get { return p2; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork_SocialNetworkListenerImplementor")]
	internal sealed class IPlatform101XPSocialNetworkSocialNetworkListenerImplementor : global::Java.Lang.Object, IPlatform101XPSocialNetworkSocialNetworkListener {

		object sender;

		/// <summary>
		/// StartCreateInstance creates the Java peer through its no-argument constructor, and
		/// FinishCreateInstance completes it once this wrapper holds the handle.
		/// </summary>
		public IPlatform101XPSocialNetworkSocialNetworkListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork_SocialNetworkListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			// Kept so that every Handler call gets the sender object supplied at construction.
			this.sender = sender;
		}

#pragma warning disable 0649
		/// <summary>
		/// A public delegate field rather than an event; subscribers are combined into it and
		/// removed from it directly.
		/// </summary>
		public EventHandler<Platform101XPSocialNetworkSocialNetworkEventArgs> Handler;
#pragma warning restore 0649

#pragma warning disable 0169
		public void OnResult (global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork p0, string p1, global::Com.Platform101xp.Sdk.Platform101XPError p2)
		{
			// Reading Handler into a local first means it cannot turn null between the check and
			// the call; with no handler, the result is dropped.
			var __h = Handler;
			if (__h != null)
				__h (sender, new Platform101XPSocialNetworkSocialNetworkEventArgs (p0, p1, p2));
		}
#pragma warning restore 0169

		/// <summary>
		/// True once no handler is attached; value must be non-null, or the field access throws
		/// NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (IPlatform101XPSocialNetworkSocialNetworkListenerImplementor value)
		{
			return value.Handler == null;
		}
	}


}
