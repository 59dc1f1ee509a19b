using System;
using Android.Runtime;

namespace RU.OK.Android.Sdk
{
	/// <summary>
	/// The Odnoklassniki calls that take a listener: setting the one behind the Success and Error
	/// events, and opening the invite, suggest and posting widgets, each of which reports to the
	/// listener it is given.
	/// </summary>
	public partial class Odnoklassniki {

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='setOkListener' and count(parameter)=1 and parameter[1][@type='ru.ok.android.sdk.OkListener']]"
		[Register ("setOkListener", "(Lru/ok/android/sdk/OkListener;)V", "")]
		public unsafe void SetOkListener (global::RU.OK.Android.Sdk.IOkListener p0)
		{
			if (id_setOkListener_Lru_ok_android_sdk_OkListener_ == IntPtr.Zero)
				id_setOkListener_Lru_ok_android_sdk_OkListener_ = JNIEnv.GetMethodID (class_ref, "setOkListener", "(Lru/ok/android/sdk/OkListener;)V");
			try {
				// The listener goes by its existing handle; null clears the Java field.
				JNIEnv.CallVoidMethod (Handle, id_setOkListener_Lru_ok_android_sdk_OkListener_, new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='performAppInvite' and count(parameter)=1 and parameter[1][@type='ru.ok.android.sdk.OkListener']]"
		[Register ("performAppInvite", "(Lru/ok/android/sdk/OkListener;)V", "GetPerformAppInvite_Lru_ok_android_sdk_OkListener_Handler")]
		public virtual unsafe void PerformAppInvite (global::RU.OK.Android.Sdk.IOkListener p0)
		{
			if (id_performAppInvite_Lru_ok_android_sdk_OkListener_ == IntPtr.Zero)
				id_performAppInvite_Lru_ok_android_sdk_OkListener_ = JNIEnv.GetMethodID (class_ref, "performAppInvite", "(Lru/ok/android/sdk/OkListener;)V");
			try {
				// A managed subclass calls the Java body nonvirtually, so its override calling
				// base does not come back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_performAppInvite_Lru_ok_android_sdk_OkListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "performAppInvite", "(Lru/ok/android/sdk/OkListener;)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='performAppSuggest' and count(parameter)=1 and parameter[1][@type='ru.ok.android.sdk.OkListener']]"
		[Register ("performAppSuggest", "(Lru/ok/android/sdk/OkListener;)V", "GetPerformAppSuggest_Lru_ok_android_sdk_OkListener_Handler")]
		public virtual unsafe void PerformAppSuggest (global::RU.OK.Android.Sdk.IOkListener p0)
		{
			if (id_performAppSuggest_Lru_ok_android_sdk_OkListener_ == IntPtr.Zero)
				id_performAppSuggest_Lru_ok_android_sdk_OkListener_ = JNIEnv.GetMethodID (class_ref, "performAppSuggest", "(Lru/ok/android/sdk/OkListener;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_performAppSuggest_Lru_ok_android_sdk_OkListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "performAppSuggest", "(Lru/ok/android/sdk/OkListener;)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='ru.ok.android.sdk']/class[@name='Odnoklassniki']/method[@name='performPosting' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean'] and parameter[3][@type='ru.ok.android.sdk.OkListener']]"
		[Register ("performPosting", "(Ljava/lang/String;ZLru/ok/android/sdk/OkListener;)V", "GetPerformPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_Handler")]
		public virtual unsafe void PerformPosting (string p0, bool p1, global::RU.OK.Android.Sdk.IOkListener p2)
		{
			if (id_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_ == IntPtr.Zero)
				id_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_ = JNIEnv.GetMethodID (class_ref, "performPosting", "(Ljava/lang/String;ZLru/ok/android/sdk/OkListener;)V");
			// The attachment text becomes a local reference owned here and freed after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_performPosting_Ljava_lang_String_ZLru_ok_android_sdk_OkListener_, new JValue (native_p0), new JValue (p1), new JValue (p2));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "performPosting", "(Ljava/lang/String;ZLru/ok/android/sdk/OkListener;)V"), new JValue (native_p0), new JValue (p1), new JValue (p2));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
