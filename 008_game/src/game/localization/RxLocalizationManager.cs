/*
 * Loads the strings for one locale at a time and answers string lookups and number formatting from
 * the loaded state. SetLocale and LoadLocale pass a request through ValidateLocale, then queue
 * that locale's CSV files in a pending asset group. When the group is ready, OnLocaleAssetsLoaded
 * moves the pending locale and files into the static current fields and fires the change
 * callbacks. A new request cancels any pending group, so at most one load is in flight. Lookups,
 * formatting and the locales-CSV getters all read these static fields, so they reflect whichever
 * locale finished loading last.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Text;
using System.Linq;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.display;
using flash.events;
using flash.external;
using flash.filesystem;
using flash.geom;
using flash.utils;
using engine;
using game;
using game.asset;
using game.ui3d.core;
using engine.network;
using engine.core;
using engine.localization;
using game.messages;
using engine.ui;
using game.ui;
using game.core;
using engine.asset;
using game.actor;
using engine.math;
using game.managers;
using game.network;
using game.messages.localization;
using String = _root.String;
using Array = _root.Array;
namespace game.localization {
	/// <summary>
	/// Keeps locale change listeners as handlers of one event type on a private dispatcher;
	/// ExecuteCallbacks calls every registered handler with a fresh event.
	/// </summary>
	public class RxLocalizationCallbacks : _root.Object {
		private EventDispatcher callbacks = new EventDispatcher();
		public static string EXECUTE = "EXECUTE";
		public RxLocalizationCallbacks() {
		}
		public virtual void Add(object element, Delegate func) {
			// The last argument asks for a weak reference, so a registration alone does not keep
			// the listener alive. Registering the same function twice for this type leaves a
			// single registration.
			this.callbacks.addEventListener(RxLocalizationCallbacks.EXECUTE, func, (bool)false, (int)0, (bool)true);
		}
		public virtual void Remove(object element, Delegate func) {
			this.callbacks.removeEventListener(RxLocalizationCallbacks.EXECUTE, func, (bool)false);
		}
		public virtual void ExecuteCallbacks() {
			this.callbacks.dispatchEvent((Event)new Event(RxLocalizationCallbacks.EXECUTE, (bool)false, (bool)false));
		}
	}
	public class RxLocalizationManager : _root.Object {
		private static RxLocalizationCallbacks s_callbackDict = new RxLocalizationCallbacks();
		/// <summary>
		/// The group holding the current locale's files, unloaded once the next locale's group
		/// replaces it. The pending pair below describes a load that has started but not finished,
		/// and both are null otherwise.
		/// </summary>
		private static RxAssetGroup s_currentAssetGroup;
		private static string s_pendingLocale;
		private static RxAssetGroup s_pendingAssetGroup;
		/// <summary>
		/// Locale ids of the languages the options dialog offers, as the launch parameters list
		/// them in available_languages.
		/// </summary>
		public const string LANGUAGE_ENGLISH = "en";
		public const string LANGUAGE_FRENCH = "fr";
		public const string LANGUAGE_GERMAN = "de";
		public const string LANGUAGE_RUSSIAN = "ru";
		public const string LANGUAGE_TRADITIONAL_CHINESE = "zh_tw";
		/// <summary>
		/// State of the loaded locale: OnLocaleAssetsLoaded sets it, the lookups read it. The
		/// locale id is the locale with underscores for hyphens.
		/// </summary>
		public static string s_currentLocale;
		public static string s_currentLocaleId;
		public static RxAssetCSV s_stringCSV;
		public static RxAssetCSV s_defaultStringCSV;
		public static RxAssetCSV s_altStringsCSV;
		public static RxAssetCSV s_mobileOverrideStringsCSV;
		public static flash.globalization.NumberFormatter s_numberFormatter;
		/// <summary>
		/// The default locale is the fallback whenever validation rejects a request. The default
		/// string locale chooses the file that becomes s_defaultStringCSV.
		/// </summary>
		public static string GetDefaultLocale() {
			return RxLaunchParameters.GetString((string)"kr_default_locale");
		}
		public static string GetDefaultStringLocale() {
			return RxLaunchParameters.GetString((string)"kr_default_string_locale");
		}
		public static string GetLocaleId() {
			return RxLocalizationManager.s_currentLocaleId;
		}
		public static RxAssetCSV GetStringCSV() {
			return RxLocalizationManager.s_stringCSV;
		}
		public static RxAssetCSV GetDefaultStringCSV() {
			return RxLocalizationManager.s_defaultStringCSV;
		}
		public static RxAssetCSV GetAltStringsCSV() {
			return RxLocalizationManager.s_altStringsCSV;
		}
		public RxLocalizationManager() {
		}
		public static void Init() {
			RxGlobalStringDictionary.Init();
		}
		public static void AddLocaleChangeCallback(object element, Delegate func) {
			RxLocalizationManager.s_callbackDict.Add((object)element, (Delegate)func);
		}
		public static void RemoveLocaleChangeCallback(object element, Delegate func) {
			if (func == null) {
				RxLog.Error((string)"trying to remove null locale change callback", null);
				return;
			}
			RxLocalizationManager.s_callbackDict.Remove((object)element, (Delegate)func);
		}
		public static string GetLocale() {
			return game.localization.RxLocalizationManager.s_currentLocale;
		}
		/// <summary>
		/// Matches any locale starting with "zh", such as "zh_tw"; gives false before any locale
		/// has loaded.
		/// </summary>
		public static bool IsChinese() {
			string s = game.localization.RxLocalizationManager.s_currentLocale;
			return s != null && String.indexOf((string)s, (string)"zh", (double)0) == 0;
		}
		public static Array GetAvailableLanguages() {
			return RxLaunchParameters.GetArray((string)"available_languages", (bool)true, (bool)true, (string)",");
		}
		public static Array GetAvailableServerRegions() {
			return RxLaunchParameters.GetArray((string)"available_regions", (bool)false, (bool)false, (string)",");
		}
		public static string GetCurrentServerRegion() {
			return RxLaunchParameters.GetString((string)"current_region");
		}
		/// <summary>
		/// The request is lowercased and validated before the comparison, so "FR" and "fr" count as
		/// the same locale and cause no second notification or load.
		/// </summary>
		public static void SetLocale(string value) {
			value = RxLocalizationManager.ValidateLocale((string)String.toLowerCase((string)value));
			if (game.localization.RxLocalizationManager.s_currentLocale == value) {
				return;
			}
			RxExternalInterface.NotifyPlatformLocaleChanged((string)value);
			RxLocalizationManager.SendSetLocaleMessage((string)value);
			if (RxTarget.IsMobile()) {
				RxPlatform.UpdateUserPreferredLocale((string)value);
			}
			// Either the new strings load in place, or, when the launch parameters demand a
			// refresh, the switch is left to the client error handler and nothing loads here.
			if (!RxLaunchParameters.GetBoolean((string)"requireRefreshOnLanguageSelect")) {
				RxLocalizationManager.LoadLocale((string)value);
			}else {
				RxClientError.OnLocaleChanged();
			}
		}
		/// <summary>
		/// Called with no argument, it resends the current locale to the server.
		/// </summary>
		public static void SendSetLocaleMessage(string value = null) {
			if (value == null) {
				value = game.localization.RxLocalizationManager.s_currentLocale;
			}
			var msg = new RxLocalization_SetLocale();
			msg.localeName = value;
			RxTransactionServer.instance.SendMessage(msg);
		}
		/// <summary>
		/// Checks the current locale's strings, then the global dictionary, and falls back to the
		/// default-locale strings only when the usedefaultlocstring parameter is 1.
		/// </summary>
		public static bool StringIdExists(string value) {
			if (game.localization.RxLocalizationManager.s_stringCSV != null && game.localization.RxLocalizationManager.s_stringCSV.RowExists((string)value)) {
				return true;
			}
			if (engine.localization.RxGlobalStringDictionary.StringExists((string)value)) {
				return true;
			}
			var useDefaultStringCSV = RxLaunchParameters.GetInt((string)"usedefaultlocstring") == 1;
			if (useDefaultStringCSV) {
				var defaultStringCSV = game.localization.RxLocalizationManager.s_defaultStringCSV;
				if (defaultStringCSV != null) {
					return defaultStringCSV.RowExists((string)value);
				}
			}
			return false;
		}
		/// <summary>
		/// Enter and Space get localized labels; any other code becomes its own character, so 65
		/// gives "A".
		/// </summary>
		public static string GetStringForKeyboardShortcut(uint charCode) {
			if (charCode == 13) {
				return RxLocalizationManager.GetStringByName((string)"key_shortcut_label_enter", (Array)null);
			}
			if (charCode == 32) {
				return RxLocalizationManager.GetStringByName((string)"key_shortcut_label_space", (Array)null);
			}
			return String.fromCharCode((object[])new object[]{(uint)charCode});
		}
		public static string GetStringByName(string stringId, Array @params = null) {
			// Each lookup has its own localizer: a placeholder may name a nested string that is
			// looked up while the outer one is still being filled.
			string r = new _AS3_RxLocalizationManager_168.StringLocalizer().GetStringByName((string)stringId, (Array)@params);
			return r;
		}
		/// <summary>
		/// Example: "fr-ca" first takes its alias if its locales row has one. It must then appear
		/// in available_languages or the default locale is returned. With no row of its own it is
		/// cut at the first hyphen, or failing that the first underscore, to "fr", and it survives
		/// only if that has a row.
		/// </summary>
		private static string ValidateLocale(string locale) {
			RxLog.Info((string)("RxLocalizationManager.ValidateLocale " + locale), null);
			if (RxGlobalAssets.s_localesCSV.RowExists((string)locale)) {
				string localeAlias = RxGlobalAssets.s_localesCSV.GetMappedString((string)"alias", (string)locale);
				if (localeAlias != null && localeAlias != "") {
					RxLog.Info((string)("locale alias " + localeAlias), null);
					locale = localeAlias;
				}
			}
			if (locale != null) {
				locale = String.toLowerCase((string)locale);
				Array availableLanguages = RxLocalizationManager.GetAvailableLanguages();
				if (availableLanguages == null) {
					RxLog.Info((string)"no available langugages", null);
					RxLog.Info((string)("set default locale " + game.localization.RxLocalizationManager.GetDefaultLocale()), null);
					return game.localization.RxLocalizationManager.GetDefaultLocale();
				}
				RxLog.Info((string)("available languages " + PSConverter.ImplicitToString((object)availableLanguages)), null);
				// Availability is checked on the full name before any cutting, so "fr-ca" is
				// rejected unless that exact name is listed.
				if (availableLanguages.indexOf((object)locale, 0) == -1) {
					RxLog.Info((string)("locale " + locale + " not available"), null);
					RxLog.Info((string)("set default locale " + game.localization.RxLocalizationManager.GetDefaultLocale()), null);
					return game.localization.RxLocalizationManager.GetDefaultLocale();
				}
				if (!RxGlobalAssets.s_localesCSV.RowExists((string)locale)) {
					int n = String.indexOf((string)locale, (string)"-", (double)0);
					if (n != -1) {
						locale = String.substr((string)locale, (double)0, (double)n);
					}else {
						n = String.indexOf((string)locale, (string)"_", (double)0);
						if (n != -1) {
							locale = String.substr((string)locale, (double)0, (double)n);
						}
					}
				}
			}
			string useLocale = !RxGlobalAssets.s_localesCSV.RowExists((string)locale) ? game.localization.RxLocalizationManager.GetDefaultLocale() : locale;
			RxLog.Info((string)("set locale " + useLocale), null);
			return useLocale;
		}
		/// <summary>
		/// Returns the pending group so callers can wait on it. Returns null when the locales CSV
		/// is absent, when the validated locale is already current, when a null request arrives
		/// after a locale has loaded, or when an exception is caught and logged.
		/// </summary>
		public static RxAssetGroup LoadLocale(string requestedLocale) {
			try {
				RxLog.Info((string)("RxLocalizatioManager.LoadLocale '" + requestedLocale + "'"), null);
				if (RxGlobalAssets.s_localesCSV == null) {
					return null;
				}
				// The earlier group loses its ready callback before it is cancelled, so a load
				// that finishes late cannot overwrite the newer request.
				if (RxLocalizationManager.s_pendingAssetGroup != null) {
					RxLog.Info((string)("LoadLocale '" + requestedLocale + "' cancels load '" + RxLocalizationManager.s_pendingLocale + "'"), null);
					RxLocalizationManager.s_pendingAssetGroup.Unload();
					RxLocalizationManager.s_pendingAssetGroup.RemoveReadyCallback((Action)(new Action(RxLocalizationManager.OnLocaleAssetsLoaded)));
					RxLocalizationManager.s_pendingAssetGroup.Cancel();
				}
				// A null request picks the device language only for the first load; after that it
				// keeps the current locale.
				if (requestedLocale == null) {
					if (game.localization.RxLocalizationManager.s_currentLocale == null) {
						requestedLocale = RxLocalizationManager.GetDeviceLanguage();
					}else {
						RxLog.Info((string)("Requesting 'null' locale. Keeping locale - " + game.localization.RxLocalizationManager.s_currentLocale), null);
						return null;
					}
				}
				string newLocale = RxLocalizationManager.ValidateLocale((string)requestedLocale);
				if (newLocale == game.localization.RxLocalizationManager.s_currentLocale) {
					return null;
				}
				RxLocalizationManager.s_pendingLocale = newLocale;
				RxLocalizationManager.s_pendingAssetGroup = new RxAssetGroup();
				RxAssetCSV localesCSV = RxGlobalAssets.s_localesCSV;
				if (localesCSV == null) {
					RxLog.Error((string)"missing locales csv", (object)Object_fn.Object((string[])new string[]{"locale"}, (object[])new object[]{RxLocalizationManager.s_pendingLocale}));
					return null;
				}
				RxAssetGroup pendingAssetGroup = RxLocalizationManager.s_pendingAssetGroup;
				pendingAssetGroup.Add(RxAssetCSV.Load((string)localesCSV.GetMappedString((string)"stringsCSVFile", (string)RxLocalizationManager.s_pendingLocale), (int)3, (bool)false));
				pendingAssetGroup.Add(RxAssetCSV.Load((string)"alternatestrings.csv", (int)3, (bool)false));
				string mobileOverrideStringsCSV = localesCSV.GetMappedString((string)"stringsCSVOverrideMobile", (string)RxLocalizationManager.s_pendingLocale);
				if (mobileOverrideStringsCSV != null && String.get_length((string)mobileOverrideStringsCSV) > 0) {
					pendingAssetGroup.Add(RxAssetCSV.Load((string)mobileOverrideStringsCSV, (int)3, (bool)false));
				}
				// The default strings are loaded only once and only for a non-default request;
				// OnLocaleAssetsLoaded keeps them from then on.
				if (requestedLocale != game.localization.RxLocalizationManager.GetDefaultLocale() && game.localization.RxLocalizationManager.s_defaultStringCSV == null) {
					pendingAssetGroup.Add(RxAssetCSV.Load((string)localesCSV.GetMappedString((string)"stringsCSVFile", (string)game.localization.RxLocalizationManager.GetDefaultStringLocale()), (int)3, (bool)false));
				}
				// All files in the group must be ready before the swap happens, so lookups never
				// see a mix of old and new locale files.
				pendingAssetGroup.OnReady((Action)(new Action(RxLocalizationManager.OnLocaleAssetsLoaded)));
				return RxLocalizationManager.s_pendingAssetGroup;
			}
			catch (Exception caught) {
				Error e = PlayScript.Support.ConvertException(caught);
				RxLog.Warning((string)"RxLocalizationManager.LoadLocale caused an exception", (object)Object_fn.Object((string[])new string[]{"requested_locale", "error"}, (object[])new object[]{requestedLocale, e.message}));
			}
			return null;
		}
		private static void OnLocaleAssetsLoaded() {
			RxLog.Info((string)"RxLocalizationManager.OnLocaleAssetsLoaded", null);
			// The file names are mapped from s_pendingLocale, which must be read here before it is
			// cleared below.
			RxAssetCSV stringCSV = RxAssetCSV.Lookup(RxGlobalAssets.s_localesCSV.GetMappedString((string)"stringsCSVFile", (string)RxLocalizationManager.s_pendingLocale));
			RxAssetCSV altStringsCSV = RxAssetCSV.Lookup((string)"alternatestrings.csv");
			RxAssetCSV mobileOverrideStringsCSV = (RxAssetCSV)null;
			string mobileOverrideStringsFilename = RxGlobalAssets.s_localesCSV.GetMappedString((string)"stringsCSVOverrideMobile", (string)RxLocalizationManager.s_pendingLocale);
			if (mobileOverrideStringsFilename != null && String.get_length((string)mobileOverrideStringsFilename) > 0) {
				mobileOverrideStringsCSV = RxAssetCSV.Lookup((string)mobileOverrideStringsFilename);
			}
			// The previous locale's files are released only now, so lookups keep working from the
			// old strings until the new ones are ready.
			if (RxLocalizationManager.s_currentAssetGroup != null) {
				RxLocalizationManager.s_currentAssetGroup.Unload();
			}
			game.localization.RxLocalizationManager.s_currentLocale = RxLocalizationManager.s_pendingLocale;
			// The id replaces hyphens with underscores, so "en-us" becomes "en_us".
			game.localization.RxLocalizationManager.s_currentLocaleId = RxLocalizationManager.s_pendingLocale == null ? null : String.replace((string)RxLocalizationManager.s_pendingLocale, (object)"-", (object)"_");
			RxLocalizationManager.s_pendingLocale = null;
			RxLocalizationManager.s_currentAssetGroup = RxLocalizationManager.s_pendingAssetGroup;
			RxLocalizationManager.s_pendingAssetGroup = null;
			// Each new locale gets a new formatter; the zero set here is overridden by
			// FormatNumber on every call.
			game.localization.RxLocalizationManager.s_numberFormatter = new flash.globalization.NumberFormatter((string)game.localization.RxLocalizationManager.s_currentLocale);
			game.localization.RxLocalizationManager.s_numberFormatter.fractionalDigits = 0;
			game.localization.RxLocalizationManager.s_stringCSV = stringCSV;
			game.localization.RxLocalizationManager.s_altStringsCSV = altStringsCSV;
			game.localization.RxLocalizationManager.s_mobileOverrideStringsCSV = mobileOverrideStringsCSV;
			// The default string file is looked up only once and given an extra reference, so
			// unloading later locale groups does not drop it.
			if (game.localization.RxLocalizationManager.s_defaultStringCSV == null) {
				game.localization.RxLocalizationManager.s_defaultStringCSV = RxAssetCSV.Lookup((string)RxGlobalAssets.s_localesCSV.GetMappedString((string)"stringsCSVFile", (string)game.localization.RxLocalizationManager.GetDefaultStringLocale()));
				if (game.localization.RxLocalizationManager.s_defaultStringCSV != null) {
					game.localization.RxLocalizationManager.s_defaultStringCSV.AddReference();
				}
			}
			RxUI3DStage.instance.OnLocaleChanged();
			// The stage is told of the change even when the strings file failed to load, but
			// listeners are called only on success.
			if (stringCSV == null) {
				RxClientError.OnLocaleLoadFailed();
				return;
			}
			RxLocalizationManager.s_callbackDict.ExecuteCallbacks();
		}
		public static string FormatNumber(double value, int fractionalDigits = (int)0, bool useShorthandStyle = (bool)false) {
			// The shorthand style shows thousands, millions and billions as K, M and B; for example
			// 1500 with one digit gives "1.5K".
			string suffix = "";
			if (useShorthandStyle) {
				// The magnitude picks the suffix, so negatives scale too: -2500 with one digit
				// gives "-2.5K".
				double magnitude = System.Math.Abs(value);
				if (magnitude >= 1e9) { value /= 1e9; suffix = "B"; }
				else if (magnitude >= 1e6) { value /= 1e6; suffix = "M"; }
				else if (magnitude >= 1e3) { value /= 1e3; suffix = "K"; }
			}
			// Before any locale has loaded, a formatter with no locale name is used instead.
			var formatter = RxLocalizationManager.s_numberFormatter ?? new flash.globalization.NumberFormatter((string)null);
			formatter.fractionalDigits = fractionalDigits;
			return formatter.formatNumber(value) + suffix;
		}
		public static string GetSuffixForPlace(uint number) {
			return RxLocalizationManager.GetStringByName(RxLocalizationManager.GetSuffixIdForPlace(number));
		}
		/// <summary>
		/// The last digit picks the suffix, but 11, 12 and 13 in the last two digits use the
		/// general one: 21 gives first, 112 gives general, 23 gives third.
		/// </summary>
		public static string GetSuffixIdForPlace(uint number) {
			var switchCond = (int)(number % 10);
			switch (switchCond) {
				case 1: {
					return (number % 100 != 11) ? "first_place_suffix" : "general_place_suffix";
				}
				case 2: {
					return (number % 100 != 12) ? "second_place_suffix" : "general_place_suffix";
				}
				case 3: {
					return (number % 100 != 13) ? "third_place_suffix" : "general_place_suffix";
				}
				default: {
					return "general_place_suffix";
				}
			}
		}
		/// <summary>
		/// Returns the first locale from the locales CSV that matches the system language, or
		/// "en-us" if none does.
		/// </summary>
		public static string GetDeviceLanguage() {
			string deviceLanguage = "en-us";
			Array language = Array_fn.Array();
			language.unshift((object)flash.system.Capabilities.language);
			int len = RxGlobalAssets.s_localesCSV.rows;
			object localeById = Object_fn.Object();
			PSSetIndex localeSetter = new PSSetIndex();
			// Column 0 from row 1 onward supplies the known locale ids, gathered into a set for
			// membership checks.
			for (int localeIndex = 1; localeIndex < len; localeIndex += 1) {
				string localeId = (string)RxGlobalAssets.s_localesCSV.GetString(0, localeIndex);
				localeSetter.SetIndexToBoolean(localeById, localeId, true);
			}
			for (int i = 0; i < (long)(ulong)language.length; i += 1) {
				string testLocale = (string)PSConverter.ImplicitToString((object)language[i]);
				testLocale = (string)String.toLowerCase((string)testLocale);
				testLocale = (string)String.replace((string)testLocale, (object)"-", (object)"_");
				// Every English variant collapses to "en", which is mapped back to "en-us" before
				// returning.
				if ((string)String.substr((string)testLocale, (double)0, (double)2) == "en") {
					testLocale = "en";
				}
				if (Dynamic.hasOwnProperty(localeById, (object)testLocale)) {
					deviceLanguage = (string)testLocale;
					break;
				}else 				if (i == 0) {
					// Only the first candidate falls back to the part before its first underscore,
					// so "pt_br" with no row of its own can still match "pt".
					int parenLoc = String.indexOf((string)testLocale, (string)"_", (double)0);
					if (parenLoc != -1) {
						string shortLocale = (string)String.substring((string)testLocale, (double)0, (double)parenLoc);
						if (Dynamic.hasOwnProperty(localeById, (object)shortLocale)) {
							deviceLanguage = (string)shortLocale;
							break;
						}
					}
				}
			}
			if (deviceLanguage == "en") {
				deviceLanguage = "en-us";
			}
			return deviceLanguage;
		}
		/// <summary>
		/// Both badge URLs come from columns of the current locale's row in the locales CSV.
		/// </summary>
		public static string GetAppBadgeImageUrl() {
			string appBadgeImageUrl = RxGlobalAssets.s_localesCSV.GetMappedString((string)"appBadgeImageUrl", (string)game.localization.RxLocalizationManager.s_currentLocale);
			return appBadgeImageUrl;
		}
		public static string GetAppBadge2ImageUrl() {
			string appBadgeImageUrl = RxGlobalAssets.s_localesCSV.GetMappedString((string)"appBadge2ImageUrl", (string)game.localization.RxLocalizationManager.s_currentLocale);
			return appBadgeImageUrl;
		}
	}
}
