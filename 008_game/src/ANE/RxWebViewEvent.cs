using System;
using flash.events;

namespace ANE
{
	/// <summary>
	/// Web view status: opened, closed, loaded or failed. url carries the page address, or the
	/// error text on a failed load; context is what the page handed back when it closed.
	/// </summary>
	public class RxWebViewEvent : Event
	{
		public const string WEB_VIEW_OPENED = "webViewOpened";
		public const string WEB_VIEW_CLOSED = "webViewClosed";
		public const string WEB_VIEW_LOAD_COMPLETE = "webViewLoadComplete";
		public const string WEB_VIEW_LOAD_FAILED = "webViewLoadFailed";

		public string url;
		public string context;

		public RxWebViewEvent(string type, string url, string context) : base(type, false, false)
		{
			this.url = url;
			this.context = context;
		}
	}
}
