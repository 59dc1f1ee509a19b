/*
 * Declares the C# side of a Java interface whose one method, parse, takes an org.json JSONObject;
 * calls from Java are routed through the invoker type named in the registration.
 */
using System;
using Android.Runtime;
using Com.Platform101xp.Sdk.Api.Model;
using Org.Json;

namespace Com.Platform101xp.Sdk.Api.Model
{
    [global::Android.Runtime.RegisterAttribute("com/platform101xp/sdk/api/model/Platform101XPModel", "", "Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModelInvoker")]
    public interface IPlatform101XPModel : IJavaObject, IDisposable
    {
        [global::Android.Runtime.RegisterAttribute("parse", "(Lorg/json/JSONObject;)V", "GetParse_Lorg_json_JSONObject_Handler:Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModelInvoker, miveto")]
        void Parse(JSONObject p0);
    }
}
