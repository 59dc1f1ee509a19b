/*
 * Shows one inventory as a paged, clipped data grid of equipment slots, with filter and sort
 * dropdowns, page buttons, sell/trash/store buttons, tutorial fake items and drag-and-drop with
 * auto paging. InitializeView binds a hero and an owner RxInventoryPanel, wraps the chosen
 * inventory in an RxInventoryCollection for the grid, and adds drag-manager and transaction
 * listeners that CloseView removes. Skin parts arrive one at a time through OnSkinPartAdded, which
 * caches and wires them, so most members check for null first. The current filter, sort, mode and
 * highlight condition live in fields and are applied again whenever the hero's inventory changes,
 * an item update message arrives, or the grid creates a renderer.
 */
using System;
using System.Collections.Generic;
using PlayScript.DynamicRuntime;
using flash.events;
using flash.utils;
using engine.core;
using engine.math;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.asset;
using game.core;
using game.events;
using game.inventory;
using game.messages.inventory;
using game.messages.store;
using game.mission;
using game.network;
using game.store;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui.tutorial;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.graphics.utils;
using game.ui3d.store;

namespace game
{
	namespace ui3d
	{
		namespace inventory
		{
			public class RxInventoryPod : RxXFLElement, RxIUIInventoryView
			{
				/// <summary>
				/// Auto-scroll directions: the sign is what counts, because OnAutoTimer compares
				/// m_autoPageDirection against AUTO_SCROLL_NONE with &gt; and &lt; to pick next or
				/// previous page.
				/// </summary>
				private const int AUTO_SCROLL_LEFT = -1;

				private const int AUTO_SCROLL_NONE = 0;

				private const int AUTO_SCROLL_RIGHT = 1;

				/// <summary>
				/// Filter ids handed to RxInventoryCollection.Filter; StringToFilterType maps the
				/// CSV "filterType" strings onto these, and FILTER_TUTORIAL is used only by the
				/// tutorial populators before they insert fake items.
				/// </summary>
				private const int FILTER_MAIN_NONE = 0;
				private const int FILTER_MAIN_EQUIPMENT = 11;
				private const int FILTER_MAIN_CLOTHING = 12;
				private const int FILTER_MAIN_CONSUMABLES = 13;
				private const int FILTER_MAIN_ENCHANTING = 14;
				private const int FILTER_MAIN_OTHER = 15;
				private const int FILTER_TUTORIAL = 19;
				private const int FILTER_NEW = 20;
				private const int FILTER_MAIN_DRAGON_SOUL = 28;

				/// <summary>
				/// Sort ids; there is no 5. SortTypeToString and StringToSortType convert between
				/// these and the "sortType" strings of the sorts CSV, and FilterItems uses the
				/// string to find the dropdown row to select.
				/// </summary>
				private const int SORT_NONE = 0;
				private const int SORT_EQUIPPED = 1;
				private const int SORT_EXP_TO_GRANT = 2;
				private const int SORT_ITEM_LEVEL = 3;
				private const int SORT_ITEM_QUALITY = 4;
				private const int SORT_MAX_LEVEL = 6;

				/// <summary>
				/// GetSlotType returns SLOT_TYPE_INVENTORY only for the "items" view; every other
				/// view id, including null, counts as the vault.
				/// </summary>
				private const int SLOT_TYPE_INVENTORY = 0;
				private const int SLOT_TYPE_VAULT = 1;

				/// <summary>
				/// TOOLTIP_TYPE_SELL doubles as the highlight condition that SetMode applies to
				/// every visible slot whenever the pod leaves MODE_NORMAL.
				/// </summary>
				private const int TOOLTIP_TYPE_NONE = 0;
				private const int TOOLTIP_TYPE_SELL = 2;

				/// <summary>
				/// OR-ed into dynamicInfo.flags of fake tutorial items so they are built with the
				/// new flag set.
				/// </summary>
				private const uint ITEM_FLAG_NEW = 1u;
				/// <summary>
				/// Handed unchanged to ConfigureFlags on every renderer in OnInventoryItemAdded.
				/// </summary>
				private const uint SLOT_CONFIG_FLAGS = 377538u;

				/// <summary>
				/// Transaction id that InitializeView subscribes to and CloseView unsubscribes
				/// from; its messages go to OnItemUpdate.
				/// </summary>
				private const uint TRANSACTION_ITEM_DESCRIPTION_UPDATE = 6387u;

				/// <summary>
				/// Hero whose inventory is shown; InitializeView moves the RxInventoryUpdated and
				/// RxLevelUp listeners when this changes, and OnInventoryUpdated ignores events for
				/// any other hero.
				/// </summary>
				private RxHero m_hero;

				/// <summary>
				/// Compared against "items" and "stash": "stash" chooses the vault title,
				/// full-label text and vault inventory, "items" chooses the inventory buy dialog,
				/// slot type and capacity maximum; other values fall into the non-"items" or
				/// non-"stash" branch of each check.
				/// </summary>
				private string m_viewId;

				/// <summary>
				/// One of MODE_NORMAL, MODE_TRASH or MODE_SELL; UpdateButtonStates only asks
				/// whether it equals MODE_NORMAL.
				/// </summary>
				private int m_mode;

				/// <summary>
				/// Set by SetItemMouseCallbacks. The click callback is applied with (slot, this),
				/// the roll-over callback is invoked with (slot, this), and the roll-out callback
				/// with the slot alone.
				/// </summary>
				private Delegate m_itemClickCallback;

				private Delegate m_itemRollOverCallback;

				private Delegate m_itemRollOutCallback;

				/// <summary>
				/// Only gates clearing an item's new flag on roll-over; the constructor sets it to
				/// true.
				/// </summary>
				private bool m_tooltipsEnabled;

				private bool m_showItemComparisons;

				/// <summary>
				/// Condition passed to each slot's SetHighlightCondition; -1 means no highlight.
				/// While sell mode is on, the value from before it was entered is parked in
				/// m_oldHighlightCondition.
				/// </summary>
				private int m_highlightCondition;

				private object m_highlightContext;

				private int m_oldHighlightCondition;

				/// <summary>
				/// While true, OnScrollPositionChanged keeps all four page buttons disabled
				/// whatever the current page.
				/// </summary>
				private bool m_busyStateEnabled;

				/// <summary>
				/// True while a vendor panel is open: the sell, trash and buy-slots buttons are
				/// hidden and the go-to-store button is shown instead.
				/// </summary>
				private bool m_storeMode;

				/// <summary>
				/// Set by InitializeView. Several handlers return early while it is null, but
				/// SetSellModeEnabled, UpdateButtonStates and OnDragEndEvent call it directly, so
				/// InitializeView must have run before them.
				/// </summary>
				private RxInventoryPanel m_owner;

				/// <summary>
				/// Slot under the pointer, set on roll-over and cleared on roll-out; with
				/// clickToShowInventoryTooltips HideTooltip also deselects and forgets it.
				/// </summary>
				private RxEquipmentSlot m_highlightedSlot;

				/// <summary>
				/// The grid's data provider is an RxInventoryCollection built in InitializeView,
				/// and each renderer it creates is set up by OnInventoryItemAdded.
				/// </summary>
				private RxDataGrid m_itemGrid;

				private RxTextLabel m_titleField;

				private RxTextLabel m_titleOutline;

				private RxTextLabel m_maxSlotsLabel;

				private RxTextLabel m_pageIndicatorField;

				private RxTextLabel m_pageIndicatorOutline;

				/// <summary>
				/// Container of the page buttons and label, hidden whenever the layout has one page
				/// or fewer.
				/// </summary>
				private RxUI3DElement m_pageControl;

				private RxButton m_firstButton;

				private RxButton m_prevButton;

				private RxButton m_nextButton;

				private RxButton m_lastButton;

				private RxBitmap m_leftGoldTrim;

				private RxBitmap m_rightGoldTrim;

				private RxButton m_buySlotsButton;

				private RxBitmap m_buySlotsButtonInset;

				private RxTextLabel m_inventoryFullField;

				private RxTextLabel m_inventoryFullOutline;

				private RxTextLabel m_filterErrorField;

				private RxTextLabel m_filterErrorOutline;

				private RxButton m_sellButton;

				private RxButton m_trashButton;

				private RxButton m_doneSellingButton;

				private RxButton m_doneTrashingButton;

				private RxButton m_goToStoreButton;

				/// <summary>
				/// Edge buttons shown only during an inventory drag; hovering them starts auto
				/// paging in their direction.
				/// </summary>
				private RxButton m_prevPageDragIndicator;

				private RxButton m_nextPageDragIndicator;

				/// <summary>
				/// Both dropdowns report to OnFilterTypeSelected, which reads the selection of each
				/// and filters with the combined result.
				/// </summary>
				private RxDropdownMenu m_filterTypeDropdown;

				private RxDropdownMenu m_sortTypeDropdown;

				/// <summary>
				/// Filter state kept so OnInventoryUpdated can reapply it and InitializeView can
				/// apply it to a freshly built collection.
				/// </summary>
				private int m_filter;

				private object m_filterContext;

				private bool m_filterAllowEquippedItems;

				private int m_filterSort;

				/// <summary>
				/// Locale id and params shown when a filter leaves the grid empty; saved by
				/// SetFilterErrorTextId and OnFilterTypeSelected so later refilters show the same
				/// message.
				/// </summary>
				private string m_filterErrorTextId;

				private _root.Array m_filterErrorParams;

				/// <summary>
				/// Seconds passed to the grid's page-scroll calls from the page buttons, and an
				/// upper bound for the auto-page scroll duration.
				/// </summary>
				private const double DEFAULT_PAGE_SCROLL_DURATION = 0.3;

				private int m_autoPageDirection;

				/// <summary>
				/// Current auto-page timer interval in milliseconds: it starts at 500 and each tick
				/// keeps 80% of it, so ticks come at 500, 400, 320, 256, 204, 163 ms and so on.
				/// </summary>
				private int m_lastAutoPageTime;

				/// <summary>
				/// First delay before an auto page turn, so merely crossing an edge indicator does
				/// not flip a page at once.
				/// </summary>
				private const double AUTO_PAGE_TIMER_MS = 500;

				/// <summary>
				/// Created lazily by SetupAutoScroll and stopped and discarded when the direction
				/// returns to none, so non-null means auto paging is running.
				/// </summary>
				private Timer m_autoPageTimer;

				/// <summary>
				/// Gate for starting a drag in OnInventoryItemMouseDown; false until
				/// ToggleDragEnabled runs, which RefreshView does on every call.
				/// </summary>
				private bool m_dragEnabled;

				public RxInventoryPod(string viewId = null, string xflFileName = null, string xflSymbolName = null) : base(xflFileName, xflSymbolName)
				{
					// Tooltips and comparisons start enabled, and -1 for both highlight fields
					// means no highlight and nothing saved.
					m_tooltipsEnabled = true;
					m_showItemComparisons = true;

					m_highlightCondition = -1;
					m_oldHighlightCondition = -1;

					// Stored before the skin is built, because OnSkinPartAdded reads it to pick
					// the full-label text.
					m_viewId = viewId;

					CreateTooltips();
				}

				/// <summary>
				/// Public so callers can pass mode values to SetMode; SetSellModeEnabled uses the
				/// owner's sell mode, and any value other than MODE_NORMAL turns on sell
				/// highlighting.
				/// </summary>
				public const int MODE_NORMAL = 0;

				public const int MODE_TRASH = 1;

				public const int MODE_SELL = 2;

				/// <summary>
				/// Resolves names containing "slot-" to grid cells, taking everything after the
				/// first five characters as the key. "newequipment" or "lockedequipment" find the
				/// first equippable item that is new or level locked; a numeric key is used as the
				/// index directly, e.g. "slot-12" gives 12; any other key is looked up as an item
				/// name. Other names, or keys that resolve to -1, fall through to the base lookup.
				/// </summary>
				public override RxUI3DElement getChildByName(string name)
				{
					if (name.IndexOf("slot-", StringComparison.Ordinal) != -1)
					{
						int index;
						var slotName = name.Substring(5);
						var inventory = RxInventoryManager.GetLocalPlayerInventory();
						var equipmentinventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
						// The special keys need both the inventory and the equipment inventory; if
						// either is missing, the key falls through to the name lookup, which
						// yields -1 when the inventory is null.
						if (inventory != null && equipmentinventory != null && (slotName == "newequipment" || slotName == "lockedequipment"))
						{
							// Locate the first equippable item that is new or level locked.
							var isnew = slotName == "newequipment";
							// The loop leaves index at the first match, or at the capacity when
							// nothing matched, which the next check turns into -1.
							for (index = 0; index < inventory.GetCapacity(); index++)
							{
								var item = inventory.GetItemAtIndex(index);
								if (item != null && item.IsEquippableType() && (isnew && item.IsNew() || !isnew && equipmentinventory.IsItemLevelLocked(item) == true))
								{
									break;
								}
							}
							if (index >= inventory.GetCapacity())
							{
								index = -1;
							}
						}
						else if (_root.isNaN_fn.isNaN(PSConverter.ToNumber(slotName)) == false)
						{
							// The key parses as a number, so the double is truncated to an int
							// index without checking it against the capacity.
							index = PSConverter.ToInt(PSConverter.ToNumber(slotName));
						}
						else
						{
							// Locate by name.
							index = inventory == null ? -1 : inventory.GetIndexOfItemByName(slotName);
						}
						
						if (index != -1)
						{
							// Scrolls without animation so the target cell is created and
							// positioned before GetSlotAtIndex asks the grid for it.
							if (IsSlotVisible(index) == false)
							{
								ScrollSlotIntoView(index, false, 0);
							}
							return GetSlotAtIndex(index);
						}
					}

					return base.getChildByName(name);
				}

				/// <summary>
				/// Caches each named skin part and wires its callbacks, listeners and labels; parts
				/// may arrive in any order, so everything else checks these fields for null.
				/// </summary>
				protected override void OnSkinPartAdded(string name, RxUI3DElement element)
				{
					if (name == "itemGrid")
					{
						m_itemGrid = element as RxDataGrid;
						// Clipping hides renderers outside the visible page, and the initializer
						// runs OnInventoryItemAdded on every renderer the grid creates.
						m_itemGrid.SetClippingEnabled(true);
						m_itemGrid.SetCellClassInitializer(OnInventoryItemAdded);

						// Set autosize behavior for when renderers are initially created.
						// Either use XFL render size, or fit to largest child.
						m_itemGrid.GetLayout().SetAutoSizeRenderers(true, true);

						// Listening to "setup" as well as scroll changes lets the page label and
						// buttons be filled as soon as the grid lays out. The last argument
						// requests a weak listener reference.
						m_itemGrid.addEventListener("setup", new Action<RxDataGridEvent>(OnScrollPositionChanged), false, 0, true);
						m_itemGrid.addEventListener("scrollPositionChanged", new Action<RxDataGridEvent>(OnScrollPositionChanged), false, 0, true);
						m_itemGrid.addEventListener("scrollEnd", new Action<RxDataGridEvent>(OnScrollEnd), false, 0, true);
						m_itemGrid.addEventListener("childDown", new Action<Event>(OnInventoryItemMouseDown), false, 0, true);
						m_itemGrid.addEventListener("childClicked", new Action<RxDataGridEvent>(OnInventoryItemClicked), false, 0, true);
					}
					else if (name == "titleField")
					{
						m_titleField = element as RxTextLabel;
					}
					else if (name == "titleOutline")
					{
						m_titleOutline = element as RxTextLabel;
					}
					else if (name == "maxSlotsField")
					{
						m_maxSlotsLabel = element as RxTextLabel;
					}
					else if (name == "pageIndicatorField")
					{
						m_pageIndicatorField = element as RxTextLabel;
					}
					else if (name == "pageIndicatorOutline")
					{
						m_pageIndicatorOutline = element as RxTextLabel;
					}
					else if (name == "pageControl")
					{
						m_pageControl = element;
					}
					else if (name == "nextButton")
					{
						m_nextButton = element as RxButton;
						// Page buttons stay clickable during a drag so an item can be carried to
						// another page.
						m_nextButton.SetClickableWhileDragging(true);
						m_nextButton.SetCallback(OnNextButtonClicked);
					}
					else if (name == "prevButton")
					{
						m_prevButton = element as RxButton;
						m_prevButton.SetClickableWhileDragging(true);
						m_prevButton.SetCallback(OnPrevButtonClicked);
					}
					else if (name == "firstButton")
					{
						m_firstButton = element as RxButton;
						m_firstButton.SetClickableWhileDragging(true);
						m_firstButton.SetCallback(OnFirstButtonClicked);
					}
					else if (name == "lastButton")
					{
						m_lastButton = element as RxButton;
						m_lastButton.SetClickableWhileDragging(true);
						m_lastButton.SetCallback(OnLastButtonClicked);
					}
					else if (name == "buySlotsButton")
					{
						m_buySlotsButton = element as RxButton;
						m_buySlotsButton.SetCallback(OnBuySlotsButtonClicked);
					}
					else if (name == "buySlotsButtonInset")
					{
						m_buySlotsButtonInset = element as RxBitmap;
					}
					else if (name == "sellButton")
					{
						m_sellButton = element as RxButton;
						// Sell and trash share one handler; UpdateButtonStates shows sell only in
						// the hub and trash only outside it.
						m_sellButton.SetTooltip("tooltip_sell_items");
						m_sellButton.SetLocaleId("button_label_sell");
						m_sellButton.SetCallback(OnSellOrTrashButtonClicked);
					}
					else if (name == "trashButton")
					{
						m_trashButton = element as RxButton;
						m_trashButton.SetTooltip("tooltip_trash_items");
						m_trashButton.SetLocaleId("button_label_trash");
						m_trashButton.SetCallback(OnSellOrTrashButtonClicked);
					}
					else if (name == "doneSellingButton")
					{
						m_doneSellingButton = element as RxButton;
						m_doneSellingButton.SetTooltip("tooltip_done_selling");
						m_doneSellingButton.SetCallback(OnDoneSellingOrTrashButtonClicked);
						m_doneSellingButton.SetLocaleId("label_done");
					}
					else if (name == "doneTrashingButton")
					{
						m_doneTrashingButton = element as RxButton;
						m_doneTrashingButton.SetTooltip("tooltip_done_trashing");
						m_doneTrashingButton.SetCallback(OnDoneSellingOrTrashButtonClicked);
						m_doneTrashingButton.SetLocaleId("label_done");
					}
					else if (name == "goToStoreButton")
					{
						m_goToStoreButton = element as RxButton;
						m_goToStoreButton.SetTooltip("tooltip_go_to_store");
						m_goToStoreButton.SetCallback(OnGoToStoreButtonClicked);
						m_goToStoreButton.SetLocaleId("label_store");
					}
					else if (name == "inventoryFullField")
					{
						m_inventoryFullField = element as RxTextLabel;
						// Uses m_viewId as it is at this moment, so the view id has to be set
						// before the skin is built for the vault text to appear.
						m_inventoryFullField.SetLocaleId(GetInventoryFullLabelId(), null, false);
					}
					else if (name == "inventoryFullOutline")
					{
						m_inventoryFullOutline = element as RxTextLabel;
						m_inventoryFullOutline.SetLocaleId(GetInventoryFullLabelId(), null, false);
					}
					else if (name == "filterErrorField")
					{
						m_filterErrorField = element as RxTextLabel;
						// Error labels start hidden and are shown only by SetFilterErrorTextId
						// when a filter returns nothing.
						m_filterErrorField.visible = false;
					}
					else if (name == "filterErrorOutline")
					{
						m_filterErrorOutline = element as RxTextLabel;
						m_filterErrorOutline.visible = false;
					}
					else if (name == "prevPageDragIndicator")
					{
						m_prevPageDragIndicator = element as RxButton;
						// Hidden until UpdateDragPageButtons shows it during a drag; roll-over
						// starts auto paging left and roll-out stops it.
						m_prevPageDragIndicator.visible = false;
						m_prevPageDragIndicator.addEventListener("rollOver", new Action<RxMouseEvent>(OnPrevDragIndicatorRollOver), false, 0, true);
						m_prevPageDragIndicator.addEventListener("rollOut", new Action<RxMouseEvent>(OnDragIndicatorRollOut), false, 0, true);
					}
					else if (name == "nextPageDragIndicator")
					{
						m_nextPageDragIndicator = element as RxButton;
						m_nextPageDragIndicator.visible = false;

						m_nextPageDragIndicator.addEventListener("rollOver", new Action<RxMouseEvent>(OnNextDragIndicatorRollOver), false, 0, true);
						m_nextPageDragIndicator.addEventListener("rollOut", new Action<RxMouseEvent>(OnDragIndicatorRollOut), false, 0, true);
					}
					else if (name == "filterTypeDropdown")
					{
						// Builds the filter list from row 1 onward of the filters CSV, so dropdown
						// index 0 is CSV row 1; the button starts with row 1's display string, and
						// the selected data is an id string that OnFilterTypeSelected maps back
						// through the CSV.
						var filters = new _root.Vector<string>();
						var table = RxGlobalAssets.s_inventoryFiltersCSV;
						for (var row = 1; row < table.rows; ++row)
						{
							filters.push(table.GetColString("id", row));
						}

						m_filterTypeDropdown = element as RxDropdownMenu;
						m_filterTypeDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnFilterTypeSelected), false, 0, true);
						m_filterTypeDropdown.SetSizeToContent(true);
						m_filterTypeDropdown.SetButtonLocaleId(table.GetColString("displayNameStringId", 1));
						m_filterTypeDropdown.SetDataProvider(new RxArrayCollection(filters));
					}
					else if (name == "sortTypeDropdown")
					{
						var sorters = new _root.Vector<string>();
						var table = RxGlobalAssets.s_inventorySortsCSV;
						for (var row = 1; row < table.rows; ++row)
						{
							sorters.push(table.GetColString("id", row));
						}

						m_sortTypeDropdown = element as RxDropdownMenu;
						// The sort dropdown is built the same way from the sorts CSV but starts
						// hidden; while hidden, OnFilterTypeSelected keeps the stored sort.
						m_sortTypeDropdown.visible = false;
						m_sortTypeDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnFilterTypeSelected), false, 0, true);
						m_sortTypeDropdown.SetSizeToContent(true);
						m_sortTypeDropdown.SetButtonLocaleId(table.GetColString("displayNameStringId", 1));
						m_sortTypeDropdown.SetDataProvider(new RxArrayCollection(sorters));
					}
				}

				private void CreateTooltips()
				{
				}

				/// <summary>
				/// Enables or disables both sell and trash; since UpdateButtonStates only ANDs with
				/// the current enabled state, a button disabled here stays disabled until it is
				/// enabled here again.
				/// </summary>
				virtual public void SetSellButtonEnabled(bool enabled)
				{
					if (m_sellButton != null)
					{
						(m_sellButton as RxButton).enabled = enabled;
					}
					if (m_trashButton != null)
					{
						(m_trashButton as RxButton).enabled = enabled;
					}
				}

				/// <summary>
				/// Toggle selling mode
				/// </summary>
				private void OnSellOrTrashButtonClicked()
				{
					// Ignored until InitializeView has set an owner, because SetSellModeEnabled
					// asks the owner for its sell mode.
					if (m_owner == null)
					{
						return;
					}

					SetSellModeEnabled(true);
				}

				/// <summary>
				/// Toggle selling mode back
				/// </summary>
				private void OnDoneSellingOrTrashButtonClicked()
				{
					if (m_owner == null)
					{
						return;
					}

					SetSellModeEnabled(false);
				}

				/// <summary>
				/// Go to either the forge shop or enchanting shop
				/// </summary>
				private void OnGoToStoreButtonClicked()
				{
					if (m_owner == null)
					{
						return;
					}

					// Closes the view first, dropping listeners and leaving store and sell modes,
					// then records the inventory panel as last seen and opens the shop matching
					// the owner's view: "forge" opens the forge shop, any other view the
					// enchanting shop.
					CloseView();

					if (m_owner.GetCurrentView() == "forge")
					{
						Rx3DDialogManager.instance.SetLastPanelSeen("inventory", "forge");
						Rx3DDialogManager.instance.ShowGamePanel("shop", "forge", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), -1, true);
					}
					else
					{
						Rx3DDialogManager.instance.SetLastPanelSeen("inventory", "enchanting");
						Rx3DDialogManager.instance.ShowGamePanel("shop", "enchanting", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), -1, true);
					}
				}

				/// <summary>
				/// Set whether this panel is in "store" mode. A vendor panel which allows you to purchase items is open.
				/// </summary>
				virtual public void SetStoreModeEnabled(bool enabled)
				{
					// When the launch parameter exists and is false, store mode is never entered
					// and the sell button is simply re-enabled; when it is absent, the request
					// proceeds normally.
					if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
					{
						if (m_sellButton != null)
						{
							(m_sellButton as RxButton).enabled = true;
						}
						return;
					}
					
					m_storeMode = enabled;
					// Leaving sell mode here also runs UpdateButtonStates, which applies the new
					// store-mode visibility.
					SetSellModeEnabled(false);
				}
				
				/// <summary>
				/// Tells the owner first, then reads its sell mode. Entering saves the current
				/// highlight condition; leaving restores it. Example: condition -1, enter sell,
				/// SetMode switches the condition to TOOLTIP_TYPE_SELL with -1 saved; leave, -1
				/// comes back and SetMode(MODE_NORMAL) clears the highlights.
				/// </summary>
				virtual public void SetSellModeEnabled(bool enabled)
				{
					m_owner.OnSellModeToggled(enabled);

					var sellMode = m_owner.GetSellMode();

					if (!enabled)
					{
						m_highlightCondition = m_oldHighlightCondition;
						m_oldHighlightCondition = -1;
						SetMode(RxInventoryPod.MODE_NORMAL);
					}
					else
					{
						m_oldHighlightCondition = m_highlightCondition;
						SetMode(sellMode);
					}

					UpdateButtonStates();
				}

				private void UpdateButtonStates()
				{
					// Crafting means the owner is showing the enchanting or forge view; only then
					// does an active forge or enchanting tutorial lock the buttons.
					var isCrafting = (m_owner.GetCurrentView() == "enchanting" || m_owner.GetCurrentView() == "forge");
					
					// disable sell, trash, and buy buttons if in an enchanting tutorial
					var isLockedInTutorial = this.m_owner != null ? isCrafting && RxMissionManager.instance.IsForgeOrEnchantingTutorialActive() : false;
					// also hide them if the player hasn't reached the shop unlock mission
					var shopButtonUnlockMissionId = RxLaunchParameters.GetString("shopButtonUnlockMission");
					// False when the launch parameter is missing or empty, so the
					// equipment-tutorial lock below then depends only on that tutorial.
					var didCompleteShopButtonUnlockMission = shopButtonUnlockMissionId != null && shopButtonUnlockMissionId.Length > 0 && RxMissionManager.instance.IsMissionCompleted(shopButtonUnlockMissionId);
					// hide them if the equipment tutorial hasn't been completed yet
					if (RxUI.IsTutorialCompleted("equipment") == false && !didCompleteShopButtonUnlockMission)
					{
						isLockedInTutorial = true;
					}
					
					// Visibility is recomputed from store mode, hub and mode, but enabled is only
					// ever ANDed with the lock, so this method can disable a button and never
					// re-enables one.
					if (m_sellButton != null)
					{
						(m_sellButton as RxButton).visible = !m_storeMode && RxMain.InHub() && m_mode == RxInventoryPod.MODE_NORMAL && !isLockedInTutorial;
						(m_sellButton as RxButton).enabled = (m_sellButton as RxButton).enabled && !isLockedInTutorial;
					}
					if (m_doneSellingButton != null)
					{
						(m_doneSellingButton as RxButton).visible = !m_storeMode && RxMain.InHub() && m_mode != RxInventoryPod.MODE_NORMAL;
						(m_doneSellingButton as RxButton).enabled = (m_doneSellingButton as RxButton).enabled && !isLockedInTutorial;
					}

					if (m_trashButton != null)
					{
						(m_trashButton as RxButton).visible = !m_storeMode && !RxMain.InHub() && m_mode == RxInventoryPod.MODE_NORMAL;
						(m_trashButton as RxButton).enabled = (m_trashButton as RxButton).enabled && !isLockedInTutorial;
					}
					if (m_doneTrashingButton != null)
					{
						(m_doneTrashingButton as RxButton).visible = !m_storeMode && !RxMain.InHub() && m_mode != RxInventoryPod.MODE_NORMAL;
						(m_doneTrashingButton as RxButton).enabled = (m_doneTrashingButton as RxButton).enabled && !isLockedInTutorial;
					}

					if (m_buySlotsButton != null)
					{
						(m_buySlotsButton as RxButton).visible = !m_storeMode;
						(m_buySlotsButton as RxButton).enabled = (m_buySlotsButton as RxButton).enabled && !isLockedInTutorial;
					}
					if (m_goToStoreButton != null)
					{
						(m_goToStoreButton as RxButton).visible = m_storeMode && !isLockedInTutorial;
						(m_goToStoreButton as RxButton).enabled = m_storeMode && !isLockedInTutorial;
					}
				}

				/// <summary>
				/// Set the pod mode (normal, trash or sell)
				/// </summary>
				virtual public void SetMode(int value)
				{
					m_mode = value;

					if (m_mode != RxInventoryPod.MODE_NORMAL)
					{
						m_buySlotsButton.SetEnabled(false);
						HighlightSlots(
							true, TOOLTIP_TYPE_SELL);
					}
					else
					{
						m_buySlotsButton.SetEnabled(true);
						if (m_highlightCondition != -1)
						{
							HighlightSlots(true, m_highlightCondition, m_highlightContext);
						}
						else
						{
							HighlightSlots(false, -1);
						}
					}
				}

				/// <summary>
				/// populates the grid with a broken weapon and a shard for the forging minigame tutorial
				/// </summary>
				virtual public void PopulateForSocketingTutorialWeapon()
				{
					// Only acts while an enchanting tutorial is active: switches the collection to
					// the tutorial filter, then inserts a copy of the equipment item at index 1
					// and one damage shard as fake items.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
						{
							var equipmentinventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
							RxItemRecord item = null;
							if (equipmentinventory != null)
							{
								item = equipmentinventory.GetItemAtIndex(1);
							}

							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							// The tutorial filter with allowEquipped true is applied first, so the
							// fake items inserted afterwards make up the grid content.
							tutdata.Filter(FILTER_TUTORIAL, null, true, SORT_NONE);

							var data = new RxInventory_ItemDescription();
							if (item != null)
							{
								// The copied weapon takes the real item's base definition, damage
								// and socket count; without an equipment item a fixed starter
								// sword with damage 1 is used.
								data.summaryInfo.fullName = item.GetBaseDefinition();
								data.damage = item.GetDamage();
	                    
								data.dynamicInfo.numberOfSockets = (uint)item.GetNumSockets();
								if (data.dynamicInfo.numberOfSockets == 0)
								{
									// A weapon with no sockets gets one triangle socket so the
									// tutorial shard has somewhere to go.
									data.dynamicInfo.numberOfSockets = 1; // backstop socket
									data.dynamicInfo.socketShapes[0] = RxSocketShape.SOCKET_SHAPE_TRIANGLE;
								}
							}
							else
							{
								data.summaryInfo.fullName = "norm_knight_sword_01";
								data.damage = 1;
							}

							// Fake records get key 0, quantity 1 and the new flag.
							data.gukey = 0;
							data.dynamicInfo.quantity = 1;
							data.dynamicInfo.flags |= ITEM_FLAG_NEW;

							tutdata.InsertFakeItem(RxItemRecord.CreateFromObject(data));

							// shard
							tutdata.InsertFakeItem(RxItemRecord.CreateFromObject("1 attribute_shard_damage_f_1 1"));

							// Clears any "no items" message left by the tutorial filter and
							// relayouts so the fake items appear at once.
							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
						}
					}
				}

				/// <summary>
				/// populates the grid with an evolvable weapon for the forging minigame tutorial
				/// </summary>
				virtual public void PopulateForEvolutionTutorial()
				{
					// Same setup as the socketing tutorial, but inserts a single weapon copy
					// already holding a damage shard in one triangle socket with zero experience,
					// ready to evolve.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
						{
							var equipmentinventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
							RxItemRecord item = null;
							if (equipmentinventory != null)
							{
								item = equipmentinventory.GetItemAtIndex(1);
							}

							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							tutdata.Filter(FILTER_TUTORIAL, null, true, SORT_NONE);

							var data = new RxInventory_ItemDescription();
							if (item != null)
							{
								data.summaryInfo.fullName = item.GetBaseDefinition();
								data.damage = item.GetDamage();
							} else
							{
								data.summaryInfo.fullName = "norm_knight_sword_01";
								data.damage = 1;
							}

							data.gukey = 0;
							data.dynamicInfo.quantity = 1;
							data.dynamicInfo.flags |= ITEM_FLAG_NEW;

							// Socket data is set on the record after creation rather than in the
							// description.
							var tempItemRecord = RxItemRecord.CreateFromObject(data);
							tempItemRecord.SetNumSockets(1);
							tempItemRecord.SetSocketShape(0,"triangle");
							tempItemRecord.SetSocketAttributeName(0,"damage");
							tempItemRecord.SetExperience(0);
							tempItemRecord.SetSocketShardName(0,"attribute_shard_damage_f_10");

							tutdata.InsertFakeItem(tempItemRecord);

							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
						}
					}
				}

				/// <summary>
				/// removes the tutorial items from the grid after the forging minigame tutorial
				/// </summary>
				virtual public void DepopulateForEvolutionTutorial()
				{
					// Removes the fake items only while an enchanting tutorial is still active;
					// the tutorial filter stays in place until the next FilterItems call that is
					// allowed to run.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
						{

							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							tutdata.RemoveFakeItems();
							
							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
						}
					}
				}

				/// <summary>
				/// removes the tutorial items from the grid
				/// </summary>
				virtual public void DepopulateForItemEvolutionTutorial()
				{
					// Removes the fake items without checking any tutorial state, then clears the
					// error label and relayouts.
					if (m_itemGrid != null)
					{
						var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
						tutdata.RemoveFakeItems();
							
						SetFilterErrorTextId(null);
						m_itemGrid.UpdateLayout();
					}
				}

				/// <summary>
				/// populates the grid with a weapon and a fusion shard for the forging minigame tutorial
				/// </summary>
				virtual public void PopulateForFusionTutorial()
				{
					// Builds two fake items from space-separated strings ending in the loop index:
					// the starter weapon (or the fixed sword name) and a fusion shard.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
						{
							var names = new _root.Array();

							var equipmentinventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
							RxItemRecord item = null;
							// use the starter sword and just fake adding another one to demonstrate fusions
							var tmpName = "norm_knight_sword_01";
							
							if (equipmentinventory != null)
							{
								item = equipmentinventory.GetItemAtIndex(1);
							}
							
							if (item != null)
							{
								tmpName = item.GetBaseDefinition();
								names.push(tmpName);
							}
							else
							{
								names.push(tmpName);
							}
							
							names.push("attribute_shard_fusion_bonus_s_1");

							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							tutdata.Filter(FILTER_TUTORIAL, null, true, SORT_NONE);

							// Exactly two entries are pushed above, so the loop covers the weapon
							// at 0 and the shard at 1.
							for (var i = 0; i < 2; ++i)
							{
								var data = RxItemRecord.CreateFromObject("1 " + (names[i]) + " " + i);

								// make sure the starter weapon has a socket so a bolt is teachable
								if (PSConverter.ImplicitToString(names[i]) == tmpName)
								{
									data.SetNumSockets(1);
									data.SetSocketShape(0,"triangle");
									data.SetSocketAttributeName(0,"damage");
									data.SetExperience(0);
									data.SetSocketShardName(0,"attribute_shard_damage_f_1");
								}

								tutdata.InsertFakeItem(data);
							}

							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
						}
					}
				}

				/// <summary>
				/// populates the grid with items for the fusion minigame tutorial
				/// </summary>
				virtual public void PopulateForItemFusionTutorial()
				{
					// Only while a forge fusion tutorial is active: inserts a trophy built from a
					// string and an armor item built from a description, both as fake items.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsAForgeFusionTutorialActive())
						{
							var names = new _root.Array();

							var equipmentinventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
							names.push("trophy_fusion_1a");
							names.push("norm_shared_body_01");
							
							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							tutdata.Filter(FILTER_TUTORIAL, null, true, SORT_NONE);

							for (var i = 0; i < 2; ++i)
							{
								// Index 0 is the trophy; index 1 gets armor 5, sell value 10, key
								// 1 and the new flag.
								if (PSConverter.ImplicitToString(names[i]) == "trophy_fusion_1a")
								{
									var data = RxItemRecord.CreateFromObject("1 " + (names[i]) + " " + i);
									tutdata.InsertFakeItem(data);
								}
								else
								{
									var data = new RxInventory_ItemDescription();
									data.armor = 5;
									data.gukey = (uint)(i);
									data.summaryInfo.fullName = PSConverter.ImplicitToString(names[i]);
									data.dynamicInfo.quantity = 1;
									data.sell = 10;
									data.dynamicInfo.flags |= ITEM_FLAG_NEW;

									var itemRecord = RxItemRecord.CreateFromObject(data);

									tutdata.InsertFakeItem(itemRecord);
								}
							}

							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
						}
					}
				}

				/// <summary>
				/// populates the grid with item for evolution for the fusion minigame tutorial
				/// </summary>
				virtual public void PopulateForItemEvolutionTutorial()
				{
					// Only while a forge fusion tutorial is active: shows a single trophy fake
					// item with index 0.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsAForgeFusionTutorialActive())
						{
							var names = new _root.Array();

							var equipmentinventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
							names.push("trophy_fusion_2a");
							
							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							tutdata.Filter(FILTER_TUTORIAL, null, true, SORT_NONE);

							var data = RxItemRecord.CreateFromObject("1 " + (names[0]) + " " + 0);
							tutdata.InsertFakeItem(data);

							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
						}
					}
				}

				/// <summary>
				/// populates the grid during the forge training mission.  During this phase, the player is placing items into the forge,
				/// but can not retrieve any items until the result is visible
				/// </summary>
				virtual public void PopulateForForgeTutorial()
				{
					// Runs only while the mission named by the "forgeTutorialMission" launch
					// parameter is active; builds six fake items from the
					// "forgeTutorialIngredientNames" launch array, which must hold at least six
					// names, then enables dragging so they can be moved.
					if (m_itemGrid != null)
					{
						if (RxMissionManager.instance.IsMissionActive(RxLaunchParameters.GetString("forgeTutorialMission")) == true)
						{
							var names = RxLaunchParameters.GetArray("forgeTutorialIngredientNames");

							var tutdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							tutdata.Filter(FILTER_TUTORIAL, null, true, SORT_NONE);

							for (var i = 0; i < 6; ++i)
							{
								var data = new RxInventory_ItemDescription();
								data.armor = 2;
								data.damage = 1;
								// Keys 0 to 5 follow the loop index, so each fake ingredient has a
								// distinct key.
								data.gukey = (uint)(i);
								
								data.summaryInfo.fullName = PSConverter.ImplicitToString(names[i]);
	                    
								data.dynamicInfo.quantity = 1;
								data.dynamicInfo.flags |= ITEM_FLAG_NEW;

								var itemRecord = RxItemRecord.CreateFromObject(data);

								tutdata.InsertFakeItem(itemRecord);
							}

							SetFilterErrorTextId(null);
							m_itemGrid.UpdateLayout();
							
							ToggleDragEnabled(true);
						}
					}
				}

				/// <summary>
				/// Returns the last stored filter, which may not be applied while a tutorial blocks
				/// filtering.
				/// </summary>
				virtual public int GetCurrentFilter()
				{
					return m_filter;
				}

				/// <summary>
				/// This function filters the items in the inventory panel
				/// </summary>
				/// <param name="filterType"> one of the inventory filter types</param>
				/// <param name="filterContext"> an optional element of data the filter may need </param>
				/// <param name="titleTextId"> Nullable: a little bit of text to set the title to for specific filters </param>
				/// <param name="errorTextId"> Nullable: the text to show when none of the items fall within the filter</param>
				virtual public void FilterItems(int filterType, object filterContext = null, string titleTextId = null, string errorTextId = null, _root.Array errorTextParams = null, bool forceFilter = false, bool filterAllowEquippedItems = false, int sort = SORT_NONE)
				{
					// The arguments are stored even when filtering is skipped below, so the filter
					// is applied on the first call made after the tutorials end.
					m_filter = filterType;
					m_filterContext = filterContext;
					m_filterAllowEquippedItems = filterAllowEquippedItems;
					m_filterSort = sort;

					// While an enchanting or forge fusion tutorial is active the grid keeps its
					// tutorial content unless forceFilter is set.
					if (!RxMissionManager.instance.IsAnEnchantingTutorialActive() && !RxMissionManager.instance.IsAForgeFusionTutorialActive() || forceFilter)
					{	// don't filter the inventory if in the socketing tutorial
						if (m_itemGrid != null)
						{
							var itemsdata = (m_itemGrid.GetDataProvider() as RxInventoryCollection);
							if (itemsdata != null)
							{
								itemsdata.Filter(filterType, filterContext, filterAllowEquippedItems, sort);

								// An empty result shows the caller's error text, or hides the
								// label if that text is null; a non-empty result hides the error
								// field.
								if (itemsdata.GetLength() == 0)
								{
									SetFilterErrorTextId(errorTextId, errorTextParams);
								}
								else
								{
									m_filterErrorField.visible = false;
								}
							}
						}

						if (m_buySlotsButton != null)
						{
							// Without a filter, show the default panel title.
							if (filterType == FILTER_MAIN_NONE)
							{
								SetTitleLabelId(null);
							}
							else
							{
								SetTitleLabelId(titleTextId);
							}

							UpdateButtonStates();
						}

						if (m_buySlotsButtonInset != null)
						{
							// The inset mirrors the buy button's visibility just set by
							// UpdateButtonStates, so both must be present.
							m_buySlotsButtonInset.visible = m_buySlotsButton.visible;
						}

						// Refreshes the page count and buttons, since the number of pages changes
						// with the filtered item count.
						OnScrollPositionChanged();
					}
					
					if (m_sortTypeDropdown != null)
					{
						// Dropdown entries were filled from CSV row 1 onward, so CSV row n is
						// dropdown index n - 1; e.g. a sort on row 4 selects index 3.
						var sortString = SortTypeToString(sort);
						var index = RxGlobalAssets.s_inventorySortsCSV.GetRowNumberFromFirstColumnMapping(sortString);
						m_sortTypeDropdown.SetSelectedIndex(index-1, false);
						m_sortTypeDropdown.SetButtonLocaleId(RxGlobalAssets.s_inventorySortsCSV.GetColString("displayNameStringId", index));
					}
				}

				private void OnBuySlotsButtonClicked()
				{
					// "items" opens the inventory capacity purchase; any other view opens the
					// vault one.
					if (m_viewId == "items")
					{
						RxPurchaseManager3D.ShowAddInventoryCapacityDialog();
					}
					else
					{
						RxPurchaseManager3D.ShowAddVaultCapacityDialog();
					}
				}

				virtual public void InitializeView(RxHero hero, RxInventoryPanel owner)
				{
					// Added on every call and removed by CloseView, so calls should be paired with
					// CloseView.
					Rx3DDragManager.addEventListener("dragBegin", OnDragBeginEvent);
					Rx3DDragManager.addEventListener("dragEnd", OnDragEndEvent);
					RxTransactionServer.instance.AddListener(TRANSACTION_ITEM_DESCRIPTION_UPDATE, new Action<RxInventory_ItemDescriptionUpdateMessage>(OnItemUpdate));

					m_owner = owner;
					// The collection is rebuilt only when the hero changes; reopening for the same
					// hero keeps the collection and just returns to the first page.
					if (m_hero != hero)
					{
						if (m_hero != null)
						{
							m_hero.removeEventListener("RxInventoryUpdated", OnInventoryUpdated);
							m_hero.removeEventListener("RxLevelUp", OnInventoryUpdated);
						}

						m_hero = hero;
						if (m_hero != null)
						{
							m_hero.addEventListener("RxInventoryUpdated", OnInventoryUpdated);
							m_hero.addEventListener("RxLevelUp", OnInventoryUpdated);
						}

						RxStore_OfferInfo offer;
						RxInventory gearInventory;
						if (m_viewId == "stash")
						{
							SetTitleLabelId("panel_header_vault_vendor");

							// The vault view always uses the local player's vault, whatever the
							// hero.
							gearInventory = RxInventoryManager.GetLocalPlayerInventory(SLOT_TYPE_VAULT);

							offer = RxStore.instance.GetVaultCapacityOffer();
							if (offer != null)
							{
								(m_buySlotsButton as RxButton).SetLocaleId("button_label_add_inventory_space", _root.Array_fn.Array(new uint[] { offer.items[0].dynamicInfo.quantity }));
							}
						}
						else
						{
							SetTitleLabelId("label_inventory_header");

							// Needs a non-null hero: the local hero gets the local player
							// inventory, any other hero that player's remote equipment inventory.
							gearInventory = (hero.IsLocalHero() == true ? RxInventoryManager.GetLocalPlayerInventory() : RxInventoryManager.GetRemotePlayerEquipmentInventory(hero.GetPlayerIndex()));

							offer = RxStore.instance.GetInventoryCapacityOffer(-1);
							if (offer != null)
							{
								(m_buySlotsButton as RxButton).SetLocaleId("button_label_add_inventory_space_sm", null);
							}
						}

						if (m_itemGrid != null)
						{
							var itemData = new RxInventoryCollection(gearInventory);
							// The stored filter and sort are applied to the new collection before
							// it is handed to the grid.
							itemData.Filter(m_filter, m_filterContext, m_filterAllowEquippedItems, m_filterSort);
							m_itemGrid.SetDataProvider(itemData);
						}
					}
					else
					{
						if (m_itemGrid != null)
						{
							if (m_itemGrid.scrollPosition != 0)
							{
								m_itemGrid.scrollPosition = 0;
							}
						}
					}

					// Reapplies filter and highlights and refreshes labels, then sets slot types
					// on visible renderers and resets to normal, non-selling mode.
					OnInventoryUpdated();
					UpdateInventorySlotTypes();

					SetSellModeEnabled(false);
					SetMode(RxInventoryPod.MODE_NORMAL);

					OnStoreReceived();
				}

				/// <summary>
				/// Removes the drag listeners added by InitializeView, clears highlights and
				/// tooltip, and leaves store and sell modes.
				/// </summary>
				virtual public void CloseView()
				{
					Rx3DDragManager.removeEventListener("dragBegin", OnDragBeginEvent);
					Rx3DDragManager.removeEventListener("dragEnd", OnDragEndEvent);

					RxTransactionServer.instance.RemoveListener(TRANSACTION_ITEM_DESCRIPTION_UPDATE, new Action<RxInventory_ItemDescriptionUpdateMessage>(OnItemUpdate));

					HighlightSlots(false, -1);
					HideTooltip();

					SetStoreModeEnabled(false);
					SetSellModeEnabled(false);
				}

				virtual public void ToggleDragEnabled(bool enabled = true)
				{
					m_dragEnabled = enabled;
				}

				virtual public void RefreshView()
				{
					// Called with no argument, so every refresh turns dragging on.
					ToggleDragEnabled();
					OnScrollPositionChanged();

					// Always reads the local player's inventory or vault for the capacity and full
					// labels.
					var slotType = m_viewId == "items" ? SLOT_TYPE_INVENTORY : SLOT_TYPE_VAULT;
					var itempod = RxInventoryManager.GetLocalPlayerInventory(slotType);

					if (m_maxSlotsLabel != null)
					{
						// The maximum comes from server vars: purchasable inventory capacity for
						// "items", vault slot maximum otherwise.
						var numSlots = (int)(m_viewId == "items" ? RxServerVars.instance.GetServerVars().maximumPurchasableInventoryCapacity : RxServerVars.instance.GetServerVars().maximumVaultSlots);
						m_maxSlotsLabel.SetLocaleId(
							"label_inventory_count_max",
							_root.Array_fn.Array(new int[] {
								itempod.GetCapacity(),
								numSlots }),
							false);
					}
					
					// update vault/inventory full field and outline fields
					if (m_inventoryFullField != null)
					{
						// Shown only when there are no open slots.
						m_inventoryFullField.visible = (itempod.GetNumOpenSlots() == 0);

						if (m_inventoryFullField.visible)
						{
							// First snaps brightness and contrast to 1 in zero time, then tweens
							// them to 2.5 over 0.5 s with yoyo and repeat -1, so the full label
							// keeps pulsing until its tweens are killed.
							Tween.to(m_inventoryFullField, 0, _root.Object_fn.Object(
								new string[] {"colorMatrixFilter", "ease"},
								new object[] {
									_root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {1.0, 1.0}),
									new Func<double, double, double, double, double>(Linear.easeNone)
								}));
							Tween.to(m_inventoryFullField, 0.5, _root.Object_fn.Object(
								new string[] {"repeat", "yoyo", "colorMatrixFilter", "ease"},
								new object[] {
									-1,
									true,
									_root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {2.5, 2.5}),
									new Func<double, double, double, double, double>(Linear.easeNone)
								}));
						}
						else 
						{
							Tween.killTweensOf(m_inventoryFullField, false);
						}

						if (m_inventoryFullOutline != null)
						{
							m_inventoryFullOutline.visible = m_inventoryFullField.visible;
						}
					}

					// Plays the new-item animation on visible renderers after the refresh.
					UpdateVisibleItemRenderers();
				}

				virtual public void SetItemMouseCallbacks(Delegate clickCallback, Delegate rollOverCallback, Delegate rollOutCallback)
				{
					m_itemClickCallback = clickCallback;
					m_itemRollOutCallback = rollOutCallback;
					m_itemRollOverCallback = rollOverCallback;
				}

				/// <summary>
				/// Forwards the index to RefreshCells; the default -1 is the value
				/// OnInventoryUpdated passes for the whole grid.
				/// </summary>
				virtual public void RedrawRenderers(int index = -1)
				{
					if (m_itemGrid != null)
					{
						m_itemGrid.RefreshCells(index);
					}
				}

				/// <summary>
				/// The allocate flag is not used; the result is null when there is no grid or the
				/// cell at that index is not an RxEquipmentSlot.
				/// </summary>
				virtual public RxEquipmentSlot GetSlotAtIndex(int index, bool allocate = true)
				{
					if (m_itemGrid == null)
					{
						return null;
					}

					return m_itemGrid.GetCellForIndex(index) as RxEquipmentSlot;
				}

				virtual public RxEquipmentSlot GetSlotFromItem(RxItemRecord itemRecord, bool allocate = true)
				{
					if (m_itemGrid == null)
					{
						return null;
					}

					// The item's index comes from the collection, so it is its position in the
					// filtered view.
					var dataProvider = m_itemGrid.GetDataProvider() as RxInventoryCollection;
					if (dataProvider == null)
					{
						return null;
					}

					var idx = dataProvider.GetIndexOfItem(itemRecord);
					return m_itemGrid.GetCellForIndex(idx) as RxEquipmentSlot;
				}

				/// <summary>
				/// Returns -1 when there is no grid or no data provider.
				/// </summary>
				virtual public int GetSlotIndexFromItemRecord(RxItemRecord itemRecord)
				{
					if (m_itemGrid != null)
					{
						var dataprovider = m_itemGrid.GetDataProvider();
						if (dataprovider != null)
						{
							return dataprovider.GetIndexOfItem(itemRecord);
						}
					}

					return -1;
				}

				virtual protected void OnStoreReceived(RxStoreEvent _event = null)
				{
					if (m_viewId == "stash")
					{
						var offer = RxStore.instance.GetVaultCapacityOffer();
					}
					else if (m_viewId == "items")
					{
						var offer = RxStore.instance.GetInventoryCapacityOffer(-1);
					}
				}

				/// <summary>
				/// Redraws every cell, then reapplies the stored highlight so updated items keep
				/// their highlight.
				/// </summary>
				virtual public void OnItemUpdate(RxInventory_ItemDescriptionUpdateMessage msg)
				{
					var itemName = msg.desc.summaryInfo.fullName;
					CommitItemUpdate();
					if (m_highlightCondition != TOOLTIP_TYPE_NONE)
					{
						HighlightSlots(true, m_highlightCondition, m_highlightContext);
					}
				}

				private void OnInventoryUpdated(RxHeroEvent _event = null)
				{
					// Events carrying a different hero are ignored; calls without an event always
					// refresh.
					if (_event != null && _event.hero != m_hero)
					{
						// Someone else's stuff is updating.
						return;
					}

					// With a filter active, the filter is reapplied with the current title locale
					// id and the stored error text, so the view stays filtered as items change;
					// without one the cells are redrawn and the layout invalidated.
					if (m_filter != FILTER_MAIN_NONE)
					{
						var titleId = (m_titleField == null) ? null : m_titleField.GetLocaleId();

						if (m_filterErrorField != null)
						{
							var errorTextId = m_filterErrorField.GetLocaleId();
							var errorTextParams = m_filterErrorField.GetLocaleParams();
						}

						FilterItems(m_filter, m_filterContext, titleId, m_filterErrorTextId, m_filterErrorParams, false, m_filterAllowEquippedItems, m_filterSort);
					}
					else if (m_itemGrid != null)
					{
						m_itemGrid.RefreshCells(-1);
						m_itemGrid.InvalidateLayout();
					}

					// Refresh follows the refilter so page, capacity and full labels reflect the
					// new contents.
					RefreshView();

					if (m_highlightCondition != TOOLTIP_TYPE_NONE)
					{
						HighlightSlots(true, m_highlightCondition, m_highlightContext);
					}
				}

				/// <summary>
				/// Busy state greys the grid, disables page buttons through
				/// OnScrollPositionChanged, disables the buy button, and blocks mouse input on the
				/// pod and its children.
				/// </summary>
				virtual public void ToggleBusyState(bool value)
				{
					m_busyStateEnabled = value;

					if (m_itemGrid != null)
					{
						if (value)
						{
							(m_itemGrid as RxDataGrid).AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						}
						else
						{
							(m_itemGrid as RxDataGrid).RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						}
					}

					OnScrollPositionChanged();

					SetButtonsEnabled(!value);

					mouseEnabled = !value;
					mouseChildren = !value;
				}

				virtual public void SetViewId(string viewId)
				{
					m_viewId = viewId;
				}

				/// <summary>
				/// Only affects the buy-slots button, and requires that skin part.
				/// </summary>
				virtual public void SetButtonsEnabled(bool value)
				{
					(m_buySlotsButton as RxButton).enabled = value;
				}

				private void SetTitleLabelId(string value)
				{
					// Null picks the default title for the view: the vault header for "stash", the
					// inventory header otherwise.
					if (value == null)
					{
						value = m_viewId == "stash" ? "panel_header_vault_vendor" : "label_inventory_header";
					}
        
					if (m_titleField != null)
					{
						m_titleField.SetLocaleId(value, null, false);
					}
        
					if (m_titleOutline != null)
					{
						m_titleOutline.SetLocaleId(value, null, false);
					}
				}

				/// <summary>
				/// Null hides the message; otherwise the field shows the locale id with params and
				/// the outline copies both. The id and params are stored even without a field, so
				/// later refilters reuse them.
				/// </summary>
				private void SetFilterErrorTextId(string value, _root.Array _params = null)
				{
					if (m_filterErrorField != null)
					{
						if (value == null)
						{
							m_filterErrorField.visible = false;
						}
						else
						{
							m_filterErrorField.visible = true;
							m_filterErrorField.SetLocaleId(value, _params, false);
						}
        
						if (m_filterErrorOutline != null)
						{
							m_filterErrorOutline.SetLocaleId(value, _params, false);
							m_filterErrorOutline.visible = m_filterErrorField.visible;
						}
					}

					m_filterErrorTextId = value;
					m_filterErrorParams = _params;
				}

				private string GetInventoryFullLabelId()
				{
					return m_viewId == "stash" ? "dialog_vault_is_full" : "dialog_inventory_is_full";
				}

				/// <summary>
				/// Sets plain text, not a locale id, on the indicator and its outline.
				/// </summary>
				private void SetPageControlLabel(string value)
				{
					if (m_pageIndicatorField != null)
					{
						m_pageIndicatorField.text = value;
					}

					if (m_pageIndicatorOutline != null)
					{
						m_pageIndicatorOutline.text = value;
					}
				}

				private void CommitItemUpdate()
				{
					if (m_itemGrid != null)
					{
						// Just in case our renderer got out of order.
						m_itemGrid.RefreshCells();
					}
				}

				/// <summary>
				/// Hides the page control when there is one page or fewer. Otherwise computes the
				/// 1-based current page: next and last are enabled unless on the last page,
				/// previous and first unless on page 1, and busy state disables all four. Example:
				/// 3 pages with the scroll on page index 1 gives "2/3" and every button enabled.
				/// </summary>
				private void OnScrollPositionChanged(RxDataGridEvent _event = null)
				{
					if (m_itemGrid == null)
					{
						return;
					}

					var layout = m_itemGrid.GetLayout();
					var totalPages = layout.totalPages;

					if (totalPages <= 1)
					{
						if (m_pageControl != null)
						{
							m_pageControl.visible = false;
						}
					}
					else if (totalPages > 0)
					{
						var numPages = totalPages;
						var curPageIndex = layout.GetPageForScrollPosition(m_itemGrid.scrollPosition);
						var currentPage = curPageIndex + 1;

						if (m_nextButton != null)
						{
							m_nextButton.enabled = (numPages != currentPage && !m_busyStateEnabled);
						}

						if (m_lastButton != null)
						{
							m_lastButton.enabled = (numPages != currentPage && !m_busyStateEnabled);
						}

						if (m_prevButton != null)
						{
							m_prevButton.enabled = (currentPage != 1 && !m_busyStateEnabled);
						}

						if (m_firstButton != null)
						{
							m_firstButton.enabled = (currentPage != 1 && !m_busyStateEnabled);
						}

						if (m_pageControl != null)
						{
							m_pageControl.visible = true;
						}

						SetPageControlLabel("" + (currentPage) + "/" + (numPages));
					}

					// During auto paging the page just changed, so the edge indicators are updated
					// to hide the one at an end.
					if (m_autoPageDirection != RxInventoryPod.AUTO_SCROLL_NONE)
					{
						UpdateDragPageButtons(Rx3DDragManager.IsDragging("inventory"));
					}
				}

				/// <summary>
				/// Once scrolling stops, renderers now on screen play their new-item animation.
				/// </summary>
				private void OnScrollEnd(RxDataGridEvent _event = null)
				{
					UpdateVisibleItemRenderers();
				}

				private int GetSlotType()
				{
					return m_viewId == "items" ? SLOT_TYPE_INVENTORY : SLOT_TYPE_VAULT;
				}

				/// <summary>
				/// False when there is no grid or no layout.
				/// </summary>
				virtual public bool IsSlotVisible(int slotIndex)
				{
					if (m_itemGrid != null)
					{
						var layout = m_itemGrid.GetLayout();
						return layout != null && layout.IsIndexVisible(slotIndex);
					}
					return false;
				}

				virtual public void ScrollSlotIntoView(int slotIndex, bool animate, double duration = 0.25)
				{
					if (m_itemGrid != null)
					{
						m_itemGrid.ScrollIndexIntoView(slotIndex, animate, duration);
					}
				}

				/// <summary>
				/// Only currently visible renderers are updated here; renderers created later get
				/// the type from OnInventoryItemAdded.
				/// </summary>
				private void UpdateInventorySlotTypes()
				{
					if (m_itemGrid == null)
					{
						return;
					}

					var slotType = GetSlotType();
					var visibleItems = m_itemGrid.GetVisibleRenderers();
					foreach (int index in visibleItems)
					{
						var slot = m_itemGrid.GetCellForIndex(index) as RxEquipmentSlot;
						slot.SetInventoryType(slotType);
					}
				}

				/// <summary>
				/// Turning highlights on also listens for renderers added later, so cells created
				/// by scrolling pick up the same condition; turning them off removes that listener
				/// and stores -1. The context is stored in both cases, then applied to every
				/// visible slot.
				/// </summary>
				virtual public void HighlightSlots(bool value, int condition = -1, object context = null)
				{
					if (m_itemGrid == null)
					{
						return;
					}

					var visibleItems = m_itemGrid.GetVisibleRenderers();
					if (value)
					{
						m_itemGrid.addEventListener("childAdded", new Action<RxDataGridEvent>(OnRendererAddedToItemGrid), false, 0, true);
						m_highlightCondition = condition;
					}
					else
					{
						m_itemGrid.removeEventListener("childAdded", new Action<RxDataGridEvent>(OnRendererAddedToItemGrid), false);
						m_highlightCondition = -1;
					}

					m_highlightContext = context;

					foreach (int index in visibleItems)
					{
						var slot = m_itemGrid.GetCellForIndex(index) as RxEquipmentSlot;

						if (slot != null)
						{
							slot.SetHighlightCondition(m_highlightCondition, context);
						}
					}
				}

				/// <summary>
				/// Applies the stored condition and context to a slot the grid has just added.
				/// </summary>
				private void UpdateSlotHighlightState(RxEquipmentSlot slot)
				{
					slot.SetHighlightCondition(m_highlightCondition, m_highlightContext);
				}

				protected virtual void OnRendererAddedToItemGrid(RxDataGridEvent _event)
				{
					UpdateSlotHighlightState(_event.child as RxEquipmentSlot);
				}

				public override void HideTooltip()
				{
					base.HideTooltip();

					// With click-to-show tooltips, hiding the tooltip also deselects the slot that
					// showed it.
					if (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
					{
						if (m_highlightedSlot != null)
						{
							m_highlightedSlot.SetSelected(false);
							m_highlightedSlot = null;
						}
					}
				}
				
				/// <summary>
				/// Builds the drop-feedback tween passed to BeginDrag. When the dragged item's slot
				/// is visible, the proxy moves over 0.2 s to that slot's centre in global
				/// coordinates; otherwise it shrinks to scale 0 over 0.2 s. Returns null without a
				/// grid or image.
				/// </summary>
				private Tween CreateFeedbackAnimation(RxUI3DElement dragImage)
				{
					if (m_itemGrid == null || dragImage == null)
					{
						return null;
					}

					Tween tween = null;
					
					var itemRecord = Rx3DDragManager.GetDragData();
					var slotIndex = GetSlotIndexFromItemRecord(itemRecord as RxItemRecord);
					if (dragImage is RxItemDragProxy3D)
					{
						(dragImage as RxItemDragProxy3D).SetFrameVisible(false); // prevent weird look from frame shrinking
					}
					if (slotIndex != -1 && m_itemGrid.GetLayout().IsIndexVisible(slotIndex))
					{
						var slot = this.GetSlotAtIndex(slotIndex, false);
						if (slot != null)
						{
							var loc = new RxVector4(slot.width * 0.5, slot.height * 0.5);

							loc = slot.localToGlobal(loc.x, loc.y);

							var animOut1 = _root.Object_fn.Object(new string[] {"x", "y"}, new object[] {loc.x, loc.y});
							tween = new Tween(dragImage, 0.2, animOut1);
						}
					}

					// fall back to shrink out animation if not in the visible list
					if (tween == null)
					{
						var animOut2 = _root.Object_fn.Object(new string[] {"scaleX", "scaleY"}, new object[] {0, 0});
						tween = new Tween(dragImage, 0.2, animOut2);
					}

					return tween;
				}
				
				virtual protected void OnPrevButtonClicked()
				{
					// New flags on the page being left are cleared before the grid scrolls away
					// from it.
					ClearNewFlagOnVisibleRenderers();
					m_itemGrid.ScrollToPreviousPage(DEFAULT_PAGE_SCROLL_DURATION);
				}

				virtual protected void OnNextButtonClicked()
				{
					ClearNewFlagOnVisibleRenderers();
					m_itemGrid.ScrollToNextPage(DEFAULT_PAGE_SCROLL_DURATION);
				}

				virtual protected void OnFirstButtonClicked()
				{
					ClearNewFlagOnVisibleRenderers();
					m_itemGrid.ScrollToPage(0, DEFAULT_PAGE_SCROLL_DURATION);
				}

				virtual protected void OnLastButtonClicked()
				{
					ClearNewFlagOnVisibleRenderers();
					var layout = m_itemGrid.GetLayout();
					// Asks the layout for the page of index GetNumItems(), one past the last item,
					// and scrolls there.
					var page = layout.GetPageForIndex(layout.GetNumItems());
					m_itemGrid.ScrollToPage(page, DEFAULT_PAGE_SCROLL_DURATION);
				}

				virtual protected void UpdateVisibleItemRenderers()
				{
					// Only in the owner's "items" view, and only for renderers on screen, so the
					// new animation plays for what the player sees.
					if (m_owner != null && m_owner.GetCurrentView() == "items" && m_itemGrid != null)
					{
						var visibleItems = m_itemGrid.GetVisibleRenderers();

						foreach(int index in visibleItems)
						{
							var slot = m_itemGrid.GetCellForIndex(index) as RxEquipmentSlot;
							if (slot != null)
							{
								var itemRecord = slot.GetData() as RxItemRecord;
								if (itemRecord != null && itemRecord.IsNew())
								{
									slot.PlayNewAnimation();
								}
							}
						}
					}
				}

				/// <summary>
				/// Same visibility rule: clears the new flag on each visible new item, then
				/// refreshes the HUD items button so its count follows.
				/// </summary>
				virtual public void ClearNewFlagOnVisibleRenderers()
				{
					if (m_owner != null && m_owner.GetCurrentView() == "items" && m_itemGrid != null)
					{
						var visibleItems = m_itemGrid.GetVisibleRenderers();

						foreach(int index in visibleItems)
						{
							var slot = m_itemGrid.GetCellForIndex(index) as RxEquipmentSlot;
							if (slot != null)
							{
								var itemRecord = slot.GetData() as RxItemRecord;
								if (itemRecord != null && itemRecord.IsNew())
								{
									RxInventoryUtils.ClearNewFlagOnItemRecord(itemRecord);
								}
							}
						}

						//Refresh the inventory new count hud notification
						RxUI3DStage.instance.GetHud().RefreshItemsButton();
					}
				}

				/// <summary>
				/// A drag starts only when dragging is enabled and the pressed slot holds a
				/// configured item. The proxy is sized to the slot, per-drag handlers are added and
				/// later removed by OnInventoryItemDragFinished, and the drag type "inventory" is
				/// what OnDragBeginEvent and OnDragEndEvent check.
				/// </summary>
				virtual protected void OnInventoryItemMouseDown(Event _event)
				{
					var itemSlot = ((_event as RxDataGridEvent).child as RxEquipmentSlot);
					var itemRecord = itemSlot.GetData() as RxItemRecord;

					if (m_dragEnabled && itemRecord != null && itemRecord.IsConfigured())
					{
						var dragProxy = RxInventoryUtils.CreateIconDragProxy3D(itemRecord, true);
						dragProxy.width = itemSlot.width;
						dragProxy.height = itemSlot.height;

						Rx3DDragManager.addEventListener("dragBegin", OnInventoryItemDragBegin);
						Rx3DDragManager.addEventListener("dragAccepted", OnInventoryItemDropAccepted);
						Rx3DDragManager.addEventListener("dragEnd", OnInventoryItemDragFinished);

						Rx3DDragManager.BeginDrag("inventory", itemSlot, itemRecord, dragProxy, "dragModeAuto", new Func<RxUI3DElement, Tween>(CreateFeedbackAnimation));

						HideTooltip();

						RxSoundTable.Play("ui", "uiButtonClick", 0, null, null, null);
					}
				}

				/// <summary>
				/// Runs for every renderer the grid creates: sets slot type, inventory-slot flag,
				/// auto layout, the current highlight condition without context, left tooltip
				/// placement and configuration flags, and adds roll-over and roll-out listeners.
				/// </summary>
				virtual protected void OnInventoryItemAdded(RxUI3DElement element, int index)
				{
					var equipmentslot = element as RxEquipmentSlot;

					equipmentslot.SetInventoryType(GetSlotType());
					equipmentslot.SetIsInventorySlot(true);
					equipmentslot.SetAutoLayout(true); //tells the rendered that it can use the auto scale/layout values.
					equipmentslot.SetHighlightCondition(m_highlightCondition, null);
					equipmentslot.SetTooltipPlacement("left");
					equipmentslot.ConfigureFlags(SLOT_CONFIG_FLAGS);
					equipmentslot.addEventListener("rollOver", new Action<Event>(OnInventoryItemSlotRollOver), false, 0, true);
					equipmentslot.addEventListener("rollOut", new Action<Event>(OnInventoryItemSlotRollOut), false, 0, true);
				}

				/// <summary>
				/// Clicks are ignored while any drag is in progress; a clicked slot goes to the
				/// click callback with this pod, and a non-slot child is logged as an error.
				/// </summary>
				virtual protected void OnInventoryItemClicked(RxDataGridEvent _event)
				{
					// Don't show tooltips during a drag event.
					if (Rx3DDragManager.IsDragging() == false)
					{
						var itemSlot = _event.child as RxEquipmentSlot;
						if (itemSlot != null)
						{
							if (m_itemClickCallback != null)
							{
								_root.Function.apply(m_itemClickCallback, null, _root.Array_fn.Array(itemSlot, this));
							}
						}
						else
						{
							RxLog.Error("OnInventoryItemClicked received a UI element that isn't a RxEquipmentSlot", _event.child == null ? null : _event.child.ToString());
						}
					}
				}

				private void OnInventoryItemDragBegin(RxDragEvent _event)
				{
					HideTooltip();
				}
				private void OnInventoryItemDropAccepted(RxDragEvent _event)
				{
				}
				/// <summary>
				/// Removes the three per-drag listeners so they run for one drag only, then redraws
				/// all cells so the source slot shows its item's current state.
				/// </summary>
				private void OnInventoryItemDragFinished(RxDragEvent _event)
				{
					Rx3DDragManager.removeEventListener("dragBegin", OnInventoryItemDragBegin);
					Rx3DDragManager.removeEventListener("dragAccepted", OnInventoryItemDropAccepted);
					Rx3DDragManager.removeEventListener("dragEnd", OnInventoryItemDragFinished);

					m_itemGrid.RefreshCells();
				}

				private void OnInventoryItemSlotRollOver(Event e)
				{
					var targetSlot = (e as RxMouseEvent);
					
					// While the spotlight is visible roll-overs are ignored, leaving
					// m_highlightedSlot as it was.
					if (!RxUI.IsSpotlightVisible())
					{
						m_highlightedSlot = (targetSlot.currentTarget as RxEquipmentSlot);

						// Not during a drag: with tooltips enabled the first hover clears the
						// item's new flag, then the roll-over callback runs.
						if (Rx3DDragManager.IsDragging() == false && m_highlightedSlot != null)
						{
							if (m_tooltipsEnabled == true)
							{
								// Clear item's NEW state once it gets moused over for the first time
								var itemRecord = m_highlightedSlot.GetData() as RxItemRecord;
								if (itemRecord != null && itemRecord.IsNew())
								{
									RxInventoryUtils.ClearNewFlagOnItemRecord(itemRecord);
								}
							}
							
							if (m_itemRollOverCallback != null)
							{
								(m_itemRollOverCallback).DynamicInvoke(m_highlightedSlot, this);
							}
						}
					}
				}

				private void OnInventoryItemSlotRollOut(Event e)
				{
					var targetSlot = (e as RxMouseEvent);

					// The roll-out callback gets the slot before it is forgotten; the slot is
					// cleared and the tooltip hidden even during a drag.
					if (Rx3DDragManager.IsDragging() == false && m_itemRollOutCallback != null)
					{
						(m_itemRollOutCallback).DynamicInvoke(m_highlightedSlot);
					}
					m_highlightedSlot = null;

					HideTooltip();
				}

				/// <summary>
				/// Any inventory drag switches this pod to normal mode and disables buying without
				/// changing the owner's sell mode, then shows the edge indicators.
				/// </summary>
				virtual protected void OnDragBeginEvent(RxDragEvent _event)
				{
					if (_event.dragType == "inventory")
					{
						SetMode(RxInventoryPod.MODE_NORMAL);
						m_buySlotsButton.SetEnabled(false);

						if (m_nextPageDragIndicator != null || m_prevPageDragIndicator != null)
						{
							UpdateDragPageButtons(true);
						}
					}
				}

				virtual protected void OnDragEndEvent(RxDragEvent _event)
				{
					// Restores the owner's sell mode, re-enables buying, stops auto paging and
					// hides the edge indicators.
					if (_event.dragType == "inventory")
					{
						m_buySlotsButton.SetEnabled(true);
						SetMode(m_owner.GetSellMode());

						if (m_nextPageDragIndicator != null || m_prevPageDragIndicator != null)
						{
							SetupAutoScroll(RxInventoryPod.AUTO_SCROLL_NONE);
							UpdateDragPageButtons(false);
						}
					}
				}

				private void UpdateDragPageButtons(bool dragging)
				{
					if (m_itemGrid == null)
					{
						return;
					}

					var layout = m_itemGrid.GetLayout();
					var pages = layout.totalPages;
					// With one page and a drag in progress the method returns early, leaving the
					// indicators as they are.
					if (pages == 1)
					{
						if (dragging)
						{
							// Only one page, no indicators needed while dragging.
							return;
						}
					}

					var curPageIndex = layout.GetPageForScrollPosition(m_itemGrid.scrollPosition);
					var page = curPageIndex + 1;

					// The next indicator is hidden on the last page and the previous one on page
					// 1; otherwise each shows only while dragging. Example: page 1 of 3 while
					// dragging shows only next.
					if (m_nextPageDragIndicator != null)
					{
						m_nextPageDragIndicator.visible = pages == page ? false : dragging;
					}

					if (m_prevPageDragIndicator != null)
					{
						m_prevPageDragIndicator.visible = page == 1 ? false : dragging;
					}
				}

				virtual protected void OnPrevDragIndicatorRollOver(RxMouseEvent _event)
				{
					// Only during an inventory drag, and only when not already paging this way, so
					// hovering again does not restart the timer.
					if (Rx3DDragManager.IsDragging("inventory") == true && m_autoPageDirection != RxInventoryPod.AUTO_SCROLL_LEFT)
					{
						SetupAutoScroll(RxInventoryPod.AUTO_SCROLL_LEFT);
					}
				}

				virtual protected void OnNextDragIndicatorRollOver(RxMouseEvent _event)
				{
					if (Rx3DDragManager.IsDragging("inventory") == true && m_autoPageDirection != RxInventoryPod.AUTO_SCROLL_RIGHT)
					{
						SetupAutoScroll(RxInventoryPod.AUTO_SCROLL_RIGHT);
					}
				}

				virtual protected void OnDragIndicatorRollOut(RxMouseEvent _event)
				{
					SetupAutoScroll(RxInventoryPod.AUTO_SCROLL_NONE);
				}

				/// <summary>
				/// None stops and discards the timer. Any other direction creates the timer once,
				/// resets its interval to 500 ms and restarts it, so the first page turn comes 500
				/// ms after entering an indicator.
				/// </summary>
				private void SetupAutoScroll(int direction)
				{
					m_autoPageDirection = direction;
					if (direction == RxInventoryPod.AUTO_SCROLL_NONE)
					{
						if (m_autoPageTimer != null)
						{
							m_autoPageTimer.stop();
							m_autoPageTimer = null;
						}
					}
					else
					{
						if (m_autoPageTimer == null)
						{
							m_autoPageTimer = new Timer(RxInventoryPod.AUTO_PAGE_TIMER_MS, 0);
							// A repeat count of 0 keeps the timer firing until it is stopped.
							m_autoPageTimer.addEventListener("TIMER", new Action<TimerEvent>(OnAutoTimer), false, 0, false);
						}

						m_lastAutoPageTime = (int)(RxInventoryPod.AUTO_PAGE_TIMER_MS);
						m_autoPageTimer.delay = m_lastAutoPageTime;
						m_autoPageTimer.reset();
						m_autoPageTimer.start();
					}
				}

				virtual protected void OnAutoTimer(TimerEvent _event)
				{
					if (m_autoPageTimer != null)
					{
						// Each tick keeps 80% of the interval, so paging speeds up the longer the
						// pointer stays on an indicator, e.g. 500, 400, 320, 256 ms; the int cast
						// drops fractions.
						m_lastAutoPageTime = ((int)(_root.Math.max(0.2, m_lastAutoPageTime * 0.8)));
						m_autoPageTimer.delay = m_lastAutoPageTime;
						m_autoPageTimer.reset();
						m_autoPageTimer.start();
					}

					if (m_itemGrid != null)
					{
						if (m_autoPageDirection > RxInventoryPod.AUTO_SCROLL_NONE)
						{
							ClearNewFlagOnVisibleRenderers();
							// Scroll duration is the smaller of the interval and 0.3; while the
							// interval is 1 or more that is 0.3.
							m_itemGrid.ScrollToNextPage(_root.Math.min(m_lastAutoPageTime, RxInventoryPod.DEFAULT_PAGE_SCROLL_DURATION));
						}
						else if (m_autoPageDirection < RxInventoryPod.AUTO_SCROLL_NONE)
						{
							ClearNewFlagOnVisibleRenderers();
							m_itemGrid.ScrollToPreviousPage(_root.Math.min(m_lastAutoPageTime, RxInventoryPod.DEFAULT_PAGE_SCROLL_DURATION));
						}
					}
				}

				/// <summary>
				/// Null or any unlisted string gives FILTER_MAIN_NONE.
				/// </summary>
				static private int StringToFilterType(string str)
				{
					if (str != null)
					{
						switch (str)
						{
						case "main_none": return FILTER_MAIN_NONE;
						case "main_equipment": return FILTER_MAIN_EQUIPMENT;
						case "main_clothing": return FILTER_MAIN_CLOTHING;
						case "main_consumables": return FILTER_MAIN_CONSUMABLES;
						case "main_enchanting": return FILTER_MAIN_ENCHANTING;
						case "main_dragonsoul": return FILTER_MAIN_DRAGON_SOUL;
						case "main_other": return FILTER_MAIN_OTHER;
						case "new": return FILTER_NEW;
						}
					}
					return FILTER_MAIN_NONE;
				}

				/// <summary>
				/// Looks the string up in a fixed table; null or any unlisted string gives
				/// SORT_NONE.
				/// </summary>
				static private int StringToSortType(string str)
				{
					if (str != null)
					{
						var strings = new System.Collections.Generic.Dictionary<string, int>(StringComparer.Ordinal)
						{
							{"none", SORT_NONE},
							{"equipped", SORT_EQUIPPED},
							{"exp_to_grant", SORT_EXP_TO_GRANT},
							{"item_level", SORT_ITEM_LEVEL},
							{"item_quality", SORT_ITEM_QUALITY},
							{"max_level", SORT_MAX_LEVEL}
						};

						int res;
						if (strings.TryGetValue(str, out res))
						{
							// Returns only the listed sort values, the same ones stored in the
							// table.
							switch (res)
							{
							case 0: return SORT_NONE;
							case 1: return SORT_EQUIPPED;
							case 2: return SORT_EXP_TO_GRANT;
							case 3: return SORT_ITEM_LEVEL;
							case 4: return SORT_ITEM_QUALITY;
							case 6: return SORT_MAX_LEVEL;
							}
						}
					}
					return SORT_NONE;
				}

				/// <summary>
				/// Inverse of StringToSortType; any unlisted value gives null.
				/// </summary>
				static private string SortTypeToString(int sort)
				{
					switch(sort)
					{
						case SORT_NONE: return "none";
						case SORT_EQUIPPED: return "equipped";
						case SORT_EXP_TO_GRANT: return "exp_to_grant";
						case SORT_ITEM_LEVEL: return "item_level";
						case SORT_ITEM_QUALITY: return "item_quality";
						case SORT_MAX_LEVEL: return "max_level";
					}

					return null;
				}

				/// <summary>
				/// Handles a change in either dropdown. Both button labels are refreshed from their
				/// CSV display strings, a hidden dropdown's value is replaced by the stored filter
				/// or sort, and the filter's error text comes from its CSV row. Context and title
				/// are reset to null. The sort dropdown part must exist.
				/// </summary>
				virtual protected void OnFilterTypeSelected(RxUISelectionEvent _event)
				{
					if (m_filterTypeDropdown != null)
					{
						var inventoryFiltersCSV = RxGlobalAssets.s_inventoryFiltersCSV;
						var selectedFilter = (m_filterTypeDropdown.GetSelectedData() as string);
						if (selectedFilter != null)
						{
							m_filterTypeDropdown.SetButtonLocaleId(inventoryFiltersCSV.GetMappedString("displayNameStringId", selectedFilter));
						}

						var inventorySortsCSV = RxGlobalAssets.s_inventorySortsCSV;
						var selectedSort = m_sortTypeDropdown.GetSelectedData() as string;

						// Make sure the selected sort contains the correct locale.
						if (selectedSort != null)
						{
							m_sortTypeDropdown.SetButtonLocaleId(inventorySortsCSV.GetMappedString("displayNameStringId", selectedSort));
						}
					
						// Example: with the sort dropdown hidden as it starts, the sort stays
						// m_filterSort and only the filter changes.
						var filterType = m_filterTypeDropdown.visible == false ? m_filter : RxInventoryPod.StringToFilterType(inventoryFiltersCSV.GetMappedString("filterType", selectedFilter));
						var sortType = m_sortTypeDropdown.visible == false ? m_filterSort : RxInventoryPod.StringToSortType(inventorySortsCSV.GetMappedString("sortType", selectedSort));

						if (selectedFilter != null)
						{
							m_filterErrorTextId = inventoryFiltersCSV.GetMappedString("errorTextStringId", selectedFilter);
						}
						// Error params are dropped because CSV error strings carry none.
						m_filterErrorParams = null;

						FilterItems(filterType, null, null, m_filterErrorTextId, m_filterErrorParams, false, m_filterAllowEquippedItems, sortType);
					}
				}

				virtual public void SetFilterTypeDropdownVisible(bool visible)
				{
					if (m_filterTypeDropdown != null)
					{
						m_filterTypeDropdown.visible = visible;
					}
				}

				virtual public void SetSortTypeDropdownVisible(bool visible)
				{
					if (m_sortTypeDropdown != null)
					{
						m_sortTypeDropdown.visible = visible;
					}
				}

				/// <summary>
				/// Recomputes button states on each tutorial completion and stops listening once
				/// the equipment tutorial counts as completed.
				/// </summary>
				private void OnTutorialComplete(RxTutorialEvent _event)
				{
					UpdateButtonStates();
					if (RxUI.IsTutorialCompleted("equipment"))
					{
						RxUI.removeEventListener("complete", OnTutorialComplete);
					}
				}

				virtual public void ResetFilter()
				{
					// Filters with no filter and no sort, then points both dropdowns back at CSV
					// row 1, which is index 0, and makes the filter dropdown visible.
					FilterItems(FILTER_MAIN_NONE);

					if (m_filterTypeDropdown != null)
					{
						var inventoryFiltersCSV = RxGlobalAssets.s_inventoryFiltersCSV;
						m_filterTypeDropdown.SetButtonLocaleId(inventoryFiltersCSV.GetColString("displayNameStringId", 1));
						m_filterTypeDropdown.SetSelectedIndex(0, true);
					}

					if (m_sortTypeDropdown != null)
					{
						var inventorySortsCSV = RxGlobalAssets.s_inventorySortsCSV;
						m_sortTypeDropdown.SetButtonLocaleId(inventorySortsCSV.GetColString("displayNameStringId", 1));
						m_sortTypeDropdown.SetSelectedIndex(0, true);
					}
            
					SetFilterTypeDropdownVisible(true);
				}

				override protected void OnAddedToStage()
				{
					base.OnAddedToStage();

					// Store updates call OnStoreReceived only while the pod is on stage.
					RxStore.instance.addEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false, 0, false);

					// The tutorial listener is needed only while the equipment tutorial is
					// unfinished, since it unlocks the buttons.
					if (!RxUI.IsTutorialCompleted("equipment"))
					{
						RxUI.addEventListener("complete", OnTutorialComplete);
					}
				}

				override protected void OnRemovedFromStage()
				{
					base.OnRemovedFromStage();

					RxStore.instance.removeEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false);
					// Hides both edge indicators and stops the pulsing full label before the
					// listeners added in OnSkinPartAdded are removed.
					UpdateDragPageButtons(false);

					if (m_inventoryFullField != null)
					{
						Tween.killTweensOf(m_inventoryFullField, false);
					}

					if (m_itemGrid != null)
					{
						m_itemGrid.removeEventListener("setup", new Action<RxDataGridEvent>(OnScrollPositionChanged), false);
						m_itemGrid.removeEventListener("scrollPositionChanged", new Action<RxDataGridEvent>(OnScrollPositionChanged), false);
						m_itemGrid.removeEventListener("scrollEnd", new Action<RxDataGridEvent>(OnScrollEnd), false);
						m_itemGrid.removeEventListener("childDown", new Action<Event>(OnInventoryItemMouseDown), false);
						m_itemGrid.removeEventListener("childClicked", new Action<RxDataGridEvent>(OnInventoryItemClicked), false);
					}

					if (m_prevPageDragIndicator != null)
					{
						m_prevPageDragIndicator.removeEventListener("rollOver", new Action<RxMouseEvent>(OnPrevDragIndicatorRollOver), false);
						m_prevPageDragIndicator.removeEventListener("rollOut", new Action<RxMouseEvent>(OnDragIndicatorRollOut), false);
					}

					if (m_nextPageDragIndicator != null)
					{
						m_nextPageDragIndicator.removeEventListener("rollOver", new Action<RxMouseEvent>(OnNextDragIndicatorRollOver), false);
						m_nextPageDragIndicator.removeEventListener("rollOut", new Action<RxMouseEvent>(OnDragIndicatorRollOut), false);
					}

					if (m_filterTypeDropdown != null)
					{
						m_filterTypeDropdown.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnFilterTypeSelected), false);
					}

					if (m_sortTypeDropdown != null)
					{
						m_sortTypeDropdown.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnFilterTypeSelected), false);
					}
				}
			}
		}
	}
}
