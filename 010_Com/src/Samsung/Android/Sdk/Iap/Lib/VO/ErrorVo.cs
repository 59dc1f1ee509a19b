/*
 * Wraps the Java ErrorVo the store returns and reads its code and message through JNI on every
 * access. Only the class handle and the method IDs are kept between calls.
 */
using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.VO
{
    /// <summary>
    /// The outcome the store reports with every answer: code 0 means success, 1 that the user
    /// cancelled; ErrorString is the store's text for it.
    /// </summary>
    [Register("com/samsung/android/sdk/iap/lib/vo/ErrorVo", DoNotGenerateAcw = true)]
    public partial class ErrorVo : global::Java.Lang.Object
    {
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Method IDs are looked up on first access and then reused for every later call on any
        /// instance.
        /// </summary>
        private static IntPtr id_getErrorCode;
        private static IntPtr id_getErrorString;

        protected ErrorVo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// FindClass stores the class handle in java_class_handle on its first call and returns the
        /// stored handle afterwards.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/samsung/android/sdk/iap/lib/vo/ErrorVo", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(ErrorVo); }
        }

        public virtual int ErrorCode
        {
            [Register("getErrorCode", "()I", "GetGetErrorCodeHandler")]
            get
            {
                if (id_getErrorCode == IntPtr.Zero) id_getErrorCode = JNIEnv.GetMethodID(class_ref, "getErrorCode", "()I");
                try
                {
                    // An exact ErrorVo makes a virtual call with the cached ID. A managed subclass
                    // calls ErrorVo's own Java method nonvirtually, looking its ID up again on
                    // each call, so an override reading base.ErrorCode cannot loop back into
                    // itself.
                    if (GetType() == ThresholdType)
                        return JNIEnv.CallIntMethod(Handle, id_getErrorCode);
                    else
                        return JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getErrorCode", "()I"));
                }
                finally
                {
                }
            }
        }

        public virtual string ErrorString
        {
            [Register("getErrorString", "()Ljava/lang/String;", "GetGetErrorStringHandler")]
            get
            {
                if (id_getErrorString == IntPtr.Zero) id_getErrorString = JNIEnv.GetMethodID(class_ref, "getErrorString", "()Ljava/lang/String;");
                try
                {
                    // TransferLocalRef hands the returned local reference to GetString, which
                    // releases it after copying the text into a managed string.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getErrorString), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getErrorString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }
    }
}
