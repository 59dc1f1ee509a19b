using System;
using Android.Runtime;

namespace MobileAppTracking {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mobileapptracker']/class[@name='MATEventItem']"
	/// <summary>
	/// One item of a measured event (MobileAppTracker.MeasureAction overloads that take an event
	/// item). The binding passes it to Java by its handle only.
	/// </summary>
	[global::Android.Runtime.Register ("com/mobileapptracker/MATEventItem", DoNotGenerateAcw=true)]
	public partial class MATEventItem : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/mobileapptracker/MATEventItem", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (MATEventItem); }
		}

		protected MATEventItem (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
