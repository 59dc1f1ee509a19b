/*
 * Exposes a Java ResponseData object to .NET code through JNI. Each member looks up a Java method
 * ID on first use, caches it in a static field, and calls into the Java object through Handle,
 * converting strings, booleans, maps and ActivityKind objects between the two runtimes. When the
 * instance is a managed subclass, calls go non-virtually to the Java class's own implementation
 * rather than through normal virtual dispatch. The Get...Handler methods and n_ callbacks form the
 * reverse path: Java calls them when a Java peer of a managed subclass invokes a registered
 * member, and they find the managed wrapper and run its virtual member. FromError and FromJson are
 * static factories that create the object on the Java side and wrap the returned reference.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Adjust.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']"
	[global::Android.Runtime.Register ("com/adjust/sdk/ResponseData", DoNotGenerateAcw=true)]
	public class ResponseData : global::Java.Lang.Object
	{
		/// <summary>
		/// Global reference to the Java class, filled in by JNIEnv.FindClass the first time
		/// class_ref is read and reused after that. It stays zero until then.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists. The transfer argument
		/// says whether this wrapper takes over the given JNI reference or only borrows it.
		/// </summary>
		protected ResponseData (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/constructor[@name='ResponseData' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public ResponseData ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already bound to this wrapper, so creating
			// another one would orphan it.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the generated Java peer of that subclass must be
			// instantiated instead of plain ResponseData, so the class is found from the runtime
			// type with the no-argument "()V" signature.
			if (GetType () != typeof (ResponseData)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// The constructor ID is looked up once and kept in the static id_ctor. Every later
			// direct construction of ResponseData reuses it.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// StartCreateInstance allocates the Java object. SetHandle then binds the returned
			// local reference to this wrapper and takes ownership through TransferLocalRef. Only
			// after that does FinishCreateInstance run the Java constructor on that handle.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Passing java_class_handle by ref lets FindClass store the class handle there, so
		/// repeated reads of this property do not search for the class again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/adjust/sdk/ResponseData", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark the boundary between this binding and any managed
		/// subclass. Every member compares GetType() with ThresholdType to choose between virtual
		/// and non-virtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ResponseData); }
		}

		/// <summary>
		/// Method ID of the Java no-argument constructor. It is zero until ResponseData itself, not
		/// a subclass, is first constructed directly.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Both accessors forward to the Java getActivityKind and setActivityKind methods. The
		/// getter's result is wrapped by GetObject, which takes over the returned local reference.
		/// </summary>
		public virtual global::Com.Adjust.Sdk.ActivityKind ActivityKind {
			[Register ("getActivityKind", "()Lcom/adjust/sdk/ActivityKind;", "GetGetActivityKindHandler")]
			get {
				if (id_getActivityKind == IntPtr.Zero)
					id_getActivityKind = JNIEnv.GetMethodID (class_ref, "getActivityKind", "()Lcom/adjust/sdk/ActivityKind;");
				// An exact ResponseData makes an ordinary virtual call with the cached ID. For a
				// subclass, the ID is looked up on ThresholdClass on each call and invoked
				// non-virtually. That way a managed override that calls base reaches the Java
				// implementation instead of re-entering its own Java override.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ActivityKind> (JNIEnv.CallObjectMethod  (Handle, id_getActivityKind), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ActivityKind> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getActivityKind", "()Lcom/adjust/sdk/ActivityKind;")), JniHandleOwnership.TransferLocalRef);
			}

			[Register ("setActivityKind", "(Lcom/adjust/sdk/ActivityKind;)V", "GetSetActivityKind_Lcom_adjust_sdk_ActivityKind_Handler")]
			set {
				if (id_setActivityKind_Lcom_adjust_sdk_ActivityKind_ == IntPtr.Zero)
					id_setActivityKind_Lcom_adjust_sdk_ActivityKind_ = JNIEnv.GetMethodID (class_ref, "setActivityKind", "(Lcom/adjust/sdk/ActivityKind;)V");
				// The setter passes value as a JValue holding its Java object reference. The same
				// virtual or non-virtual choice as the getter applies.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setActivityKind_Lcom_adjust_sdk_ActivityKind_, new JValue (value));
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setActivityKind", "(Lcom/adjust/sdk/ActivityKind;)V"), new JValue (value));
			}
		}

		/// <summary>
		/// Cached so that every registration asks for the same delegate instance, created lazily on
		/// the first request.
		/// </summary>
		static Delegate cb_getActivityKind;
		/// <summary>
		/// Named by the getter's Register attribute. The runtime calls it when binding native
		/// methods for a Java peer of a managed subclass.
		/// </summary>
		static Delegate GetGetActivityKindHandler ()
		{
			if (cb_getActivityKind == null)
				cb_getActivityKind = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActivityKind);
			return cb_getActivityKind;
		}

		/// <summary>
		/// Java still owns native__this, so the wrapper is looked up with DoNotTransfer. The
		/// virtual property is read so that a managed override runs, and the result goes back to
		/// Java as a new local reference.
		/// </summary>
		static IntPtr n_GetActivityKind (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ActivityKind);
		}

		static Delegate cb_setActivityKind_Lcom_adjust_sdk_ActivityKind_;
		static Delegate GetSetActivityKind_Lcom_adjust_sdk_ActivityKind_Handler ()
		{
			if (cb_setActivityKind_Lcom_adjust_sdk_ActivityKind_ == null)
				cb_setActivityKind_Lcom_adjust_sdk_ActivityKind_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActivityKind_Lcom_adjust_sdk_ActivityKind_);
			return cb_setActivityKind_Lcom_adjust_sdk_ActivityKind_;
		}

		/// <summary>
		/// Both the this pointer and the argument are borrowed from Java (DoNotTransfer). The
		/// argument is wrapped and assigned through the virtual setter, so an override sees the
		/// value.
		/// </summary>
		static void n_SetActivityKind_Lcom_adjust_sdk_ActivityKind_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Adjust.Sdk.ActivityKind p0 = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ActivityKind> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActivityKind = p0;
		}
		/// <summary>
		/// Both IDs are resolved against class_ref and start at zero. The first call to each
		/// accessor fills them in.
		/// </summary>
		static IntPtr id_getActivityKind;
		static IntPtr id_setActivityKind_Lcom_adjust_sdk_ActivityKind_;

		/// <summary>
		/// Read-only, so only a getter connector exists. GetString turns the returned Java string
		/// into a .NET string and, with TransferLocalRef, releases the local reference.
		/// </summary>
		public virtual string ActivityKindString {
			[Register ("getActivityKindString", "()Ljava/lang/String;", "GetGetActivityKindStringHandler")]
			get {
				if (id_getActivityKindString == IntPtr.Zero)
					id_getActivityKindString = JNIEnv.GetMethodID (class_ref, "getActivityKindString", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getActivityKindString), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getActivityKindString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getActivityKindString;
		static Delegate GetGetActivityKindStringHandler ()
		{
			if (cb_getActivityKindString == null)
				cb_getActivityKindString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActivityKindString);
			return cb_getActivityKindString;
		}

		static IntPtr n_GetActivityKindString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a Java string local reference that is handed back to Java as the
			// return value. It is not deleted here.
			return JNIEnv.NewString (__this.ActivityKindString);
		}
		static IntPtr id_getActivityKindString;

		/// <summary>
		/// Uses the same read-only string pattern as ActivityKindString: a cached ID, a virtual or
		/// non-virtual call, and conversion through GetString.
		/// </summary>
		public virtual string Adgroup {
			[Register ("getAdgroup", "()Ljava/lang/String;", "GetGetAdgroupHandler")]
			get {
				if (id_getAdgroup == IntPtr.Zero)
					id_getAdgroup = JNIEnv.GetMethodID (class_ref, "getAdgroup", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAdgroup), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAdgroup", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getAdgroup;
		static Delegate GetGetAdgroupHandler ()
		{
			if (cb_getAdgroup == null)
				cb_getAdgroup = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAdgroup);
			return cb_getAdgroup;
		}

		static IntPtr n_GetAdgroup (IntPtr jnienv, IntPtr native__this)
		{
			// Looks up the managed wrapper for the Java object without taking its reference, so
			// that an overridden Adgroup getter is used.
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Adgroup);
		}
		static IntPtr id_getAdgroup;

		/// <summary>
		/// Another read-only string getter. Only the method name passed to GetMethodID differs from
		/// Adgroup.
		/// </summary>
		public virtual string Campaign {
			[Register ("getCampaign", "()Ljava/lang/String;", "GetGetCampaignHandler")]
			get {
				if (id_getCampaign == IntPtr.Zero)
					id_getCampaign = JNIEnv.GetMethodID (class_ref, "getCampaign", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCampaign), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCampaign", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getCampaign;
		static Delegate GetGetCampaignHandler ()
		{
			if (cb_getCampaign == null)
				cb_getCampaign = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCampaign);
			return cb_getCampaign;
		}

		static IntPtr n_GetCampaign (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Campaign value is returned to Java as a fresh Java string.
			return JNIEnv.NewString (__this.Campaign);
		}
		static IntPtr id_getCampaign;

		/// <summary>
		/// A read-only string getter forwarded to the Java getCreative method, following the same
		/// dispatch rule as the other getters.
		/// </summary>
		public virtual string Creative {
			[Register ("getCreative", "()Ljava/lang/String;", "GetGetCreativeHandler")]
			get {
				if (id_getCreative == IntPtr.Zero)
					id_getCreative = JNIEnv.GetMethodID (class_ref, "getCreative", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCreative), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCreative", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getCreative;
		static Delegate GetGetCreativeHandler ()
		{
			if (cb_getCreative == null)
				cb_getCreative = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCreative);
			return cb_getCreative;
		}

		static IntPtr n_GetCreative (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Creative);
		}
		static IntPtr id_getCreative;

		/// <summary>
		/// Forwards to the Java getError method. A ResponseData built by FromError is created on
		/// the Java side from the string given to that factory.
		/// </summary>
		public virtual string Error {
			[Register ("getError", "()Ljava/lang/String;", "GetGetErrorHandler")]
			get {
				if (id_getError == IntPtr.Zero)
					id_getError = JNIEnv.GetMethodID (class_ref, "getError", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getError), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getError", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getError;
		static Delegate GetGetErrorHandler ()
		{
			if (cb_getError == null)
				cb_getError = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetError);
			return cb_getError;
		}

		static IntPtr n_GetError (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Error value, including any override, is returned to Java as a new Java
			// string.
			return JNIEnv.NewString (__this.Error);
		}
		static IntPtr id_getError;

		/// <summary>
		/// A read-only string getter for the Java getNetwork method, with the same lazily cached
		/// ID.
		/// </summary>
		public virtual string Network {
			[Register ("getNetwork", "()Ljava/lang/String;", "GetGetNetworkHandler")]
			get {
				if (id_getNetwork == IntPtr.Zero)
					id_getNetwork = JNIEnv.GetMethodID (class_ref, "getNetwork", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getNetwork), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNetwork", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getNetwork;
		static Delegate GetGetNetworkHandler ()
		{
			if (cb_getNetwork == null)
				cb_getNetwork = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetNetwork);
			return cb_getNetwork;
		}

		static IntPtr n_GetNetwork (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Network);
		}
		static IntPtr id_getNetwork;

		/// <summary>
		/// Forwards to the Java getTrackerName method. Only the getter is bound, so there is no
		/// managed setter.
		/// </summary>
		public virtual string TrackerName {
			[Register ("getTrackerName", "()Ljava/lang/String;", "GetGetTrackerNameHandler")]
			get {
				if (id_getTrackerName == IntPtr.Zero)
					id_getTrackerName = JNIEnv.GetMethodID (class_ref, "getTrackerName", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getTrackerName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTrackerName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getTrackerName;
		static Delegate GetGetTrackerNameHandler ()
		{
			if (cb_getTrackerName == null)
				cb_getTrackerName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTrackerName);
			return cb_getTrackerName;
		}

		static IntPtr n_GetTrackerName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.TrackerName);
		}
		static IntPtr id_getTrackerName;

		/// <summary>
		/// Forwards to the Java getTrackerToken method and converts the result through GetString.
		/// </summary>
		public virtual string TrackerToken {
			[Register ("getTrackerToken", "()Ljava/lang/String;", "GetGetTrackerTokenHandler")]
			get {
				if (id_getTrackerToken == IntPtr.Zero)
					id_getTrackerToken = JNIEnv.GetMethodID (class_ref, "getTrackerToken", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getTrackerToken), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTrackerToken", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getTrackerToken;
		static Delegate GetGetTrackerTokenHandler ()
		{
			if (cb_getTrackerToken == null)
				cb_getTrackerToken = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTrackerToken);
			return cb_getTrackerToken;
		}

		static IntPtr n_GetTrackerToken (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the possibly overridden TrackerToken to Java as a new local string
			// reference.
			return JNIEnv.NewString (__this.TrackerToken);
		}
		static IntPtr id_getTrackerToken;

		/// <summary>
		/// A static factory has no instance, so there is no threshold check. The ID is resolved
		/// with GetStaticMethodID and the call goes straight to class_ref.
		/// </summary>
		static IntPtr id_fromError_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='fromError' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromError", "(Ljava/lang/String;)Lcom/adjust/sdk/ResponseData;", "")]
		public static global::Com.Adjust.Sdk.ResponseData FromError (string p0)
		{
			if (id_fromError_Ljava_lang_String_ == IntPtr.Zero)
				id_fromError_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "fromError", "(Ljava/lang/String;)Lcom/adjust/sdk/ResponseData;");
			// The managed string is turned into a Java local reference that this method owns. It
			// must be released once the call returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			global::Com.Adjust.Sdk.ResponseData __ret = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (JNIEnv.CallStaticObjectMethod (class_ref, id_fromError_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			// Deleted only after the call has completed; doing it earlier would pass a dead
			// reference to Java. The returned object was already wrapped with TransferLocalRef.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Static factory taking a JSONObject and a string. Only the string needs a temporary Java
		/// reference, because p0 is passed as its existing object reference inside a JValue.
		/// </summary>
		static IntPtr id_fromJson_Lorg_json_JSONObject_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='fromJson' and count(parameter)=2 and parameter[1][@type='org.json.JSONObject'] and parameter[2][@type='java.lang.String']]"
		[Register ("fromJson", "(Lorg/json/JSONObject;Ljava/lang/String;)Lcom/adjust/sdk/ResponseData;", "")]
		public static global::Com.Adjust.Sdk.ResponseData FromJson (global::Org.Json.JSONObject p0, string p1)
		{
			if (id_fromJson_Lorg_json_JSONObject_Ljava_lang_String_ == IntPtr.Zero)
				id_fromJson_Lorg_json_JSONObject_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "fromJson", "(Lorg/json/JSONObject;Ljava/lang/String;)Lcom/adjust/sdk/ResponseData;");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			global::Com.Adjust.Sdk.ResponseData __ret = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (JNIEnv.CallStaticObjectMethod (class_ref, id_fromJson_Lorg_json_JSONObject_Ljava_lang_String_, new JValue (p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
			// Releases the temporary string reference created from p1. The wrapped result in __ret
			// does not depend on it.
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		/// <summary>
		/// Cached ID for the Java setWasSuccess method. The bool goes into a JValue that matches
		/// the "(Z)V" signature.
		/// </summary>
		static IntPtr id_setWasSuccess_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='setWasSuccess' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setWasSuccess", "(Z)V", "GetSetWasSuccess_ZHandler")]
		public virtual void SetWasSuccess (bool p0)
		{
			if (id_setWasSuccess_Z == IntPtr.Zero)
				id_setWasSuccess_Z = JNIEnv.GetMethodID (class_ref, "setWasSuccess", "(Z)V");
			// An exact ResponseData calls the setter virtually. A subclass calls the Java base
			// setter non-virtually, with the ID looked up on each call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setWasSuccess_Z, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setWasSuccess", "(Z)V"), new JValue (p0));
		}

		static Delegate cb_setWasSuccess_Z;
		static Delegate GetSetWasSuccess_ZHandler ()
		{
			if (cb_setWasSuccess_Z == null)
				cb_setWasSuccess_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetWasSuccess_Z);
			return cb_setWasSuccess_Z;
		}

		/// <summary>
		/// The delegate signature Action&lt;IntPtr, IntPtr, bool&gt; delivers the flag as a bool
		/// that is passed on unchanged, then calls the virtual SetWasSuccess so an override runs.
		/// </summary>
		static void n_SetWasSuccess_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWasSuccess (p0);
		}

		/// <summary>
		/// Cached ID for the Java setWillRetry method. It is paired with the WillRetry reader
		/// further down.
		/// </summary>
		static IntPtr id_setWillRetry_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='setWillRetry' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setWillRetry", "(Z)V", "GetSetWillRetry_ZHandler")]
		public virtual void SetWillRetry (bool p0)
		{
			if (id_setWillRetry_Z == IntPtr.Zero)
				id_setWillRetry_Z = JNIEnv.GetMethodID (class_ref, "setWillRetry", "(Z)V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setWillRetry_Z, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setWillRetry", "(Z)V"), new JValue (p0));
		}

		static Delegate cb_setWillRetry_Z;
		static Delegate GetSetWillRetry_ZHandler ()
		{
			if (cb_setWillRetry_Z == null)
				cb_setWillRetry_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetWillRetry_Z);
			return cb_setWillRetry_Z;
		}

		/// <summary>
		/// The Java-side entry point for setWillRetry. It finds the managed wrapper without owning
		/// the reference and calls the virtual SetWillRetry.
		/// </summary>
		static void n_SetWillRetry_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWillRetry (p0);
		}

		/// <summary>
		/// Cached ID for toDic. The Java method returns a java.util.Map that is exposed here as a
		/// string-to-string dictionary.
		/// </summary>
		static IntPtr id_toDic;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='toDic' and count(parameter)=0]"
		[Register ("toDic", "()Ljava/util/Map;", "GetToDicHandler")]
		public virtual global::System.Collections.Generic.IDictionary<string, string> ToDic ()
		{
			if (id_toDic == IntPtr.Zero)
				id_toDic = JNIEnv.GetMethodID (class_ref, "toDic", "()Ljava/util/Map;");
			// FromJniHandle wraps the returned Map as a JavaDictionary<string, string> and takes
			// over the local reference through TransferLocalRef.
			if (GetType () == ThresholdType)
				return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_toDic), JniHandleOwnership.TransferLocalRef);
			else
				return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toDic", "()Ljava/util/Map;")), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_toDic;
		static Delegate GetToDicHandler ()
		{
			if (cb_toDic == null)
				cb_toDic = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToDic);
			return cb_toDic;
		}

		static IntPtr n_ToDic (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts whatever dictionary the possibly overridden ToDic returns into a Java map
			// local reference for the Java caller.
			return JavaDictionary<string, string>.ToLocalJniHandle (__this.ToDic ());
		}

		/// <summary>
		/// Cached ID for the Java wasSuccess method, whose "()Z" signature returns a Java boolean.
		/// </summary>
		static IntPtr id_wasSuccess;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='wasSuccess' and count(parameter)=0]"
		[Register ("wasSuccess", "()Z", "GetWasSuccessHandler")]
		public virtual bool WasSuccess ()
		{
			if (id_wasSuccess == IntPtr.Zero)
				id_wasSuccess = JNIEnv.GetMethodID (class_ref, "wasSuccess", "()Z");
			// CallBooleanMethod returns a .NET bool directly, so no reference has to be released
			// here, unlike the object-returning members.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_wasSuccess);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "wasSuccess", "()Z"));
		}

		static Delegate cb_wasSuccess;
		static Delegate GetWasSuccessHandler ()
		{
			if (cb_wasSuccess == null)
				cb_wasSuccess = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_WasSuccess);
			return cb_wasSuccess;
		}

		/// <summary>
		/// Returns the result of the virtual WasSuccess, so a managed override decides what Java
		/// sees.
		/// </summary>
		static bool n_WasSuccess (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.WasSuccess ();
		}

		/// <summary>
		/// Cached ID for the Java willRetry method. The flag it reads is the one written by
		/// SetWillRetry.
		/// </summary>
		static IntPtr id_willRetry;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ResponseData']/method[@name='willRetry' and count(parameter)=0]"
		[Register ("willRetry", "()Z", "GetWillRetryHandler")]
		public virtual bool WillRetry ()
		{
			if (id_willRetry == IntPtr.Zero)
				id_willRetry = JNIEnv.GetMethodID (class_ref, "willRetry", "()Z");
			// Uses the same virtual or non-virtual choice as WasSuccess; a subclass looks the ID
			// up on ThresholdClass on each call.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_willRetry);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "willRetry", "()Z"));
		}

		static Delegate cb_willRetry;
		static Delegate GetWillRetryHandler ()
		{
			if (cb_willRetry == null)
				cb_willRetry = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_WillRetry);
			return cb_willRetry;
		}

		/// <summary>
		/// The Java-side entry point for willRetry. It dispatches to the virtual managed method and
		/// returns the bool to Java unchanged.
		/// </summary>
		static bool n_WillRetry (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.ResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.ResponseData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.WillRetry ();
		}
	}
}
