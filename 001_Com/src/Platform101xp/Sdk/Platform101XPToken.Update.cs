using System;
using Android.Runtime;

namespace Com.Platform101xp.Sdk
{
    public partial class Platform101XPToken
    {
        /// <summary>
        /// Takes over the ids and expiries of a newer token (a refreshed one) into this one. The
        /// callback for Java, n_Update_..., is in Platform101XPToken.cs.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("update", "(Lcom/platform101xp/sdk/Platform101XPToken;)V", "GetUpdate_Lcom_platform101xp_sdk_Platform101XPToken_Handler")]
        public virtual void Update(Platform101XPToken p0)
        {
            if (id_update_Lcom_platform101xp_sdk_Platform101XPToken_ == IntPtr.Zero)
                id_update_Lcom_platform101xp_sdk_Platform101XPToken_ = JNIEnv.GetMethodID(class_ref, "update", "(Lcom/platform101xp/sdk/Platform101XPToken;)V");

            // Same virtual or nonvirtual split as IsExpired, to avoid recursion from a managed
            // override.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_update_Lcom_platform101xp_sdk_Platform101XPToken_, new JValue(p0));
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "update", "(Lcom/platform101xp/sdk/Platform101XPToken;)V"), new JValue(p0));
        }
    }
}
