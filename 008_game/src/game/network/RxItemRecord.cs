/*
 * Wraps one inventory item description message and answers questions about that item by combining
 * it with rows from the global item tables, the local hero's state and the inventory managers.
 * Records come from CreateFromObject, which accepts a net id (looked up or registered in
 * RxNetIDManager through GetFromNetId), a description message, an item string or an existing
 * record. The socket and attribute setters pad their vectors with empty values up to the requested
 * index. Use checks run through quantity, cooldown and the "useRules" column, whose parsed rules
 * are cached per item name in a static map that Reset clears. The equip class mask is computed
 * lazily from model columns and shares its bits with a fake-item flag.
 */
#pragma warning disable 109


namespace game.network
{
	public class RxItemRecord : _root.Object
	{
		/// <summary>
		/// The position of each column name in this vector is the class index;
		/// GetEquipPlayerClassMask turns index i into bit i of the mask, so 0 is Knight, 1 Archer
		/// and 2 Wizard.
		/// </summary>
		public static readonly _root.Vector<string> s_playerClassToModelColumnMap = new _root.Vector<string>(3u, false);
		
		/// <summary>
		/// Changed only through SetDirty and read only through IsDirty; nothing else in the class
		/// touches it.
		/// </summary>
		private bool m_dirty;
		
		private bool m_loaded;
		
		/// <summary>
		/// When set to a non-empty id, GetQuantity uses that mission's difficulty and multipliers
		/// for scaling gold and experience; otherwise it uses the current difficulty from RxMaster.
		/// </summary>
		private string m_missionId;
		
		/// <summary>
		/// Rebuilt from the item's full name by UpdateDynamicTypeInfo. When non-null, GetType
		/// returns its typeIdentifier instead of reading the item table, and IsDynamicOrRandomItem
		/// takes its value from it.
		/// </summary>
		private game.inventory.RxDynamicItemDescriptor m_dynamicTypeInfo;

		/// <summary>
		/// Bits 0 to 2 mark the classes that can equip the item, bit 3 (value 8) marks a mask not
		/// yet computed, and bit 4 (value 16) is the fake flag. It starts at the sentinel 8 so the
		/// first GetEquipPlayerClassMask call fills it in.
		/// </summary>
		private uint m_equipPlayerClassMask = s_invalidEquipPlayerClassMask;

		/// <summary>
		/// Bit 3, just above the three class bits, so it can never be mistaken for a class.
		/// </summary>
		private const uint s_invalidEquipPlayerClassMask = 8u;
		
		/// <summary>
		/// Bits 0, 1 and 2 all set (1 + 2 + 4), one for each of the three classes.
		/// </summary>
		public const uint s_equippableByAllMask = 7u;
		
		/// <summary>
		/// Bit 4, kept apart from both the class bits and the sentinel bit so SetFake can toggle it
		/// alone.
		/// </summary>
		private const uint s_fakeEquipPlayerClassMask = 16u;
		
		/// <summary>
		/// Shared by all records: maps an item's base definition to the array of rule strings split
		/// from its "useRules" column, so each item's rules are parsed once until Reset.
		/// </summary>
		private static object s_rulesMap = _root.Object_fn.Object();
		
		/// <summary>
		/// Created on first use in CheckForRules to read entries from s_rulesMap by item name.
		/// </summary>
		private static PlayScript.DynamicRuntime.PSGetIndex s_rulesMapGetIndex;
		
		/// <summary>
		/// Created on first use in CheckForRules to store a newly parsed rule array in s_rulesMap.
		/// </summary>
		private static PlayScript.DynamicRuntime.PSSetIndex s_rulesMapSetIndex;
		
		/// <summary>
		/// Starts as a fresh description; UpdateFromDescription replaces it whole, and GetFromNetId
		/// writes the net id into this initial one.
		/// </summary>
		private game.messages.inventory.RxInventory_ItemDescription m_desc = new game.messages.inventory.RxInventory_ItemDescription();

		/// <summary>
		/// The order of these assignments fixes the class index used as the bit position in
		/// EquippableByPlayerClass and GetEquipPlayerClassMask.
		/// </summary>
		static RxItemRecord()
		{
			s_playerClassToModelColumnMap[0u] = "model_classKnight";
			s_playerClassToModelColumnMap[1u] = "model_classArcher";
			s_playerClassToModelColumnMap[2u] = "model_classWizard";
		}

		/// <summary>
		/// True while bit 0 of the dynamic flags, the identified bit read by GetIdentified, is
		/// clear.
		/// </summary>
		public virtual bool NeedsIdentify()
		{
			return !this.GetIdentified();
		}
		
		/// <summary>
		/// Dispatches on the runtime type of data. A signed or unsigned number goes to GetFromNetId
		/// with creation on, so an unknown id registers a new blank record and an id of 0 gives
		/// null. A description builds a new record that is not registered with RxNetIDManager. Any
		/// other value is cast, so a non-record yields null.
		/// </summary>
		public static RxItemRecord CreateFromObject(object data)
		{
			RxItemRecord itemRecord;
			if (PlayScript.DynamicRuntime.PSConverter.IsUInt(data) || PlayScript.DynamicRuntime.PSConverter.IsInt(data))
			{
				itemRecord = RxItemRecord.GetFromNetId(PlayScript.DynamicRuntime.PSConverter.AsUInt(data), true);
			}
			else if (data is game.messages.inventory.RxInventory_ItemDescription)
			{
				itemRecord = new RxItemRecord();
				itemRecord.UpdateFromDescription(data as game.messages.inventory.RxInventory_ItemDescription);
			}
			else if (data is string)
			{
				itemRecord = game.inventory.RxInventoryUtils.CreateItemRecordFromString(data as string, null);
			}
			else
			{
				itemRecord = (data as RxItemRecord);
			}
			return itemRecord;
		}

		/// <summary>
		/// Turns a failure code pushed by CanBeUsed or CheckForRules into a localized label. Codes
		/// with no case and neither prefix leave the result null.
		/// </summary>
		public static string GetLabelForUseFailCondition(string failCondition)
		{
			string result = default(string);
			string str = failCondition;
			// Any code containing "hasValor", such as "hasValor25", is collapsed to the plain case
			// before the switch; search returns -1 when the text is absent.
			if (_root.String.search(str, (object)"hasValor") >= 0)
			{
				str = "hasValor";
			}
			switch (str)
			{
				case "quantity":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_quantity", null);
					break;
				}
				case "alive":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_alive", null);
					break;
				}
				case "injured":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_injured", null);
					break;
				}
				case "missingvalor":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_missingvalor", null);
					break;
				}
				case "hasValor":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_hasValor", null);
					break;
				}
				case "isHunter":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_isHunter", null);
					break;
				}
				case "isSniper":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_isSniper", null);
					break;
				}
				case "isBarbarian":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_isBarbarian", null);
					break;
				}
				case "isRoyalguard":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_isRoyalguard", null);
					break;
				}
				case "isArcanist":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_isArcanist", null);
					break;
				}
				case "isDarkmage":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_isDarkmage", null);
					break;
				}
				case "injured_or_missingvalor":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_injured_or_missingvalor", null);
					break;
				}
				case "arena":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_arena", null);
					break;
				}
				case "notpvp":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_notpvp", null);
					break;
				}
				case "pvp":
				{
					result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_pvp", null);
					break;
				}
				default:
				{
					// Prefixed codes carry a suffix (a stat type or a group id), so they are
					// matched by prefix here instead of by exact case.
					if (engine.core.RxString.BeginsWith(failCondition, "checkboost_"))
					{
						result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_checkboost", null);
					}
					else if (engine.core.RxString.BeginsWith(failCondition, "checkduplicate_"))
					{
						result = game.localization.RxLocalizationManager.GetStringByName("label_item_fail_checkboost", null);
					}
					break;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Drops every cached rule array, so the next CheckForRules call for each item reads and
		/// splits its "useRules" value again.
		/// </summary>
		public static void Reset()
		{
			s_rulesMap = _root.Object_fn.Object();
		}

		/// <summary>
		/// True once a full name is present, whether it came from a description or from
		/// SetBaseDefinition.
		/// </summary>
		public virtual bool IsConfigured()
		{
			return !(this.m_desc.summaryInfo.fullName == null);
		}
		
		/// <summary>
		/// The lockbox getters read straight from staticInfo.lockboxInfo and do no checks of their
		/// own.
		/// </summary>
		public virtual _root.Vector<string> GetLockboxCommonItems()
		{
			return this.m_desc.staticInfo.lockboxInfo.commonItems;
		}
		
		public virtual _root.Vector<string> GetLockboxFeaturedItems()
		{
			return this.m_desc.staticInfo.lockboxInfo.featuredItems;
		}
		
		public virtual string GetLockboxOpenCost()
		{
			return this.m_desc.staticInfo.lockboxInfo.openCost;
		}
		
		public virtual string GetLockboxOpenAgainCost()
		{
			return this.m_desc.staticInfo.lockboxInfo.openAgainCost;
		}
		
		public virtual int GetLockboxType()
		{
			return (int)this.m_desc.staticInfo.lockboxInfo.type;
		}
		
		public virtual game.messages.inventory.RxInventory_ItemDescription GetInventoryItemDescription()
		{
			return this.m_desc;
		}
		
		/// <summary>
		/// The full name returned here is the row key for every item-table lookup in this class.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining), _root.InlineAttribute]
		public virtual string GetBaseDefinition()
		{
			return this.m_desc.summaryInfo.fullName;
		}
		
		public virtual game.inventory.RxDynamicItemDescriptor GetDynamicItemInfo()
		{
			return this.m_dynamicTypeInfo;
		}
		
		/// <summary>
		/// With a dynamic descriptor present, the descriptor itself is passed to ToBoolean. Without
		/// one, the result is whether the name is a random or dynamic random item type.
		/// </summary>
		public virtual bool IsDynamicOrRandomItem()
		{
			game.inventory.RxDynamicItemDescriptor typeInfo = this.m_dynamicTypeInfo;
			return PlayScript.DynamicRuntime.PSConverter.ToBoolean((object)typeInfo == null ? (object)(game.inventory.RxInventoryUtils.IsRandomItemType(this.GetBaseDefinition()) || game.inventory.RxInventoryUtils.IsDynamicRandomItemType(this.GetBaseDefinition())) : typeInfo);
		}
		
		public virtual string GetOfferId()
		{
			return this.m_desc.staticInfo.transactionInfo.offerId;
		}
		
		/// <summary>
		/// Attributes share one index space: custom attribute names come first, then random
		/// attribute names. With 2 custom and 3 random the count is 5, and GetAttributeName(3)
		/// reads attributeNames[1].
		/// </summary>
		public virtual int GetNumAttributes()
		{
			return (int)(this.m_desc.staticInfo.customAttributeNames.length + this.m_desc.staticInfo.attributeNames.length);
		}
		
		public virtual int GetNumCustomAttributes()
		{
			return (int)this.m_desc.staticInfo.customAttributeNames.length;
		}
		
		/// <summary>
		/// Counts only real names. Empty-string placeholders pushed by SetSocketShardName's padding
		/// are not counted.
		/// </summary>
		public virtual int GetNumAttachedShards()
		{
			int result = 0;
			foreach (string item in this.m_desc.staticInfo.socketShardNames)
			{
				if (item != null && item != string.Empty)
				{
					result++;
				}
			}
			return result;
		}
		
		public virtual int GetNumSocketAttributes()
		{
			return (int)this.m_desc.staticInfo.socketAttributeNames.length;
		}
		
		public virtual int GetNumSocketSecondaryAttributes()
		{
			return (int)this.m_desc.staticInfo.socketAttributeNames2.length;
		}
		
		/// <summary>
		/// Grows the vector with empty strings until index is valid, then writes. On an empty
		/// vector, index 2 pushes three placeholders and overwrites the last one. The other socket
		/// setters below follow the same pattern with their own filler.
		/// </summary>
		public virtual void SetSocketShardName(int index, string shardName)
		{
			while (index >= this.m_desc.staticInfo.socketShardNames.length)
			{
				this.m_desc.staticInfo.socketShardNames.push(string.Empty);
			}
			this.m_desc.staticInfo.socketShardNames[index] = shardName;
		}
		
		/// <summary>
		/// Returns null when index is at or past GetNumSocketAttributes.
		/// </summary>
		public virtual string GetSocketShardName(int index)
		{
			if (index < this.GetNumSocketAttributes())
			{
				return this.m_desc.staticInfo.socketShardNames[index];
			}
			return null;
		}
		
		/// <summary>
		/// Pads with 0.0, so skipped sockets read back as zero magnitude.
		/// </summary>
		public virtual void SetSocketAttributeMagnitude(int index, double magnitude)
		{
			while (index >= this.m_desc.staticInfo.socketAttributeMagnitudes.length)
			{
				this.m_desc.staticInfo.socketAttributeMagnitudes.push(0.0);
			}
			this.m_desc.staticInfo.socketAttributeMagnitudes[index] = magnitude;
		}
		
		public virtual void SetSocketSecondaryAttributeMagnitude(int index, double magnitude)
		{
			while (index >= this.m_desc.staticInfo.socketAttributeMagnitudes2.length)
			{
				this.m_desc.staticInfo.socketAttributeMagnitudes2.push(0.0);
			}
			this.m_desc.staticInfo.socketAttributeMagnitudes2[index] = magnitude;
		}
		
		public virtual void SetSocketAttributeName(int index, string attribute)
		{
			while (index >= this.m_desc.staticInfo.socketAttributeNames.length)
			{
				this.m_desc.staticInfo.socketAttributeNames.push(string.Empty);
			}
			this.m_desc.staticInfo.socketAttributeNames[index] = attribute;
		}

		/// <summary>
		/// Bounded by the primary socket attribute count; an out-of-range index gives null.
		/// </summary>
		public virtual string GetSocketAttributeName(int index)
		{
			if (index < this.GetNumSocketAttributes())
			{
				return this.m_desc.staticInfo.socketAttributeNames[index];
			}
			return null;
		}
		
		public virtual void SetSocketSecondaryAttributeName(int index, string attribute)
		{
			while (index >= this.m_desc.staticInfo.socketAttributeNames2.length)
			{
				this.m_desc.staticInfo.socketAttributeNames2.push(string.Empty);
			}
			this.m_desc.staticInfo.socketAttributeNames2[index] = attribute;
		}
		
		public virtual string GetSocketSecondaryAttributeName(int index)
		{
			if (index < this.GetNumSocketSecondaryAttributes())
			{
				return this.m_desc.staticInfo.socketAttributeNames2[index];
			}
			return null;
		}
		
		/// <summary>
		/// Socket shapes live in dynamicInfo, unlike the other socket vectors, which live in
		/// staticInfo.
		/// </summary>
		public virtual void SetSocketShape(int index, string shape)
		{
			while (index >= this.m_desc.dynamicInfo.socketShapes.length)
			{
				this.m_desc.dynamicInfo.socketShapes.push(string.Empty);
			}
			this.m_desc.dynamicInfo.socketShapes[index] = shape;
		}
		
		/// <summary>
		/// Returns an empty string, not null, when index is past the end.
		/// </summary>
		public virtual string GetSocketShape(int index)
		{
			if (index < this.m_desc.dynamicInfo.socketShapes.length)
			{
				return this.m_desc.dynamicInfo.socketShapes[index];
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Calling concat with no arguments builds a new vector with the same elements, so callers
		/// can change the result without changing this record's description.
		/// </summary>
		public virtual _root.Vector<string> GetCopyOfSocketShapes()
		{
			return this.m_desc.dynamicInfo.socketShapes.concat(new object[0]);
		}
		
		/// <summary>
		/// Checks both bounds and returns 0.0 outside them, the same value the setters use as
		/// padding.
		/// </summary>
		public virtual double GetSocketAttributeMagnitude(int index)
		{
			if (index >= 0 && index < this.m_desc.staticInfo.socketAttributeMagnitudes.length)
			{
				return this.m_desc.staticInfo.socketAttributeMagnitudes[index];
			}
			return 0.0;
		}
		
		public virtual double GetSocketSecondaryAttributeMagnitude(int index)
		{
			if (index >= 0 && index < this.m_desc.staticInfo.socketAttributeMagnitudes2.length)
			{
				return this.m_desc.staticInfo.socketAttributeMagnitudes2[index];
			}
			return 0.0;
		}
		
		/// <summary>
		/// Experience is stored as integers and padded with 0.
		/// </summary>
		public virtual void SetSocketShardExperience(int index, int experience)
		{
			while (index >= this.m_desc.staticInfo.socketShardExperience.length)
			{
				this.m_desc.staticInfo.socketShardExperience.push(0);
			}
			this.m_desc.staticInfo.socketShardExperience[index] = experience;
		}
		
		/// <summary>
		/// Returns the stored integer as a double, or 0.0 past the end.
		/// </summary>
		public virtual double GetSocketShardExperience(int index)
		{
			if (index < this.m_desc.staticInfo.socketShardExperience.length)
			{
				return this.m_desc.staticInfo.socketShardExperience[index];
			}
			return 0.0;
		}
		
		public virtual int GetNumSockets()
		{
			return (int)this.m_desc.dynamicInfo.numberOfSockets;
		}
		
		/// <summary>
		/// The int is cast to the unsigned field with no range check.
		/// </summary>
		public virtual void SetNumSockets(int numSockets)
		{
			this.m_desc.dynamicInfo.numberOfSockets = (uint)numSockets;
		}
		
		public virtual int GetExperience()
		{
			return (int)this.m_desc.dynamicInfo.experience;
		}
		
		public virtual void SetExperience(int xp)
		{
			this.m_desc.dynamicInfo.experience = xp;
		}
		
		public virtual int GetNumRandomAttributes()
		{
			return (int)this.m_desc.staticInfo.attributeNames.length;
		}
		
		/// <summary>
		/// Custom names cover the first indices; past them, the index is shifted down by the custom
		/// count. With 2 custom names, index 3 becomes 1 and reads attributeNames[1]. A negative or
		/// too-large index returns null.
		/// </summary>
		public virtual string GetAttributeName(int index)
		{
			if (this.m_desc != null && index >= 0)
			{
				if (index < this.m_desc.staticInfo.customAttributeNames.length)
				{
					return this.m_desc.staticInfo.customAttributeNames[index];
				}
				index = PlayScript.DynamicRuntime.PSConverter.ToInt((double)index - (double)this.m_desc.staticInfo.customAttributeNames.length);
				if (index < this.m_desc.staticInfo.attributeNames.length)
				{
					return this.m_desc.staticInfo.attributeNames[index];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Reads only the custom part of the shared index space and returns null for any index
		/// outside it.
		/// </summary>
		public virtual string GetCustomAttributeName(int index)
		{
			if (this.m_desc != null && index >= 0 && this.m_desc.staticInfo.customAttributeNames != null)
			{
				if (index < this.m_desc.staticInfo.customAttributeNames.length)
				{
					return this.m_desc.staticInfo.customAttributeNames[index];
				}
				return null;
			}
			return null;
		}
		
		/// <summary>
		/// Looks up the "tooltipLabel" column of the attributes table, using the attribute name for
		/// that index as the row.
		/// </summary>
		public virtual string GetAttributeDisplayName(int index)
		{
			return game.asset.RxGlobalAssets.s_itemAttributesCSV.GetMappedString(this.GetAttributeName(index), "tooltipLabel");
		}
		
		/// <summary>
		/// Checks that the names vector exists, but bounds the index against the magnitudes vector;
		/// returns 0.0 otherwise. The min and max getters below work the same way on their own
		/// vectors.
		/// </summary>
		public virtual double GetCustomAttributeValue(int index)
		{
			if (this.m_desc.staticInfo.customAttributeNames != null)
			{
				if (index < this.m_desc.staticInfo.customAttributeMagnitudes.length)
				{
					return this.m_desc.staticInfo.customAttributeMagnitudes[index];
				}
				return 0.0;
			}
			return 0.0;
		}
		
		public virtual double GetCustomAttributeMinValue(int index)
		{
			if (this.m_desc.staticInfo.customAttributeNames != null)
			{
				if (index < this.m_desc.staticInfo.customAttributeMinMagnitudes.length)
				{
					return this.m_desc.staticInfo.customAttributeMinMagnitudes[index];
				}
				return 0.0;
			}
			return 0.0;
		}
		
		public virtual double GetCustomAttributeMaxValue(int index)
		{
			if (this.m_desc.staticInfo.customAttributeNames != null)
			{
				if (index < this.m_desc.staticInfo.customAttributeMaxMagnitudes.length)
				{
					return this.m_desc.staticInfo.customAttributeMaxMagnitudes[index];
				}
				return 0.0;
			}
			return 0.0;
		}
		
		/// <summary>
		/// Custom indices use the stored magnitudes only when that vector is the same length as the
		/// names vector. Otherwise the value comes from the attributes table: the row is the
		/// attribute name and the column is the item's level as text, so a level-12 item reads
		/// column "12". Later indices are shifted by the custom count into attributeMagnitudes.
		/// </summary>
		public virtual double GetAttributeValue(int index)
		{
			if (index < 0)
			{
				return 0.0;
			}
			if (index < this.m_desc.staticInfo.customAttributeNames.length)
			{
				if (this.m_desc.staticInfo.customAttributeMagnitudes.length == this.m_desc.staticInfo.customAttributeNames.length)
				{
					return this.m_desc.staticInfo.customAttributeMagnitudes[index];
				}
				int itemLevel = game.asset.RxGlobalAssets.s_itemCSV.GetMappedInt("level", this.m_desc.summaryInfo.fullName, 0);
				return game.asset.RxGlobalAssets.s_itemAttributesCSV.GetMappedNumber(this.GetAttributeName(index), _root.@int.toString(itemLevel), 0.0);
			}
			if (this.m_desc.staticInfo.attributeMagnitudes != null)
			{
				index = PlayScript.DynamicRuntime.PSConverter.ToInt((double)index - (double)this.m_desc.staticInfo.customAttributeNames.length);
				if (index < this.m_desc.staticInfo.attributeMagnitudes.length)
				{
					return this.m_desc.staticInfo.attributeMagnitudes[index];
				}
				return 0.0;
			}
			return 0.0;
		}
		
		public virtual double GetArmor()
		{
			return this.m_desc.armor;
		}
		
		public virtual double GetDamage()
		{
			return this.m_desc.damage;
		}
		
		/// <summary>
		/// The price fields are cast to int on the way out.
		/// </summary>
		public virtual int GetCost()
		{
			return (int)this.m_desc.cost;
		}
		
		public virtual int GetSell()
		{
			return (int)this.m_desc.sell;
		}
		
		public virtual int GetSellCurrency()
		{
			return (int)this.m_desc.sellCurrency;
		}
		
		public virtual string GetSellItem()
		{
			return this.m_desc.sellItem;
		}
		
		public virtual void SetSell(int sellPrice)
		{
			this.m_desc.sell = sellPrice;
		}
		
		/// <summary>
		/// Selling gives a reward item; selling is refused when the player already holds at least
		/// that item's inventory max (table value plus guild bonus) across the local general and
		/// vault inventories. A max of 0 means no limit.
		/// </summary>
		public virtual bool CanSellCheckInventoryMax()
		{
			int sellOverridePrice = game.inventory.RxInventoryUtils.GetItemSellOverridePrice(this.GetBaseDefinition());
			string sellItem = game.inventory.RxInventoryUtils.GetItemSellItem(this.GetBaseDefinition());
			// A zero override price means the item cannot be sold at all. The reward-item limit is
			// checked only for a sellable item that names a reward item.
			bool canSell = sellOverridePrice != 0;
			if (canSell && sellItem != null && sellItem != string.Empty)
			{
				uint inventoryMax = game.asset.RxGlobalAssets.s_itemCSV.GetMappedUInt("inventoryMax", sellItem, 0u);
				// The guild bonus is added in a long and cast back to uint.
				inventoryMax = (uint)((long)inventoryMax + game.managers.RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(sellItem));
				if (inventoryMax > 0u)
				{
					game.inventory.RxInventory localPlayerInventory = game.inventory.RxInventoryManager.GetLocalPlayerInventory(game.inventory.RxInventoryType.kInventoryType_General);
					int heldQuantity = 0;
					game.network.RxItemRecord itemAtIndex = null;
					int index = 0;
					// Walks every slot up to capacity; empty slots return null and are skipped.
					while (index < localPlayerInventory.GetCapacity())
					{
						itemAtIndex = localPlayerInventory.GetItemAtIndex(index);
						if (itemAtIndex != null && itemAtIndex.GetBaseDefinition() == sellItem)
						{
							heldQuantity = (int)((long)heldQuantity + (long)itemAtIndex.GetQuantity());
						}
						index++;
					}
					// The vault is counted into the same total as the general inventory.
					localPlayerInventory = game.inventory.RxInventoryManager.GetLocalPlayerInventory(game.inventory.RxInventoryType.kInventoryType_Vault);
					index = 0;
					while (index < localPlayerInventory.GetCapacity())
					{
						itemAtIndex = localPlayerInventory.GetItemAtIndex(index);
						if (itemAtIndex != null && itemAtIndex.GetBaseDefinition() == sellItem)
						{
							heldQuantity = (int)((long)heldQuantity + (long)itemAtIndex.GetQuantity());
						}
						index++;
					}
					// Example: a max of 10 plus a guild bonus of 5 gives 15; holding 12 in the
					// general inventory and 3 in the vault reaches 15, so the sale is refused.
					if (heldQuantity >= inventoryMax)
					{
						canSell = false;
					}
				}
			}
			return canSell;
		}
		
		/// <summary>
		/// Checks only the override price; the reward-item limit is left to
		/// CanSellCheckInventoryMax.
		/// </summary>
		public virtual bool CanSell()
		{
			return game.inventory.RxInventoryUtils.GetItemSellOverridePrice(this.GetBaseDefinition()) != 0;
		}
		
		/// <summary>
		/// Bit 0 of dynamicInfo.flags is the identified bit.
		/// </summary>
		public virtual bool GetIdentified()
		{
			return (this.m_desc.dynamicInfo.flags & 1u) != 0u;
		}
		
		/// <summary>
		/// Rebuilds the dynamic descriptor so GetType follows the new name. The cached equip class
		/// mask is left as it is.
		/// </summary>
		public virtual void SetBaseDefinition(string s)
		{
			this.m_desc.summaryInfo.fullName = s;
			this.UpdateDynamicTypeInfo();
		}
		
		/// <summary>
		/// Bit 0 of presentationInfo.flags is the new-item bit.
		/// </summary>
		public virtual bool IsNew()
		{
			return (this.m_desc.presentationInfo.flags & 1u) != 0u;
		}
		
		/// <summary>
		/// The local bit is cleared only when RequestItemOperation returns true; 4294967294 is
		/// every bit but bit 0. If the request is refused, the item stays new.
		/// </summary>
		public virtual void ClearNewFlag()
		{
			if (this.IsNew())
			{
				if (game.inventory.RxInventoryManager.RequestItemOperation(this, game.messages.inventory.RxInventory_ItemAction.ACTION_MARK_SEEN, null, 1u))
				{
					this.m_desc.presentationInfo.flags &= 4294967294u;
				}
			}
		}
		
		public virtual string GetQuality()
		{
			return game.inventory.RxInventoryUtils.GetQualityForItem(this.GetBaseDefinition(), true);
		}
		
		/// <summary>
		/// Only "scalingGold" and "special_scalingExperience" are computed; every other item
		/// returns its stored quantity. With no local hero, the stored quantity is returned as
		/// well. Missing loot information gives 0. With loot information but no mission id, the
		/// code falls through to the stored quantity.
		/// </summary>
		public virtual uint GetQuantity()
		{
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			string baseDefinition = this.m_desc.summaryInfo.fullName;
			if (baseDefinition == "scalingGold" || baseDefinition == "special_scalingExperience")
			{
				if (localHero != null)
				{
					// An unset or empty mission id falls back to RxMaster's current difficulty;
					// otherwise the mission's own difficulty picks the loot row.
					int missionDifficulty = PlayScript.DynamicRuntime.PSConverter.ToInt(!PlayScript.DynamicRuntime.PSConverter.ToBoolean((object)this.m_missionId) ? (object)RxMaster.GetDifficulty() : (object)game.managers.RxProgressionManager.GetDifficultyForMission(this.m_missionId));
					game.messages.simulation.RxSimulation_PlayerLevelLootInformation playerLevelLootInfo = RxSimulation.GetPlayerLevelLootInformation((int)localHero.GetLevel(), game.managers.RxProgressionManager.GetIdentifierForDifficulty(missionDifficulty));
					if (playerLevelLootInfo != null)
					{
						if (PlayScript.DynamicRuntime.PSConverter.ToBoolean((object)this.m_missionId))
						{
							double difficultyMultiplier = 1;
							if (baseDefinition == "scalingGold")
							{
								difficultyMultiplier = game.mission.RxMissionManager.GetScalingGoldMultiplierForMission(this.m_missionId);
								// Example: a scalingGoldAmount of 200 times a mission multiplier
								// of 1.5 gives 300.
								return PlayScript.DynamicRuntime.PSConverter.ToUInt(playerLevelLootInfo.scalingGoldAmount * difficultyMultiplier);
							}
							else if (baseDefinition == "special_scalingExperience")
							{
								difficultyMultiplier = game.mission.RxMissionManager.GetScalingExperienceMultiplierForMission(this.m_missionId);
								return PlayScript.DynamicRuntime.PSConverter.ToUInt(playerLevelLootInfo.scalingXpAmount * difficultyMultiplier);
							}
						}
					}
					else
					{
						return 0u;
					}
				}
			}
			return this.m_desc.dynamicInfo.quantity;
		}
		
		public virtual void SetQuantity(uint quantity)
		{
			this.m_desc.dynamicInfo.quantity = quantity;
		}
		
		public virtual void SetMissionId(string missionId)
		{
			this.m_missionId = missionId;
		}
		
		public virtual bool IsCraftingUpgrade()
		{
			return !this.IsDynamicOrRandomItem() && game.inventory.RxInventoryUtils.IsCraftingUpgradeType(this.GetBaseDefinition());
		}
		
		/// <summary>
		/// GetType here is this class's own string-returning method, so the comparison is against
		/// the item type text. The dynamic and random exclusion comes first.
		/// </summary>
		public virtual bool IsIngredientType()
		{
			return !this.IsDynamicOrRandomItem() && this.GetType() == "ingredient";
		}
		
		public virtual bool IsSummonStoneType()
		{
			return !this.IsDynamicOrRandomItem() && this.GetType() == "summon_stone";
		}
		
		public virtual bool IsShardType()
		{
			return !this.IsDynamicOrRandomItem() && this.GetType() == "shard";
		}
		
		/// <summary>
		/// Exact matches against the five special names only.
		/// </summary>
		public virtual bool IsSpecialItemName()
		{
			string itemName = this.GetBaseDefinition();
			return itemName == "special_inventorySlot" || itemName == "special_vaultSlot" || itemName == "special_skillPoint" || itemName == "special_experience" || itemName == "special_scalingExperience";
		}

		/// <summary>
		/// Random and dynamic random types never stack. Other items stack only when their row is
		/// loaded and its stackingCap is above 1, so an item not yet loaded reports false.
		/// </summary>
		public virtual bool IsStackable()
		{
			string baseDefinition = this.GetBaseDefinition();
			if (game.inventory.RxInventoryUtils.IsRandomItemType(baseDefinition) || game.inventory.RxInventoryUtils.IsDynamicRandomItemType(baseDefinition))
			{
				return false;
			}
			if (game.inventory.RxInventoryUtils.IsItemLoaded(baseDefinition))
			{
				uint stackingCap = game.asset.RxGlobalAssets.s_itemCSV.GetMappedUInt("stackingCap", baseDefinition, 0u);
				return stackingCap > 1u;
			}
			return false;
		}
		
		public virtual bool IsToken()
		{
			return this.GetType() == "token";
		}
		
		public virtual bool IsRandomItem()
		{
			string baseDefinition = this.GetBaseDefinition();
			return game.inventory.RxInventoryUtils.IsDynamicRandomItemType(baseDefinition) || game.inventory.RxInventoryUtils.IsRandomItemType(baseDefinition);
		}
		
		/// <summary>
		/// Uses the same "shard" test as IsShardType but without the dynamic or random exclusion.
		/// </summary>
		public virtual bool IsJewel()
		{
			return this.GetType() == "shard";
		}
		
		public virtual bool IsSkillRune()
		{
			return this.GetType() == "skill_rune";
		}
		
		/// <summary>
		/// Returns false for every item.
		/// </summary>
		public virtual bool IsVanitySkin()
		{
			return false;
		}
		
		/// <summary>
		/// Needs a non-empty name, a non-dynamic item, and a kind of "consumable" or "multiclick".
		/// </summary>
		public virtual bool IsConsumable()
		{
			string baseDefinition = this.GetBaseDefinition();
			return baseDefinition != null && baseDefinition != string.Empty && !this.IsDynamicOrRandomItem() && (this.GetKind() == "consumable" || this.GetKind() == "multiclick");
		}
		
		public virtual bool IsClothing()
		{
			return game.inventory.RxItemType.IsClothing(this.GetType());
		}
		
		public virtual bool IsLockbox()
		{
			return game.inventory.RxInventoryUtils.IsLockbox(this.GetBaseDefinition());
		}
		
		public virtual bool IsChest()
		{
			return game.inventory.RxInventoryUtils.IsChest(this.GetBaseDefinition());
		}
		
		public virtual bool IsInventoryChest()
		{
			return game.inventory.RxInventoryUtils.IsInventoryChest(this.GetBaseDefinition());
		}
		
		public virtual bool IsEquippableType()
		{
			return game.inventory.RxInventoryUtils.IsEquippableType(this.GetBaseDefinition());
		}
		
		public virtual bool IsForgeTemplate()
		{
			return game.inventory.RxInventoryUtils.IsForgeTemplateType(this.GetBaseDefinition());
		}
		
		public virtual bool IsExperienceType()
		{
			return this.GetBaseDefinition() == "special_experience" || this.GetBaseDefinition() == "special_scalingExperience";
		}
		
		public virtual bool IsCurrencyType()
		{
			return !this.IsDynamicOrRandomItem() && this.GetKind() == "currency";
		}
		
		public virtual bool IsBattlePetEvolutionResource()
		{
			return game.battlepets.RxBattlePetsManager.IsEvolutionResourceItemName(this.GetBaseDefinition());
		}
		
		/// <summary>
		/// NaN means no cooldown applies: the item is not a usable consumable, its quantity is
		/// zero, there is no local hero, or it has no cooldown class. Every comparison with NaN is
		/// false, so callers must test for it directly.
		/// </summary>
		public virtual double GetRemainingCooldown()
		{
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			bool isUsableConsumable = this.IsConsumable() && (this.GetQuantity() > 0u && localHero != null);
			double remainingCooldown = double.NaN;
			if (isUsableConsumable)
			{
				string cooldownClass = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("useCooldownClass", this.GetBaseDefinition());
				if (cooldownClass != null)
				{
					remainingCooldown = localHero.GetRemainingCooldown(cooldownClass);
				}
			}
			return remainingCooldown;
		}
		
		public virtual string GetCooldownClass()
		{
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("useCooldownClass", this.m_desc.summaryInfo.fullName);
		}
		
		/// <summary>
		/// Wraps this record's single description in a one-element vector for the manager's
		/// collection check.
		/// </summary>
		public virtual bool CanCollect()
		{
			return game.inventory.RxInventoryManager.CanCollectItems(_root.Vector_fn.Vector<game.messages.inventory.RxInventory_ItemDescription>((object)_root.Array_fn.Array((object)(new game.messages.inventory.RxInventory_ItemDescription[]{this.m_desc}))), false, false);
		}

		/// <summary>
		/// Checks run in order, and each later step runs only while earlier ones pass. Only the
		/// quantity step and the rules push failure codes into retArray; a cooldown failure pushes
		/// nothing.
		/// </summary>
		public virtual bool CanBeUsed(_root.Vector<string> retArray = null)
		{
			game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
			bool retVal = this.IsConsumable() && localHero != null;
			if (retVal && this.GetQuantity() < 1u)
			{
				retVal = false;
				if (retArray != null)
				{
					retArray.push("quantity");
				}
			}
			if (retVal)
			{
				string cooldownClass = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("useCooldownClass", this.GetBaseDefinition());
				// A cooldown at or below 0 counts as ready; an item with no cooldown class always
				// passes.
				retVal = cooldownClass == null || localHero.GetRemainingCooldown(cooldownClass) <= 0;
			}
			if (retVal)
			{
				retVal = CheckForRules(retVal, retArray);
			}
			
			return retVal;
		}
		
		/// <summary>
		/// The loop stops at the first rule that fails, so it pushes at most one code. When
		/// retArray is given, the result is whether that array is empty rather than the value of
		/// ret.
		/// </summary>
		public virtual bool CheckForRules(bool ret, _root.Vector<string> retArray = null)
		{
			string rules = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("useRules", this.GetBaseDefinition());
			if (s_rulesMapGetIndex == null)
			{
				s_rulesMapGetIndex = new PlayScript.DynamicRuntime.PSGetIndex();
			}
			// The cache is tried first. The "useRules" string read above is used only when this
			// item has no cached entry.
			_root.Array itemRules = s_rulesMapGetIndex.GetIndexToReference<_root.Array>(s_rulesMap, this.GetBaseDefinition());
			if (itemRules == null)
			{
				// Rules are joined with "&": "alive&notpvp" becomes ["alive", "notpvp"]. An item
				// with no rules stores nothing, so the lookup repeats on each call.
				itemRules = rules == null ? null : _root.String.split(rules, (object)"&", int.MaxValue);
				if (itemRules != null)
				{
					if (s_rulesMapSetIndex == null)
					{
						s_rulesMapSetIndex = new PlayScript.DynamicRuntime.PSSetIndex();
					}
					s_rulesMapSetIndex.SetIndexToReference<_root.Array>(s_rulesMap, this.GetBaseDefinition(), itemRules);
				}
			}
			if (itemRules != null)
			{
				game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer();
				for (int index = 0; index < itemRules.length && ret != false; index++)
				{
					int value = 0;
					rules = itemRules[index] as string;
					if (_root.String.search(rules, (object)"hasValor") >= 0)
					{
						// "hasValor" is 8 characters long, so "hasValor30" yields 30. The rule is
						// then reduced to the plain name that GetLabelForUseFailCondition expects.
						value = PlayScript.DynamicRuntime.PSConverter.ToInt(_root.String.substr(rules, 8d));
						rules = "hasValor";
					}
					switch (rules)
					{
						// A null entry leaves ret unchanged.
						case null:
						{
							break;
						}
						case "alive":
						{
							// "alive" needs normalized health above 0; "injured" below needs it
							// below 1.
							ret = localHero.GetHealthNormalized() > 0;
							break;
						}
						case "injured":
						{
							ret = localHero.GetHealthNormalized() < 1;
							break;
						}
						case "missingvalor":
						{
							// Passes only while energy is below its maximum.
							ret = localHero.GetEnergy() < localHero.GetMaxEnergy();
							break;
						}
						case "hasValor":
						{
							ret = localHero.GetEnergy() >= value;
							break;
						}
						case "isHunter":
						{
							ret = localHero.GetEquipmentInventory().IsClassInsigniaEquipped("insignia_hunter");
							break;
						}
						case "isSniper":
						{
							ret = localHero.GetEquipmentInventory().IsClassInsigniaEquipped("insignia_sniper");
							break;
						}
						case "isBarbarian":
						{
							ret = localHero.GetEquipmentInventory().IsClassInsigniaEquipped("insignia_barbarian");
							break;
						}
						case "isRoyalguard":
						{
							ret = localHero.GetEquipmentInventory().IsClassInsigniaEquipped("insignia_royalguard");
							break;
						}
						case "isArcanist":
						{
							ret = localHero.GetEquipmentInventory().IsClassInsigniaEquipped("insignia_arcanist");
							break;
						}
						case "isDarkmage":
						{
							ret = localHero.GetEquipmentInventory().IsClassInsigniaEquipped("insignia_darkmage");
							break;
						}
						case "injured_or_missingvalor":
						{
							ret = (localHero.GetHealthNormalized() < 1 || localHero.GetEnergy() < localHero.GetMaxEnergy());
							break;
						}
						case "arena":
						{
							// Passes only when the current map is an arena map.
							string mapName = RxMaster.GetMapName();
							ret = game.managers.RxProgressionManager.IsArenaMap(mapName);
							break;
						}
						case "notpvp":
						{
							ret = !RxMaster.IsPVP();
							break;
						}
						case "pvp":
						{
							ret = RxMaster.IsPVP();
							break;
						}
						case "nottown":
						{
							// Fails in both the hub and the pet hub.
							ret = !RxMaster.IsInHub() && !RxMaster.IsInPetHub();
							break;
						}
						default:
						{
							// "checkboost_" is 11 characters; the rest names the stat type. If the
							// name is not recognized, the ArgumentError is logged and ret keeps
							// its previous value.
							if (engine.core.RxString.BeginsWith(rules, "checkboost_"))
							{
								try
								{
									ret = !localHero.HasBoostForStat(game.messages.abilities.RxAbilities_StatType.valueOf(_root.String.substr(rules, 11d)), "Boost*");
								}
								catch (_root.ArgumentError)
								{
									engine.core.RxLog.Error("Unrecognized statType on item", (object)_root.Object_fn.Object(new string[]{"statType", "item"}, new object[]{_root.String.substr(rules, 11d), this.GetBaseDefinition()}));
								}
							}
							else if (engine.core.RxString.BeginsWith(rules, "checkduplicate_"))
							{
								// "checkduplicate_" is 15 characters; the rest is the group id.
								// The rule fails if the hero already has that group.
								ret = !localHero.HasDuplicateGroupId(_root.String.substr(rules, 15d));
							}
							else
							{
								// An unrecognized rule is logged, and ret keeps its previous
								// value.
								engine.core.RxLog.Error("Unrecognized rule  on item", (object)_root.Object_fn.Object(new string[]{"rule", "item"}, new object[]{rules, this.GetBaseDefinition()}));
							}
							break;
						}
					}
					// Pushes the reduced rule name, so a failed "hasValor30" is reported as
					// "hasValor".
					if (retArray != null && !ret)
					{
						retArray.push(rules);
					}
				}
			}
			if (retArray != null)
			{
				return retArray.length == 0u;
			}
			return ret;
		}
		
		public virtual void SetDirty(bool value)
		{
			this.m_dirty = value;
		}
		
		public virtual bool IsDirty()
		{
			return this.m_dirty;
		}
		
		public virtual void SetLoaded(bool value)
		{
			this.m_loaded = value;
		}
		
		public virtual bool IsLoaded()
		{
			return this.m_loaded;
		}
		
		/// <summary>
		/// Sets the local field and sends the visibility message with this record's net id on every
		/// call, even when nothing changed.
		/// </summary>
		public virtual void SetModelVisible(bool isVisible)
		{
			if (isVisible)
			{
				this.m_desc.dynamicInfo.modelVisible = 1u;
			}
			else
			{
				this.m_desc.dynamicInfo.modelVisible = 0u;
			}
			game.messages.inventory.RxInventory_SetItemModelVisibility visibilityMessage = new game.messages.inventory.RxInventory_SetItemModelVisibility();
			visibilityMessage.id = this.GetNetId();
			if (isVisible)
			{
				visibilityMessage.visible = 1u;
			}
			else
			{
				visibilityMessage.visible = 0u;
			}
			RxTransactionServer.instance.SendMessage(visibilityMessage);
		}
		
		/// <summary>
		/// Only the exact value 1 counts as visible.
		/// </summary>
		public virtual bool IsModelVisible()
		{
			return this.m_desc.dynamicInfo.modelVisible == 1u;
		}
		
		private int GetInventoryMaxFromCSV()
		{
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", this.GetBaseDefinition(), 0);
		}
		
		/// <summary>
		/// Dynamic random items return 0. Others return the table's inventoryMax plus the guild
		/// bonus for this item.
		/// </summary>
		public virtual int GetInventoryMax()
		{
			if (game.inventory.RxInventoryUtils.IsDynamicRandomItemType(this.GetBaseDefinition()))
			{
				return 0;
			}
			return this.GetInventoryMaxFromCSV() + game.managers.RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(this.GetBaseDefinition());
		}
		
		/// <summary>
		/// For skill runes, the result is the larger of the skill's reqLevel and the item's
		/// equipLevel: 10 and 15 give 15.
		/// </summary>
		public virtual int GetEquipLevelFromCSV()
		{
			int equipLevelFromCSV = game.asset.RxGlobalAssets.s_itemCSV.GetMappedInt("equipLevel", this.GetBaseDefinition(), 0);
			if (this.IsSkillRune())
			{
				string skillName = game.asset.RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", this.GetBaseDefinition());
				int reqLevel = game.asset.RxGlobalAssets.s_skillsCSV.GetMappedInt("reqLevel", skillName, 0);
				return PlayScript.DynamicRuntime.PSConverter.ToInt(_root.Math.max((double)reqLevel, (double)equipLevelFromCSV));
			}
			return equipLevelFromCSV;
		}
		
		/// <summary>
		/// Dynamic random items and items with bit 1 of dynamicInfo.flags set return 0; all others
		/// use the table value.
		/// </summary>
		public virtual int GetEquipLevel()
		{
			if (game.inventory.RxInventoryUtils.IsDynamicRandomItemType(this.m_desc.summaryInfo.fullName))
			{
				return 0;
			}
			return (this.m_desc.dynamicInfo.flags & 2u) == 0u ? this.GetEquipLevelFromCSV() : 0;
		}
		
		public virtual int GetItemLevelFromCSV()
		{
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedInt("level", this.GetBaseDefinition(), 0);
		}
		
		/// <summary>
		/// Follows the same rules as GetEquipLevel but reads the "level" column.
		/// </summary>
		public virtual int GetItemLevel()
		{
			if (game.inventory.RxInventoryUtils.IsDynamicRandomItemType(this.m_desc.summaryInfo.fullName))
			{
				return 0;
			}
			return (this.m_desc.dynamicInfo.flags & 2u) == 0u ? this.GetItemLevelFromCSV() : 0;
		}
		
		/// <summary>
		/// Dynamic or random items are never unique; others are unique only when the "unique"
		/// column is exactly 1.
		/// </summary>
		public virtual bool GetItemIsUnique()
		{
			if (this.IsDynamicOrRandomItem())
			{
				return false;
			}
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedInt("unique", this.GetBaseDefinition(), 0) == 1;
		}
		
		/// <summary>
		/// The family identifier is the item's "dispName" column. A missing name logs a warning and
		/// returns null.
		/// </summary>
		public virtual string GetItemUniqueFamilyIdentifier()
		{
			string itemName = this.GetBaseDefinition();
			if (itemName == null)
			{
				engine.core.RxLog.Warning("item has no name", null);
				return null;
			}
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispName", itemName);
		}
		
		private void UpdateEquipPlayerClassMask()
		{
		}
		
		/// <summary>
		/// Computed only while the mask equals the sentinel exactly. If the row is missing, the
		/// sentinel stays, so the lookup repeats next call and 8 is returned. Otherwise bit 3 is
		/// cleared and bit i is set for each class whose model column is non-empty: Knight and
		/// Wizard give 1 + 4 = 5.
		/// </summary>
		public virtual uint GetEquipPlayerClassMask()
		{
			if (this.m_equipPlayerClassMask == s_invalidEquipPlayerClassMask)
			{
				engine.asset.RxAssetCSV itemTable = game.asset.RxGlobalAssets.s_itemCSV;
				if (itemTable.RowExists(this.GetBaseDefinition()))
				{
					this.m_equipPlayerClassMask &= ~s_invalidEquipPlayerClassMask;
					for (uint i = 0u; i < 3u; i++)
					{
						string modelId = itemTable.GetMappedString(s_playerClassToModelColumnMap[i], this.GetBaseDefinition());
						if (modelId != null && _root.String.get_length(modelId) > 0)
						{
							this.m_equipPlayerClassMask |= (uint)((int)1 << (int)i);
						}
					}
				}
			}
			return this.m_equipPlayerClassMask;
		}
		
		/// <summary>
		/// Class indices of 3 or more are always refused. A fake item accepts any valid class
		/// without consulting the mask.
		/// </summary>
		public virtual bool EquippableByPlayerClass(uint playerClass)
		{
			return playerClass < 3u && (this.IsFake() || (this.GetEquipPlayerClassMask() & ((uint)((int)1 << (int)playerClass))) != 0);
		}
		
		/// <summary>
		/// Toggles bit 4 only; the class and sentinel bits are untouched.
		/// </summary>
		public virtual void SetFake(bool isFake)
		{
			if (isFake)
			{
				this.m_equipPlayerClassMask |= s_fakeEquipPlayerClassMask;
			}
			else
			{
				this.m_equipPlayerClassMask &= ~s_fakeEquipPlayerClassMask;
			}
		}
		
		public virtual bool IsFake()
		{
			return (this.m_equipPlayerClassMask & s_fakeEquipPlayerClassMask) != 0u;
		}
		
		/// <summary>
		/// Returns the "kind" column of the item's row.
		/// </summary>
		public virtual string GetKind()
		{
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("kind", this.GetBaseDefinition());
		}
		
		/// <summary>
		/// Declaring GetType with no parameters hides Object.GetType, so calls to GetType in this
		/// class return the item type text. The dynamic descriptor's identifier wins; a missing
		/// name gives an empty string.
		/// </summary>
		public virtual string GetType()
		{
			if (this.m_dynamicTypeInfo != null)
			{
				return this.m_dynamicTypeInfo.typeIdentifier;
			}
			string baseDefinition = this.GetBaseDefinition();
			if (baseDefinition == null)
			{
				return string.Empty;
			}
			return game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("type", baseDefinition);
		}
		
		/// <summary>
		/// Stores the result of CloneItemDescription in place of the old description, then rebuilds
		/// the dynamic type info from the new full name.
		/// </summary>
		public virtual void UpdateFromDescription(game.messages.inventory.RxInventory_ItemDescription desc)
		{
			this.m_desc = game.inventory.RxInventoryUtils.CloneItemDescription(desc);
			this.UpdateEquipPlayerClassMask();
			this.UpdateDynamicTypeInfo();
		}
		
		/// <summary>
		/// The gukey is the key this record is stored under in RxNetIDManager.
		/// </summary>
		public virtual uint GetNetId()
		{
			return this.m_desc.gukey;
		}
		
		/// <summary>
		/// True if either the random or the custom attribute vector has entries.
		/// </summary>
		public virtual bool HasStats()
		{
			return this.m_desc.staticInfo.attributeNames.length > 0 || this.m_desc.staticInfo.customAttributeNames.length != 0;
		}
		
		/// <summary>
		/// A null result makes GetType fall back to the item table and lets IsDynamicOrRandomItem
		/// test the name.
		/// </summary>
		public virtual void UpdateDynamicTypeInfo()
		{
			this.m_dynamicTypeInfo = game.inventory.RxDynamicItemDescriptor.FromItemString(this.m_desc.summaryInfo.fullName);
		}
		
		/// <summary>
		/// An id of 0 returns null. A registered object is cast, so a non-record gives null.
		/// Otherwise, if creation is allowed, a blank record gets the id as its gukey and is
		/// registered, so later calls with that id return it.
		/// </summary>
		public static RxItemRecord GetFromNetId(uint id, bool createIfNotFound = true)
		{
			RxItemRecord itemRecord = null;
			if (id != 0u)
			{
				object obj = RxNetIDManager.instance.Get((int)id);
				if (obj != null)
				{
					itemRecord = (obj as RxItemRecord);
				}
				else if (createIfNotFound)
				{
					itemRecord = new RxItemRecord();
					itemRecord.m_desc.gukey = id;
					RxNetIDManager.instance.Set((int)id, itemRecord);
				}
			}
			return itemRecord;
		}
	}
}
