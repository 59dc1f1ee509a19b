/*
 * Adapts managed event handlers to the Java listener interface. The constructor creates a Java
 * instance of the registered implementor class in two steps, StartCreateInstance and then
 * FinishCreateInstance. Each OnResult call from Java is forwarded to Handler as an
 * HttpRequestEventArgs, with the sender stored at construction.
 */
#pragma warning disable 1591

namespace Com.Platform101xp.Sdk.Api.Http {
	public partial class Platform101XPHttpRequest {
		[global::Android.Runtime.Register ("mono/com/platform101xp/sdk/api/http/Platform101XPHttpRequest_HttpRequestListenerImplementor")]
		internal sealed class IHttpRequestListenerImplementor : global::Java.Lang.Object, global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.IHttpRequestListener {
			object sender;

			public global::System.EventHandler<global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpRequestEventArgs> Handler;

			public IHttpRequestListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/platform101xp/sdk/api/http/Platform101XPHttpRequest_HttpRequestListenerImplementor", "()V"),
					global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			public void OnResult (global::Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel p0, global::Com.Platform101xp.Sdk.Platform101XPError p1)
			{
				// Handler is copied to a local first, so a handler removed between the null check
				// and the call cannot lead to a null invocation.
				var __h = Handler;
				if (__h != null)
					__h (sender, new global::Com.Platform101xp.Sdk.Api.Http.Platform101XPHttpRequest.HttpRequestEventArgs (p0 ,p1));
			}

			/// <summary>
			/// True when no handler is attached; in that case OnResult does nothing.
			/// </summary>
			internal static bool __IsEmpty (IHttpRequestListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
	}
}
#pragma warning restore 1591
