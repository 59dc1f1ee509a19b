using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.Helper {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.helper']/class[@name='SamsungIapHelper']"
	/// <summary>
	/// The entry point of the Samsung in-app purchase library: one helper per app, got with
	/// GetInstance for a context and a mode (0 commercial, 1 test that succeeds). It asks the store
	/// for the catalog, the user's past purchases and a payment; each answer comes back on the
	/// listener passed in.
	/// </summary>
	[global::Android.Runtime.Register ("com/samsung/android/sdk/iap/lib/helper/SamsungIapHelper", DoNotGenerateAcw=true)]
	public partial class SamsungIapHelper : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/samsung/android/sdk/iap/lib/helper/SamsungIapHelper", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SamsungIapHelper); }
		}

		/// <summary>
		/// Wraps an existing Java helper; transfer decides whether this wrapper takes over the
		/// reference.
		/// </summary>
		protected SamsungIapHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_getInstance_Landroid_content_Context_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.helper']/class[@name='SamsungIapHelper']/method[@name='getInstance' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int']]"
		[Register ("getInstance", "(Landroid/content/Context;I)Lcom/samsung/android/sdk/iap/lib/helper/SamsungIapHelper;", "")]
		public static unsafe global::Com.Samsung.Android.Sdk.Iap.Lib.Helper.SamsungIapHelper GetInstance (global::Android.Content.Context p0, int p1)
		{
			if (id_getInstance_Landroid_content_Context_I == IntPtr.Zero)
				id_getInstance_Landroid_content_Context_I = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "(Landroid/content/Context;I)Lcom/samsung/android/sdk/iap/lib/helper/SamsungIapHelper;");
			try {
				// The returned local reference is handed to the wrapper (TransferLocalRef).
				return global::Java.Lang.Object.GetObject<global::Com.Samsung.Android.Sdk.Iap.Lib.Helper.SamsungIapHelper> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance_Landroid_content_Context_I, new JValue (p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static IntPtr id_getItemList_IILjava_lang_String_ILcom_samsung_android_sdk_iap_lib_listener_OnGetItemListener_Z;
		/// <summary>
		/// Asks for the catalog items numbered p0 to p1 of type p2 ("00" all, "01" consumable ...)
		/// in mode p3; p4 receives them. p5 says whether the library shows its own error dialog.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.helper']/class[@name='SamsungIapHelper']/method[@name='getItemList' and count(parameter)=6]"
		[Register ("getItemList", "(IILjava/lang/String;ILcom/samsung/android/sdk/iap/lib/listener/OnGetItemListener;Z)V", "")]
		public unsafe void GetItemList (int p0, int p1, string p2, int p3, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetItemListener p4, bool p5)
		{
			if (id_getItemList_IILjava_lang_String_ILcom_samsung_android_sdk_iap_lib_listener_OnGetItemListener_Z == IntPtr.Zero)
				id_getItemList_IILjava_lang_String_ILcom_samsung_android_sdk_iap_lib_listener_OnGetItemListener_Z = JNIEnv.GetMethodID (class_ref, "getItemList", "(IILjava/lang/String;ILcom/samsung/android/sdk/iap/lib/listener/OnGetItemListener;Z)V");
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				JNIEnv.CallVoidMethod (Handle, id_getItemList_IILjava_lang_String_ILcom_samsung_android_sdk_iap_lib_listener_OnGetItemListener_Z, new JValue (p0), new JValue (p1), new JValue (native_p2), new JValue (p3), new JValue (p4), new JValue (p5));
			} finally {
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		static IntPtr id_getItemInboxList_IILjava_lang_String_Ljava_lang_String_Lcom_samsung_android_sdk_iap_lib_listener_OnGetInboxListener_;
		/// <summary>
		/// Asks for the user's purchases numbered p0 to p1 made between the dates p2 and p3
		/// ("yyyyMMdd"); p4 receives them.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.helper']/class[@name='SamsungIapHelper']/method[@name='getItemInboxList' and count(parameter)=5]"
		[Register ("getItemInboxList", "(IILjava/lang/String;Ljava/lang/String;Lcom/samsung/android/sdk/iap/lib/listener/OnGetInboxListener;)V", "")]
		public unsafe void GetItemInboxList (int p0, int p1, string p2, string p3, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnGetInboxListener p4)
		{
			if (id_getItemInboxList_IILjava_lang_String_Ljava_lang_String_Lcom_samsung_android_sdk_iap_lib_listener_OnGetInboxListener_ == IntPtr.Zero)
				id_getItemInboxList_IILjava_lang_String_Ljava_lang_String_Lcom_samsung_android_sdk_iap_lib_listener_OnGetInboxListener_ = JNIEnv.GetMethodID (class_ref, "getItemInboxList", "(IILjava/lang/String;Ljava/lang/String;Lcom/samsung/android/sdk/iap/lib/listener/OnGetInboxListener;)V");
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			try {
				JNIEnv.CallVoidMethod (Handle, id_getItemInboxList_IILjava_lang_String_Ljava_lang_String_Lcom_samsung_android_sdk_iap_lib_listener_OnGetInboxListener_, new JValue (p0), new JValue (p1), new JValue (native_p2), new JValue (native_p3), new JValue (p4));
			} finally {
				JNIEnv.DeleteLocalRef (native_p2);
				JNIEnv.DeleteLocalRef (native_p3);
			}
		}

		static IntPtr id_startPayment_Ljava_lang_String_ZLcom_samsung_android_sdk_iap_lib_listener_OnPaymentListener_;
		/// <summary>
		/// Starts buying item p0; p1 says whether the library shows its own success dialog, p2
		/// receives the outcome.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.samsung.android.sdk.iap.lib.helper']/class[@name='SamsungIapHelper']/method[@name='startPayment' and count(parameter)=3]"
		[Register ("startPayment", "(Ljava/lang/String;ZLcom/samsung/android/sdk/iap/lib/listener/OnPaymentListener;)V", "")]
		public unsafe void StartPayment (string p0, bool p1, global::Com.Samsung.Android.Sdk.Iap.Lib.Listener.IOnPaymentListener p2)
		{
			if (id_startPayment_Ljava_lang_String_ZLcom_samsung_android_sdk_iap_lib_listener_OnPaymentListener_ == IntPtr.Zero)
				id_startPayment_Ljava_lang_String_ZLcom_samsung_android_sdk_iap_lib_listener_OnPaymentListener_ = JNIEnv.GetMethodID (class_ref, "startPayment", "(Ljava/lang/String;ZLcom/samsung/android/sdk/iap/lib/listener/OnPaymentListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JNIEnv.CallVoidMethod (Handle, id_startPayment_Ljava_lang_String_ZLcom_samsung_android_sdk_iap_lib_listener_OnPaymentListener_, new JValue (native_p0), new JValue (p1), new JValue (p2));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
