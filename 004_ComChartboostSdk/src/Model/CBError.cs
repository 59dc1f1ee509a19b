using System;
using Android.Runtime;

namespace Com.Chartboost.Sdk.Model {
    /// <summary>
    /// Holds the SDK's two error enums, handed to the delegate when a click or an impression
    /// fails (ChartboostDelegate.DidFailToRecordClick, DidFailToLoadInterstitial ...). Their
    /// values come from Java, so only the wrapping types are bound here.
    /// </summary>
    [Register("com/chartboost/sdk/Model/CBError", DoNotGenerateAcw = true)]
    public sealed class CBError : global::Java.Lang.Object {

        internal static IntPtr java_class_handle;

        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/chartboost/sdk/Model/CBError", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (global::Com.Chartboost.Sdk.Model.CBError); }
        }

        internal CBError(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

        /// <summary>
        /// Why a click could not be handled. A nested Java class is addressed with '$'.
        /// </summary>
        [Register("com/chartboost/sdk/Model/CBError$CBClickError", DoNotGenerateAcw = true)]
        public sealed class CBClickError : global::Java.Lang.Enum {

            internal static IntPtr java_class_handle;

            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/chartboost/sdk/Model/CBError$CBClickError", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (global::Com.Chartboost.Sdk.Model.CBError.CBClickError); }
            }

            internal CBClickError(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
        }

        /// <summary>
        /// Why an impression (interstitial, more apps, in-play, rewarded video) could not load or
        /// show.
        /// </summary>
        [Register("com/chartboost/sdk/Model/CBError$CBImpressionError", DoNotGenerateAcw = true)]
        public sealed class CBImpressionError : global::Java.Lang.Enum {

            internal static IntPtr java_class_handle;

            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/chartboost/sdk/Model/CBError$CBImpressionError", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (global::Com.Chartboost.Sdk.Model.CBError.CBImpressionError); }
            }

            internal CBImpressionError(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
        }
    }
}
