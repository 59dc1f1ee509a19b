/*
 * Wraps the Java NorlarixTrackingManager class: its log tag constant, a constructor that creates
 * the matching Java object, and two static properties that call Java getters. Each Java member is
 * reached through a JNI method ID that is resolved once and cached in a static field. The call is
 * then made against the class from class_ref. No result values are cached, so every property read
 * calls into Java again.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Norlarix.Asotracking
{
	[global::Android.Runtime.Register ("com/norlarix/asotracking/NorlarixTrackingManager", DoNotGenerateAcw=true)]
	public partial class NorlarixTrackingManager
	{
		/// <summary>
		/// A const is copied into the calling code when it is compiled. If the Java value changes,
		/// this copy does not follow until the binding itself is updated.
		/// </summary>
		[Register ("NORLARIX_LOG_TAG")]
		public const string NorlarixLogTag = "NorlarixTracking";

		/// <summary>
		/// Filled by FindClass through class_ref, so the class is looked up by name only once.
		/// </summary>
		internal static IntPtr java_class_handle;
		static IntPtr id_ctor;
		static IntPtr id_getClientId;
		static IntPtr id_isAppTrackingEnabled;
		static IntPtr id_c2dMessageReceived_Landroid_content_Context_;
		static IntPtr id_initialize_Landroid_app_Application_;
		static IntPtr id_promptForRating_Landroid_app_Activity_;
		static IntPtr id_setAppTrackingEnabled_Landroid_content_Context_Z;
		static IntPtr id_setClientId_Landroid_content_Context_Ljava_lang_String_;
		static IntPtr id_setDebugModeEnabled_Z;
		static IntPtr id_uploadCustomEvent_Landroid_content_Context_;
		static IntPtr id_uploadPurchase_Landroid_content_Context_Lcom_norlarix_asotracking_NorlarixTrackingManager_PurchaseEvent_DLjava_lang_String_;
		static IntPtr id_uploadPurchase_Landroid_content_Context_Lcom_norlarix_asotracking_NorlarixTrackingManager_PurchaseEvent_DLjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_uploadPurchaseEvent_Landroid_content_Context_Ljava_lang_String_DLjava_lang_String_;
		static IntPtr id_uploadRegistration_Landroid_content_Context_Lcom_norlarix_asotracking_NorlarixTrackingManager_RegistrationEvent_;
		static IntPtr id_uploadRegistrationEvent_Landroid_content_Context_Ljava_lang_String_;

		/// <summary>
		/// Wraps an existing Java reference without creating a new Java object. It is protected so
		/// that subclasses can chain to it.
		/// </summary>
		protected NorlarixTrackingManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlarix.asotracking']/class[@name='NorlarixTrackingManager']/constructor[@name='NorlarixTrackingManager' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public NorlarixTrackingManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object is bound to this peer, so no new
			// one is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object must be created from the subclass's own
				// Java type. That path uses GetType() and the ()V signature instead of this
				// class's constructor ID.
				if (GetType () != typeof (NorlarixTrackingManager)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The Java object is allocated first and bound with SetHandle.
				// FinishCreateInstance then runs the Java constructor on it.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlarix/asotracking/NorlarixTrackingManager", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (NorlarixTrackingManager); }
		}

		/// <summary>
		/// Calls the static Java getClientId() on every read. The returned Java string is copied
		/// into a managed string, and a null result stays null.
		/// </summary>
		public static string ClientId {
			[Register ("getClientId", "()Ljava/lang/String;", "GetGetClientIdHandler")]
			get {
				if (id_getClientId == IntPtr.Zero)
					id_getClientId = JNIEnv.GetStaticMethodID (class_ref, "getClientId", "()Ljava/lang/String;");
				try {
					// TransferLocalRef lets GetString release the local reference after it copies
					// the string.
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_getClientId), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Reads the Java static isAppTrackingEnabled() each time, so a change on the Java side
		/// shows up at once.
		/// </summary>
		public static bool IsAppTrackingEnabled {
			[Register ("isAppTrackingEnabled", "()Z", "GetIsAppTrackingEnabledHandler")]
			get {
				if (id_isAppTrackingEnabled == IntPtr.Zero)
					id_isAppTrackingEnabled = JNIEnv.GetStaticMethodID (class_ref, "isAppTrackingEnabled", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod (class_ref, id_isAppTrackingEnabled);
				} finally {
				}
			}
		}
	}
}
