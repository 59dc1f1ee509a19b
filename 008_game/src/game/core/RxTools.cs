using System;
using ANE;
using flash.events;

namespace game.core
{
	/// <summary>
	/// Native tools of the device; here the in-app web view used for web logins. One web view at
	/// a time: opening reports WEB_VIEW_OPENED and then how loading the page went, closing reports
	/// WEB_VIEW_CLOSED with the context "cancel" when the player closed it. This build has no
	/// browser engine to render pages, so a page load always reports WEB_VIEW_LOAD_FAILED and a
	/// script run in the view returns no result.
	/// </summary>
	public class RxTools : EventDispatcher
	{
		private static RxTools s_instance;

		private bool m_open;
		private string m_url;

		public static RxTools getInstance()
		{
			if (s_instance == null)
			{
				s_instance = new RxTools();
			}
			return s_instance;
		}

		public RxTools()
		{
		}

		public virtual void webViewSetBorderHidden(bool hidden)
		{
		}

		public virtual void webViewSetScrollingEnabled(bool enabled)
		{
		}

		public virtual bool webViewIsOpen()
		{
			return m_open;
		}

		/// <summary>
		/// Opens the web view on url, or moves an open one to url.
		/// </summary>
		public virtual void openWebView(string url)
		{
			m_url = url;
			if (!m_open)
			{
				m_open = true;
				dispatchEvent(new RxWebViewEvent(RxWebViewEvent.WEB_VIEW_OPENED, url, null));
			}
			dispatchEvent(new RxWebViewEvent(RxWebViewEvent.WEB_VIEW_LOAD_FAILED, "no browser engine to load " + url, null));
		}

		/// <summary>
		/// Closing from the game (not by the player) reports no cancel context.
		/// </summary>
		public virtual void closeWebView()
		{
			if (m_open)
			{
				m_open = false;
				string url = m_url;
				m_url = null;
				dispatchEvent(new RxWebViewEvent(RxWebViewEvent.WEB_VIEW_CLOSED, url, null));
			}
		}

		/// <summary>
		/// Runs code in the open page and passes what it returns to callback; with no page
		/// loaded the result is empty.
		/// </summary>
		public virtual void webViewExecuteJavascript(string code, Action<string> callback)
		{
			if (callback != null)
			{
				callback(string.Empty);
			}
		}
	}
}
