/*
 * Shows one store offer as a clickable tile: the price, sale and discount badges, owned count,
 * lock state, bundle contents and an optional countdown, all drawn from an `RxStore_OfferInfo`
 * passed to `SetData`. Skin parts are captured by name in `OnSkinPartAdded`, and
 * `UpdateDisplayInfo` then fills whichever parts exist from the offer. The tile's `enabled` state
 * combines the lock flag, the busy flag and the offer end time. While a countdown is shown, the
 * tile sits in the UI update queue and is refreshed each frame through `Update`. Inventory events
 * refresh the owned count, and `PlayItemPurchasedAnimation` fades a purchased label in and out
 * before rebuilding the display.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using System.Dynamic;
using _root;

using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;
using dynamic = PlayScript.Dynamic;

using game.events;
using game.inventory;
using game.messages.inventory;
using engine.core;
using engine.localization;
using engine.sound;
using engine.tween;
using game.battlepets;
using game.ui.events;
using flash.display;
using flash.events;
using flash.geom;
using game.ui.data;
using game.ui.utils;
using game.messages.store;
using game.network;
using game.store;
using game.vanityskin;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.store;

namespace game.ui3d.shop
{
	public class RxShopItemDataRenderer : RxButton
	{		
		/// <summary>
		/// Completion callback stored by `PlayItemPurchasedAnimation`; it is invoked once and
		/// cleared in `OnPurchaseAnimationComplete`.
		/// </summary>
		private Delegate m_purchasedAnimationCallback;
		/// <summary>
		/// Set from bit 1 of the offer flags in `UpdateDisplayInfo`; it is recorded even while
		/// busy, so `UpdateEnabledState` still sees it.
		/// </summary>
		private bool m_locked;
		/// <summary>
		/// Last countdown value in seconds; -1 is set whenever the data changes or the tile is
		/// added to the stage, so the next comparison does not start from an earlier offer's value.
		/// </summary>
		private int m_lastTimeRemaining;
		/// <summary>
		/// Receives the bundle equipment slot whose tooltip was shown.
		/// </summary>
		private Delegate m_tooltipShownCallback;
		
		private RxCurrencyButton m_buyButton;
		private RxCurrencyButton m_priceButton;
		private RxCurrencyButton m_smallPriceButton;
		private RxTextLabel m_purchasedLabel;
		private RxEquipmentSlot m_equipmentSlot;
		private RxTextLabel m_bestSellerLabel;
		private RxBitmap m_bestSellerImage;
		private RxTextLabel m_saleLabel;
		private RxBitmap m_saleImage;
		private RxTextLabel m_newField;
		private RxBitmap m_newImage;
		private RxBitmap m_lockIcon;
		private RxTextLabel m_lockLabel;
		private RxTextLabel m_timeRemainingField;
		private RxBitmap m_specialItemImage;
		private RxTextLabel m_headerField;
		private RxTextLabel m_discountLabel;
		private RxTextLabel m_ownedLabelField;
		private RxTextLabel m_bundleContentsLabel;
		private RxDataGrid m_bundleContentsGrid; 	
		private RxTextLabel m_limitField;
		private RxUI3DElement m_lockContainer;

		/// <summary>
		/// Auto-sizing is turned off because `UpdateBounds` and the lock container resize handler
		/// drive layout instead.
		/// </summary>
		public RxShopItemDataRenderer(string xflFileName = null, string xflSymbolName = null) : base(xflFileName, xflSymbolName, false, 0)
		{
			SetAutoSizeEnabled(false, false, false);
			m_rollOverCursor = null;
			m_clickSound = null;
			m_rollOverCursor = "interactive";

			this.SetAutoLayoutLabel(false, false);
		}

		/// <summary>
		/// Forwards the enabled state to the buy button, which has mouse input turned off and so
		/// only reflects the tile's own state.
		/// </summary>
		override public bool enabled
		{
			set
			{
				base.enabled = value;

				if (this.m_buyButton != null)
				{
					this.m_buyButton.SetEnabled(value, false);
				}
			}
		}

		/// <summary>
		/// Each recognised skin part is kept in a field and given its fixed setup. Any part whose
		/// name is not listed goes to the base class. Every later use of these fields checks for
		/// null, because a given skin may not contain that part.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "buyButton")
			{
				// The buy button takes no mouse input, so clicks land on the tile;
				// `ExecuteClickCallback` then re-dispatches them to the button.
				this.m_buyButton = element as RxCurrencyButton;
				this.m_buyButton.SetLocaleId("LABEL_BUY");

				this.m_buyButton.SetRollOverCursor(null);
				this.m_buyButton.mouseEnabled = false;
				this.m_buyButton.mouseChildren = false;
			}
			else if (name == "purchasedLabel")
			{
				this.m_purchasedLabel = element as RxTextLabel;
				this.m_purchasedLabel.SetLocaleId("label_purchased_uppercase", null, false);
				this.m_purchasedLabel.visible = false;
			}
			else if (name == "equipmentSlot")
			{
				this.m_equipmentSlot = element as RxEquipmentSlot;
				this.m_equipmentSlot.SetAutoLayout(true);
				this.m_equipmentSlot.ConfigureFlags(44);
				this.m_equipmentSlot.SetUseLargeItemIcons(true);
				this.m_equipmentSlot.mouseEnabled = false;
				this.m_equipmentSlot.mouseEnabled = false;
				this.m_equipmentSlot.SetEnabled(false, true);
			}
			else if (name == "bestSellerLabel")
			{
				this.m_bestSellerLabel = element as RxTextLabel;
			}
			else if (name == "bestSellerImage")
			{
				this.m_bestSellerImage = element as RxBitmap;
			}
			else if (name == "saleLabel")
			{
				this.m_saleLabel = element as RxTextLabel;
				this.m_saleLabel.SetLocaleId("label_sale", null, false);
			}
			else if (name == "saleImage")
			{
				this.m_saleImage = element as RxBitmap;
			}
			else if (name == "newField")
			{
				this.m_newField = element as RxTextLabel;
				this.m_newField.SetLocaleId("label_new", null, false);
			}
			else if (name == "newImage")
			{
				this.m_newImage = element as RxBitmap;
			}
			else if (name == "lockLabel")
			{
				this.m_lockLabel = element as RxTextLabel;
			}
			else if (name == "lockIcon")
			{
				this.m_lockIcon = element as RxBitmap;
				this.m_lockIcon.visible = false;
			}
			else if (name == "lockContainer")
			{
				this.m_lockContainer = element;
				// Layout is invalidated whenever the lock container changes size, because its
				// contents change when `SetLocked` fills the lock label.
				this.m_lockContainer.addEventListener("resize", new Action<Event>(OnLockContainerResized), false, 0, true);
				this.m_lockContainer.visible = false;
			}
			else if (name == "timeRemainingField")
			{
				this.m_timeRemainingField = element as RxTextLabel;
			}
			else if (name == "specialItemImage")
			{
				this.m_specialItemImage = element as RxBitmap;
				// Excluded from bounds so that a large offer image does not grow the tile.
				this.m_specialItemImage.includeInBounds = false;
			}
			else if (name == "headerField")
			{
				this.m_headerField = element as RxTextLabel;
			}
			else if (name == "ownedLabelField")
			{
				this.m_ownedLabelField = element as RxTextLabel;
			}
			else if (name == "discountLabel")
			{
				this.m_discountLabel = element as RxTextLabel;
			}
			else if (name == "priceButton")
			{
				this.m_priceButton = element as RxCurrencyButton;
				this.m_priceButton.mouseEnabled = false;
				this.m_priceButton.mouseChildren = false;
			}
			else if (name == "smallPriceButton")
			{
				this.m_smallPriceButton = element as RxCurrencyButton;
				this.m_smallPriceButton.mouseEnabled = false;
				this.m_smallPriceButton.mouseEnabled = false;
			}
			else if (name == "bundleContentsLabel")
			{
				this.m_bundleContentsLabel = element as RxTextLabel;
				this.m_bundleContentsLabel.SetLocaleId("store_label_bundle_contents");
			}
			else if (name == "bundleContentsGrid")
			{
				this.m_bundleContentsGrid = element as RxDataGrid;
				this.m_bundleContentsGrid.GetLayout().SetSizeToContent(true);
				// Every slot that the grid creates for a bundle item is configured through
				// `OnBundleItemSlotAdded`.
				this.m_bundleContentsGrid.addEventListener("childAdded", new Action<Event>(OnBundleItemSlotAdded), false, 0, true);
			}
			else if (name == "limitField")
			{
				this.m_limitField = element as RxTextLabel;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		/// <summary>
		/// The buy button's telemetry id is derived from the tile's id, for example "shop.tile3"
		/// becomes "shop.tile3.buyButton".
		/// </summary>
		override public void SetTelemetryId(string telemetryId)
		{
			base.SetTelemetryId(telemetryId);

			if (this.m_buyButton != null)
			{
				this.m_buyButton.SetTelemetryId(this.m_telemetryId + ".buyButton");
			}
		}

		/// <summary>
		/// New data removes the tile from the update queue, because any countdown belonged to the
		/// old offer. Mouse input stays off until `UpdateDisplayInfo` finishes. If the children are
		/// not yet created, or the data is not an offer, the tile therefore stays non-interactive.
		/// </summary>
		override public void SetData(object value)
		{
			if (_data != value)
			{
				RxUI.RemoveElementFromUpdateQueue(this);
			}

			_data = value;
			
			this.mouseEnabled = false;
			this.mouseChildren = false;
			m_lastTimeRemaining = -1;
			
			if (m_childrenCreated == true)
			{
				if (m_buyButton != null)
				{
					m_buyButton.visible = false;
				}

				RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;

				if (offerInfo != null)
				{
					UpdateDisplayInfo();
				}

				InvalidateBounds(false);
			}
		}

		/// <summary>
		/// A click anywhere on the tile is passed on to the buy button as a "keyclick", but only
		/// when something listens for it, so purchase handlers attached to the button also run for
		/// tile clicks.
		/// </summary>
		override protected void ExecuteClickCallback()
		{
			base.ExecuteClickCallback();

			if (m_buyButton != null && m_buyButton.hasEventListener("keyclick"))
			{
				m_buyButton.dispatchEvent(new RxUIEvent("keyclick", false, false, null));
			}
		}
		
		virtual public void SetHeaderFieldId(string localeId, _root.Array localeParams = null)
		{
			if (m_childrenCreated == true)
			{
				if (m_headerField != null)
				{
					m_headerField.SetLocaleId(localeId, localeParams, false);
				}
			}
			else
			{
				// Before the children exist, the call is queued and replayed after creation with
				// both localeId and localeParams.
				this.AddInternalInitCallback(new Action<string, _root.Array>(SetHeaderFieldId), Array_fn.Array(localeId, localeParams));
			}
		}

		/// <summary>
		/// A chest offer is one whose `originalOfferItem` starts with "special_chest"; its
		/// equipment slot shows that name rather than the first item.
		/// </summary>
		private bool IsChestOffer()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;
			
			if (offerInfo != null)
			{
				return RxString.BeginsWith(offerInfo.originalOfferItem, "special_chest");
			}
			
			return false;
			
		}
		
		/// <summary>
		/// Prefers `originalOfferItem` when it is non-empty; otherwise it falls back to the first
		/// item's full name, which assumes the offer has at least one item.
		/// </summary>
		private string GetOfferItemName()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;

			if (offerInfo != null) 
			{
				if (offerInfo.originalOfferItem != null && offerInfo.originalOfferItem.Length > 0)
				{
					return offerInfo.originalOfferItem;
				}
				return offerInfo.items[0].summaryInfo.fullName;
			}

			return null;
		}
		
		/// <summary>
		/// The quantity is 1 whenever `originalOfferItem` is set. Otherwise it comes from the first
		/// item, for example 5 potions give 5.
		/// </summary>
		private int GetOfferItemQuantity()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;
			
			if (offerInfo != null) 
			{
				if (offerInfo.originalOfferItem == null || offerInfo.originalOfferItem.Length == 0)
				{
					return (int)offerInfo.items[0].dynamicInfo.quantity;
				}
			}
			
			return 1;
		}
		
		private string GetOriginalOfferItemName()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;
			
			if (offerInfo != null)
			{
				if (offerInfo.originalOfferItem != null && offerInfo.originalOfferItem.Length > 0)
				{
					return offerInfo.originalOfferItem;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Unlike `GetOfferItemName`, this method checks that the item list is not empty and
		/// returns null when it is.
		/// </summary>
		private RxInventory_ItemDescription GetFirstItemForOffer()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;
			
			if ((offerInfo != null) && (offerInfo.items.length > 0))
			{
				return offerInfo.items[0];
			}
			
			return null;
		}
		
		/// <summary>
		/// Tooltip listeners are added with weak references, so bundle slots do not keep this
		/// renderer alive.
		/// </summary>
		protected virtual void OnBundleItemSlotAdded(Event e)
		{
			RxDataGridEvent dataGridEvent = e as RxDataGridEvent;
			RxEquipmentSlot equipmentSlot = dataGridEvent.child as RxEquipmentSlot;
			
			if(equipmentSlot != null)
			{
				equipmentSlot.ConfigureFlags(17957);
				equipmentSlot.addEventListener("tooltipShow", new Action<Event>(this.OnBundleItemToolipShown), false, 0, true);
			}
		}
		
		virtual public void SetTooltipShownCallback(Delegate callback)
		{
			m_tooltipShownCallback = callback;
		}
		
		/// <summary>
		/// The event target is passed to the callback as an equipment slot; if the target is not a
		/// slot, the callback receives null.
		/// </summary>
		protected virtual void OnBundleItemToolipShown(Event @event)
		{
			if (m_tooltipShownCallback != null)
			{
				m_tooltipShownCallback.DynamicInvoke(@event.target as RxEquipmentSlot);
			}
		}

		/// <summary>
		/// This method rebuilds every visible part from the current offer. It restores mouse input
		/// at the end, so the early returns leave the tile non-interactive.
		/// </summary>
		virtual public void UpdateDisplayInfo()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;

			if (offerInfo == null)
			{
				return;
			}

			// determine display price
			RxStore_CurrencyInfo currency = null;

			// Item currencies take priority over plain currencies, and only the first entry of
			// either list is used. An offer with neither is logged and never becomes clickable.
			if ((offerInfo.currencyItems != null) && (offerInfo.currencyItems.length > 0))
			{
				currency = offerInfo.currencyItems[0];
			}
			else if ((offerInfo.currencies != null) && (offerInfo.currencies.length > 0 ))
			{
				currency = offerInfo.currencies[0];
			}
			else
			{
				RxLog.Error("Invalid currency data for offer.", offerInfo.telemetryId);
				return;
			}

			if (m_bundleContentsGrid != null)
			{
				m_bundleContentsGrid.SetDataProvider(new RxArrayCollection(offerInfo.items));
			}

			if (m_labelContainer != null)
			{
				m_labelContainer.visible = true;
			}

			//Purchase limit
			if(m_limitField != null)
			{
				// Remaining purchases are computed as max minus used; for example 5 - 2 = 3 shows
				// the limit text with 3. Zero or less hides the field and clears its text.
				int numRemainingPurchaseLimit = (int)((double)offerInfo.maxPurchases - (double)offerInfo.numPurchases);
				if(numRemainingPurchaseLimit > 0)
				{
					m_limitField.visible = true;
					m_limitField.SetLocaleId("store_item_limit", Array_fn.Array(numRemainingPurchaseLimit));
				}
				else
				{
					m_limitField.visible = false;
					m_limitField.SetLocaleId(null);
				}
			}

			if (m_buyButton != null)
			{
				m_buyButton.visible = true;
				m_buyButton.SetCurrency(currency);

				if (currency != null)
				{
					m_buyButton.SetPrice(RxPurchaseManager3D.GetPriceForPlayer(offerInfo, currency));
				}

				bool containsPetEvolutionResource = false;

				// Stops at the first item whose full name starts with "battlepet_evolution_".
				foreach (RxInventory_ItemDescription itemDescription in offerInfo.items)
				{
					if (itemDescription.summaryInfo.fullName.IndexOf("battlepet_evolution_") == 0)
					{
						containsPetEvolutionResource = true;
						break;
					}
				}

				bool bIsSkinOffer = false;
				bool bIsSkillRuneOffer = false;
				RxStore_AisleInfo aisle = RxStore.instance.GetAisleForOffer(offerInfo);
				if(aisle != null)
				{
					if(aisle.name == "skins")
					{
						bIsSkinOffer = true;
					}
					else if(aisle.name == "skillRunes")
					{
						bIsSkillRuneOffer = true;
					}
				}

				// The counter override is turned on for free offers that contain a pet evolution
				// resource, and for affordable offers in the "skins" or "skillRunes" aisle; in
				// every other case it is turned off.
				if (containsPetEvolutionResource && RxStore.instance.IsOfferFree(offerInfo) ||
				    (bIsSkinOffer || bIsSkillRuneOffer) && RxStore.instance.IsSkinOrSkillRuneOfferAffordable(offerInfo))
				{
					m_buyButton.SetShowCounterOverride(true);
				}
				else
				{
					m_buyButton.SetShowCounterOverride(false);
				}
			}

			if (m_purchasedLabel != null)
			{
				m_purchasedLabel.visible = false;
			}

			bool hasSpecialImage = false;
			
			if (this.m_specialItemImage != null)
			{
				// A non-empty offer image URL replaces the equipment slot, which is hidden and has
				// its data cleared.
				if (offerInfo.offerImageUrl != null && offerInfo.offerImageUrl.Length > 0)
				{
					this.m_specialItemImage.url = offerInfo.offerImageUrl;
					hasSpecialImage = true;
				}

				this.m_specialItemImage.visible = hasSpecialImage;
			}
			
			if (m_equipmentSlot != null)
			{
				m_equipmentSlot.visible = !hasSpecialImage;
				m_equipmentSlot.SetHasPreviewInfo(false);
				
				if (hasSpecialImage)
				{
					m_equipmentSlot.SetData(null);
				}
				else
				{
					if (IsChestOffer())
					{
						m_equipmentSlot.SetData(GetOriginalOfferItemName());
					}
					else
					{
						m_equipmentSlot.SetData(GetFirstItemForOffer());
					}
				}
			}
			
			// Set item name
			if (m_labelField != null)
			{
				// An explicit display id wins. Otherwise the name is built from the item and its
				// quantity; for example 3 arrows use the plural key with (3, name), while quantity
				// 1 uses the singular key. The label is also styled by item quality.
				if (offerInfo.offerDisplayId != null && offerInfo.offerDisplayId.Length > 0)
				{
					SetLocaleId(offerInfo.offerDisplayId);
				}
				else
				{
					int itemQuantity = GetOfferItemQuantity();
					string itemName = GetOfferItemName();
					string itemDisplayName = RxInventoryUtils.GetItemDisplayName(itemName, itemQuantity, false);
					if (itemQuantity > 1)
					{
						SetLocaleId("store_item_display_name_plural", Array_fn.Array(itemQuantity, itemDisplayName));
					}
					else
					{
						SetLocaleId("store_item_display_name", Array_fn.Array(itemDisplayName));
					}
					m_labelField.StyleForItemQuality(RxInventoryUtils.GetQualityForItem(itemName, true));
				}
			}
			
			// Set description
			if (m_descriptionField != null)
			{
				if (offerInfo.offerDescriptionId != null && offerInfo.offerDescriptionId.Length > 0)
				{
					m_descriptionField.SetLocaleId(offerInfo.offerDescriptionId, null, false);
				}
				else
				{
					m_descriptionField.SetLocaleId(null, null, false);
				}
			}
			
			// set offer state flags
			ToggleOfferStateFlag(false, m_bestSellerImage, m_bestSellerLabel);
			
			// Bit 1 of the offer flags locks the tile. `SetLocked` hides the price and buy buttons
			// and shows the lock parts.
			if ((offerInfo.flags & 1) != 0)
			{
				SetLocked(true);
			}
			else
			{
				SetLocked(false);
			}
			
			// `currency` is non-null at this point, because the branches above either assign it or
			// return.
			bool isDiscountAvailable = currency.originalPrice != currency.price;
			
			// update sale display
			if (isDiscountAvailable == true)
			{
				ToggleOfferStateFlag(true, m_saleImage, m_saleLabel);
			}
			else
			{
				ToggleOfferStateFlag(false, m_saleImage, m_saleLabel);
			}
			
			// update new item display
			ToggleOfferStateFlag(RxStore.instance.IsOfferNew(offerInfo), m_newImage, m_newField);

			// update price display
			if (m_priceButton != null)
			{
				m_priceButton.SetCurrency(currency);

				// Offers priced in an item currency show the per-player price; other offers show
				// the listed price.
				if ((currency.currencyItem != null) && (currency.currencyItem != string.Empty))
				{
					m_priceButton.SetPrice(RxPurchaseManager3D.GetPriceForPlayer(offerInfo, currency));
				}
				else
				{
					m_priceButton.SetPrice((int)currency.price);
				}
			}
			
			if (m_smallPriceButton != null)
			{
				// On a discount, the original price is shown struck through beside the current
				// price.
				if (isDiscountAvailable == true) 
				{
					m_smallPriceButton.SetCurrency(currency);
					m_smallPriceButton.SetPrice((int)currency.originalPrice);
					m_smallPriceButton.ToggleStrikethrough(true, 0xFF0000, 3);
					m_smallPriceButton.visible = true;
				}
				else
				{
					m_smallPriceButton.visible = false;
				}
			}
			
			// update discount label
			if (m_discountLabel != null) 
			{
				m_discountLabel.visible = isDiscountAvailable;
				if (isDiscountAvailable == true)
				{
					// The percentage is rounded up: price 150 of an original 200 gives ceil(25) =
					// 25, and price 2 of 3 gives ceil(33.3) = 34.
					int percentOffAmount = (int)_root.Math.ceil((1 - ((double)currency.price / (double)currency.originalPrice)) * 100);
					m_discountLabel.SetLocaleId("label_percent_off", Array_fn.Array(percentOffAmount));
				}
				else
				{
					m_discountLabel.SetLocaleId(null, null, false);
				}
			}
			
			//update time remaining
			if (m_timeRemainingField != null)
			{
				// A valid countdown puts the tile in the update queue, so `Update` keeps calling
				// `UpdateTimeRemainingField`.
				if (IsTimeRemainingValueValid(offerInfo))
				{
					RxUI.AddElementToUpdateQueue(this);
					m_timeRemainingField.visible = true;
					UpdateTimeRemainingField();
				}
				else
				{
					m_timeRemainingField.visible = false;
				}
			}

			UpdateItemCount();
			UpdateEnabledState();
			
			this.mouseEnabled = true;
			this.mouseChildren = true;
			this.InvalidateBounds(false);
		}
		
		/// <summary>
		/// True only when the end time is valid and the seconds left fall below the
		/// "shopItemCountdownThresholdInSec" launch parameter. Expired offers, with zero or
		/// negative seconds, still pass, which lets the expiry text appear.
		/// </summary>
		private bool IsTimeRemainingValueValid(RxStore_OfferInfo offer)
		{
			return offer != null && RxDate.IsValid(offer.endTime) && RxDate.GetSecondsFromAUntilB(RxDate.Now(), offer.endTime) < RxLaunchParameters.GetInt("shopItemCountdownThresholdInSec");
		}

		/// <summary>
		/// The owned count is shown for equippable, consumable and pet evolution items, and for
		/// vanity skins only once they are unlocked. Skins show a plain "owned" text instead of a
		/// number.
		/// </summary>
		virtual protected void UpdateItemCount()
		{
			if (m_ownedLabelField != null)
			{
				bool showCount = false;
				RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;
				if (offerInfo != null)
				{
					string fullName = GetOfferItemName();
					RxItemRecord rec = RxItemRecord.CreateFromObject(fullName);
					showCount = rec.IsEquippableType() || rec.IsConsumable() || rec.IsBattlePetEvolutionResource() ||
						(rec.IsVanitySkin() && RxVanitySkinManager.IsVanitySkinUnlocked(rec.GetBaseDefinition()));
					if (showCount)
					{
						if (rec.IsVanitySkin())
						{
							m_ownedLabelField.SetLocaleId("store_item_owned", null, false);
						}
						else if (rec.IsBattlePetEvolutionResource())
						{
							int evoResourceCount = RxBattlePetsManager.instance.GetEvolutionResourceQuantity(fullName);
							m_ownedLabelField.SetLocaleId("store_num_items_owned", Array_fn.Array(evoResourceCount), false);
						}
						else
						{
							// Counts the item across the listed inventory ids; the result is keyed
							// by full name and read back with that same name.
							object quantity = RxInventoryManager.CountItemsInInventories(Vector_fn.Vector<string>(Array_fn.Array(fullName)), Vector_fn.Vector<int>(Array_fn.Array(0, 1, 2, 4, 3)));
							m_ownedLabelField.SetLocaleId("store_num_items_owned", Array_fn.Array(new PSGetIndex().GetIndexToUntyped(quantity, fullName)), false);
						}
					}
				}
				m_ownedLabelField.visible = showCount;
			}
		}
			
		/// <summary>
		/// Enabled only when an offer is set, it is neither locked nor busy, and either it has no
		/// valid end time or the current time is still before it.
		/// </summary>
		virtual public void UpdateEnabledState()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;
			this.enabled = offerInfo != null &&
			               !(m_locked || 
			                 m_busy ||
			                 (RxDate.IsValid(offerInfo.endTime) && 
			                  !RxDate.IsABeforeB(RxDate.Now(), offerInfo.endTime)));
		}
		
		/// <summary>
		/// The label is rewritten only when the formatted text would differ from the one for
		/// `m_lastTimeRemaining`, which avoids relocalising every frame. On expiry, the tile leaves
		/// the update queue and `UpdateEnabledState` disables it.
		/// </summary>
		private void UpdateTimeRemainingField()
		{
			RxStore_OfferInfo offerInfo = _data as RxStore_OfferInfo;

			if (offerInfo == null)
			{
				return;
			}
			
			if (m_timeRemainingField != null && IsTimeRemainingValueValid(offerInfo))
			{
				int offerTimeRemaining = RxDate.GetSecondsFromAUntilB(RxDate.Now(), offerInfo.endTime);
				if (RxLocalizedDate.TimeStringWillChange(m_lastTimeRemaining, offerTimeRemaining, 102))
				{
					if (offerTimeRemaining > 0)
					{
						m_timeRemainingField.SetLocaleId("shop_time_remaining", Array_fn.Array(RxLocalizedDate.SecondsFormattedWithPreset(offerTimeRemaining, 11)), false);
					}
					else
					{
						m_timeRemainingField.SetLocaleId("bountyList_timeExpired", null, false);
						RxUI.RemoveElementFromUpdateQueue(this);
						UpdateEnabledState();
					}
				}
				m_lastTimeRemaining = offerTimeRemaining;

			}
		}

		/// <summary>
		/// With the "shopFeatureAutoLayoutBundleItems" launch parameter on, the bundle grid sits 28
		/// above the tile's bottom and its label directly above it. For example, height 400 and
		/// grid height 100 give grid y 272 and label y 272 minus the label height.
		/// </summary>
		override public bool UpdateBounds()
		{
			if (this.m_childrenCreated == true)
			{
				if (this.m_bundleContentsGrid != null)
				{
					if (RxLaunchParameters.GetBoolean("shopFeatureAutoLayoutBundleItems"))
					{
						this.m_bundleContentsGrid.y = height - m_bundleContentsGrid.height - 28;
						
						if(m_bundleContentsLabel != null)
						{
							this.m_bundleContentsLabel.y = this.m_bundleContentsGrid.y - this.m_bundleContentsLabel.height;
						}
					}
				}
			}

			return base.UpdateBounds();
		}

		override public void Update(double deltaTime)
		{
			base.Update(deltaTime);
			UpdateTimeRemainingField();
		}

		/// <summary>
		/// Without an offer, the callback runs at once and no sound plays. Without a purchased
		/// label, completion also runs at once. Otherwise the label fades in over 0.3 s, and a
		/// second tween waits 1.3 s, fades it out over 0.3 s and then calls
		/// `OnPurchaseAnimationComplete`.
		/// </summary>
		virtual public void PlayItemPurchasedAnimation(Delegate completeCallback, bool restoreButtonsAfterAnimation = true)
		{
			RxStore_OfferInfo offer = _data as RxStore_OfferInfo;

			if (offer != null)
			{
				m_purchasedAnimationCallback = completeCallback;
				
				if (m_buyButton != null)
				{
					m_buyButton.visible = false;
				}

				if (m_busyIndicator != null)
				{
					m_busyIndicator.Stop();
				}

				if (m_purchasedLabel != null)
				{
					m_purchasedLabel.alpha = 0f;
					Tween.to(m_purchasedLabel, 0.3, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
					Tween.to(m_purchasedLabel, 0.3, Object_fn.Object(new string[] { "delay", "autoAlpha", "onComplete", "onCompleteParams" }, new object[] { 1.3, 0, new Action<bool>(OnPurchaseAnimationComplete), Array_fn.Array(restoreButtonsAfterAnimation) }));
				}
				else
				{
					OnPurchaseAnimationComplete(restoreButtonsAfterAnimation);
				}
				
				RxSoundTable.Play("ui", "uiPurchase", 0);
			}
			else if (completeCallback != null)
			{
				completeCallback.DynamicInvoke();
			}
		}

		/// <summary>
		/// Mouse input is re-enabled before the stored callback runs. Restoring the buttons resets
		/// the label alpha and calls `UpdateDisplayInfo`, which brings back the buy button hidden
		/// at the start of the animation.
		/// </summary>
		private void OnPurchaseAnimationComplete(bool restoreButtonsAfterAnimation)
		{
			mouseEnabled = true;
			mouseChildren = true;

			if (m_purchasedAnimationCallback != null)
			{
				m_purchasedAnimationCallback.DynamicInvoke();
				m_purchasedAnimationCallback = null;
			}

			if (restoreButtonsAfterAnimation)
			{
				if (m_purchasedLabel != null)
				{
					m_purchasedLabel.alpha = 1f;
				}

				UpdateDisplayInfo();
			}
		}
		
		/// <summary>
		/// `m_busy` is set before `UpdateEnabledState`, so a busy tile is disabled at once. The
		/// price and buy buttons are hidden while busy and shown again when busy ends.
		/// </summary>
		override public void ToggleBusyIndicator(bool value)
		{
			m_busy = value;
			
			if (value == true)
			{
				if (m_busyIndicator != null)
				{
					m_busyIndicator.Start();
				}
			}
			else
			{
				if (m_busyIndicator != null)
				{
					m_busyIndicator.Stop();
				}
			}
			
			UpdateEnabledState();

			// Hide price buttons
			if (m_labelContainer != null)
			{
				m_labelContainer.visible = !value;
			}

			// Hide buy buttons
			if (m_buyButton != null) 
			{
				m_buyButton.visible = !value;
			}
		}

		/// <summary>
		/// While busy, only the flag is stored, so the lock state cannot show buttons that busy
		/// mode hid. Before children exist, likewise, only the flag is stored.
		/// </summary>
		private void SetLocked(bool value)
		{
			m_locked = value;

			if (m_childrenCreated == false || m_busy == true)
			{
				return;
			}

			// Hide price buttons
			if (m_labelContainer != null)
			{
				m_labelContainer.visible = !value;
			}

			// Hide buy buttons
			if (m_buyButton != null) 
			{
				m_buyButton.visible = !value;
			}

			if (m_lockContainer != null)
			{
				m_lockContainer.visible = value;
			}

			if (m_lockIcon != null) 
			{
				m_lockIcon.visible = value;
			}

			if (m_lockLabel != null)
			{
				// The lock text shows the offer's unlock level; the label is hidden again when
				// unlocking, but its text is left as it was.
				if (value && _data != null)
				{
					m_lockLabel.SetLocaleId("store_item_locked", Array_fn.Array((_data as RxStore_OfferInfo).unlockLevel));
				}

				m_lockLabel.visible = value;
			}
		}

		private void ToggleOfferStateFlag(bool value, RxBitmap image, RxTextLabel label)
		{
			if (image != null)
			{
				image.visible = value;
			}

			if (label != null)
			{
				label.visible = value;
			}
		}

		/// <summary>
		/// Inventory updates refresh the owned count for as long as the tile is on stage.
		/// </summary>
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();

			RxUI.addEventListener("RxInventoryUpdated", new Action<RxUIEvent>(OnInventoryUpdated));

			m_lastTimeRemaining = -1;
		}

		/// <summary>
		/// Leaving the stage also removes the tile from the update queue, so a countdown stops
		/// ticking while the tile is off screen.
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			RxUI.removeEventListener("RxInventoryUpdated", new Action<RxUIEvent>(OnInventoryUpdated));
			
			RxUI.RemoveElementFromUpdateQueue(this);
		}

		private void OnInventoryUpdated(RxUIEvent @event)
		{
			UpdateItemCount();
		}
		
		virtual protected void OnLockContainerResized(Event @event)
		{
			InvalidateBounds(false);
		}

		/// <summary>
		/// Pressing darkens the whole tile, and the highlight follows mouse-over.
		/// </summary>
		override protected void UpdateDisplayState()
		{
			base.UpdateDisplayState();

			if (IsMouseDown() == true)
			{
				//set transform to dark
				transform.colorTransform = RxUIColorUtils.DARK_TRANSFORM;
			}
			else
			{
				//reset transform
				transform.colorTransform = RxUIColorUtils.NORMAL_TRANSFORM;
			}

			if (m_highlight != null)
			{
				m_highlight.visible = IsMouseOver();
			}
		}

		virtual public RxEquipmentSlot GetEquipmentSlot()
		{
			return m_equipmentSlot;
		}
	}
}
