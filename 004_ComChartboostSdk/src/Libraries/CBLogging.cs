/*
 * Gives C# wrapper types for the Java class com.chartboost.sdk.Libraries.CBLogging and its nested
 * enum Level, each caching its own Java class reference. Neither has a public constructor, so
 * instances only come from the runtime wrapping references that Java returns.
 */
using System;
using Android.Runtime;

namespace Com.Chartboost.Sdk.Libraries {
    /// <summary>
    /// The SDK's logger; bound for its Level enum, which Chartboost.LoggingLevel reads and sets.
    /// </summary>
    [Register("com/chartboost/sdk/Libraries/CBLogging", DoNotGenerateAcw = true)]
    public sealed class CBLogging : global::Java.Lang.Object {

        internal static IntPtr java_class_handle;

        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/chartboost/sdk/Libraries/CBLogging", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (global::Com.Chartboost.Sdk.Libraries.CBLogging); }
        }

        /// <summary>
        /// Internal, and the class is sealed, so it is only ever wrapped and never created from C#.
        /// </summary>
        internal CBLogging(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

        /// <summary>
        /// How much the SDK writes to the device log. Its values come from Java.
        /// </summary>
        [Register("com/chartboost/sdk/Libraries/CBLogging$Level", DoNotGenerateAcw = true)]
        public sealed class Level : global::Java.Lang.Enum {

            /// <summary>
            /// A separate cache from the outer class's field, because the nested class is a
            /// distinct Java class.
            /// </summary>
            internal static IntPtr java_class_handle;

            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/chartboost/sdk/Libraries/CBLogging$Level", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (global::Com.Chartboost.Sdk.Libraries.CBLogging.Level); }
            }

            /// <summary>
            /// Internal, so only the binding and the runtime wrap the enum values Java hands out.
            /// </summary>
            internal Level(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
        }
    }
}
