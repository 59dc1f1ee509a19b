/*
 * Shows one store offer for a single item as a 3D panel. Skin parts are captured as the layout is
 * built, and SetOffer fills them from the offer's first item and first currency. SetOffer may run
 * before the skin exists: it only stores the offer then, and OnChildrenCreated replays it. While
 * on stage the panel pauses store updates, shows a busy indicator while a purchase or store update
 * is pending, and refreshes itself when a new store arrives. After a purchase it switches to a
 * purchased view, may auto-equip the bought items, and sends show-offer telemetry when removed.
 */
using System;
using _root;
using engine.core;
using engine.tween;
using flash.display;
using flash.events;
using game.actor;
using game.inventory;
using game.messages;
using game.messages.inventory;
using game.messages.telemetry;
using game.messages.store;
using game.network;
using game.scene;
using game.store;
using game.telemetry;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.dialogs
{
	public class RxItemOfferDialog : game.ui3d.controls.RxPanel
	{
		/// <summary>
		/// The RxStoreRetrieved listener is added once here, in the constructor, and
		/// OnRemovedFromStage removes it.
		/// </summary>
		public RxItemOfferDialog(string xflFileName="item_promo_dialog", string xflSymbolName=null) : base(xflFileName, xflSymbolName)
		{
			RxUI.addEventListener("RxStoreRetrieved", ((Action<RxUIEvent>)(OnStoreReceived)));
			this.transformCenter = "center";
		}
		
		/// <summary>
		/// Layer 1 gets a 512 text renderer and every other layer gets 128.
		/// </summary>
		protected override int GetTextRendererSizeForLayer(int layerIndex)
		{
			if (layerIndex == 1)
			{
				return 256 * 2;
			}
			
			return 128;
		}
		
		/// <summary>
		/// Stores each named skin part and sets its fixed locale text. The gold price labels, the
		/// done button, the complete label and the purchased container all start hidden. SetOffer
		/// and OnItemPurchased later reveal them.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "buyButton")
			{
				this.m_buyButton = element as RxButton;
				this.m_buyButton.SetCallback(((Action)(this.OnBuyButtonClicked)));
				this.m_buyButton.SetLocaleId("dialog_itemoffer_button");
			}
			else if (name == "closeButton")
			{
				this.m_closeButton = element as RxButton;
				this.m_closeButton.SetCallback(((Action)(this.OnCloseButtonClicked)));
			}
			else if (name == "equipmentSlot")
			{
				this.m_equipmentSlot = element as RxEquipmentSlot;
				this.m_equipmentSlot.SetAutoLayout(true);
				this.m_equipmentSlot.SetUseLargeItemIcons(true);
				this.m_equipmentSlot.SetTooltipPlacement("right");
				// The flag bits are passed through to the slot unchanged.
				this.m_equipmentSlot.ConfigureFlags((uint)(0x4 | 0x8 | 0x20 | 0x200 | 0x4000 | 0x8000 | 0u));
			}
			else if (name == "titleLabel")
			{
				this.m_titleLabel = element as RxTextLabel;
				this.m_titleLabel.SetLocaleId("dialog_title_special_offer");
			}
			else if (name == "itemNameLabel")
			{
				this.m_itemNameLabel = element as RxTextLabel;
			}
			else if (name == "rollOverLabel")
			{
				this.m_rollOverLabel = element as RxTextLabel;
				this.m_rollOverLabel.SetLocaleId("dialog_itemoffer_rollover");
			}
			else if (name == "descriptionLabel")
			{
				this.m_descriptionLabel = element as RxTextLabel;
				this.m_descriptionLabel.SetLocaleId("dialog_message_weapon_item_offer");
			}
			else if (name == "originalPriceTitle")
			{
				this.m_originalPriceTitle = element as RxTextLabel;
				this.m_originalPriceTitle.SetLocaleId("dialog_itemoffer_originalprice");
			}
			else if (name == "priceGroup")
			{
				this.m_priceGroup = element;
			}
			else if (name == "priceTitle")
			{
				this.m_priceTitle = element as RxTextLabel;
				this.m_priceTitle.SetLocaleId("dialog_itemoffer_price");
			}
			else if (name == "priceSavingsTitle")
			{
				this.m_priceSavingsTitle = element as RxTextLabel;
				this.m_priceSavingsTitle.SetLocaleId("dialog_itemoffer_yousave");
			}
			else if (name == "portrait")
			{
				this.m_portrait = element as RxBitmap;
			}
			else if (name == "busyIndicator")
			{
				this.m_busyIndicator = element as RxBusyIndicator;
				// Keeps the indicator out of the panel's bounds, so showing or moving it does not
				// resize the dialog.
				this.m_busyIndicator.includeInBounds = false;
			}
			else if (name == "purchasedLabel")
			{
				this.m_purchasedLabel = element as RxTextLabel;
				this.m_purchasedLabel.SetLocaleId("label_purchased_uppercase");
			}
			else if (name == "purchasedContainer")
			{
				// The purchased container is hidden, ignores the mouse and stays out of bounds
				// until OnItemPurchased shows it as an overlay.
				this.m_purchasedContainer = element;
				this.m_purchasedContainer.visible = false;
				this.m_purchasedContainer.mouseEnabled = false;
				this.m_purchasedContainer.mouseChildren = false;
				this.m_purchasedContainer.includeInBounds = false;
			}
			else if (name == "doneButton")
			{
				this.m_doneButton = element as RxButton;
				this.m_doneButton.visible = false;
				// The done button shares the close handler, so it closes the dialog the same way.
				this.m_doneButton.SetCallback(((Action)(this.OnCloseButtonClicked)));
				this.m_doneButton.SetLocaleId("LABEL_CLOSE");
			}
			else if (name == "completeLabel")
			{
				this.m_completeLabel = element as RxTextLabel;
				this.m_completeLabel.visible = false;
				this.m_completeLabel.includeInBounds = false;
				this.m_completeLabel.SetLocaleId("label_item_offer_purchase_complete");
			}
			else if (name == "originalPriceLabel")
			{
				this.m_originalPriceLabel = element as RxTextLabel;
				// The original price is drawn in red strikethrough with a width of 2, marking it
				// as the crossed-out price.
				this.m_originalPriceLabel.ToggleStrikethrough(true, 0xff0000, 2);
			}
			else if (name == "originalPriceIcon")
			{
				this.m_originalPriceIcon = element as RxBitmap;
			}
			else if (name == "priceLabel")
			{
				this.m_priceLabel = element as RxTextLabel;
			}
			else if (name == "priceIcon")
			{
				this.m_priceIcon = element as RxBitmap;
			}
			else if (name == "savingsLabel")
			{
				this.m_savingsLabel = element as RxTextLabel;
			}
			else if (name == "savingsIcon")
			{
				this.m_savingsIcon = element as RxBitmap;
			}
			else if (name == "descriptionContainer")
			{
				this.m_descriptionContainer = element;
			}
			else if (name == "originalPriceLabelGold")
			{
				this.m_originalPriceLabelGold = element as RxTextLabel;
				this.m_originalPriceLabelGold.ToggleStrikethrough(true, 0xff0000, 2);
				this.m_originalPriceLabelGold.visible = false;
			}
			else if (name == "priceLabelGold")
			{
				this.m_priceLabelGold = element as RxTextLabel;
				this.m_priceLabelGold.visible = false;
			}
			else if (name == "savingsLabelGold")
			{
				this.m_savingsLabelGold = element as RxTextLabel;
				this.m_savingsLabelGold.visible = false;
			}
		}
		
		public virtual string GetTelemetryId()
		{
			return this.m_telemetryId;
		}
		
		public virtual void SetTelemetryId(string value)
		{
			this.m_telemetryId = value;
		}
		
		/// <summary>
		/// The telemetry object is held by reference. OnRemovedFromStage writes the offer id, panel
		/// id and aisle into this same object before sending it.
		/// </summary>
		public virtual RxTelemetry_UIInfo GetTelemetryData()
		{
			return (RxTelemetry_UIInfo)this.m_telemetryData;
		}
		
		public virtual void SetTelemetryData(RxTelemetry_UIInfo value)
		{
			this.m_telemetryData = (RxTelemetry_UIInfo)value;
		}
		
		/// <summary>
		/// Always stores the offer and aisle, but fills labels only once the skin exists. A null
		/// offer or an empty item list hides the dialog and logs an error. If the item is not
		/// loaded or there are no currencies, nothing is filled and no error is raised. Only
		/// items[0] and currencies[0] are used.
		/// </summary>
		public virtual void SetOffer(RxStore_OfferInfo offer, string aisleName)
		{
			this.m_offer = offer;
			this.m_offerAisleName = aisleName;
			if (this.m_childrenCreated)
			{
				bool offerExists = this.m_offer != null;
				bool bLength;
				
				bLength = offerExists && this.m_offer.items != null && this.m_offer.items.length != 0;
				if (bLength)
				{
					RxInventory_ItemDescription itemDescription = ((RxInventory_ItemDescription)this.m_offer.items[0]);
					string itemName = itemDescription.summaryInfo.fullName;
					bool itemLoaded = RxInventoryUtils.IsItemLoaded(itemName);
					bool hasCurrency = this.m_offer.currencies != null;
					
					if (itemLoaded && hasCurrency && this.m_offer.currencies.length > 0)
					{
						RxStore_CurrencyInfo currencyInfo = ((RxStore_CurrencyInfo)this.m_offer.currencies[0]);
						// The savings are rounded up to a whole percent. For example, price 70 and
						// original 90 give (1 - 0.7778) * 100 = 22.2, so the result is 23. Price
						// 75 and original 100 give exactly 25.
						int savingsPercentage = PSConverter.ToInt(_root.Math.ceil((1 - (double)currencyInfo.price / (double)currencyInfo.originalPrice) * 100));
						
						// The panel telemetry id is built from the offer's own telemetry id.
						// OnRemovedFromStage reports it later.
						this.SetTelemetryId("itemOfferDialog-" + this.m_offer.telemetryId);
						RxItemRecord itemRecord = RxItemRecord.CreateFromObject(itemDescription);
						
						if (((RxEquipmentSlot)this.m_equipmentSlot) != null)
						{
							((RxEquipmentSlot)this.m_equipmentSlot).SetData(itemRecord);
							((RxEquipmentSlot)this.m_equipmentSlot).PlayShineAnimation();
						}
						
						if (((RxTextLabel)this.m_itemNameLabel) != null)
						{
							((RxTextLabel)this.m_itemNameLabel).text = RxInventoryUtils.GetItemDisplayName(itemRecord.GetBaseDefinition(), -1, false);
							((RxTextLabel)this.m_itemNameLabel).StyleForItemQuality(itemRecord.GetQuality());
						}
						
						if (((RxTextLabel)this.m_originalPriceLabel) != null)
						{
							((RxTextLabel)this.m_originalPriceLabel).SetLabelToFormattedInt(((int)(currencyInfo.originalPrice)), false);
						}
						
						// The shown price comes from GetPriceForPlayer rather than
						// currencyInfo.price. The savings, however, are computed from
						// currencyInfo.price.
						if (((RxTextLabel)this.m_priceLabel) != null)
						{
							((RxTextLabel)this.m_priceLabel).SetLabelToFormattedInt(RxPurchaseManager3D.GetPriceForPlayer(this.m_offer, currencyInfo), true);
						}
						
						if (((RxTextLabel)this.m_savingsLabel) != null)
						{
							((RxTextLabel)this.m_savingsLabel).SetLocaleId("label_savings_label", new _root.Array(((double)(currencyInfo.originalPrice)) - ((double)(currencyInfo.price)), savingsPercentage));
						}
						
						if (((RxTextLabel)this.m_descriptionLabel) != null)
						{
							string itemTypeLabel = RxInventoryUtils.GetLabelForItemType(itemRecord.GetBaseDefinition());
							this.SetText(((RxTextLabel)this.m_descriptionLabel), "dialog_message_weapon_item_offer", false, new _root.Array(_root.String.toLowerCase(itemTypeLabel), savingsPercentage));
						}
						
						if (((RxTextLabel)this.m_originalPriceLabelGold) != null)
						{
							((RxTextLabel)this.m_originalPriceLabelGold).SetLabelToFormattedInt(((int)(currencyInfo.originalPrice)), false);
						}
						
						if (((RxTextLabel)this.m_priceLabelGold) != null)
						{
							((RxTextLabel)this.m_priceLabelGold).SetLabelToFormattedInt(RxPurchaseManager3D.GetPriceForPlayer(this.m_offer, currencyInfo), true);
						}
						
						if (((RxTextLabel)this.m_savingsLabelGold) != null)
						{
							((RxTextLabel)this.m_savingsLabelGold).SetLocaleId("label_savings_label", new _root.Array(((double)(currencyInfo.originalPrice)) - ((double)(currencyInfo.price)), savingsPercentage));
						}
						
						// Currency 0 switches the three icons to the gold image and swaps the
						// normal price labels for the gold ones. Each swap happens only when all
						// three elements of that set exist.
						if (currencyInfo.currency == 0u)
						{
							if (((RxBitmap)this.m_priceIcon) != null && ((RxBitmap)this.m_originalPriceIcon) != null && ((RxBitmap)this.m_savingsIcon) != null)
							{
								string goldCurrencyUrl = RxItemPackageAsset.GetCurrencyImageUrl("gold", 1, false);
								((RxBitmap)this.m_savingsIcon).url = ((RxBitmap)this.m_originalPriceIcon).url = ((RxBitmap)this.m_priceIcon).url = goldCurrencyUrl;
							}
							
							if (((RxTextLabel)this.m_originalPriceLabelGold) != null && ((RxTextLabel)this.m_priceLabelGold) != null && ((RxTextLabel)this.m_savingsLabelGold) != null)
							{
								((RxTextLabel)this.m_savingsLabelGold).visible = ((RxTextLabel)this.m_priceLabelGold).visible = ((RxTextLabel)this.m_originalPriceLabelGold).visible = true;
							}
							
							if (((RxTextLabel)this.m_originalPriceLabel) != null && ((RxTextLabel)this.m_priceLabel) != null && ((RxTextLabel)this.m_savingsLabel) != null)
							{
								((RxTextLabel)this.m_savingsLabel).visible = ((RxTextLabel)this.m_priceLabel).visible = ((RxTextLabel)this.m_originalPriceLabel).visible = false;
							}
						}
					}
				}
				else
				{
					this.Hide(false);
					RxLog.Error("null offer sent to RxItemOfferDialog.");
				}
			}
		}
		
		/// <summary>
		/// Picks one of three paths. If inventory space is missing, it opens the capacity dialog
		/// and hides this panel while the inventory is open. If a launch parameter asks for
		/// confirmation, it opens a confirmation dialog that reports success to OnItemPurchased.
		/// Otherwise it requests the purchase directly. When RequestPurchase returns false, no
		/// state changes.
		/// </summary>
		private void OnBuyButtonClicked()
		{
			RxTelemetry_UIInfo telemetryData = new RxTelemetry_UIInfo();
			// Any non-zero needed capacity blocks the purchase.
			int neededCapacity = RxInventoryManager.CalculateCapacityNeededForItems(this.m_offer.items, false);
			
			if (neededCapacity != 0)
			{
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, neededCapacity, null, null);
				// This listener is weakly referenced. OnDialogShown removes it once the inventory
				// dialog appears.
				Rx3DDialogManager.instance.addEventListener("dialogShow", ((Action<RxUIEvent>)(this.OnDialogShown)), false, 0, true);
			}
			else if (RxLaunchParameters.GetBoolean("show_most_offer_confirmation_dialogs") || RxLaunchParameters.GetBoolean("show_item_offer_confirmation_dialog"))
			{
				// The confirmation path passes the dialog's stored telemetry data. The fresh
				// telemetryData object created above is used only by the direct purchase path.
				RxOfferDialog confirmationDialog = RxPurchaseManager3D.ShowBasicOfferDialog(this.m_offer, "store_confirm_dialog_title", "store_confirm_dialog_message", "button_label_buy_with_colon", true, (RxTelemetry_UIInfo)this.m_telemetryData, "mc/itemListDialog");
				confirmationDialog.SetTelemetryId(this.m_telemetryId);
				confirmationDialog.SetPurchaseResponseSuccessCallback(((Action)(OnItemPurchased)));
				
				if (this.m_autoEquipItem)
				{
					// Both purchase paths watch inventory updates when auto-equip is on, so the
					// bought items can be equipped once they arrive.
					RxUI.addEventListener("RxInventoryUpdated", ((Action<RxUIEvent>)(this.OnInventoryUpdated)));
				}
			}
			else if (RxPurchaseManager3D.RequestPurchase(this.m_offer, ((Action<RxStore, RxStore_PurchaseResponseMessage>)(OnStorePurchaseResponse)), telemetryData, false, null))
			{
				// Marking the purchase pending before UpdateBusyState shows the "purchasing"
				// label, hides the buy button and disables close until the response arrives.
				this.m_purchasePending = true;
				this.UpdateBusyState();
				if (this.m_autoEquipItem)
				{
					RxUI.addEventListener("RxInventoryUpdated", ((Action<RxUIEvent>)(this.OnInventoryUpdated)));
				}
			}
		}
		
		/// <summary>
		/// Reacts only to the dialog named "inventory". It hides this panel and stops listening,
		/// then waits for that dialog to leave the stage.
		/// </summary>
		private void OnDialogShown(RxUIEvent @event)
		{
			RxDialog dialog = @event.data as RxDialog;
			if (dialog != null && dialog.name == "inventory")
			{
				this.visible = false;
				Rx3DDialogManager.instance.removeEventListener("dialogShow", ((Action<RxUIEvent>)(this.OnDialogShown)), false);
				dialog.addEventListener("removedFromStage", ((Action<Event>)(this.OnInventoryPanelClosed)), false, 0, true);
			}
		}
		
		private void OnInventoryPanelClosed(Event @event)
		{
			dynamic target = @event.target;
			// The listener is removed from the event target, the inventory dialog, before this
			// panel is shown again.
			target.removeEventListener("removedFromStage", ((Action<Event>)(this.OnInventoryPanelClosed)));
			this.visible = true;
		}
		
		/// <summary>
		/// Both branches call Hide(true). The done button and the back key also route here, and
		/// subclasses may override it.
		/// </summary>
		protected virtual void OnCloseButtonClicked()
		{
			if (this.m_purchased)
			{
				this.Hide(true);
			}
			else
			{
				this.Hide(true);
			}
		}
		
		protected override bool OnBackKeyPressed()
		{
			this.OnCloseButtonClicked();
			return true;
		}
		
		private void OnConfirmationDialogClick(RxDialog dialog, int buttonIndex)
		{
			if (buttonIndex !=1)
			{
				this.Hide(true);
			}
		}
		
		/// <summary>
		/// Clears the pending flag first, so the busy state is dropped whatever the response. Only
		/// response 0 counts as success. On success, OnItemPurchased runs after UpdateBusyState, so
		/// its hiding of the buy button is the last change. On failure the buy button simply
		/// reappears.
		/// </summary>
		private void OnStorePurchaseResponse(RxStore storeFront, RxStore_PurchaseResponseMessage msg)
		{
			uint responseCode = msg.response;
			this.m_purchasePending = false;
			this.UpdateBusyState();
			if (responseCode == 0)
			{
				this.OnItemPurchased();
			}
		}
		
		/// <summary>
		/// Also reached from the confirmation dialog's success callback, which does not pass
		/// through OnStorePurchaseResponse.
		/// </summary>
		protected virtual void OnItemPurchased()
		{
			this.m_purchased = true;
			this.m_purchasePending = false;
			
			if (this.m_purchasedContainer != null)
			{
				this.m_purchasedContainer.visible = true;
				// The purchased stamp scales in from 3x to its normal size over 0.3 s. After a 1.5
				// s delay it fades to alpha 0 over 0.5 s.
				Tween.from(this.m_purchasedContainer, 0.3, _root.Object_fn.Object(new string[] { "scaleX", "scaleY", "ease" }, new object[] { 3, 3, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }));
				Tween.to(this.m_purchasedContainer, 0.5, _root.Object_fn.Object(new string[] { "delay", "alpha" }, new object[] { 1.5, 0 }));
			}
			
			if (((RxButton)this.m_buyButton) != null)
			{
				((RxButton)this.m_buyButton).visible = false;
			}
			
			if (((RxTextLabel)this.m_descriptionLabel) != null)
			{
				((RxTextLabel)this.m_descriptionLabel).visible = false;
			}
			
			if (((RxUI3DElement)this.m_descriptionContainer) != null)
			{
				((RxUI3DElement)this.m_descriptionContainer).visible = false;
			}
			
			if (((RxUI3DElement)this.m_priceGroup) != null)
			{
				((RxUI3DElement)this.m_priceGroup).visible = false;
			}
			
			if (((RxTextLabel)this.m_completeLabel) != null)
			{
				((RxTextLabel)this.m_completeLabel).visible = true;
				// A zero-length tween sets brightness and contrast to 2 at once. The next tween
				// eases them back to 1 over 0.5 s, giving a flash.
				Tween.to(((RxTextLabel)this.m_completeLabel), 0, _root.Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { _root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 2, 2 }) }));
				Tween.to(((RxTextLabel)this.m_completeLabel), 0.5, _root.Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { _root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), new Func<double, double, double, double, double>(engine.tween.easing.Cubic.easeOut) }));
			}
			
			if (((RxButton)this.m_doneButton) != null)
			{
				((RxButton)this.m_doneButton).visible = true;
			}
		}
		
		/// <summary>
		/// Ignores updates whose data is not the local player. The listener stays registered until
		/// items carrying this offer id appear. It then removes itself and equips each matching
		/// item with slot argument 0. This relies on m_offer being set.
		/// </summary>
		private void OnInventoryUpdated(RxUIEvent @event)
		{
			if (@event.data != (object)RxHeroLocal.FindPlayer())
			{
				return;
			}
			if (this.m_autoEquipItem)
			{
				RxEquipmentInventory localPlayerEquipmentInventory = ((RxEquipmentInventory)RxInventoryManager.GetLocalPlayerEquipmentInventory());
				
				RxInventory localPlayerInventory = ((RxInventory)RxInventoryManager.GetLocalPlayerInventory(0));
				
				if (localPlayerEquipmentInventory != null && localPlayerInventory != null)
				{
					Vector<uint> indices = localPlayerInventory.GetItemIndicesWithOfferId(this.m_offer.offerId);
					if (indices != null && indices.length > 0)
					{
						RxUI.removeEventListener("RxInventoryUpdated", ((Action<RxUIEvent>)(this.OnInventoryUpdated)));
						for (int i = 0; i < indices.length; i++)
						{
							int idx = (int)indices[i];
							RxItemRecord itemRecord = ((RxItemRecord)localPlayerInventory.GetItemAtIndex(idx));
							localPlayerEquipmentInventory.EquipItem(itemRecord, 0);
						}
					}
				}
			}
		}
		
		protected override void LayoutChildren()
		{
			if (this.m_itemNameLabel != null && this.m_equipmentSlot != null)
			{
				// Places the item name 15 units above the top of the equipment slot. For example,
				// a slot at y 200 and a label 30 high put the label at y 155.
				this.m_itemNameLabel.y = (this.m_equipmentSlot.y - this.m_itemNameLabel.height) - 15;
			}
			
			if (this.m_busyIndicator != null)
			{
				// Centers the indicator horizontally. For example, a panel 400 wide with a
				// 100-wide indicator gives x 150.
				this.m_busyIndicator.x = (int)((this.width - this.m_busyIndicator.width) * 0.5);
			}
		}
		
		/// <summary>
		/// The panel is busy only before a purchase has completed, while either a purchase or a
		/// store update is pending. The "purchasing" label appears only for a pending purchase. The
		/// buy button is hidden and the close button disabled while busy.
		/// </summary>
		protected virtual void UpdateBusyState()
		{
			bool busy = false;
			
			if (!this.m_purchased)
			{
				busy = (this.m_purchasePending || (bool)RxStore.instance.IsStoreUpdatePending());
			}
			else
			{
				busy = false;
			}
			if (busy)
			{
				if (this.m_busyIndicator != null)
				{
					this.m_busyIndicator.Start();
					this.m_busyIndicator.SetLabelId(this.m_purchasePending ? "label_purchasing" : "");
				}
			}
			else if (this.m_busyIndicator != null)
			{
				this.m_busyIndicator.Stop();
			}
			
			if (this.m_buyButton != null)
			{
				this.m_buyButton.visible = !busy;
			}
			
			if (((RxButton)this.m_closeButton) != null)
			{
				((RxButton)this.m_closeButton).enabled = !busy;
			}
		}
		
		/// <summary>
		/// Replays an offer that SetOffer stored before the skin existed.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (this.m_offer != null)
				{
					this.SetOffer(this.m_offer, this.m_offerAisleName);
				}
				if (this.name == "crossPromo")
				{
					// The panel named "crossPromo" tilts its price label by -19.7 degrees.
					this.m_priceLabel.rotation = -19.7;
				}
			}
		}
		
		protected virtual void OnStoreUpdateInitiated(Event @event)
		{
			this.UpdateBusyState();
		}
		
		protected virtual void OnStoreUpdated(Event @event)
		{
			this.UpdateBusyState();
		}
		
		/// <summary>
		/// Store updates are switched off while the panel is shown and switched back on in
		/// OnRemovedFromStage. The busy state still follows the update-initiated and updated
		/// events.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxStore.instance.SetUpdatesEnabled(false);
			RxStore.instance.addEventListener("RxStoreUpdateInitiated", ((Action<Event>)(this.OnStoreUpdateInitiated)));
			RxStore.instance.addEventListener("RxStoreUpdated", ((Action<Event>)(this.OnStoreUpdated)));
			this.UpdateBusyState();
		}
		
		/// <summary>
		/// Every listener this class may have added is removed here, including the inventory and
		/// dialog-show listeners. Show-offer telemetry is sent only when an offer was set. Store
		/// updates are re-enabled before the base removal runs.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			RxStore.instance.removeEventListener("RxStoreUpdateInitiated", ((Action<Event>)(this.OnStoreUpdateInitiated)));
			RxStore.instance.removeEventListener("RxStoreUpdated", ((Action<Event>)(this.OnStoreUpdated)));
			RxUI.removeEventListener("RxStoreRetrieved", ((Action<RxUIEvent>)(this.OnStoreReceived)));
			RxUI.removeEventListener("RxInventoryUpdated", ((Action<RxUIEvent>)(this.OnInventoryUpdated)));
			Rx3DDialogManager.instance.removeEventListener("dialogShow", ((Action<RxUIEvent>)(this.OnDialogShown)));
			
			if (this.m_offer != null)
			{
				RxTelemetry_UIInfo telemetryDataToSend;
				// The stored telemetry object is filled in place with the offer id, panel id and
				// aisle. Without one, a new object is built from the same values.
				if (this.m_telemetryData != null)
				{
					((RxTelemetry_UIInfo)this.m_telemetryData).offerId = this.m_offer.offerId;
					((RxTelemetry_UIInfo)this.m_telemetryData).panelId = this.GetTelemetryId();
					((RxTelemetry_UIInfo)this.m_telemetryData).aisleName = this.m_offerAisleName;
					telemetryDataToSend = (RxTelemetry_UIInfo)this.m_telemetryData;
				}
				else
				{
					telemetryDataToSend = (RxTelemetry_UIInfo)RxUITelemetry.CreateUITelemetryDataObject(null, this.GetTelemetryId(), null, null, this.m_offer.offerId, this.m_offerAisleName);
				}
				
				RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryDataToSend, this.GetTelemetryId());
			}
			RxStore.instance.SetUpdatesEnabled(true);
			base.OnRemovedFromStage();
		}
		
		/// <summary>
		/// Looks the offer up again by aisle and telemetry id, then refills the panel from the
		/// fresh copy. If the offer is gone and nothing was bought, the dialog hides and shows the
		/// store error for response 3.
		/// </summary>
		protected virtual void OnStoreReceived(RxUIEvent @event)
		{
			if (this.m_offer != null)
			{
				RxStore_OfferInfo refreshedOffer = RxStore.instance.GetOfferByAisleAndTelemetryId(this.m_offerAisleName, this.m_offer.telemetryId);
				
				if (refreshedOffer != null)
				{
					this.m_offer = refreshedOffer;
					this.SetOffer(this.m_offer, this.m_offerAisleName);
				}
				else if (!this.m_purchased)
				{
					this.Hide(false);
					RxPurchaseManager3D.ShowStoreErrorForResponse(3);
				}
			}
		}
		
		public virtual void SetTextOverrides(object overrides)
		{
			this.m_textOverrides = overrides;
		}
		
		/// <summary>
		/// A text override keyed by the label's name replaces textId. For example, overrides
		/// containing descriptionLabel: "x" make that label use "x". A null or empty result clears
		/// the label's locale id. Otherwise the HTML flag and the params are applied.
		/// </summary>
		public virtual void SetText(RxTextLabel textLabel, string textId, bool isHTML=false, _root.Array @params=null)
		{
			textId = PSConverter.ImplicitToString(((this.m_textOverrides != null && Dynamic.hasOwnProperty(this.m_textOverrides, textLabel.name)) ? (object)((dynamic)this.m_textOverrides)[textLabel.name] : textId));
			if (textId == null || textId.Length == 0)
			{
				textLabel.SetLocaleId(null);
			}
			else
			{
				textLabel.useHTMLText = isHTML;
				textLabel.SetLocaleId(textId, @params);
			}
		}
		
		protected RxStore_OfferInfo m_offer;
		protected string m_offerAisleName;
		protected bool m_purchased;
		protected object m_textOverrides;
		protected bool m_purchasePending;
		protected string m_telemetryId;
		protected RxTelemetry_UIInfo m_telemetryData;
		/// <summary>
		/// Auto-equip defaults to on. OnBuyButtonClicked and OnInventoryUpdated read this flag.
		/// </summary>
		protected bool m_autoEquipItem = true;
		protected string m_declineMessageTextId = "dialog_message_decline_special_offer";
		
		protected RxButton m_buyButton;
		protected RxButton m_doneButton;
		protected RxEquipmentSlot m_equipmentSlot;
		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_itemNameLabel;
		protected RxTextLabel m_rollOverLabel;
		protected RxTextLabel m_descriptionLabel;
		protected RxBitmap m_portrait;
		protected RxBusyIndicator m_busyIndicator;
		protected RxTextLabel m_purchasedLabel;
		protected RxUI3DElement m_purchasedContainer;
		protected RxTextLabel m_completeLabel;
		protected RxUI3DElement m_descriptionContainer;
		protected RxTextLabel m_originalPriceLabel;
		protected RxBitmap m_originalPriceIcon;
		protected RxTextLabel m_priceLabel;
		protected RxBitmap m_priceIcon;
		protected RxTextLabel m_savingsLabel;
		protected RxBitmap m_savingsIcon;
		protected RxTextLabel m_originalPriceTitle;
		protected RxTextLabel m_priceTitle;
		protected RxTextLabel m_priceSavingsTitle;
		protected RxUI3DElement m_priceGroup;
		protected RxTextLabel m_priceLabelGold;
		protected RxTextLabel m_originalPriceLabelGold;
		protected RxTextLabel m_savingsLabelGold;
	}
}
