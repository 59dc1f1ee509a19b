using System;
using Android.Runtime;

namespace MobileAppTracking {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.mobileapptracker']/interface[@name='MATResponse']"
	/// <summary>
	/// Listener the tracker reports server answers to (MobileAppTracker.SetMATResponse). Only its
	/// handle is passed to Java here, so no method of it is bound.
	/// </summary>
	[Register ("com/mobileapptracker/MATResponse", "", "MobileAppTracking.IMATResponseInvoker")]
	public partial interface IMATResponse : IJavaObject {
	}

	[global::Android.Runtime.Register ("com/mobileapptracker/MATResponse", DoNotGenerateAcw=true)]
	internal class IMATResponseInvoker : global::Java.Lang.Object, IMATResponse {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/mobileapptracker/MATResponse");
		IntPtr class_ref;

		public static IMATResponse GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IMATResponse> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of another Java type is rejected before
		/// any wrapper takes it over.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.mobileapptracker.MATResponse"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IMATResponseInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IMATResponseInvoker); }
		}
	}
}
