/*
 * Resolves a string id to localized text and fills in its parameter placeholders. GetStringByName
 * first lets an alternate-strings table remap or blank the id. It then looks the text up in a
 * global dictionary, a mobile override table, the current string table and, if a launch parameter
 * asks for it, the default table. Placeholders such as %s, %l or %n with optional digits are
 * replaced one match at a time by GetReplaceParam. GetReplaceParam reads the id, parameter array
 * and running index that GetStringByName leaves in fields.
 */
namespace _AS3_RxLocalizationManager_169
{
	public class StringLocalizer : global::_root.Object
	{
		private string m_stringId;
		private global::_root.Array m_stringParams;
		private int m_paramIndex;

		public    StringLocalizer()
		{
		}

		public virtual string GetStringByName(string stringId, global::_root.Array @params)
		{
			global::engine.asset.RxAssetCSV stringCSV = global::game.localization.RxLocalizationManager.GetStringCSV();
			global::engine.asset.RxAssetCSV altStringCSV = global::game.localization.RxLocalizationManager.GetAltStringsCSV();
			if (altStringCSV != null)
			{
				if (altStringCSV.RowExists(stringId))
				{
					string altStringId = altStringCSV.GetMappedString("mobile_string_id", stringId);
					// An empty mapped value leaves the id unchanged. The value none clears the id,
					// so the call returns an empty string.
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(altStringId))
					{
						if (altStringId == "none")
						{
							stringId = null;
						}
						else
						{
							stringId = altStringId;
						}
					}
				}
			}
			m_stringId = stringId;
			// Both null and empty ids return an empty string before any lookup.
			if (stringId == null)
			{
				return string.Empty;
			}
			if (stringId == string.Empty)
			{
				return string.Empty;
			}
			string stringKey = null;
			// Each later source is tried only while the text is still null: global dictionary,
			// then mobile override table, then current string table.
			stringKey = global::engine.localization.RxGlobalStringDictionary.GetStringByName(stringId);
			if (stringKey == null)
			{
				global::engine.asset.RxAssetCSV overrideStringCSV = game.localization.RxLocalizationManager.s_mobileOverrideStringsCSV;
				if (overrideStringCSV != null)
				{
					stringKey = overrideStringCSV.GetMappedString("text", stringId);
				}
			}
			if (stringCSV != null && stringKey == null)
			{
				stringKey = stringCSV.GetMappedString("text", stringId);
				if (stringKey == null)
				{
					// The default table is consulted only when the current table exists but lacks
					// the id, and the usedefaultlocstring launch parameter equals 1.
					bool loadDefaultOnMissing = global::engine.core.RxLaunchParameters.GetInt("usedefaultlocstring") == 1;
					if (loadDefaultOnMissing)
					{
						stringCSV = game.localization.RxLocalizationManager.GetDefaultStringCSV();
						if (stringCSV != null)
						{
							stringKey = stringCSV.GetMappedString("text", stringId);
						}
					}
				}
			}
			// A string missing from every source yields an empty string rather than null.
			if (stringKey == null)
			{
				return string.Empty;
			}
			// Substitution state lives in fields because the replace callback receives only match
			// arguments. The running index restarts at 0 on each call that has parameters.
			if (@params != null && (int)@params.length > 0)
			{
				m_paramIndex = 0;
				m_stringParams = @params;
				stringKey = _root.String.replace(stringKey, s_replaceParams, new PlayScript.FuncP<string>(GetReplaceParam));
			}
			return stringKey;
		}

		/// <summary>
		/// Called once per regex match with the full match, the format letter and the digit group;
		/// returns the replacement text.
		/// </summary>
		private string GetReplaceParam(params object[] matchArgs)
		{
			global::_root.Array args = PlayScript.Support.CreateVariadicArray(matchArgs);
			string formatCode = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(args[1]);
			int paramIndex = m_paramIndex;
			if (ReplaceParamSites.Site0 == null)
			{
				ReplaceParamSites.Site0 = new PlayScript.DynamicRuntime.PSGetMember("length");
			}
			// An explicit index in the placeholder wins when present and in range; otherwise the
			// running index is used. The running index advances on every match. For example,
			// params [a, b] with "%s%s" give a then b, while "%s1%s" give b then b.
			if (PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanObjInt(ReplaceParamSites.Site0.GetMemberToUntyped(args[2]), 0))
			{
				paramIndex = PlayScript.DynamicRuntime.PSConverter.ToInt(args[2]);
				if (paramIndex >= m_stringParams.length)
				{
					paramIndex = m_paramIndex;
				}
			}
			object param = m_stringParams[paramIndex];
			m_paramIndex++;
			// A null parameter is logged with the string id and the comma-joined parameters, and
			// its placeholder becomes empty.
			if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(param))
			{
				global::engine.core.RxLog.Error("Receive null as a parameter for a localization string.", global::_root.Object_fn.Object(new string[]{"stringId", "params"}, m_stringId, m_stringParams.join(",")));
				return string.Empty;
			}
			// %n formats numeric parameters through FormatNumber. A non-numeric value falls
			// through to plain string conversion.
			if (formatCode == "n")
			{
				if (PlayScript.DynamicRuntime.PSConverter.IsInt(param) || PlayScript.DynamicRuntime.PSConverter.IsNumber(param))
				{
					return global::game.localization.RxLocalizationManager.FormatNumber(PlayScript.DynamicRuntime.PSConverter.ToNumber(param));
				}
			}
			// %l treats the parameter as a nested string id. A string is looked up without
			// parameters; any other object is read for its stringId and params members.
			if (formatCode == "l")
			{
				string nestedStringId;
				global::_root.Array nestedParams;
				if (param is string)
				{
					return global::game.localization.RxLocalizationManager.GetStringByName((string)PlayScript.DynamicRuntime.PSConverter.ToString(param));
				}
				else
				{
					if (ReplaceParamSites.Site1 == null)
					{
						ReplaceParamSites.Site1 = new PlayScript.DynamicRuntime.PSGetMember("stringId");
					}
					nestedStringId = ReplaceParamSites.Site1.GetMemberToString(param);
					if (ReplaceParamSites.Site2 == null)
					{
						ReplaceParamSites.Site2 = new PlayScript.DynamicRuntime.PSGetMember("params");
					}
					nestedParams = ReplaceParamSites.Site2.GetMemberToReference<global::_root.Array>(param);
					return global::game.localization.RxLocalizationManager.GetStringByName(nestedStringId, nestedParams);
				}
			}
			return PlayScript.DynamicRuntime.PSConverter.ImplicitToString(param);
		}

		/// <summary>
		/// The g flag replaces every placeholder. Group 1 is the format letter s, l or n, and group
		/// 2 holds the optional index digits.
		/// </summary>
		private static global::_root.RegExp s_replaceParams = new global::_root.RegExp("%([sln])(\\d*)", "g");

		/// <summary>
		/// Dynamic member-access sites are created on first use and shared by all instances.
		/// </summary>
		private static class ReplaceParamSites
		{
			public static PlayScript.DynamicRuntime.PSGetMember Site0;
			public static PlayScript.DynamicRuntime.PSGetMember Site1;
			public static PlayScript.DynamicRuntime.PSGetMember Site2;
		}
	}
}
