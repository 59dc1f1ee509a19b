/*
 * Wraps a Java com.adjust.sdk.IPackageHandler object so it can pass through C# code as the
 * IPackageHandler interface. The invoker checks the handle's type, keeps a global reference to the
 * object's class, and frees that reference on dispose.
 */
using System;
using Android.Runtime;

namespace Com.Adjust.Sdk {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.adjust.sdk']/interface[@name='IPackageHandler']"
	/// <summary>
	/// The Adjust SDK's queue of activity packages. The binding only hands it to RequestHandler's
	/// constructor, so no method of it is bound here.
	/// </summary>
	[Register ("com/adjust/sdk/IPackageHandler", "", "Com.Adjust.Sdk.IPackageHandlerInvoker")]
	public partial interface IPackageHandler : IJavaObject {
	}

	[global::Android.Runtime.Register ("com/adjust/sdk/IPackageHandler", DoNotGenerateAcw=true)]
	internal class IPackageHandlerInvoker : global::Java.Lang.Object, IPackageHandler {

		/// <summary>
		/// Looked up once, when the type is first used, and read only by Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/adjust/sdk/IPackageHandler");
		IntPtr class_ref;

		public IPackageHandlerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The object's own class, not the interface, is kept as a global reference, so
			// ThresholdClass stays valid after the local reference is deleted.
			var lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		public static IPackageHandler GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IPackageHandler> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.adjust.sdk.IPackageHandler"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field keeps a second Dispose from deleting the global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IPackageHandlerInvoker); }
		}
	}
}
