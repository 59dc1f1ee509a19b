/*
 * Binds a Java listener interface whose one callback, onAuthorizeResult, delivers a token and an
 * error. Calls run two ways. When Java calls into a managed implementation, the call goes through
 * the handler getter and the static n_ method, which wrap the raw JNI handles as managed objects
 * and call the interface method. When managed code calls a listener that lives in Java, the
 * invoker looks up the method ID once against its own global class reference and makes a JNI void
 * call.
 */
using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Platform101xp.Sdk
{
    [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPListener", "", "Com.Platform101xp.Sdk.IPlatform101XPListenerInvoker")]
    public interface IPlatform101XPListener : IJavaObject, IDisposable
    {
        /// <summary>
        /// The third attribute argument names the static handler getter and the assembly used to
        /// register the native callback, so renaming that getter means changing this string too.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("onAuthorizeResult", "(Lcom/platform101xp/sdk/Platform101XPToken;Lcom/platform101xp/sdk/Platform101XPError;)V", "GetOnAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_Handler:Com.Platform101xp.Sdk.IPlatform101XPListenerInvoker, miveto")]
        void OnAuthorizeResult(Platform101XPToken p0, Platform101XPError p1);
    }

    /// <summary>
    /// A Java listener seen from C#, and the native callback through which Java's onAuthorizeResult reaches a managed
    /// listener.
    /// </summary>
    [global::Android.Runtime.Register("com/platform101xp/sdk/Platform101XPListener", DoNotGenerateAcw = true)]
    internal class IPlatform101XPListenerInvoker : global::Java.Lang.Object, IPlatform101XPListener
    {
        /// <summary>
        /// Global reference to the wrapped object's Java class, owned by this instance and used
        /// only for method ID lookups.
        /// </summary>
        IntPtr class_ref;

        public IPlatform101XPListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            // GetObjectClass returns a local reference that is valid only in the current JNI
            // frame, so it is promoted to a global reference and the local one is released at
            // once.
            IntPtr local_ref = JNIEnv.GetObjectClass(((global::Java.Lang.Object)this).Handle);
            this.class_ref = JNIEnv.NewGlobalRef(local_ref);
            JNIEnv.DeleteLocalRef(local_ref);
        }

        static Delegate cb_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_;
#pragma warning disable 0169
        /// <summary>
        /// Builds the marshalling delegate on the first request and hands back the same cached
        /// delegate after that, for all instances.
        /// </summary>
        static Delegate GetOnAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_Handler()
        {
            if (cb_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_ == null)
                cb_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>)n_OnAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_);
            return cb_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_;
        }

        /// <summary>
        /// Java calls this with borrowed handles, so DoNotTransfer leaves ownership with Java;
        /// native__this resolves to the managed listener, which receives the wrapped token and
        /// error.
        /// </summary>
        static void n_OnAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            IPlatform101XPListener __this = global::Java.Lang.Object.GetObject<IPlatform101XPListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Platform101XPToken p0 = global::Java.Lang.Object.GetObject<Platform101XPToken>(native_p0, JniHandleOwnership.DoNotTransfer);
            Platform101XPError p1 = global::Java.Lang.Object.GetObject<Platform101XPError>(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnAuthorizeResult(p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID cached per instance and resolved against this instance's class_ref on the
        /// first call.
        /// </summary>
        IntPtr id_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_;
        public void OnAuthorizeResult(Platform101XPToken p0, Platform101XPError p1)
        {
            if (id_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_ == IntPtr.Zero)
                id_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_ = JNIEnv.GetMethodID(class_ref, "onAuthorizeResult", "(Lcom/platform101xp/sdk/Platform101XPToken;Lcom/platform101xp/sdk/Platform101XPError;)V");
            JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_, new JValue(p0), new JValue(p1));
        }
    }
}
