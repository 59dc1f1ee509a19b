/*
 * Shows a lockbox's possible contents in two item grids, runs the opening animation, asks the
 * server for the reward and then offers to open again. The constructor checks the item record,
 * reads an optional launch-parameter cap on opens, works out the open cost and builds the skin,
 * whose callbacks in RegisterSkinParts fill the element fields. A click goes from
 * OnOpenLockboxClicked (funds and space checks) through the button's shake animation to
 * OnBeginLockboxShake, which sends a store purchase or an open request while a timeout tween
 * waits. ShowRewardPanel, called from outside, ends the wait and leads to OnLockboxShowReward and
 * then OnCollectLockboxReward, which either shows the grids again with a price or hides the
 * dialog. m_isFirstOpen, m_offer, m_openCostItems, m_waitingTween and the two animation flags
 * carry state between these steps.
 */
using game.inventory;
using game.ui3d.events;
using game.ui3d.layouts;
using game.ui.data;
using game.ui3d.store;
using game.messages.inventory;
using game.messages.store;
using game.messages.telemetry;
using game.localization;
using game.network;
using game.ui.core;
using game.ui.events;
using game.store;
using flash.events;
using System;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript.DynamicRuntime;
using _root;
using engine.core;
using engine.math;
using engine.tween;
using engine.tween.easing;
using engine.sound;

namespace game.ui3d.dialogs
{
	public class RxLockboxDialog:RxPanel
	{
		// Lockbox specific constants
		private const int INVALID_TYPE = 0;
		/// <summary>
		/// Type codes compared with GetLockboxType() in the lockbox_button skin part to choose the
		/// button class; any code not listed in that switch, 0 included, falls to its default case
		/// and gets a sun-type button.
		/// </summary>
		private const int SUN_TYPE = 1;
		private const int GOLD_LION_TYPE = 2;
		private const int BLUE_DRAGON_TYPE = 3;
		private const int BLUE_LION_TYPE = 4;
		private const int BLACK_DRAGON_TYPE = 5;
		private const int WEAPON_TYPE = 6;
		private const int POTION_TYPE = 7;
		private const int ARMOR_TYPE = 8;
		private const int SKULL_TYPE = 9;
		private const int JEWEL_TYPE = 10;
		private const int GOLD_TYPE = 11;
		private const int JEWEL_2_TYPE = 12;
		private const int RARE_TYPE = 13;
		private const int LOCK_OF_LOCK_TYPE = 14;
		private const int DRAGONSTONE_TYPE = 15;
		private const int EMMA_RARE_TYPE = 16;
		private const int RED_DRAGON_TYPE = 20;
		// Open types, currencies and store values
		private const uint LOCKBOX_OPEN_FIRST = 0;
		/// <summary>
		/// Open types returned by GetLockboxOpenType and sent with RequestOpenLockbox.
		/// </summary>
		private const uint LOCKBOX_OPEN_PURCHASE = 1;
		private const uint LOCKBOX_OPEN_NEUTRAL = 2;
		/// <summary>
		/// Currency codes returned by GetOpenCostCurrency, which returns -1 when there is no cost.
		/// A cost item counts as platinum only when its base definition equals
		/// CURRENCY_PLATINUM_NAME; any other currency item counts as gold.
		/// </summary>
		private const int CURRENCY_GOLD = 0;
		private const int CURRENCY_PLATINUM = 1;
		private const string CURRENCY_PLATINUM_NAME = "platinum";
		/// <summary>
		/// Compared with the response field of a store purchase response message.
		/// </summary>
		private const uint PURCHASE_SUCCESS = 0;
		/// <summary>
		/// Capacity class used both to look up the capacity offer and to open the add-capacity
		/// dialog in OnInventoryFull.
		/// </summary>
		private const int INVENTORY_CAPACITY_CLASS_ID = 1;
		// Easing functions
		private static readonly Func<double, double, double, double, double> s_sineEaseOut = Sine.easeOut;
		/// <summary>
		/// Ease functions are held in static delegate fields so that every tween's ease property
		/// reuses these instances.
		/// </summary>
		private static readonly Func<double, double, double, double, double> s_sineEaseInOut = Sine.easeInOut;
		private static readonly Func<double, double, double, double, double> s_expoEaseOut = Expo.easeOut;
		private static readonly Func<double, double, double, double, double> s_expoEaseInOut = Expo.easeInOut;
		private static readonly Func<double, double, double, double, double> s_linearEaseNone = Linear.easeNone;
		// Skin parts
		private RxTextLabel m_lockboxNameLabel;
		/// <summary>
		/// Skin-part fields stay null until their callback in RegisterSkinParts runs.
		/// </summary>
		private RxTextLabel m_lockboxDescriptionLabel;
		private RxTextLabel m_rareItemsLabel;
		private RxTextLabel m_commonItemsLabel;
		private RxTextLabel m_errorLabel;
		private RxDataGrid m_rareItemsGrid;
		private RxDataGrid m_commonItemsGrid;
		/// <summary>
		/// Built in code to match the lockbox type and put in place of the skin's lockbox_button
		/// placeholder.
		/// </summary>
		private RxLockboxButton m_lockboxButton;
		private RxButton m_noButton;
		private RxButton m_openCostButton;
		private RxButton m_openButton;
		private RxBitmap m_flare01;
		private RxBitmap m_flare02;
		private RxBitmap m_flare03;
		private RxUI3DElement m_flareContainer;
		private RxTextLabel m_guaranteedItemLabel;
		private RxUI3DElement m_guaranteedItemLabelContainer;
		private RxUI3DElement m_itemGridPanel;
		private RxUI3DElement m_buttonContainer;
		// Members
		private RxItemRecord m_lockboxItemRecord;
		/// <summary>
		/// Store offer bought as part of the open. It is cleared after a successful purchase, so
		/// later opens send RequestOpenLockbox instead, while m_isFromStoreOffer keeps its value
		/// from construction.
		/// </summary>
		private RxStore_OfferInfo m_offer;
		private bool m_isFromStoreOffer;
		private RxTelemetry_UIInfo m_telemetryData;
		private bool m_isPreviewMode;
		/// <summary>
		/// Opens completed in this dialog, compared with m_maxOpenedCount in
		/// OnCollectLockboxReward.
		/// </summary>
		private int m_openedCount;
		/// <summary>
		/// -1 means there is no cap; otherwise it is set from the lockbox_max_open_&lt;quality&gt;
		/// launch parameter.
		/// </summary>
		private int m_maxOpenedCount = -1;
		/// <summary>
		/// The first open of a lockbox that is not a store offer costs nothing and skips the
		/// inventory space check. OnLockboxShowReward clears this.
		/// </summary>
		private bool m_isFirstOpen = true;
		/// <summary>
		/// Null means the next open is free, which also decides which buttons ShowItemGrid shows.
		/// Otherwise it holds the parsed open-again price.
		/// </summary>
		private Vector<RxItemRecord> m_openCostItems;
		/// <summary>
		/// NaN until OnChildrenCreated records the button's laid-out position. ShowItemGrid puts
		/// the button back there on each call.
		/// </summary>
		private double m_lockboxOriginalX = double.NaN;
		private double m_lockboxOriginalY = double.NaN;
		/// <summary>
		/// Non-null while an open request is waiting for its reward. ShowRewardPanel, OnError and
		/// OnTimeoutError kill it and set it to null.
		/// </summary>
		private Tween m_waitingTween;
		/// <summary>
		/// Set once the bought lockbox appears in the local inventory.
		/// OnStorePurchaseResponseMessage reads it to decide whether it should send the open
		/// request itself.
		/// </summary>
		private bool m_inventoryUpdated;
		/// <summary>
		/// Both start true so the first ShowItemGrid call can run. They are false while a grid
		/// fly-in animation is playing, so a call made during that time returns at once.
		/// </summary>
		private bool m_rareItemsAnimComplete = true;
		private bool m_commonItemsAnimComplete = true;
		
		// Constructor
		public RxLockboxDialog(RxItemRecord itemRecord, bool isPreviewMode, RxStore_OfferInfo offer, RxTelemetry_UIInfo telemetryData) : base()
		{
			this.m_mouseShieldAlpha = 0.8;
			this.m_lockboxItemRecord = itemRecord;
			// On a null record or a non-lockbox item the constructor returns before CreateFromXFL,
			// so no skin is built.
			if (this.m_lockboxItemRecord == null)
			{
				RxLog.Error("Failed to create RxLockboxDialog - item record is null");
				return;
			}
			if (this.m_lockboxItemRecord.IsLockbox() == false)
			{
				RxLog.Error("Failed to create RxLockboxDialog - item is not a lockbox");
				return;
			}
			// Get the offer if one is supplied, this is used for custom offers and lockboxes for now that use custom currency
			this.m_offer = offer;
			// Fixed for the dialog's lifetime; later clearing of m_offer does not change it.
			this.m_isFromStoreOffer = (this.m_offer != null);
			this.m_telemetryData = telemetryData;
			this.m_isPreviewMode = isPreviewMode;
			// If launch parameters define a max open amount for the current lockbox, apply it
			if (this.m_lockboxItemRecord != null)
			{
				// The quality is appended to a fixed prefix: if GetQualityForItem returned 3, the
				// launch parameter read would be lockbox_max_open_3.
				var baseDefinition = this.m_lockboxItemRecord.GetBaseDefinition();
				var quality = RxInventoryUtils.GetQualityForItem(baseDefinition);
				var launchParam = "lockbox_max_open_" + quality;
				if (RxLaunchParameters.Exists(launchParam))
				{
					this.m_maxOpenedCount = RxLaunchParameters.GetInt(launchParam);
				}
			}
			// Setup open cost items
			this.UpdateOpenCost();
			// Create the UI
			this.CreateFromXFL("lockbox_dialog_02");
		}

		/// <summary>
		/// Registers one callback per named skin element. Each callback stores the element in its
		/// field and sets its text, listeners and starting visibility.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			this.DefineSkinPart("lockbox_name_label", true, (RxTextLabel element) =>
			{
				var displayName = RxInventoryUtils.GetItemDisplayName(this.m_lockboxItemRecord.GetBaseDefinition());
				this.m_lockboxNameLabel = element;
				// Falls back to a localized unknown-item string when the item has no display name.
				this.m_lockboxNameLabel.text = (displayName ?? RxLocalizationManager.GetStringByName("unknown_item_name"));
			});
			this.DefineSkinPart("lockbox_description_label", true, (RxTextLabel element) =>
			{
				this.m_lockboxDescriptionLabel = element;
				this.m_lockboxDescriptionLabel.transformCenter = "center";
				this.m_lockboxDescriptionLabel.SetLocaleId("lockbox_dialog_description_label");
			});
			this.DefineSkinPart("rare_items_label", true, (RxTextLabel element) =>
			{
				this.m_rareItemsLabel = element;
				this.m_rareItemsLabel.SetLocaleId("lockbox_dialog_rare_items_label");
			});
			this.DefineSkinPart("common_items_label", true, (RxTextLabel element) =>
			{
				this.m_commonItemsLabel = element;
				this.m_commonItemsLabel.SetLocaleId("lockbox_dialog_common_items_label");
			});
			this.DefineSkinPart("error_label", true, (RxTextLabel element) =>
			{
				this.m_errorLabel = element;
				// Null text means there is no error to show. ShowItemGrid shows the label only
				// when its text is non-null.
				this.m_errorLabel.text = null;
			});
			this.DefineSkinPart("rare_items_grid", true, (RxDataGrid element) =>
			{
				this.m_rareItemsGrid = element;
				// The rare grid lists the lockbox's featured items and the common grid lists its
				// common items, both through PopulateItemsGrid.
				this.PopulateItemsGrid(this.m_rareItemsGrid, this.m_lockboxItemRecord.GetLockboxFeaturedItems());
			});
			this.DefineSkinPart("common_items_grid", true, (RxDataGrid element) =>
			{
				this.m_commonItemsGrid = element;
				this.PopulateItemsGrid(this.m_commonItemsGrid, this.m_lockboxItemRecord.GetLockboxCommonItems());
			});
			this.DefineSkinPart("lockbox_button", true, (RxLockboxButton element) =>
			{
				// Some button classes take the type code so one class can draw several lockbox
				// types; the others serve a single type.
				switch (this.m_lockboxItemRecord.GetLockboxType())
				{
				case SUN_TYPE:
				case WEAPON_TYPE:
				case POTION_TYPE:
				case ARMOR_TYPE:
				case GOLD_TYPE:
				case JEWEL_2_TYPE:
				case RARE_TYPE:
				case LOCK_OF_LOCK_TYPE:
				case DRAGONSTONE_TYPE:
				case EMMA_RARE_TYPE:
					this.m_lockboxButton = new RxLockboxButton01(this.m_lockboxItemRecord.GetLockboxType());
					break;
				case GOLD_LION_TYPE:
					this.m_lockboxButton = new RxLockboxButton02();
					break;
				case BLUE_DRAGON_TYPE:
				case RED_DRAGON_TYPE:
					this.m_lockboxButton = new RxLockboxButton03(this.m_lockboxItemRecord.GetLockboxType());
					break;
				case BLUE_LION_TYPE:
					this.m_lockboxButton = new RxLockboxButton04();
					break;
				case BLACK_DRAGON_TYPE:
					this.m_lockboxButton = new RxLockboxButton05();
					break;
				case SKULL_TYPE:
					this.m_lockboxButton = new RxLockboxButton09();
					break;
				case JEWEL_TYPE:
					this.m_lockboxButton = new RxLockboxButton10();
					break;
				default:
					// Logs the unknown code and falls back to a sun-type button so the dialog can
					// still open.
					RxLog.Error("Invalid lockbox type; setting to type 1", new {type=this.m_lockboxItemRecord.GetLockboxType()});
					this.m_lockboxButton = new RxLockboxButton01(SUN_TYPE);
					break;
				}
				this.m_lockboxButton.name = "lockbox_button";
				this.m_lockboxButton.SetCallback(this.OnOpenLockboxClicked);
				this.m_lockboxButton.SetEnabled(!this.m_isPreviewMode);
				// The new button is inserted at the placeholder's child index, which keeps its
				// draw order. It copies the placeholder's position and size before the placeholder
				// is removed.
				int elementIndex = element.parent.getChildIndex(element);
				element.parent.addChildAt(this.m_lockboxButton, elementIndex);
				this.m_lockboxButton.x = element.x;
				this.m_lockboxButton.y = element.y;
				this.m_lockboxButton.width = element.width;
				this.m_lockboxButton.height = element.height;
				element.parent.removeChild(element);
			});
			this.DefineSkinPart("no_button", true, (RxButton element) =>
			{
				this.m_noButton = element;
				// Store-offer dialogs label this button Close and show it at once; other dialogs
				// label it No and keep it hidden until an open-again choice is offered.
				this.m_noButton.SetLabel(!this.m_isFromStoreOffer ? RxLocalizationManager.GetStringByName("LABEL_NO") : RxLocalizationManager.GetStringByName("LABEL_CLOSE"));
				this.m_noButton.SetCallback(() =>
				{
					RxSoundTable.Play("ui", "uiLockBoxPanelClose");
					this.Hide();
				});
				this.m_noButton.visible = this.m_isFromStoreOffer;
			});
			this.DefineSkinPart("open_again_button", true, (RxButton element) =>
			{
				this.m_openCostButton = element;
				this.m_openCostButton.SetCallback(this.OnOpenLockboxClicked);
				this.m_openCostButton.SetLabel(!this.m_isFromStoreOffer ? RxLocalizationManager.GetStringByName("LABEL_YES") : RxLocalizationManager.GetStringByName("LABEL_LOCKBOX_OPEN_AGAIN_BUY"));
				// Hidden while the next open is free, which is the case on the first open of a
				// lockbox that is not a store offer.
				this.m_openCostButton.visible = (this.m_openCostItems != null);
				// Check if a custom offer was specified for lockbox open
				if (this.m_offer != null && this.m_offer.currencies != null && this.m_offer.currencies.length > 0)
				{
					this.m_openCostButton.SetPriceValue((int)this.m_offer.currencies[0].price, (int)this.m_offer.currencies[0].currency, false, null, false, true);
					return;
				}
				// Check open cost items
				foreach (var item in this.m_openCostItems ?? new Vector<RxItemRecord>())
				{
					if (item.IsCurrencyType())
					{
						var currency = item.GetBaseDefinition() == CURRENCY_PLATINUM_NAME ? CURRENCY_PLATINUM : CURRENCY_GOLD;
						this.m_openCostButton.SetPriceValue((int)item.GetQuantity(), (int)currency, false, null, false, true);
						break;
					}
				}
			});
			this.DefineSkinPart("close_button", true, (RxButton element) =>
			{
				this.m_closeButton = element;
				this.m_closeButton.SetLabel(RxLocalizationManager.GetStringByName("LABEL_CLOSE"));
				this.m_closeButton.SetCallback(this.OnCloseButtonClicked);
			});
			this.DefineSkinPart("open_button", true, (RxButton element) =>
			{
				this.m_openButton = element;
				this.m_openButton.SetLocaleId("lockbox_button_open");
				this.m_openButton.SetCallback(this.OnOpenLockboxClicked);
				// Preview mode never shows the open button. OnChildrenCreated and ShowItemGrid
				// later override this visibility.
				this.m_openButton.visible = (!this.m_isPreviewMode);
			});
			this.DefineSkinPart("flare_01", true, (RxBitmap element) =>
			{
				this.m_flare01 = element;
				// The flares are left out of bounds, so their scaling and rotation tweens do not
				// change the dialog's measured size.
				this.m_flare01.includeInBounds = false;
			});
			this.DefineSkinPart("flare_02", true, (RxBitmap element) =>
			{
				this.m_flare02 = element;
				this.m_flare02.includeInBounds = false;
			});
			this.DefineSkinPart("flare_03", true, (RxBitmap element) =>
			{
				this.m_flare03 = element;
				this.m_flare03.includeInBounds = false;
			});
			this.DefineSkinPart("flareContainer", true, (RxUI3DElement element) =>
			{
				this.m_flareContainer = element;
				this.m_flareContainer.includeInBounds = false;
			});
			this.DefineSkinPart("guaranteed_item_label", true, (RxTextLabel element) =>
			{
				this.m_guaranteedItemLabel = element;
				this.m_guaranteedItemLabel.SetLocaleId("lockbox_dialog_guaranteed_item");
			});
			this.DefineSkinPart("guaranteed_item_label_container", true, (RxUI3DElement element) =>
			{
				this.m_guaranteedItemLabelContainer = element;
				this.m_guaranteedItemLabelContainer.visible = false;
			});
			this.DefineSkinPart("itemGridPanel", true, (RxUI3DElement element) => this.m_itemGridPanel = element);
			this.DefineSkinPart("buttonContainer", true, (RxUI3DElement element) =>
			{
				this.m_buttonContainer = element;
				// A resize of the button container invalidates bounds, so LayoutChildren can
				// centre the container again. The listener is weak-referenced.
				this.m_buttonContainer.addEventListener("resize", new Action<Event>(this.OnButtonContainerResized), false, 0, true);
			});
		}

		protected override int GetTextRendererSizeForLayer(int layerIndex)
		{
			if (layerIndex == 1)
			{
				// Layer 1 gets a text renderer size of 384; every other layer uses the base size.
				return 384;
			}
			return base.GetTextRendererSizeForLayer(layerIndex);
		}
		
		/// <summary>
		/// After a successful build, this method records the lockbox's resting position and takes
		/// the measured size. It then centres both grids and hides the buttons, labels and grid
		/// panel. ShowItemGrid runs once the lockbox button reports it has been created, and the
		/// flares start fully transparent.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				this.m_lockboxOriginalX = this.m_lockboxButton.x;
				this.m_lockboxOriginalY = this.m_lockboxButton.y;
				this.width = this.m_measuredWidth;
				this.height = this.m_measuredHeight;
				this.CenterItemsGrid(this.m_rareItemsGrid);
				this.CenterItemsGrid(this.m_commonItemsGrid);
				this.m_openButton.visible = false;
				this.m_closeButton.visible = false;
				this.m_errorLabel.visible = false;
				this.m_buttonContainer.visible = false;
				this.m_itemGridPanel.alpha = 0;
				this.m_commonItemsLabel.alpha = 0;
				this.m_rareItemsLabel.alpha = 0;
				this.m_lockboxNameLabel.alpha = 0;
				this.m_lockboxButton.SetCreatedCallback(this.ShowItemGrid);
				Tween.allTo(Array_fn.Array(new [] { this.m_flare01, this.m_flare02, this.m_flare03 }), 0, new {autoAlpha=0}, 0);
			}
		}
		
		/// <summary>
		/// Stops the flare tweens, which include the endless rotations started in
		/// OnLockboxShowReward.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			Tween.killTweensOf(this.m_flare01);
			Tween.killTweensOf(this.m_flare02);
			Tween.killTweensOf(this.m_flare03);
		}
		
		/// <summary>
		/// Finds the open-again price by trying three store aisles in order and using the first
		/// offer found. The offer's first price is turned into a reward string and parsed, so a
		/// price of 25 becomes "25 platinum" and then a platinum cost item. If no aisle has an
		/// offer, m_openCostItems is null and the open is treated as free.
		/// </summary>
		private void UpdateOpenCost()
		{
			// Never show a cost on the first open attempt unless this lockbox was purchased as a custom offer from the store
			if (this.m_isFirstOpen && !this.m_isFromStoreOffer)
			{
				this.m_openCostItems = null;
				return;
			}
			var lockboxBaseDefinition = this.m_lockboxItemRecord.GetLockboxOpenAgainCost();
			// Attempt to look up lockbox options price for this lockbox
			var offer = RxStore.instance.GetOfferByAisleAndItem("_special_lockbox", lockboxBaseDefinition, 1);
			if (offer == null)
			{
				offer = RxStore.instance.GetOfferByAisleAndItem("_special_lockbox_alternate", lockboxBaseDefinition, 1);
			}
			if (offer == null)
			{
				offer = RxStore.instance.GetOfferByAisleAndItem("_special_lockbox_alternate_2", lockboxBaseDefinition, 1);
			}
			if (offer != null)
			{
				var rewardString = PSConverter.ImplicitToString(offer.currencies[0].price) + " " + CURRENCY_PLATINUM_NAME;
				this.m_openCostItems = RxInventoryUtils.ParseRewardString(rewardString);
			}
			else
			{
				this.m_openCostItems = null;
			}
		}
		
		private void OnButtonContainerResized(Event @event)
		{
			this.InvalidateBounds(false);
		}
		
		/// <summary>
		/// Shifts the grid by half the gap between the visible width and the content width. For
		/// example, with a visible width of 400 and a content width of 240, x grows by 200 - 120 =
		/// 80.
		/// </summary>
		private void CenterItemsGrid(RxDataGrid grid)
		{
			var layout = grid.GetLayout() as RxVerticalGridLayout;
			grid.x += PSConverter.ToInt(layout.visibleWidth / 2.0 - layout.contentWidth / 2.0);
		}
		
		/// <summary>
		/// Builds the grid's data provider from item strings. Strings marked as scaling items get
		/// an empty placeholder record that is filled in asynchronously; the others become records
		/// directly. The childAdded and layoutValidated listeners are added before any items so
		/// every cell is configured.
		/// </summary>
		private void PopulateItemsGrid(RxDataGrid grid, Vector<string> items)
		{
			var dataProvider = new RxArrayCollection();
			grid.SetDataProvider(dataProvider);
			grid.addEventListener("childAdded", new Action<Event>(this.ConfigureEquipmentSlot), false, 0, true);
			grid.addEventListener("layoutValidated", new Action<Event>(this.OnGridLayoutValidated), false, 0, true);
			grid.SetClippingEnabled(false);
			foreach (var item in items)
			{
				// Matches either substring anywhere in the item string.
				if (_root.String.indexOf(item, "dynamic_scalingItem", 0) != -1 || _root.String.indexOf(item, "scaling", 0) != -1)
				{
					// The length is read before AddItem, so it is the placeholder's own index: the
					// third entry gets index 2.
					var index = dataProvider.GetLength();
					dataProvider.AddItem(new RxItemRecord());
					// Asyncronos callback for previewed items
					RxInventoryUtils.RequestItemPreview(item, this.ItemPreviewRequestHandlerFactory(dataProvider, index), string.Empty);
				}
				else
				{
					var record = RxItemRecord.CreateFromObject(item);
					dataProvider.AddItem(record);
				}
			}
		}
		
		/// <summary>
		/// The returned handler captures the provider and index and replaces the placeholder in
		/// place, which keeps grid order. The index stays correct only while no earlier entry is
		/// added or removed first.
		/// </summary>
		private Delegate ItemPreviewRequestHandlerFactory(RxArrayCollection dataProvider, int index)
		{
			return (Action<RxInventory_ItemDescription>)((RxInventory_ItemDescription desc) =>
			{
				var itemRecord = RxItemRecord.CreateFromObject(desc);
				dataProvider.RemoveItemAt(index);
				dataProvider.AddItemAt(itemRecord, index);
			});
		}
		
		/// <summary>
		/// Each grid's validation retries ShowItemGrid, which waits until both layouts are valid.
		/// </summary>
		private void OnGridLayoutValidated(Event e)
		{
			this.ShowItemGrid();
		}
		
		/// <summary>
		/// Sets up each equipment slot the grids create. Rare-grid tooltips open below the slot,
		/// and common-grid tooltips open above it.
		/// </summary>
		private void ConfigureEquipmentSlot(Event e)
		{
			var constructedEvent = e as RxDataGridEvent;
			var child = constructedEvent.child as RxEquipmentSlot;
			if (child == null)
			{
				RxLog.Error("ConfigureEquipmentSlot - child is not an RxEquipmentSlot");
				return;
			}
			child.SetTryToUsePreviewItemForTooltip(true);
			child.ConfigureFlags(49964u);
			if (constructedEvent.target == this.m_rareItemsGrid)
			{
				child.SetTooltipPlacement("bottom");
			}
			else
			{
				child.SetTooltipPlacement("top");
			}
		}
		
		// Lockbox button call backs v v v
		private void OnOpenLockboxClicked()
		{
			// Passes the click on to any keyclick listeners of the lockbox button before the
			// checks.
			if (this.m_lockboxButton != null && this.m_lockboxButton.hasEventListener("keyclick"))
			{
				this.m_lockboxButton.dispatchEvent(new RxUIEvent("keyclick"));
			}
			// Check for enough currency
			var openCostCurrency = this.GetOpenCostCurrency();
			var openCostAmount = this.GetOpenCostAmount();
			// The funds check is skipped when the currency is -1 or the amount is 0 or less, which
			// covers a free first open.
			if (openCostCurrency != -1 && openCostAmount > 0 && !RxPurchaseManager3D.LocalHeroHasEnoughCurrency((uint)openCostCurrency, (uint)openCostAmount))
			{
				this.OnInsufficientFunds(openCostCurrency);
				return;
			}
			var inventory = RxInventoryManager.GetLocalPlayerInventory();
			// A free first open of a lockbox that is not a store offer skips the empty-slot check;
			// every other open needs a free slot.
			if (this.m_isFirstOpen == false || this.m_isFromStoreOffer)
			{
				if (inventory != null && inventory.GetIndexOfFirstEmptySlot() == -1)
				{
					this.OnInventoryFull();
					return;
				}
			}
			// Every button is disabled so a second request cannot start during the animation. The
			// request itself is sent from OnBeginLockboxShake, which the button calls back.
			this.m_errorLabel.visible = false;
			this.m_openCostButton.SetEnabled(false);
			this.m_openButton.SetEnabled(false);
			this.m_closeButton.SetEnabled(false);
			this.m_noButton.SetEnabled(false);
			this.m_lockboxButton.SetEnabled(false);
			this.m_lockboxButton.OpenLockbox(this.OnBeginLockboxShake);
			Tween.allTo(Array_fn.Array(new [] { this.m_flare01, this.m_flare02, this.m_flare03 }), 0.3, new {autoAlpha=0}, 0);
			Tween.to(this.m_itemGridPanel, 0.5, new {alpha=0, ease=s_sineEaseOut});
			Tween.to(this.m_buttonContainer, 0.5, new {autoAlpha=0, ease=s_sineEaseOut});
			Tween.to(this.m_lockboxNameLabel, 1, new {autoAlpha=0, ease=s_sineEaseOut});
			// Give time for reopen data to arrive; we don't want a user in a scenario where spinning the lock causes the dialog to disappear
			this.m_waitingTween = Tween.to(this, RxLaunchParameters.GetInt("lockboxTimeoutLength"), new {onComplete=new Action(this.OnLockboxTimeout)});
		}
		
		/// <summary>
		/// For a store offer, this method listens for the inventory update and starts the purchase;
		/// the open request follows later from OnStorePurchaseResponseMessage or
		/// OnInventoryUpdated. Without an offer, it asks directly, and the second argument is true
		/// on any open after the first.
		/// </summary>
		private void OnBeginLockboxShake()
		{
			if (this.m_offer != null)
			{
				// Watch for inventory changes
				RxUI.addEventListener("RxInventoryUpdated", this.OnInventoryUpdated);
				// Request purchase
				if (!RxPurchaseManager3D.RequestPurchase(this.m_offer, this.OnStorePurchaseResponseMessage, this.m_telemetryData, false))
				{
					return;
				}
			}
			else
			{
				RxInventoryManager.RequestOpenLockbox(this.m_lockboxItemRecord, !this.m_isFirstOpen, this.GetLockboxOpenType());
			}
		}
		
		/// <summary>
		/// Store-offer dialogs send LOCKBOX_OPEN_FIRST when there is no positive cost and
		/// LOCKBOX_OPEN_PURCHASE otherwise. For example, after a successful purchase clears m_offer
		/// with no cost items, the amount is -1, which gives LOCKBOX_OPEN_FIRST. All other dialogs
		/// send LOCKBOX_OPEN_NEUTRAL.
		/// </summary>
		private uint GetLockboxOpenType()
		{
			if (this.m_isFromStoreOffer)
			{
				var openCost = this.GetOpenCostAmount();
				return openCost <= 0 ? LOCKBOX_OPEN_FIRST : LOCKBOX_OPEN_PURCHASE;
			}
			return LOCKBOX_OPEN_NEUTRAL;
		}
		
		/// <summary>
		/// The purchase response and the inventory update can arrive in either order, and whichever
		/// arrives second sends the open request. If the inventory update came first,
		/// m_inventoryUpdated is already set and the request is sent here. Otherwise, clearing
		/// m_offer lets OnInventoryUpdated send it.
		/// </summary>
		private void OnStorePurchaseResponseMessage(RxStore storeFront, RxStore_PurchaseResponseMessage msg)
		{
			// Ignore purchase messages for other offers
			if (this.m_offer == null || msg.offerId != this.m_offer.offerId)
			{
				return;
			}
		
			var response = msg.response;
			if (response == PURCHASE_SUCCESS)
			{
				// Success
				this.m_offer = null;
				// If the local inventory was already updated, we can just request the lockbox open again
				if (this.m_inventoryUpdated)
				{
					RxInventoryManager.RequestOpenLockbox(this.m_lockboxItemRecord, false, this.GetLockboxOpenType());
				}
			}
			else
			{
				// Failure
				RxLog.Error("Lockbox open request resulted in a purchase failure");
				// OnError stores the message and resets the dialog once the lockbox animation
				// ends.
				this.OnError(RxLocalizationManager.GetStringByName("lockbox_dialog_error_general"));
			}
		}
		// ^ ^ ^ Lockbox button call backs
		
		public virtual void OnItemAtInventoryCap()
		{
			// Looks for a lockbox item that is at its inventory cap. Entries with a space are
			// reduced to their second word, so "3 potion_x" is checked as potion_x. The common
			// list is always scanned, and a match there replaces one found among the featured
			// items.
			string dialogItem = null;
			// Check the lockbox for individual item results
			var featuredItems = this.m_lockboxItemRecord.GetLockboxFeaturedItems();
			foreach (var featuredItem in featuredItems)
			{
				string featuredItemName = featuredItem;
				var splitItem = _root.String.split(featuredItemName, " ");
				if (splitItem.length > 1)
				{
					featuredItemName = splitItem[1] as string;						
				}
				if (RxInventoryManager.IsItemAtInventoryCap(featuredItemName))
				{
					dialogItem = featuredItemName;
					break;
				}
			}
			var commonItems = this.m_lockboxItemRecord.GetLockboxCommonItems();
			foreach (var commonItem in commonItems)
			{
				string commonItemName = commonItem;
				var splitItem = _root.String.split(commonItemName, " ");
				if (splitItem.length > 1)
				{
					commonItemName = splitItem[1] as string;						
				}
				if (RxInventoryManager.IsItemAtInventoryCap(commonItemName))
				{
					dialogItem = commonItemName;
					break;
				}
			}
			if (dialogItem != null)
			{
				Rx3DDialogManager.instance.ShowItemAtInventoryCapDialog(dialogItem, true);
			}
			// Don't show a lockbox error after the dialog is launched
			this.OnError("");
		}
		
		/// <summary>
		/// Ignores updates until the lockbox item is in the local inventory. It then stops
		/// listening and switches to the inventory's record, and it sends the open request only if
		/// the purchase response has already cleared m_offer.
		/// </summary>
		private void OnInventoryUpdated(RxUIEvent @event)
		{
			var inventory = RxInventoryManager.GetLocalPlayerInventory();
			if (inventory != null)
			{
				var item = inventory.GetItemByName(this.m_lockboxItemRecord.GetBaseDefinition());
				if (item != null)
				{
					RxUI.removeEventListener("RxInventoryUpdated", this.OnInventoryUpdated);
					this.m_inventoryUpdated = true;
					this.m_lockboxItemRecord = item;
					// In the case that we purchased the lockbox from the store and immediately opened it,
					// we need to ask once again for the lockbox now that we have the item.
					if (this.m_offer == null)
					{
						RxInventoryManager.RequestOpenLockbox(this.m_lockboxItemRecord, false, this.GetLockboxOpenType());
					}
				}
			}
		}
		
		/// <summary>
		/// A null tween means ShowRewardPanel or an error already ended the wait, so nothing is
		/// done.
		/// </summary>
		private void OnLockboxTimeout()
		{
			if (this.m_waitingTween == null)
			{
				// We got back normal lockbox data in time
				return;
			}
			RxLog.Error("Lockbox open request timed out");
			this.OnTimeoutError(RxLocalizationManager.GetStringByName("lockbox_dialog_error_timeout"));
		}
		
		/// <summary>
		/// Opens the add-capacity dialog, passing the first capacity item's quantity as a message
		/// argument when the offer exists. Otherwise it opens the dialog with no message.
		/// </summary>
		public virtual void OnInventoryFull()
		{
			var aisle = RxStore.instance.GetInventoryCapacityOffer(INVENTORY_CAPACITY_CLASS_ID);
			if (aisle != null && aisle.items.length > 0)
			{
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, INVENTORY_CAPACITY_CLASS_ID, "dialog_message_not_enough_inventory_space_to_collect", Array_fn.Array(new [] { aisle.items[0].dynamicInfo.quantity }));
			}
			else
			{
				RxLog.Error("RxLockboxDialog.OnInventoryFull - inventory capacity offer is missing");
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, INVENTORY_CAPACITY_CLASS_ID, null);
			}
		}
		
		/// <summary>
		/// Only gold and platinum have a top-up dialog; any other code, including -1, does nothing.
		/// </summary>
		public virtual void OnInsufficientFunds(int currencyType)
		{
			switch (currencyType)
			{
			case CURRENCY_GOLD:
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
				break;
			case CURRENCY_PLATINUM:
				RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
				break;
			}
		}
		
		/// <summary>
		/// Shows the grid view. It is called at startup, after each grid layout validation, after
		/// errors and after collecting a reward. It waits for any running fly-in, for the button to
		/// initialize and for both layouts to be valid. It then sets the buttons for a free or paid
		/// next open and flies the cells in from the lockbox.
		/// </summary>
		private void ShowItemGrid()
		{
			if (!this.m_rareItemsAnimComplete || !this.m_commonItemsAnimComplete)
			{
				return;
			}
			if (!this.m_lockboxButton.IsInitialized())
			{
				// Retries from OnLockboxButtonInitialized once the button reports RxInitialized.
				this.m_lockboxButton.addEventListener("RxInitialized", new Action<Event>(this.OnLockboxButtonInitialized), false, 0, true);
				return;
			}
			if (this.m_rareItemsGrid.GetLayout().IsInvalidated() || this.m_commonItemsGrid.GetLayout().IsInvalidated())
			{
				return;
			}
			this.m_rareItemsGrid.removeEventListener("layoutValidated", new Action<Event>(this.OnGridLayoutValidated), false);
			this.m_commonItemsGrid.removeEventListener("layoutValidated", new Action<Event>(this.OnGridLayoutValidated), false);
			// A free next open shows Open and Close. A paid one leaves them hidden in favour of
			// the price button and No.
			this.m_openButton.visible = (!this.m_isPreviewMode && this.m_openCostItems == null);
			this.m_closeButton.visible = (this.m_openCostItems == null);
			this.m_errorLabel.visible = (this.m_errorLabel.text != null);
			this.m_buttonContainer.visible = true;
			this.m_buttonContainer.alpha = 1;
			this.m_lockboxButton.x = this.m_lockboxOriginalX;
			// The button is reset to 20 above its recorded position on every call, so repeated
			// calls do not add up offsets.
			this.m_lockboxButton.y = this.m_lockboxOriginalY - 20;
			this.m_itemGridPanel.alpha = 1;
			this.m_commonItemsLabel.alpha = 0;
			this.m_rareItemsLabel.alpha = 0;
			this.m_lockboxNameLabel.alpha = 0;
			this.m_lockboxDescriptionLabel.visible = (this.m_openCostItems == null);
			RxSoundTable.Play("ui", "uiLockBoxRewards");
			// The idle presentation (name fade-in, rotation and colour reset, description entrance
			// and an endless float outside preview mode) runs only while the lockbox is unopened.
			if (!this.m_lockboxButton.IsOpened())
			{
				Tween.killTweensOf(this.m_lockboxButton);
				Tween.to(this.m_lockboxNameLabel, 1, new {autoAlpha=1, ease=s_sineEaseInOut});
				Tween.to(this.m_lockboxButton, 0.3, new {autoAlpha=1, rotation=0, colorMatrixFilter=new {brightness=1,contrast=1}, ease=s_sineEaseInOut});
				Tween.from(this.m_lockboxDescriptionLabel, 0.3, new {delay=0.5, x="100", scaleX=2, scaleY=2, autoAlpha=0, ease=s_expoEaseOut});
				if (!this.m_isPreviewMode)
				{
					Tween.to(this.m_lockboxButton, 2, new {delay=0.5, repeat=-1, yoyo=true, y="-15", ease=s_sineEaseInOut});
					Tween.to(this.m_lockboxButton, 1.7, new {delay=0.5, repeat=-1, yoyo=true, x="5", ease=s_sineEaseInOut});
				}
			}
			// Show rare grid
			var idx = 0;
			// Collects the cells of the currently visible renderers of each grid to animate them.
			var animContainers = new _root.Array(this.m_rareItemsGrid.GetVisibleRenderers().length);
			foreach (var index in this.m_rareItemsGrid.GetVisibleRenderers())
			{
				animContainers[idx++] = this.m_rareItemsGrid.GetCellForIndex(index);
			}
			// Show common grid
			idx = 0;
			var animContainersCom = new _root.Array(this.m_commonItemsGrid.GetVisibleRenderers().length);
			foreach (var index in this.m_commonItemsGrid.GetVisibleRenderers())
			{
				animContainersCom[idx++] = this.m_commonItemsGrid.GetCellForIndex(index);
			}			
			this.m_rareItemsGrid.visible = true;
			this.m_commonItemsGrid.visible = true;
			// Reset animation completion flags
			this.m_rareItemsAnimComplete = false;
			this.m_commonItemsAnimComplete = false;
			var gridLayout = this.m_rareItemsGrid.GetLayout() as RxVerticalGridLayout;
			var commonLayout = this.m_commonItemsGrid.GetLayout() as RxVerticalGridLayout;
			// Show rare row
			RxVector4 lockboxOriginCoord = this.m_lockboxButton.localToCoordinateSpace(this.m_lockboxButton.width / 2, this.m_lockboxButton.height / 2, this.m_rareItemsGrid.GetCellContainer());
			// Show rare items label
			Tween.to(this.m_rareItemsLabel, 0, new {delay=0.5, autoAlpha=1, ease=s_expoEaseInOut});								
			Tween.allFrom(animContainers, 0.5, new {delay=0.5, x=gridLayout.contentWidth / 2, y=lockboxOriginCoord.y, ease=s_expoEaseInOut}, 0.1, this.OnRareItemsAnimComplete);
			// handle missing rare items (we still need something to activate OnRareItemsAnimComplete!)
			if (animContainers.length == 0)
			{
				this.OnRareItemsAnimComplete();
			}
			// Show common row
			lockboxOriginCoord = this.m_lockboxButton.localToCoordinateSpace(this.m_lockboxButton.width / 2, this.m_lockboxButton.height / 2, this.m_commonItemsGrid.GetCellContainer());
			// Common cells are hidden at once and faded in after the same 0.5 delay as the
			// movement.
			Tween.allTo(animContainersCom, 0, new {autoAlpha=0});
			Tween.to(this.m_commonItemsLabel, 0, new {delay=0.5, autoAlpha=1, ease=s_expoEaseInOut});				
			Tween.allTo(animContainersCom, 0, new {delay=0.5, autoAlpha=1, ease=s_expoEaseInOut}, 0.1);				
			Tween.allFrom(animContainersCom, 0.5, new {delay=0.5, x=commonLayout.contentWidth / 2, y=lockboxOriginCoord.y, ease=s_expoEaseInOut}, 0.1, this.OnCommonItemsAnimComplete);
			// handle missing common items, as the rare ones above
			if (animContainersCom.length == 0)
			{
				this.OnCommonItemsAnimComplete();
			}
			// Rare cells get the same hide-then-fade treatment as the common cells.
			Tween.allTo(animContainers, 0, new {autoAlpha=0}, 0);
			Tween.allTo(animContainers, 0, new {delay=0.5, autoAlpha=1, ease=s_expoEaseInOut}, 0.1);			
		}
		
		/// <summary>
		/// Removes the listener and runs the deferred ShowItemGrid again.
		/// </summary>
		protected virtual void OnLockboxButtonInitialized(Event @event)
		{
			this.m_lockboxButton.removeEventListener("RxInitialized", new Action<Event>(this.OnLockboxButtonInitialized), false);
			this.ShowItemGrid();
		}
		
		private void OnRareItemsAnimComplete()
		{
			this.m_rareItemsAnimComplete = true;
		}
		
		private void OnCommonItemsAnimComplete()
		{
			this.m_commonItemsAnimComplete = true;
		}
		
		// func for when lockbox reward has come back from server
		public virtual void ShowRewardPanel(RxInventory_ItemDescription desc)
		{
			if (desc == null)
			{
				return;
			}
			// If we have an open timeout, we have our data, so kill the timer
			if (this.m_waitingTween != null)
			{
				this.m_waitingTween.kill();
				this.m_waitingTween = null;
			}
			this.m_errorLabel.text = null;
			this.m_lockboxButton.SetRewardItem(desc);
			// Setup callback
			this.m_lockboxButton.SetAnimCompleteCallback(this.OnLockboxShowReward);
		}
		
		/// <summary>
		/// Counts the open and marks the first open as done, so later cost and space checks apply.
		/// It re-enables the buttons and switches the lockbox's click from opening to collecting.
		/// The flares become visible, settle to 0.8 scale and spin endlessly over 50, 30 and 40
		/// seconds, with the third turning the other way.
		/// </summary>
		private void OnLockboxShowReward()
		{
			this.m_openedCount++;
			this.m_isFirstOpen = false;
			// Update buttons
			this.m_openButton.SetEnabled(true);
			this.m_closeButton.SetEnabled(true);
			this.m_noButton.SetEnabled(true);
			this.m_noButton.SetLabel(RxLocalizationManager.GetStringByName("LABEL_NO"));
			this.m_noButton.SetTooltip("lockbox_dialog_no_description");
			// Update open cost button
			this.m_openCostButton.SetEnabled(true);
			this.m_openCostButton.SetLabel(RxLocalizationManager.GetStringByName("LABEL_YES"));
			// Update Lockbox graphic
			this.m_lockboxButton.SetEnabled(true);
			this.m_lockboxButton.SetApplyMouseOverFilters(false);
			this.m_lockboxButton.SetCallback(null);
			this.m_lockboxButton.SetCollectItemCallbak(this.OnCollectLockboxReward);
			// Show flares!
			Tween.allTo(Array_fn.Array(new [] { this.m_flare01, this.m_flare02, this.m_flare03 }), 0, new {autoAlpha=1}, 0);
			Tween.allTo(Array_fn.Array(new [] { this.m_flare01, this.m_flare02, this.m_flare03 }), 0.5, new {scaleX=0.8, scaleY=0.8, ease=s_expoEaseOut}, 0);
			Tween.to(this.m_flare01, 50, new {repeat=-1, rotation=360, ease=s_linearEaseNone});
			Tween.to(this.m_flare02, 30, new {repeat=-1, rotation=360, ease=s_linearEaseNone});
			Tween.to(this.m_flare03, 40, new {repeat=-1, rotation=-360, ease=s_linearEaseNone});
		}
		
		/// <summary>
		/// Runs when the player collects the reward. With a cap of 3, collecting after the third
		/// open gives 3 &gt; 3, which is false, so the dialog hides. Below the cap and with a cost
		/// available, the price is refreshed and the open-again choice is shown.
		/// </summary>
		private void OnCollectLockboxReward()
		{
			// make sure we have the open cost items; we need to update it after the first open!
			if (this.m_openCostItems == null)
			{
				// m_isFirstOpen is already false here, so UpdateOpenCost now looks up the store
				// price instead of returning null.
				this.UpdateOpenCost();
			}
			// Only open again if the max open amount was not met
			if (this.m_maxOpenedCount == -1 || this.m_maxOpenedCount > this.m_openedCount)
			{
				if (this.m_openCostItems != null && this.m_openCostItems.length != 0)
				{
					foreach (var costItem in this.m_openCostItems)
					{
						if (costItem.IsCurrencyType())
						{
							var currency = costItem.GetBaseDefinition() == CURRENCY_PLATINUM_NAME ? CURRENCY_PLATINUM : CURRENCY_GOLD;
							this.m_openCostButton.SetPriceValue((int)costItem.GetQuantity(), (int)currency, false, null, false, true);
							break;
						}
					}
					// Show buttons for opening again
					this.m_openCostButton.visible = true;
					this.m_noButton.visible = true;
					// Setup grid and state
					this.ShowItemGrid();
					Tween.allTo(Array_fn.Array(new [] { this.m_noButton, this.m_openCostButton }), 0.3, new {delay=0.5, autoAlpha=1, ease=s_expoEaseOut}, 0);
					return;
				}
			}
			this.Hide();
		}
		
		/// <summary>
		/// The offer's first currency wins. Otherwise the first currency cost item gives platinum
		/// or gold, and -1 means no known cost.
		/// </summary>
		public virtual int GetOpenCostCurrency()
		{
			if (this.m_offer != null)
			{
				return PSConverter.ToInt(this.m_offer.currencies == null || this.m_offer.currencies.length <= 0 ? (object)(-1) : (object)this.m_offer.currencies[0].currency);
			}
			if (this.m_openCostItems != null)
			{
				foreach (var item in this.m_openCostItems)
				{
					if (item.IsCurrencyType())
					{
						return item.GetBaseDefinition() == CURRENCY_PLATINUM_NAME ? CURRENCY_PLATINUM : CURRENCY_GOLD;
					}
				}
				return -1;
			}
			return -1;
		}
		
		/// <summary>
		/// Mirrors GetOpenCostCurrency and returns the offer's first price or the first currency
		/// item's quantity, with -1 when neither exists.
		/// </summary>
		public virtual int GetOpenCostAmount()
		{
			if (this.m_offer != null)
			{
				return PSConverter.ToInt(this.m_offer.currencies == null || this.m_offer.currencies.length <= 0 ? (object)(-1) : (object)this.m_offer.currencies[0].price);
			}
			if (this.m_openCostItems != null)
			{
				foreach (var item in this.m_openCostItems)
				{
					if (item.IsCurrencyType())
					{
						return PSConverter.ToInt((int)item.GetQuantity());
					}
				}
				return -1;
			}
			return -1;
		}
		
		/// <summary>
		/// Stores the message, but the label stays hidden until ShowItemGrid shows it. It ends the
		/// wait and leaves the lockbox in an error state once the current button animation ends.
		/// </summary>
		public virtual void OnTimeoutError(string errorText)
		{
			this.m_errorLabel.text = errorText;
			this.m_errorLabel.visible = false;
			if (this.m_waitingTween != null)
			{
				this.m_waitingTween.kill();
				this.m_waitingTween = null;
			}
			this.m_lockboxButton.SetAnimCompleteCallback(this.SetLockboxErrorState, true);
		}
		
		/// <summary>
		/// Same as OnTimeoutError except that it finishes in OnLockboxReset.
		/// </summary>
		public virtual void OnError(string errorText)
		{
			this.m_errorLabel.text = errorText;
			this.m_errorLabel.visible = false;
			if (this.m_waitingTween != null)
			{
				this.m_waitingTween.kill();
				this.m_waitingTween = null;
			}
			this.m_lockboxButton.SetAnimCompleteCallback(this.OnLockboxReset, true);
		}
		
		/// <summary>
		/// Enables everything before ShowItemGrid, then disables the price and Open buttons again,
		/// so only the lockbox, Close and No stay usable. The flares are hidden at once.
		/// </summary>
		public virtual void SetLockboxErrorState()
		{
			this.m_lockboxButton.SetEnabled(true);
			this.m_openCostButton.SetEnabled(true);
			this.m_openButton.SetEnabled(true);
			this.m_closeButton.SetEnabled(true);
			this.m_noButton.SetEnabled(true);
			this.ShowItemGrid();
			this.m_openCostButton.SetEnabled(false);
			this.m_openButton.SetEnabled(false);
			Tween.allTo(Array_fn.Array(new [] { this.m_flare01, this.m_flare02, this.m_flare03 }), 0, new {autoAlpha=0}, 0);
		}
		
		/// <summary>
		/// Currently has the same steps as SetLockboxErrorState.
		/// </summary>
		public virtual void OnLockboxReset()
		{
			this.m_lockboxButton.SetEnabled(true);
			this.m_openCostButton.SetEnabled(true);
			this.m_openButton.SetEnabled(true);
			this.m_closeButton.SetEnabled(true);
			this.m_noButton.SetEnabled(true);
			this.ShowItemGrid();
			this.m_openCostButton.SetEnabled(false);
			this.m_openButton.SetEnabled(false);
			Tween.allTo(Array_fn.Array(new [] { this.m_flare01, this.m_flare02, this.m_flare03 }), 0, new {autoAlpha=0}, 0);
		}
		
		private void OnCloseButtonClicked()
		{
			RxSoundTable.Play("ui", "uiLockBoxPanelClose");
			this.Hide();
		}

		/// <summary>
		/// While No is visible and enabled, back is consumed here and clicks No only when no
		/// spotlight is showing. Otherwise the base class handles it.
		/// </summary>
		protected override bool OnBackKeyPressed()
		{
			if (this.m_noButton != null && this.m_noButton.visible && this.m_noButton.IsEnabled())
			{
				// Bail on mid animations
				if (!RxUI3DStage.IsSpotlightVisible())
				{
					this.m_noButton.DoClick();
				}
				return true;
			}
			return base.OnBackKeyPressed();
		}
		
		protected override void LayoutChildren()
		{
			if (this.m_buttonContainer != null)
			{
				// Centres the container horizontally: a width of 600 and a container of 250 give x
				// = 175.
				this.m_buttonContainer.x = PSConverter.ToInt((this.width - this.m_buttonContainer.width) * 0.5);
			}
		}
		
		protected override void RunHideAnimation()
		{
			// Fades the whole dialog out over 0.3 before OnHideAnimationComplete runs.
			Tween.to(this, 0.3, new {alpha=0, onComplete=new Action(this.OnHideAnimationComplete)});
		}
	}
}
