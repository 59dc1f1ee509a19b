/*
 * Builds app store and review URLs for the iOS and Android store IDs and opens them. OpenAppStore
 * stores the store ID and an optional callback in static fields. NavigateToAppStore then resolves
 * the review URL and opens it. ExecuteAppStoreClosedCallback calls the callback with a success
 * flag and clears both fields. Where a launch parameter is read, it takes precedence over the
 * built-in URL.
 */
using PlayScript;
using _root;

using PlayScript.DynamicRuntime;
using System;
using System.Text;
using engine.core;
using flash.net;
using game.ui.core;
using flash.system;

namespace game.core
{
    public class RxAppStoreUtils : _root.Object
	{
		public const string APPLE_IOS_STORE_ID = "apple_ios";
		
		public const string GOOGLE_ANDROID_STORE_ID = "google_android";
		
		private const string APPLE_IOS_APP_ID = "YOUR_APPLE_APP_ID";
		
		private const string APPLE_IOS_APP_ID_TOKEN = "APP_ID";
		
		private const string APPLE_IOS_REVIEW_URL = "://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_ID";
		
		private const string APPLE_IOS_REVIEW_URL_IOS7 = "://itunes.apple.com/app/idAPP_ID";
		
		private const string APPLE_IOS_REVIEW_URL_IOS8 = "://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
		
		private const string APPLE_IOS_REVIEW_URL_IOS9 = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_ID&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8";
		
		private static Delegate s_appStoreClosedCallback;
		
		private static string s_appStoreId;

		public RxAppStoreUtils() : base()
		{
		}

		/// <summary>
		/// Uses the launch parameter when it is present and non-empty, otherwise a built-in store
		/// URL. An unknown store ID returns null.
		/// </summary>
		public static string GetAppStoreURL(string appStoreId)
		{
			string url = null;
			if (appStoreId == APPLE_IOS_STORE_ID)
			{
				url = engine.core.RxLaunchParameters.GetString("updateAppURL");
				if (url == null || _root.String.get_length(url) == 0)
				{
					url = "itms-apps://itunes.com/apps/elrato";
				}
			}
			else if (appStoreId == GOOGLE_ANDROID_STORE_ID)
			{
				url = engine.core.RxLaunchParameters.GetString("updateGoogleAppURL");
				if (url == null || _root.String.get_length(url) == 0)
				{
					url = "market://details?id=YOUR_ANDROID_PACKAGE_ID";
				}
			}
			return url;
		}
		
		/// <summary>
		/// On desktop, or when the OS string is unavailable, the URL comes from a launch parameter.
		/// On iOS devices the scheme "itms-apps" is joined to a path chosen by a substring match on
		/// the OS string. "OS 8" picks the iOS 8 path, and "OS 7" or any unmatched version picks
		/// the iOS 7 path. "OS 9" or "OS 10" selects a complete http URL that replaces the scheme.
		/// </summary>
		public static string GetAppReviewURL(string appStoreId)
		{
			string url = default(string);
			string osVersion = Capabilities.os;
			if (appStoreId == APPLE_IOS_STORE_ID)
			{
				if (osVersion == null || !engine.core.RxTarget.IsMobile())
				{
					url = engine.core.RxLaunchParameters.GetString("appleAppStoreUrl");
				}
				else
				{
					url = "itms-apps";
					if (_root.String.indexOf(osVersion, "OS 8", 0) != -1)
					{
						url += APPLE_IOS_REVIEW_URL_IOS8;
					}
					else if (_root.String.indexOf(osVersion, "OS 7", 0) != -1)
					{
						url += APPLE_IOS_REVIEW_URL_IOS7;
					}
					else if (_root.String.indexOf(osVersion, "OS 9", 0) != -1 || _root.String.indexOf(osVersion, "OS 10", 0) != -1)
					{
						url = APPLE_IOS_REVIEW_URL_IOS9;
					}
					else
					{
						url += APPLE_IOS_REVIEW_URL_IOS7;
					}
					// Applies to every iOS path: the APP_ID token in the chosen URL is replaced
					// with the configured app ID.
					url = _root.String.replace(url, APPLE_IOS_APP_ID_TOKEN, APPLE_IOS_APP_ID);
				}
			}
			else if (appStoreId == GOOGLE_ANDROID_STORE_ID)
			{
				if (osVersion == null || !engine.core.RxTarget.IsMobile())
				{
					url = engine.core.RxLaunchParameters.GetString("googleAppStoreUrl");
				}
				else
				{
					url = GetAppStoreURL(GOOGLE_ANDROID_STORE_ID);
				}
			}
			return url;
		}
		
		/// <summary>
		/// The ID and callback are stored before navigating because the closing callback reads them
		/// later.
		/// </summary>
		public static void OpenAppStore(string appStoreId, Delegate callback = null)
		{
			engine.core.RxLog.Info("OpenAppStore is called with appstoreid: " + appStoreId);
			s_appStoreId = appStoreId;
			s_appStoreClosedCallback = callback;
			if (!engine.core.RxTarget.IsMobile())
			{
				NavigateToAppStore(appStoreId);
			}
			else if (appStoreId == APPLE_IOS_STORE_ID)
			{
				string osVersion = Capabilities.os;
				engine.core.RxLog.Info("OS: " + osVersion);
				// On iOS with an empty or missing OS string, nothing is opened and the stored
				// callback is not called.
				if (osVersion != null && _root.String.get_length(osVersion) > 0)
				{
					NavigateToAppStore(appStoreId);
				}
			}
			else if (appStoreId == GOOGLE_ANDROID_STORE_ID)
			{
				NavigateToAppStore(appStoreId);
			}
		}
		
		private static void NavigateToAppStore(string appStoreId)
		{
			bool success = false;
			string url = GetAppReviewURL(appStoreId);
			engine.core.RxLog.Info("NavigateToAppStore -App Store url: " + url);
			// success only reflects whether a URL was found; the callback runs in both cases.
			if (url != null)
			{
				URLRequest urlRequest = new URLRequest(url);
				RxUI.NavigateToUrl(urlRequest, null, false);
				success = true;
			}
			else
			{
				engine.core.RxLog.Error("Invalid app review url", Object_fn.Object(new []{"appStoreId","url"}, new object[]{appStoreId, url}));
			}
			ExecuteAppStoreClosedCallback(success);
		}
		
		/// <summary>
		/// Passes the callback one bool argument through a cached dynamic invoker. Clearing the
		/// statics afterwards means it runs at most once per OpenAppStore call.
		/// </summary>
		private static void ExecuteAppStoreClosedCallback(bool success)
		{
			if (s_appStoreClosedCallback != null)
			{
                if (RxAppStoreUtils.CallSites.Site0 == null)
                {
                    RxAppStoreUtils.CallSites.Site0 = new PSInvoke(1);
                }
                RxAppStoreUtils.CallSites.Site0.InvokeAction1<bool>(s_appStoreClosedCallback, success);
			}
			s_appStoreId = null;
			s_appStoreClosedCallback = null;
		}
		
		/// <summary>
		/// On success the callback ends the flow. Otherwise the stored store ID is retried through
		/// URL navigation, which then runs the callback.
		/// </summary>
		private static void OnAppStoreViewControllerDismissed(bool success)
		{
			if (success)
			{
				ExecuteAppStoreClosedCallback(success);
			}
			else
			{
				NavigateToAppStore(s_appStoreId);
			}
		}
		
		private static void ShowAppStoreViewController()
		{
		}

        static RxAppStoreUtils()
        {
        }

        private static class CallSites
        {
            public static PSInvoke Site0;
        }
    }
}
