using System;
using Android.Runtime;

namespace Com.Adjust.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ActivityKind']"
	/// <summary>
	/// Binding for the Java enum naming what a response answers (session, event, revenue...). Its
	/// values come from Java, as ResponseData.ActivityKind returns them.
	/// </summary>
	[global::Android.Runtime.Register ("com/adjust/sdk/ActivityKind", DoNotGenerateAcw=true)]
	public sealed class ActivityKind : global::Java.Lang.Enum
	{
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/adjust/sdk/ActivityKind", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ActivityKind); }
		}

		internal ActivityKind (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}
	}
}
