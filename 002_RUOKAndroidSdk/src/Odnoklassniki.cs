/*
 * Wraps the Java class ru/ok/android/sdk/Odnoklassniki for managed code through JNI. Protected
 * properties read or write the Java instance fields, static properties call hasInstance and
 * getInstance, and instance methods call clearTokens and removeOkListener on the wrapped object.
 * Field and method IDs are looked up by name and JNI signature the first time they are needed,
 * then cached in static IntPtr fields resolved against class_ref. The Error and Success events
 * share one listener implementor, held weakly and installed through SetOkListener. Static n_
 * callbacks let Java calls to performAppInvite, performAppSuggest and performPosting reach the
 * managed methods.
 */
using System;
using System.Text;
using Android.Runtime;

namespace RU.OK.Android.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']"
	[global::Android.Runtime.Register ("ru/ok/android/sdk/Odnoklassniki", DoNotGenerateAcw=true)]
	public partial class Odnoklassniki : global::Java.Lang.Object {
		/// <summary>
		/// Cached JNI field ID for mAccessToken, where IntPtr.Zero means it has not been looked up
		/// yet. A field ID belongs to the class rather than to one object, so a single lookup
		/// serves every instance.
		/// </summary>
		static IntPtr mAccessToken_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/field[@name='mAccessToken']"
		[Register ("mAccessToken")]
		protected string MAccessToken {
			get {
				// Both accessors repeat this lazy lookup because either one may run first. The
				// descriptor Ljava/lang/String; must match the Java field's declared type for the
				// lookup to succeed.
				if (mAccessToken_jfieldId == IntPtr.Zero)
					mAccessToken_jfieldId = JNIEnv.GetFieldID (class_ref, "mAccessToken", "Ljava/lang/String;");
				// GetObjectField returns a new local reference. TransferLocalRef hands it to
				// GetString, which converts it to a .NET string and releases it, so repeated reads
				// do not pile up local references.
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mAccessToken_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mAccessToken_jfieldId == IntPtr.Zero)
					mAccessToken_jfieldId = JNIEnv.GetFieldID (class_ref, "mAccessToken", "Ljava/lang/String;");
				// NewString creates a Java string and a local reference to it. The finally block
				// deletes that reference once SetField has stored the value, and it also runs if
				// SetField throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mAccessToken_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for mAppId, handled with the same lazy lookup and reference handling as
		/// mAccessToken.
		/// </summary>
		static IntPtr mAppId_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/field[@name='mAppId']"
		[Register ("mAppId")]
		protected string MAppId {
			get {
				if (mAppId_jfieldId == IntPtr.Zero)
					mAppId_jfieldId = JNIEnv.GetFieldID (class_ref, "mAppId", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mAppId_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mAppId_jfieldId == IntPtr.Zero)
					mAppId_jfieldId = JNIEnv.GetFieldID (class_ref, "mAppId", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mAppId_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for mAppKey, handled with the same lazy lookup and reference handling as
		/// mAccessToken.
		/// </summary>
		static IntPtr mAppKey_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/field[@name='mAppKey']"
		[Register ("mAppKey")]
		protected string MAppKey {
			get {
				if (mAppKey_jfieldId == IntPtr.Zero)
					mAppKey_jfieldId = JNIEnv.GetFieldID (class_ref, "mAppKey", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mAppKey_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mAppKey_jfieldId == IntPtr.Zero)
					mAppKey_jfieldId = JNIEnv.GetFieldID (class_ref, "mAppKey", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mAppKey_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for mHttpClient. Its descriptor names the Java interface
		/// org/apache/http/client/HttpClient rather than String.
		/// </summary>
		static IntPtr mHttpClient_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/field[@name='mHttpClient']"
		[Register ("mHttpClient")]
		protected Org.Apache.Http.Client.IHttpClient MHttpClient {
			get {
				if (mHttpClient_jfieldId == IntPtr.Zero)
					mHttpClient_jfieldId = JNIEnv.GetFieldID (class_ref, "mHttpClient", "Lorg/apache/http/client/HttpClient;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mHttpClient_jfieldId);
				// GetObject maps the returned local reference to a managed IHttpClient wrapper and
				// takes ownership of that reference through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<Org.Apache.Http.Client.IHttpClient> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mHttpClient_jfieldId == IntPtr.Zero)
					mHttpClient_jfieldId = JNIEnv.GetFieldID (class_ref, "mHttpClient", "Lorg/apache/http/client/HttpClient;");
				// ToLocalJniHandle yields a local reference to the Java object behind value. It is
				// deleted after SetField because the field keeps its own reference to the object.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mHttpClient_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for mOkListener, whose descriptor names the Java OkListener interface.
		/// </summary>
		static IntPtr mOkListener_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/field[@name='mOkListener']"
		[Register ("mOkListener")]
		protected IOkListener MOkListener {
			get {
				if (mOkListener_jfieldId == IntPtr.Zero)
					mOkListener_jfieldId = JNIEnv.GetFieldID (class_ref, "mOkListener", "Lru/ok/android/sdk/OkListener;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mOkListener_jfieldId);
				// Maps the stored Java listener to a managed IOkListener and takes ownership of
				// the local reference returned by GetObjectField.
				return global::Java.Lang.Object.GetObject<RU.OK.Android.Sdk.IOkListener> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mOkListener_jfieldId == IntPtr.Zero)
					mOkListener_jfieldId = JNIEnv.GetFieldID (class_ref, "mOkListener", "Lru/ok/android/sdk/OkListener;");
				// Same handling as the HttpClient setter: a temporary local reference is passed to
				// SetField and then released in finally.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mOkListener_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for mSessionSecretKey, handled with the same string pattern as
		/// mAccessToken.
		/// </summary>
		static IntPtr mSessionSecretKey_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/field[@name='mSessionSecretKey']"
		[Register ("mSessionSecretKey")]
		protected string MSessionSecretKey {
			get {
				if (mSessionSecretKey_jfieldId == IntPtr.Zero)
					mSessionSecretKey_jfieldId = JNIEnv.GetFieldID (class_ref, "mSessionSecretKey", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mSessionSecretKey_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mSessionSecretKey_jfieldId == IntPtr.Zero)
					mSessionSecretKey_jfieldId = JNIEnv.GetFieldID (class_ref, "mSessionSecretKey", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mSessionSecretKey_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached reference to the Java class. The first read of class_ref fills it through
		/// FindClass, and later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("ru/ok/android/sdk/Odnoklassniki", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// .NET type this wrapper binds.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Odnoklassniki); }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object. transfer says whether this wrapper
		/// takes over the JNI reference in javaReference.
		/// </summary>
		protected Odnoklassniki (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_hasInstance;

		public static bool HasInstance {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='hasInstance' and count(parameter)=0]"
			[Register ("hasInstance", "()Z", "GetHasInstanceHandler")]
			get {
				// Only the static method ID is cached. Every read of HasInstance calls hasInstance
				// in Java again, so the result always reflects the current Java state.
				if (id_hasInstance == IntPtr.Zero)
					id_hasInstance = JNIEnv.GetStaticMethodID (class_ref, "hasInstance", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_hasInstance);
				} finally {
				}
			}
		}

		static IntPtr id_getInstance;

		/// <summary>
		/// Every read calls the Java static getInstance and maps the returned local reference to a
		/// managed Odnoklassniki, taking ownership of that reference.
		/// </summary>
		public static RU.OK.Android.Sdk.Odnoklassniki Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lru/ok/android/sdk/Odnoklassniki;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lru/ok/android/sdk/Odnoklassniki;");
				try {
					return global::Java.Lang.Object.GetObject<RU.OK.Android.Sdk.Odnoklassniki> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_clearTokens;

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='clearTokens' and count(parameter)=0]"
		[Register ("clearTokens", "()V", "")]
		public unsafe void ClearTokens ()
		{
			// Instance method IDs are also resolved against class_ref, and the call is made
			// virtually on this object's Handle.
			if (id_clearTokens == IntPtr.Zero)
				id_clearTokens = JNIEnv.GetMethodID (class_ref, "clearTokens", "()V");
			try {
				JNIEnv.CallVoidMethod (Handle, id_clearTokens);
			} finally {
			}
		}

		static IntPtr id_createInstance_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_;

		static IntPtr id_createInstance_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;

		static IntPtr id_getInstance_Landroid_content_Context_;

		static IntPtr id_removeOkListener;

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='removeOkListener' and count(parameter)=0]"
		[Register ("removeOkListener", "()V", "")]
		public unsafe void RemoveOkListener ()
		{
			// Same cached-ID virtual call as ClearTokens, invoking removeOkListener in Java.
			if (id_removeOkListener == IntPtr.Zero)
				id_removeOkListener = JNIEnv.GetMethodID (class_ref, "removeOkListener", "()V");
			try {
				JNIEnv.CallVoidMethod (Handle, id_removeOkListener);
			} finally {
			}
		}

		static IntPtr id_setOkListener_Lru_ok_android_sdk_OkListener_;
		static Delegate cb_performAppInvite_Lru_ok_android_sdk_OkListener_;
		static IntPtr id_performAppInvite_Lru_ok_android_sdk_OkListener_;
		static Delegate cb_performAppSuggest_Lru_ok_android_sdk_OkListener_;
		static IntPtr id_performAppSuggest_Lru_ok_android_sdk_OkListener_;
		static Delegate cb_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_;
		static IntPtr id_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_;
		static IntPtr id_request_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_request_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_;
		static IntPtr id_request_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_Lru_ok_android_sdk_OkListener_;
		static IntPtr id_requestAuthorization_Landroid_content_Context_;
		static IntPtr id_requestAuthorization_Landroid_content_Context_ZarrayLjava_lang_String_;
		static IntPtr id_requestAuthorization_Landroid_content_Context_Lru_ok_android_sdk_OkListener_Z;
		static IntPtr id_requestAuthorization_Lru_ok_android_sdk_OkListener_Ljava_lang_String_ZarrayLjava_lang_String_;
		static IntPtr id_notifyFailed_Ljava_lang_String_;
		static IntPtr id_notifyFailed_Lru_ok_android_sdk_OkListener_Ljava_lang_String_;
		static IntPtr id_notifySuccess_Lorg_json_JSONObject_;
		static IntPtr id_notifySuccess_Lru_ok_android_sdk_OkListener_Lorg_json_JSONObject_;
		static IntPtr id_checkValidTokens_Lru_ok_android_sdk_OkListener_;
		static IntPtr id_inviteFriends_Ljava_util_Collection_Ljava_lang_String_arrayLjava_lang_String_;

		/// <summary>
		/// Factory given to EventHelper. The first subscription to Error or Success uses it to
		/// build the implementor that forwards Java listener calls to managed handlers.
		/// </summary>
		IOkListenerImplementor __CreateIOkListenerImplementor () {
			return new IOkListenerImplementor (this);
		}
		/// <summary>
		/// Weak reference to the implementor shared by Error and Success. Because both events add
		/// to and remove from this one object, subscribing to one event does not replace the
		/// listener set up for the other.
		/// </summary>
		WeakReference weak_implementor_SetOkListener;

		public event EventHandler<ErrorEventArgs> Error {
			add {
				// Reuses the implementor held in weak_implementor_SetOkListener if it is still
				// alive. Otherwise it creates one and passes it to SetOkListener. In either case
				// value is then attached to OnErrorHandler.
				Java.Interop.EventHelper.AddEventHandler<RU.OK.Android.Sdk.IOkListener, IOkListenerImplementor>(
						ref weak_implementor_SetOkListener,
						__CreateIOkListenerImplementor,
						SetOkListener,
						__h => __h.OnErrorHandler += value);
			}
			remove {
				// Detaches value, then asks __IsEmpty whether any handlers remain on the
				// implementor. If none remain, SetOkListener(null) clears the listener on the Java
				// side.
				Java.Interop.EventHelper.RemoveEventHandler<RU.OK.Android.Sdk.IOkListener, IOkListenerImplementor>(
						ref weak_implementor_SetOkListener,
						IOkListenerImplementor.__IsEmpty,
						__v => SetOkListener (null),
						__h => __h.OnErrorHandler -= value);
			}
		}

		public event EventHandler<SuccessEventArgs> Success {
			add {
				// Same shared-implementor path as Error, but attaches value to OnSuccessHandler.
				Java.Interop.EventHelper.AddEventHandler<RU.OK.Android.Sdk.IOkListener, IOkListenerImplementor>(
						ref weak_implementor_SetOkListener,
						__CreateIOkListenerImplementor,
						SetOkListener,
						__h => __h.OnSuccessHandler += value);
			}
			remove {
				// Mirror of the Error removal. The Java listener is cleared only when neither
				// event has any handler left.
				Java.Interop.EventHelper.RemoveEventHandler<RU.OK.Android.Sdk.IOkListener, IOkListenerImplementor>(
						ref weak_implementor_SetOkListener,
						IOkListenerImplementor.__IsEmpty,
						__v => SetOkListener (null),
						__h => __h.OnSuccessHandler -= value);
			}
		}

		/// <summary>
		/// Builds the JNI-callable delegate for performAppInvite on first request and returns the
		/// same one afterwards. The static field keeps it reachable while Java may still call it.
		/// </summary>
		static Delegate GetPerformAppInvite_Lru_ok_android_sdk_OkListener_Handler ()
		{
			if (cb_performAppInvite_Lru_ok_android_sdk_OkListener_ == null)
				cb_performAppInvite_Lru_ok_android_sdk_OkListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PerformAppInvite_Lru_ok_android_sdk_OkListener_);
			return cb_performAppInvite_Lru_ok_android_sdk_OkListener_;
		}

		/// <summary>
		/// Runs when Java invokes performAppInvite through the registered delegate. Both handles
		/// are converted with DoNotTransfer because the references belong to the JNI caller, and
		/// the call is then forwarded to the managed PerformAppInvite.
		/// </summary>
		static void n_PerformAppInvite_Lru_ok_android_sdk_OkListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.Odnoklassniki __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.Odnoklassniki> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::RU.OK.Android.Sdk.IOkListener p0 = global::Java.Lang.Object.GetObject<RU.OK.Android.Sdk.IOkListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PerformAppInvite (p0);
		}

		static Delegate GetPerformAppSuggest_Lru_ok_android_sdk_OkListener_Handler ()
		{
			// Same once-only delegate creation as the performAppInvite handler.
			if (cb_performAppSuggest_Lru_ok_android_sdk_OkListener_ == null)
				cb_performAppSuggest_Lru_ok_android_sdk_OkListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PerformAppSuggest_Lru_ok_android_sdk_OkListener_);
			return cb_performAppSuggest_Lru_ok_android_sdk_OkListener_;
		}

		/// <summary>
		/// Converts the object and listener handles without taking ownership, then calls the
		/// managed PerformAppSuggest.
		/// </summary>
		static void n_PerformAppSuggest_Lru_ok_android_sdk_OkListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::RU.OK.Android.Sdk.Odnoklassniki __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.Odnoklassniki> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::RU.OK.Android.Sdk.IOkListener p0 = global::Java.Lang.Object.GetObject<RU.OK.Android.Sdk.IOkListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PerformAppSuggest (p0);
		}

		static Delegate GetPerformPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_Handler ()
		{
			// The delegate type Action<IntPtr, IntPtr, IntPtr, bool, IntPtr> mirrors the Java
			// signature: the JNI environment, this, a String, a boolean and an OkListener.
			if (cb_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_ == null)
				cb_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_PerformPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_);
			return cb_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_;
		}

		/// <summary>
		/// Arguments arrive in Java order: the string handle, the boolean as a bool, then the
		/// listener handle. Each handle is converted without taking ownership before PerformPosting
		/// is called.
		/// </summary>
		static void n_PerformPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, IntPtr native_p2)
		{
			global::RU.OK.Android.Sdk.Odnoklassniki __this = global::Java.Lang.Object.GetObject<global::RU.OK.Android.Sdk.Odnoklassniki> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::RU.OK.Android.Sdk.IOkListener p2 = global::Java.Lang.Object.GetObject<RU.OK.Android.Sdk.IOkListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.PerformPosting (p0, p1, p2);
		}
	}
}
