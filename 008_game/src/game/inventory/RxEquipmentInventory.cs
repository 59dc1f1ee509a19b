using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.core;
using engine.math;
using engine.resource;
using game.actor;
using game.data;
using game.network;
using game.asset;

namespace game.inventory
{
	public class RxEquipmentInventory : RxInventory
	{
		public const uint FAILED_EQUIP_ITEM_NOT_EQUIPPABLE = 1;
		public const uint FAILED_EQUIP_PLAYER_CLASS = 2;
		public const uint FAILED_EQUIP_PLAYER_LEVEL_TOO_LOW = 4;
		public const uint FAILED_EQUIP_NEEDS_IDENTIFY = 8;

		public const int ITEM_COMPARISON_INVALID = 0;
		public const int ITEM_COMPARISON_WORSE = 1;
		public const int ITEM_COMPARISON_EQUAL = 2;
		public const int ITEM_COMPARISON_BETTER = 3;

		private RxHeroLocal m_ownerHeroLocal;
		private int m_inventoryType;
		public RxEquipmentInventory(int type) : base(61) 
		{
			m_inventoryType = type;
		}

		/// <summary>
		/// A type that is itself a slot name maps to itself. Otherwise only the four hand kinds map
		/// to slots, and any other kind gives null.
		/// </summary>
		public static string GetSlotForType(string type)
		{
			if (Dynamic.hasOwnProperty(s_slotMap,type))
				return type;

			string kind = RxItemType.GetKindForType(type);
			if (kind == "main")
				return "main";
			else if (kind == "off")
				return "off";
			else if (kind == "clothing_main")
				return "clothing_main";
			else if (kind == "clothing_off")
				return "clothing_off";

			return null;
		}
	
		public static string GetSlotForItemName(string itemName)
		{
			var itemCSV = RxGlobalAssets.s_itemCSV;
			// Dynamic random item names have no CSV row, so kind and type stay null and the result
			// is null.
			string kind = itemName == null || RxInventoryUtils.IsDynamicRandomItemType(itemName) ? null : itemCSV.GetMappedString("kind", itemName);
			string type = itemName == null || RxInventoryUtils.IsDynamicRandomItemType(itemName) ? null : itemCSV.GetMappedString("type", itemName);
			// The "main" and "off" kinds win over the type, so a hand item's type never decides
			// its slot.
			string ret = kind == "main" || kind == "off" ? kind : GetSlotForType(type);
		
			return ret;
		}

		private static PSGetIndex s_slotIndexGetter;
		private static PSGetIndex s_altSlotIndexGetter;

		//
		// Returns all equippable indices for a slot. If altSlotName is provided, only equippable indices for those
		// two slots are provided.
		//
		// This can't return a 0 length vector. It will only return null, a vector of length 1, or a vector of length
		// 2.
		//
		public static Vector<int> GetEquippableIndicesFromSlotName(string slotName, string altSlotName=null)
		{
			Vector<int> ret = null;
			// Each set bit of the slot mask is one equippable index. Example: "finger" is 6144
			// (0x1800), bits 11 and 12, so the result is [11, 12]. Only bits 0 to 30 are scanned,
			// so indices above 30 never come from the mask.
			if (slotName != null && Dynamic.hasOwnProperty(s_slotMap,slotName))
			{
				var slotInt = (s_slotIndexGetter ?? (s_slotIndexGetter = new PSGetIndex())).GetIndexToUInt(s_slotMap,slotName);
				for (var i = 0; i <= 30; ++i)
				{
					if ((slotInt & 1) != 0)
					{
						if (ret == null)
							ret = new Vector<int>(0, false);
						ret.push(i);
					}

					slotInt >>= 1;
				}
			}

			// The alt slot's indices are appended after the primary ones, so index 0 of the result
			// is always from slotName when slotName maps. For a dual-wielding main-hand item this
			// gives [1, 0].
			if (altSlotName != null && Dynamic.hasOwnProperty(s_slotMap,altSlotName))
			{
				var slotInt = (s_altSlotIndexGetter ?? (s_altSlotIndexGetter = new PSGetIndex())).GetIndexToUInt(s_slotMap,altSlotName);
				for (var i = 0; i <= 30; ++i)
				{
					if ((slotInt & 1) != 0)
					{
						if (ret == null)
							ret = new Vector<int>(0, false);
						ret.push(i);
					}

					slotInt >>= 1;
				}
			}

			return ret;
		}

		public static bool IsDualWieldValid()
		{
			bool ret = false;
			var player = RxHeroLocal.FindPlayer();
			// Dual wield applies only to player class 0 that has at least one rank in the dual
			// wield skill. A missing player or abilities gives false.
			if (player != null && player.GetPlayerClass() == 0)
			{
				var abilities = RxHeroLocal.GetAbilities();
				if (abilities != null)
				{
					int skillId = RxAbilities.SkillNameToId("abilityDualWield");
					if (abilities.GetSkillRank(skillId) > 0)
						ret = true;
				}
			}

			return ret;
		}

		// Returns all equippable indices for a particular item. This takes into account the item's type and any other
		// relevant factors, such as dual wield.
		//
		// Note that, even in isolation, based on other factors (e.g., warriors with DW) this can return up to 2
		// equippable indices. Indexes by slot can never be longer than 2.
		//
		public static Vector<int> GetEquippableIndicesByItemName(string itemName)
		{
			string slotName = GetSlotForItemName(itemName);
			string altSlotName = null;
			if (slotName == "main" && IsDualWieldValid()) // Dual wield for warriors
				altSlotName = "off";
			return GetEquippableIndicesFromSlotName(slotName, altSlotName);
		}

		//
		// In addition to the above function conditions, this can also return:
		//
		// 1. Support for skill runes, wisps and dragon souls.
		// 2. The currently equipped item index - in this case it will only ever return a single item, rather than an array.
		//
		public static Vector<int> GetEquippableIndicesByItemRecord(RxItemRecord itemRecord, bool ignoreEquippedUniques=false)
		{
			Vector<int> ret = null;
			if (itemRecord == null)
				return ret;

			if (itemRecord.GetType() == "skill_rune")
			{
				string skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", itemRecord.GetBaseDefinition());				
				if (skillName != null)
				{
					var skillSlot = RxGlobalAssets.s_skillsCSV.GetMappedInt("inventorySlot", skillName, UInt16.MaxValue);
					// The CSV default marks a rune whose skill has no inventory slot. Such a rune
					// falls through to the unique check with a null result.
					if (skillSlot != UInt16.MaxValue) // 65535 is an invalid skill
						return Vector_fn.Vector<int>(new int[] { skillSlot });
				}
			}
			else if (itemRecord.GetType() == "tournament_wisp")
			{
				return Vector_fn.Vector<int>(new int[] { 45 });
			}
			else if (itemRecord.GetType() == "event_wisp")
			{
				return Vector_fn.Vector<int>(new int[] { 46 });
			}
			else if (itemRecord.GetType() == "pri_tank"
			         || itemRecord.GetType() == "pri_damage"
			         || itemRecord.GetType() == "pri_support"
			         || itemRecord.GetType() == "sec_tank"
			         || itemRecord.GetType() == "sec_damage"
			         || itemRecord.GetType() == "sec_support"
			         || itemRecord.GetType() == "ter_tank"
			         || itemRecord.GetType() == "ter_damage"
			         || itemRecord.GetType() == "ter_support"
			        )
			{
				// Dragon souls take fixed indices 47 to 55; see GetDragonSoulIndex.
				return Vector_fn.Vector<int>(new int[] { GetDragonSoulIndex(itemRecord.GetType()) });
			}
			else if (itemRecord.GetType() == "class_insignia")
			{
				return Vector_fn.Vector<int>(new uint[] { 56 });
			}
			else
			{
				// Return index by type
				string slotName = GetSlotForItemName(itemRecord.GetBaseDefinition());
				
				string altSlotName = null;
				if (slotName == "main" && IsDualWieldValid()) // Dual wield for warriors
					altSlotName = "off";
				
				ret = GetEquippableIndicesFromSlotName(slotName, altSlotName);
			}

			// Return index for unique slot
			if (!ignoreEquippedUniques && itemRecord.GetItemIsUnique())
			{
				RxEquipmentInventory equipInv = RxInventoryManager.GetLocalPlayerEquipmentInventory();
				if (equipInv != null)
				{
					string family = itemRecord.GetItemUniqueFamilyIdentifier();
					if(family == null)
					{
						RxLog.Warning("missing item family", Object_fn.Object("itemName", itemRecord.GetBaseDefinition()));
					}

					// When both families are null they compare equal, so two items without a
					// family still match here after the warnings are logged.
					for (var i = 0; ret != null && i < ret.length; ++i)
					{
						int uniqueIndex = ret[i];
						RxItemRecord testItemRecord = equipInv.GetItemAtIndex(uniqueIndex);
						if (testItemRecord != null)
						{
							string testFamily = testItemRecord.GetItemUniqueFamilyIdentifier();
							if(testFamily == null)
							{
								RxLog.Warning("missing test item family", Object_fn.Object("itemName", testItemRecord.GetBaseDefinition()));
							}
							if (testFamily == family)
								return Vector_fn.Vector<int>(new int[] { uniqueIndex });
						}
					}
				}
			}

			return ret;
		}

		private static object NewSlotMap()
		{
			// Valid masked equip items for a unit type
			s_slotMap=Object_fn.Object();
			var setIndex = new PSSetIndex();
			setIndex.SetIndexToInt(s_slotMap,"off",1);
			setIndex.SetIndexToInt(s_slotMap,"main",2);
			setIndex.SetIndexToInt(s_slotMap,"body",4);
			setIndex.SetIndexToInt(s_slotMap,"shoulders",8);
			setIndex.SetIndexToInt(s_slotMap,"hands",16);
			setIndex.SetIndexToInt(s_slotMap,"feet",32);
			setIndex.SetIndexToInt(s_slotMap,"head",64);		

			// Bits 7 and 8, so charms have two equippable indices (7 and 8).
			setIndex.SetIndexToUInt(s_slotMap,"charm",384);		// 0x100 | 0x80
			setIndex.SetIndexToInt(s_slotMap,"neck",512);		
		
			setIndex.SetIndexToInt(s_slotMap,"face",1024);		
			// Bits 11 and 12, two finger indices.
			setIndex.SetIndexToUInt(s_slotMap,"finger",6144);		// 0x1000 | 0x800
			setIndex.SetIndexToInt(s_slotMap,"cape",8192);		// 0x2000
			setIndex.SetIndexToInt(s_slotMap,"trophy",16384);		// 0x4000
			setIndex.SetIndexToInt(s_slotMap,"crown",134217728);	// 0x8000000
			setIndex.SetIndexToInt(s_slotMap,"talisman",268435456);// 0x10000000	
			setIndex.SetIndexToInt(s_slotMap,"curio",536870912);	// 0x20000000
			setIndex.SetIndexToInt(s_slotMap,"sprite",1073741824);	
			setIndex.SetIndexToInt(s_slotMap,"belt",67108864);	// 0x4000000
			// Bits 24 and 25, two earring indices.
			setIndex.SetIndexToUInt(s_slotMap,"earring",50331648);	// 0x3000000

		
			setIndex.SetIndexToInt(s_slotMap,"clothing_banner",2097152);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_boots",262144);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_cape",1048576);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_chest",131072);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_gloves",524288);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_main",4194304);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_off",8388608);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_helm",32768);	
			setIndex.SetIndexToInt(s_slotMap,"clothing_shoulders",65536);	

			// These masks point at the same bits as "cape" and "trophy". The record-based lookup
			// and CanItemBeSetAtIndex route wisps to 45 and 46 instead, so these entries only
			// matter to the string-based lookups.
			setIndex.SetIndexToInt(s_slotMap,"tournament_wisp",0x2000);
			setIndex.SetIndexToInt(s_slotMap,"event_wisp",0x4000);
		

			return s_slotMap;
		}
		/// <summary>
		/// Initialised from NewSlotMap, which assigns this field itself and returns it. The slot
		/// index getters read it lazily, so it must be built before any lookup.
		/// </summary>
		private static object s_slotMap=NewSlotMap();

		private static int GetDragonSoulIndex(string type)
		{
			int returnVal;
			switch (type)
			{
			case "pri_tank":
				returnVal = 47;
				break;
			case "pri_support":
				returnVal = 49;
				break;
			case "pri_damage":
				returnVal = 48;
				break;
			case "sec_tank":
				returnVal = 50;
				break;
			case "sec_support":
				returnVal = 52;
				break;
			case "sec_damage":
				returnVal = 51;
				break;
			case "ter_tank":
				returnVal = 53;
				break;
			case "ter_support":
				returnVal = 55;
				break;
			case "ter_damage":
			// An unmatched type falls through to the ter_damage index 54, so callers must check
			// the type first.
			default:
				returnVal = 54;
				break;
			}
			return returnVal;
		}

		//
		// Indicates if this exact item is currently in one of the slots it can be equipped in.
		//
		public virtual bool IsItemEquipped(RxItemRecord itemRecord)
		{
			if (itemRecord != null)
			{
				// Valid indices for the particular item type.
				Vector<int> validIndices = GetEquippableIndicesByItemRecord(itemRecord);
				
				if (validIndices != null && validIndices.length > 0)
				{
					// Iterate through and check for a valid index that matches.
					for (int i = 0; i < validIndices.length; i++)
					{
						int inventoryIndex = validIndices[i];

						RxItemRecord equippedItem = GetItemAtIndex(inventoryIndex);
						if (itemRecord == equippedItem)
							return true;
					}
				}
			}
			
			return false;
		}

		public virtual bool IsClassInsigniaEquipped(string insigniaName)
		{
			if (insigniaName != null)
			{
				// Valid indices for the particular item type.
				Vector<int> validIndices = Vector_fn.Vector<int>(new uint[] { 56 });

				if (validIndices != null && validIndices.length > 0)
				{
					// Iterate through and check for a valid index that matches.
					for (int i = 0; i < validIndices.length; i++)
					{
						int inventoryIndex = validIndices[i];

						RxItemRecord equippedItem = GetItemAtIndex(inventoryIndex);
						if (equippedItem != null && equippedItem.GetBaseDefinition().search(insigniaName) >= 0)
							return true;
					}
				}
			}

			return false;
		}

		public static int GetItemComparisonValue(RxItemRecord item)
		{
			if (item == null)
				return ITEM_COMPARISON_INVALID;

			var baseDef = item.GetBaseDefinition();
			if (baseDef == null)
				return ITEM_COMPARISON_INVALID;

			var itemCSV = RxGlobalAssets.s_itemCSV;
			string kind = itemCSV.GetMappedString("kind", baseDef);
			// Armour and off-hand items compare by armour and main-hand items by damage.
			// Everything else compares by level plus a quality modifier, so values from the two
			// schemes are not on one scale.
			if (kind == "armor" || kind == "off")
			{
				return PSConverter.ToInt(item.GetArmor());
			}
			else if (kind == "main")
			{
				return PSConverter.ToInt(item.GetDamage());
			}

			int itemLevel = itemCSV.GetMappedInt("level", baseDef, 0);
			string quality = RxInventoryUtils.GetQualityForItem(baseDef);
			if (quality == null)
			{
				RxLog.Error("No defined quality value for item - defaulting to 'normal'", Object_fn.Object("itemName", baseDef));
				quality = "normal";
			}
			string itemType = itemCSV.GetMappedString("type", baseDef);
			return GetItemLevelAndQualityComparisonValue(itemLevel, quality, itemType);
		}

		//
		// This could be used to compare potential item purchases to estimate desirability,
		// asuming you know the level/quality of the item its being compared to.
		//
		public static int GetItemLevelAndQualityComparisonValue(int itemLevel, string itemQuality, string itemType)
		{
			uint qualityLevelMod = 0;

			if (itemType == "skill_rune")
				qualityLevelMod = RxGlobalAssets.s_itemQualityCSV.GetMappedUInt("skillRuneLevelModifier", itemQuality, 0);
			else
				qualityLevelMod = RxGlobalAssets.s_itemQualityCSV.GetMappedUInt("itemLevelModifier", itemQuality, 0);

			// Example: a level 20 item whose quality row gives a modifier of 5 scores 25. A
			// quality missing from the CSV adds 0.
			return (int)(itemLevel + qualityLevelMod);
		}

		//
		// Compares two items and returns how new item compares to the old item
		//
		public static int GetItemComparisonRelationship(RxItemRecord newItem, RxItemRecord oldItem)
		{
			if (newItem == null || oldItem == null)
				return ITEM_COMPARISON_INVALID;

			// Items without at least one equippable index cannot be compared. Items whose first
			// slots differ cannot be compared.
			Vector<int> newIndices = GetEquippableIndicesByItemRecord(newItem);
			Vector<int> oldIndices = GetEquippableIndicesByItemRecord(oldItem);
			if (newIndices == null || oldIndices == null || newIndices[0] != oldIndices[0])
				return ITEM_COMPARISON_INVALID;

			int newLevel = GetItemComparisonValue(newItem);
			int oldLevel = GetItemComparisonValue(oldItem);
			if (newLevel > oldLevel)
				return ITEM_COMPARISON_BETTER;
			else if (newLevel == oldLevel)
				return ITEM_COMPARISON_EQUAL;
			return ITEM_COMPARISON_WORSE;
		}
	
		//
		// Finds an available equipment slot that could be used for the item, otherwise returns 65535.
		//
		public virtual int FindAvailableEquipmentSlot(RxItemRecord item)
		{
			// Returns the lowest index that passes the strict placement check, or 65535 when none
			// does.
			for (int i = 0; i < GetCapacity(); ++i)
			{
				if (CanItemBeSetAtIndex(item, i, true))
					return i;
			}

			return UInt16.MaxValue;
		}

		public virtual uint EquipItem(RxItemRecord item, int inventoryType=0)
		{
			if (item != null)
			{
				// Check if the item can be equipped for the class, level, etc.
				uint flags = GetFailedEquipConditionFlags(item);
				// Items failing any equip condition skip the swap but still reach the slot search
				// below, and there CanItemBeSetAtIndex rejects them.
				if (flags == 0)
				{
					RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(inventoryType);
					if (inventory != null)
					{
						// Re-ordering any existing slots with this kind of item is not supported,
						// the equip dialogs will handle this requirement to choose a specific slot.
						{
							int itemIndex = inventory.GetIndexOfItem(item);
							if (itemIndex >= 0)
							{
								Vector<int> equipIndices = GetEquippableIndicesByItemRecord(item);
								if (equipIndices != null && equipIndices.length > 0)
								{
									// The item always goes to the first equippable index. For a
									// unique item that is the slot holding the same family; for
									// multi-slot kinds it is the lowest index.
									RxInventoryManager.SwapItems(inventoryType, itemIndex, m_inventoryType, equipIndices[0]);
								}
							}
						}
					}
				}
			}

			// Find the first available slot for this item and set it there.
			int slot = FindAvailableEquipmentSlot(item);
			// After a successful swap the item normally sits in this inventory already, so this
			// places it again at the first free matching slot. 65535 means it was not set.
			return (uint)(SetItemAtIndex(item, slot) ? slot : UInt16.MaxValue);
		}

		public override bool CanItemBeSetAtIndex(RxItemRecord item, int index, bool strict)
		{
			bool ret = base.CanItemBeSetAtIndex(item, index, strict);

			if (ret && item != null)
			{
				if (item.GetType() == "skill_rune") // skill rune
				{
					string skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", item.GetBaseDefinition());
					// Unlike the lookup above, an unknown skill defaults to slot 0 here, so the
					// null skill-name check is what rejects such runes.
					int slot = RxGlobalAssets.s_skillsCSV.GetMappedInt("inventorySlot", skillName, 0);
					ret = skillName != null && slot == index;
				}
				else if (item.GetType() == "tournament_wisp")
				{
					ret = (45 == index);
				}
				else if (item.GetType() == "event_wisp")
				{
					ret = (46 == index);
				}
				else if (item.GetType() == "pri_tank"
				         || item.GetType() == "pri_support"
				         || item.GetType() == "pri_damage"
				         || item.GetType() == "sec_tank"
				         || item.GetType() == "sec_support"
				         || item.GetType() == "sec_damage"
				         || item.GetType() == "ter_tank"
				         || item.GetType() == "ter_support"
				         || item.GetType() == "ter_damage"
				        )
				{
					ret = (index == GetDragonSoulIndex(item.GetType()));
				}
				else if (item.GetType() == "class_insignia")
				{
					ret = (56 == index);
				}
				else
				{
					// Generic slots come from a 32-bit mask, so higher indices are reserved for
					// runes, wisps, souls and insignia.
					if(index > 31) 
						return false;

					string slotKey = RxEquipmentInventory.GetSlotForItemName(item.GetBaseDefinition());
					uint maxSlot = (s_slotIndexGetter ?? (s_slotIndexGetter = new PSGetIndex())).GetIndexToUInt(s_slotMap,slotKey);
					// Example: for "finger" (6144), index 12 tests 6144 & 4096 and passes.
					ret = (((int)maxSlot & (1 << index)) != 0);
					if (!ret)
					{
						// main hand items may also go in the off hand slot
						if (slotKey == "main" && IsDualWieldValid()) // dual wield for warriors
						{
							string altKey = "off"; 
							maxSlot = (s_altSlotIndexGetter ?? (s_altSlotIndexGetter = new PSGetIndex())).GetIndexToUInt(s_slotMap,altKey);
							ret = (((int)maxSlot & (1 << index)) != 0);
						}
					}
				}

				if (ret)
				{
					// The class, level and identify checks apply to every item type, after the
					// slot test.
					ret = (GetFailedEquipConditionFlags(item) == 0);
				}
			}

			return ret;
		}

		public virtual uint GetFailedEquipConditionFlags(RxItemRecord item)
		{
			uint flags = 0;
			if (item == null || !item.IsEquippableType() || RxInventoryUtils.IsDynamicRandomItemType(item.GetBaseDefinition()))
				flags |= FAILED_EQUIP_ITEM_NOT_EQUIPPABLE;

			// Without an owner hero only the equippable-type check runs, so class, level and
			// identify never fail.
			if (item != null && m_ownerHeroLocal != null)
			{
				if (!item.EquippableByPlayerClass(m_ownerHeroLocal.GetPlayerClass()))
					flags |= FAILED_EQUIP_PLAYER_CLASS;

				if (m_ownerHeroLocal.GetLevel() < item.GetEquipLevel())
					flags |= FAILED_EQUIP_PLAYER_LEVEL_TOO_LOW;

				if (item.NeedsIdentify())
					flags |= FAILED_EQUIP_NEEDS_IDENTIFY;
			}

			return flags;
		}

		public virtual bool IsItemLevelLocked(RxItemRecord item)
		{
			return (GetFailedEquipConditionFlags(item) & FAILED_EQUIP_PLAYER_LEVEL_TOO_LOW) != 0;
		}

		/// <summary>
		/// The not-equippable flag is never checked here, so this only reports the requirements
		/// that were asked for.
		/// </summary>
		public virtual bool IsItemEquippable(RxItemRecord item, bool checkClassReq, bool checkLevelReq, bool checkIdentifiedReq)
		{
			if (item == null)
				return false;

			uint checkFlags = 0;
			uint failedFlags = GetFailedEquipConditionFlags(item);
			if (checkClassReq)
				checkFlags |= (failedFlags & FAILED_EQUIP_PLAYER_CLASS);
			if (checkLevelReq)
				checkFlags |= (failedFlags & FAILED_EQUIP_PLAYER_LEVEL_TOO_LOW);
			if (checkIdentifiedReq)
				checkFlags |= (failedFlags & FAILED_EQUIP_NEEDS_IDENTIFY);

			return (checkFlags == 0);
		}

		protected override void OnSkillRunesChanged(Vector<string> skillNames, RxHero hero)
		{
			if (hero == null)
				hero = m_ownerHeroLocal;

			if (hero == null)
				return;

			RxAbilities heroAbilities = hero.GetAbilities();
			if (heroAbilities == null)
				return;
			
			var abilityNames = heroAbilities.GetActionBarAbilityNames();
			if (abilityNames == null || abilityNames.length <= 0)
				return;
			
			// Reloads VFX only for action bar abilities whose skill matches a changed rune. Other
			// abilities are untouched.
			foreach (var skillName in skillNames)
			{
				foreach (var ability in abilityNames)
				{
					if (skillName == RxAbilities.AbilityNameToSkillName(ability))
					{
						RxAbilities.LoadOrUnloadAbilityVFX(ability, true, hero);
					}
				}
			}
		}

		public virtual int CompareItemToEquipped(RxItemRecord item)
		{
			int ret = ITEM_COMPARISON_INVALID;

			Vector<int> indices = (item == null) ? null : GetEquippableIndicesByItemRecord(item);
			if (indices != null)
			{
				// if the "index" is for an item and there could be multiple equipped items
				// (since just checking the slot), should use the worst equipped item for comparisons
				// see GetItemComparisonValue
				int worstEquippedItem = GetItemComparisonValue(GetItemAtIndex(indices[0]));
				for (int i = 1; i < indices.length; ++i)
				{
					int currentComparison = GetItemComparisonValue(GetItemAtIndex(indices[i]));
					if (currentComparison < worstEquippedItem)
						worstEquippedItem = currentComparison;
				}
				
				var itemVal = GetItemComparisonValue(item);
				if (itemVal > worstEquippedItem)
					ret = ITEM_COMPARISON_BETTER;
				else if (itemVal == worstEquippedItem)
					ret = ITEM_COMPARISON_EQUAL;
				else
					ret = ITEM_COMPARISON_WORSE;
			}

			return ret;
		}

		internal virtual void SetOwnerHeroLocal(RxHeroLocal ownerHeroLocal)
		{
			m_ownerHeroLocal = ownerHeroLocal;
		}
	}
}
