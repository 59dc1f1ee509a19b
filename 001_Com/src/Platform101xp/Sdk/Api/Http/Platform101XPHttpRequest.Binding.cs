/*
 * Xamarin.Android binding for a Java request class. class_ref looks up the JNI class handle once
 * and caches it, and ThresholdClass and ThresholdType report it so that base Java.Lang.Object
 * calls target this class. When Java calls execute(listener), n_Execute wraps the object and
 * listener handles as managed peers and calls the managed Execute. GetExecute...Handler builds the
 * delegate the runtime registers for that native callback and caches it. The method and
 * constructor ID fields are only declared here.
 */
using System;
using Android.Runtime;


namespace Com.Platform101xp.Sdk.Api.Http {
	[global::Android.Runtime.RegisterAttribute ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest", DoNotGenerateAcw=true)]
	public partial class Platform101XPHttpRequest : global::Java.Lang.Object {

		/// <summary>
		/// Starts as zero; JNIEnv.FindClass fills it through the ref argument on first access, and
		/// later accesses reuse the cached handle.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Platform101XPHttpRequest); }
		}


		/// <summary>
		/// Wraps an existing Java object; transfer says whether this peer takes over the reference
		/// it is given.
		/// </summary>
		protected Platform101XPHttpRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


		static Delegate cb_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the JNI-callable delegate on the first call and stores it in the static field, so
		/// every later call returns that same delegate.
		/// </summary>
		static Delegate GetExecute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_Handler ()
		{
			if (cb_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_ == null)
				cb_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_);
			return cb_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_;
		}

		/// <summary>
		/// Java reaches this through the registered delegate. DoNotTransfer is used because the
		/// incoming handles belong to the JNI call frame, not to the new peers.
		/// </summary>
		static void n_Execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener p0 = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Execute (p0);
		}
#pragma warning restore 0169

		static IntPtr id_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_;

		static IntPtr id_ctor_Ljava_lang_String_Lcom_platform101xp_sdk_api_Platform101XPParameters_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpMethod_Ljava_lang_Class_;
	}
}
