using System;
using Android.Runtime;

namespace Com.Adjust.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.adjust.sdk']/class[@name='ActivityPackage']"
	/// <summary>
	/// One request the Adjust SDK sends (a session, an event, a revenue). The binding only passes
	/// it between Java calls, so it exposes no members of its own.
	/// </summary>
	[global::Android.Runtime.Register ("com/adjust/sdk/ActivityPackage", DoNotGenerateAcw=true)]
	public class ActivityPackage : global::Java.Lang.Object
	{
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/adjust/sdk/ActivityPackage", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ActivityPackage); }
		}

		/// <summary>
		/// Wraps an existing Java package; transfer says who releases the reference.
		/// </summary>
		protected ActivityPackage (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}
	}
}
