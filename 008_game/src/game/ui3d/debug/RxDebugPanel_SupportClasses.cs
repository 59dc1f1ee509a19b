/*
 * Holds the per-entry data behind the debug panel's skill-rune, pet and jewel pickers, filled from
 * the skill-rune, battle-pet and socket tables through maps keyed by strings. SkillRuneInfo and
 * PetInfo record each quality they see with an inclusive level range, which the panel turns into
 * level dropdown entries; SkillRuneInfo also maps a quality and level back to the item name to
 * grant. JewelInfo keeps a label together with a lower-case copy used for search filtering.
 */
using engine.asset;
using engine.math;
using game.asset;
using game.localization;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

namespace game.ui3d.debug
{
	public partial class RxDebugPanel_SupportClasses
	{
		
		public class SkillRuneInfo
		{
			public SkillRuneInfo(string id = null)
			{
				this.levelRanges = Object_fn.Object();
				
				this.id = id;
				this.levelNameMap = Object_fn.Object();
				this.qualities = new Vector<string>(0, false);
			}
			
			/// <summary>
			/// Widens the quality's range to include the level: levels 3, 1 and 5 give 3..3, then
			/// 1..3, then 1..5. The quality is added once, and the item name is stored under
			/// quality then level.
			/// </summary>
			public void AddQualityAndLevel(string quality, int level, string name)
			{
				RxIntegerRange range = GetDynamicIndexAs<RxIntegerRange>(levelRanges, quality);
				if (range == null)
				{
					SetDynamicIndex<RxIntegerRange>(levelRanges, quality, RxIntegerRange.Create(level, level));
				}
				else
				{
					int low = range.start < level ? range.start : level;
					int high = range.end > level ? range.end : level;
					SetDynamicIndex<RxIntegerRange>(levelRanges, quality, RxIntegerRange.Create(low, high));
				}
				
				if (qualities.indexOf(quality, 0) == -1)
				{
					qualities.push(quality);
				}
				
				object levelMap = GetDynamicIndex(levelNameMap, quality);
				if (PSUnaryOperation.UntypedEqualsNull(levelMap))
				{
					levelMap = Object_fn.Object();
					SetDynamicIndex<object>(levelNameMap, quality, levelMap);
				}
				// The level is stored as a string key so it matches the level strings the panel's
				// dropdown produces.
				SetDynamicIndex<string>(levelMap, PSConverter.ToString(level), name);
			}
			
			/// <summary>
			/// Returns null when the quality was never added; an unknown level returns whatever the
			/// dynamic index lookup gives.
			/// </summary>
			public string GetItemName(string quality, string level)
			{
				object levelMap = GetDynamicIndex(levelNameMap, quality);
				return !PSUnaryOperation.UntypedEqualsNull(levelMap) ? GetDynamicIndexAs<string>(levelMap, level) : null;
			}
			
			public object levelRanges;
			public Vector<string> qualities;
			public string id;
			private object levelNameMap;
		}
		
		public class PetInfo
		{
			public PetInfo(string id = null)
			{
				this.levelRanges = Object_fn.Object();
				
				this.id = id;
				this.qualities = new Vector<string>(0, false);
			}
			
			/// <summary>
			/// list is used as a row index. Qualities are kept without repeats, and petPrefix comes
			/// from the first row seen: a 20-character package name with a 4-character non-egg
			/// quality keeps its first 12 characters.
			/// </summary>
			public void ParseRow(int list)
			{
				RxAssetCSV battlePetCSV = RxGlobalAssets.s_battlePetsCSV;
				string quality =  battlePetCSV.GetColString("petQuality", list);
				if (qualities.indexOf(quality, 0) == -1)
				{
					qualities.push(quality);
				}
				
				if (petPrefix == null)
				{
					string name = battlePetCSV.GetColString("packageName", list);
					if (quality != "egg")
					{
						petPrefix = String.substr(name, 0, name.Length - (quality.Length + 4));
					}
					else
					{
						petPrefix = String.substr(name, 0, name.Length - quality.Length);
					}
				}
				
				if (quality != "egg")
				{
					// The range runs from the previous row's maxLevel plus one to this row's
					// maxLevel, so 10 then 20 gives 11..20.
					int low = battlePetCSV.GetColInt("maxLevel", list - 1, 0) + 1;
					int high = battlePetCSV.GetColInt("maxLevel", list, 0);
					SetDynamicIndex<RxIntegerRange>(levelRanges, quality, RxIntegerRange.Create(low, high));
				}
			}
			
			public object levelRanges;
			public Vector<string> qualities;
			public string id;
			public string petPrefix;
		}
		
		public class JewelInfo
		{
			public JewelInfo(string baseName = null, string shape = null, int numLevels = 0, Array qualities = null)
			{
				this.baseName = baseName;
				this.shape = "gem_shape_" + shape;
				this.qualities = Vector_fn.Vector<string>(qualities);
				this.numLevels = numLevels;
			}
			
			public override string ToString()
			{
				return label;
			}
			
			private string _label;
			
			/// <summary>
			/// Setting the label also updates m_lowerCaseLabel, and a null label clears it.
			/// </summary>
			public string label { get { return _label; } set {
					_label = value;
					if (_label != null)
					{
						m_lowerCaseLabel = _label.ToLowerInvariant();
					}
					else
					{
						m_lowerCaseLabel = null;
					}
				} }
			
			
			public string baseName;
			public string shape;
			public Vector<string> qualities = null;
			public int numLevels;
			public string m_lowerCaseLabel;
		}

		private static object GetDynamicIndex(object target, string key)
		{
			return new PSGetIndex().GetIndexToUntyped(target, key);
		}

		private static T GetDynamicIndexAs<T>(object target, object key) where T : class
		{
			return new PSGetIndex().GetIndexToReference<T>(target, key);
		}

		private static void SetDynamicIndex<T>(object target, string key, T value) where T : class
		{
			new PSSetIndex().SetIndexToReference<T>(target, key, value);
		}
		
	}
}
