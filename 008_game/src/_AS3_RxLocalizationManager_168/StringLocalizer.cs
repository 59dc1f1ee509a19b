/*
 * Resolves a string id to display text and fills in its placeholders. GetStringByName may first
 * redirect the id through the alt-strings CSV. It then tries the global string dictionary, the
 * mobile override CSV, the tuning CSV and, when enabled by launch parameter, the default CSV, in
 * that order. The first non-null text wins. Placeholders are replaced by String.replace with
 * GetReplaceParam as callback, which reads the id, parameter array and running index that
 * GetStringByName stores on the instance just before the replace.
 */
using System;
using System.Runtime.CompilerServices;


namespace _AS3_RxLocalizationManager_168 {

	public class StringLocalizer : _root.Object {

		/// <summary>
		/// Redirected id kept only so GetReplaceParam can include it in its null-parameter error
		/// log.
		/// </summary>
		private string m_stringId;

		private _root.Array m_stringParams;

		/// <summary>
		/// Running position into m_stringParams; reset to 0 per call and advanced once for every
		/// placeholder matched.
		/// </summary>
		private int m_paramIndex;

		/// <summary>
		/// Group 1 is the type letter (s, l, n or p) and group 2 an optional digit string, so "%s1"
		/// gives "s" and "1" while "%n" gives "n" and "".
		/// </summary>
		private static readonly _root.RegExp REPLACE_PARAMS = new _root.RegExp(@"%([slnp])(\d*)", "g");

		private static readonly PlayScript.DynamicRuntime.PSGetMember s_lengthSite = new PlayScript.DynamicRuntime.PSGetMember("length");

		private static readonly PlayScript.DynamicRuntime.PSGetMember s_stringIdSite = new PlayScript.DynamicRuntime.PSGetMember("stringId");

		private static readonly PlayScript.DynamicRuntime.PSGetMember s_paramsSite = new PlayScript.DynamicRuntime.PSGetMember("params");

		public StringLocalizer() {}

		public virtual string GetStringByName(string stringId, _root.Array @params) {

			engine.asset.RxAssetCSV tuningCSV = game.localization.RxLocalizationManager.GetStringCSV();
			engine.asset.RxAssetCSV altStringsCSV = game.localization.RxLocalizationManager.GetAltStringsCSV();
			string mobileString;

			// A row in the alt-strings CSV may swap the id for its mobile_string_id value.
			if (altStringsCSV != null && altStringsCSV.RowExists(stringId) == true) {

				mobileString = altStringsCSV.GetMappedString("mobile_string_id", stringId);

				// mobileString will be an empty string if the parameter doesn't exist for this row.

				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(mobileString) == true) {

					// mobile_string_id will be 'none' if we don't want to display a string.

					if (mobileString == "none") {

						// A null id makes the method return an empty string just below.
						stringId = null;

					} else {

						stringId = mobileString;
					}
				}
			}

			// Stored after redirection and before the early returns, so logs show the id actually
			// looked up.
			this.m_stringId = stringId;

			if (stringId == null) {

				return string.Empty;
			}

			if (stringId == string.Empty) {

				return string.Empty;
			}

			string stringText = null;

			stringText = engine.localization.RxGlobalStringDictionary.GetStringByName(stringId);

			if (stringText == null) {

				engine.asset.RxAssetCSV mobileOverrideStringsCSV = game.localization.RxLocalizationManager.s_mobileOverrideStringsCSV;

				if (mobileOverrideStringsCSV != null) {

					stringText = mobileOverrideStringsCSV.GetMappedString("text", stringId);
				}
			}

			if (tuningCSV != null && stringText == null) {

				stringText = tuningCSV.GetMappedString("text", stringId);

				if (stringText == null) {

					// The default CSV is consulted only when the usedefaultlocstring launch
					// parameter equals 1.
					bool useDefaultLoc = engine.core.RxLaunchParameters.GetInt("usedefaultlocstring") == 1;

					if (useDefaultLoc == true) {

						tuningCSV = game.localization.RxLocalizationManager.GetDefaultStringCSV();

						if (tuningCSV != null) {

							stringText = tuningCSV.GetMappedString("text", stringId);
						}
					}
				}
			}

			if (stringText == null) {

				return (string.Empty);
			}

			// Without a non-empty params array, placeholders are left in the text unchanged.
			if (@params != null && @params.length > 0) {

				this.m_paramIndex = 0;
				this.m_stringParams = @params;

				stringText = _root.String.replace(stringText, StringLocalizer.REPLACE_PARAMS, new PlayScript.FuncP<string>(GetReplaceParam));
			}

			return stringText;
		}

		private string GetReplaceParam(params object[] args) {

			// Callback arguments are the whole match, then group 1 at index 1 and group 2 at index
			// 2.
			_root.Array argsArray = PlayScript.Support.CreateVariadicArray(args);

			string replaceChar = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(argsArray[1]);
			int paramIndex = this.m_paramIndex;

			// Some params contain the index to be accessed. EG: %s1 where 1 is the index.
			if (PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanObjInt(StringLocalizer.s_lengthSite.GetMemberToUntyped(argsArray[2]), 0)) {
				// With params [a, b], "%s1" reads index 1 and gives "b"; "%s5" is out of range and
				// falls back to the running index.
				paramIndex = PlayScript.DynamicRuntime.PSConverter.ToInt(argsArray[2]);
				// If the param index cannot be found, use the current param index.
				if (paramIndex >= this.m_stringParams.length) {
					paramIndex = this.m_paramIndex;
				}
			}

			object param = this.m_stringParams[paramIndex];

			// Advanced even when an explicit index was used, so "%s1 %s" with [a, b] gives "b b".
			this.m_paramIndex++;

			if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(param)) {

				engine.core.RxLog.Error("Receive null as a parameter for a localization string.", _root.Object_fn.Object(new string[] {
						"stringId",
						"params"
					}, new object[] {
						this.m_stringId,
						this.m_stringParams.join(",")
					}));

				// A null parameter becomes an empty string in the output.
				return string.Empty;
			}

			if (replaceChar == "n") {

				// A %n parameter that is not numeric falls through to plain string conversion at
				// the end.
				if (PlayScript.DynamicRuntime.PSConverter.IsInt(param) == true || PlayScript.DynamicRuntime.PSConverter.IsNumber(param) == true) {

					int decimalPlaces = 0;

					return game.localization.RxLocalizationManager.FormatNumber(PlayScript.DynamicRuntime.PSConverter.ToNumber(param), decimalPlaces, false);
				}
			}

			if (replaceChar == "p") {

				// %p formats the number with no decimals, then appends the suffix chosen from its
				// unsigned value.
				return game.localization.RxLocalizationManager.FormatNumber(PlayScript.DynamicRuntime.PSConverter.ToNumber(param), 0, false) + game.localization.RxLocalizationManager.GetSuffixForPlace(PlayScript.DynamicRuntime.PSConverter.ToUInt(param));
			}

			if (replaceChar == "l") {

				// %l takes either a bare id, looked up with no params, or an object whose stringId
				// and params members are looked up.
				if (param is string) {

					return game.localization.RxLocalizationManager.GetStringByName(PlayScript.DynamicRuntime.PSConverter.ToString(param), null);
				}

				return game.localization.RxLocalizationManager.GetStringByName(StringLocalizer.s_stringIdSite.GetMemberToString(param), StringLocalizer.s_paramsSite.GetMemberToReference<_root.Array>(param));
			}

			return PlayScript.DynamicRuntime.PSConverter.ImplicitToString(param);
		}
	}
}
