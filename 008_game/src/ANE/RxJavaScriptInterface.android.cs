/*
 * Bridge object exposed to WebView JavaScript. Page scripts call handleResponse to return a result
 * and getPendingExec to fetch the next script; both calls go straight to delegates supplied by the
 * owner.
 */
using System;
using PlayScript;
using Java.Interop;

using PlayScript.DynamicRuntime;
using Android.Webkit;

namespace ANE
{
	internal class RxJavaScriptInterface : Java.Lang.Object
	{
		private global::System.Action<string> execCallback;

		private GetPendingExecDelegate getPendingExecFn;

		public RxJavaScriptInterface(global::System.Action<string> callback, GetPendingExecDelegate aGetPendingExecFn) : base()
		{
			execCallback = callback;
			getPendingExecFn = aGetPendingExecFn;
		}

		[global::Android.Webkit.JavascriptInterface()]
		[global::Java.Interop.Export("handleResponse")]
		public void handleResponse(Java.Lang.String result)
		{
			if (execCallback != null)
			{
				// Concatenating with an empty string turns the Java string into a .NET string, and
				// a null result becomes an empty string.
				execCallback(result + "");
			}
		}

		[global::Android.Webkit.JavascriptInterface(), Export("getPendingExec")]
		public string getPendingExec()
		{
			return getPendingExecFn();
		}
	}
}
