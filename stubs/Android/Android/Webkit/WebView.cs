// Stand-in for Android.Webkit.WebView of Mono.Android (Xamarin.Android). There is no web engine and no network
// here: the view keeps its settings, client and script interfaces; "javascript:" URLs are not run (no script
// engine); about:blank and local files that exist count as loaded (OnPageFinished); any other URL is reported to
// the client as a load error, since nothing can fetch it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
	public class WebView : ViewGroup
	{
		readonly WebSettings m_settings = new WebSettings();
		readonly Dictionary<string, Java.Lang.Object> m_interfaces = new Dictionary<string, Java.Lang.Object>();
		WebViewClient m_client;
		string m_url;

		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings
		{
			get { return m_settings; }
		}

		public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
		{
			m_interfaces[interfaceName] = obj;
		}

		public void SetWebViewClient(WebViewClient client)
		{
			m_client = client;
		}

		public void StopLoading()
		{
		}

		public void LoadUrl(string url)
		{
			if (url == null)
				return;
			if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
				return;
			m_url = url;
			var client = m_client ?? new WebViewClient();
			if (url == "about:blank")
			{
				client.OnPageFinished(this, url);
				return;
			}
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
			{
				if (System.IO.File.Exists(uri.LocalPath))
					client.OnPageFinished(this, url);
				else
					client.OnReceivedError(this, ClientError.FileNotFound, "net::ERR_FILE_NOT_FOUND", url);
				return;
			}
			client.OnReceivedError(this, ClientError.Connect, "net::ERR_INTERNET_DISCONNECTED (no web engine in this build)", url);
		}
	}
}
