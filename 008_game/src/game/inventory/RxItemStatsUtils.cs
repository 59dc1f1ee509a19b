/*
 * Turns rows of the stats, item, item-set, enhancement and socket CSV tables into display text for
 * heroes, items, sockets and jewel shards. Initialize must run first: it reads the stats table
 * once and fills the two static group collections that GetStatGroups and GetStatsForGroup return.
 * The tooltip builders share one path: they look up a localized format string for a stat and find
 * its __name__ placeholders with one of the regular expressions. FormatStatValue then reads the
 * characters after the closing tag to choose percent, rounding or two-decimal output. The
 * GetMaxLevel methods walk upgrade chains in the enhancement and socket tables so tooltips can
 * show a current value beside the value at the end of the chain.
 */
using System;
using engine.core;
using game.actor;
using game.asset;
using game.core;
using game.localization;
using game.messages.abilities;
using game.network;
using game.specialevents;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using String = System.String;
using Object = _root.Object;
using Array = _root.Array;
using Math = _root.Math;

namespace game.inventory
{
	/// <summary>
	/// Holds only static members and static state, so nothing here needs an instance.
	/// </summary>
	public class RxItemStatsUtils : Object
	{
		
		/// <summary>
		/// Maps a group name to the Vector of statIds in it, filled by Initialize; it is a dynamic
		/// Object, so groups are added as properties by name.
		/// </summary>
		static private dynamic s_statGroupings;
		/// <summary>
		/// Group names in the order Initialize first met them, each name once, so callers can list
		/// groups in table order.
		/// </summary>
		static private Vector<string> s_statGroups;

		/// <summary>
		/// Finds stats-panel placeholders such as __strength__%2 or __a/b__R1. The x flag makes the
		/// pattern's spaces ignored. The g flag makes match return every placeholder and replace
		/// change each one. The trailing \s* means a match also takes the whitespace after its
		/// suffix.
		/// </summary>
		static private readonly RegExp STAT_PANEL_PATTERN = new RegExp(@" __\w+ ( ( \/ | \+ | \- | \* )? \w+ )* __( [\ \u00a0]? % \d? | R \d? | C \d? )? \s* ", "gx");
		
		/// <summary>
		/// Splits the text between the tags. The operator sits in a capturing group, so the split
		/// result holds operands at even indices and operators at odd ones, which the evaluation
		/// loop and EvaluateExpression rely on. Unlike the other two patterns it has no x flag, so
		/// its spaces are part of what it matches.
		/// </summary>
		static private readonly RegExp STAT_EXPRESSION_SPLIT_PATTERN = new RegExp(" ( \\/ | \\+ | \\- | \\* ) ", String.Empty);
		
		/// <summary>
		/// Item-tooltip placeholder: one word between the tags with the same optional %, R or C
		/// suffix, but no operators and no trailing whitespace.
		/// </summary>
		static private readonly RegExp STAT_TOOLTIP_PATTERN = new RegExp(@" __\w+__ ( [\ \u00a0]? % \d? | R \d? | C \d? )? ", "gx");
		
		private const String SPACE_STRING = " "; // standard space
		/// <summary>
		/// IsSpace accepts this as well as a plain space, so a formatter that starts with a
		/// no-break space before % keeps that character in front of the sign.
		/// </summary>
		private const String NO_BREAK_SPACE_STRING = "\u00A0"; // &nbsp; char
		private const String PERCENT_STRING = "%";
		/// <summary>
		/// A formatter starting with C scales the value by 100 like a percent but adds no % sign.
		/// </summary>
		private const String PERCENT_WITHOUT_PERCENT_SYMBOL_TOKEN = "C";
		/// <summary>
		/// Holds only a newline, with no carriage return; every generated line is joined with it.
		/// </summary>
		private const String CRLF_STRING = "\n";
		/// <summary>
		/// Start and end tags are the same text, so the end tag is searched for from just past the
		/// start tag; searching from 0 would find the opening tag again.
		/// </summary>
		private const String STAT_PANEL_START_TAG = "__";
		private const String STAT_PANEL_END_TAG = "__";
		
		/// <summary>
		/// Item-set rows are read for bonus1 to bonus10 and additionalBonus1 to additionalBonus10;
		/// columns past this number are never read.
		/// </summary>
		public const int MAX_ITEM_SET_BONUSES = 10;

		
		/// <summary>
		/// Rebuilds both group collections from the stats table. Event checks happen here, so a
		/// stat tied to an event that starts later stays out of its group until Initialize runs
		/// again.
		/// </summary>
		public static void Initialize()
		{
			// New objects are assigned rather than the old ones being cleared, so a Vector
			// returned earlier by GetStatsForGroup keeps its old contents.
			s_statGroupings = new Object();
			s_statGroups = new Vector<String>();
				
			// this expects to find the following columns in the stats info CSV file:
			// "grouping" => this should contain the name of the group that this stat belongs to.  (i.e. 'primary', 'secondary', 'stats_panel',etc.) if nothing is provided,  the stat will be skipped
			for ( int i = 1; i < game.asset.RxGlobalAssets.s_statsInfoCSV.rows; i++ )
			{

				// The loop starts at row 1, so row 0 is never read as a stat; every later row up
				// to rows - 1 is.
				String group = game.asset.RxGlobalAssets.s_statsInfoCSV.GetColString("grouping", i);
				
				// eventid is a column that specifies an event that must be active for this stat to be used
				String requiredEvent = game.asset.RxGlobalAssets.s_statsInfoCSV.GetColString("eventid", i);

				String statId = game.asset.RxGlobalAssets.s_statsInfoCSV.GetColString("statId", i);

				// A deprecated value of 1 clears group so the stat is skipped; any other value,
				// including 0, keeps it.
				int deprecated = game.asset.RxGlobalAssets.s_statsInfoCSV.GetColInt("deprecated", i);

				if (deprecated == 1)
				{
					group = null;
				}

				// An empty or missing eventid means the stat needs no event.
				if (requiredEvent != null && requiredEvent.Length > 0)
				{
					// Several event ids may be joined by |, and the stat is kept only if all of
					// them are active. Any inactive id clears group, and later ids cannot undo
					// that: A|B with only A active drops the stat.
					var eventList = requiredEvent.split("|");
					for (var iEvent = 0; iEvent < eventList.length; iEvent++)
					{
						if (!RxSpecialEventsManager.instance.IsEventActive((string)eventList[iEvent]))
						{
							group = null;
						}
					}
				}

				// this particular csv file is used for the uber stat panel
				// as well as some group panels (primary, secondary)
				if (PSConverter.ToBoolean(group) && group.Length > 0)
				{
					// get the group from the object
					Vector<string> groupData = s_statGroupings[group] as Vector<String>;
					
					// if the group wasn't defined, add it to the generic object
					if (groupData == null)
					{
						// The first stat seen for a group creates its list; later rows with the
						// same group reuse it, so each group name is pushed onto s_statGroups
						// once.
						groupData = new Vector<String>();
						
						s_statGroupings[group] = groupData;
						s_statGroups.push(group);
					}
					
					// push the stat into the group
					groupData.push(statId);
				}
			}
		}
		
		/// <summary>
		/// Returns the stored Vector itself, so a caller that changes it changes what every other
		/// caller sees; before Initialize it is null.
		/// </summary>
		public static Vector<string> GetStatGroups()
		{
			return s_statGroups;
		}
		
		/// <summary>
		/// Returns null when Initialize has not run or the group never received a stat, for example
		/// when every stat in it was deprecated or event-gated; otherwise returns the Vector kept
		/// in s_statGroupings.
		/// </summary>
		public static Vector<string> GetStatsForGroup(string group)
		{
			if (PSConverter.ToBoolean(s_statGroupings) && PlayScript.Dynamic.hasOwnProperty(s_statGroupings, group))
			{
				return (Vector<String>)s_statGroupings[group];
			}
			return null;
		}

		/// <summary>
		/// Builds the string id of a group header by prefixing the group name, so primary becomes
		/// stat_header_primary.
		/// </summary>
		public static string GetStringIdForStatHeaderGroup(string headerName)
		{
			return "stat_header_" + headerName;
		}

		/// <summary>
		/// Returns the label column of the stats-table row mapped to statName: a string id, not
		/// localized text.
		/// </summary>
		public static string GetStatNameStringId(string statName)
		{
			return RxGlobalAssets.s_statsInfoCSV.GetMappedString("label", statName);
		}
		
		/// <summary>
		/// Same lookup as GetStatNameStringId, but for the descriptionTooltip column.
		/// </summary>
		public static string GetStatDescriptionStringId(string statName)
		{
			return RxGlobalAssets.s_statsInfoCSV.GetMappedString("descriptionTooltip", statName);
		}
		
		/// <summary>
		/// Returns the number shown for one stat on hero. Names starting with ability are read as
		/// skill ranks, and a few names get special rules. Every other name is turned into a stat
		/// id through RxAbilities_StatType and read with hero.GetStat.
		/// </summary>
		public static double CalculateValueForStat(string statName, RxHero hero)
		{
			double value = 0;
			// Only a prefix counts: indexOf must be exactly 0, so a name that merely contains
			// ability further in goes to the stat path.
			if ( statName.indexOf( "ability" ) == 0 )	// try to find a starting position in the statName
			{
				// in this scenario, the stat is an ability, so query the rank
				RxAbilities abilityManager = hero.GetAbilities();
				// With no ability manager the result stays 0.
				if ( abilityManager != null )
				{
					int skillId = RxAbilities.SkillNameToId(statName);
					// The first GetSkillRank call only decides whether the skill counts at all. A
					// rank of 0 gives 0 without the second call; otherwise the second call, with
					// different flags, supplies the value.
					int rank = abilityManager.GetSkillRank(skillId, true, false, true);
					value = rank == 0 ? 0 : abilityManager.GetSkillRank(skillId, false, true, false);
				}
			}
			else	// the stat is not an ability
			{
				// non-generic stat calculations go here
				if (statName != null)
				{
					switch (statName)
					{
						case "totalHealth":
							// Max health is rounded up, so 99.2 shows as 100.
							return Math.ceil(hero.GetMaxHealth());
						case "totalEnergy":
							// Energy is read only for the local hero, whose object is cast to
							// RxHeroLocal, and is rounded down; any other hero reports 0.
							if (hero.IsLocalHero())
								return Math.floor(((RxHeroLocal)hero).GetMaxEnergy());
							else
								return 0;
						case "totalDamage":
							return hero.GetRightHandDamage();
						case "totalArmor":
							return hero.GetTotalArmor();
						case "critChance":
						{
							int statId = RxAbilities_StatType.valueOf(statName);
							// Adds the server's playerBaseCritChance to the hero's own stat, so a
							// stat of 0.05 with a base of 0.05 returns 0.1.
							return hero.GetStat((uint)statId) + RxServerVars.instance.GetServerVars().playerBaseCritChance;
						}
						// These three resistances are capped at 1: a value of 1.3 returns 1, while
						// values at or below 1 pass through.
						case "damageResistShadow":
						case "damageResistEzrah":
						case "damageResistNatuk":
						{
							int statId = RxAbilities_StatType.valueOf(statName);
							value = hero.GetStat((uint)statId);
							if (value > 1)
							{
								value = 1;
							}
							return value;
						}
					}
				}
				
				// generic stat calculations go here
				// look in the RxAbilities_StatType file in messages/abilities for potential generic stats
				int statId2 = RxAbilities_StatType.valueOf(statName);
				// Every name not handled above is turned into a stat id with
				// RxAbilities_StatType.valueOf, and that id is cast to uint for GetStat.
				return hero.GetStat((uint)statId2);
			}
			
			// Reached only from the ability branch; every other branch returns earlier.
			return value;
		}

		/// <summary>
		/// Builds the multi-line stats-panel text for statName. It localizes the statsPanelFormat
		/// id, computes one value per placeholder, replaces placeholders segment by segment and
		/// joins the |-separated segments with newlines. When calculateValueCallback is given, it
		/// is used instead of CalculateValueForStat and called through DynamicInvoke with a name
		/// and the hero, so it must take those two arguments and return something
		/// PSConverter.ToNumber can read.
		/// </summary>
		public static string GenerateStatStringForStatsPanel(string statName, RxHero hero, Delegate calculateValueCallback = null )
		{
			string statFormat = RxGlobalAssets.s_statsInfoCSV.GetMappedString("statsPanelFormat", statName);
			string text = RxLocalizationManager.GetStringByName(statFormat);
			
			// A missing or empty localized text is returned as it is, with no placeholder work.
			if ( PSConverter.ToBoolean(text) )
			{
				Array matchResults = text.match(STAT_PANEL_PATTERN);
			
				// Holds one formatted string per match, in match order; index j here is paired
				// with segment j further down.
				Array tmpStrArray = new Array();
				
				if ( matchResults != null )
				{
					// Both are reassigned for each match before they are read.
					double value;
					string formatter;
					
					// multiple groups may be defined in the string.. loop through the groups
					foreach ( string match in matchResults )
					{
						// For a match such as __str+agi__%1, tagStart is 2 and tagEnd is the index
						// of the second __, so the text between the tags is str+agi. The formatter
						// is whatever follows, here %1 plus any whitespace the pattern took.
						int tagStart = match.indexOf(STAT_PANEL_START_TAG) + STAT_PANEL_START_TAG.Length;
						int tagEnd = match.indexOf(STAT_PANEL_END_TAG, tagStart);
						
						// When the split gives a single part, the value comes from statName
						// itself, not from the word between the tags; only expressions with
						// operators look up the names they contain.
						string group = PSConverter.ToString(match).substring(tagStart, tagEnd);
						
						// in newer stat panels, we perform expressions, instead of just displaying their values
						var expressionArray = group.split(STAT_EXPRESSION_SPLIT_PATTERN);
						
						// formatter is any characters after the end tag.. like a percentage sign
						formatter = match.substr(tagEnd + STAT_PANEL_END_TAG.Length);
						
						// if the group is just a single value, jackpot!
						if (expressionArray.length == 1 ) 
						{
							// get the actual stat value and perform any modifications (like percentage)
							value = PSConverter.ToNumber(calculateValueCallback != null ? calculateValueCallback.DynamicInvoke(statName, hero) : CalculateValueForStat(statName, hero));							
						}
						else	// now the fun starts.. we have to evaluate the expression
						{
							// Each operand is first read as a number. A name gives NaN and is
							// replaced by that stat's value, so for str + 10 with str worth 25,
							// the array becomes 25, +, 10 and EvaluateExpression returns 35.
							for (var i = 0; i < expressionArray.length; i++)
							{
								// only go through the operands
								if (i % 2 == 1)
								{
									continue;
								}
								
								value = PSConverter.ToNumber(expressionArray[i]);
								
								// if the expression array is non-numeric, it is a variable that must be plugged
								if (double.IsNaN(value))
								{
									value = PSConverter.ToNumber(calculateValueCallback != null ? calculateValueCallback.DynamicInvoke(expressionArray[i], hero) : CalculateValueForStat(PSConverter.ToString(expressionArray[i]), hero));	
								}
								
								// put the real version of the number back in the array
								expressionArray[i] = value;
							}
							
							// perform the expression to get actual value
							value = EvaluateExpression(expressionArray);
						}

						// A NaN result adds an empty string instead of being dropped, so later
						// values keep their indices and that placeholder shows nothing.
						if (!double.IsNaN( value ))
						{
							// cool, we got an exact value--no matter how we got it... so format it nicely
							tmpStrArray.push( FormatStatValue( formatter, value));
						}
						else
						{
							// if we couldn't calculate a number for this stat, we just won't show the stat at all in the final panel
							tmpStrArray.push( String.Empty );
						}
					}
					
	
					// there is a split string we should use on the text string, this will help us replace each instance of a substring
					// in the array with the new calculated stats
					matchResults = text.split("|");
					// Each |-separated segment is expected to hold one placeholder, because the
					// global pattern replaces every placeholder in segment j with tmpStrArray[j].
					// For a __x__ | b __y__ with values 5 and 7, the result is two lines, one
					// showing 5 and one showing 7.
					for (int j = 0; j < matchResults.length; j++)
					{
						matchResults[j] = ((string)matchResults[j]).replace(STAT_PANEL_PATTERN, (object)tmpStrArray[j]);
						
						// Once j reaches the number of computed values the loop stops, and any
						// segments after that one are joined without replacement.
						if (j >= tmpStrArray.length)
						{
							break;
						}
					}
					
					// reconstruct the text string from the replaced values
					text = matchResults.join(CRLF_STRING);
				}
			}
			
			// When the text had no placeholders it comes back unchanged, | characters included;
			// otherwise the | separators have become newlines.
			return text;
		}
		
		/// <summary>
		/// Builds tooltip lines for an item's attributes, each formatted by
		/// GenerateStatStringForItemTooltip. If the item sits in an upgrade chain whose last item
		/// differs from it, the i-th entry of that last item's customAttributes is shown beside it
		/// as the maximum. Ability lines stack above earlier lines and other lines go below. The
		/// whole result is emptied if any maximum entry is missing.
		/// </summary>
		public static string GenerateStatTooltipStringForItem(RxItemRecord itemRecord)
		{
			string tooltipString = string.Empty;
			
			int numAttributes = itemRecord.GetNumAttributes();
			string statName;
			double statValue;
			string tmpString;
			
			// Set to false when the max-level item lists fewer custom attributes than this item
			// has attributes; at the end it blanks the whole tooltip rather than showing part of
			// it.
			bool validValues = true;

			for (int i = 0; i < numAttributes; ++i)
			{
				statName = itemRecord.GetAttributeName(i);
				statValue = itemRecord.GetAttributeValue(i);
				tmpString = GenerateStatStringForItemTooltip(statName, statValue);
				
				// look for upgraded version of item and use the item name from the item CSV to generate the stat from the custom attributes column of the itemCSV
				int rows = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
				
				// rows is the item's row in the enhancement table, and only a positive row leads
				// to the max-level lookup. That lookup does not depend on i, so every pass repeats
				// it with the same result.
				if (rows > 0)
				{
					string maxLevelItemName = GetMaxLevelItemName(itemRecord.GetBaseDefinition());
					
					// An item already at the end of its chain shows no maximum.
					if (maxLevelItemName != itemRecord.GetBaseDefinition())
					{
						// customAttributes is a comma-separated list whose i-th entry is paired
						// with this item's i-th attribute; each entry is a value and a stat name
						// separated by one space, such as 25 strength.
						string maxLevelItemStatString = RxGlobalAssets.s_itemCSV.GetMappedString("customAttributes", maxLevelItemName);
						// to help debug inventory corrupting itself, we're going to log whenever this triggers so we can hopefully know how it happens and prevent it from happening
						if (maxLevelItemStatString == null)
						{
							// These warnings only log context; execution carries on with whatever
							// values are present.
							RxLog.Warning(
								"invalid maxLevelItemStatString in GenerateStatTooltipStringForItem",
								new Object(
									"maxLevelItemStatString",
									maxLevelItemStatString,
									"maxLevelItemName",
									maxLevelItemName,
									"maxLevelItemNameFromTable",
									RxGlobalAssets.s_itemCSV.GetMappedString("name", maxLevelItemName),
									"itemName",
									itemRecord.GetBaseDefinition(),
									"statName",
									statName,
									"statValue",
									statValue,
									"numAttributes",
									numAttributes,
									"i",
									i));
						}

						// A null string becomes an empty array, so the length check below sets
						// validValues to false instead of calling split on null.
						Array statArray = maxLevelItemStatString != null ? maxLevelItemStatString.split(",") : new Array();

						if (statArray == null)
						{
							RxLog.Warning(
								"invalid statArray in GenerateStatTooltipStringForItem",
								new Object(
									"maxLevelItemStatString",
									maxLevelItemStatString,
									"maxLevelItemName",
									maxLevelItemName,
									"maxLevelItemNameFromTable",
									RxGlobalAssets.s_itemCSV.GetMappedString("name", maxLevelItemName),
									"itemName",
									itemRecord.GetBaseDefinition(),
									"statName",
									statName,
									"statValue",
									statValue,
									"numAttributes",
									numAttributes,
									"i",
									i));
						}

						if (statArray[i] == null || PSUnaryOperation.EqualsUndefined(statArray[i]))
						{
							RxLog.Warning(
								"invalid statArray[i] in GenerateStatTooltipStringForItem",
								new Object(
									"statArray_i",
									statArray[i],
									"statArray",
									statArray,
									"maxLevelItemStatString",
									maxLevelItemStatString,
									"maxLevelItemName",
									maxLevelItemName,
									"maxLevelItemNameFromTable",
									RxGlobalAssets.s_itemCSV.GetMappedString("name", maxLevelItemName),
									"itemName",
									itemRecord.GetBaseDefinition(),
									"statName",
									statName,
									"statValue",
									statValue,
									"numAttributes",
									numAttributes,
									"i",
									i));
						}

						// Only entries inside the list are used; a list too short for index i
						// invalidates the whole tooltip.
						if (statArray.length > i)
						{
							Array tokens = ((string)statArray[i]).split(" ");
							// The entry must split into exactly two parts, value then stat name.
							// For 25 strength, GenerateStatStringForBasicNumber formats 25 for
							// strength, and the withMax string is filled with the current line and
							// that text. Any other shape keeps the plain line and logs a warning.
							if (tokens.length == 2)
							{
								string maxStatString = GenerateStatStringForBasicNumber((string)tokens[1], PSConverter.ToNumber(tokens[0]));
								tmpString = RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(tmpString, maxStatString));
							}
							else
							{
								RxLog.Warning(
									"invalid stat element in GenerateStatTooltipStringForItem",
									new Object(
										"tokens",
										tokens,
										"statArray_i",
										statArray[i],
										"statArray",
										statArray,
										"maxLevelItemStatString",
										maxLevelItemStatString,
										"maxLevelItemName",
										maxLevelItemName,
										"maxLevelItemNameFromTable",
										RxGlobalAssets.s_itemCSV.GetMappedString("name", maxLevelItemName),
										"itemName",
										itemRecord.GetBaseDefinition(),
										"statName",
										statName,
										"statValue",
										statValue,
										"numAttributes",
										numAttributes,
										"i",
										i));
							}
						}
						else
						{
							validValues = false;
						}
					}
				}
				
				// stacking and adding newlines differs for abilities compared to stats... 
				// the order of abilities should be top-to-bottom rank order... so we stack the new values at the top to represent that
				if (statName.indexOf("ability") == 0)
				{
					// For attributes strength, abilityA and abilityB in that order, the result is
					// abilityB, abilityA, strength, each followed by a newline.
					tooltipString = tmpString + CRLF_STRING + tooltipString;
				}
				else	// otherwise, do the opposite, add it at the bottom!
				{
					tooltipString += tmpString + CRLF_STRING;
				}
			}
			// something went wrong with the validation, so clear the tooltip
			if ( validValues == false )
				tooltipString = string.Empty;
			
			// A valid, non-empty result always ends with a newline, because every added line
			// carries one.
			return tooltipString;
		}

		/// <summary>
		/// Preview version built from the record's custom attributes. An attribute with a nonzero
		/// min or max shows as a range, otherwise as one value, and each random attribute adds a
		/// generic localized line at the end. Unlike GenerateStatTooltipStringForItem, it adds the
		/// maximum even when the item is the last of its chain. A maximum entry that does not split
		/// into two parts keeps the plain line without logging.
		/// </summary>
		public static string GenerateStatTooltipStringForPreviewItem(RxItemRecord itemRecord)
		{
			string tooltipString = string.Empty;
			
			double statValue;
			double statMinValue;
			double statMaxValue;
			string statName;
			string tmpString;

			bool validValues = true;
			
			for (int i = 0; i < itemRecord.GetNumCustomAttributes(); ++i)
			{
				statName = itemRecord.GetCustomAttributeName(i);
				statValue = itemRecord.GetCustomAttributeValue(i);
				statMinValue = itemRecord.GetCustomAttributeMinValue(i);
				statMaxValue = itemRecord.GetCustomAttributeMaxValue(i);

				// Both bounds at 0 means no range: min 0 and max 0 with value 12 shows 12, while
				// min 5 and max 10 shows 5-10 in the stat's format.
				if ( statMinValue != 0 || statMaxValue != 0 )
					tmpString = GenerateStatRangeStringForItemTooltip(statName, statMinValue, statMaxValue);
				else
					tmpString = GenerateStatStringForItemTooltip(statName, statValue);
				
				// look for upgraded version of item and use the item name from the item CSV to generate the stat from the custom attributes column of the itemCSV
				int rows = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
				
				if (rows > 0)
				{
					string maxLevelItemName = GetMaxLevelItemName(itemRecord.GetBaseDefinition());
					string maxLevelItemStatString = RxGlobalAssets.s_itemCSV.GetMappedString("customAttributes", maxLevelItemName);
					
					Array statArray = maxLevelItemStatString != null ? maxLevelItemStatString.split(",") : new Array();
			
					// A maximum list shorter than i + 1 clears the whole preview at the end, the
					// same rule the non-preview tooltip uses.
					if (statArray.length > i)
					{
						Array tokens = ((string)statArray[i]).split(" ");
						if (tokens.length == 2)
						{
							string maxStatString = GenerateStatStringForBasicNumber((string)tokens[1], PSConverter.ToNumber(tokens[0]));
							tmpString = RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(tmpString, maxStatString));
						}
					}
					else
					{
						validValues = false;
					}
				}
				
				// stacking and adding newlines differs for abilities compared to stats... 
				// the order of abilities should be top-to-bottom rank order... so we stack the new values at the top to represent that
				if (statName.indexOf("ability") == 0)
				{
					tooltipString = tmpString + CRLF_STRING + tooltipString;
				}
				else	// otherwise, do the opposite, add it at the bottom!
				{
					tooltipString += tmpString + CRLF_STRING;
				}
			}			
			
			
			int numRandomAttributes = itemRecord.GetNumRandomAttributes();
			// Random-attribute lines always come after every custom-attribute line, ability lines
			// included, one per random attribute; they are still blanked by the validValues check
			// below.
			for (int i = 0; i < numRandomAttributes; ++i)
			{
				tooltipString = tooltipString + RxLocalizationManager.GetStringByName("tooltip_random_stat_bonus") + CRLF_STRING;
			}

			// something went wrong with the validation, so clear the tooltip
			if ( validValues == false )
				tooltipString = string.Empty;

			return tooltipString;
		}

		/// <summary>
		/// Returns one localized line filled with the socket count; the string id carries all the
		/// wording.
		/// </summary>
		public static string GenerateItemSocketStringPreview(RxItemRecord itemRecord)
		{
			string tooltipString = string.Empty;
			
			tooltipString = RxLocalizationManager.GetStringByName("enchanting_preview_set_number_of_sockets", new Array(itemRecord.GetNumSockets()));

			return tooltipString;
		}

		/// <summary>
		/// Builds one numbered line per socket, each wrapped in a font tag. A filled socket shows
		/// its primary stat and, on a second line with the same number, its secondary stat. An
		/// unfilled socket shows its shape name or the empty-socket text. Sockets past the end of
		/// the socket attribute list are treated as unfilled.
		/// </summary>
		public static string GenerateItemSocketString(RxItemRecord itemRecord)
		{
			string tooltipString = string.Empty;

			int numSockets = itemRecord.GetNumSockets();
			for (int i = 0; i < numSockets; ++i)
			{
				// Socket numbers shown to the player start at 1, so the socket at index 0 is
				// labelled (1).
				int index = (i + 1);
				// grey by default (set in hex)
				string color = "#888888";

				// if the socket is filled, white color (set in hex)
				if (i < itemRecord.GetNumSocketAttributes() && itemRecord.GetSocketAttributeName(i) != string.Empty)
				{
					color = "#FFFFFF";
				}

				string tmpString = "<font color='" + color + "'>(" + index + ") ";
				// The socket attribute list may be shorter than the socket count; this guard keeps
				// GetSocketAttributeName from being called past its end.
				if (i < itemRecord.GetNumSocketAttributes())
				{
					string attributeName = itemRecord.GetSocketAttributeName(i);
					if (attributeName != null && attributeName != string.Empty)
					{
						var attributeValue = itemRecord.GetSocketAttributeMagnitude(i);

						tmpString = tmpString + GenerateStatStringForItemTooltip(attributeName, attributeValue);
						
						var secondaryAttributeName = itemRecord.GetSocketSecondaryAttributeName(i);
						// none is treated like an empty name, so no second line is added for it.
						if (secondaryAttributeName != null && secondaryAttributeName != "none" && secondaryAttributeName != string.Empty)
						{
							var secondaryAttributeValue = itemRecord.GetSocketSecondaryAttributeMagnitude(i);

							// The secondary stat repeats the socket number on its own line inside
							// the same font tag, so both lines share one colour.
							tmpString = tmpString + "\n" + "(" + index + ") " + GenerateStatStringForItemTooltip(secondaryAttributeName, secondaryAttributeValue);
						}
					}
					else
					{
						var shape = itemRecord.GetSocketShape(i);
						// A socket with no shape gets the generic empty-socket text; otherwise the
						// shape name is localized from enchanting_shape_ followed by the shape.
						if ( shape == string.Empty || shape == null)
						{
							tmpString = tmpString + RxLocalizationManager.GetStringByName("enchanting_empty_socket");
						}
						else
						{
							var name = RxLocalizationManager.GetStringByName("enchanting_shape_" + shape);
							tmpString = tmpString + name;
						}
						
					}
				}
				else
				{
					var shape = itemRecord.GetSocketShape(i);
					if ( shape == string.Empty || shape == null)
					{
						tmpString = tmpString + RxLocalizationManager.GetStringByName("enchanting_empty_socket");
					}
					else
					{
						var name = RxLocalizationManager.GetStringByName("enchanting_shape_" + shape);
						tmpString = tmpString + name;
					}
				}
				
				// Each socket line ends with a newline, so the result has a trailing newline when
				// there is at least one socket and is empty when there are none.
				tooltipString = tooltipString + tmpString + "</font>" + CRLF_STRING;
			}

				
	
			
			return tooltipString;
		}
		
		/// <summary>
		/// Returns the level of the last jewel in jewelName's level-up chain, read from the item
		/// table's level column; a lockbox at the end of the chain reports 2 without a lookup.
		/// </summary>
		public static int GetMaxJewelLevel(String jewelName)
		{
			int returnLevel = 0;
			string tempJewel = GetMaxLevelJewelName(jewelName);
			if (RxInventoryUtils.IsLockbox(tempJewel))
			{
				returnLevel = 2;
			}
			else
			{
				returnLevel = PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("level", tempJewel));
			}
			return returnLevel;
		}
		
		/// <summary>
		/// Follows only levelupitem links: each step finds the current name's row and moves to the
		/// name in its levelupitem column, stopping when that column is empty. For A to B to C
		/// where C has no levelupitem, A gives C; an item with no next level gives itself. The
		/// chain must end in such a row, since the loop has no step limit.
		/// </summary>
		public static string GetMaxLevelItemNameBeforeEvolution(String itemName)
		{
			string maxLevelItemName = itemName;
			
			int propertyRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelItemName);

			string evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", propertyRow);

			while (evolvedItem != null && evolvedItem != string.Empty)
			{
				maxLevelItemName = evolvedItem;
				
				propertyRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelItemName);
				
				evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", propertyRow);
			}
			return maxLevelItemName;
		}
		/// <summary>
		/// Walks both kinds of links. The first inner loop follows evolveditem while a row has no
		/// levelupitem. The second follows levelupitem while a row has no evolveditem. The outer
		/// loop repeats until a pass moves nowhere, so a row with both columns filled, or with
		/// neither, ends the walk.
		/// </summary>
		public static string GetMaxLevelItemName(String itemName)
		{
			string maxLevelItemName = itemName;
			
			int propertyRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelItemName);

			string evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", propertyRow);
			string levelUpItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", propertyRow);
			
			// Any move sets this true, so another pass checks whether the new row opens the other
			// kind of link; a pass with no move ends the walk.
			bool bContinueIterating = true;
			while (bContinueIterating)
			{
				bContinueIterating = false;
				//ready to evolve version first
				while (levelUpItem == null || levelUpItem == string.Empty)
				{
					if (evolvedItem != null && evolvedItem != string.Empty)
					{
						maxLevelItemName = evolvedItem;
						bContinueIterating = true;
					}
					else
					{
						break;
					}

					propertyRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelItemName);
					
					levelUpItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", propertyRow);
					evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", propertyRow);
				}
	
				//check if equipped version is upgradeable
				while (evolvedItem == null || evolvedItem == string.Empty)
				{
					if (levelUpItem != null && levelUpItem != string.Empty)
					{
						maxLevelItemName = levelUpItem;
						bContinueIterating = true;
					}
					else
					{
						break;
					}
						
					propertyRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelItemName);
					
					levelUpItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", propertyRow);
					evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", propertyRow);
				}
			}
			
			// Example: A levels up to B, B to C, C evolves to D, and D has neither. From A, the
			// second inner loop moves to B, then to C, and stops because C has an evolved item.
			// The next pass's first inner loop moves to D, and a final pass moves nowhere, so the
			// result is D.
			return maxLevelItemName;
		}
		/// <summary>
		/// Follows levelupshard links in the socket-properties table only while the current row has
		/// no evolvedshard. It stops at the first row that has an evolvedshard or lacks a
		/// levelupshard, so it never crosses an evolution. If J1 levels up to J2 and J2 has an
		/// evolved shard, J1 gives J2.
		/// </summary>
		public static String GetMaxLevelJewelName(String jewelName)
		{
			string maxLevelJewelName = jewelName;
			
			int propertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelJewelName);
			
			string evolvedJewel = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", propertyRow);
			while (evolvedJewel == null || evolvedJewel == string.Empty)
			{
				string levelUpJewel = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", propertyRow);
				if (levelUpJewel != null && levelUpJewel != string.Empty)
				{
					maxLevelJewelName = levelUpJewel;
				}
				else
				{
					break;
				}
				propertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelJewelName);
				
				evolvedJewel = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", propertyRow);
			}
			
			return maxLevelJewelName;
		}
		
		/// <summary>
		/// Tooltip for a shard in slotIndex of equipmentRecord. The stat names come from the
		/// equipment's socket, while the percentages come from the shard's row in the
		/// socket-properties table. Each amount is the socket-attributes cell for that stat, in the
		/// row keyed by the shard's quality and item level, times the percentage. Nothing is
		/// produced when either row lookup gives 0 or less.
		/// </summary>
		public static string GenerateShardTooltipForSocket(RxItemRecord equipmentRecord, RxItemRecord shardRecord, int slotIndex)
		{
			string tooltipString = string.Empty;

			int propertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(shardRecord.GetBaseDefinition());
			if (propertyRow > 0)
			{
				string statName = equipmentRecord.GetSocketAttributeName(slotIndex);
				double stat1Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1percent", propertyRow));
				string statSecondaryName = equipmentRecord.GetSocketSecondaryAttributeName(slotIndex);
				double stat2Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2percent", propertyRow));
				
				//level 4 (legendary jewels), the min and max are the same. so don't repeat it
				
				string shardLookupString = shardRecord.GetQuality() + "_" + shardRecord.GetItemLevel();
				// The key is quality, an underscore, then item level, such as legendary_3 for a
				// level 3 legendary shard.
				int shardRow = RxGlobalAssets.s_socketAttributesCSV.GetRowNumberFromFirstColumnMapping(shardLookupString);
				if (shardRow > 0)
				{
					// For a cell of 40 and a stat1percent of 0.5, the amount is 20.
					double statAmount = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(statName, shardRow)) * stat1Percent;
					string toolTip = RxGlobalAssets.s_itemCSV.GetMappedString("toolTip", shardRecord.GetBaseDefinition());
					if (statName != "none")
					{
						// The maximum comes from a record made for the last jewel in the shard's
						// level-up chain; GetShardStat1MaxValue reads it from the legendary row at
						// that jewel's level.
						string maxLevelJewelName = GetMaxLevelJewelName(shardRecord.GetBaseDefinition());
						RxItemRecord tempRecord = RxItemRecord.CreateFromObject(maxLevelJewelName);
						double stat1MaxValue = GetShardStat1MaxValue(tempRecord);
						string maxStat1String = GenerateStatStringForBasicNumber(statName, stat1MaxValue);
	
						string stat1String = GenerateStatStringForItemTooltip(statName, statAmount);
						if (statSecondaryName != "none")
						{
							double statSecondaryAmount = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(statSecondaryName, shardRow)) * stat2Percent;
							double stat2MaxValue = GetShardStat2MaxValue(tempRecord);
							string maxStat2String = GenerateStatStringForBasicNumber(statSecondaryName, stat2MaxValue);
							string stat2String = GenerateStatStringForItemTooltip(statSecondaryName, statSecondaryAmount);
							// A legendary shard that is already the last of its chain shows values
							// without a maximum; every other shard shows value and maximum
							// together.
							if (maxLevelJewelName == shardRecord.GetBaseDefinition() && shardRecord.GetQuality() == "legendary")
							{
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat1String));
								tooltipString = tooltipString + CRLF_STRING;
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat2String));
	
							}
							else
							{
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat1String, maxStat1String));
								tooltipString = tooltipString + CRLF_STRING;
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat2String, maxStat2String));
							}
						}
						else
						{
							if (maxLevelJewelName == shardRecord.GetBaseDefinition() && shardRecord.GetQuality() == "legendary")
							{
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat1String));
							}
							else
							{
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat1String, maxStat1String));
							}
						}
						
					}
					// Only a shard with neither a primary nor a secondary stat gets the experience
					// text: the item table's toolTip string id filled with experiencetogrant. A
					// primary of none with a real secondary produces no stat lines.
					if (statName == "none" && statSecondaryName == "none")
					{
						int xpToGrant = PSConverter.ToInt(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", propertyRow));
						tooltipString = tooltipString + RxLocalizationManager.GetStringByName(toolTip, new Array(xpToGrant));
					}
				}
			}
			
			return tooltipString;
		}
		
		/// <summary>
		/// Returns the value a legendary version of this jewel gives for stat1 at the record's item
		/// level: the legendary_level cell of the stat1 column times stat1percent. When stat1 is
		/// none, it returns experiencetogrant instead, so callers get the experience amount in the
		/// same slot.
		/// </summary>
		public static double GetShardStat1MaxValue(RxItemRecord itemRecord)
		{
			int shardRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
			string stat1 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1", shardRow);
			if (stat1 == "none")
			{
				return PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", shardRow));
			}

			double stat1Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1percent", shardRow));
				
			string shardLookupString = "legendary" + "_" + itemRecord.GetItemLevel();
			int attributeRow = RxGlobalAssets.s_socketAttributesCSV.GetRowNumberFromFirstColumnMapping(shardLookupString);
			double returnValue = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(stat1, attributeRow)) * stat1Percent;
			return returnValue;
		}
		
		/// <summary>
		/// Same computation as GetShardStat1MaxValue, using the stat2 and stat2percent columns.
		/// </summary>
		public static double GetShardStat2MaxValue(RxItemRecord itemRecord)
		{
			int shardRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
			string stat2 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2", shardRow);
			if (stat2 == "none")
			{
				return PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", shardRow));
			}
			
			double stat2Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2percent", shardRow));
			
			string shardLookupString = "legendary" + "_" + itemRecord.GetItemLevel();
			int attributeRow = RxGlobalAssets.s_socketAttributesCSV.GetRowNumberFromFirstColumnMapping(shardLookupString);
			double returnValue = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(stat2, attributeRow)) * stat2Percent;
			return returnValue;
		}

		/// <summary>
		/// Same computation as GetShardStat1MaxValue, using the stat3 and stat3percent columns.
		/// </summary>
		public static double GetShardStat3MaxValue(RxItemRecord itemRecord)
		{
			int shardRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
			string stat3 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat3", shardRow);
			if (stat3 == "none")
			{
				return PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", shardRow));
			}
			
			double stat3Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat3percent", shardRow));
			
			string shardLookupString = "legendary" + "_" + itemRecord.GetItemLevel();
			int attributeRow = RxGlobalAssets.s_socketAttributesCSV.GetRowNumberFromFirstColumnMapping(shardLookupString);
			double returnValue = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(stat3, attributeRow)) * stat3Percent;
			return returnValue;
		}

		/// <summary>
		/// Tooltip for a loose shard, built from the shard's own stat1, stat2 and stat3 columns.
		/// Stat3 is shown only when stat2 is also present. Lines are joined by newlines, with no
		/// trailing newline.
		/// </summary>
		public static string GenerateShardTooltip(RxItemRecord itemRecord)
		{
			string tooltipString = string.Empty;
			
			int propertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());
			if (propertyRow <= 0)
			{
				// The warning does not stop the method; the reads below still use propertyRow as
				// it is.
				RxLog.Warning("invalid socket property row", new Object("propertyRow", propertyRow, "itemName", itemRecord.GetBaseDefinition()));
			}
			
			string toolTip = RxGlobalAssets.s_itemCSV.GetMappedString("toolTip", itemRecord.GetBaseDefinition());
			
			string stat1 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1", propertyRow);
			double stat1Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1percent", propertyRow));
			string stat2 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2", propertyRow);
			double stat2Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2percent", propertyRow));
			// A shard with neither stat1 nor stat2 gets the experience text: the item table's
			// toolTip string id filled with experiencetogrant, so a row holding 500 passes 500.
			if (stat1 == "none" && stat2 == "none")
			{
				
				int xpToGrant = PSConverter.ToInt(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", propertyRow));
				tooltipString = tooltipString + RxLocalizationManager.GetStringByName(toolTip, new Array(xpToGrant));
			}
			else
			{
				string stat3 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat3", propertyRow);
				double stat3Percent = PSConverter.ToNumber(RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat3percent", propertyRow));
				// The row key joins quality and item level with an underscore, the same form the
				// socket tooltip uses; a bad row is logged, but the reads below still use it.
				string shardLookupString = itemRecord.GetQuality() + "_" + itemRecord.GetItemLevel();
				int attributeRow = RxGlobalAssets.s_socketAttributesCSV.GetRowNumberFromFirstColumnMapping(shardLookupString);
				if (attributeRow <= 0)
				{
					RxLog.Warning("invalid socket attribute row", new Object("attributeRow", attributeRow, "itemName", itemRecord.GetBaseDefinition(), "lookupString", shardLookupString));
				}
				double statAmount = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(stat1, attributeRow)) * stat1Percent;
	
				//level 4 (legendary jewels), the min and max are the same. so don't repeat it

				if (stat1 != "none")
				{
					string stat1String;
					string maxLevelJewelName = GetMaxLevelJewelName(itemRecord.GetBaseDefinition());
					RxItemRecord tempRecord = RxItemRecord.CreateFromObject(maxLevelJewelName);
					double stat1MaxValue = GetShardStat1MaxValue(tempRecord);
					string stat1Max = GenerateStatStringForBasicNumber(stat1, stat1MaxValue);
					
					stat1String = GenerateStatStringForItemTooltip(stat1, statAmount);
					if (stat2 != "none")
					{
						double statSecondaryAmount = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(stat2, attributeRow)) * stat2Percent;
						double stat2MaxValue = GetShardStat2MaxValue(tempRecord);
						string stat2Max = GenerateStatStringForBasicNumber(stat2, stat2MaxValue);
						string stat2String = GenerateStatStringForItemTooltip(stat2, statSecondaryAmount);
						// A legendary shard already at the end of its level-up chain shows its
						// values without a maximum.
						if (maxLevelJewelName == itemRecord.GetBaseDefinition() && itemRecord.GetQuality() == "legendary")
						{
							tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat1String));
							tooltipString = tooltipString + CRLF_STRING;
							tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat2String));
						}
						else
						{
							tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat1String, stat1Max));
							tooltipString = tooltipString + CRLF_STRING;
							tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat2String, stat2Max));
						}
						// The third stat follows on its own line, with the same noMax or withMax
						// choice.
						if (stat3 != "none")
						{
							double stat3Amount = PSConverter.ToNumber(RxGlobalAssets.s_socketAttributesCSV.GetColString(stat3, attributeRow)) * stat3Percent;
							double stat3MaxValue = GetShardStat3MaxValue(tempRecord);
							string maxStat3String = GenerateStatStringForBasicNumber(stat3, stat3MaxValue);
							string stat3String = GenerateStatStringForItemTooltip(stat3, stat3Amount);
							if (maxLevelJewelName == itemRecord.GetBaseDefinition() && itemRecord.GetQuality() == "legendary")
							{
								tooltipString = tooltipString + CRLF_STRING;
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat3String));
							}
							else
							{
								tooltipString = tooltipString + CRLF_STRING;
								tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat3String, maxStat3String));
							}
						}
					}
					else
					{	
						if (maxLevelJewelName == itemRecord.GetBaseDefinition() && itemRecord.GetQuality() == "legendary")
						{
							tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_noMax", new Array(stat1String));
						}
						else
						{
							tooltipString = tooltipString + RxLocalizationManager.GetStringByName("item_toolTip_jewel_oneStat_withMax", new Array(stat1String, stat1Max));
						}
					}
				}
			}
			return tooltipString;
		}

		/// <summary>
		/// Lists every bonus of the set that itemName belongs to, one font-coloured line per bonus,
		/// tagged with a tier number i from 1 to MAX_ITEM_SET_BONUSES. Tiers above equipCount are
		/// grey. Reached tiers use white for stat bonuses and a separate colour for additional
		/// bonuses. An item with no set gives an empty string.
		/// </summary>
		public static string GenerateItemSetBonusesString(string itemName, int equipCount)
		{
			var tooltipString = string.Empty;
			var itemSetName = RxInventoryManager.GetItemSetForItem(itemName);
			if ( PSConverter.ToBoolean(itemSetName))
			{
				// row is headers + 1 (0 index)
				var rowNumber = RxGlobalAssets.s_itemSetsCSV.GetRowNumberFromFirstColumnMapping(itemSetName); 

				string bonusString;
				string additionalBonus;
				string color;

				for (var i = 1; i <= MAX_ITEM_SET_BONUSES; i++)
				{
					// With equipCount 2, tiers 1 and 2 are white and tiers 3 to 10 grey.
					color = equipCount < i ? "#888888" : "#FFFFFF";

					// parse bonus tokens
					bonusString = RxGlobalAssets.s_itemSetsCSV.GetColString("bonus" + i, rowNumber);

					// parse additional bonus tokens
					additionalBonus = RxGlobalAssets.s_itemSetsCSV.GetColString("additionalBonus" + i, rowNumber);

					if (PSConverter.ToBoolean(bonusString) && bonusString.Length > 0)
					{
						// A bonus cell may hold several entries separated by ;, each a value and a
						// stat name split on one space, such as 10 strength; each entry gets its
						// own line with the same tier number.
						var bonusArr = bonusString.split(";");
						for (var j = 0; j < bonusArr.length; j++)
						{
							var bonus = PSConverter.ToString(bonusArr[j]);
							var attrTokens = bonus.split(" ");
							var attribute = GenerateStatStringForItemTooltip(PSConverter.ToString(attrTokens[1]), PSConverter.ToNumber(attrTokens[0]));
							tooltipString = tooltipString + "<font color='" + color + "'>" + RxLocalizationManager.GetStringByName("tooltip_item_set_bonus_format", new Array(i, attribute)) + "</font>" + CRLF_STRING;
						}
					}

					if (PSConverter.ToBoolean(additionalBonus) && additionalBonus.Length > 0)
					{
						color = equipCount < i ? "#888888" : "#50966F";

						// additionalBonus holds a string id, which is localized here and shown as
						// one line for its tier.
						var attribute = RxLocalizationManager.GetStringByName(additionalBonus);
						tooltipString = tooltipString + "<font color='" + color + "'>" + RxLocalizationManager.GetStringByName("tooltip_item_set_bonus_format", new Array(i, attribute)) + "</font>" + CRLF_STRING;
					}
				}
			}

			return tooltipString;
		}

		/// <summary>
		/// Fills the basicNumberFormat text of statName with value. The formatter comes from the
		/// first placeholder only, and the global pattern then puts that same formatted number in
		/// place of every placeholder.
		/// </summary>
		public static string GenerateStatStringForBasicNumber(string statName, double value)
		{
			string statFormat = RxGlobalAssets.s_statsInfoCSV.GetMappedString("basicNumberFormat", statName);
			string text = RxLocalizationManager.GetStringByName(statFormat);
			if ( PSConverter.ToBoolean(text) )
			{
				string replacementString = null;
				
				Array matchResult = text.match(STAT_TOOLTIP_PATTERN);
				
				if ( matchResult != null && matchResult.length > 0 )
				{
					var source = ((string)matchResult[0]); 
					int tagStart = source.indexOf(STAT_PANEL_START_TAG) + STAT_PANEL_START_TAG.Length;
					int tagEnd = source.indexOf(STAT_PANEL_END_TAG, tagStart);
					var formatter = source.substr(tagEnd + STAT_PANEL_END_TAG.Length);
					replacementString = FormatStatValue(formatter, value);
				}
				text = text.replace(STAT_TOOLTIP_PATTERN, replacementString);
			}
			
			return text;
		}
		
		/// <summary>
		/// Same steps as GenerateStatStringForBasicNumber, using the itemTooltipFormat column: for
		/// a format holding __x__% and a value of 0.05, the placeholder becomes 5 followed by %.
		/// </summary>
		public static string GenerateStatStringForItemTooltip(string statName, double value)
		{
			string statFormat = RxGlobalAssets.s_statsInfoCSV.GetMappedString("itemTooltipFormat", statName);
			string text = RxLocalizationManager.GetStringByName(statFormat);
			if ( PSConverter.ToBoolean(text) )
			{
				string replacementString = null;
				
				Array matchResult = text.match(STAT_TOOLTIP_PATTERN);
				
				if ( matchResult != null && matchResult.length > 0 )
				{
					var source = ((string)matchResult[0]); 
					int tagStart = source.indexOf(STAT_PANEL_START_TAG) + STAT_PANEL_START_TAG.Length;
					int tagEnd = source.indexOf(STAT_PANEL_END_TAG, tagStart);
					var formatter = source.substr(tagEnd + STAT_PANEL_END_TAG.Length);
					replacementString = FormatStatValue(formatter, value);
				}
				text = text.replace(STAT_TOOLTIP_PATTERN, replacementString);
			}

			return text;
		}
		
		public static string GenerateStatRangeStringForItemTooltip(string statName, double minValue, double maxValue)
		{
			string statFormat = RxGlobalAssets.s_statsInfoCSV.GetMappedString("itemTooltipFormat", statName);
			string text = RxLocalizationManager.GetStringByName(statFormat);
			if ( PSConverter.ToBoolean(text) )
			{
				string replacementString = null;
				
				Array matchResult = text.match(STAT_TOOLTIP_PATTERN);
				
				if ( matchResult != null && matchResult.length > 0 )
				{
					var source = ((string)matchResult[0]); 
					int tagStart = source.indexOf(STAT_PANEL_START_TAG) + STAT_PANEL_START_TAG.Length;
					int tagEnd = source.indexOf(STAT_PANEL_END_TAG, tagStart);
					var formatter = source.substr(tagEnd + STAT_PANEL_END_TAG.Length);
					replacementString = FormatStatValue(formatter, minValue) + "-" + FormatStatValue(formatter, maxValue);
				}
				text = text.replace(STAT_TOOLTIP_PATTERN, replacementString);
			}
			
			return text;
		}
		
		/// <summary>
		/// Turns a raw value into display text. With no formatter, it shows 2 decimals when value
		/// has a positive fractional part and 0 otherwise. A formatter starting with %, with a
		/// space or no-break space then %, or with C scales by 100; one starting with R rounds.
		/// Exactly F keeps two decimals of a truncated value, and any other formatter keeps the
		/// plain format.
		/// </summary>
		public static string FormatStatValue(string formatter, double value)
		{
			// decimalPart is value minus its integer conversion: 12.5 gives 0.5 and 2 decimals,
			// while 12 gives 0 and no decimals.
			double decimalPart = value - PSConverter.ToInt(value);
			string formattedValue = RxLocalizationManager.FormatNumber(value, decimalPart > 0 ? 2 : 0, false);

			if ( formatter != null && 0 < formatter.Length)
			{
				int extraDecimalPlaces;
				int locPercentSignPos = formatter.indexOf(PERCENT_STRING);
				int fixedPrecisionPos = formatter.indexOf(PERCENT_WITHOUT_PERCENT_SYMBOL_TOKEN);
				
				// Used both to spot a space before % and, in that case, to keep that exact space
				// character in front of the sign.
				var firstChar = formatter.charAt(0);
				
				// check if percent marker is present in first or second position
				if (locPercentSignPos == 0 || fixedPrecisionPos == 0 || (locPercentSignPos == 1 && IsSpace(firstChar)))
				{
					// if percent symbol is at the front
					var percent = string.Empty;
					if (locPercentSignPos == 0)
					{
						percent = PERCENT_STRING;
					}
					else if( locPercentSignPos == 1 && IsSpace(firstChar)) // location of percent symbol taking the front space into account
					{
						percent = firstChar + PERCENT_STRING;
					}
					
					// yes, this is a bit funky, but we reset the locPercentSignPos to 0 because it has already been accounted for
					if (fixedPrecisionPos == 0)
					{
						// For C, the digit is read from index 1, so setting this to 0 lets the
						// same charAt(locPercentSignPos + 1) serve both cases. For C2 and 0.5, val
						// is 50, which is within 0.0099 of a whole number, so the text is 50 with
						// no sign.
						locPercentSignPos = 0;
					}
					
					// take the formatter value at the %firstpos% + 1, it will be a digit 1-9
					if (formatter.Length > locPercentSignPos + 1)
					{
						// For %1 and 0.1234, val is 12.34, which is not within 0.0099 of 12, so
						// FormatNumber gets 12.34 with 1 decimal and % is appended. A value like
						// 0.25 gives 25 and shows no decimals.
						var val = value * 100;
						extraDecimalPlaces = PSConverter.ToInt(formatter.charAt(locPercentSignPos + 1));
						
						if ( Math.abs(Math.round(val) - val) < 0.0099 )
						{
							val = Math.round(val);
							formattedValue = RxLocalizationManager.FormatNumber(val, 0, false) + percent;
						}
						else
						{
							formattedValue = RxLocalizationManager.FormatNumber(val, extraDecimalPlaces, false) + percent;
						}
					}
					else	// use 0 decimals
					{
						// A bare sign rounds to a whole percent: % with 0.126 gives 13%.
						formattedValue = RxLocalizationManager.FormatNumber(Math.round(value * 100), 0, false) + percent;
					}
				}
				else if (formatter.indexOf("R") == 0) // R for rounding of numbers
				{
					if (formatter.Length > 1) // take the formatter value at the %firstpos% + 1, it will be a digit 1-9
					{
						extraDecimalPlaces = PSConverter.ToInt(formatter.charAt(1));
						// A tiny positive value is raised to 0.01 when more than one decimal is
						// asked for, so R2 with 0.005 shows 0.01 rather than 0.
						if (value < 0.01 && value > .0001 && extraDecimalPlaces > 1)
						{
							value = 0.01;
						}
						// Values within 0.0099 of a whole number drop their decimals: R2 with
						// 3.004 shows 3.
						if ( Math.abs(Math.round(value) - value) < 0.0099 )
						{
							value = Math.round(value);
							formattedValue = RxLocalizationManager.FormatNumber(value, 0, false);
						}
						else
						{
							formattedValue = RxLocalizationManager.FormatNumber(value, extraDecimalPlaces, false);
						}
					}
					else // use 0 decimals
					{
						// R alone rounds to the nearest whole number.
						formattedValue = RxLocalizationManager.FormatNumber(Math.round(value), 0, false);
					}
				}
				else if (formatter == "F") // when formatting is just F it means convert the decimal percentage to a whole non decimal number
				{
					// value*100 is converted to an integer before dividing by 100, so 0.4567
					// becomes 45 and then 0.45, shown with two decimals.
					formattedValue = RxLocalizationManager.FormatNumber(PSConverter.ToInt(value * 100) / 100.0, 2, false);
				}
			}
			
			return formattedValue;
		}
		
		/// <summary>
		/// Evaluates strictly left to right with no operator precedence, so 2, +, 3, *, 4 gives 20,
		/// not 14. The loop bound skips an operator with nothing after it, and an unknown operator
		/// leaves the running total unchanged. Division by 0 follows double rules and gives
		/// Infinity or NaN.
		/// </summary>
		private static double EvaluateExpression(Array exp)
		{
			double temp = PSConverter.ToNumber(exp[0]);
			for (int i = 1; i < exp.length - 1; i += 2)
			{
				string operation = PSConverter.ToString(exp[i]);
				double value = PSConverter.ToNumber(exp[i + 1]);
				switch(operation)
				{
					case "+":
						temp += value;
						break;
					case "-":
						temp -= value;
						break;
					case "*":
						temp *= value;
						break;
					case "/":
						temp /= value;
						break;
				}
			}
			return temp;
		}
		
		/// <summary>
		/// True only when the string is exactly a plain space or a no-break space; tabs and other
		/// whitespace return false.
		/// </summary>
		private static bool IsSpace(string @string)
		{
			if (SPACE_STRING == @string) // regular space which is 0x20 in hex
			{
				return true;
			}
			if (NO_BREAK_SPACE_STRING == @string) // &nbsp; spaces which is 0xA0 in hex
			{
				return true;
			}
			return false;
		}
	}
}
