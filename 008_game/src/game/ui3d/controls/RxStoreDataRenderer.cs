/*
 * Shows one store offer as a skinned tile with an icon, quantity, quality background, lock, sale
 * or new flag, price and buy button. Skin parts arrive by name through OnSkinPartAdded and are
 * stored in fields, and every later step checks those fields for null because a skin may omit any
 * of them. SetData stores the offer, clears the tile and makes it non-interactive;
 * UpdateDisplayInfo then fills everything in and turns input back on. Callbacks and telemetry go
 * to the buy button rather than the tile. PlayItemPurchasedAnimation fades a purchased label in
 * and out, then runs the caller's callback and can rebuild the tile.
 */
using System;
using System.Dynamic;
using PlayScript;


using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _AS3_RxTextLabel_1225;
using game.ui3d.core;




namespace game.ui3d.controls
{
	public partial class RxStoreDataRenderer : RxButton
	{
		/// <summary>
		/// Only when set, and the item's vanity skin is already unlocked, does UpdateDisplayInfo
		/// swap the buy button and price for the purchased label.
		/// </summary>
		private bool m_isVanityItem;
		protected int m_dataIndex = -1;
		/// <summary>
		/// Held only while a purchase animation runs; OnPurchaseAnimationComplete invokes it once
		/// and clears it.
		/// </summary>
		private Delegate m_purchasedAnimationCallback;
		private uint m_backgroundColor;
		private bool m_selectable;
		private RxButton m_buyButton;
		private RxTextLabel m_purchasedLabel;
		private RxBitmap m_lockIcon;
		private RxTextLabel m_lockLabel;
		private RxBitmap m_qualityBackground;
		private RxTextLabel m_quantityLabel;
		private RxBitmap m_iconFrame;
		private RxBitmap m_bottomFrame;
		private RxBitmap m_betterIcon;
		private RxTextLabel m_bestSellerLabel;
		private RxBitmap m_bestSellerImage;
		private RxTextLabel m_saleLabel;
		private RxBitmap m_saleImage;

		/// <summary>
		/// The tile starts with no rollover cursor, no click sound and not selectable, so it gives
		/// no press feedback until SetSelectable(true).
		/// </summary>
		public RxStoreDataRenderer(
			bool isVanity = false,
			string xflFileName = null,
			string xflSymbolName = null
		) 
			 : base(xflFileName, xflSymbolName, false, 0)
		{
			m_rollOverCursor = null;
			m_clickSound = null;
			m_selectable = false;
			m_isVanityItem = isVanity;
		}
		
		override public bool enabled
		{
			// Mirrors the enabled state onto the buy button so that disabling the tile, for
			// example through ToggleBusyIndicator, also disables buying.
			set
			{
				base.enabled = value;
				if ((object)m_buyButton != null)
				{
					m_buyButton.enabled = value;
				}
			}
		}
		
		virtual public int GetDataIndex()
		{
			return m_dataIndex;
		}
		
		/// <summary>
		/// Each named part is cached. The lock parts and purchased label start hidden, the sale
		/// label is turned 90 degrees, and any name not listed falls through to the base class.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			switch (name)
			{
				case "buyButton":
					m_buyButton = element as RxButton;
					m_buyButton.SetLocaleId("LABEL_BUY");
					break;
				
				case "purchasedLabel":
					m_purchasedLabel = element as RxTextLabel;
					m_purchasedLabel.SetLocaleId("label_purchased_uppercase", null, false);
					m_purchasedLabel.visible = false;
					break;
				
				case "lockIcon":
					m_lockIcon = element as RxBitmap;
					m_lockIcon.visible = false;
					break;
				
				case "lockLabel":
					m_lockLabel = element as RxTextLabel;
					m_lockLabel.visible = false;
					break;
				
				case "qualityBackground":
					m_qualityBackground = element as RxBitmap;
					break;
				
				case "quantityLabel":
					m_quantityLabel = element as RxTextLabel;
					break;
				
				case "iconFrame":
					m_iconFrame = element as RxBitmap;
					break;
				
				case "bottomFrame":
					m_bottomFrame = element as RxBitmap;
					break;
				
				case "betterIcon":
					m_betterIcon = element as RxBitmap;
					break;
				
				case "icon":
					m_icon = element as RxBitmap;
					break;
				
				case "bestSellerLabel":
					m_bestSellerLabel = element as RxTextLabel;
					break;
				
				case "bestSellerImage":
					m_bestSellerImage = element as RxBitmap;
					break;
				
				case "saleLabel":
					m_saleLabel = element as RxTextLabel;
					m_saleLabel.rotation = 90;
					break;
				
				case "saleImage":
					m_saleImage = element as RxBitmap;
					break;
				
				default:
					base.OnSkinPartAdded(name, element);
					break;
			}
		}
		
		/// <summary>
		/// When selectable, the tile drops by one unit while pressed; OnMouseUp lifts it back, so
		/// the two calls must stay paired or the tile drifts.
		/// </summary>
		override public void OnMouseDown()
		{
			base.OnMouseDown();
			if (m_selectable)
			{
				y += 1;
			}
		}
		
		override public void OnMouseUp()
		{
			base.OnMouseUp();
			if (m_selectable)
			{
				y -= 1;
			}
		}
		
		/// <summary>
		/// The buy button gets the tile's id with a ".buyButton" suffix, but only if that skin part
		/// already exists when this runs.
		/// </summary>
		override public void SetTelemetryId(string telemetryId)
		{
			base.SetTelemetryId(telemetryId);
			if ((object)m_buyButton != null)
			{
				m_buyButton.SetTelemetryId(m_telemetryId + ".buyButton");
			}
		}
		
		/// <summary>
		/// The callback is attached to the buy button, not the tile. Before the children exist, the
		/// call is queued with its arguments and replayed later through this same method.
		/// </summary>
		override public void SetCallback(Delegate callback, _root.Array callbackParam = null)
		{
			if (m_childrenCreated)
			{
				if ((object)m_buyButton != null)
				{
					m_buyButton.SetCallback(callback, callbackParam);
				}
			}
			else
			{
				AddInternalInitCallback((Action<Delegate, _root.Array>)SetCallback, _root.Array_fn.Array(callback, callbackParam));
			}
		}
		
		/// <summary>
		/// Stores the offer and resets the icon, buy button, label and quantity right away. The
		/// tile stays non-interactive until UpdateDisplayInfo turns input back on, which happens
		/// here only once children exist, the offer has at least one item and that first item's
		/// definition is loaded.
		/// </summary>
		override public void SetData(object value)
		{
			_data = value;
			mouseEnabled = false;
			mouseChildren = false;
			if (m_childrenCreated)
			{
				if ((object)m_icon != null)
				{
					SetIconUrl(null, false);
				}
				if ((object)m_buyButton != null)
				{
					m_buyButton.visible = false;
				}
				if ((object)m_labelField != null)
				{
					m_labelField.visible = false;
				}
				if ((object)m_quantityLabel != null)
				{
					m_quantityLabel.text = "";
				}
				var m_storeData = _data as game.messages.store.RxStore_OfferInfo;
				
				if (m_storeData != null
					&& m_storeData.items.length > 0
				) {
					var messages_inventory_RxInventory_ItemDescription = m_storeData.items[0] as game.messages.inventory.RxInventory_ItemDescription;
				    var fullName = messages_inventory_RxInventory_ItemDescription.summaryInfo.fullName;
					if (game.inventory.RxInventoryUtils.IsItemLoaded(fullName))
					{
						UpdateDisplayInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// Picks the background from the item's quality. An empty name gives item_bg, a null or
		/// "normal" quality gives the equip-slot background, and any other quality gives the cloth
		/// background tinted with that quality's banner color transform.
		/// </summary>
		private void UpdateBackgroundColorForItem(string itemName)
		{
			if ((object)m_qualityBackground != null)
			{
				if (!string.IsNullOrEmpty(itemName))
				{
					
					var itemQuality = game.inventory.RxInventoryUtils.GetQualityForItem(itemName, true);
					if (itemQuality == null || itemQuality == "normal")
					{
						m_qualityBackground.url = "items_panel/equip_slot_bg.jxr";
					}
					else
					{
						m_qualityBackground.url = "items_panel/item_cloth_bg.jxr";
						m_qualityBackground.transform.colorTransform = game.ui.utils.RxUIColorUtils.GetItemBannerColorTransformForQuality(itemQuality);
					}
				}
				else
				{
					m_qualityBackground.url = "items_panel/item_bg.jxr";
				}
			}
		}
		
		/// <summary>
		/// Expects _data to be an offer with at least one item, which SetData checks before
		/// calling. Steps run in a fixed order: first show the default controls, then icon and
		/// quantity, background, lock, sale or new flag, and price. Last come the vanity or
		/// buy-button state and re-enabling input.
		/// </summary>
		virtual public void UpdateDisplayInfo()
		{
			
			var storeData = _data as game.messages.store.RxStore_OfferInfo;
			
			// Find the sell currency or just default to gold as a grid color
			var textColor = game.store.RxStore.GetTextColorForCurrency(game.store.RxStore.CURRENCY_GOLD);
			if (storeData.currencies != null && storeData.currencies.length > 0)
			{
				textColor = game.store.RxStore.GetTextColorForCurrency((int)storeData.currencies[0].currency);
			}
			
			// Find the currently equipped item info
			var equipmentInventory = game.inventory.RxInventoryManager.GetLocalPlayerEquipmentInventory();
			
			if ((object)m_labelContainer != null)
			{
				m_labelContainer.visible = true;
			}
			if ((object)m_buyButton != null)
			{
				m_buyButton.visible = true;
			}
			if ((object)m_purchasedLabel != null)
			{
				m_purchasedLabel.visible = false;
			}
			if ((object)m_betterIcon != null)
			{
				m_betterIcon.visible = false;
			}
			
			// Get the store item/currency info
			var messages_inventory_RxInventory_ItemDescription = storeData.items[0];
			var itemID = messages_inventory_RxInventory_ItemDescription.summaryInfo.fullName;
			var itemCount = (int)messages_inventory_RxInventory_ItemDescription.dynamicInfo.quantity;
			
			var assetURL = game.scene.RxItemPackageAsset.GetInventoryImageUrl(itemID, true);
			
			// In some cases we don't want to show a quantity
			var showQuantity = true;
			// Currency ids take a currency image sized by the count and keep the quantity shown,
			// so 500 gold shows "500". Vanity-unlock ids hide the quantity. Other items show it
			// only when the count is above 1, so a single sword shows none.
			if (itemID == "gold" || itemID == "scalingGold" || itemID == "platinum")
			{
				assetURL = game.scene.RxItemPackageAsset.GetCurrencyImageUrl(itemID, itemCount, true);
			}
			else if(_root.String.indexOf(itemID, "special_unlockVanitySkin", 0) != -1)
			{
				showQuantity = false;
			}
			else
			{
				showQuantity = itemCount > 1;
				var item = new game.network.RxItemRecord();
				item.UpdateFromDescription(messages_inventory_RxInventory_ItemDescription);
				
				// Only a comparison result of exactly 3 sets the upgrade arrow. Any other result
				// clears the url, yet the icon is still made visible.
				if ((object)equipmentInventory != null && (object)m_betterIcon != null)
				{
					var betterThanEquipped = equipmentInventory.CompareItemToEquipped(item);
					if (betterThanEquipped == 3) {
						m_betterIcon.url = "icons/arrow_upgrade.jxr";
					}
					else {
						m_betterIcon.url = null;
					}
					m_betterIcon.visible = true;
				}
			}
			
			// Show the quantity if appropriate
			if ((object)m_quantityLabel != null)
			{
				if (showQuantity)
				{
					m_quantityLabel.SetLabelToFormattedInt(itemCount);
				}
				else
				{
					m_quantityLabel.SetLocaleId(null);
				}
			}
			
			UpdateBackgroundColorForItem(itemID);
			
			// A missing image is only logged; SetIconUrl still runs with null, which leaves the
			// tile without an icon.
			if ((object)assetURL == null)
			{
				engine.core.RxLog.Warning(
					"No item image for store renderer", 
					_root.Object_fn.Object(
						new string[] { "itemID" },
						new object[] { itemID }
					)
				);
			}
			
			SetIconUrl(assetURL, false);
			// The best-seller marker is always hidden here; nothing in this method turns it on.
			ToggleBestSelling(false);
			
			// Show the locked status
			if ((storeData.flags & 1u) != 0)
			{
				SetLocked(true);
			}
			else
			{
				SetLocked(false);
			}
			
			// Set the sale status
			if (storeData.currencies != null && storeData.currencies.length > 0 && storeData.currencies[0].originalPrice != storeData.currencies[0].price)
			{
				ToggleSaleFlag(true, "label_sale", new flash.geom.ColorTransform(1, 0.1, 0.1, 1, 0, 0, 0, 0));
			}
			else if (engine.core.RxDate.IsValid(storeData.newUntilTime) && engine.core.RxDate.IsABeforeB(engine.core.RxDate.Now(), storeData.newUntilTime))
			{
				ToggleSaleFlag(true, "label_new", new flash.geom.ColorTransform(0, 0.6, 1, 1, 0, 0, 0, 0));
			}
			else
			{
				ToggleSaleFlag(false);
			}
			
			// The price is set when either currencyItems or currencies is non-empty; with both
			// empty, the previous price display is left as is.
			if (storeData.currencyItems != null && storeData.currencyItems.length > 0)
			{
				SetPriceValueToOffer(storeData, false);
			}
			else if (storeData.currencies != null && storeData.currencies.length > 0)
			{
				SetPriceValueToOffer(storeData, false);
			}
			
			// An unlocked vanity skin shows the purchased state instead of a price. The price icon
			// is hidden without a null check, so this path needs that part.
			if (m_isVanityItem && game.vanityskin.RxVanitySkinManager.IsVanitySkinUnlocked(itemID))
			{
				if ((object)m_buyButton != null)
				{
					m_buyButton.visible = false;
				}
				if ((object)m_labelContainer != null)
				{
					m_labelContainer.visible = false;
				}
				if ((object)m_purchasedLabel != null)
				{
					m_purchasedLabel.visible = true;
				}
				m_priceIcon.visible = false;
			}
			else if ((object)m_buyButton != null)
			{
				m_buyButton.enabled = true;
				var buyButtonBackgroundDisplay = m_buyButton.GetBackgroundDisplay();
				if ((object)buyButtonBackgroundDisplay != null) {
					// The button background follows the price kind: green when the offer uses
					// currency items, the large gold button when the first currency id is 0, and
					// blue otherwise.
					if (storeData.currencyItems != null && storeData.currencyItems.length > 0) {
						buyButtonBackgroundDisplay.url = "buttons/btn_green.jxr";
					}
					else if (storeData.currencies != null && storeData.currencies.length > 0 && storeData.currencies[0].currency == 0)
					{
						buyButtonBackgroundDisplay.url = "buttons/btn_gold_lg.jxr";
					}
					else {
						buyButtonBackgroundDisplay.url = "buttons/btn_blue.jxr";
					}
				}
			}
			
			mouseEnabled = true;
			mouseChildren = true;
		}
		
		/// <summary>
		/// Does nothing unless _data is an offer. The label fades in over 0.3 s, and a second tween
		/// waits 1.3 s before fading it out over 0.3 s and calling OnPurchaseAnimationComplete,
		/// about 1.6 s in all. Without a purchased label, the completion runs at once. The purchase
		/// sound plays in both cases.
		/// </summary>
		virtual public void PlayItemPurchasedAnimation(Delegate completeCallback, bool restoreButtonsAfterAnimation = true)
		{
			var storeData = _data as game.messages.store.RxStore_OfferInfo;
			if ((object)storeData != null)
			{
				m_purchasedAnimationCallback = completeCallback;
				if ((object)m_buyButton != null)
				{
					m_buyButton.visible = false;
				}
				if ((object)m_busyIndicator != null)
				{
					m_busyIndicator.Stop();
					m_busyIndicator.visible = false;
				}
				if ((object)m_purchasedLabel != null)
				{
					m_purchasedLabel.alpha = 0;
					engine.tween.Tween.to(
						m_purchasedLabel,
						0.3,
						_root.Object_fn.Object(
							new string[] { "autoAlpha" },
							new object[] { 1 }
					)	);
					
					engine.tween.Tween.to(
						m_purchasedLabel,
						0.3,
						_root.Object_fn.Object(
							new string[] { "delay", "autoAlpha", "onComplete", "onCompleteParams" },
							new object[] {
								1.3,
								0,
								(Action<bool>)OnPurchaseAnimationComplete,
								_root.Array_fn.Array(restoreButtonsAfterAnimation)
							}
					)	);
				}
				else
				{
					OnPurchaseAnimationComplete(restoreButtonsAfterAnimation);
				}
				engine.sound.RxSoundTable.Play("ui", "uiPurchase");
			}
		}
		
		/// <summary>
		/// Runs the stored callback before any refresh. With restoreButtonsAfterAnimation, it
		/// resets the label alpha and rebuilds the tile, which hides the label again unless the
		/// vanity path applies; without it, the buy button stays hidden.
		/// </summary>
		private void OnPurchaseAnimationComplete(bool restoreButtonsAfterAnimation)
		{
			mouseEnabled = true;
			mouseChildren = true;
			if (m_purchasedAnimationCallback!=null){m_purchasedAnimationCallback.DynamicInvoke();};
			m_purchasedAnimationCallback = null;
			if (restoreButtonsAfterAnimation)
			{
				if ((object)m_purchasedLabel != null) {
					m_purchasedLabel.alpha = 1;
				}
				UpdateDisplayInfo();
			}
		}
		
		/// <summary>
		/// While busy, the tile is disabled, the indicator runs, and the bottom frame, price label
		/// and buy button are hidden. Clearing busy reverses all of these. Because m_busy is set
		/// first, SetLocked is skipped for as long as the tile is busy.
		/// </summary>
		override public void ToggleBusyIndicator(bool value)
		{
			m_busy = value;
			if (value)
			{
				enabled = false;
				if ((object)m_busyIndicator != null)
				{
					m_busyIndicator.Start();
				}
			}
			else
			{
				enabled = true;
				if ((object)m_busyIndicator != null)
				{
					m_busyIndicator.Stop();
				}
			}
			if ((object)m_bottomFrame != null)
			{
				m_bottomFrame.visible = !value;
			}
			if ((object)m_labelContainer != null)
			{
				m_labelContainer.visible = !value;
			}
			if ((object)m_buyButton != null)
			{
				m_buyButton.visible = !value;
			}
		}
		
		/// <summary>
		/// Locking swaps the price label and buy button for the lock icon and label. The label text
		/// takes the offer's unlockLevel as its parameter.
		/// </summary>
		private void SetLocked(bool value)
		{
			
			if (!m_childrenCreated || m_busy)
			{
				return;
			}
			if ((object)m_labelContainer != null)
			{
				m_labelContainer.visible = !value;
			}
			if ((object)m_buyButton != null)
			{
				m_buyButton.visible = !value;
			}
			if ((object)m_lockIcon != null)
			{
				m_lockIcon.visible = value;
			}
			if ((object)m_lockLabel != null)
			{
				m_lockLabel.visible = value;
				if (value && (_data != null))
				{
					m_lockLabel.SetLocaleId(
						"store_item_unlock_label",
						_root.Array_fn.Array(
							(_data as game.messages.store.RxStore_OfferInfo).unlockLevel)
					);
				}
			}
		}
		
		private void ToggleBestSelling(bool value)
		{
			if ((object)m_bestSellerImage != null)
			{
				m_bestSellerImage.visible = value;
			}
			if ((object)m_bestSellerLabel != null)
			{
				m_bestSellerLabel.visible = value;
			}
		}
		
		/// <summary>
		/// Called with false, the label's locale id is set to null, which clears its text. A null
		/// color transform leaves the image's existing tint in place.
		/// </summary>
		private void ToggleSaleFlag(bool value, string labelId = null, flash.geom.ColorTransform colorTransform = null)
		{
			if ((object)m_saleImage != null)
			{
				m_saleImage.visible = value;
				if ((object)colorTransform != null)
				{
					m_saleImage.transform.colorTransform = colorTransform;
				}
			}
			if ((object)m_saleLabel != null)
			{
				m_saleLabel.visible = value;
				m_saleLabel.SetLocaleId(labelId, null, false);
			}
		}
		
		virtual public void SetSelectable(bool value)
		{
			m_selectable = value;
			m_rollOverCursor = value
				? "interactive"
				: null;
		}
		
		/// <summary>
		/// Centers the price label container on the buy button: a 100-wide button at x 10 with a
		/// 60-wide container puts the container at x 30.
		/// </summary>
		override protected void PositionLabels()
		{
			if ((object)m_buyButton != null && (object)m_labelContainer != null)
			{
				m_labelContainer.x = m_buyButton.x + PSConverter.ToInt((m_buyButton.width - m_labelContainer.width) * 0.5);
			}
		}
	}
}
