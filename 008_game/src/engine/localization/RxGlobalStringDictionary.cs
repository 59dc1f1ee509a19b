/*
 * Holds static string tables keyed first by locale and then by id, plus a map from id to
 * replacement id. Init replaces both tables at once; until it runs, both are empty objects and
 * GetStringByName returns null. GetStringByName picks a locale, applies the redirect, and falls
 * back to the default string locale when the id is missing. StringExists checks presence without
 * the redirect.
 */
using System;
using System.Runtime.CompilerServices;


namespace engine.localization {

	public class RxGlobalStringDictionary : _root.Object {

		public RxGlobalStringDictionary() {}

		/// <summary>
		/// Shape: locale → (string id → text).
		/// </summary>
		public static object s_strings = _root.Object_fn.Object();

		/// <summary>
		/// Shape: string id → replacement id; the value "none" suppresses the string.
		/// </summary>
		private static object s_altStrings = _root.Object_fn.Object();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_altStringSite = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_localeCheckSite = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_localeTableSite = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_resultCheckSite = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_resultTableSite = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_textSite = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_existsTableSite = new PlayScript.DynamicRuntime.PSGetIndex();

		public static void Init(object strings, object altStrings) {

			RxGlobalStringDictionary.s_strings = strings;
			RxGlobalStringDictionary.s_altStrings = altStrings;
		}

		public static string GetStringByName(string stringId) {

			string locale = game.localization.RxLocalizationManager.GetLocaleId();
			object obj = false;

			// Falls back to the default locale when no locale id is set or no table exists for it.
			if (locale == null || PlayScript.Dynamic.hasOwnProperty(RxGlobalStringDictionary.s_strings, locale) == false) {

				locale = game.localization.RxLocalizationManager.GetDefaultLocale();
			}

			// Only one level of redirect is applied; the replacement id is not looked up again in
			// this map.
			obj = PlayScript.Dynamic.hasOwnProperty(RxGlobalStringDictionary.s_altStrings, stringId);

			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(obj) == true) {

				stringId = RxGlobalStringDictionary.s_altStringSite.GetIndexImplicitToString(RxGlobalStringDictionary.s_altStrings, stringId);

				if (stringId == "none") {

					// Returns empty rather than null, so StringLocalizer treats the string as
					// found and skips its CSV fallbacks.
					return string.Empty;
				}
			}

			if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(RxGlobalStringDictionary.s_localeCheckSite.GetIndexToUntyped(RxGlobalStringDictionary.s_strings, locale)) || PlayScript.Dynamic.hasOwnProperty(RxGlobalStringDictionary.s_localeTableSite.GetIndexToUntyped(RxGlobalStringDictionary.s_strings, locale), stringId) == false) {

				// The default string locale can differ from the default locale chosen above; it is
				// used whenever the id is absent from the current table.
				locale = game.localization.RxLocalizationManager.GetDefaultStringLocale();
			}

			if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(RxGlobalStringDictionary.s_resultCheckSite.GetIndexToUntyped(RxGlobalStringDictionary.s_strings, locale)) == false) {

				return RxGlobalStringDictionary.s_textSite.GetIndexImplicitToString(RxGlobalStringDictionary.s_resultTableSite.GetIndexToUntyped(RxGlobalStringDictionary.s_strings, locale), stringId);
			}

			// Null signals the caller to try its CSV sources.
			return null;
		}

		public static bool StringExists(string stringId) {

			// Uses GetLocale, unlike GetLocaleId above, and falls back only when the locale has no
			// table at all.
			string locale = game.localization.RxLocalizationManager.GetLocale();

			if (PlayScript.Dynamic.hasOwnProperty(RxGlobalStringDictionary.s_strings, locale) == false) {

				locale = game.localization.RxLocalizationManager.GetDefaultStringLocale();
			}

			return PlayScript.Dynamic.hasOwnProperty(RxGlobalStringDictionary.s_existsTableSite.GetIndexToUntyped(RxGlobalStringDictionary.s_strings, locale), stringId);
		}
	}
}
