/*
 * Binds a nested Java enum of HTTP methods. Get and Post read the enum's static constants through
 * static field IDs that are cached after first use. Values calls Java's values() and converts the
 * returned array into managed HttpMethod peers. Every ID lookup goes through class_ref, which
 * resolves and caches the enum's class handle first.
 */
using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk.Api.Http {
	public partial class Platform101XPHttpRequest {
		[global::Android.Runtime.RegisterAttribute ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpMethod", DoNotGenerateAcw=true)]
		public sealed class HttpMethod : global::Java.Lang.Enum {

			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpMethod", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (HttpMethod); }
			}

			/// <summary>
			/// Internal, so instances come only from wrapping existing Java handles, not from
			/// managed construction.
			/// </summary>
			internal HttpMethod (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr GET_jfieldId;
			[global::Android.Runtime.RegisterAttribute ("GET")]
			public static global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod Get {
				get {
					// The field ID is resolved once, but each read fetches the constant again;
					// TransferLocalRef gives the fresh local reference to the returned peer.
					if (GET_jfieldId == IntPtr.Zero)
						GET_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GET", "Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpMethod;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, GET_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr POST_jfieldId;
			[global::Android.Runtime.RegisterAttribute ("POST")]
			public static global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod Post {
				get {
					// Same pattern as Get, with its own cached ID for the POST constant.
					if (POST_jfieldId == IntPtr.Zero)
						POST_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "POST", "Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpMethod;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, POST_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr id_valueOf_Ljava_lang_String_;

			static IntPtr id_values;
			[global::Android.Runtime.RegisterAttribute ("values", "()[Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpMethod;", "")]
			public static global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/platform101xp/sdk/api/http/Platform101XPHttpRequest$HttpMethod;");
				// values() returns a new Java array; GetArray takes over that local reference and
				// builds a managed array of HttpMethod peers in the order Java returns them.
				IntPtr __ret = JNIEnv.CallStaticObjectMethod (class_ref, id_values);
				return (global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod[]) JNIEnv.GetArray (__ret, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpMethod));
			}

		}
	}
}
