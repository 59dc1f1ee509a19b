/*
 * Builds a list view over one inventory for UI lists, reading slots straight from the inventory
 * when no filter or sort is set and from a private filtered vector otherwise. Filter() rebuilds
 * that vector in up to two passes, over the inventory and then optionally over the local player's
 * equipment inventory. Each item is classified through item and socket property CSV tables, then
 * the vector is sorted by the chosen comparator. Listeners learn of a rebuild through a
 * sourceFiltered event. Readers such as GetItemAt and GetLength must see the same mode, so both
 * check m_filter and m_sort the same way.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using flash.events;
using flash.utils;
using game.actor;
using game.asset;
using game.data;
using game.inventory;
using game.network;
using game.ui.data;
using game.ui.events;
using engine.core;
using engine.math;

namespace game.ui.data
{
	/// <summary>
	/// Implements RxIDataCollection for list controls and extends EventDispatcher so it can send
	/// itemRemoved and sourceFiltered events.
	/// </summary>
	public class RxInventoryCollection : EventDispatcher, RxIDataCollection
	{
		/// <summary>
		/// Backing inventory. When it is null, GetLength returns 0, so every index lookup fails its
		/// range check and yields null.
		/// </summary>
		private RxInventory m_inventory;
		/// <summary>
		/// Holds the filtered and sorted records (plus any fake items) and is read only while a
		/// filter or sort mode is set. It starts empty and not fixed-length.
		/// </summary>
		private Vector<RxItemRecord> m_filteredArray;

		/// <summary>
		/// Filter mode codes passed to Filter. Codes without their own branch there keep every item
		/// in the inventory pass.
		/// </summary>
		public const int FILTER_NONE = 0;
		public const int FILTER_WEAPONS = 1;
		public const int FILTER_ARMOR = 2;
		public const int FILTER_RINGS = 3;
		public const int FILTER_CONSUMABLES = 4;
		public const int FILTER_QUALITY = 5;
		public const int FILTER_ENCHANTING_SOCKETING_MAIN = 6;
		public const int FILTER_ENCHANTING_SOCKETING_INGREDIENT = 7;
		public const int FILTER_ENCHANTING_FUSION = 8;
		public const int FILTER_ENCHANTING_EVOLUTION = 9;
		public const int FILTER_ENCHANTING_RETROFIT = 10;
		public const int FILTER_MAIN_EQUIPMENT = 11;
		public const int FILTER_MAIN_CLOTHING = 12;
		public const int FILTER_MAIN_CONSUMABLES = 13;
		public const int FILTER_MAIN_ENCHANTING = 14;
		public const int FILTER_MAIN_OTHER = 15;
		public const int FILTER_MAIN_DRAGONSOUL = 28; //dragongem
		public const int FILTER_FORGE_FUSION_MAIN = 16;
		public const int FILTER_FORGE_FUSION_INGREDIENT = 17;
		public const int FILTER_FORGE_EVOLUTION = 18;
		public const int FILTER_ALL = 19;
		public const int FILTER_NEW = 20;
		public const int FILTER_SKILL_RUNES = 21;
		public const int FILTER_FORGE_FUSION_MAIN_SKILL_RUNES_ONLY = 22;
		public const int FILTER_FORGE_FUSION_INGREDIENT_SKILL_RUNES_ONLY = 23;
		public const int FILTER_FORGE_EVOLUTION_SKILL_RUNES_ONLY = 24;
		public const int FILTER_FORGE_FUSION_MAIN_EQUIPMENT_ONLY = 25;
		public const int FILTER_FORGE_FUSION_INGREDIENT_EQUIPMENT_ONLY = 26;
		public const int FILTER_FORGE_EVOLUTION_EQUIPMENT_ONLY = 27;		

		/// <summary>
		/// Sort mode codes. Every comparator below returns a negative value to place item1 first.
		/// </summary>
		public const int SORT_NONE = 0;
		public const int SORT_IS_EQUIPPED = 1;
		public const int SORT_EXPERIENCE_TO_GRANT = 2;
		public const int SORT_ITEM_LEVEL = 3;
		public const int SORT_ITEM_QUALITY_THEN_LEVEL = 4;
		public const int SORT_IS_MAX_LEVEL = 5;
		public const int SORT_IS_MAX_LEVEL_THEN_QUALITY_THEN_LEVEL = 6;

		private int m_filter;
		private int m_sort;
		/// <summary>
		/// Extra input for the current filter. FILTER_QUALITY casts it to a quality string, and
		/// FILTER_ENCHANTING_SOCKETING_INGREDIENT casts it to the RxItemRecord whose sockets shards
		/// must fit.
		/// </summary>
		private object m_filterContext;

		public RxInventoryCollection (RxInventory inventory)
		{
			m_inventory = inventory;
			m_filteredArray = new Vector<RxItemRecord> (0, false);
		}

		/// <summary>
		/// Index must be in [0, GetLength()). Outside that range the result is null rather than an
		/// exception.
		/// </summary>
		public virtual object GetItemAt(int index)
		{
			if (index < 0 || index >= this.GetLength())
			{
				return null;
			}
			else
			{
				// Same mode test as GetLength, so the range check above and the read below always
				// use the same source.
				if (m_filter !=  FILTER_NONE || m_sort != SORT_NONE)
				{
					return m_filteredArray[index];
				}
				else
				{
					return m_inventory.GetItemAtIndex (index);
				}
			}
		}
		
		/// <summary>
		/// Linear scan comparing references through GetItemAt. It returns the first matching
		/// position in the current view, or -1. Unfiltered empty slots are null, so a null argument
		/// matches the first empty slot.
		/// </summary>
		public virtual int GetIndexOfItem(object item)
		{
			int length = this.GetLength();
			for (int i = 0; i < length; i++)
			{
				if (item == this.GetItemAt(i))
				{
					return i;
				}
			}
	
			return -1;
		}
		
		/// <summary>
		/// Returns the first position whose record's base definition equals the given string by
		/// value. Non-record entries are skipped, and -1 means no match.
		/// </summary>
		public virtual int GetFirstIndexOfItemName(string item)
		{
			int length = this.GetLength();
			for (int i = 0; i < length; i++)
			{
				RxItemRecord itemRecord = this.GetItemAt(i) as RxItemRecord;
				if (itemRecord == null)
					continue;
				
				if (itemRecord.GetBaseDefinition() == item)
				{
					return i;
				}
			}
			
			return -1;
		}
		
		public virtual void ReplaceItemAt(int index, object @object)
		{

		}
		
		/// <summary>
		/// Finds the item by reference, then goes through RemoveItemAt. It returns null when the
		/// item is not in the current view.
		/// </summary>
		public virtual object RemoveItem(object item)
		{
			int index = this.GetIndexOfItem(item);
			
			if (index != -1)
			{
				return this.RemoveItemAt(index);
			}
			
			return null;
		}
		
		/// <summary>
		/// This method changes neither the inventory nor the filtered vector. It only reports the
		/// record and index to itemRemoved listeners when any exist, and returns the record, which
		/// is null for an out-of-range index.
		/// </summary>
		public virtual object RemoveItemAt(int index)
		{
			var item = this.GetItemAt(index) as RxItemRecord;
			if (hasEventListener("itemRemoved"))
			{
				var @event = new RxDataProviderEvent("itemRemoved", false, false);
				@event.data = item;
				@event.index = index;
				this.dispatchEvent(@event);
			}
			return item;
		}
		
		/// <summary>
		/// Marks the record as fake and appends it after the filtered results. It is visible only
		/// while a filter or sort mode is set, and it is dropped when Filter clears the vector or
		/// RemoveFakeItems runs.
		/// </summary>
		public virtual void InsertFakeItem(RxItemRecord item)
		{
			item.SetFake(true);

			if (m_filteredArray == null)
				m_filteredArray = new Vector<RxItemRecord>(0, false);
				
			m_filteredArray.push(item);
		}
		
		public virtual void RemoveFakeItems()
		{
			if (m_filteredArray != null)
			{
				// Walks backward so that splicing out index i does not shift any entry not yet
				// visited.
				for (int i = (int)m_filteredArray.length-1; i >= 0; --i)
				{
					if (m_filteredArray[i].IsFake())
						m_filteredArray.splice(i,1);
				}
			}
		}
		
		/// <summary>
		/// Unfiltered, the length is the inventory capacity, so empty slots count and GetItemAt can
		/// return null for them. Filtered, it counts only the records collected by Filter plus fake
		/// items.
		/// </summary>
		public virtual int GetLength()
		{				
			if (m_inventory == null)
				return 0;
			
			if (m_filter != FILTER_NONE || m_sort != SORT_NONE)
			{
				return (int)m_filteredArray.length;
			}
			else
			{
				return m_inventory.GetCapacity ();
			}
		}

		/// <summary>
		/// Rebuilds the view. It clears the vector, stores mode, sort and context, gathers matching
		/// inventory records, then equipped records when allowEquippedItems is true, sorts them,
		/// and notifies listeners. Any fake items are discarded by the clear.
		/// </summary>
		public virtual void Filter(int filterType, object context = null, bool allowEquippedItems = true, int sort = 0)
		{
			// The mode fields are stored before the player check. If no local player is found the
			// method returns with an empty vector and sends no sourceFiltered event.
			m_filteredArray.length = 0;
			m_filter = filterType;
			m_sort = sort;
			m_filterContext = context;

			// The player is also captured by the SORT_IS_EQUIPPED comparator further down.
			RxHeroLocal hero = RxHeroLocal.FindPlayer ();
			
			if (hero == null)
				return;
			
			if (m_inventory != null)
			{
				// The collection pass runs for any real filter, or for FILTER_NONE or FILTER_ALL
				// only when a sort is requested.
				if ((filterType != FILTER_NONE && filterType != FILTER_ALL) || sort != SORT_NONE)
				{
					string compareDefinition;
					string def;
					string type;
					string quality;
					string numSockets;
					
					bool isEquippable = false;
					bool isSummoningStone = false;
					bool isStoneFusion = false;
					bool hasUpgradeProperty = false;
					bool hasEvolutionProperty = false;
					bool isClothing = false;
					bool isDragonGem = false;
					bool isForgeTemplate = false;
					bool isSkillRune = false;
					bool isFusionRune = false;
					
					string levelUpItem;
					string evolvedItem;
					
					bool hasSockets = false;
					bool hasAttachedShards = false;
					bool retrofitExcludesCSV = false;
					
					bool socketShardFilter = false;
					bool attributeFilter = false;
					bool socketShapeFilter = false;
					bool isNew = false;
					bool addItem = false;
					int largestSocketShardPropertyRow;
					string sourceAttribute1 = "none";
					string sourceAttribute2 = "none";
										
					// Iterates over every slot up to capacity, not just occupied ones. Empty slots
					// are skipped below.
					var intBoundary = m_inventory.GetCapacity ();					
					var iBoundary = (uint)intBoundary;
					uint i;
					
					for (i = (uint)0; i < iBoundary; i++)
					{
						// The per-item flags are declared outside the loop, so they are reset here
						// to keep one item's result from carrying into the next.
						socketShardFilter = false;
						attributeFilter = false;
						sourceAttribute1 = "none";
						sourceAttribute2 = "none";
						socketShapeFilter = false;
						hasAttachedShards = false;
						retrofitExcludesCSV = false;
						
						// Records without a base definition cannot be looked up in the CSV tables
						// and are skipped.
						var item = (RxItemRecord)m_inventory.GetItemAtIndex((int)i);
						
						if (item == null || item.GetBaseDefinition() == null)
						{
							continue;
						}
						
						def = item.GetBaseDefinition();
						// All classification comes from the item CSV keyed by base definition.
						// "kind" drives the category filters and "type" drives the RxItemType
						// checks and the shard tests.
						compareDefinition = RxGlobalAssets.s_itemCSV.GetMappedString("kind", def);
						type = RxGlobalAssets.s_itemCSV.GetMappedString("type", def);
						quality = RxGlobalAssets.s_itemCSV.GetMappedString("quality", def);
						numSockets = RxGlobalAssets.s_itemCSV.GetMappedString("numSockets", def);
												
						isEquippable = RxItemType.IsEquippable(type);
						isSummoningStone = RxItemType.IsSummoningStone(type);
						isStoneFusion = RxItemType.IsItemFusionOre(type);
						isClothing = RxItemType.IsClothing(type);
						isDragonGem = RxItemType.IsDragonGem(type);
						isForgeTemplate = RxItemType.IsForgeTemplate(type);
						isSkillRune = RxItemType.IsSkillRune(type);
						isFusionRune = RxItemType.IsFusionRune(type);
						hasSockets = item.GetNumSockets() > 0;
						isNew = item.IsNew();
						
						bool useFusionLogic = false;
						
						addItem = false;
						
						// filter item
						if (m_filter == FILTER_CONSUMABLES)
						{
							addItem = compareDefinition == "consumable";
						}
						else if (m_filter == FILTER_ARMOR)
						{
							addItem = compareDefinition == "armor";
						}
						else if (m_filter == FILTER_RINGS)
						{
							addItem = compareDefinition == "item";
						}
						else if (m_filter == FILTER_WEAPONS)
						{
							addItem = compareDefinition == "main" || compareDefinition == "off";
						}
						else if (m_filter == FILTER_QUALITY)
						{
							addItem = false; // due to control flow, defaults to false if not in list
							// Equippable items pass only on an exact quality match with the
							// context string.
							if (isEquippable && item.GetQuality () == (string)m_filterContext)
								addItem = true;
							
							// Forge templates pass one tier above the context. For example, a
							// context of "good" accepts a template of quality "superior", and
							// "normal" accepts "good".
							if (isForgeTemplate)
							{
								if ((string)m_filterContext == "normal" && item.GetQuality () == "good")
									addItem = true;
								else if ((string)m_filterContext == "good" && item.GetQuality () == "superior")
									addItem = true;
								else if ((string)m_filterContext == "superior" && item.GetQuality () == "epic")
									addItem = true;
								else if ((string)m_filterContext == "epic" && item.GetQuality () == "legendary")
									addItem = true;
							}
						}
						// enchanting mode
						else if (m_filter == FILTER_ENCHANTING_RETROFIT)
						{
							
							// Equippable items except dragon gems are kept, then the listed types
							// are removed even when equippable.
							addItem = isEquippable && !isDragonGem;
								
							//eliminate exclude items
							if( type == "trophy"
							|| type == "crown"
							|| type == "skill_rune"
							|| type == "sprite"
							|| type == "tournament_wisp"
							|| type == "event_wisp"
							|| type == "class_insignia")
							addItem = false;
						}
						else if (m_filter == FILTER_ENCHANTING_SOCKETING_MAIN)
						{
							// filter out non-equipment items
							if (!isEquippable && !isSummoningStone)
							{
								addItem = false;
							}
							else
							{
								// filter out equipment items with zero sockets
								addItem = hasSockets;
							}
						}
						else if (m_filter == FILTER_ENCHANTING_SOCKETING_INGREDIENT)
						{
							// found a shard
							socketShardFilter = type == "shard";
							// Starts true so that, with no context item, the socket shape does not
							// restrict shards.
							socketShapeFilter = true;
							
							if (socketShardFilter)
							{
								largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
					
								if (largestSocketShardPropertyRow <= 0)
								{
									RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
								}

								sourceAttribute1 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1", largestSocketShardPropertyRow);
								sourceAttribute2 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2", largestSocketShardPropertyRow);
				
								// A shard needs at least one stat column other than "none" to be
								// offered. For example, stat1 "none" with stat2 set still passes.
								attributeFilter = sourceAttribute1 != "none" ||
									sourceAttribute2 != "none";
								
								// With a context item, the shard's "shape" must equal the shape of
								// at least one of the context item's sockets. An item with zero
								// sockets therefore accepts no shard.
								if (m_filterContext != null)
								{
									var filterContextItem = (RxItemRecord)m_filterContext;
									var compareSocketShape = RxGlobalAssets.s_socketPropertiesCSV.GetColString("shape", largestSocketShardPropertyRow);
									socketShapeFilter = false;
									
									for (uint k = 0; k < filterContextItem.GetNumSockets() ; k++)
									{
										string socketShape = filterContextItem.GetSocketShape((int)k);
										
										if (socketShape == compareSocketShape)
										{
											socketShapeFilter = true;
											break;
										}
									}
								}								
							}
							
							addItem = socketShardFilter
								&& attributeFilter
								&& socketShapeFilter;
						}
						else if (m_filter == FILTER_ENCHANTING_FUSION)
						{
							// Keeps every shard, plus equippable items and summoning stones that
							// have at least one attached shard.
							if (type == "shard")
							{
								socketShardFilter = true;
								largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);

								if (largestSocketShardPropertyRow <= 0)
								{
									RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
								}
								
								string evolvedShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", largestSocketShardPropertyRow);
								string levelUpShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", largestSocketShardPropertyRow);
								
								if ((evolvedShardVal != null) ||
									(evolvedShardVal == null && levelUpShardVal == null))
								{
									retrofitExcludesCSV = true;
								}
							}
							else
							{
								socketShardFilter = false;
							}
							
							if (isEquippable || isSummoningStone)
							{
								hasAttachedShards = (item.GetNumAttachedShards() > 0);
							}
							
							// A shard is kept regardless of attached shards, and a non-shard
							// depends only on hasAttachedShards.
							addItem = socketShardFilter ? true : hasAttachedShards;
						}
						else if (m_filter == FILTER_ENCHANTING_EVOLUTION)
						{
							if (type == "shard")
							{
								socketShardFilter = true;
								largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
								
								if (largestSocketShardPropertyRow <= 0)
								{
									RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
								}
					
								string evolvedShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", largestSocketShardPropertyRow);
								string levelUpShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", largestSocketShardPropertyRow);
								
								if ((evolvedShardVal != null) ||
									(evolvedShardVal == null && levelUpShardVal == null))
								{
									retrofitExcludesCSV = true;
								}
							}
							else
							{
								socketShardFilter = false;
							}
							
							if (isEquippable || isSummoningStone)
							{
								hasAttachedShards = (item.GetNumAttachedShards() > 0);
							}
							
							addItem = socketShardFilter ? true : hasAttachedShards;
						}
						else if (m_filter == FILTER_FORGE_FUSION_MAIN || m_filter == FILTER_FORGE_FUSION_MAIN_EQUIPMENT_ONLY || m_filter == FILTER_FORGE_FUSION_MAIN_SKILL_RUNES_ONLY)
						{
							hasUpgradeProperty = false;
							
							// Only equippable items are considered. The EQUIPMENT_ONLY variant
							// then drops skill runes, and the SKILL_RUNES_ONLY variant keeps
							// nothing but skill runes.
							useFusionLogic = isEquippable;
							
							if (m_filter == FILTER_FORGE_FUSION_MAIN_EQUIPMENT_ONLY)
							{
								if (isSkillRune)
								{
									useFusionLogic = false;
								}
							}
							
							if (m_filter == FILTER_FORGE_FUSION_MAIN_SKILL_RUNES_ONLY)
							{
								if (!isSkillRune)
								{
									useFusionLogic = false;
								}
							}
							
							if (useFusionLogic)
							{
								// An item qualifies only when it has an enhancement row (row above
								// 0) with a non-empty "levelupitem" value.
								var row = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
								
								if (row > 0)
								{
									levelUpItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", row);
									
									if (levelUpItem != null && levelUpItem != string.Empty)
									{
										hasUpgradeProperty = true;
									}
								}
							}
							
							addItem = hasUpgradeProperty;
						}
						else if (m_filter == FILTER_FORGE_FUSION_INGREDIENT || m_filter == FILTER_FORGE_FUSION_INGREDIENT_SKILL_RUNES_ONLY || m_filter == FILTER_FORGE_FUSION_INGREDIENT_EQUIPMENT_ONLY)
						{
							// Ingredients may be equippable items, fusion ores or fusion runes. No
							// CSV upgrade entry is required, unlike the main slot.
							useFusionLogic = isEquippable || isStoneFusion || isFusionRune;
							
							if (m_filter == FILTER_FORGE_FUSION_INGREDIENT_EQUIPMENT_ONLY)
							{
								// EQUIPMENT_ONLY excludes both rune kinds, and SKILL_RUNES_ONLY
								// keeps only skill or fusion runes.
								if (isSkillRune || isFusionRune)
								{
									useFusionLogic = false;
								}
							}
							
							if (m_filter == FILTER_FORGE_FUSION_INGREDIENT_SKILL_RUNES_ONLY)
							{
								if (!isSkillRune && !isFusionRune)
								{
									useFusionLogic = false;
								}
							}
							
							addItem = useFusionLogic;
						}
						else if (m_filter == FILTER_FORGE_EVOLUTION || m_filter == FILTER_FORGE_EVOLUTION_EQUIPMENT_ONLY || m_filter == FILTER_FORGE_EVOLUTION_SKILL_RUNES_ONLY)
						{
							hasEvolutionProperty = false;
							
							useFusionLogic = isEquippable;
							
							if (m_filter == FILTER_FORGE_EVOLUTION_EQUIPMENT_ONLY)
							{
								if (isSkillRune)
								{
									useFusionLogic = false;
								}
							}
							
							if (m_filter == FILTER_FORGE_EVOLUTION_SKILL_RUNES_ONLY)
							{
								if (!isSkillRune)
								{
									useFusionLogic = false;
								}
							}
							
							if (useFusionLogic)
							{
								// Same gate as the fusion main branch, but keyed on a non-empty
								// "evolveditem" value.
								var row1 = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
								
								if (row1 > 0)
								{
									evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", row1);
									
									if (evolvedItem != null && evolvedItem != string.Empty)
									{
										hasEvolutionProperty = true;
									}
								}
							}
							
							addItem = hasEvolutionProperty;
						}
						else if (m_filter == FILTER_MAIN_DRAGONSOUL)
						{
							addItem = isDragonGem;
						}
						else if (m_filter == FILTER_MAIN_EQUIPMENT)
						{
							addItem = isEquippable && !isClothing && !isDragonGem;
						}
						else if (m_filter == FILTER_MAIN_CLOTHING)
						{
							addItem = isClothing;
						}
						else if (m_filter == FILTER_MAIN_CONSUMABLES)
						{
							addItem = compareDefinition == "consumable";
						}
						else if (m_filter == FILTER_MAIN_ENCHANTING)
						{
							// Enchanting materials are shards, or the "enchanting" type with kind
							// "crafting". FILTER_MAIN_OTHER excludes exactly this set.
							addItem = type == "shard" || (type == "enchanting" && compareDefinition == "crafting");
						}
						else if (m_filter == FILTER_MAIN_OTHER)
						{
							// Catch-all tab: not equippable, not consumable and not an enchanting
							// material.
							addItem = !isEquippable && (compareDefinition != "consumable" && !(type == "shard" || (type == "enchanting" && compareDefinition == "crafting")));
						}
						else if (m_filter == FILTER_NEW)
						{
							addItem = isNew;
						}
						else
						{
							// FILTER_NONE and FILTER_ALL reached through a sort,
							// FILTER_SKILL_RUNES, and any unknown code keep every record.
							addItem = true;
						}
						
						if (addItem)
						{
							m_filteredArray.push (item);
						}
					}
					
					// The second pass appends equipped records after all inventory matches, so
					// without a sort they appear at the end of the list.
					if (allowEquippedItems)
					{
						RxEquipmentInventory equipmentInventory = RxInventoryManager.GetLocalPlayerEquipmentInventory ();
						
						if (equipmentInventory != null)
						{
							intBoundary = equipmentInventory.GetCapacity();					
							iBoundary = (uint) intBoundary;
							for (i = (uint)0; i < iBoundary; i++)
							{
								socketShardFilter = false;
								attributeFilter = false;
								sourceAttribute1 = "none";
								sourceAttribute2 = "none";
								socketShapeFilter = false;
								// Everything in the equipment inventory is treated as equippable
								// without the RxItemType check. isSummoningStone, isStoneFusion
								// and the rune flags are not recomputed in this pass.
								isEquippable = true;
								retrofitExcludesCSV = false;
								hasAttachedShards = false;
								addItem = false;
								
								var item = (RxItemRecord)equipmentInventory.GetItemAtIndex((int)i);
								
								if (item == null || item.GetBaseDefinition() == null)
								{
									continue;
								}
								
								def = item.GetBaseDefinition();
								compareDefinition = RxGlobalAssets.s_itemCSV.GetMappedString("kind", def);
								type = RxGlobalAssets.s_itemCSV.GetMappedString("type", def);
								quality = RxGlobalAssets.s_itemCSV.GetMappedString("quality", def);
								numSockets = RxGlobalAssets.s_itemCSV.GetMappedString("numSockets", def);
																	
								hasSockets = item.GetNumSockets() > 0;
								
								isDragonGem = RxItemType.IsDragonGem(type);
								isClothing = RxItemType.IsClothing(type);
								isNew = item.IsNew();
								
								// This pass handles fewer filters than the inventory pass: the
								// weapon, armor, ring and enchanting filters and the main and
								// evolution EQUIPMENT_ONLY and SKILL_RUNES_ONLY forge variants fall
								// through to the final else and add every equipped item.
								if (m_filter == FILTER_ENCHANTING_RETROFIT)
								{
								
									addItem = isEquippable && !isDragonGem;
									
								//eliminate exclude items
								if( type == "trophy"
									|| type == "crown"
									|| type == "skill_rune"
									|| type == "sprite"
									|| type == "tournament_wisp"
									|| type == "event_wisp"
									|| type == "class_insignia")
									addItem = false;
								}
								else if (m_filter == FILTER_ENCHANTING_SOCKETING_MAIN)
								{
									// filter out non-equipment items
									if (!isEquippable && !isSummoningStone)
									{
										addItem = false;
									}
									else
									{
										// filter out equipment items with zero sockets
										addItem = hasSockets;
									}
								}
								else if (m_filter == FILTER_ENCHANTING_SOCKETING_INGREDIENT)
								{
									// found a shard
									socketShardFilter = type == "shard";
									socketShapeFilter = true;
									
									if (socketShardFilter)
									{
										largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
							
										if (largestSocketShardPropertyRow <= 0)
										{
											RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
										}
										
										sourceAttribute1 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat1", largestSocketShardPropertyRow);
										sourceAttribute2 = RxGlobalAssets.s_socketPropertiesCSV.GetColString("stat2", largestSocketShardPropertyRow);
						
										attributeFilter = sourceAttribute1 != "none" ||
											sourceAttribute2 != "none";
										
										if (m_filterContext != null)
										{
											var filterContextItem = (RxItemRecord)m_filterContext;
											var compareSocketShape = RxGlobalAssets.s_socketPropertiesCSV.GetColString("shape", largestSocketShardPropertyRow);
											socketShapeFilter = false;
											
											for (uint k = 0; k < filterContextItem.GetNumSockets() ; k++)
											{
												string socketShape = filterContextItem.GetSocketShape((int)k);
												
												if (socketShape == compareSocketShape)
												{
													socketShapeFilter = true;
													break;
												}
											}
										}								
									}
									
									addItem = socketShardFilter
										&& attributeFilter
										&& socketShapeFilter;
								}
								else if (m_filter == FILTER_ENCHANTING_FUSION)
								{
									if (type == "shard")
									{
										socketShardFilter = true;
										largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
										
										if (largestSocketShardPropertyRow <= 0)
										{
											RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
										}
							
										string evolvedShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", largestSocketShardPropertyRow);
										string levelUpShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", largestSocketShardPropertyRow);
										
										if ((evolvedShardVal != null) ||
											(evolvedShardVal == null && levelUpShardVal == null))
										{
											retrofitExcludesCSV = true;
										}
									}
									else
									{
										socketShardFilter = false;
									}
									
									if (isEquippable || isSummoningStone)
									{
										hasAttachedShards = (item.GetNumAttachedShards() > 0);
									}
									
									addItem = socketShardFilter ? true : hasAttachedShards;
								}
								else if (m_filter == FILTER_ENCHANTING_EVOLUTION)
								{
									if (type == "shard")
									{
										socketShardFilter = true;
										largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
										
										if (largestSocketShardPropertyRow <= 0)
										{
											RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
										}
							
										string evolvedShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", largestSocketShardPropertyRow);
										string levelUpShardVal = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", largestSocketShardPropertyRow);
										
										if ((evolvedShardVal != null) ||
											(evolvedShardVal == null && levelUpShardVal == null))
										{
											retrofitExcludesCSV = true;
										}
									}
									else
									{
										socketShardFilter = false;
									}
									
									if (isEquippable || isSummoningStone)
									{
										hasAttachedShards = (item.GetNumAttachedShards() > 0);
									}
									
									addItem = socketShardFilter ? true : hasAttachedShards;
								}
								else if (m_filter == FILTER_FORGE_FUSION_MAIN)
								{
									hasUpgradeProperty = false;
									
									if (isEquippable)
									{
										var row2 = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
										
										if (row2 > 0)
										{
											levelUpItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", row2);
											if (levelUpItem != null && levelUpItem != string.Empty)
											{
												hasUpgradeProperty = true;
											}
										}
									}
									
									addItem = hasUpgradeProperty;
								}
								else if (m_filter == FILTER_FORGE_FUSION_INGREDIENT || m_filter == FILTER_FORGE_FUSION_INGREDIENT_SKILL_RUNES_ONLY || m_filter == FILTER_FORGE_FUSION_INGREDIENT_EQUIPMENT_ONLY)
								{
									// Equipped items are never offered as fusion ingredients, in
									// any of the three ingredient variants.
									addItem = false;
								}
								else if (m_filter == FILTER_FORGE_EVOLUTION)
								{
									hasEvolutionProperty = false;
									
									if (isEquippable)
									{
										var row3 = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
										
										if (row3 > 0)
										{
											evolvedItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", row3);
											if (evolvedItem != null && evolvedItem != string.Empty)
											{
												hasEvolutionProperty = true;
											}
										}
									}
									
									addItem = hasEvolutionProperty;
								}
								else if (m_filter == FILTER_MAIN_EQUIPMENT)
								{
									// Unlike the inventory pass, dragon gems are not excluded
									// here, only clothing.
									addItem = isEquippable && !isClothing;
								}
								else if (m_filter == FILTER_NEW)
								{
									addItem = isNew;
								}
								else if (m_filter == FILTER_CONSUMABLES || m_filter == FILTER_MAIN_CONSUMABLES)
								{
									addItem = compareDefinition == "consumable";
								}
								else if (m_filter == FILTER_MAIN_CLOTHING)
								{
									addItem = isClothing;
								}
								else if (m_filter == FILTER_MAIN_DRAGONSOUL)
								{
									addItem = isDragonGem;
								}
								else if (m_filter == FILTER_MAIN_OTHER)
								{
									addItem = !isEquippable && (compareDefinition != "consumable" && !(type == "shard" || (type == "enchanting" && compareDefinition == "crafting")));
								}
								else if (m_filter == FILTER_QUALITY)
								{
									// Equipped forge templates get no one-tier-up rule here, only
									// the exact quality match.
									addItem = isEquippable && item.GetQuality () == (string)m_filterContext;
								}
								else
								{
									addItem = true;
								}
								
								if (addItem)
								{
									m_filteredArray.push (item);
								}
							}
						}
					}
				}
			}
			
			// Sorting applies to the whole vector, including equipped records and fake items
			// appended before this call.
			switch (sort)
			{
				case SORT_NONE:
					break;
				case SORT_IS_EQUIPPED:
					// Equipped records first. Each comparison looks both items up by net id in the
					// player's equipment inventory, and ties return 0.
					m_filteredArray.sort (new Func<RxItemRecord, RxItemRecord, int>(delegate(RxItemRecord item1, RxItemRecord item2)
					{
						RxInventory inventory = hero.GetEquipmentInventory ();
						bool item1IsEquipped = inventory.GetItemWithId (item1.GetNetId ()) != null;
						bool item2IsEquipped = inventory.GetItemWithId (item2.GetNetId ()) != null;
						
						if (item1IsEquipped && !item2IsEquipped)
						{
							return -1;
						}
						else if (!item1IsEquipped && item2IsEquipped)
						{
							return 1;
						}
						else
						{
							return 0;
						}
					}));
					break;
				case SORT_EXPERIENCE_TO_GRANT:
					m_filteredArray.sort (new Func<RxItemRecord, RxItemRecord, int>(ShardExperienceToGrantComparator));
					break;
				case SORT_ITEM_LEVEL:
					// Descending level. For example, levels 5 and 12 give 12 - 5 = 7, which is
					// positive, so the level 12 item comes first.
					m_filteredArray.sort (new Func<RxItemRecord, RxItemRecord, int>(delegate(RxItemRecord item1, RxItemRecord item2)
					{
						// sort highest level to lowest level
						return item2.GetItemLevel() - item1.GetItemLevel();
					}));
					break;
				case SORT_ITEM_QUALITY_THEN_LEVEL:
					m_filteredArray.sort (new Func<RxItemRecord, RxItemRecord, int>(delegate(RxItemRecord item1, RxItemRecord item2)
					{
						// sort by best quality first
						int qualityOrder = RxInventoryUtils.GetOrdinalForQualityIdentifier(item2.GetQuality()) - RxInventoryUtils.GetOrdinalForQualityIdentifier(item1.GetQuality());
						if (qualityOrder != 0)
						{
							return qualityOrder;
						}
						
						// then sort highest level to lowest level
						return item2.GetItemLevel() - item1.GetItemLevel();
					}));
					break;
				case SORT_IS_MAX_LEVEL:
					// Items for which GetIsShardMaxLevel returns true, meaning a non-null
					// levelupshard entry exists, go before the others. Ties return 0.
					m_filteredArray.sort (new Func<RxItemRecord, RxItemRecord, int>(delegate(RxItemRecord item1, RxItemRecord item2)
					{
						// sort items that can be leveled up before items that can't be leveled up
						bool item1IsMaxLevel = GetIsShardMaxLevel(item1);
						bool item2IsMaxLevel = GetIsShardMaxLevel(item2);
						if (item1IsMaxLevel && !item2IsMaxLevel)
						{
							return -1;
						}
						else if (!item1IsMaxLevel && item2IsMaxLevel)
						{
							return 1;
						}
						else
						{
							return 0;
						}
					}));
					break;
				case SORT_IS_MAX_LEVEL_THEN_QUALITY_THEN_LEVEL:
					// Three keys in order: the GetIsShardMaxLevel result first, then higher
					// quality ordinal, then higher item level.
					m_filteredArray.sort (new Func<RxItemRecord, RxItemRecord, int>(delegate(RxItemRecord item1, RxItemRecord item2)
					{
						// sort items that can be leveled up before items that can't be leveled up
						bool item1IsMaxLevel = GetIsShardMaxLevel(item1);
						bool item2IsMaxLevel = GetIsShardMaxLevel(item2);
						if (item1IsMaxLevel && !item2IsMaxLevel)
						{
							return -1;
						}
						else if (!item1IsMaxLevel && item2IsMaxLevel)
						{
							return 1;
						}
												
						// sort by best quality first
						int qualityOrder = RxInventoryUtils.GetOrdinalForQualityIdentifier(item2.GetQuality()) - RxInventoryUtils.GetOrdinalForQualityIdentifier(item1.GetQuality());
						if (qualityOrder != 0)
						{
							return qualityOrder;
						}
						
						// then sort highest level to lowest level
						return item2.GetItemLevel() - item1.GetItemLevel();
					}));
					break;
			}
			
			// Sent after filling and sorting, so listeners read the finished view. It is skipped
			// on the early return when no player exists.
			if (this.hasEventListener("sourceFiltered"))
			{
				var @event = new RxDataProviderEvent("sourceFiltered", false, false);
				this.dispatchEvent(@event);
			}
		}
		
		/// <summary>
		/// Orders records by descending experience to grant. For example, 40 and 100 give 100 - 40
		/// = 60, so the 100 record comes first.
		/// </summary>
		private int ShardExperienceToGrantComparator(RxItemRecord item1, RxItemRecord item2)
		{
			int item1gainsExperience = GetShardExperienceToGrant(item1);
			int item2gainsExperience = GetShardExperienceToGrant(item2);
			
			return item2gainsExperience - item1gainsExperience;
		}
		
		/// <summary>
		/// For a shard, the value is its own "experiencetogrant" column. For other items it is the
		/// largest value among the shards in their sockets, and 0 when no socket holds a shard.
		/// </summary>
		private int GetShardExperienceToGrant(RxItemRecord item)
		{
			bool isShardType = item.IsShardType();
			
			string def = item.GetBaseDefinition();
			
			int experienceToGrant = 0;
			
			int largestSocketShardPropertyRow = 0;
			
			// is a source type shard
			if (isShardType)
			{
				largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
				
				if (largestSocketShardPropertyRow <= 0)
				{
					RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
				}
				
				// A row at or below 0 only logs a warning. The column is still read from that row
				// and converted with PSConverter.ToInt.
				experienceToGrant = PSConverter.ToInt(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", largestSocketShardPropertyRow));
			}
			// loop sockets
			else
			{				
				// Iterates over the socket attribute count, not GetNumSockets, reading the shard
				// name held in each slot.
				for (int i = 0, length = item.GetNumSocketAttributes(); i < length; ++i)
				{
					string socketShardName = item.GetSocketShardName(i);
					
					if (socketShardName == null)
						continue;

					// Null and empty names mean an empty socket and add nothing.
					if (socketShardName.Length > 0)
					{
						int socketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(socketShardName);
						
						if (socketShardPropertyRow <= 0)
						{
							RxLog.Warning("invalid shard socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName", "socketShardIndex", "socketShardName", "socketShardRow"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def, ("n_" + i), socketShardName, ("n_" + socketShardPropertyRow)}));
						}
							
						int shardExperienceToGrant = PSConverter.ToInt(RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", socketShardPropertyRow));
						
						// Keeps the running maximum. For example, sockets granting 30 and 50 give
						// 50, not 80.
						experienceToGrant = RxMath.MaxInt(experienceToGrant, shardExperienceToGrant);
					}
				}
			}
			
			return experienceToGrant;
		}
		
		/// <summary>
		/// Returns true when the shard, or any shard in the item's sockets, has a non-null
		/// "levelupshard" entry. Rows at or below 0 count as false after logging a warning.
		/// </summary>
		private bool GetIsShardMaxLevel(RxItemRecord item)
		{
			bool isMaxLevel = false;
			
			bool isShardType = item.IsShardType();
			
			string def = item.GetBaseDefinition();
			
			int largestSocketShardPropertyRow = 0;
			
			// is a source type shard
			if (isShardType)
			{
				largestSocketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(def);
				
				if (largestSocketShardPropertyRow <= 0)
				{
					RxLog.Warning("invalid socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def}));
				}
				else
				{
					isMaxLevel = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", largestSocketShardPropertyRow) != null;
				}
			}
			// loop sockets
			else
			{				
				for (int i = 0, length = item.GetNumSocketAttributes(); i < length; ++i)
				{
					string socketShardName = item.GetSocketShardName(i);
					
					if (socketShardName == null)
						continue;

					if (socketShardName.Length > 0)
					{
						int socketShardPropertyRow = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(socketShardName);
						
						bool socketIsMaxLevel = false;
						
						if (socketShardPropertyRow <= 0)
						{
							RxLog.Warning("invalid shard socket property row", Object_fn.Object(new string[]{"filter", "propertyRow", "itemName", "socketShardIndex", "socketShardName", "socketShardRow"}, new object[]{"n_" + m_filter, "n_" + largestSocketShardPropertyRow, def, ("n_" + i), socketShardName, ("n_" + socketShardPropertyRow)}));
						}
						else
						{
							socketIsMaxLevel = RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketShardPropertyRow) != null;
						}
						
						// An OR across sockets, so a single qualifying socket shard makes the
						// whole item true.
						isMaxLevel = isMaxLevel || socketIsMaxLevel;
					}
				}
			}
			
			return isMaxLevel;
		}
	}
}
