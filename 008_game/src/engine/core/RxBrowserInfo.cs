using System;
using _root;
using flash.external;
using PlayScript.DynamicRuntime;

namespace engine.core
{
	/// <summary>
	/// Name and version of the browser the game runs in, read once from the page's user agent.
	/// Outside a browser page (no ExternalInterface, as in the mobile app) both read "n/a".
	/// </summary>
	public class RxBrowserInfo : _root.Object
	{
		private const string UNKNOWN = "n/a";

		private static string s_name;
		private static string s_version;

		public RxBrowserInfo() : base()
		{
		}

		public static string GetName()
		{
			Detect();
			return s_name;
		}

		public static string GetVersion()
		{
			Detect();
			return s_version;
		}

		private static void Detect()
		{
			if (s_name != null)
			{
				return;
			}
			s_name = UNKNOWN;
			s_version = UNKNOWN;

			string userAgent = null;
			if (ExternalInterface.available)
			{
				try
				{
					userAgent = PSConverter.ToString(ExternalInterface.call("function(){ return navigator.userAgent; }"));
				}
				catch (Exception)
				{
					userAgent = null;
				}
			}
			if (string.IsNullOrEmpty(userAgent))
			{
				return;
			}

			// The more specific tokens come first: Edge and Opera also carry "Chrome", and Chrome
			// also carries "Safari".
			string[] names  = { "Edge", "OPR",   "Chromium", "Chrome", "Firefox", "MSIE", "Trident", "Safari" };
			string[] tokens = { "Edge/", "OPR/", "Chromium/", "Chrome/", "Firefox/", "MSIE ", "rv:",   "Version/" };
			for (int i = 0; i < names.Length; i++)
			{
				if (userAgent.IndexOf(names[i], StringComparison.Ordinal) == -1)
				{
					continue;
				}
				// IE 11 calls itself Trident and gives its version after "rv:".
				s_name = names[i] == "OPR" ? "Opera" : (names[i] == "Trident" ? "MSIE" : names[i]);
				int start = userAgent.IndexOf(tokens[i], StringComparison.Ordinal);
				if (start != -1)
				{
					start += tokens[i].Length;
					int end = start;
					while (end < userAgent.Length && (char.IsDigit(userAgent[end]) || userAgent[end] == '.'))
					{
						end++;
					}
					if (end > start)
					{
						s_version = userAgent.Substring(start, end - start);
					}
				}
				return;
			}
		}
	}
}
