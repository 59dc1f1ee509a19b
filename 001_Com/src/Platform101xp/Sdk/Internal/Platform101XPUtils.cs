/*
 * Exposes static Java methods of one Java class to C# as read-only string properties through JNI.
 * Each getter looks up the static method ID on first use and keeps it in a static field. It then
 * calls the method against the class reference from class_ref and copies the returned Java string
 * into a .NET string. The constructor creates the backing Java object, taking a separate path when
 * the runtime type is a subclass.
 */
using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk.Internal
{
	/// <summary>
	/// Platform101XPUtils class
	/// </summary>
	[global::Android.Runtime.Register ("com/platform101xp/sdk/internal/Platform101XPUtils", DoNotGenerateAcw=true)]
	public class Platform101XPUtils : global::Java.Lang.Object {
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// FindClass gets java_class_handle by ref so a resolved class handle can be stored and
		/// reused by later lookups.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/platform101xp/sdk/internal/Platform101XPUtils", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Platform101XPUtils); }
		}

		/// <summary>
		/// Wraps an existing Java handle instead of creating a new object; transfer says whether
		/// this wrapper takes over the reference.
		/// </summary>
		protected Platform101XPUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public Platform101XPUtils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";
			try {
				// A handle set before this point means the Java object already exists, so creating
				// another would leave two Java objects behind one wrapper.
				if (Handle != IntPtr.Zero)
					return;

				// For a subclass, the Java instance is created from the subclass's own type rather
				// than from this class's cached constructor ID.
				if (GetType () != typeof (Platform101XPUtils)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), __id),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, __id);
					return;
				}

				// A zero ID means the constructor has not been looked up yet; after the first
				// lookup, every later construction reuses it.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", __id);
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		static IntPtr id_getDeviceId;
		public static unsafe global::System.String DeviceId {
			[Register ("getDeviceId", "()Ljava/lang/String;", "GetGetDeviceIdHandler")]
			get {
				if (id_getDeviceId == IntPtr.Zero)
					id_getDeviceId = JNIEnv.GetStaticMethodID (class_ref, "getDeviceId", "()Ljava/lang/String;");
				try {
					// TransferLocalRef lets GetString release the local reference to the Java
					// string after copying its text, so repeated reads do not pile up local
					// references.
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceId), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getFingerprint;
		public static unsafe global::System.String Fingerprint {
			[Register ("getFingerprint", "()Ljava/lang/String;", "GetGetFingerprintHandler")]
			get {
				if (id_getFingerprint == IntPtr.Zero)
					id_getFingerprint = JNIEnv.GetStaticMethodID (class_ref, "getFingerprint", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getFingerprint), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getLocale;
		public static unsafe global::System.String Locale {
			[Register ("getLocale", "()Ljava/lang/String;", "GetGetLocaleHandler")]
			get {
				if (id_getLocale == IntPtr.Zero)
					id_getLocale = JNIEnv.GetStaticMethodID (class_ref, "getLocale", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getLocale), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_dpiToPixel_I;
		static IntPtr id_getManifestMeta_Ljava_lang_String_;
	}
}
