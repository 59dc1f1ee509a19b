using System;
using System.Collections.Generic;
using Android.Runtime;
namespace Com.Platform101xp.Sdk.Internal {
	/// <summary>
	/// The session bookkeeping of Platform101XPUserTiming: the total of the stored sessions, the
	/// clearing of them, and the reading back of a saved session list. The Java callbacks for
	/// these (n_CalculateSessionSum_J, n_ClearSession_J, n_DeserializeSessions_Ljava_lang_String_)
	/// are in Platform101XPUserTiming.cs.
	/// </summary>
	public partial class Platform101XPUserTiming {

		[Register ("CalculateSessionSum", "(J)J", "GetCalculateSessionSum_JHandler")]
		public virtual unsafe long CalculateSessionSum (long p0)
		{
			if (id_CalculateSessionSum_J == IntPtr.Zero)
				id_CalculateSessionSum_J = JNIEnv.GetMethodID (class_ref, "CalculateSessionSum", "(J)J");
			try {
				// The long goes by value, so nothing needs releasing.
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod (Handle, id_CalculateSessionSum_J, new JValue (p0));
				else
					return JNIEnv.CallNonvirtualLongMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "CalculateSessionSum", "(J)J"), new JValue (p0));
			} finally {
			}
		}

		[Register ("ClearSession", "(J)V", "GetClearSession_JHandler")]
		public virtual unsafe void ClearSession (long p0)
		{
			if (id_ClearSession_J == IntPtr.Zero)
				id_ClearSession_J = JNIEnv.GetMethodID (class_ref, "ClearSession", "(J)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_ClearSession_J, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ClearSession", "(J)V"), new JValue (p0));
			} finally {
			}
		}

		/// <summary>
		/// The sessions saved as text by serializeSessions, read back; null when Java returns none.
		/// </summary>
		[Register ("deserializeSessions", "(Ljava/lang/String;)Ljava/util/ArrayList;", "GetDeserializeSessions_Ljava_lang_String_Handler")]
		protected virtual unsafe IList<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming.TimeSession> DeserializeSessions (string p0)
		{
			if (id_deserializeSessions_Ljava_lang_String_ == IntPtr.Zero)
				id_deserializeSessions_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "deserializeSessions", "(Ljava/lang/String;)Ljava/util/ArrayList;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The returned list reference is handed to the JavaList wrapper, which owns it.
				if (GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming.TimeSession>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_deserializeSessions_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<global::Com.Platform101xp.Sdk.Internal.Platform101XPUserTiming.TimeSession>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deserializeSessions", "(Ljava/lang/String;)Ljava/util/ArrayList;"), new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
