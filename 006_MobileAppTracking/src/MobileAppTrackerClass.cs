/*
 * Binds the Java class com.mobileapptracker.MobileAppTracker. Init and Instance call static Java
 * methods and wrap the returned tracker, taking over its local reference. Each bound instance
 * method resolves its method ID once. It then calls Java virtually when the object is exactly this
 * wrapper type, or nonvirtually on ThresholdClass when it is a managed subclass, so a subclass
 * calling its base reaches the Java implementation. Each n_ method is the reverse path: Java calls
 * it through a delegate from the matching Get...Handler, and it forwards to the managed override.
 */
using System;
using Android.Runtime;

namespace MobileAppTracking {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']"
	/// <summary>
	/// The class-level part of the MobileAppTracker binding: its Java class, the wrapping
	/// constructor, the cached member IDs and connector delegates the other parts use, and the
	/// static entry points init and getInstance.
	/// </summary>
	[global::Android.Runtime.Register ("com/mobileapptracker/MobileAppTracker", DoNotGenerateAcw=true)]
	public partial class MobileAppTracker : global::Java.Lang.Object {

		/// <summary>
		/// Global reference to the Java class, made by the first read of class_ref; every method ID
		/// in this file is looked up against it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/mobileapptracker/MobileAppTracker", ref java_class_handle);
			}
		}

		/// <summary>
		/// The nonvirtual calls below go to this class, so a managed subclass reaches
		/// MobileAppTracker's own Java methods rather than its own overrides.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (MobileAppTracker); }
		}

		/// <summary>
		/// Wraps an existing Java tracker; transfer decides whether this wrapper takes over the
		/// reference.
		/// </summary>
		protected MobileAppTracker (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method IDs used by the members in MobileAppTracker.cs, each resolved on first call.
		/// </summary>
		static IntPtr id_measureAction_Ljava_lang_String_Ljava_util_List_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_measureSession;
		static IntPtr id_setAllowDuplicates_Z;
		static IntPtr id_setDebugMode_Z;
		static IntPtr id_setGoogleAdvertisingId_Ljava_lang_String_Z;
		static IntPtr id_setMATResponse_Lcom_mobileapptracker_MATResponse_;
		static IntPtr id_setReferralSources_Landroid_app_Activity_;
		static IntPtr id_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z;
		static IntPtr id_setTwitterUserId_Ljava_lang_String_;
		static IntPtr id_setUseAndroidIdMd5;

		/// <summary>
		/// Connector delegates handed out by the Get...Handler methods in MobileAppTracker.cs; the
		/// static fields keep them reachable while Java may call them.
		/// </summary>
		static Delegate cb_measurePurchase_Ljava_lang_String_IDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_measureSession;
		static Delegate cb_setAllowDuplicates_Z;
		static Delegate cb_setDebugMode_Z;
		static Delegate cb_setGoogleAdvertisingId_Ljava_lang_String_Z;
		static Delegate cb_setMATResponse_Lcom_mobileapptracker_MATResponse_;
		static Delegate cb_setReferralSources_Landroid_app_Activity_;
		static Delegate cb_setTracking_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Z;
		static Delegate cb_setTwitterUserId_Ljava_lang_String_;
		static Delegate cb_setUseAndroidIdMd5;
		static Delegate cb_setUseAndroidIdSha1;

		static IntPtr id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Creates the SDK's tracker for this app, or returns the one already made. The Java
		/// static keeps it, so getInstance returns it afterwards.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register ("init", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)Lcom/mobileapptracker/MobileAppTracker;", "")]
		public static unsafe global::MobileAppTracking.MobileAppTracker Init (global::Android.Content.Context p0, string p1, string p2)
		{
			// Resolved on first use and kept, since a static method ID stays valid while the class
			// is loaded.
			if (id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "init", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)Lcom/mobileapptracker/MobileAppTracker;");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			// The finally block deletes both string references even when the Java call throws,
			// because Java exceptions surface here as managed ones.
			try {
				// The result is a new local reference; TransferLocalRef hands it to the wrapper.
				return global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (JNIEnv.CallStaticObjectMethod (class_ref, id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_, new JValue (p0), new JValue (native_p1), new JValue (native_p2)), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		static IntPtr id_getInstance;
		/// <summary>
		/// The tracker made by Init, or null before Init has run.
		/// </summary>
		public static global::MobileAppTracking.MobileAppTracker Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lcom/mobileapptracker/MobileAppTracker;", "GetGetInstanceHandler")]
			get {
				// Looked up once; after that, every read of Instance is a single static Java call.
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/mobileapptracker/MobileAppTracker;");
				try {
					// TransferLocalRef makes the wrapper own the returned local reference, so no
					// reference is left behind on any read of this property.
					return global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Created once by the getter below and never replaced.
		/// </summary>
		static Delegate cb_measureAction_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute of MeasureAction; the runtime calls it to get the native
		/// callback when a managed subclass's Java peer is registered.
		/// </summary>
		static Delegate GetMeasureAction_Ljava_lang_String_Handler ()
		{
			if (cb_measureAction_Ljava_lang_String_ == null)
				cb_measureAction_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_MeasureAction_Ljava_lang_String_);
			return cb_measureAction_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls measureAction on a managed subclass's peer. It finds the managed
		/// object for the Java this, copies the Java string into a C# string, and returns the
		/// override's int result to Java.
		/// </summary>
		static int n_MeasureAction_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// The Java this is mapped back to the existing managed peer, which carries the
			// override.
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer: the string reference belongs to the Java caller, so it is read but
			// not deleted.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.MeasureAction (p0);
		}
#pragma warning restore 0169

		static IntPtr id_measureAction_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='measureAction' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("measureAction", "(Ljava/lang/String;)I", "GetMeasureAction_Ljava_lang_String_Handler")]
		public virtual unsafe int MeasureAction (string p0)
		{
			if (id_measureAction_Ljava_lang_String_ == IntPtr.Zero)
				id_measureAction_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureAction", "(Ljava/lang/String;)I");
			// The string becomes a local reference before the call form is chosen, so both
			// branches pass the same argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			int __ret;
			// For a plain wrapper, GetType() equals ThresholdType and the Java method is called
			// virtually. Suppose a managed subclass overrides MeasureAction and calls
			// base.MeasureAction: a virtual call would land in the Java peer's override, come back
			// through n_MeasureAction into the subclass, and recurse. So the call is made
			// nonvirtually on ThresholdClass, and that path looks up its method ID on every call.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_measureAction_Ljava_lang_String_, new JValue (native_p0));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureAction", "(Ljava/lang/String;)I"), new JValue (native_p0));
			// Deleted after the call in both branches; the result has already been copied into
			// __ret.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_setAndroidId_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Same pattern as the MeasureAction handler: one delegate, made on first request and kept
		/// in the static field.
		/// </summary>
		static Delegate GetSetAndroidId_Ljava_lang_String_Handler ()
		{
			if (cb_setAndroidId_Ljava_lang_String_ == null)
				cb_setAndroidId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetAndroidId_Ljava_lang_String_);
			return cb_setAndroidId_Ljava_lang_String_;
		}

		/// <summary>
		/// Same reverse path as n_MeasureAction, without a result.
		/// </summary>
		static void n_SetAndroidId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAndroidId (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Static because the ID comes from the declared Java class, and a virtual call with it
		/// still reaches a subclass's override.
		/// </summary>
		static IntPtr id_setAndroidId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='setAndroidId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setAndroidId", "(Ljava/lang/String;)V", "GetSetAndroidId_Ljava_lang_String_Handler")]
		public virtual unsafe void SetAndroidId (string p0)
		{
			if (id_setAndroidId_Ljava_lang_String_ == IntPtr.Zero)
				id_setAndroidId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAndroidId", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Same choice between a virtual and a nonvirtual call as in MeasureAction.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setAndroidId_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAndroidId", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// The string reference is released on every call, whichever branch ran.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_setUserId_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetUserId_Ljava_lang_String_Handler ()
		{
			if (cb_setUserId_Ljava_lang_String_ == null)
				cb_setUserId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetUserId_Ljava_lang_String_);
			return cb_setUserId_Ljava_lang_String_;
		}

		/// <summary>
		/// Reached from Java through the delegate made in GetSetUserId_Ljava_lang_String_Handler.
		/// </summary>
		static void n_SetUserId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::MobileAppTracking.MobileAppTracker __this = global::Java.Lang.Object.GetObject<global::MobileAppTracking.MobileAppTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetUserId (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setUserId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='setUserId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setUserId", "(Ljava/lang/String;)V", "GetSetUserId_Ljava_lang_String_Handler")]
		public virtual unsafe void SetUserId (string p0)
		{
			// The ID is cached in a static field shared by every tracker wrapper.
			if (id_setUserId_Ljava_lang_String_ == IntPtr.Zero)
				id_setUserId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserId", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setUserId_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserId", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_setUseAndroidIdSha1;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MobileAppTracker']/method[@name='setUseAndroidIdSha1' and count(parameter)=0]"
		[Register ("setUseAndroidIdSha1", "()V", "GetSetUseAndroidIdSha1Handler")]
		public virtual unsafe void SetUseAndroidIdSha1 ()
		{
			// Takes no arguments, so no local reference is made and nothing is deleted afterwards.
			if (id_setUseAndroidIdSha1 == IntPtr.Zero)
				id_setUseAndroidIdSha1 = JNIEnv.GetMethodID (class_ref, "setUseAndroidIdSha1", "()V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setUseAndroidIdSha1);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUseAndroidIdSha1", "()V"));
		}
	}
}
