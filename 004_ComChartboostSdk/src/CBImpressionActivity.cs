using System;
using Android.Runtime;

namespace Com.Chartboost.Sdk {
    /// <summary>
    /// The activity the SDK shows its full-screen impressions in; Chartboost.A hands it to the
    /// SDK. The app declares it in its manifest, so no callable wrapper is generated for it.
    /// </summary>
    [Register("com/chartboost/sdk/CBImpressionActivity", DoNotGenerateAcw = true)]
    public class CBImpressionActivity : global::Android.App.Activity {

        internal static IntPtr java_class_handle;

        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/chartboost/sdk/CBImpressionActivity", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (global::Com.Chartboost.Sdk.CBImpressionActivity); }
        }

        protected CBImpressionActivity(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

        static IntPtr id_ctor;

        [Register(".ctor", "()V", "")]
        public CBImpressionActivity() : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
            if (Handle != IntPtr.Zero)
                return;
            // A managed subclass gets a Java peer of its own type so its overrides are reachable.
            if (GetType () != typeof (CBImpressionActivity)) {
                SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "()V");
                return;
            }
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
            SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
        }
    }
}
