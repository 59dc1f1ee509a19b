using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk.Api.Http {
	public partial class Platform101XPHttpRequest {

		/// <summary>
		/// Sends the request; the listener receives the parsed model or the error when the answer
		/// arrives. The callback delegate for Java overrides is GetExecute_..._Handler in
		/// Platform101XPHttpRequest.Binding.cs.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("execute", "(Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpRequestListener;)V", "GetExecute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_Handler")]
		public virtual unsafe void Execute (global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener p0)
		{
			if (id_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_ == IntPtr.Zero)
				id_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_ = JNIEnv.GetMethodID (class_ref, "execute", "(Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpRequestListener;)V");
			try {
				// A managed subclass calls the Java body nonvirtually, so an override calling base
				// does not come back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_execute_Lcom_platform101xp_sdk_api_http_Platform101XPHttpRequest_HttpRequestListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "execute", "(Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpRequestListener;)V"), new JValue (p0));
			} finally {
			}
		}
	}
}
