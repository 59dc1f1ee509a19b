/*
 * Wraps a Java settings class so that C# code can create it and hold its handle through JNI. The
 * Java class reference and the constructor method ID are looked up once, cached in static fields
 * and reused. The constructor makes the Java object in one of two ways. For a managed subclass it
 * builds the subclass's own Java type. Otherwise it calls the base class's no-argument
 * constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Platform101xp.Sdk.Internal {
	[global::Android.Runtime.RegisterAttribute ("com/platform101xp/sdk/internal/Platform101XPSettings", DoNotGenerateAcw=true)]
	public class Platform101XPSettings : global::Java.Lang.Object
	{
		/// <summary>
		/// Filled in by FindClass on the first read of class_ref, then reused.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/platform101xp/sdk/internal/Platform101XPSettings", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the binding base which Java class and managed type this wrapper stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Platform101XPSettings); }
		}

		protected Platform101XPSettings (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public Platform101XPSettings ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java peer already exists, so no second instance is made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass is created from its own Java type, so the Java object matches
				// the subclass and not the base class.
				if (GetType () != typeof (Platform101XPSettings)) {
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V", new JValue[0]);
					return;
				}
				// The constructor method ID is looked up only once and then kept in id_ctor.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue[0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue[0]);
			} finally {
			}
		}

		static IntPtr id_loadBoolean_Ljava_lang_String_Z;
		static IntPtr id_loadInt_Ljava_lang_String_I;
		static IntPtr id_loadLong_Ljava_lang_String_J;
		static IntPtr id_loadString_Ljava_lang_String_;
		static IntPtr id_saveBoolean_Ljava_lang_String_Z;
		static IntPtr id_saveInt_Ljava_lang_String_I;
		static IntPtr id_saveLong_Ljava_lang_String_J;
		static IntPtr id_saveString_Ljava_lang_String_Ljava_lang_String_;
	}
}
