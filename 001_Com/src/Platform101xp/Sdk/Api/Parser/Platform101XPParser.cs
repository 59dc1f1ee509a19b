using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk.Api.Parser {
	/// <summary>
	/// Binding for the Java parser that turns a server answer into a Platform101XP model. The
	/// binding only passes it through Platform101XPHttpRequest.Parser, so it exposes no members of
	/// its own.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/platform101xp/sdk/api/parser/Platform101XPParser", DoNotGenerateAcw=true)]
	public partial class Platform101XPParser : global::Java.Lang.Object {

		/// <summary>
		/// Holds the cached class handle that FindClass fills in on first use of class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/platform101xp/sdk/api/parser/Platform101XPParser", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Platform101XPParser); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java parser, with ownership of the handle
		/// decided by transfer.
		/// </summary>
		protected Platform101XPParser (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
