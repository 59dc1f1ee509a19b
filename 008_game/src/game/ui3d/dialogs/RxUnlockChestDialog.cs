/*
 * Shows the contents and price of a chest offer in a dialog, along with the button that opens the
 * chest. The constructor looks up the chest's row in the chests CSV, using the offer name with its
 * numeric suffix removed, and picks one of three layouts: a rotating featured item, an item-set
 * grid, or a sampled featured item. It then fires async loot-table and item-preview requests, and
 * their callbacks fill the data collections behind the grids and the rotator. Skin parts are
 * captured as they arrive, and once children exist `UpdateDisplayInfo` fills in labels, the buy
 * button and visibility. `Update` swaps the rotator between `m_currentItem` and `m_nextItem`, with
 * `m_requestPending` keeping preview fetches to one at a time. Outside callers drive the purchase
 * through the buy callback, the busy indicator and the error handlers, and any call made before
 * children exist is queued with `AddInternalInitCallback`.
 */
namespace game.ui3d.dialogs
{
	
	using PlayScript;
	
	using PlayScript.DynamicRuntime;
	
	
	
	using engine.core;
	
	using engine.sound;
	
	using engine.tween;
	
	using engine.tween.easing;
	
	using game.actor;
	
	using game.asset;
	
	using game.core;
	
	using game.messages.inventory;
	
	using game.messages.store;
	
	using game.network;
	
	using game.store;
	
	using game.telemetry;
	
	using game.ui;
	
	using game.ui.core;
	
	using game.ui.data;
	
	using game.ui.events;
	
	using game.ui.utils;
	
	using game.ui3d.controls;
	
	
	
	using game.ui3d.core;
	
	using game.ui3d.layouts;
	
	using game.ui3d.store;
	
	using game.inventory;
	
	
	using _root;
	
	using System;
	
	
	using Array = _root.Array;
	public class RxUnlockChestDialog : RxPanel
	{
		/// <summary>
		/// Seconds each featured item stays in the rotator before `Update` swaps in `m_nextItem`.
		/// </summary>
		private const double FEATURED_ITEM_PREVIEW_DURATION = 1.25;
		
		private string m_offerName;
		
		private RxStore_OfferInfo m_offer;
		
		private RxItemRecord m_itemRecord;
		
		/// <summary>
		/// Set by `ToggleBusyIndicator`; while true, a click on the environment does not hide the
		/// dialog.
		/// </summary>
		private bool m_busy;
		
		private RxSoundChannel m_dialogSoundLoop;
		
		private string m_featuredItemName;
		
		private string m_setName;
		
		private string m_setDisplayName;
		
		/// <summary>
		/// Item shown in the rotator now. `Update` does nothing until the first preview fills this.
		/// </summary>
		private RxInventory_ItemDescription m_currentItem;
		
		/// <summary>
		/// Preloaded item to show on the next swap. It is only set to a description whose full name
		/// differs from the current one, so the rotator never "swaps" to the same item.
		/// </summary>
		private RxInventory_ItemDescription m_nextItem;
		
		/// <summary>
		/// True while a loot-table or preview response is still expected. It keeps `Update` and
		/// `OnSkinPartAdded` from issuing duplicate preview requests.
		/// </summary>
		private bool m_requestPending;
		
		private double m_elapsed;
		
		/// <summary>
		/// Becomes true once `UpdateDisplayInfo` finds a title locale for the chest. After that,
		/// `SetOfferName` no longer refreshes the display.
		/// </summary>
		private bool m_configured;
		
		/// <summary>
		/// Reward records parsed from the non-featured loot-table rows. This is the data provider
		/// of the "also get" grid.
		/// </summary>
		private RxArrayCollection m_chanceData;
		
		/// <summary>
		/// Names from the class feature loot table, cycled through by `Update` using
		/// `m_featuredDataIndex`.
		/// </summary>
		private RxArrayCollection m_featuredData;
		
		/// <summary>
		/// Full names of set items, fed to the item-set grid. Filled either directly from the CSV
		/// or one by one as set previews arrive.
		/// </summary>
		private RxArrayCollection m_itemSetProvider;
		
		/// <summary>
		/// Pauses the rotator timer while the pointer is over an item or the rotator tooltip is
		/// open.
		/// </summary>
		private bool m_timerSuspended;
		
		private int m_numAdded;
		
		private int m_setCount;
		
		/// <summary>
		/// Number of items in the set according to the item-sets CSV. It decides the grid column
		/// count.
		/// </summary>
		private int m_setSize;
		
		private int m_featuredDataIndex;
		
		/// <summary>
		/// True when the chest shows a single featured rotator instead of a set grid.
		/// </summary>
		private bool m_oneFeature;
		
		/// <summary>
		/// Error set by `OnError`. Once non-null, `UpdateDisplayInfo` leaves the error field alone
		/// so the prerequisite text cannot overwrite it.
		/// </summary>
		private string m_errorLocaleId;
		
		private Array m_errorLocalParams;
		
		private RxHero m_hero;
		
		private bool m_isPreview;
		
		private RxTooltipBase m_itemRotatorTooltip;
		
		private RxTextLabel m_titleField;
		
		private RxTextLabel m_openLabel;
		
		private RxTextLabel m_openLabelSet;
		
		private RxTextLabel m_sampleTextLabel;
		
		private RxEquipmentSlot m_itemRotator;
		
		private RxUI3DElement m_itemRotatorBG;
		
		private RxUI3DElement m_itemRotatorBorder;
		
		private RxDataGrid m_itemSetGrid;
		
		private RxUI3DElement m_itemSetGridBG;
		
		private RxTextLabel m_openLabel02;
		
		private RxButton m_buyButton;
		
		private RxBusyIndicator m_busyIndicator;
		
		private RxXFLElement m_chest;
		
		private RxDataGrid m_alsoGetGrid;
		
		private RxUI3DElement m_alsoGetBG;
		
		private RxTextLabel m_errorField;
		
		/// <summary>
		/// Flare bitmaps collected from the chest art. They are spun by `PlayShineAnimation` and
		/// stopped by `EndShineAnimation`.
		/// </summary>
		private Array m_flares;
		
		/// <summary>
		/// `offer` and `itemRecord` may be null; `GetOffer` then looks the offer up by name.
		/// `isPreview` disables the buy button and hides its label.
		/// </summary>
		public RxUnlockChestDialog(RxHero hero, string offerName, RxStore_OfferInfo offer = null, RxItemRecord itemRecord = null, bool isPreview = false) : base("unlock_chest_dialog", null, false, 0)
		{
			this.m_elapsed = double.NaN;
			this.m_offer = offer;
			this.m_itemRecord = itemRecord;
			this.m_configured = false;
			this.m_showSoundId = "uiChestPanelOpen";
			this.m_elapsed = 0;
			this.m_flares = _root.Array_fn.Array();
			this.m_chanceData = new RxArrayCollection(null);
			this.m_featuredData = new RxArrayCollection(null);
			this.m_itemSetProvider = new RxArrayCollection(null);
			this.m_numAdded = 0;
			this.m_setCount = 0;
			this.m_oneFeature = false;
			this.m_hero = hero;
			this.m_isPreview = isPreview;
			// Stores the name only. Children do not exist yet, so no display update happens here.
			this.SetOfferName(offerName);
			// Splitting on underscore-plus-digits and keeping the first piece removes the numeric
			// suffix: "chest_gold_12" splits into "chest_gold" and "", so the CSV key is
			// "chest_gold".
			string chestNamePrefix = PSConverter.ImplicitToString((object)_root.String.split(this.m_offerName, new _root.RegExp("_[0-9]+", string.Empty), int.MaxValue)[0]);
			// Chests with no CSV row are treated as type "normal".
			string chestType = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? "normal" : RxGlobalAssets.s_chestsCSV.GetMappedString("type", chestNamePrefix);
			string classLootTableId = null;
			RxHeroLocal localHero = RxJoin.GetLocalHero();
			// Player class values 0, 1 and 2 each select their own feature loot-table column. Any
			// other value is logged and leaves `classLootTableId` null, which falls through to the
			// other layouts.
			uint playerClass = localHero.GetPlayerClass();
			if (playerClass == 0)
			{
				classLootTableId = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("knightLootTableFeature", chestNamePrefix);
			}
			else if (playerClass == 1)
			{
				classLootTableId = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("archerLootTableFeature", chestNamePrefix);
			}
			else if (playerClass == 2)
			{
				classLootTableId = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("wizardLootTableFeature", chestNamePrefix);
			}
			else
			{
				RxLog.Error("RxUnlockChestDialog: unknown player class", Object_fn.Object(new string[] { "playerClass", "playerClassName" }, new object[] { playerClass, localHero.GetClass() }));
			}
			// The secondary loot table feeds the "also get" grid in every layout.
			string lootTableId = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("secondaryLootTable", chestNamePrefix);
			// A class feature table takes priority over the chest type. Both tables are requested:
			// the feature table fills the rotator list, and the secondary table fills the reward
			// grid.
			if (classLootTableId != null && classLootTableId != string.Empty)
			{
				this.m_oneFeature = true;
				this.m_requestPending = true;
				RxInventoryUtils.RequestLootTable(classLootTableId, new System.Action<_root.Vector<RxInventory_LootTableRow>>(this.OnLootTableFeatureResponse));
				RxInventoryUtils.RequestLootTable(lootTableId, new System.Action<_root.Vector<RxInventory_LootTableRow>>(this.OnLootTableResponse));
			}
			else if (chestType == "onefeature")
			{
				this.m_oneFeature = true;
				this.m_requestPending = true;
				RxInventoryUtils.RequestLootTable(lootTableId, new System.Action<_root.Vector<RxInventory_LootTableRow>>(this.OnLootTableResponse));
			}
			else
			{
				// In the remaining layout, a non-empty `itemSets` cell switches the dialog to the
				// set grid. With an empty cell, the featured item again comes from the loot table.
				string itemSetNames = RxGlobalAssets.s_chestsCSV.GetMappedString("itemSets", chestNamePrefix);
				if (itemSetNames != null && itemSetNames != string.Empty)
				{
					Array itemSetArray = _root.String.split(itemSetNames, ",", int.MaxValue);
					// A single set is used as is. With several sets, the first one whose
					// lowercased name starts with the hero class name (minus its first five
					// characters, also lowercased) is chosen. If none matches, `m_setName` stays
					// null.
					if (itemSetArray.length == 1)
					{
						this.m_setName = PSConverter.ImplicitToString((object)itemSetArray[0]);
					}
					else if (itemSetArray.length > 0)
					{
						Array.ArrayEnumeratorStruct itemSetEnumerator = Array.GetValueEnumerator(itemSetArray);
						while (itemSetEnumerator.MoveNext())
						{
							string itemSetItem = PSConverter.ToString(itemSetEnumerator.Current);
							if (_root.String.indexOf(_root.String.toLowerCase(itemSetItem), _root.String.toLowerCase(_root.String.slice(hero.GetClass(), 5)), 0) == 0)
							{
								this.m_setName = itemSetItem;
								break;
							}
						}
					}
					int currentItemsColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("currentItems");
					int displayNameColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("displayName");
					int numItemsColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("numberOfItemsInSet");
					int levelRangeColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("levelRange");
					this.m_setDisplayName = RxGlobalAssets.s_itemSetsCSV.GetRowString(this.m_setName, displayNameColumn);
					Array setItemsArray = _root.String.split(RxGlobalAssets.s_itemSetsCSV.GetRowString(this.m_setName, currentItemsColumn), ",", int.MaxValue);
					string levelRange = RxGlobalAssets.s_itemSetsCSV.GetRowString(this.m_setName, levelRangeColumn);
					this.m_setSize = RxGlobalAssets.s_itemSetsCSV.GetRowInt(this.m_setName, numItemsColumn);
					// With a level range, each set item gets an async preview, and the grid fills
					// as `OnSetItemPreviewFetched` fires, in arrival order. Names absent from the
					// item CSV are requested under a scaled name, e.g. range "3" and item "helm"
					// give "dynamic_scalingItem_bound3_helm".
					if (levelRange != null && levelRange != string.Empty)
					{
						Array.ArrayEnumeratorStruct setItemEnumerator = Array.GetValueEnumerator(setItemsArray);
						while (setItemEnumerator.MoveNext())
						{
							string itemName = PSConverter.ToString(setItemEnumerator.Current);
							int rowNum = RxGlobalAssets.s_itemCSV.GetRowNumberFromFirstColumnMapping(itemName);
							if (rowNum == -1)
							{
								RxInventoryUtils.RequestItemPreview("dynamic_scalingItem_bound" + levelRange + "_" + itemName, new System.Action<RxInventory_ItemDescription>(this.OnSetItemPreviewFetched), string.Empty);
							}
							else
							{
								RxInventoryUtils.RequestItemPreview(itemName, new System.Action<RxInventory_ItemDescription>(this.OnSetItemPreviewFetched), string.Empty);
							}
						}
					}
					else
					{
						// Without a level range, the raw item names from the CSV become the grid
						// data at once.
						this.m_itemSetProvider.SetSource(setItemsArray, true);
					}
				}
				this.m_requestPending = true;
				RxInventoryUtils.RequestLootTable(lootTableId, new System.Action<_root.Vector<RxInventory_LootTableRow>>(this.OnLootTableResponse));
			}
			this.m_centerAligned = true;
		}
		
		/// <summary>
		/// Called once per named skin part. It caches each part and configures it, and some
		/// branches depend on state the constructor or the loot callbacks have already set.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				this.m_titleField = element as RxTextLabel;
			}
			else if (name == "openLabel02")
			{
				this.m_openLabel02 = element as RxTextLabel;
			}
			else if (name == "sampleText")
			{
				this.m_sampleTextLabel = element as RxTextLabel;
			}
			else if (name == "itemRotator")
			{
				this.m_itemRotator = element as RxEquipmentSlot;
				this.m_itemRotator.SetAutoLayout(true);
				this.m_itemRotator.SetUseLargeItemIcons(true);
				// Passes a fixed flag set to the slot's configuration as is.
				this.m_itemRotator.ConfigureFlags(49709u);
				// Click-to-tooltip is opt-in through a launch parameter. `OnItemRotatorClicked`
				// and `OnItemRotatorTooltipHidden` then take turns registering each other.
				if (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
				{
					this.m_itemRotator.addEventListener("click", new System.Action<RxMouseEvent>(this.OnItemRotatorClicked), false, 0, true);
				}
				// Covers the case where the loot table answered before the rotator existed:
				// `OnLootTableResponse` then cleared `m_requestPending` without requesting the
				// featured preview, so the request is made here.
				if (!this.m_requestPending && this.m_setName == null && this.m_featuredItemName != null)
				{
					this.m_requestPending = true;
					RxInventoryUtils.RequestItemPreview(this.m_featuredItemName, new System.Action<RxInventory_ItemDescription>(this.OnItemPreviewFetched), string.Empty);
				}
			}
			else if (name == "chestContainer")
			{
				this.m_chest = element as RxXFLElement;
				// Chest art is built later by `CreateFromXFL`. These listeners collect its flare
				// bitmaps and start the shine once its children exist.
				this.m_chest.addEventListener("RxSkinPartAdded", new System.Action<RxUIEvent>(this.OnChestSkinPartAdded), false, 0, true);
				this.m_chest.addEventListener("RxChildrenCreated", new System.Action<RxUIEvent>(this.OnChestChildrenCreated), false, 0, true);
			}
			else if (name == "itemRotatorBG")
			{
				this.m_itemRotatorBG = element;
			}
			else if (name == "itemRotatorBorder")
			{
				this.m_itemRotatorBorder = element;
			}
			else if (name == "itemSetGrid")
			{
				this.m_itemSetGrid = element as RxDataGrid;
				// Column count follows the set size. Five items make one row of five, six make two
				// rows of three, and every other size uses four columns.
				int width = 4;
				if (this.m_setSize == 5)
				{
					width = 5;
				}
				else if (this.m_setSize == 6)
				{
					width = 3;
				}
				RxVerticalGridLayout layout = this.m_itemSetGrid.GetLayout() as RxVerticalGridLayout;
				if (layout != null)
				{
					layout.SetGridWidth(width);
					layout.SetAutoSizeRenderers(true, true);
				}
				this.m_itemSetGrid.SetClippingEnabled(false);
				this.m_itemSetGrid.SetCellClassInitializer(new System.Action<RxEquipmentSlot, int>(this.ItemSetRendererInitilizer));
				this.m_itemSetGrid.SetDataProvider(this.m_itemSetProvider, null, null);
			}
			else if (name == "itemSetGridBG")
			{
				this.m_itemSetGridBG = element;
			}
			else if (name == "openLabel")
			{
				this.m_openLabel = element as RxTextLabel;
				this.m_openLabel.useHTMLText = true;
			}
			else if (name == "openLabelSet")
			{
				this.m_openLabelSet = element as RxTextLabel;
				this.m_openLabelSet.useHTMLText = true;
			}
			else if (name == "closeButton")
			{
				this.m_closeButton = element as RxButton;
				this.m_closeButton.SetCallback(new System.Action(this.OnCloseButtonClicked), null);
			}
			else if (name == "buyButton")
			{
				this.m_buyButton = element as RxButton;
				// Preview dialogs show the price but cannot be used to buy.
				this.m_buyButton.enabled = !this.m_isPreview;
			}
			else if (name == "busyIndicator")
			{
				this.m_busyIndicator = element as RxBusyIndicator;
				this.m_busyIndicator.includeInBounds = false;
				this.m_busyIndicator.SetLabelId("label_opening_chest", null);
			}
			else if (name == "itemAlsoGet")
			{
				this.m_alsoGetGrid = element as RxDataGrid;
				RxVerticalGridLayout layout = this.m_alsoGetGrid.GetLayout() as RxVerticalGridLayout;
				if (layout != null)
				{
					layout.SetAutoSizeRenderers(true, true);
				}
				this.m_alsoGetGrid.GetLayout().SetSizeToContent(true);
				this.m_alsoGetGrid.SetCellClassInitializer(new System.Action<RxUI3DElement, int>(this.ConfigRewardEquipmentSlot));
				this.m_alsoGetGrid.SetDataProvider(this.m_chanceData, null, null);
				this.m_alsoGetGrid.SetClippingEnabled(false);
			}
			else if (name == "alsoGetBG")
			{
				this.m_alsoGetBG = element;
			}
			else if (name == "errorField")
			{
				this.m_errorField = element as RxTextLabel;
				this.m_errorField.SetMaxLines(2, false);
			}
		}

		/// <summary>
		/// Cell initializer for the "also get" reward grid. It configures each slot and places its
		/// tooltip above the cell; cells that are not equipment slots are left as they are.
		/// </summary>
		private void ConfigRewardEquipmentSlot(RxUI3DElement cell, int childIndex)
		{
			RxEquipmentSlot slot = cell as RxEquipmentSlot;
			if (slot != null)
			{
				slot.ConfigureFlags(17189u);
				slot.SetTooltipPlacement("top");
			}
		}
		
		/// <summary>
		/// Keeps only the bitmaps named flare1 to flare3 from the chest art, in the order they are
		/// added.
		/// </summary>
		protected virtual void OnChestSkinPartAdded(RxUIEvent @event)
		{
			RxBitmap bitmap = @event.data as RxBitmap;
			if (bitmap != null)
			{
				string flareName = bitmap.name;
				if (flareName == "flare1" || flareName == "flare2" || flareName == "flare3")
				{
					this.m_flares.push(bitmap);
				}
			}
		}
		
		protected virtual void OnChestChildrenCreated(RxUIEvent @event)
		{
			this.PlayShineAnimation();
		}
		
		/// <summary>
		/// Cell initializer for the set grid. It puts tooltips to the right and pauses the rotator
		/// timer while the pointer is over a slot.
		/// </summary>
		protected virtual void ItemSetRendererInitilizer(RxEquipmentSlot slot, int childIndex)
		{
			string itemSetItem = this.m_itemSetProvider.GetItemAt(childIndex) as string;
			slot.ConfigureFlags(49964u);
			slot.SetTooltipPlacement("right");
			slot.addEventListener("rollOver", new System.Action<RxMouseEvent>(this.OnItemRollOver), false, 0, true);
			slot.addEventListener("rollOut", new System.Action<RxMouseEvent>(this.OnItemRollOut), false, 0, true);
		}
		
		private void OnItemRollOver(RxMouseEvent @event)
		{
			this.m_timerSuspended = true;
		}
		
		private void OnItemRollOut(RxMouseEvent @event)
		{
			this.m_timerSuspended = false;
		}
		
		/// <summary>
		/// Handles the secondary loot table. It may pick the featured item out of it and turns the
		/// remaining rows into reward records for the "also get" grid.
		/// </summary>
		protected virtual void OnLootTableResponse(_root.Vector<RxInventory_LootTableRow> response)
		{
			string itemList = string.Empty;
			// Works on a copy so that removing the featured row does not change the caller's
			// vector.
			_root.Vector<RxInventory_LootTableRow> clonedResponse = response.concat();
			for (int i = 0; i < clonedResponse.length; i++)
			{
				// Only chests without a set and without a featured item yet take the first row
				// with `isFeatured` greater than 0. That row is removed, and `i--` makes the loop
				// revisit the element that slid into slot `i`.
				if (this.m_setName == null && this.m_featuredItemName == null && clonedResponse[i].isFeatured > 0)
				{
					this.m_featuredItemName = clonedResponse[i].itemName;
					clonedResponse.splice(i, 1);
					i--;
					continue;
				}
				if (itemList != string.Empty)
				{
					itemList += ",";
				}
				itemList += clonedResponse[i].itemName;
			}
			// Rows are joined as "a,b,c" and parsed in one call. If the only row was the featured
			// one, the grid stays empty.
			if (itemList != null && _root.String.get_length(itemList) > 0)
			{
				_root.Vector<RxItemRecord> itemRecords = RxInventoryUtils.ParseRewardString(itemList, "unlock_chest");
				for (int i = 0; i < itemRecords.length; i++)
				{
					this.m_chanceData.AddItem(itemRecords[i]);
				}
			}
			// `m_requestPending` stays true until `OnItemPreviewFetched` runs. If the rotator is
			// not created yet, the flag is cleared so that `OnSkinPartAdded` can issue the
			// request.
			if (this.m_featuredItemName != null && this.m_itemRotator != null)
			{
				RxInventoryUtils.RequestItemPreview(this.m_featuredItemName, new System.Action<RxInventory_ItemDescription>(this.OnItemPreviewFetched), string.Empty);
			}
			else
			{
				this.m_requestPending = false;
			}
		}
		
		/// <summary>
		/// Handles the class feature loot table. The first row becomes the starting featured item,
		/// and every row gets a preview request and is appended to `m_featuredData` for cycling.
		/// </summary>
		protected virtual void OnLootTableFeatureResponse(_root.Vector<RxInventory_LootTableRow> response)
		{
			_root.Vector<RxInventory_LootTableRow> clonedResponse = response.concat();
			for (int i = 0; i < clonedResponse.length; i++)
			{
				if (this.m_featuredItemName == null)
				{
					this.m_featuredItemName = clonedResponse[i].itemName;
					this.m_featuredDataIndex = 0;
				}
				RxInventoryUtils.RequestItemPreview(clonedResponse[i].itemName, new System.Action<RxInventory_ItemDescription>(this.OnItemPreviewFetched), string.Empty);
				this.m_featuredData.AddItem(clonedResponse[i].itemName);
			}
		}
		
		/// <summary>
		/// Receives every rotator preview. The first one fills the rotator directly, and a later
		/// one is kept as `m_nextItem` only if that slot is empty and its name differs from the
		/// current item; otherwise the response is dropped.
		/// </summary>
		protected virtual void OnItemPreviewFetched(RxInventory_ItemDescription desc)
		{
			this.m_requestPending = false;
			if (this.m_currentItem == null)
			{
				this.SetRotator(desc);
				this.m_currentItem = desc;
			}
			else if (this.m_nextItem == null && desc.summaryInfo.fullName != this.m_currentItem.summaryInfo.fullName)
			{
				this.m_nextItem = desc;
			}
		}
		
		/// <summary>
		/// Appends to the set grid in arrival order, which may differ from the CSV order.
		/// </summary>
		protected virtual void OnSetItemPreviewFetched(RxInventory_ItemDescription desc)
		{
			this.m_itemSetProvider.AddItem(desc.summaryInfo.fullName);
		}
		
		/// <summary>
		/// Runs each frame while the dialog is in the update queue. It makes sure a next item is
		/// being fetched and swaps it in after `FEATURED_ITEM_PREVIEW_DURATION`.
		/// </summary>
		public override void Update(double deltaTime)
		{
			if (this.m_currentItem != null)
			{
				this.m_elapsed += deltaTime;
				// Dynamic random items are fetched again under the same name, so each request can
				// return a different roll for the next slot.
				if (RxInventoryUtils.IsDynamicRandomItemType(this.m_featuredItemName) && this.m_nextItem == null)
				{
					if (!this.m_requestPending)
					{
						this.m_requestPending = true;
						RxInventoryUtils.RequestItemPreview(this.m_featuredItemName, new System.Action<RxInventory_ItemDescription>(this.OnItemPreviewFetched), string.Empty);
					}
				}
				else if (this.m_featuredData.GetLength() > 0 && this.m_nextItem == null)
				{
					if (!this.m_requestPending)
					{
						this.m_requestPending = true;
						this.m_featuredDataIndex = (this.m_featuredDataIndex + 1) % this.m_featuredData.GetLength();
						string nextItem = this.m_featuredData.GetItemAt(this.m_featuredDataIndex) as string;
						RxInventoryUtils.RequestItemPreview(nextItem, new System.Action<RxInventory_ItemDescription>(this.OnItemPreviewFetched), string.Empty);
					}
				}
				else if (!this.m_timerSuspended && this.m_elapsed > FEATURED_ITEM_PREVIEW_DURATION)
				{
					this.m_elapsed = 0;
					if (this.m_nextItem != null)
					{
						this.SetRotator(this.m_nextItem);
						this.m_currentItem = this.m_nextItem;
						this.m_nextItem = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Shows a description in the rotator. Before children exist, the call is queued with
		/// `desc` as its argument and replayed once they are created.
		/// </summary>
		private void SetRotator(RxInventory_ItemDescription desc)
		{
			if (this.m_childrenCreated)
			{
				if (this.m_itemRotator != null)
				{
					this.m_itemRotator.SetData(desc);
					this.m_itemRotator.addEventListener("rollOver", new System.Action<RxMouseEvent>(this.OnItemRollOver), false, 0, true);
					this.m_itemRotator.addEventListener("rollOut", new System.Action<RxMouseEvent>(this.OnItemRollOut), false, 0, true);
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<RxInventory_ItemDescription>(this.SetRotator), Array_fn.Array(desc));
			}
		}
		
		/// <summary>
		/// On success, `SetOfferName` is called again now that children exist, so that
		/// `UpdateDisplayInfo` runs. The level check comes after it, so its error message replaces
		/// any prerequisite text.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				this.SetOfferName(this.m_offerName);
				if (this.m_itemRecord != null)
				{
					int itemReqLevel = this.m_itemRecord.GetEquipLevelFromCSV();
					if (this.m_hero.GetLevel() < itemReqLevel)
					{
						this.OnError("dialog_unlock_chest_required_level", Array_fn.Array(itemReqLevel));
					}
				}
			}
		}
		
		/// <summary>
		/// Centres both grids on x = 0 and wraps each background 5 units around it. For example, a
		/// grid 200 wide sits at x −100, and its background sits at x −105 with width 210.
		/// </summary>
		protected override void LayoutChildren()
		{
			if (this.m_itemSetGrid != null)
			{
				this.m_itemSetGrid.x = -this.m_itemSetGrid.width / 2;
				if (this.m_itemSetGridBG != null)
				{
					this.m_itemSetGridBG.x = this.m_itemSetGrid.x - 5;
					this.m_itemSetGridBG.y = this.m_itemSetGrid.y - 5;
					this.m_itemSetGridBG.width = this.m_itemSetGrid.width + 10;
					this.m_itemSetGridBG.height = this.m_itemSetGrid.height + 10;
				}
			}
			if (this.m_alsoGetGrid != null)
			{
				this.m_alsoGetGrid.x = -this.m_alsoGetGrid.width / 2;
				if (this.m_alsoGetBG != null)
				{
					this.m_alsoGetBG.x = this.m_alsoGetGrid.x - 5;
					this.m_alsoGetBG.y = this.m_alsoGetGrid.y - 5;
					this.m_alsoGetBG.width = this.m_alsoGetGrid.width + 10;
					this.m_alsoGetBG.height = this.m_alsoGetGrid.height + 10;
				}
			}
		}
		
		/// <summary>
		/// Spins each flare a full turn with linear easing and repeat −1. Even indices turn
		/// clockwise and odd ones counter-clockwise. The second `Tween.to` argument is
		/// `(int(i*0.5)+1)*30`, giving 30, 30 and 60 for flares 0, 1 and 2.
		/// </summary>
		private void PlayShineAnimation()
		{
			RxBitmap flare = default(RxBitmap);
			int dir = 0;
			int delay = 0;
			for (int i = 0; i < this.m_flares.length; i++)
			{
				flare = PSConverter.UntypedToObject(this.m_flares[i]) as RxBitmap;
				if (flare != null)
				{
					dir = i % 2 != 0 ? -1 : 1;
					delay = (PSConverter.ToInt(i * 0.5) + 1) * 30;
					Tween.to(flare, delay, Object_fn.Object(new string[] { "rotation", "repeat", "ease" }, new object[] { 360 * dir, -1, new System.Func<double, double, double, double, double>(Linear.easeNone) }));
				}
			}
		}
		
		/// <summary>
		/// Stops every tween on the collected flares. It runs before the chest art is rebuilt and
		/// when the dialog leaves the stage.
		/// </summary>
		private void EndShineAnimation()
		{
			RxBitmap flare = default(RxBitmap);
			for (int i = 0; i < this.m_flares.length; i++)
			{
				flare = PSConverter.UntypedToObject(this.m_flares[i]) as RxBitmap;
				if (flare != null)
				{
					Tween.killTweensOf(flare, false);
				}
			}
		}
		
		/// <summary>
		/// Maps a random-reward placeholder name to a locale id and a quality style. A null or
		/// unrecognised name falls back to the gold label with "normal" style.
		/// </summary>
		private object GetTooltipDataForItemSlot(string itemName)
		{
			string locale = null;
			string itemStyle = null;
			if (itemName != null)
			{
				switch (itemName)
				{
				case "itemFine":
				{
					locale = "dialog_unlock_chest_random_fine";
					itemStyle = "good";
					break;
				}
					
				case "itemSuperior":
				{
					locale = "dialog_unlock_chest_random_superior";
					itemStyle = "superior";
					break;
				}
					
				case "itemEpic":
				{
					locale = "dialog_unlock_chest_random_epic";
					itemStyle = "epic";
					break;
				}
					
				case "itemLegendary":
				{
					locale = "dialog_unlock_chest_random_legendary";
					itemStyle = "legendary";
					break;
				}
					
				case "itemjewel_Fine":
				{
					locale = "dialog_unlock_chest_random_jewel_fine";
					itemStyle = "good";
					break;
				}
					
				case "itemjewel_Superior":
				{
					locale = "dialog_unlock_chest_random_jewel_superior";
					itemStyle = "superior";
					break;
				}
					
				case "itemjewel_Epic":
				{
					locale = "dialog_unlock_chest_random_jewel_epic";
					itemStyle = "epic";
					break;
				}
					
				case "itemjewel_Legendary":
				{
					locale = "dialog_unlock_chest_random_jewel_legendary";
					itemStyle = "legendary";
					break;
				}
					
				case "itemPotions":
				{
					locale = "dialog_unlock_chest_random_potion";
					itemStyle = "normal";
					break;
				}
					
				}
			}
			if (locale == null)
			{
				locale = "dialog_unlock_chest_gold";
				itemStyle = "normal";
			}
			if (locale != null && itemStyle != null)
			{
				return Object_fn.Object(new string[] { "localeId", "itemStyle" }, new object[] { locale, itemStyle });
			}
			return null;
		}
		
		/// <summary>
		/// A null name keeps the current one. The display refreshes only once children exist and
		/// the chest is not yet configured.
		/// </summary>
		public virtual void SetOfferName(string offerName)
		{
			if (offerName != null)
			{
				this.m_offerName = offerName;
			}
			if (this.m_childrenCreated && !this.m_configured)
			{
				this.UpdateDisplayInfo();
			}
		}
		
		/// <summary>
		/// Uses the offer passed to the constructor if there is one. Otherwise it takes the first
		/// match for the offer name in the "_special" store, and returns null after logging an
		/// error when there is none.
		/// </summary>
		public virtual RxStore_OfferInfo GetOffer()
		{
			if (this.m_offer != null)
			{
				return this.m_offer;
			}
			_root.Vector<RxStore_OfferInfo> offers = RxStore.instance.GetOffersByStore("_special", this.m_offerName);
			if (offers == null || offers.length == 0)
			{
				RxLog.Error("RxUnlockChestDialog: Could not find an offer", Object_fn.Object(new string[] { "offerName" }, new object[] { this.m_offerName }));
				return null;
			}
			return offers[0];
		}
		
		public virtual RxItemRecord GetItemRecord()
		{
			return this.m_itemRecord;
		}
		
		/// <summary>
		/// Builds the visible state from the offer and the chest CSV row. It does nothing before
		/// children exist.
		/// </summary>
		private void UpdateDisplayInfo()
		{
			if (this.m_childrenCreated)
			{
				RxStore_OfferInfo offer = this.GetOffer();
				// A non-zero flag set means at least one prerequisite failed. It both shows the
				// error text and hides the buy button.
				uint preReqFlags = RxStore.OfferPrerequisitesMet(offer);
				if (this.m_errorField != null && this.m_errorLocaleId == null)
				{
					if (preReqFlags != 0)
					{
						object errorLabel = this.GetErrorLabelForPreReq(preReqFlags, offer);
						this.m_errorField.visible = true;
						this.m_errorField.SetLocaleId(new PSGetMember("localeId").GetMemberToString(errorLabel), new PSGetMember("params").GetMemberToReference<Array>(errorLabel), false);
					}
					else
					{
						this.m_errorField.visible = false;
					}
				}
				if (this.m_buyButton != null)
				{
					if (offer != null && offer.currencies != null && offer.currencies.length > 0 && preReqFlags == 0)
					{
						this.m_buyButton.visible = true;
						this.m_buyButton.SetPriceValueToOffer(offer, this.m_isPreview);
						this.m_buyButton.SetLocaleId(!this.m_isPreview ? "label_open_chest" : null, null);
					}
					else
					{
						this.m_buyButton.visible = false;
					}
				}
				if (this.m_titleField != null)
				{
					string chestNamePrefix = PSConverter.ImplicitToString((object)_root.String.split(this.m_offerName, new _root.RegExp("_[0-9]+", string.Empty), int.MaxValue)[0]);
					string locId = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("titleLocString", chestNamePrefix);
					string openLoc = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("openLocString", chestNamePrefix);
					string rarity = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("rarity", chestNamePrefix);
					string chestName = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("chestName", chestNamePrefix);
					string openLabel = !RxGlobalAssets.s_chestsCSV.RowExists(chestNamePrefix) ? null : RxGlobalAssets.s_chestsCSV.GetMappedString("openLabel", chestNamePrefix);
					// Rebuilding the chest art first stops the old flares and clears the list. The
					// new art then adds fresh flares through `OnChestSkinPartAdded` and starts the
					// shine in `OnChestChildrenCreated`.
					if (this.m_chest != null)
					{
						this.EndShineAnimation();
						this.m_flares = _root.Array_fn.Array();
						this.m_chest.CreateFromXFL("unlock_chest_dialog", "mc/" + chestName, false, 0, true);
					}
					// Without a title locale the dialog stays unconfigured, so the next
					// `SetOfferName` call tries again.
					if (locId != null)
					{
						this.m_titleField.StyleForItemQuality(rarity);
						this.m_titleField.SetLocaleId(locId, null, false);
						this.m_configured = true;
						if (openLoc != null)
						{
							this.m_openLabel02.SetLocaleId(openLoc, null, false);
						}
						else
						{
							this.m_openLabel02.SetLocaleId("dialog_unlock_chest_chance", null, false);
						}
						string color = RxUIColorUtils.GetHexForItemQualityColor(rarity);
						// Three layouts. One-feature mode shows the rotator and the set-style
						// label. Set mode shows the grid and fills the label with the set's
						// display name. Otherwise the rotator is shown with the rarity-based open
						// label and the sample text.
						if (this.m_oneFeature)
						{
							this.m_itemRotator.visible = true;
							this.m_itemRotatorBG.visible = true;
							this.m_itemRotatorBorder.visible = true;
							this.m_itemSetGrid.visible = false;
							this.m_itemSetGridBG.visible = false;
							this.m_openLabel.visible = false;
							this.m_openLabelSet.visible = true;
							this.m_sampleTextLabel.visible = false;
							this.m_openLabelSet.SetLocaleId(openLabel, null, false);
						}
						else if (this.m_setName != null)
						{
							this.m_itemRotator.visible = false;
							this.m_itemRotatorBG.visible = false;
							this.m_itemRotatorBorder.visible = false;
							this.m_itemSetGrid.visible = true;
							this.m_itemSetGridBG.visible = true;
							this.m_openLabel.visible = false;
							this.m_openLabelSet.visible = true;
							this.m_sampleTextLabel.visible = false;
							this.m_openLabelSet.SetLocaleId(openLabel, Array_fn.Array(this.m_setDisplayName), false);
						}
						else
						{
							this.m_itemRotator.visible = true;
							this.m_itemRotatorBG.visible = true;
							this.m_itemRotatorBorder.visible = true;
							this.m_itemSetGrid.visible = false;
							this.m_itemSetGridBG.visible = false;
							this.m_openLabel.visible = true;
							this.m_openLabelSet.visible = false;
							this.m_sampleTextLabel.visible = true;
							this.m_openLabel.SetLocaleId(openLabel, Array_fn.Array(RxInventoryUtils.GetLocIdForQualityIdentifier(rarity)), false);
							this.m_sampleTextLabel.SetLocaleId("dialog_unlock_chest_sample", null, false);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Shows a given error and remembers it, so that `UpdateDisplayInfo` will not replace it.
		/// It also ends any busy state, which makes the buy button hidden because the error field
		/// is visible.
		/// </summary>
		public virtual void OnError(string localeId, Array localParams = null)
		{
			this.m_errorLocaleId = localeId;
			this.m_errorLocalParams = localParams;
			this.m_errorField.visible = true;
			this.m_errorField.SetLocaleId(this.m_errorLocaleId, this.m_errorLocalParams, false);
			this.ToggleBusyIndicator(false);
		}
		
		/// <summary>
		/// While busy, the indicator spins, the close button is disabled and the buy button is
		/// hidden. Before children exist, only `m_busy` is recorded and the UI part is queued with
		/// the same argument.
		/// </summary>
		public virtual void ToggleBusyIndicator(bool value)
		{
			Array args = PlayScript.Support.CreateArgumentsArray(new System.Action<bool>(this.ToggleBusyIndicator), new object[] { value });
			this.m_busy = value;
			if (this.m_childrenCreated)
			{
				if (this.m_busyIndicator != null)
				{
					this.m_busyIndicator.visible = value;
					if (value)
					{
						this.m_busyIndicator.Start();
					}
					else
					{
						this.m_busyIndicator.Stop();
					}
				}
				if (this.m_closeButton != null)
				{
					this.m_closeButton.enabled = !value;
				}
				if (this.m_buyButton != null)
				{
					// The buy button comes back only when no error is on display.
					this.m_buyButton.visible = !value && !this.m_errorField.visible;
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<bool>(this.ToggleBusyIndicator), args);
			}
		}
		
		/// <summary>
		/// Wires the purchase action to the buy button. If children do not exist yet, the call is
		/// deferred until they do.
		/// </summary>
		public virtual void SetBuyButtonCallback(System.Delegate callback)
		{
			if (this.m_childrenCreated)
			{
				if (this.m_buyButton != null)
				{
					this.m_buyButton.SetCallback(callback, null);
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<System.Delegate>(this.SetBuyButtonCallback), Array_fn.Array(callback));
			}
		}
		
		/// <summary>
		/// Picks one message by bit priority: 4 (expired) first, then 2 (level, with the unlock
		/// level), then 8 (class, with the class title), otherwise a generic message. For example,
		/// flags 6 give the expiry message.
		/// </summary>
		private object GetErrorLabelForPreReq(uint flags, RxStore_OfferInfo offer)
		{
			object ret = Object_fn.Object();
			if ((flags & 4u) != 0)
			{
				new PSSetMember("localeId").SetMemberToString(ret, "unlock_chest_dialog_error_offer_expired");
			}
			else if ((flags & 2u) != 0)
			{
				new PSSetMember("localeId").SetMemberToString(ret, "unlock_chest_dialog_error_level_too_low");
				new PSSetMember("params").SetMemberToReference<Array>(ret, Array_fn.Array(offer.unlockLevel));
			}
			else if ((flags & 8u) != 0)
			{
				new PSSetMember("localeId").SetMemberToString(ret, "unlock_chest_dialog_error_wrong_class");
				new PSSetMember("params").SetMemberToReference<Array>(ret, Array_fn.Array(RxPlayerClassUtils.GetStringIdForPlayerClassTitle(offer.playerClass)));
			}
			else
			{
				new PSSetMember("localeId").SetMemberToString(ret, "unlock_chest_dialog_error_level_unknown");
			}
			return ret;
		}
		
		/// <summary>
		/// Stops the looping panel sound before the close sound plays, so the two do not overlap.
		/// </summary>
		protected virtual void OnCloseButtonClicked()
		{
			this.StopAllSounds();
			RxSoundTable.Play("ui", "uiChestPanelClose", 0, null, null, null);
			this.Hide(false);
		}
		
		protected override void PlayShowSound()
		{
			base.PlayShowSound();
			// Keeps a handle to the loop so that `StopAllSounds` can stop it later.
			this.m_dialogSoundLoop = RxSoundTable.Play("ui", "uiChestPanelLoop", 0, null, null, null);
		}
		
		private void StopAllSounds()
		{
			if (this.m_dialogSoundLoop != null)
			{
				this.m_dialogSoundLoop.Stop();
				this.m_dialogSoundLoop = null;
			}
		}
		
		/// <summary>
		/// Joining the update queue starts the rotator in `Update`. The telemetry event carries the
		/// offer id, or null if no offer is found.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			this.AddToUpdateQueue();
			RxStore_OfferInfo offer = this.GetOffer();
			RxTelemetry.SendUIShowOfferTelemetryEvent(RxUITelemetry.CreateUITelemetryDataObject2("unlockchestdialog", null, offer == null ? null : offer.offerId, null), null);
		}
		
		/// <summary>
		/// Undoes the stage-time setup: the sound loop, the per-frame updates, the busy state, the
		/// flare tweens and the chest listeners.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			this.StopAllSounds();
			this.RemoveFromUpdateQueue();
			this.ToggleBusyIndicator(false);
			this.EndShineAnimation();
			if (this.m_chest != null)
			{
				this.m_chest.removeEventListener("RxSkinPartAdded", new System.Action<RxUIEvent>(this.OnChestSkinPartAdded), false);
				this.m_chest.removeEventListener("RxChildrenCreated", new System.Action<RxUIEvent>(this.OnChestChildrenCreated), false);
			}
		}
		
		protected override void OnEnvironmentClick()
		{
			if (!this.m_busy)
			{
				this.Hide(false);
			}
		}
		
		/// <summary>
		/// Offers to buy one step of inventory capacity and quotes its quantity in the message when
		/// that offer exists. Either way, the busy state is cleared so the dialog can be used
		/// again.
		/// </summary>
		public virtual void OnInventoryFull()
		{
			RxStore_OfferInfo offer = RxStore.instance.GetInventoryCapacityOffer(1);
			if (offer != null && offer.items.length > 0)
			{
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, 1, "dialog_message_not_enough_inventory_space_to_collect", Array_fn.Array(offer.items[0].dynamicInfo.quantity));
			}
			else
			{
				RxLog.Error("inventory capacity offer is missing", null);
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, 1, null, null);
			}
			this.ToggleBusyIndicator(false);
		}
		
		/// <summary>
		/// Sends the player to the store for the first price currency: 0 opens the gold dialog and
		/// 1 the platinum dialog. Other values are logged. Several currencies only produce a
		/// warning, and the first one still decides.
		/// </summary>
		public virtual void OnInsufficientFunds()
		{
			RxStore_OfferInfo offer = this.GetOffer();
			if (offer.currencies == null || offer.currencies.length == 0)
			{
				RxLog.Error("missing chest open cost currency", Object_fn.Object(new string[] { "chestOfferName" }, new object[] { offer.baseTelemetryId }));
				return;
			}
			if (offer.currencies.length != 1)
			{
				RxLog.Warning("chest open cost has mutliple currencies", Object_fn.Object(new string[] { "chestOfferName", "currencies" }, new object[] { offer.baseTelemetryId, offer.currencies }));
			}
			switch (offer.currencies[0].currency)
			{
			case 0:
			{
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
				break;
			}
				
			case 1:
			{
				RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
				break;
			}
				
			default:
			{
				RxLog.Error("unsupported chest open cost currency", Object_fn.Object(new string[] { "chestOfferName", "currencyType" }, new object[] { offer.baseTelemetryId, offer.currencies[0].currency }));
				break;
			}
				
			}
			this.ToggleBusyIndicator(false);
		}
		
		/// <summary>
		/// Disarms its own click listener and watches for the tooltip to close. It also freezes the
		/// rotator, so the item under the tooltip does not change.
		/// </summary>
		public virtual void OnItemRotatorClicked(RxMouseEvent @event)
		{
			this.m_itemRotator.removeEventListener("click", new System.Action<RxMouseEvent>(this.OnItemRotatorClicked), false);
			Rx3DDialogManager.instance.addEventListener("dialogHide", new System.Action<RxUIEvent>(this.OnItemRotatorTooltipHidden), false, 0, true);
			this.m_itemRotatorTooltip = this.m_itemRotator.GetTooltip();
			this.m_timerSuspended = true;
		}
		
		/// <summary>
		/// Reacts only to the hide event for this rotator tooltip. It then resumes the timer, stops
		/// listening and re-arms the click listener.
		/// </summary>
		public virtual void OnItemRotatorTooltipHidden(RxUIEvent @event)
		{
			if (this.m_itemRotatorTooltip != null && @event != null && PSBinaryOperation.EqualityObjObj(@event.data, this.m_itemRotatorTooltip))
			{
				this.m_itemRotatorTooltip = null;
				this.m_timerSuspended = false;
				Rx3DDialogManager.instance.removeEventListener("dialogHide", new System.Action<RxUIEvent>(this.OnItemRotatorTooltipHidden), false);
				this.m_itemRotator.addEventListener("click", new System.Action<RxMouseEvent>(this.OnItemRotatorClicked), false, 0, true);
			}
		}
	}
}
