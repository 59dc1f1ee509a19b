/*
 * Forwards WebView page events to the owning RxWebView. A finished page goes to PageLoadComplete,
 * and an error passes only its description to PageLoadFailed.
 */
using PlayScript;
using Android.Webkit;
using PlayScript.DynamicRuntime;

namespace ANE
{
	internal class RxWebViewClient : WebViewClient
	{
		public RxWebViewClient(RxWebView wv) : base()
		{
			parentWebView = wv;
		}

		RxWebView parentWebView;

		public override void OnPageFinished(global::Android.Webkit.WebView wv, string url)
		{
			if (parentWebView != null)
			{
				parentWebView.PageLoadComplete(url);
			}
		}

		public override void OnReceivedError(global::Android.Webkit.WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
		{
			if (parentWebView != null)
			{
				parentWebView.PageLoadFailed(description);
			}
		}

		public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView wv, string url)
		{
			// Returning false lets the WebView itself load every URL it navigates to.
			return false;
		}
	}
}
