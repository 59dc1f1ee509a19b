using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Platform101xp.Sdk
{
    /// <summary>
    /// Java implementations reach managed code through IPlatform101XPListenerInvoker. A managed
    /// implementation needs a Java peer, so it must derive from Java.Lang.Object.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/Platform101XPListener", "", "Com.Platform101xp.Sdk.IPlatform101XPListenerInvoker")]
    public interface IPlatform101XPListener : IJavaObject, IDisposable
    {
        [global::Android.Runtime.RegisterAttribute("onAuthorizeResult", "(Lcom/platform101xp/sdk/Platform101XPToken;Lcom/platform101xp/sdk/Platform101XPError;)V", "GetOnAuthorizeResult_Lcom_platform101xp_sdk_Platform101XPToken_Lcom_platform101xp_sdk_Platform101XPError_Handler:Com.Platform101xp.Sdk.IPlatform101XPListenerInvoker, miveto")]
        void OnAuthorizeResult(Platform101XPToken p0, Platform101XPError p1);
    }
}
