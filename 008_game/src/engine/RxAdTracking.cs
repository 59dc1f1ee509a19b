/*
 * Reports install, purchase, tutorial, guild, invite and level-up milestones to several
 * ad-attribution and analytics SDKs, keeping all state in static fields. Init sets up Adjust and
 * the MobileAppTracker singleton, then subscribes to the local player's level-up events. Each
 * tracking method then sends the event to every tracker that is non-null, so a tracker that failed
 * or was never set up only skips its own branch. Adjust needs per-event tokens, which
 * GetAdjustEventToken looks up in a table keyed by the current Adjust app token and built on first
 * use.
 */
using System;
using System.Collections.Generic;
using engine.core;
using ANE;
using flash.system;
using game.actor;
using engine.network;
using game.events;
using game.core;
using _root;
using PlayScript;
using flash.events;
using flash.errors;
using flash.utils;
using MobileAppTracking;

namespace engine
{
	public class RxAdTracking : _root.Object
	{
		public RxAdTracking()
		{
		}

		private const string kMobileAppTrackingAdvertiserID  = "YOUR_MAT_ADVERTISER_ID";
		private const string kMobileAppTrackingConversionKey = "YOUR_MAT_CONVERSION_KEY";

		/// <summary>
		/// TrackEvent withholds these ids from MobileAppTracker only; Adjust and Facebook still
		/// receive them.
		/// </summary>
		private static readonly string[] kMobileAppRestrictedEvents = new string[] { "levelup_05", "levelup_40", "joinedguild", "friendinvite" };

		/// <summary>
		/// Stays null until Init succeeds and is reset to null if init throws ArgumentError; every
		/// MobileAppTracker call checks it first.
		/// </summary>
		private static MobileAppTracker s_mobileAppTracker = null;
		/// <summary>
		/// Retry timer for Apple identifiers; with a repeat count of 0 it fires every 1000 ms until
		/// stopped.
		/// </summary>
		private static Timer s_timer = null;

		/// <summary>
		/// Call this before any Track method, because until then s_mobileAppTracker and s_adjust
		/// are null and their branches are skipped. RxHeroLocal.FindPlayer() must already return
		/// the player, since the listener is added to it at the end.
		/// </summary>
		public static void Init(string userId = null)
		{
			// Adjust is set up before the try block, so it still runs when MobileAppTracker init
			// throws.
			InitAdjust();
			InitChartboost();
			InitNorlarix();

			try
			{
				s_mobileAppTracker = MobileAppTracker.instance;
				s_mobileAppTracker.init(kMobileAppTrackingAdvertiserID, kMobileAppTrackingConversionKey);
				// Only Android identifiers are set at this point; SetAppleIdentifiers is a
				// separate path.
				SetAndroidIdentifiers();
				// A null or empty user id leaves MobileAppTracker without a user id.
				if (!string.IsNullOrEmpty(userId))
					s_mobileAppTracker.setUserId(userId);
			}
			catch (_root.ArgumentError e)
			{
				RxLog.Info("MobileAppTracker Class found, but not configured for current OS", Object_fn.Object(new string[] { "OS", "error" }, new object[] { Capabilities.os, e }));
				s_mobileAppTracker = null;
			}

			// hero level ups
			RxHeroLocal.FindPlayer().addEventListener("RxLevelUp", new Action<RxHeroEvent>(OnHeroLevelUp));
		}


		/// <summary>
		/// The optional event argument lets this run both when called directly and as the timer's
		/// handler. Both identifiers are set only when both are non-empty; otherwise a single retry
		/// timer is started, and the s_timer null check keeps later failures from creating another.
		/// </summary>
		private static void SetAppleIdentifiers(TimerEvent @event = null)
		{
			if (s_mobileAppTracker != null)
			{
				string idfa = AirDeviceId.getInstance().getIDFA();
				string idfv = AirDeviceId.getInstance().getIDFV();
				if (!string.IsNullOrEmpty(idfa) && !string.IsNullOrEmpty(idfv))
				{
					s_mobileAppTracker.setAppleAdvertisingIdentifier(idfa, true);
					s_mobileAppTracker.setAppleVendorIdentifier(idfv);
					// Once the identifiers are set, the retry timer is stopped.
					if (s_timer != null)
					{
						s_timer.stop();
						s_timer.removeEventListener("TIMER", new Action<TimerEvent>(SetAppleIdentifiers));
					}
				}
				else if (s_timer == null)
				{
					// iOS identifier not available yet (this happens intermittently), wait a second and try again.
					s_timer = new Timer(1000, 0);
					s_timer.start();
					s_timer.addEventListener("TIMER", new Action<TimerEvent>(SetAppleIdentifiers));
				}
			}
		} //SetAppleIdentifiers()

		/// <summary>
		/// Prefers the Google advertising id together with its limited-ad-tracking flag, and falls
		/// back to the Android id only when the ad id is null. An empty ad id still takes the
		/// advertising-id branch.
		/// </summary>
		private static void SetAndroidIdentifiers()
		{
			if (s_mobileAppTracker != null)
			{
				string ad_id = AirDeviceId.getInstance().getAndroidAdId();
				if (ad_id == null)
				{
					string android_id = AirDeviceId.getInstance().getAndroidId();
					RxLog.Info("android_id", android_id);
					s_mobileAppTracker.setAndroidId(android_id);
				}
				else
				{
					s_mobileAppTracker.setGoogleAdvertisingId(ad_id, AirDeviceId.getInstance().getAndroidIsLimitedAdTrackingEnabled());
				}
			}
		} //SetAndroidIdentifiers()

		/// <summary>
		/// The app token comes from the "adjust_io_app_token" launch parameter. Its fallback value
		/// is also a key in s_adjustEventTokenMap, so event-token lookups still find a table.
		/// </summary>
		public static void InitAdjust()
		{
			s_adjust = AdjustIO.instance;

			s_adjustAppToken = RxLaunchParameters.GetString("adjust_io_app_token");
			if (s_adjustAppToken == null)
				s_adjustAppToken = "YOUR_ADJUST_ANDROID_APP_TOKEN";

			// Only the "live" channel selects production; any other value, or a missing one,
			// selects sandbox.
			string environment = (RxLaunchParameters.GetString("package_channel") == "live") ? "production" : "sandbox";
			string logLevel = "info";
			bool deferredDeeplink = false;
			s_adjust.appDidLaunch(s_adjustAppToken, environment, logLevel, deferredDeeplink);
		}

		public static void InitChartboost()
		{
		}

		public static void InitNorlarix()
		{
		}

		/// <summary>
		/// Reports the install to each tracker on its own. A missing tracker logs a warning and
		/// never stops the others.
		/// </summary>
		public static void TrackInstall()
		{
			string userId = RxUserCredentials.GetID();

			if (s_mobileAppTracker != null)
			{
				// MobileAppTracker receives the install as a session.
				s_mobileAppTracker.trackSession();

				RxLog.Warning("RxAdTracking::TrackInstall() MAT track install", Object_fn.Object(new string[] { "gukey" }, new object[] { userId }));
			}
			else
			{
				RxLog.Warning("RxAdTracking: MAT isn't initialized to send install event", null);
			}

			// Facebook failures are swallowed so that Adjust and Norlarix still receive the install.
			try
			{
				Facebook fb = Facebook.getInstance();
				if (fb != null && fb.isSupported)
				{
					fb.publishInstall(RxAccountManager.instance.GetFBAppId());
					RxLog.Warning("RxAdTracking::TrackInstall() FB track install", Object_fn.Object(new string[] { "fbAppId", "gukey" }, new object[] { RxAccountManager.instance.GetFBAppId(), userId }));
				}
			}
			catch (Exception) { }

			if (s_adjust != null)
			{
				// Adjust records the install as the event mapped to "install" for the current app
				// token, tagged with the user id.
				string adjustEventToken = GetAdjustEventToken(kInstallEventId);
				if (!string.IsNullOrEmpty(adjustEventToken))
				{
					s_adjust.trackEvent(adjustEventToken, Object_fn.Object(new string[] { "rumPlayerGukey" }, new object[] { userId }));
					RxLog.Warning("RxAdTracking::TrackInstall() Adjust track install", Object_fn.Object(new string[] { "adjustToken", "gukey" }, new object[] { adjustEventToken, userId }));
				}
			}
			else
			{
				RxLog.Warning("RxAdTracking: Adjust isn't initialized to send install event", null);
			}

			if (s_norlarix != null)
			{
				s_norlarix.uploadRegistration();
			}
			else
			{
				RxLog.Warning("RxAdTracking: Norlarix isn't initialized to send registration event", null);
			}
		}

		/// <summary>
		/// MobileAppTracker and Facebook get the dollar amount. Adjust revenue gets priceInCents as
		/// is. Norlarix, Facebook's estimatedRevenue and Google Analytics get priceInCents / 100,
		/// so 999 becomes 9.99.
		/// </summary>
		public static void TrackPurchase(string productId, double amount, string currency, double priceInCents)
		{ //amount: in dollars (e.g. 9.99), currency:"USD" priceInCents: price amount in cents
			if (s_mobileAppTracker != null)
			{
				RxLog.Warning("RxAdTracking::trackPurchase() MAT trackAction", Object_fn.Object(new string[] { "refId", "amount", "currency" }, new object[] { productId, amount, (currency != null ? currency : "null") }));
				// productId is passed as the reference id that the log line above records as
				// refId.
				s_mobileAppTracker.trackAction(kPurchaseEventId, amount, currency, productId);
			}

			string eventToken;
			string userId;
			if (s_adjust != null)
			{
				eventToken = GetAdjustEventToken(kPurchaseEventId);

				// When no purchase token exists for the current app token, Adjust is skipped and
				// GetAdjustEventToken has already logged an error.
				if (!string.IsNullOrEmpty(eventToken))
				{
					userId = RxUserCredentials.GetID();
					s_adjust.trackRevenue(priceInCents, eventToken, Object_fn.Object(new string[] { "rumPlayerGukey" }, new object[] { userId }));
				}
			}

			if (s_norlarix != null)
			{
				s_norlarix.uploadPurchase(priceInCents / 100, currency);
			}

			Facebook fb = Facebook.getInstance();
			if (fb != null && fb.isSupported)
			{
				fb.trackEvent("kr_mobile_purchase", Object_fn.Object(new string[] { "amount", "currency", "estimatedRevenue" }, new object[] { amount, currency, priceInCents / 100 }));
				fb.trackPurchase(amount, currency);
			}

			// The division happens in double before the cast, so 499 cents is reported as about
			// 4.99f.
			GoogleAnalyticsTracker.TrackPurchase(productId, (float)(priceInCents / 100));
		}

		/// <summary>
		/// Only Google Analytics receives this, under the product id "test", and no other tracker
		/// is called.
		/// </summary>
		public static void TestTrackPurchase(double amount) //in dollars (e.g. 9.99)
		{
			GoogleAnalyticsTracker.TrackPurchase("test", (float)amount);
		}

		public static void TrackTutorialComplete()
		{
			TrackEvent(kTutorialCompleteEventId);
		}

		public static void TrackFriendInvite()
		{
			TrackEvent(kFriendInviteEventId);
		}

		public static void TrackJoinedGuild()
		{
			TrackEvent(kJoinedGuildEventId);
		}

		/// <summary>
		/// Sends one non-purchase event to each tracker. MobileAppTracker skips restricted ids,
		/// Adjust needs a token mapped for the current app token, and Facebook receives the raw
		/// event id.
		/// </summary>
		private static void TrackEvent(string eventId)
		{
			string adjustEventToken;
			string userId;
			// Array.IndexOf returns -1 when the id is not in the restricted list.
			if (s_mobileAppTracker != null && System.Array.IndexOf(kMobileAppRestrictedEvents, eventId) == -1)
			{
				s_mobileAppTracker.trackAction(eventId);
			}
			if (s_adjust != null)
			{
				adjustEventToken = GetAdjustEventToken(eventId);
				if (!string.IsNullOrEmpty(adjustEventToken))
				{
					userId = RxUserCredentials.GetID();
					s_adjust.trackEvent(adjustEventToken, Object_fn.Object(new string[] { "rumPlayerGukey" }, new object[] { userId }));
				}
			}

			Facebook fb = Facebook.getInstance();
			if (fb != null && fb.isSupported)
			{
				fb.trackEvent(eventId);
			}
		}

		/// <summary>
		/// Tracks only levels 5, 10, 25, 40 and 60, and only when the hero's current class is
		/// strictly higher than the other two classes (0 to 2). Example: at level 10 with another
		/// class also at 10, the &gt;= check returns and nothing is sent.
		/// </summary>
		public static void OnHeroLevelUp(RxHeroEvent @event)
		{
			// Discard "early" (non-initialized) hero level up
			if (@event.hero == null) return;

			// Discard this level up if another class is higher
			for (uint playerClass = 0; playerClass < 3; playerClass++)
			{
				// The hero's own class is skipped so that it isn't compared with itself.
				if (@event.hero.GetPlayerClass() == playerClass)
					continue;

				if (@event.hero.GetLevelForClass(playerClass) >= @event.hero.GetLevel())
					return;
			}

			// Levels other than these five send nothing.
			if (@event.hero.GetLevel() == 5)
				TrackEvent(kLevelUp05EventId);
			else if (@event.hero.GetLevel() == 10)
				TrackEvent(kLevelUp10EventId);
			else if (@event.hero.GetLevel() == 25)
				TrackEvent(kLevelUp25EventId);
			else if (@event.hero.GetLevel() == 40)
				TrackEvent(kLevelUp40EventId);
			else if (@event.hero.GetLevel() == 60)
				TrackEvent(kLevelUp60EventId);
		}

		// MARK - Adjust helpers

		private static string s_adjustAppToken = null;

		/// <summary>
		/// Set in InitAdjust; while null, TrackInstall logs a warning and the other paths skip
		/// Adjust.
		/// </summary>
		private static AdjustIO s_adjust = null;
		/// <summary>
		/// Checked before each use; while it is null, TrackInstall logs a warning and TrackPurchase
		/// skips it.
		/// </summary>
		private static NorlarixTracker s_norlarix = null;

		private const string kLevelUp05EventId = "levelup_05";
		private const string kLevelUp10EventId = "levelup_10";
		private const string kLevelUp25EventId = "levelup_25";
		private const string kLevelUp40EventId = "levelup_40";
		private const string kLevelUp60EventId = "levelup_60";
		private const string kTutorialCompleteEventId = "tutorialcomplete";
		private const string kFriendInviteEventId = "friendinvite";
		private const string kJoinedGuildEventId = "joinedguild";

		private const string kInstallEventId = "install";
		private const string kRegisterEventId = "register";
		private const string kPurchaseEventId = "purchase";

		/// <summary>
		/// Outer key is an Adjust app token and inner key is an event id. It is built lazily by
		/// GetAdjustEventToken.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> s_adjustEventTokenMap = null;

		/// <summary>
		/// Builds three tables under fixed app-token keys, each mapping the same ten event ids.
		/// "register" is in none of them, so its lookup yields null.
		/// </summary>
		private static void InitAdjustEventTokenMap()
		{
			s_adjustEventTokenMap = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();

			System.Collections.Generic.Dictionary<string, string> androidEventTokens = new System.Collections.Generic.Dictionary<string, string>();
			androidEventTokens[kLevelUp05EventId] = "fboxaj";
			androidEventTokens[kLevelUp10EventId] = "tp8gye";
			androidEventTokens[kLevelUp25EventId] = "lapd0w";
			androidEventTokens[kLevelUp40EventId] = "pdi84r";
			androidEventTokens[kLevelUp60EventId] = "o5tg93";
			androidEventTokens[kTutorialCompleteEventId] = "he6d31";
			androidEventTokens[kFriendInviteEventId] = "xxt8pb";
			androidEventTokens[kJoinedGuildEventId] = "4zziw7";
			androidEventTokens[kInstallEventId] = "3hmesi";
			androidEventTokens[kPurchaseEventId] = "go5orf";

			s_adjustEventTokenMap["YOUR_ADJUST_ANDROID_APP_TOKEN"] = androidEventTokens;

			System.Collections.Generic.Dictionary<string, string> androidSandboxEventTokens = new System.Collections.Generic.Dictionary<string, string>();
			androidSandboxEventTokens[kLevelUp05EventId] = "yy38xz";
			androidSandboxEventTokens[kLevelUp10EventId] = "houftj";
			androidSandboxEventTokens[kLevelUp25EventId] = "9upery";
			androidSandboxEventTokens[kLevelUp40EventId] = "th1wvn";
			androidSandboxEventTokens[kLevelUp60EventId] = "e6hzvm";
			androidSandboxEventTokens[kTutorialCompleteEventId] = "6gp3ob";
			androidSandboxEventTokens[kFriendInviteEventId] = "7vkmlr";
			androidSandboxEventTokens[kJoinedGuildEventId] = "q0ow5i";
			androidSandboxEventTokens[kInstallEventId] = "2o9ztg";
			androidSandboxEventTokens[kPurchaseEventId] = "fdwrb5";

			s_adjustEventTokenMap["YOUR_ADJUST_ANDROID_SANDBOX_APP_TOKEN"] = androidSandboxEventTokens;

			System.Collections.Generic.Dictionary<string, string> iosEventTokens = new System.Collections.Generic.Dictionary<string, string>();
			iosEventTokens[kLevelUp05EventId] = "9meags";
			iosEventTokens[kLevelUp10EventId] = "m92iku";
			iosEventTokens[kLevelUp25EventId] = "1noxa7";
			iosEventTokens[kLevelUp40EventId] = "9roxp5";
			iosEventTokens[kLevelUp60EventId] = "7lhscm";
			iosEventTokens[kTutorialCompleteEventId] = "dm57tf";
			iosEventTokens[kFriendInviteEventId] = "i0pkji";
			iosEventTokens[kJoinedGuildEventId] = "4t4imj";
			iosEventTokens[kInstallEventId] = "vp3ykb";
			iosEventTokens[kPurchaseEventId] = "cgtpzo";

			s_adjustEventTokenMap["YOUR_ADJUST_IOS_APP_TOKEN"] = iosEventTokens;
		}

		/// <summary>
		/// Returns null when the app token has no table or the event id has no entry, and logs an
		/// error in each case. A missing table also triggers the second log, because eventToken
		/// stays null. Example: "register" returns null, so Adjust is skipped.
		/// </summary>
		private static string GetAdjustEventToken(string eventId)
		{
			if (s_adjustEventTokenMap == null)
				InitAdjustEventTokenMap();

			string eventToken = null;
			System.Collections.Generic.Dictionary<string, string> osTokenMap = null;
			if (s_adjustAppToken != null)
				s_adjustEventTokenMap.TryGetValue(s_adjustAppToken, out osTokenMap);
			if (osTokenMap != null)
			{
				if (eventId != null)
					osTokenMap.TryGetValue(eventId, out eventToken);
			}
			else
			{
				RxLog.Error("No Adjust Event Token Map for App Token: " + s_adjustAppToken, null);
			}

			if (eventToken == null)
			{
				RxLog.Error("No Adjust event token for " + eventId + " - App Token: " + s_adjustAppToken, null);
			}

			return eventToken;
		}
	}
}
