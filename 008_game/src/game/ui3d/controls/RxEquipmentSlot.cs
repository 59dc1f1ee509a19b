/*
 * Draws one item cell (inventory, vault, equipment or reward) as a clickable button and keeps its
 * overlays, enabled look, highlight, tooltips and drag behavior in step with the current item
 * record. SetData is the hub: it turns incoming data into an RxItemRecord, may first request
 * preview data from the inventory service and re-enter itself from the response callbacks, then
 * refreshes overlays, tooltip setup, enabled state and highlight in that order. Owner-chosen
 * config bits and item-derived state bits drive most display choices. Tooltips, comparison
 * tooltips, the tooltip panel and the unlock-chest dialog live in static fields, so all slots
 * share one of each at a time.
 */
using _root;
using game.ui3d.graphics.utils;
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.asset;
using game.scene;
using game.network;
using game.ui;
using game.ui.utils;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.controls;
using engine.tween;
using game.actor;
using game.ui3d.dialogs;
using game.store;
using game.inventory;
using game.messages.inventory;
using game.crafting;
using game.ui3d.inventory;
using game.ui3d.panels;
using flash.events;
using game.mission;
using game.ui3d.enchanting;
using game.ui3d.forge;
using game.battlepets;
namespace game.ui3d.controls{
	/// <summary>
	/// Skin parts are cached by name as the XFL symbol is built, so any cached part field can be
	/// null and every use of one is guarded.
	/// </summary>
	public class RxEquipmentSlot : RxButton
	{
		/// <summary>
		/// Pixel size at or above which the large inventory image is used; ShouldUseLargeItemIcons
		/// tests either icon dimension against it and UpdateBounds tests the laid-out icon width.
		/// </summary>
		private const int LARGE_ICON_SIZE_THRESHOLD = 96;
		
		// Config flags
		public const int CONFIG_HIDE_STAT_ICON = 1;
		/// <summary>
		/// Config values are single powers of two and combine with bitwise OR; for example, passing
		/// 1 | 2 = 3 hides the stat icon and shows the dirty indicator.
		/// </summary>
		public const int CONFIG_SHOW_DIRTY_INDICATOR = 2;
		public const int CONFIG_DISABLE_LOCK_STATES = 4;
		public const int CONFIG_DISABLE_ROLL_OVER_HIGHLIGHT = 8;
		public const int CONFIG_HIDE_BACKGROUND_WHEN_EMPTY = 16;
		public const int CONFIG_DISABLE_UNIDENTIFIED_STATE = 32;
		public const int CONFIG_ENABLE_DRAG_EVENTS = 64;
		public const int CONFIG_ENABLE_NEW_HIGHLIGHT = 128;
		public const int CONFIG_AUTO_UPDATE_XFL_SYMBOL = 256;
		public const int CONFIG_AUTO_SHOW_CONTEXTUAL_UI = 512;
		public const int CONFIG_USE_SHORTHAND_QUANTITY = 1024;
		public const int CONFIG_HIDE_QUANTITY_LABEL = 2048;
		public const int CONFIG_BLACK_AND_WHITE_ICON = 4096;
		public const int CONFIG_NO_MORE_DARK_ICON = 8192;
		public const int CONFIG_AUTO_SHOW_TOOLTIP = 16384;
		public const int CONFIG_SHOW_TOOLTIP_COMPARISONS = 32768;
		public const int CONFIG_INVENTORY_ITEM = 65536;
		public const int CONFIG_USE_LARGER_CURRENCY_SLOTS = 131072;
		public const int CONFIG_SHOW_EQUIPPED_HEADER = 262144;
		// Flags the buff panel sets: the inspect tooltip is the auto-shown tooltip; the lock
		// background and item mouse-children flags take the next bits.
		public const int EQUIPMENT_SLOT_FLAG_ENABLE_INSPECT_TOOLTIP = CONFIG_AUTO_SHOW_TOOLTIP;
		/// <summary>
		/// These take bits 19 to 21 (524288, 1048576, 2097152), directly above the highest CONFIG
		/// value 262144 (bit 18), so all of them fit in the same flags word without colliding.
		/// </summary>
		public const int EQUIPMENT_SLOT_FLAG_APPLY_LOCK_BG = 524288;
		public const int EQUIPMENT_SLOT_FLAG_DISABLE_ITEM_MOUSE_CHILDREN = 1048576;
		public const int EQUIPMENT_SLOT_FLAG_APPLY_LOCK_BG_MASK = 2097152;

		// Highlight conditions
		public const int HIGHLIGHT_CONDITION_UNSET = -1;
		/// <summary>
		/// Highlight conditions are plain values, not bits: only one is active at a time, and UNSET
		/// (-1) means the slot is enabled exactly when it holds an item.
		/// </summary>
		public const int HIGHLIGHT_CONDITION_ALL = 0;
		public const int HIGHLIGHT_CONDITION_IDENTIFY = 1;
		public const int HIGHLIGHT_CONDITION_SELL = 2;
		public const int HIGHLIGHT_CONDITION_EQUIP = 3;
		public const int HIGHLIGHT_CONDITION_FORGE = 4;
		public const int HIGHLIGHT_CONDITION_NONE = 5;
		public const int HIGHLIGHT_CONDITION_NOT_MARKED_FOR_CRAFT = 6;
		
		// Slot state flags
		// Note: Since an element can have both a flag (from the element class) and (potentially) a state (from the control system), 
		// care should be taken to ensure that no flag overlaps with any value in RxControlStateType, which can typically be added to the state by the parent class at any time.
		protected const uint STATE_FLAG_DIRTY = 0x0001;
		/// <summary>
		/// These bits are set and cleared through SetStateFlag and wiped by ClearStateFlags when
		/// the slot leaves the stage; DRAG_TARGET marks the slot whose own item is being dragged.
		/// </summary>
		protected const uint STATE_FLAG_DRAG_TARGET = 0x0002;
		protected const uint STATE_FLAG_CLASS_LOCKED = 0x0004; // Class lock (appears over icon)
		protected const uint STATE_FLAG_LEVEL_LOCKED = 0x0008; // Level lock (appears over icon)
		protected const uint STATE_FLAG_UNIDENTIFIED = 0x0010; // Item is random type
		
		/// <summary>
		/// Shared by all slots: one comparison tooltip per index, grown on demand and set back to
		/// null whenever any slot hides its tooltip.
		/// </summary>
		private static Vector<RxEquipmentTooltip> s_compareTooltips;
		/// <summary>
		/// The single equipment tooltip panel, created lazily when the "useEquipmentTooltipPanel"
		/// launch parameter is on; while it exists GetTooltip returns it instead of the slot's own
		/// tooltip.
		/// </summary>
		private static RxEquipmentTooltipPanel s_tooltipPanel;
		
		/// <summary>
		/// Owner-chosen bits, changed only by the constructor, ConfigureFlags and SetConfigFlag.
		/// </summary>
		protected uint m_configFlags;
		protected uint m_stateFlags;
		
		// Data
		protected int m_inventoryType = 0;
		protected int m_highlightCondition = HIGHLIGHT_CONDITION_UNSET;
		/// <summary>
		/// Class value handed to the inventory image lookup when building icon URLs; this class
		/// only stores and passes it on.
		/// </summary>
		protected uint m_displayAsPlayerClass = 3;
		protected object m_highlightContext;
		protected RxItemRecord m_itemRecord;
		/// <summary>
		/// Set once preview or loot-table data has been merged into the record; SetData checks it
		/// so the same preview is not requested again, and ResetData clears it.
		/// </summary>
		protected bool m_hasPreviewInfo = false;
		/// <summary>
		/// -1 makes GetHero use the local hero; any other value is looked up with
		/// RxHero.FindPlayerByIndex.
		/// </summary>
		protected int m_playerIndex = -1;
		/// <summary>
		/// Countdown of chest preview answers still expected; set from the item set's item count
		/// and decremented in OnChestItemPreviewResponse.
		/// </summary>
		protected int m_previewRequests = 0;
		protected string m_previewContext = string.Empty;
		
		protected RxTextLabel m_unidentifiedLabel;
		protected bool m_useLargeIconSize = false;
		/// <summary>
		/// When true, UpdateBounds positions and sizes every skin part from the slot's own width
		/// and height.
		/// </summary>
		protected bool m_autoLayout = false;
		
		/// <summary>
		/// Inset in pixels between the slot edge and its background, recomputed on each auto-layout
		/// pass.
		/// </summary>
		protected int m_framePadding;
		protected bool m_animatingShine = false;

		/// <summary>
		/// Lets SetData append "Phone" to the automatically chosen symbol name on phones; see
		/// GetXFLSymbolNameForItemName.
		/// </summary>
		protected bool m_useLargerSlotForAutoXFLSymbol = true;
		protected bool m_tryToUsePreviewItemForTooltip = false;
		/// <summary>
		/// When false, tooltips use the plain button behavior and the shared slot tooltip,
		/// comparisons and panel are bypassed.
		/// </summary>
		protected bool m_useEquipmentTooltip = true;
		
		/// <summary>
		/// Marks slots in the player's own inventory; a lockbox or chest clicked in such a slot
		/// while the inventory panel shows its "stash" view shows a tooltip instead of a dialog.
		/// </summary>
		protected bool m_isInventorySlot;

		protected RxBitmap m_qualityBanner;
		protected RxBitmap m_betterStatIcon;
		protected RxBitmap m_appearanceIcon;
		protected RxBitmap m_battlePetsEvolutionResourceIcon;
		protected RxBitmap m_newHighlight;
		protected RxTextLabel m_quantityLabel;
		protected RxBitmap m_levelLockIcon;
		protected RxBitmap m_classLockIcon;
		protected RxUI3DElement m_iconContainer;
		protected RxBitmap m_frame;
		protected RxBitmap m_itemSetFrame;
		protected RxUI3DElement m_lockboxFlare;
		
		/// <summary>
		/// Burst parts in the order the skin adds them; EndShineAnimation stops their tweens and
		/// hides them, and UpdateBounds centers them.
		/// </summary>
		protected Vector<RxBitmap> m_shineImages;
		
		public RxEquipmentSlot(string xflFileName = null, string symbolName = null, uint flags = 0) : base(xflFileName, symbolName)
		{
			// Default skin file and symbol handed to the base class for this slot type.
			m_defaultXFLFileName = "globals";
			m_defaultXFLSymbolName = "inventory/inventorySlot";
			
			m_configFlags = flags;
			
			// Slots disabled by a highlight condition or a drag show no tooltip on hover.
			m_autoShowTooltipWhenDisabled = false;
		}
		
		/// <summary>
		/// Currency and experience names get their own symbol, with "_lg" when big currency slots
		/// are requested; other names get the reward or inventory slot symbol. "Phone" is appended
		/// last, but never to the plain inventory slot. Example: ("gold", true, true, true) yields
		/// "inventory/goldSlot_lgPhone", while any other name with isRewardSlot false yields
		/// "inventory/inventorySlot" even with useLargerSymbols true.
		/// </summary>
		private static string GetXFLSymbolNameForItemName(string itemName, bool isRewardSlot = true, bool useLargerSymbols = false, bool useBigCurrencySlots = false)
		{
			string symbolName = null;
			switch (itemName)
			{
			case "gold":
			case "scalingGold":
				symbolName = "inventory/goldSlot";
				if (useBigCurrencySlots)
				{
					symbolName += "_lg";
				}
				break;
			case "platinum":
				symbolName = "inventory/gemSlot";
				if (useBigCurrencySlots)
				{
					symbolName += "_lg";
				}
				break;
			case "special_experience":
			case "special_scalingExperience":
				symbolName = "inventory/xpSlot";
				if (useBigCurrencySlots)
				{
					symbolName += "_lg";
				}
				break;
			default:
				if (isRewardSlot)
				{
					symbolName = "inventory/rewardSlot";
				}
				else
				{
					symbolName = "inventory/inventorySlot";
					useLargerSymbols = false;
				}
				break;
			}
			if (useLargerSymbols)
			{
				symbolName += "Phone";
			}
			return symbolName;
		}
		
		/**
     * The XFL-specific fields in the contents of the subclass.
     *
     * Subclasses should override this function to make sure 
     * they have cached the XFL fields required for configuration.
     */
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "frame")
			{
				m_frame = element as RxBitmap;
			}
			else if (name == "itemSetFrame")
			{
				m_itemSetFrame = element as RxBitmap;
				// The set frame replaces the normal frame only for items in a set, so it starts
				// hidden.
				m_itemSetFrame.visible = false;
			}
			else if (name == "iconContainer")
			{
				m_iconContainer = element;
				
				// Disable touches on icon container
				m_iconContainer.mouseChildren = false;
				m_iconContainer.mouseEnabled = false;
			}
			else if (name == "qualityBanner")
			{
				m_qualityBanner = element as RxBitmap;
			}
			else if (name == "betterStatIcon")
			{
				m_betterStatIcon = element as RxBitmap;
				m_betterStatIcon.visible = false;
				// includeInBounds false keeps this overlay, which is placed at the content edge,
				// from enlarging the slot's measured bounds.
				m_betterStatIcon.includeInBounds = false;
			}
			else if (name == "appearanceIcon")
			{
				m_appearanceIcon = element as RxBitmap;
				m_appearanceIcon.visible = false;
			}
			else if (name == "clawIcon")
			{
				m_battlePetsEvolutionResourceIcon = element as RxBitmap;
				m_battlePetsEvolutionResourceIcon.visible = false;
			}
			else if (name == "quantityLabel")
			{
				m_quantityLabel = element as RxTextLabel;
				m_quantityLabel.visible = false;
				// Like the stat icon, the quantity label is left out of bounds so its text width
				// never changes the slot size.
				m_quantityLabel.includeInBounds = false;
			}
			else if (name == "newHighlight")
			{
				m_newHighlight = element as RxBitmap;
				m_newHighlight.includeInBounds = false;
			}
			else if (name == "levelLockIcon")
			{
				m_levelLockIcon = element as RxBitmap;
				m_levelLockIcon.visible = false;
			}
			else if (name == "classLockIcon")
			{
				m_classLockIcon = element as RxBitmap;
				m_classLockIcon.visible = false;
			}
			else if (name == "lockboxFlares")
			{
				m_lockboxFlare = element;
				m_lockboxFlare.visible = false;
			}
			else if (name == "unidentifiedLabel")
			{
				m_unidentifiedLabel = element as RxTextLabel;
				m_unidentifiedLabel.visible = false;
			}
			else if (name == "burst1" || name == "burst2" || name == "burst3")
			{
				// The three burst parts share one list, created when the first burst arrives.
				if (m_shineImages == null)
				{
					m_shineImages = new Vector<RxBitmap>();
				}
				m_shineImages.push(element as RxBitmap);
				element.visible = false;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		protected override void CleanUpSkinParts()
		{
			// Clears the part references cached in OnSkinPartAdded after the base class releases
			// the skin, so a rebuilt skin does not keep using the previous parts.
			base.CleanUpSkinParts();
			
			m_frame = null;
			m_itemSetFrame = null;
			m_iconContainer = null;
			m_qualityBanner = null;
			m_betterStatIcon = null;
			m_quantityLabel = null;
			m_newHighlight = null;
			m_levelLockIcon = null;
			m_classLockIcon = null;
			m_lockboxFlare = null;
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// On success the icon scales around its center and stays hidden until data is applied;
			// SetData then re-applies any record given before the skin existed.
			if (success)
			{
				if (m_icon != null)
				{
					// UpdateBounds places the icon at half the content size because of this center
					// transform, and the collected animation scales it in place.
					m_icon.transformCenter = "center";
					m_icon.visible = false;
				}
				
				// Set initial data
				SetData(m_itemRecord);
			}
		}
		
		/**
		 * Configures how item slots are displayed using the combination of RxEquipmentSlot.CONFIG_HIDE_STAT_ICON and RxEquipmentSlot.CONFIG_SHOW_DIRTY_INDICATOR.
		 */
		public virtual void ConfigureFlags(uint flags)
		{
			// Replaces all bits and re-runs SetData so overlays match; before children exist the
			// new bits simply take effect in OnChildrenCreated.
			m_configFlags = flags;
			if (m_childrenCreated)
			{
				SetData(m_itemRecord);
			}
		}
		
		/// <summary>
		/// Changes one bit without redrawing; callers needing the change shown must follow with
		/// SetData or ConfigureFlags. Example: enabling 64 on flags 3 gives 67.
		/// </summary>
		public virtual void SetConfigFlag(uint flag, bool enabled)
		{
			if (enabled)
			{
				m_configFlags |= flag;
			}
			else
			{
				m_configFlags &= ~flag;
			}
		}
		
		protected virtual bool IsConfigFlagSet(uint flag)
		{
			return (m_configFlags & flag) != 0;
		}
		
		public virtual void SetShowCompareTooltips(bool value)
		{
			SetConfigFlag(CONFIG_SHOW_TOOLTIP_COMPARISONS, value);
		}
		
		public virtual void SetInventoryType(int type)
		{
			m_inventoryType = type;
		}
		
		public virtual int GetInventoryType()
		{
			return m_inventoryType;
		}
		
		public virtual void SetIsInventorySlot(bool value)
		{
			m_isInventorySlot = value;
		}
		
		public virtual void SetPlayerIndex(int index)
		{
			m_playerIndex = index;
		}
		
		public virtual void SetDisplayIconForClass(uint playerClass)
		{
			m_displayAsPlayerClass = playerClass;
		}
		
		public virtual uint GetClassForDisplayIcon()
		{
			return m_displayAsPlayerClass;
		}
		
		public virtual void SetUseLargeItemIcons(bool value)
		{
			// The image is reloaded only when the value changes and the icon already has a URL; an
			// icon not yet loaded picks up the size in the next UpdateDisplayForItemRecord.
			bool change = (value != m_useLargeIconSize);
			m_useLargeIconSize = value;
			if (change && m_itemRecord != null && m_icon != null && m_icon.GetUrl() != null)
			{
				m_icon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(m_itemRecord.GetBaseDefinition(), ShouldUseLargeItemIcons(), m_displayAsPlayerClass), false);
			}
		}

		/// <summary>
		/// Large images are used when requested, for every vanity skin, or when the icon is at
		/// least 96 pixels in either direction; a 100x60 icon qualifies, an 80x95 one does not.
		/// </summary>
		protected virtual bool ShouldUseLargeItemIcons()
		{
			if (m_useLargeIconSize || (m_itemRecord != null && m_itemRecord.IsVanitySkin()))
			{
				return true;
			}
			
			if (m_icon != null)
			{
				if (m_icon.width >= LARGE_ICON_SIZE_THRESHOLD || m_icon.height >= LARGE_ICON_SIZE_THRESHOLD)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public virtual void SetUseLargerXFLSymbolsOnPhone(bool value)
		{
			m_useLargerSlotForAutoXFLSymbol = value;
		}
		
		public virtual void SetHighlightCondition(int condition, object context = null)
		{
			m_highlightCondition = condition;
			// The context is kept only with a real condition; for FORGE it must supply the
			// "inputItemN" entries read in ItemSatisfiesHighlightCondition.
			m_highlightContext = condition != HIGHLIGHT_CONDITION_UNSET ? context : null;
			UpdateEnabledState();
		}

		public virtual void PlayNewAnimation()
		{
			if (m_itemRecord != null)
			{
				if (m_itemRecord.IsNew())
				{
					// No animation
				}
			}
		}

		public virtual void PlayShineAnimation()
		{
		}
		
		public virtual void EndShineAnimation()
		{
			// Before the skin exists there are no bursts to stop, so the call is queued through
			// AddInternalInitCallback and repeated once children are created.
			if (m_childrenCreated)
			{
				if (m_shineImages != null)
				{
					foreach (var sparkle in m_shineImages)
					{
						Tween.killTweensOf(sparkle);
						sparkle.visible = false;
					}
				}
				m_animatingShine = false;
			}
			else
			{
				AddInternalInitCallback(EndShineAnimation);
			}
		}
		
		/// <summary>
		/// Pulses the icon from its current scale up to 1.2 times in 0.07 seconds and back over 0.3
		/// seconds, with a white tint going to full and back over the same times; a scale of 0.5
		/// peaks at 0.6. Deferred like EndShineAnimation when the skin is not yet built.
		/// </summary>
		public virtual void PlayItemCollectedAnimation()
		{
			if (m_childrenCreated)
			{
				// Spawn item animation
				if (m_icon != null)
				{
					var tl = new Timeline();
					var tweens = Array_fn.Array();
					tweens.push(Tween.from(m_icon, 0, Object_fn.Object(new[]{"scaleX","scaleY"}, new object[]{m_icon.scaleX, m_icon.scaleY})));
					tweens.push(Tween.to(m_icon, 0.07, Object_fn.Object(new[]{"scaleX","scaleY"}, new object[]{m_icon.scaleX * 1.2, m_icon.scaleY * 1.2})));
					tweens.push(Tween.to(m_icon, 0.3, Object_fn.Object(new[]{"scaleX","scaleY"}, new object[]{m_icon.scaleX, m_icon.scaleY})));
					tweens.push(Tween.from(m_icon, 0, Object_fn.Object(new[]{"colorTransform"}, new object[]{Object_fn.Object(new[]{"tint","tintAmount"}, new object[]{0xFFFFFF, 0})})));
					tweens.push(Tween.to(m_icon, 0.07, Object_fn.Object(new[]{"colorTransform"}, new object[]{Object_fn.Object(new[]{"tint","tintAmount"}, new object[]{0xFFFFFF, 1})})));
					tweens.push(Tween.to(m_icon, 0.3, Object_fn.Object(new[]{"colorTransform"}, new object[]{Object_fn.Object(new[]{"tint","tintAmount"}, new object[]{0xFFFFFF, 0})})));
					tl.appendMultiple(tweens);

					tl.play();
				}
			}
			else
			{
				AddInternalInitCallback(PlayItemCollectedAnimation);
			}
		}
		
		public override object GetData()
		{
			return m_itemRecord;
		}
		
		public virtual void SetHasPreviewInfo(bool hasInfo)
		{
			m_hasPreviewInfo = hasInfo;
		}

		public virtual void SetAutoLayout(bool value = true)
		{
			m_autoLayout = value;
			// Invalidating bounds makes UpdateBounds lay the parts out again on the next pass.
			InvalidateBounds(false);
		}

		/// <summary>
		/// Accepts a record, anything RxItemRecord.CreateFromObject can turn into one, or null for
		/// an empty slot. Three early returns skip the tooltip, enabled and display-state refresh
		/// at the end: a record with no base definition, a chest still gathering preview data, and
		/// an unowned item whose preview is being requested. The preview callbacks call SetData
		/// again once their data arrives.
		/// </summary>
		public override void SetData(object data)
		{
			m_itemRecord = RxItemRecord.CreateFromObject(data);

			// While this slot's own item is being dragged (DRAG_TARGET), the record is kept but
			// the slot is drawn as empty.
			if (m_itemRecord != null && !IsStateFlagSet(STATE_FLAG_DRAG_TARGET))
			{
				// If item record is dirty, the request the full item description
				string baseDefinition = m_itemRecord.GetBaseDefinition();
				if (baseDefinition == null)
				{
					return;
				}
				// Chests without merged preview info build their featured-item list from the
				// item-set table or from a loot table and then return; the response callbacks
				// finish the display.
				if (RxInventoryUtils.IsChest(baseDefinition) || RxInventoryUtils.IsInventoryChest(baseDefinition))
				{
					if (!m_hasPreviewInfo)
					{
						string offerItem = baseDefinition + "";
						if (RxInventoryUtils.IsInventoryChest(baseDefinition))
						{
							// Inventory chests are looked up in the store under the name with
							// "chest" replaced by "special_chest".
							offerItem = String.replace(baseDefinition, "chest", "special_chest");
						}
						string spawnerName = RxStore.instance.GetSpawnerNameForOffer(offerItem);
						// The chest table row is found in two steps: the store maps the offer name
						// to a spawner name, then the spawner table's "interactionStoreOffer"
						// column maps that to a row key. With no local hero or no key, nothing is
						// requested and the method returns.
						string itemCsvKey = RxMaster.GetSpawnerCSV().GetMappedString("interactionStoreOffer", spawnerName);
						RxHeroLocal hero = RxHeroLocal.FindPlayer();
						if (hero != null && itemCsvKey != null)
						{
							string randomItem = RxGlobalAssets.s_chestsCSV.RowExists(itemCsvKey) ? RxGlobalAssets.s_chestsCSV.GetMappedString("secondaryLootTable", itemCsvKey) : null;
							string itemSets = RxGlobalAssets.s_chestsCSV.GetMappedString("itemSets", itemCsvKey);
							// With item sets listed, the first set whose name starts with the
							// hero's class supplies the featured items; if none matches, nothing
							// is requested. Without item sets, the loot table named in
							// "secondaryLootTable" is requested instead.
							if (itemSets != null && itemSets != string.Empty)
							{
								Array itemSetList = String.split(itemSets, ",", int.MaxValue);
								foreach (var setNameAsIs in itemSetList)
								{
									// always present class items when available.
									// if no setNameAsIs class items are available presenting another class is OK.
									string setName = PSConverter.ToString(setNameAsIs);
									// A prefix match in lower case: the class string loses its
									// first five characters, and indexOf must return 0. With a
									// sliced class of "abc", set names "ABCset" and "abc_2" match
									// but "setabc" does not.
									if (String.indexOf(String.toLowerCase(setName), String.toLowerCase(String.slice(hero.GetClass(), 5))) == 0)
									{
										int setItemsColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("currentItems");
										int setDescColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("displayName");
										int setCountColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("numberOfItemsInSet");
										int setRangeColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("levelRange");

										Array setItems = String.split(RxGlobalAssets.s_itemSetsCSV.GetRowString(setName, setItemsColumn), ",", int.MaxValue);

										// The set's item count becomes the number of preview
										// answers to wait for before redrawing.
										m_previewRequests = RxGlobalAssets.s_itemSetsCSV.GetRowInt(setName, setCountColumn);

										string levelRange = RxGlobalAssets.s_itemSetsCSV.GetRowString(setName, setRangeColumn);
										string item = null;

										// With a level range, items absent from the item table are
										// previewed as "dynamic_scalingItem_bound" + range + "_" +
										// item and answered later; items found in the table are
										// passed straight to the callback, so the countdown can
										// finish during this loop.
										if (levelRange != null && levelRange != string.Empty)
										{
											foreach (var itemCSV in setItems)
											{
												item = PSConverter.ToString(itemCSV);
												int dataRow = RxGlobalAssets.s_itemCSV.GetRowNumberFromFirstColumnMapping(item);
												if (dataRow == -1)
												{
													RxInventoryUtils.RequestItemPreview("dynamic_scalingItem_bound" + levelRange + "_" + item,
													                         OnChestItemPreviewResponse, m_previewContext);
												}
												else
												{
													var desc = new RxInventory_ItemDescription();
													desc.summaryInfo.fullName = item;
													OnChestItemPreviewResponse(desc);
												}
											}
										}
										else
										{
											// Without a level range every item name is passed in
											// directly, so the redraw can happen before this loop
											// ends.
											foreach (var itemCSV in setItems)
											{
												item = PSConverter.ToString(itemCSV);
												var desc = new RxInventory_ItemDescription();
												desc.summaryInfo.fullName = item;
												OnChestItemPreviewResponse(desc);
											}
										}
										// Only the first matching set is used.
										return;
									}
								}
							}
							else
							{
								RxInventoryUtils.RequestLootTable(randomItem, OnLootTableResponse);
							}
						}
						return;
					}
				}
				// An item with net id 0 that has no stats, no preview info, and is neither a
				// random nor a currency type gets its full description requested;
				// OnItemPreviewResponse replaces the record and calls SetData again.
				if (m_itemRecord.GetNetId() == 0 && !m_itemRecord.HasStats() && !m_hasPreviewInfo && !m_itemRecord.IsRandomItem() && !m_itemRecord.IsCurrencyType())
				{
					RxInventoryUtils.RequestItemPreview(baseDefinition, OnItemPreviewResponse, m_previewContext);
					return;
				}
				else
				{
					// When the config bits include the inherited INVALIDATE_RENDER_ORDER value,
					// the skin is rebuilt from "globals" whenever the symbol chosen for this item
					// differs from the current one; a gold reward on a phone with larger symbols
					// allowed becomes "inventory/goldSlotPhone".
					if (IsConfigFlagSet(INVALIDATE_RENDER_ORDER))
					{
						var symbolName = GetXFLSymbolNameForItemName(baseDefinition, true, RxTarget.IsPhone() && m_useLargerSlotForAutoXFLSymbol, IsConfigFlagSet(CONFIG_USE_LARGER_CURRENCY_SLOTS));
						if (xflSymbolName != symbolName)
						{
							CreateFromXFL("globals", symbolName);
						}
					}
					SetRollOverCursor(null);

					if (baseDefinition == "undefined")
					{
						RxLog.Warning("item name is 'undefined'");
					}

					UpdateDisplayForItemRecord();
				}
			}
			else
			{
				// Covers both an empty slot and a slot whose item is being dragged: overlays are
				// hidden and item state bits are cleared.
				UpdateDisplayStateForEmptySlot();
			}
			
			// Update tooltip
			SetupTooltip();
			
			// Runs after the display update because it reads the DIRTY and UNIDENTIFIED bits that
			// the update just set.
			UpdateEnabledState();
			
			InvalidateDisplayState();
		}
		
		protected virtual void SetupTooltip()
		{
			// With CONFIG_AUTO_SHOW_TOOLTIP the record becomes the tooltip data shown in an
			// RxEquipmentTooltip, placed "top" unless m_tooltipInfo already holds a placement;
			// without it the tooltip is cleared.
			if (IsConfigFlagSet(CONFIG_AUTO_SHOW_TOOLTIP))
			{
				if (m_tooltipInfo == null)
				{
					m_tooltipInfo = new RxTooltipElementInfo();
					m_tooltipInfo.placement = "top";
				}
				SetTooltip(m_itemRecord, m_tooltipInfo.placement, m_tooltipInfo.anchorPoint, typeof(RxEquipmentTooltip), null, null, 10);
			}
			else
			{
				SetTooltip(null, "top", null, null, null, null, -1);
			}
		}

		private void SetStateFlag(uint flag, bool enabled)
		{
			if (enabled)
			{
				m_stateFlags |= flag;
			}
			else
			{
				m_stateFlags &= ~flag;
			}
		}
		
		protected virtual bool IsStateFlagSet(uint flag)
		{
			return (m_stateFlags & flag) != 0;
		}
		
		protected virtual void ClearStateFlags()
		{
			m_stateFlags = 0;
		}
		
		protected virtual RxHero GetHero()
		{
			if (m_playerIndex != -1)
			{
				return RxHero.FindPlayerByIndex(m_playerIndex);
			}
			else
			{
				return RxHeroLocal.FindPlayer() as RxHero;
			}
		}
		
		public virtual bool IsEmpty()
		{
			return m_itemRecord == null;
		}
		
		/// <summary>
		/// checkingEnabledState is true when UpdateEnabledState asks and false when
		/// UpdateHighlightState asks; only IDENTIFY uses it, so under that condition every slot
		/// stays enabled while only items needing identification are highlighted. UNSET and NONE
		/// give false.
		/// </summary>
		protected virtual bool ItemSatisfiesHighlightCondition(bool checkingEnabledState)
		{
			bool satisfiesCondition = false;
			if (m_highlightCondition != HIGHLIGHT_CONDITION_UNSET)
			{
				switch (m_highlightCondition)
				{
				case HIGHLIGHT_CONDITION_ALL:
					satisfiesCondition = true;
					break;
				case HIGHLIGHT_CONDITION_SELL:
					satisfiesCondition = m_itemRecord != null && m_itemRecord.CanSell();
					break;
				case HIGHLIGHT_CONDITION_IDENTIFY:
					satisfiesCondition = checkingEnabledState || m_itemRecord?.NeedsIdentify() == true;
					break;
				case HIGHLIGHT_CONDITION_EQUIP:
					satisfiesCondition = true;
					break;
				case HIGHLIGHT_CONDITION_FORGE:
					// FORGE needs a truthy context and checks crafting slots 1 to
					// s_maximumCraftingSlots, reading "inputItem1", "inputItem2" and so on from
					// it; the first slot whose requirement the item meets ends the loop with true.
					// Items already marked for crafting, as item or template, never pass, and a
					// maximum below 1 leaves the result false.
					if (m_itemRecord != null && PSConverter.ToBoolean(m_highlightContext))
					{
						for (int i = 1; i <= RxCraftingManager.s_maximumCraftingSlots; i++)
						{
							satisfiesCondition = (RxCraftingManager.IsItemMarkedForCrafting(m_itemRecord) == false && RxCraftingManager.IsTemplateMarkedForCrafting(m_itemRecord) == false && RxInventoryManager.CheckItemSatisfiesCraftingRequirement(new PSGetIndex().GetIndexToString(m_highlightContext, "inputItem" + PSConverter.ToString(i)), m_itemRecord) == true);

							if (satisfiesCondition)
							{
								break;
							}
						}
					}
					break;
				case HIGHLIGHT_CONDITION_NOT_MARKED_FOR_CRAFT:
					// True only when the item is marked in none of the six crafting and enchanting
					// roles checked; with a maximum below 1 the loop never runs and the result
					// stays false.
					if (m_itemRecord != null)
					{
						for (int i = 1; i <= RxCraftingManager.s_maximumCraftingSlots; i++)
						{
							satisfiesCondition = (RxCraftingManager.IsItemMarkedForCrafting(m_itemRecord) == false && RxCraftingManager.IsTemplateMarkedForCrafting(m_itemRecord) == false && RxCraftingManager.IsBaseEnchantingItemMarkedForCrafting(m_itemRecord) == false && RxCraftingManager.IsInputEnchantingItemMarkedForCrafting(m_itemRecord) == false && RxCraftingManager.IsBaseForgeEnchantingItemMarkedForCrafting(m_itemRecord) == false && RxCraftingManager.IsInputForgeEnchantingItemMarkedForCrafting(m_itemRecord) == false);

							if (satisfiesCondition)
							{
								break;
							}
						}
					}
					break;
				}
			}
			return satisfiesCondition;
		}
		
		/// <summary>
		/// NOT_MARKED_FOR_CRAFT only decides which slots are enabled; passing it draws no
		/// highlight.
		/// </summary>
		protected virtual bool ShouldShowHighlightForHighlightCondition()
		{
			return m_highlightCondition != HIGHLIGHT_CONDITION_NOT_MARKED_FOR_CRAFT;
		}
		
		/// <summary>
		/// Inventory and vault slots take anything, even no record; reward slots take nothing; any
		/// other type takes the record only when this cell's index is among the record's equippable
		/// indices.
		/// </summary>
		protected virtual bool CanEquipItemRecordInThisSlot(RxItemRecord record)
		{
			if (m_inventoryType == RxInventoryManager.INVENTORY || m_inventoryType == RxInventoryManager.VAULT)
			{
				return true;
			}
			else if (m_inventoryType != RxInventoryManager.REWARD && record != null)
			{
				var equippableIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(record);
				return equippableIndices != null && equippableIndices.indexOf(GetCellIndex()) != -1;
			}
			return false;
		}
		
		private RxEquipmentInventory GetHeroEquipmentInventory()
		{
			RxHero hero = GetHero();
			if (hero != null)
			{
				return hero.GetEquipmentInventory();
			}
			return null;
		}
		
		/// <summary>
		/// Order matters: the lock state is applied first (setting UNIDENTIFIED), then frames and
		/// badges, the quantity, the banner and the icon URL, and finally the random-type and dirty
		/// overrides, each of which can hide what an earlier step showed.
		/// </summary>
		protected virtual void UpdateDisplayForItemRecord()
		{
			if (m_itemRecord == null)
			{
				return;
			}

			string baseDefinition = m_itemRecord.GetBaseDefinition();

			UpdateLockDisplayState();
			
			if (m_background != null)
			{
				m_background.visible = true;
			}
			
			if (m_betterStatIcon != null)
			{
				m_betterStatIcon.visible = false;
			}
			
			if (m_lockboxFlare != null)
			{
				m_lockboxFlare.visible = m_itemRecord.IsLockbox();
			}
			
			// Items in a set swap the plain frame for the set frame; UpdateBounds derives padding
			// from whichever frame is visible.
			bool isInItemSet = RxInventoryManager.IsItemInSet(baseDefinition);
			if (m_itemSetFrame != null)
			{
				m_itemSetFrame.visible = isInItemSet;
			}
			
			if (m_frame != null)
			{
				m_frame.visible = !isInItemSet;
			}
			
			if (m_appearanceIcon != null)
			{
				m_appearanceIcon.visible = m_itemRecord.IsClothing();
			}
			
			if (m_battlePetsEvolutionResourceIcon != null)
			{
				m_battlePetsEvolutionResourceIcon.visible = RxBattlePetsManager.IsEvolutionResourceItemName(baseDefinition);
				if (m_battlePetsEvolutionResourceIcon.visible)
				{
					// The claw icon is stretched to the slot size; a zero width or height leaves
					// that dimension as it is.
					if (width > 0)
					{
						m_battlePetsEvolutionResourceIcon.width = width;
					}
					if (height > 0)
					{
						m_battlePetsEvolutionResourceIcon.height = height;
					}
				}
			}
			
			// Consumables and ingredients that are neither special nor currency lose all overlays
			// here; icon, banner and quantity are shown again further down where they apply.
			// Special and currency items skip both this and the better-stat check.
			if (m_itemRecord.IsConsumable() || m_itemRecord.IsIngredientType() || m_itemRecord.IsSpecialItemName() || m_itemRecord.IsCurrencyType())
			{
				if (!m_itemRecord.IsSpecialItemName() && !m_itemRecord.IsCurrencyType())
				{
					HideAllElements();
				}
			}
			else
			{
				// Set best-in-slot state
				if ((m_configFlags & CONFIG_HIDE_STAT_ICON) == 0)
				{
					// The better-stat icon shows only for non-random items the hero can equip
					// whose comparison with the equipped item returns 3; without a hero it stays
					// hidden from the earlier reset.
					if (m_betterStatIcon != null)
					{
						int compareValue = -1;
						var heroInv = GetHeroEquipmentInventory();
						if (heroInv != null && !m_itemRecord.IsRandomItem())
						{
							compareValue = heroInv.CompareItemToEquipped(m_itemRecord);
							m_betterStatIcon.visible = heroInv.IsItemEquippable(m_itemRecord, true, false, true) && compareValue == 3;
						}
					}
				}
			}
			
			// Stackable, currency and experience items and a fixed list of named counters show a
			// quantity unless CONFIG_HIDE_QUANTITY_LABEL is set; the quantity is cast to int
			// before formatting.
			if (m_itemRecord.IsStackable() || m_itemRecord.IsCurrencyType() || m_itemRecord.IsExperienceType() ||
				m_itemRecord.GetBaseDefinition() == "special_inventorySlot" ||
				m_itemRecord.GetBaseDefinition() == "special_vaultSlot" ||
				m_itemRecord.GetBaseDefinition() == "special_eventscore" ||
				m_itemRecord.GetBaseDefinition() == "special_metaeventscore" ||
				m_itemRecord.GetBaseDefinition() == "special_guildscore" ||
				m_itemRecord.GetBaseDefinition() == "crown" ||
				m_itemRecord.GetBaseDefinition() == "special_tournament_mapplay_credit" ||
				m_itemRecord.GetBaseDefinition() == "special_guild_skill_xp" ||
				m_itemRecord.GetBaseDefinition() == "special_guild_raid_cash" ||
				m_itemRecord.GetBaseDefinition() == "guildRaidEnergy")
			{
				// Set quantity
				if (m_quantityLabel != null && (m_configFlags & CONFIG_HIDE_QUANTITY_LABEL) == 0)
				{
					int quantity = (int)m_itemRecord.GetQuantity();
					m_quantityLabel.SetTextToFormattedInt(quantity, false);
					m_quantityLabel.visible = true;
				}
			}
			else
			{
				if (m_quantityLabel != null)
				{
					m_quantityLabel.visible = false;
				}
			}
			
			// Update quality banner
			UpdateQualityBanner();

			// Ensure icon is visible
			if (m_icon != null)
			{
				// The URL depends on base definition, large-icon choice and display class, and is
				// set on every update so a changed item always gets its own image.
				m_icon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(m_itemRecord.GetBaseDefinition(), ShouldUseLargeItemIcons(), m_displayAsPlayerClass), false);
				m_icon.visible = true;
			}
			
			// Random item types hide the icon behind the unidentified label, overriding the lock
			// logic's choice.
			if (RxInventoryUtils.IsRandomItemType(baseDefinition) || RxInventoryUtils.IsDynamicRandomItemType(baseDefinition))
			{
				if (m_icon != null)
				{
					m_icon.visible = false;
				}
				
				if (m_unidentifiedLabel != null)
				{
					m_unidentifiedLabel.visible = true;
				}
			}
			
			// Show dirty indicator
			if ((m_configFlags & CONFIG_SHOW_DIRTY_INDICATOR) != 0)
			{
				// With CONFIG_SHOW_DIRTY_INDICATOR, a dirty record hides every overlay, starts the
				// busy indicator and sets DIRTY, which makes UpdateEnabledState disable the slot;
				// a clean record stops the indicator and clears the bit. Without the flag DIRTY is
				// left unchanged.
				if (m_itemRecord.IsDirty())
				{
					if (m_unidentifiedLabel != null)
					{
						m_unidentifiedLabel.visible = false;
					}
					if (m_classLockIcon != null)
					{
						m_classLockIcon.visible = false;
					}
					if (m_levelLockIcon != null)
					{
						m_levelLockIcon.visible = false;
					}
					if (m_betterStatIcon != null)
					{
						m_betterStatIcon.visible = false;
					}
					if (m_appearanceIcon != null)
					{
						m_appearanceIcon.visible = false;
					}
					if (m_battlePetsEvolutionResourceIcon != null)
					{
						m_battlePetsEvolutionResourceIcon.visible = false;
					}
					ToggleBusyIndicator(true);
					SetStateFlag(STATE_FLAG_DIRTY, true);
				}
				else
				{
					ToggleBusyIndicator(false);
					SetStateFlag(STATE_FLAG_DIRTY, false);
				}
			}
		}
		
		protected override RxTooltipBase CreateTooltip()
		{
			// With auto tooltips on, all slots reuse the single tooltip held by
			// s_slotTooltipObject, named "equipmentTooltip" when first built; otherwise a new base
			// tooltip is built each time.
			if (m_useEquipmentTooltip && IsConfigFlagSet(CONFIG_AUTO_SHOW_TOOLTIP))
			{
				// Reuse the tooltip
				RxTooltipBase tooltip = GetSlotToolTip();
				if (tooltip == null)
				{
					tooltip = base.CreateTooltip();
					tooltip.name = "equipmentTooltip";
					SetSlotToolTip(tooltip);
				}
				return tooltip;
			}
			else
			{
				return base.CreateTooltip();
			}
		}
		
		public virtual void SetTryToUsePreviewItemForTooltip(bool usePreview = true)
		{
			m_tryToUsePreviewItemForTooltip = usePreview;
		}
		
		public override RxTooltipBase GetTooltip()
		{
			if (s_tooltipPanel != null)
			{
				return s_tooltipPanel;
			}
			else
			{
				return base.GetTooltip();
			}
		}
		
		public override void ShowTooltip()
		{
			if (m_useEquipmentTooltip)
			{
				ShowEquipmentSlotTooltip();
			}
			else
			{
				base.ShowTooltip();
			}
			
			// Under the "clickToShowInventoryTooltips" launch parameter a weak stage mouse-down
			// listener lets a click elsewhere close the tooltip; HideTooltip removes it.
			if (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
			{
				RxUI3DStage.instance.addEventListener("mouseDown", new System.Action<RxMouseEvent>(OnStageMouseDownWhileTooltipVisible), false, 0, true);
			}
		}
		
		/// <summary>
		/// Tries the shared panel first when "useEquipmentTooltipPanel" is on; when the panel is
		/// not used, for example for a non-equippable item, it shows the slot tooltip plus one
		/// comparison tooltip per equipped item in the indices this item could occupy.
		/// </summary>
		protected virtual void ShowEquipmentSlotTooltip()
		{
			bool shownTooltipPanel = false;
			if (RxLaunchParameters.GetBoolean("useEquipmentTooltipPanel"))
			{
				shownTooltipPanel = ShowTooltipPanel();
			}
			
			if (!shownTooltipPanel)
			{
				base.ShowTooltip();
				RxEquipmentInventory heroInv = GetHeroEquipmentInventory();
				// True when the hero already has this very item equipped; then the
				// "label_equipped" header may show and comparisons are skipped.
				bool equippable = heroInv != null && heroInv.IsItemEquipped(m_itemRecord);
				RxUIAnchor compareAnchor = null;
				var tooltip = m_tooltip as RxEquipmentTooltip;
				if (tooltip != null)
				{
					tooltip.SetTryToUsePreviewItem(m_tryToUsePreviewItemForTooltip);
					tooltip.SetHero(GetHero());
					if (equippable && IsConfigFlagSet(CONFIG_SHOW_EQUIPPED_HEADER))
					{
						tooltip.SetHeaderLabelId("label_equipped");
					}
					compareAnchor = tooltip.GetAnchor();
				}
				
				// Comparisons need the main tooltip on stage. Each one is tied to the main
				// tooltip's anchor and, like the main tooltip, listens for removal from stage so
				// closing any of them hides the whole group.
				if (!equippable && ShouldShowCompares() && m_tooltip != null && m_tooltip.stage != null)
				{
					Vector<RxItemRecord> compareItems = GetComparisonData();
					if (compareItems != null)
					{
						for (int i = 0; i < compareItems.length; i++)
						{
							var compareTooltip = GetComparisonTooltipForIndex(i);
							compareTooltip.SetData(compareItems[i]);
							compareTooltip.SetHero(GetHero());
							compareTooltip.SetHeaderLabelId("label_equipped");
							compareTooltip.Show(false, 10, false, -1);
							compareTooltip.addEventListener("removedFromStage", new System.Action<Event>(OnTooltipRemovedFromStage), false, 0, true);
							if (compareAnchor != null)
							{
								compareAnchor.AddTargetElement(compareTooltip);
							}
						}
					}
					
					if (tooltip != null)
					{
						tooltip.SetIncludeInvsibleHeaderInLayout(compareItems != null && compareItems.length != 0);
						tooltip.addEventListener("removedFromStage", new System.Action<Event>(OnTooltipRemovedFromStage), false, 0, true);
					}
				}

				// Taking the slot tooltip path always hides the panel, so the two never show
				// together.
				HideTooltipPanel();
			}
		}
		
		protected virtual bool ShowTooltipPanel()
		{
			// Returning false for empty or non-equippable items makes the caller fall back to the
			// slot tooltip.
			if (m_itemRecord == null || !m_itemRecord.IsEquippableType())
			{
				return false;
			}
			
			if (s_tooltipPanel == null)
			{
				s_tooltipPanel = new RxEquipmentTooltipPanel("tooltips", "tooltipPanel");
				s_tooltipPanel.name = "equipmentTooltipPanel";
			}
			
			RxEquipmentInventory heroInv = GetHeroEquipmentInventory();
			bool equippable = heroInv != null && heroInv.IsItemEquipped(m_itemRecord);
			Vector<RxItemRecord> compareItems = null;
			if (!equippable && ShouldShowCompares())
			{
				compareItems = GetComparisonData();
			}
			
			s_tooltipPanel.SetTryToUsePreviewItem(m_tryToUsePreviewItemForTooltip);
			s_tooltipPanel.SetHero(GetHero());
			s_tooltipPanel.SetDataForTooltips(m_itemRecord, compareItems);
			
			// Under "anchorEquipmentTooltipPanelToLeft" the panel is not anchored here; otherwise
			// it anchors to this slot's left side when tooltip info exists.
			if (!RxLaunchParameters.GetBoolean("anchorEquipmentTooltipPanelToLeft"))
			{
				if (m_tooltipInfo != null)
				{
					s_tooltipPanel.AnchorToUIElement(this, "left", m_tooltipInfo.anchorPoint, true);
				}
				else
				{
					s_tooltipPanel.AnchorToUIElement(this, null, null, false);
				}
			}
			s_tooltipPanel.Show(false, 10, false, -1);
			return true;
		}
		
		protected virtual void HideTooltipPanel()
		{
			// Only a panel with a parent is hidden and forgotten, so the next ShowTooltipPanel
			// builds a new one; an unparented panel is kept.
			if (s_tooltipPanel != null && s_tooltipPanel.parent != null)
			{
				s_tooltipPanel.Hide(false);
				s_tooltipPanel = null;
			}
		}
		
		protected virtual bool ShouldShowCompares()
		{
			// Comparisons are suppressed while a spotlight is visible and require
			// CONFIG_SHOW_TOOLTIP_COMPARISONS.
			return !RxUI3DStage.IsSpotlightVisible() && IsConfigFlagSet(CONFIG_SHOW_TOOLTIP_COMPARISONS);
		}
		
		protected virtual void OnStageMouseDownWhileTooltipVisible(RxMouseEvent @event)
		{
			// Clicks during a spotlight are ignored; otherwise a click outside the visible tooltip
			// or panel hides the tooltip unless it lands inside a visible comparison tooltip.
			if (RxUI3DStage.IsSpotlightVisible())
			{
				return;
			}
			RxUI3DElement relatedObject = @event.relatedObject as RxUI3DElement;
			if ((m_tooltip != null && m_tooltip.stage != null && !m_tooltip.contains(relatedObject)) || (s_tooltipPanel != null && s_tooltipPanel.stage != null && !s_tooltipPanel.contains(relatedObject)))
			{
				if (s_compareTooltips != null)
				{
					foreach (var compareTooltip in s_compareTooltips)
					{
						if (compareTooltip != null && compareTooltip.stage != null && compareTooltip.contains(relatedObject))
						{
							return;
						}
					}
				}
				HideTooltip();
			}
		}
		
		/// <summary>
		/// Collects what the hero wears in every index this record could be equipped to, skipping
		/// empty ones; returns null rather than an empty vector when nothing is found or there is
		/// no hero, so callers test for null.
		/// </summary>
		private Vector<RxItemRecord> GetComparisonData()
		{
			Vector<RxItemRecord> compareItems = null;
			RxEquipmentInventory heroInv = GetHeroEquipmentInventory();
			if (heroInv != null && m_itemRecord != null)
			{
				var indices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(m_itemRecord);
				if (indices != null && indices.length > 0 && heroInv != null)
				{
					for (int i = 0; i < indices.length; i++)
					{
						int index = indices[i];
						var compareItem = heroInv.GetItemAtIndex(index);
						if (compareItem != null)
						{
							if (compareItems == null)
							{
								compareItems = new Vector<RxItemRecord>();
							}
							compareItems.push(compareItem);
						}
					}
				}
			}
			return compareItems;
		}
		
		/// <summary>
		/// Grows the shared list until index i exists and builds that tooltip on first use, named
		/// "compareTooltip_" plus the index; asking for index 2 on an empty list sets the length to
		/// 3 and leaves indices 0 and 1 null until asked for.
		/// </summary>
		protected virtual RxEquipmentTooltip GetComparisonTooltipForIndex(int i)
		{
			if (s_compareTooltips == null)
			{
				s_compareTooltips = new Vector<RxEquipmentTooltip>();
			}
			
			if (i >= s_compareTooltips.length)
			{
				s_compareTooltips.length = (uint)(i + 1);
			}
			
			if (s_compareTooltips[i] == null)
			{
				var compareTooltip = new RxEquipmentTooltip("tooltips", "itemTooltip/(game.ui3d.inventory.RxEquipmentTooltip)equipmentTooltip", false);
				compareTooltip.name = "compareTooltip_" + PSConverter.ToString(i);
				compareTooltip.Reset();
				s_compareTooltips[i] = compareTooltip;
			}
			return s_compareTooltips[i];
		}
		
		protected virtual void RemoveStageRemovalListeners()
		{
			var tooltip = GetSlotToolTip() as RxEquipmentTooltip;
			if (tooltip != null)
			{
				tooltip.removeEventListener("removedFromStage", new System.Action<Event>(OnTooltipRemovedFromStage));
			}

			if (s_compareTooltips != null)
			{
				foreach (var compareTooltip in s_compareTooltips)
				{
					if (compareTooltip != null)
					{
						compareTooltip.removeEventListener("removedFromStage", new System.Action<Event>(OnTooltipRemovedFromStage));
					}
				}
			}
		}
		
		public override void HideTooltip()
		{
			if (m_useEquipmentTooltip)
			{
				// Stage-removal listeners come off first so that hiding the tooltips below does
				// not call back into HideTooltip through OnTooltipRemovedFromStage.
				RemoveStageRemovalListeners();
			}
			
			base.HideTooltip();
			
			if (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
			{
				RxUI3DStage.instance.removeEventListener("mouseDown", new System.Action<RxMouseEvent>(OnStageMouseDownWhileTooltipVisible));
			}
			
			// Without equipment tooltips only the base hide and the listener removal apply.
			if (!m_useEquipmentTooltip)
			{
				return;
			}
			
			RxUIAnchor compareAnchor = null;

			// reset the tooltip for reuse
			RxTooltipBase tooltip = GetSlotToolTip();
			// The shared slot tooltip is reset, emptied, unanchored and released, so the next
			// CreateTooltip builds a new one.
			if (tooltip != null)
			{
				var rxEquipTooltip = tooltip as RxEquipmentTooltip;
				if (rxEquipTooltip != null)
				{
					rxEquipTooltip.Reset();
					compareAnchor = rxEquipTooltip.GetAnchor();
				}
				
				tooltip.SetData(null);
				tooltip.AnchorToUIElement(null, null, null, false);
				SetSlotToolTip(null);
			}
			
			// Reset compares
			if (s_compareTooltips != null)
			{
				foreach (var compareTooltip in s_compareTooltips)
				{
					// Only comparisons still on stage are reset and detached from the anchor; the
					// whole list is then dropped, so later shows build new comparison tooltips.
					if (compareTooltip != null && compareTooltip.stage != null && compareTooltip.parent != null)
					{
						compareTooltip.Reset();
						compareTooltip.Hide(false);
						compareTooltip.SetData(null);
						compareTooltip.AnchorToUIElement(null, null, null, false);
						if (compareAnchor != null)
						{
							compareAnchor.RemoveTargetElement(compareTooltip);
						}
					}
				}
				s_compareTooltips = null;
			}
			
			HideTooltipPanel();
		}

		protected virtual void UpdateDisplayStateForEmptySlot()
		{
			// The background is hidden only under CONFIG_HIDE_BACKGROUND_WHEN_EMPTY and made
			// visible again in UpdateDisplayForItemRecord.
			if ((m_configFlags & CONFIG_HIDE_BACKGROUND_WHEN_EMPTY) != 0)
			{
				if (m_background != null)
				{
					m_background.visible = false;
				}
			}

			// Every item state bit except DRAG_TARGET is cleared; DRAG_TARGET must survive while
			// this slot's item is being dragged.
			SetStateFlag(STATE_FLAG_DIRTY, false);
			SetStateFlag(STATE_FLAG_LEVEL_LOCKED, false);
			SetStateFlag(STATE_FLAG_CLASS_LOCKED, false);
			SetStateFlag(STATE_FLAG_UNIDENTIFIED, false);

			HideAllElements();

			EndShineAnimation();
		}

		/// <summary>
		/// Hides all overlays and the icon and stops the busy indicator, leaving frames and
		/// background untouched.
		/// </summary>
		private void HideAllElements()
		{
			if (m_quantityLabel != null)
			{
				m_quantityLabel.visible = false;
			}
			
			if (m_betterStatIcon != null)
			{
				m_betterStatIcon.visible = false;
			}
			
			if (m_appearanceIcon != null)
			{
				m_appearanceIcon.visible = false;
			}
			
			if (m_battlePetsEvolutionResourceIcon != null)
			{
				m_battlePetsEvolutionResourceIcon.visible = false;
			}
			
			if (m_unidentifiedLabel != null)
			{
				m_unidentifiedLabel.visible = false;
			}
			
			if (m_classLockIcon != null)
			{
				m_classLockIcon.visible = false;
			}
			
			if (m_levelLockIcon != null)
			{
				m_levelLockIcon.visible = false;
			}
			
			if (m_qualityBanner != null)
			{
				m_qualityBanner.visible = false;
			}
			
			if (m_icon != null)
			{
				m_icon.visible = false;
			}
			
			if (m_busyIndicator != null)
			{
				m_busyIndicator.Stop();
			}
			
			if (m_lockboxFlare != null)
			{
				m_lockboxFlare.visible = false;
			}
		}
		
		/// <summary>
		/// Starts from no lock indication, then reads the hero's failed-equip bits. Bit 1 on
		/// anything but an inventory chest shows nothing; otherwise bit 8 shows the unidentified
		/// label unless the item is a random type or CONFIG_DISABLE_UNIDENTIFIED_STATE is set;
		/// otherwise, unless CONFIG_DISABLE_LOCK_STATES, bit 2 shows the class lock ahead of bit
		/// 4's level lock. Bits 6 (2 | 4) show only the class lock.
		/// </summary>
		private void UpdateLockDisplayState()
		{
			if (m_unidentifiedLabel != null) {
				m_unidentifiedLabel.visible = false;
			}
			if (m_classLockIcon != null) {
				m_classLockIcon.visible = false;
			}
			if (m_levelLockIcon != null) {
				m_levelLockIcon.visible = false;
			}
			SetStateFlag(STATE_FLAG_CLASS_LOCKED, false);
			SetStateFlag(STATE_FLAG_LEVEL_LOCKED, false);
			SetStateFlag(STATE_FLAG_UNIDENTIFIED, false);
			
			if (m_itemRecord == null) {
				return;
			}
			
			string itemQuality = m_itemRecord.GetQuality();
			RxEquipmentInventory heroInv = GetHeroEquipmentInventory();
			string baseDef = m_itemRecord.GetBaseDefinition();

			// Show lock icons
			if (heroInv != null) {
				uint failFlags = heroInv.GetFailedEquipConditionFlags(m_itemRecord);
				if (failFlags != 0) {
					if (!m_itemRecord.IsInventoryChest() && (failFlags & 1u) != 0) {
						// Do not show a lock icon for this failure
					}
					else if (!RxInventoryUtils.IsRandomItemType(baseDef) && !IsConfigFlagSet(CONFIG_DISABLE_UNIDENTIFIED_STATE) &&
						(failFlags & 8u) != 0) {
						// This is an unidentified random item
						if (m_unidentifiedLabel != null) {
							m_unidentifiedLabel.visible = true;
							// UNIDENTIFIED is set only when the label exists, so a skin without it
							// never darkens the icon for this reason.
							SetStateFlag(STATE_FLAG_UNIDENTIFIED, true);
						}
					}
					else if (!IsConfigFlagSet(CONFIG_DISABLE_LOCK_STATES)) {
						if ((failFlags & 2u) != 0) {
							if (m_classLockIcon != null) {
								m_classLockIcon.visible = true;
							}
							SetStateFlag(STATE_FLAG_CLASS_LOCKED, true);
						}
						else if ((failFlags & 4u) != 0) {
							if (m_levelLockIcon != null) {
								m_levelLockIcon.visible = true;
							}
							SetStateFlag(STATE_FLAG_LEVEL_LOCKED, true);
						}
					}
				}
			}
		}

		private void UpdateQualityBanner()
		{
			if (m_qualityBanner == null)
			{
				return;
			}
			if (m_itemRecord != null)
			{
				string quality = m_itemRecord.GetQuality();
				// A missing or "normal" quality hides the banner; any other quality tints it with
				// that quality's color transform.
				if (quality == null || quality == "normal")
				{
					m_qualityBanner.visible = false;
				}
				else
				{
					m_qualityBanner.SetColorTransform(RxUIColorUtils.GetItemBannerColorTransformForQuality(quality));
					m_qualityBanner.visible = true;
				}
			}
			else
			{
				m_qualityBanner.visible = false;
			}
		}

		private void UpdateQualityFiltersForBurst(RxBitmap burst)
		{
			if (m_itemRecord == null)
			{
				return;
			}
			if (burst != null)
			{
				string quality = m_itemRecord.GetQuality();
				// Removing existing matrices first keeps repeated calls from stacking hue shifts.
				burst.RemoveAllColorMatrices();
				burst.AddColorMatrix(RxColorMatrix.CreateWithHue(RxUIColorUtils.GetHueForQuality(quality)));
			}
		}
		
		protected virtual void UpdateEnabledState()
		{
			// Starts enabled only when not dirty and the record, if any, is configured. Then,
			// during an inventory drag, non-reward slots that cannot take the dragged record
			// disable; otherwise with no condition only filled slots stay enabled, and with a
			// condition the item must pass it.
			bool enabled = (m_stateFlags & STATE_FLAG_DIRTY) == 0 && (m_itemRecord == null || m_itemRecord.IsConfigured());
			bool iconTruesDark = false;

			// Determine enabled state
			if (enabled)
			{
				if (m_inventoryType != RxInventoryManager.REWARD && Rx3DDragManager.IsDragging("inventory"))
				{
					var record = Rx3DDragManager.GetDragData() as RxItemRecord;
					if (!CanEquipItemRecordInThisSlot(record))
					{
						enabled = false;
					}
				}
				else if (m_highlightCondition == HIGHLIGHT_CONDITION_UNSET)
				{
					enabled = m_itemRecord != null;
				}
				else
				{
					enabled = ItemSatisfiesHighlightCondition(true);
				}
			}
			
			// Input follows the computed state only while the base button itself is enabled.
			if (IsEnabled())
			{
				mouseEnabled = enabled;
				mouseChildren = enabled;
			}

			if (m_iconContainer != null) {
				// The icon darkens when a present item is disabled or unidentified, or
				// black-and-white is configured. Such icons get the black-and-white filter and,
				// unless CONFIG_NO_MORE_DARK_ICON, an extra darkening matrix; disabled ones also
				// drop to half alpha. An unidentified but enabled item ends up grey and dark at
				// alpha 1.
				iconTruesDark = m_itemRecord != null && !enabled || m_itemRecord != null && IsStateFlagSet(STATE_FLAG_UNIDENTIFIED) || IsConfigFlagSet(CONFIG_BLACK_AND_WHITE_ICON);
				if (!enabled || iconTruesDark) {
					if (IsConfigFlagSet(CONFIG_NO_MORE_DARK_ICON)) {
						m_iconContainer.RemoveColorMatrix(RxColorMatrixConstants.MORE_DARK_TRANSFORM);
					}
					else {
						m_iconContainer.AddColorMatrix(RxColorMatrixConstants.MORE_DARK_TRANSFORM);
					}
					if (!enabled)
					{
						m_iconContainer.alpha = 0.5;
					}
					else
					{
						m_iconContainer.alpha = 1;
					}
					m_iconContainer.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				} else {
					m_iconContainer.RemoveColorMatrix(RxColorMatrixConstants.MORE_DARK_TRANSFORM);
					m_iconContainer.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_iconContainer.alpha = 1;
				}
			}

			UpdateHighlightState();
		}
		
		protected virtual void UpdateHighlightState()
		{
			// Precedence: a slot that can take the dragged item always highlights; a set condition
			// that fails always hides it; otherwise it shows for a passing condition, for
			// roll-over on a filled slot or during a drag unless
			// CONFIG_DISABLE_ROLL_OVER_HIGHLIGHT, or for a new item under
			// CONFIG_ENABLE_NEW_HIGHLIGHT.
			bool show = ItemSatisfiesHighlightCondition(false);
			
			bool isDragging = Rx3DDragManager.IsDragging("inventory");
			bool showRollOverHighlight = (m_configFlags & CONFIG_DISABLE_ROLL_OVER_HIGHLIGHT) == 0;
			bool useNewHighlight = IsConfigFlagSet(CONFIG_ENABLE_NEW_HIGHLIGHT);
			
			bool shouldShowDragIndicator = false;
			if (isDragging)
			{
				// Only show drag indicator if player is the local player
				RxHero container = GetHero();
				// The drag indicator appears only on the local hero's own equipment inventory
				// type.
				if (container != null && container.IsLocalHero() && m_inventoryType == RxInventoryManager.GetLocalPlayerEquipmentInventoryType())
				{
					var record = Rx3DDragManager.GetDragData() as RxItemRecord;
					shouldShowDragIndicator = CanEquipItemRecordInThisSlot(record);
				}
			}

			if (m_highlight != null)
			{
				if (shouldShowDragIndicator)
				{
					m_highlight.visible = true;
				}
				else if (!show && m_highlightCondition != HIGHLIGHT_CONDITION_UNSET)
				{
					m_highlight.visible = false;
				}
				else
				{
					m_highlight.visible = show && ShouldShowHighlightForHighlightCondition()
						|| (m_itemRecord != null || isDragging) && showRollOverHighlight && IsMouseOver()
						|| (useNewHighlight && m_itemRecord != null && (bool)m_itemRecord?.IsNew());
				}
			}
		}

		private void UpdateDragRegistrationState(bool add)
		{
			// Registration does nothing unless CONFIG_ENABLE_DRAG_EVENTS is set.
			if (IsConfigFlagSet(CONFIG_ENABLE_DRAG_EVENTS))
			{
				if (add)
				{
					Rx3DDragManager.RegisterDragTargetForType(this, "inventory");
				}
				else
				{
					Rx3DDragManager.UnregisterDragTargetForType(this, "inventory");
				}
			}
		}
		
		private void OnItemPreviewResponse(RxInventory_ItemDescription desc)
		{
			if (m_itemRecord != null)
			{
				string baseDefinition = m_itemRecord.GetBaseDefinition();
				// Only a description for the same base definition is merged, or
				// "special_experience" and "gold" for their scaling variants; anything else is
				// ignored. Quantity, experience and, during an enchanting tutorial, sockets are
				// copied from the current record before the description replaces it through
				// SetData.
				if (baseDefinition == desc.summaryInfo.fullName)
				{
					// Populate current item quantity and xp as preview doesn't
					desc.dynamicInfo.quantity = m_itemRecord.GetQuantity();
					desc.dynamicInfo.experience = m_itemRecord.GetExperience();
					if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
					{
						desc.dynamicInfo.socketShapes = m_itemRecord.GetCopyOfSocketShapes();
						desc.dynamicInfo.numberOfSockets = (uint)m_itemRecord.GetNumSockets();
					}
					m_hasPreviewInfo = true;
					SetData(desc);
				}
				else if (baseDefinition == "special_scalingExperience" && desc.summaryInfo.fullName == "special_experience" || baseDefinition == "scalingGold" && desc.summaryInfo.fullName == "gold")
				{
					m_hasPreviewInfo = true;
					SetData(desc);
				}
			}
		}

		private void OnLootTableResponse(Vector<RxInventory_LootTableRow> response)
		{
			// Replaces the featured list with the names of rows whose isFeatured is above zero,
			// iterating a copy of the response, then sets preview info so the following SetData
			// skips the chest request.
			if (m_itemRecord != null) {
				m_hasPreviewInfo = true;

				RxInventory_ItemDescription outputItemDesc = m_itemRecord.GetInventoryItemDescription();
				outputItemDesc.staticInfo.lockboxInfo.featuredItems.length = 0;

				Vector<RxInventory_LootTableRow> items = response.concat();
				for (int i = 0; i < items.length; i++)
				{
					if (items[i].isFeatured > 0)
					{
						outputItemDesc.staticInfo.lockboxInfo.featuredItems.push(items[i].itemName);
					}
				}
				SetData(m_itemRecord);
			}
		}

		private void OnChestItemPreviewResponse(RxInventory_ItemDescription desc)
		{
			if (m_itemRecord == null)
			{
				return;
			}
			// Each answered name is added once to the featured list and the count drops by one; at
			// zero or below it is clamped to 0 and SetData redraws with preview info set. A set
			// count of 3 redraws on the third answer.
			RxInventory_ItemDescription outputItemDesc = m_itemRecord.GetInventoryItemDescription();
			if (outputItemDesc.staticInfo.lockboxInfo.featuredItems.indexOf(desc.summaryInfo.fullName) == -1)
			{
				outputItemDesc.staticInfo.lockboxInfo.featuredItems.push(desc.summaryInfo.fullName);
			}
			m_previewRequests--;
			if(m_previewRequests <= 0)
			{
				m_previewRequests = 0;
				m_hasPreviewInfo = true;
				SetData(m_itemRecord);
			}
		}
		
		protected override void UpdateDisplayState()
		{
			// Only the highlight depends on transient display state such as roll-over.
			UpdateHighlightState();
		}

		public override bool UpdateBounds()
		{
			// Frame padding is 420 divided by the slot width, so wider slots get thinner insets;
			// width 60 gives padding 7 and, with 2 pixels of content padding per side, a 42-pixel
			// content area whose icon sits at 21,21. Frames fill the whole slot and the background
			// sits inside the padding.
			if (m_autoLayout)
			{
				if ((m_frame != null && m_frame.visible) || (m_itemSetFrame != null && m_itemSetFrame.visible))
				{
					m_framePadding = PSConverter.ToInt(420D / width);
				}
				else
				{
					m_framePadding = 0;
				}
				
				int centerX = (int)(width * 0.5);
				int centerY = (int)(height * 0.5);
				
				int paddingInset = m_framePadding * 2;
				
				int contentPadding = 2;
				int contentWidth = 0;
				int contentHeight = 0;
				
				if (m_background != null)
				{
					m_background.x = m_framePadding;
					m_background.y = m_framePadding;
					m_background.width = width - paddingInset;
					m_background.height = height - paddingInset;
				}
				
				if (m_frame != null)
				{
					m_frame.width = width;
					m_frame.height = height;
				}
				if (m_itemSetFrame != null)
				{
					m_itemSetFrame.width = width;
					m_itemSetFrame.height = height;
				}
				
				if (m_iconContainer != null)
				{
					if (m_icon != null)
					{
						contentWidth = (int)(width - paddingInset - contentPadding * 2);
						contentHeight = (int)(height - paddingInset - contentPadding * 2);
						if (m_icon != null)
						{
							m_icon.width = contentWidth;
							m_icon.height = contentHeight;
							m_icon.x = (int)(contentWidth * 0.5);
							m_icon.y = (int)(contentHeight * 0.5);
							
							// Once the laid-out icon reaches 96 pixels the large image is switched
							// on; it is never switched back here.
							if (m_icon.width >= LARGE_ICON_SIZE_THRESHOLD && !m_useLargeIconSize)
							{
								SetUseLargeItemIcons(true);
							}
						}
						if (m_qualityBanner != null)
						{
							m_qualityBanner.width = contentWidth;
							m_qualityBanner.height = contentHeight;
						}
					}
					
					m_iconContainer.x = m_framePadding + contentPadding;
					m_iconContainer.y = m_framePadding + contentPadding;
					
					if (m_quantityLabel != null)
					{
						m_quantityLabel.x = 0;
						m_quantityLabel.y = 1;
						m_quantityLabel.width = contentWidth - 2;
					}
					
					if (m_betterStatIcon != null)
					{
						m_betterStatIcon.x = contentWidth - m_betterStatIcon.width;
					}
					if (m_appearanceIcon != null)
					{
						m_appearanceIcon.x = contentWidth - m_appearanceIcon.width;
						m_appearanceIcon.y = contentHeight - m_appearanceIcon.height;
					}
					if (m_battlePetsEvolutionResourceIcon != null)
					{
						m_battlePetsEvolutionResourceIcon.x = 0;
						m_battlePetsEvolutionResourceIcon.y = contentHeight - m_battlePetsEvolutionResourceIcon.height;
					}
					if (m_lockboxFlare != null)
					{
						m_lockboxFlare.width = contentWidth;
						m_lockboxFlare.height = contentHeight;
						m_lockboxFlare.x = centerX;
						m_lockboxFlare.y = centerY;
					}
				}
				
				if (m_classLockIcon != null)
				{
					m_classLockIcon.x = centerX;
					m_classLockIcon.y = centerY;
				}
				if (m_levelLockIcon != null)
				{
					m_levelLockIcon.x = centerX;
					m_levelLockIcon.y = centerY;
				}
				
				if (m_unidentifiedLabel != null)
				{
					m_unidentifiedLabel.x = (int)((width - m_unidentifiedLabel.width) * 0.5);
					m_unidentifiedLabel.y = (int)((height - m_unidentifiedLabel.height) * 0.5);
				}
				
				if (m_highlight != null)
				{
					// The highlight extends 8 pixels past each side horizontally, 7 above and 9
					// below.
					m_highlight.width = (width + 16);
					m_highlight.height = (height + 16);
					m_highlight.x = -8;
					m_highlight.y = -7;
				}
				
				if (m_shineImages != null)
				{
					foreach (var sparkle in m_shineImages)
					{
						sparkle.x = centerX;
						sparkle.y = centerY;
					}
				}
				
				if (m_busyIndicator != null)
				{
					// Center busy indicator
					m_busyIndicator.x = (int)((width - m_busyIndicator.width) * 0.5);
					m_busyIndicator.y = (int)((height - m_busyIndicator.height) * 0.5);
				}
			}
			return base.UpdateBounds();
		}
		
		protected override void ExecuteClickCallback()
		{
			// Without a click callback, and when the config bits include the inherited
			// INVALIDATE_SIZE value, a configured lockbox or inventory chest opens its dialog
			// unless a SELL condition is active or this is an inventory slot in the inventory
			// panel's "stash" view; CONFIG_INVENTORY_ITEM decides purchase versus preview.
			// Otherwise the tooltip shows when "clickToShowInventoryTooltips" is on.
			if (m_callback == null)
			{
				if ((m_configFlags & INVALIDATE_SIZE) != 0)
				{
					bool showTooltip = RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips");
						
					if (m_itemRecord != null && m_itemRecord.IsConfigured() && m_highlightCondition != HIGHLIGHT_CONDITION_SELL)
					{
						RxDialog activePanel = Rx3DDialogManager.instance.GetActivePanel();
						if (m_itemRecord.IsLockbox())
						{
							if (!m_isInventorySlot || !(activePanel is RxInventoryPanel) || ((RxInventoryPanel) activePanel).GetCurrentView() != "stash")
							{
								showTooltip = false;
								Rx3DDialogManager.instance.ShowLockboxDialog(m_itemRecord, !IsConfigFlagSet(CONFIG_INVENTORY_ITEM), null, null);
							}
						}
						else if (m_itemRecord.IsInventoryChest())
						{
							if (!m_isInventorySlot || !(activePanel is RxInventoryPanel) || ((RxInventoryPanel) activePanel).GetCurrentView() != "stash")
							{
								showTooltip = false;
								bool purchase = !IsConfigFlagSet(CONFIG_INVENTORY_ITEM);
								string offerItemName = String.replace(m_itemRecord.GetBaseDefinition(), "chest", "special_chest");
								ShowUnlockChestDialog(RxHeroLocal.FindPlayer(), offerItemName, m_itemRecord, purchase);
							}
						}
					}
					
					if (showTooltip)
					{
						ShowTooltip();
					}
				}
			}
			else
			{
				base.ExecuteClickCallback();
			}
		}
 
		public override bool AcceptDrop(string type, object dragData, RxMouseEvent @event)
		{
			// Only "inventory" drags with truthy data count; inventory and vault take any item,
			// reward slots none, and other types need a matching equippable index for this cell.
			if (type == "inventory" && PSConverter.ToBoolean(dragData))
			{
				if (m_inventoryType == RxInventoryManager.INVENTORY || m_inventoryType == RxInventoryManager.VAULT)
				{
					return true;
				}
				else if (m_inventoryType != RxInventoryManager.REWARD)
				{
					var record = dragData as RxItemRecord;
					return CanEquipItemRecordInThisSlot(record);
				}
			}
			return false;
		}
		
		public override void OnDragBegin(string type, RxUI3DElement dragTarget, object dragData)
		{
			// Marks the slot whose own record is being dragged so SetData draws it empty; SetData
			// also refreshes the enabled state against the dragged record.
			if (PSBinaryOperation.EqualityObjObj(dragData, m_itemRecord))
			{
				SetStateFlag(STATE_FLAG_DRAG_TARGET, true);
			}
			else
			{
				SetStateFlag(STATE_FLAG_DRAG_TARGET, false);
			}
			SetData(m_itemRecord);
			InvalidateDisplayState();
		}
		
		public override void OnDragEnd(string type)
		{
			SetStateFlag(STATE_FLAG_DRAG_TARGET, false);
			SetData(m_itemRecord);
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			bool dragRegistration = true;
			
			// Drags are not registered while the inventory panel's enchanting view has a mode
			// selected or its forge view is in fusion or evolution mode.
			var activePanel = Rx3DDialogManager.instance.GetActivePanel();
			
			if (activePanel is RxInventoryPanel)
			{
				RxInventoryPanel inventoryPanel = activePanel as RxInventoryPanel;
				if (inventoryPanel.GetCurrentView() == "enchanting")
				{
					RxEnchantingView enchantingView = inventoryPanel.GetEnchantingView();
					if (enchantingView != null)
					{
						if (enchantingView.IsModeSelected())
						{
							dragRegistration = false;
						}
					}
				}
				else if (inventoryPanel.GetCurrentView() == "forge")
				{
					RxForgeView forgeView = inventoryPanel.GetForgeView();
					if (forgeView != null)
					{
						int forgeMode = forgeView.GetMode();
						if (forgeMode == RxForgeView.MODE_FUSION || forgeMode == RxForgeView.MODE_EVOLUTION)
						{
							dragRegistration = false;
						}
					}
				}
			}
			
			UpdateDragRegistrationState(dragRegistration);
		}
		
		protected override void OnRemovedFromStage()
		{
			// Leaving the stage closes any tooltip, unregisters drags, stops shine and wipes state
			// flags so a pooled or re-added slot starts with none set.
			base.OnRemovedFromStage();
			
			if (m_tooltip != null)
			{
				HideTooltip();
			}
			
			UpdateDragRegistrationState(false);
			
			EndShineAnimation();
			
			ClearStateFlags();
		}
		protected virtual void OnTooltipRemovedFromStage(Event e)
		{
			// Forget about the tooltip instance
			HideTooltip();
		}

		// Reset algorithm for object pooling
		public override void ResetData()
		{
			// Clearing the flag makes a reused slot fetch preview data again for its next item.
			base.ResetData();
			
			m_hasPreviewInfo = false;
		}
		
		/// <summary>
		/// Switch shared by all slots and read by ShowUnlockChestDialog; SetEnableUnlockChestDialog
		/// changes it.
		/// </summary>
		private static bool s_openChestDialogEnabled = true;
		
		protected virtual RxTooltipBase GetSlotToolTip()
		{
			// Lazily builds the holder shared by all slots; SetSlotToolTip relies on it existing,
			// which holds because CreateTooltip and HideTooltip call GetSlotToolTip before
			// setting.
			if (s_slotTooltipObject == null)
			{
				s_slotTooltipObject = new SlotTooltipObject();
			}
			
			return s_slotTooltipObject.Get();
		}

		protected virtual void SetSlotToolTip(RxTooltipBase value)
		{
			s_slotTooltipObject.Set(value);
		}

		/// <summary>
		/// One-field holder for the tooltip all slots reuse.
		/// </summary>
		private class SlotTooltipObject
		{
			public RxTooltipBase Get()
			{
				return tooltip;
			}
			
			public void Set(RxTooltipBase value)
			{
				tooltip = value;
			}

			RxTooltipBase tooltip;
		}
		
		private static SlotTooltipObject s_slotTooltipObject;
		

		// Static class functions

		public static void SetEnableUnlockChestDialog(bool value)
		{
			RxEquipmentSlot.s_openChestDialogEnabled = value;
		}
		
		public static void ShowUnlockChestDialog(RxHero hero, string offerItemName, RxItemRecord itemRecord = null, bool isPreview = false)
		{
			// Only one unlock-chest dialog exists at a time: this returns early while disabled or
			// while one is open. The buy callback sends the open request and the hide callback
			// forgets the dialog.
			if (!s_openChestDialogEnabled)
			{
				return;
			}
			if (RxEquipmentSlot.s_openChestDialog != null)
			{
				return;
			}
			RxEquipmentSlot.s_openChestDialog = new RxUnlockChestDialog(hero, offerItemName, null, itemRecord, isPreview);
			RxEquipmentSlot.s_openChestDialog.SetBuyButtonCallback(new System.Action(RxEquipmentSlot.OnUnlockChestDialogConfirmed));
			RxEquipmentSlot.s_openChestDialog.SetHideCallback(new System.Action(RxEquipmentSlot.OnUnlockChestDialogClosed), null);
			RxEquipmentSlot.s_openChestDialog.ShowModal(true, false);
		}
		
		private static void OnUnlockChestDialogClosed()
		{
			RxEquipmentSlot.s_openChestDialog = null;
		}
		
		private static void OnUnlockChestDialogConfirmed()
		{
			// Sends an open request with the item's net id, shows the dialog busy and waits for
			// the response; a dialog with no item record only logs an error.
			if (s_openChestDialog != null)
			{
				if (s_openChestDialog.GetItemRecord() != null)
				{
					var msg = new RxInventory_OpenChestRequest();
					msg.id = s_openChestDialog.GetItemRecord().GetNetId();
					RxTransactionServer.instance.SendMessage(msg);
					s_openChestDialog.ToggleBusyIndicator(true);
					RxTransactionServer.instance.AddListener(game.core.RxMessageTypes.INVENTORY_OPEN_CHEST_RESPONSE, new System.Action<RxInventory_OpenChestResponse>(OnOpenChestResponse));
				}
				else
				{
					RxLog.Error("missing chest item record");
				}
			}
		}
		
		/**
		 * Called when the game server sends a response to an open chest request.
		 */
		public static void OnOpenChestResponse(RxInventory_OpenChestResponse msg)
		{
			// The listener comes off first so each request handles one response. On success the
			// dialog hides and the chest open dialog shows the offer's originalOfferItem with the
			// returned descriptions; failures are reported on the open dialog, three of them under
			// the same message id, and unlisted results are ignored.
			RxTransactionServer.instance.RemoveListener(game.core.RxMessageTypes.INVENTORY_OPEN_CHEST_RESPONSE, new System.Action<RxInventory_OpenChestResponse>(OnOpenChestResponse));
			if (RxEquipmentSlot.s_openChestDialog == null)
			{
				return;
			}
			switch (msg.result)
			{
			case RxInventory_OpenChestResponse.RESULT_SUCCESS:
				RxEquipmentSlot.s_openChestDialog.Hide(true);
				Rx3DDialogManager.instance.ShowChestOpenDialog(RxEquipmentSlot.s_openChestDialog.GetOffer().originalOfferItem, msg.descs);
				break;
			case RxInventory_OpenChestResponse.RESULT_GENERAL_ERROR:
			case RxInventory_OpenChestResponse.RESULT_PURCHASE_FAILED:
				RxEquipmentSlot.s_openChestDialog.OnError("unlock_chest_dialog_error_level_unknown");
				break;
			case RxInventory_OpenChestResponse.RESULT_INSUFFICIENT_FUNDS:
				RxEquipmentSlot.s_openChestDialog.OnInsufficientFunds();
				break;
			case RxInventory_OpenChestResponse.RESULT_INVENTORY_FULL:
				RxEquipmentSlot.s_openChestDialog.OnInventoryFull();
				break;
			case RxInventory_OpenChestResponse.RESULT_INVENTORY_MAX_REACHED_FOR_ITEM:
				RxEquipmentSlot.s_openChestDialog.OnError("unlock_chest_dialog_error_level_unknown");
				break;
			}
		}
		
		/// <summary>
		/// The currently open dialog or null; set in ShowUnlockChestDialog and cleared by its hide
		/// callback.
		/// </summary>
		private static RxUnlockChestDialog s_openChestDialog;
	}
}
