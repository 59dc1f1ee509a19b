/*
 * Exposes the Java object's protected parser field as a managed property, reading and writing the
 * field directly through JNI instead of through a Java method.
 */
using System;
using Android.Runtime;

using P0 = Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel;
using P1 = Com.Platform101xp.Sdk.Platform101XPError;

namespace Com.Platform101xp.Sdk.Api.Http {
	partial class Platform101XPHttpRequest {
		static IntPtr parser_jfieldId;

		[global::Android.Runtime.RegisterAttribute ("parser")]
		protected Com.Platform101xp.Sdk.Api.Parser.Platform101XPParser Parser {
			get {
				// The field ID is looked up on first use and cached in the static field; the
				// getter and setter share it.
				if (parser_jfieldId == IntPtr.Zero)
					parser_jfieldId = JNIEnv.GetFieldID (class_ref, "parser", "Lcom/platform101xp/sdk/api/parser/Platform101XPParser;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, parser_jfieldId);
				// GetObjectField returns a local reference, and TransferLocalRef hands it to the
				// returned peer.
				return Java.Lang.Object.GetObject<Com.Platform101xp.Sdk.Api.Parser.Platform101XPParser> (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (parser_jfieldId == IntPtr.Zero)
					parser_jfieldId = JNIEnv.GetFieldID (class_ref, "parser", "Lcom/platform101xp/sdk/api/parser/Platform101XPParser;");
				// The setter passes a temporary local reference and deletes it in finally, so it
				// is released even if SetField throws.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, parser_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			} 
		}
	}
}
