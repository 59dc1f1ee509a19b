/*
 * Exposes static methods of the Java class com/gameanalytics/sdk/GameAnalyticsSDKJNI to C# code.
 * Every wrapper follows the same path: it resolves the class through class_ref, looks up the Java
 * method ID on first use, caches that ID in a static field, and then invokes the method through
 * JNIEnv. The class handle and all method IDs are static, so they are shared by every caller and
 * every instance. No call order is required, because each accessor resolves what it needs on
 * demand. The int getters return values defined on the Java side, and the new_ methods pass back a
 * Java long unchanged.
 */
using System;
using Android.Runtime;

namespace Com.Gameanalytics.Sdk {
	/// <summary>
	/// DoNotGenerateAcw=true means no Android callable wrapper is generated, so this type binds to
	/// the Java class of the given name, which must already be present in the app.
	/// </summary>
	[global::Android.Runtime.Register ("com/gameanalytics/sdk/GameAnalyticsSDKJNI", DoNotGenerateAcw=true)]
	public class GameAnalyticsSDKJNI : global::Java.Lang.Object {
		/// <summary>
		/// Holds the cached JNI class reference; it stays IntPtr.Zero until the first read of
		/// class_ref.
		/// </summary>
		internal	static		IntPtr	java_class_handle;

		internal static IntPtr class_ref {
			get {
				// FindClass receives java_class_handle by ref and fills it on the first lookup.
				// Later reads return the cached handle, so the class name is resolved only once.
				return JNIEnv.FindClass ("com/gameanalytics/sdk/GameAnalyticsSDKJNI", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports this binding's Java class and managed type to the Java.Lang.Object base, which
		/// uses them when it decides how to dispatch calls for this type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GameAnalyticsSDKJNI); }
		}

		/// <summary>
		/// Wraps an existing Java reference instead of creating a new Java object; transfer tells
		/// the base class who owns that reference.
		/// </summary>
		protected GameAnalyticsSDKJNI (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static		IntPtr		id_ctor;

		[Register (".ctor", "()V", "")]
		public GameAnalyticsSDKJNI () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor is given IntPtr.Zero, so a nonzero Handle at this point means a
			// Java object is already attached and must not be created a second time.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass creates an instance of its own Java type, found from
				// GetType() with the no-argument "()V" signature, rather than an instance of
				// GameAnalyticsSDKJNI. It then returns before the cached id_ctor path below.
				if (GetType () != typeof (GameAnalyticsSDKJNI)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}
				// The constructor ID is looked up once and reused for every later construction of
				// this exact type.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// SetHandle takes over the local reference returned by StartCreateInstance before
				// FinishCreateInstance runs the "()V" constructor on that same handle, so the
				// wrapper owns the object from that point on.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Each static field caches one Java method ID. The field name spells out the Java method
		/// name followed by its JNI parameter signature, and every field starts as IntPtr.Zero
		/// until it is looked up.
		/// </summary>
		static		IntPtr		id_CppWrapper_addBusinessEventWithCurrency__SWIG_0_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_addBusinessEventWithCurrency__SWIG_1_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_addBusinessEventWithCurrency__SWIG_2_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_addDesignEventWithEventId__SWIG_0_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_addDesignEventWithEventId__SWIG_1_Ljava_lang_String_D;
		static		IntPtr		id_CppWrapper_addErrorEventWithSeverity_ILjava_lang_String_;
		static		IntPtr		id_CppWrapper_addProgressionEventWithProgressionStatus__SWIG_0_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_addProgressionEventWithProgressionStatus__SWIG_1_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_I;
		static		IntPtr		id_CppWrapper_addResourceEventWithFlowType_ILjava_lang_String_FLjava_lang_String_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureAndroidId_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureAvailableCustomDimensions01_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_CppWrapper_configureAvailableCustomDimensions02_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_CppWrapper_configureAvailableCustomDimensions03_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_CppWrapper_configureAvailableResourceCurrencies_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_CppWrapper_configureAvailableResourceItemTypes_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_CppWrapper_configureBuild_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureBuildPlatform_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureDeviceManufacturer_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureDeviceModel_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureGameEngineVersion_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureGoogleAdId_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureIdfa_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureIdfv_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureIsHacked_Z;
		static		IntPtr		id_CppWrapper_configureIsLimitedAddTracking_Z;
		static		IntPtr		id_CppWrapper_configureOSVersion_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureSdkGameEngineVersion_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureSdkWrapperVersion_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureUserId_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_configureWritableFilePath_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_initializeWithGameKey_Ljava_lang_String_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_onPause;
		/// <summary>
		/// Forwards to the static Java method CppWrapper_onPause, which takes no arguments and
		/// returns nothing.
		/// </summary>
		[Register ("CppWrapper_onPause", "()V", "")]
		public static void CppWrapper_onPause ()
		{
			// On the first call the field is zero, so the ID is fetched and stored; every later
			// call skips the lookup and reuses the cached ID.
			if (id_CppWrapper_onPause == IntPtr.Zero)
				id_CppWrapper_onPause = JNIEnv.GetStaticMethodID (class_ref, "CppWrapper_onPause", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_CppWrapper_onPause);
			} finally {
			}
		}

		static		IntPtr		id_CppWrapper_onResume;
		/// <summary>
		/// Same lazy lookup and call pattern as CppWrapper_onPause, but for CppWrapper_onResume.
		/// </summary>
		[Register ("CppWrapper_onResume", "()V", "")]
		public static void CppWrapper_onResume ()
		{
			if (id_CppWrapper_onResume == IntPtr.Zero)
				id_CppWrapper_onResume = JNIEnv.GetStaticMethodID (class_ref, "CppWrapper_onResume", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_CppWrapper_onResume);
			} finally {
			}
		}

		static		IntPtr		id_CppWrapper_onStop;
		/// <summary>
		/// Same lazy lookup and call pattern, but for CppWrapper_onStop.
		/// </summary>
		[Register ("CppWrapper_onStop", "()V", "")]
		public static void CppWrapper_onStop ()
		{
			if (id_CppWrapper_onStop == IntPtr.Zero)
				id_CppWrapper_onStop = JNIEnv.GetStaticMethodID (class_ref, "CppWrapper_onStop", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_CppWrapper_onStop);
			} finally {
			}
		}

		static		IntPtr		id_CppWrapper_setBaseUrl_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setBirthYear_I;
		static		IntPtr		id_CppWrapper_setConnectionType_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setCustomDimension01_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setCustomDimension02_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setCustomDimension03_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setEnabledInfoLog_Z;
		static		IntPtr		id_CppWrapper_setEnabledVerboseLog_Z;
		static		IntPtr		id_CppWrapper_setFacebookId_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setGender_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setGooglePlayId_Ljava_lang_String_;
		static		IntPtr		id_CppWrapper_setHasLogonGameCenter_Z;
		static		IntPtr		id_CppWrapper_setHasLogonGooglePlay_Z;
		static		IntPtr		id_GAErrorSeverityCritical_get;
		/// <summary>
		/// Returns the int that the Java method GAErrorSeverityCritical_get reports.
		/// </summary>
		[Register ("GAErrorSeverityCritical_get", "()I", "")]
		public static int GAErrorSeverityCritical_get ()
		{
			// Only the method ID is cached here. The int itself is fetched from Java again on
			// every call, so callers that need it often may want to keep the returned value.
			if (id_GAErrorSeverityCritical_get == IntPtr.Zero)
				id_GAErrorSeverityCritical_get = JNIEnv.GetStaticMethodID (class_ref, "GAErrorSeverityCritical_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAErrorSeverityCritical_get);
			} finally {
			}
		}

		static		IntPtr		id_GAErrorSeverityDebug_get;
		/// <summary>
		/// Same pattern as GAErrorSeverityCritical_get, reading the Java value for the debug
		/// severity.
		/// </summary>
		[Register ("GAErrorSeverityDebug_get", "()I", "")]
		public static int GAErrorSeverityDebug_get ()
		{
			if (id_GAErrorSeverityDebug_get == IntPtr.Zero)
				id_GAErrorSeverityDebug_get = JNIEnv.GetStaticMethodID (class_ref, "GAErrorSeverityDebug_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAErrorSeverityDebug_get);
			} finally {
			}
		}

		static		IntPtr		id_GAErrorSeverityError_get;
		/// <summary>
		/// Same pattern, reading the Java value for the error severity.
		/// </summary>
		[Register ("GAErrorSeverityError_get", "()I", "")]
		public static int GAErrorSeverityError_get ()
		{
			if (id_GAErrorSeverityError_get == IntPtr.Zero)
				id_GAErrorSeverityError_get = JNIEnv.GetStaticMethodID (class_ref, "GAErrorSeverityError_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAErrorSeverityError_get);
			} finally {
			}
		}

		static		IntPtr		id_GAErrorSeverityInfo_get;
		/// <summary>
		/// Same pattern, reading the Java value for the info severity.
		/// </summary>
		[Register ("GAErrorSeverityInfo_get", "()I", "")]
		public static int GAErrorSeverityInfo_get ()
		{
			if (id_GAErrorSeverityInfo_get == IntPtr.Zero)
				id_GAErrorSeverityInfo_get = JNIEnv.GetStaticMethodID (class_ref, "GAErrorSeverityInfo_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAErrorSeverityInfo_get);
			} finally {
			}
		}

		static		IntPtr		id_GAErrorSeverityWarning_get;
		/// <summary>
		/// Same pattern, reading the Java value for the warning severity.
		/// </summary>
		[Register ("GAErrorSeverityWarning_get", "()I", "")]
		public static int GAErrorSeverityWarning_get ()
		{
			if (id_GAErrorSeverityWarning_get == IntPtr.Zero)
				id_GAErrorSeverityWarning_get = JNIEnv.GetStaticMethodID (class_ref, "GAErrorSeverityWarning_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAErrorSeverityWarning_get);
			} finally {
			}
		}

		static		IntPtr		id_GAProgressionStatusComplete_get;
		/// <summary>
		/// Returns the Java int for the complete progression status. It is read through the same
		/// cached-ID call as the severity getters.
		/// </summary>
		[Register ("GAProgressionStatusComplete_get", "()I", "")]
		public static int GAProgressionStatusComplete_get ()
		{
			if (id_GAProgressionStatusComplete_get == IntPtr.Zero)
				id_GAProgressionStatusComplete_get = JNIEnv.GetStaticMethodID (class_ref, "GAProgressionStatusComplete_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAProgressionStatusComplete_get);
			} finally {
			}
		}

		static		IntPtr		id_GAProgressionStatusFail_get;
		/// <summary>
		/// Returns the Java int for the fail progression status.
		/// </summary>
		[Register ("GAProgressionStatusFail_get", "()I", "")]
		public static int GAProgressionStatusFail_get ()
		{
			if (id_GAProgressionStatusFail_get == IntPtr.Zero)
				id_GAProgressionStatusFail_get = JNIEnv.GetStaticMethodID (class_ref, "GAProgressionStatusFail_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAProgressionStatusFail_get);
			} finally {
			}
		}

		static		IntPtr		id_GAProgressionStatusStart_get;
		/// <summary>
		/// Returns the Java int for the start progression status.
		/// </summary>
		[Register ("GAProgressionStatusStart_get", "()I", "")]
		public static int GAProgressionStatusStart_get ()
		{
			if (id_GAProgressionStatusStart_get == IntPtr.Zero)
				id_GAProgressionStatusStart_get = JNIEnv.GetStaticMethodID (class_ref, "GAProgressionStatusStart_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAProgressionStatusStart_get);
			} finally {
			}
		}

		static		IntPtr		id_GAResourceFlowTypeSink_get;
		/// <summary>
		/// Returns the Java int for the sink resource flow type.
		/// </summary>
		[Register ("GAResourceFlowTypeSink_get", "()I", "")]
		public static int GAResourceFlowTypeSink_get ()
		{
			if (id_GAResourceFlowTypeSink_get == IntPtr.Zero)
				id_GAResourceFlowTypeSink_get = JNIEnv.GetStaticMethodID (class_ref, "GAResourceFlowTypeSink_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAResourceFlowTypeSink_get);
			} finally {
			}
		}

		static		IntPtr		id_GAResourceFlowTypeSource_get;
		/// <summary>
		/// Returns the Java int for the source resource flow type.
		/// </summary>
		[Register ("GAResourceFlowTypeSource_get", "()I", "")]
		public static int GAResourceFlowTypeSource_get ()
		{
			if (id_GAResourceFlowTypeSource_get == IntPtr.Zero)
				id_GAResourceFlowTypeSource_get = JNIEnv.GetStaticMethodID (class_ref, "GAResourceFlowTypeSource_get", "()I");
			try {
				return JNIEnv.CallStaticIntMethod (class_ref, id_GAResourceFlowTypeSource_get);
			} finally {
			}
		}

		/// <summary>
		/// The StringVector IDs carry a J fragment right after the method name, meaning a long is
		/// the first Java argument, followed by the remaining argument types.
		/// </summary>
		static		IntPtr		id_StringVector_add_JLcom_gameanalytics_sdk_StringVector_Ljava_lang_String_;
		static		IntPtr		id_StringVector_capacity_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_StringVector_clear_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_StringVector_get_JLcom_gameanalytics_sdk_StringVector_I;
		static		IntPtr		id_StringVector_isEmpty_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_StringVector_reserve_JLcom_gameanalytics_sdk_StringVector_J;
		static		IntPtr		id_StringVector_set_JLcom_gameanalytics_sdk_StringVector_ILjava_lang_String_;
		static		IntPtr		id_StringVector_size_JLcom_gameanalytics_sdk_StringVector_;
		static		IntPtr		id_delete_CppWrapper_J;
		static		IntPtr		id_delete_StringVector_J;
		static		IntPtr		id_new_CppWrapper;
		/// <summary>
		/// Calls the Java method new_CppWrapper, whose signature is "()J", and returns its long
		/// result exactly as Java produced it.
		/// </summary>
		[Register ("new_CppWrapper", "()J", "")]
		public static long New_CppWrapper ()
		{
			// The lazy lookup happens before the try block, so a failed lookup throws before any
			// Java call is made.
			if (id_new_CppWrapper == IntPtr.Zero)
				id_new_CppWrapper = JNIEnv.GetStaticMethodID (class_ref, "new_CppWrapper", "()J");
			try {
				return JNIEnv.CallStaticLongMethod (class_ref, id_new_CppWrapper);
			} finally {
			}
		}

		static		IntPtr		id_new_StringVector__SWIG_0;
		/// <summary>
		/// Same pattern as New_CppWrapper, calling new_StringVector__SWIG_0 and returning its long
		/// result unchanged.
		/// </summary>
		[Register ("new_StringVector__SWIG_0", "()J", "")]
		public static long New_StringVector__SWIG_0 ()
		{
			if (id_new_StringVector__SWIG_0 == IntPtr.Zero)
				id_new_StringVector__SWIG_0 = JNIEnv.GetStaticMethodID (class_ref, "new_StringVector__SWIG_0", "()J");
			try {
				return JNIEnv.CallStaticLongMethod (class_ref, id_new_StringVector__SWIG_0);
			} finally {
			}
		}

		/// <summary>
		/// Cache slot for the Java method new_StringVector__SWIG_1, whose name records one long (J)
		/// parameter.
		/// </summary>
		static		IntPtr		id_new_StringVector__SWIG_1_J;
	
	}
}
