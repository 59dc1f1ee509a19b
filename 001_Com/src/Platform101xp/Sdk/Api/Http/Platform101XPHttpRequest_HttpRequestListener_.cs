/*
 * Declares the managed form of the Java listener interface and its invoker.
 * IHttpRequestListenerInvoker wraps a Java object that implements the interface. Its constructor
 * checks the object's type and keeps a global reference to the object's class, and its OnResult
 * calls Java's onResult through JNI. In the other direction, n_OnResult is reached through the
 * handler named in the interface's Register attribute and turns a Java call into a managed
 * OnResult. Dispose releases the global class reference before the base cleanup.
 */
using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk.Api.Http {
	public partial class Platform101XPHttpRequest {
		[global::Android.Runtime.RegisterAttribute ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpRequestListener", "", "Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest/IHttpRequestListenerInvoker")]
		public interface IHttpRequestListener : IJavaObject, IDisposable {
			[global::Android.Runtime.RegisterAttribute ("onResult", "(Lcom/platform101xp/sdk/api/model/Platform101XPModel;Lcom/platform101xp/sdk/Platform101XPError;)V", "GetOnResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_Handler:Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest/IHttpRequestListenerInvoker, miveto")]
			void OnResult (global::Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel p0, global::Com.Platform101xp.Sdk.Platform101XPError p1);
		}

		[global::Android.Runtime.RegisterAttribute ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpRequestListener", DoNotGenerateAcw=true)]
		internal partial class IHttpRequestListenerInvoker : global::Java.Lang.Object, global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener {

			/// <summary>
			/// Resolved when the type initializes; Validate uses it for the instance-of check.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpRequestListener");

			/// <summary>
			/// A global reference to the wrapped object's actual runtime class, held per instance,
			/// so method IDs are resolved against that class and not the interface.
			/// </summary>
			IntPtr class_ref;

			public static global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener GetObject (IntPtr handle, JniHandleOwnership transfer) => global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener> (handle, transfer);

			/// <summary>
			/// Runs before the base constructor takes the handle, so a handle of the wrong type is
			/// rejected with an InvalidCastException naming both types and is never wrapped.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance (handle), "com.platform101xp.sdk.api.http.Platform101XPHttpRequest.HttpRequestListener"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// class_ref is set to zero after deletion, so a second Dispose skips
				// DeleteGlobalRef.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IHttpRequestListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (IHttpRequestListenerInvoker.Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference. It is promoted to a global reference
				// so it outlives the current JNI frame, and the local reference is then freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IHttpRequestListenerInvoker); }
			}

#pragma warning disable 0169
			static Delegate cb_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_;
			/// <summary>
			/// Builds the marshalling delegate on first request and caches it, so every later
			/// request returns the same instance.
			/// </summary>
			static Delegate GetOnResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_Handler ()
			{
				if (cb_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_ == null)
					cb_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_);
				return cb_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_;
			}

			/// <summary>
			/// The handles come from the JNI frame, so DoNotTransfer leaves their ownership there
			/// while peers are looked up or created for them.
			/// </summary>
			static void n_OnResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener __this = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel p0 = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Com.Platform101xp.Sdk.Platform101XPError p1 = global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Platform101XPError> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnResult (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// An instance field, because the ID is looked up against this instance's class_ref,
			/// which can differ between wrapped objects.
			/// </summary>
			IntPtr id_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_;
			public unsafe void OnResult (global::Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel p0, global::Com.Platform101xp.Sdk.Platform101XPError p1)
			{
				if (id_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_ == IntPtr.Zero)
					id_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_ = JNIEnv.GetMethodID (class_ref, "onResult", "(Lcom/platform101xp/sdk/api/model/Platform101XPModel;Lcom/platform101xp/sdk/Platform101XPError;)V");
				// Invokes Java's void onResult with both arguments wrapped as JValue handles.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onResult_Lcom_platform101xp_sdk_api_model_Platform101XPModel_Lcom_platform101xp_sdk_Platform101XPError_, new JValue (p0), new JValue (p1));
			}
		}
	}
}
