/*
 * Shows a modal offer dialog for a cash bundle and runs its in-app purchase. SetBundleOffer picks
 * the offer id for the device's store. If the offer is already known, the dialog shows at once.
 * Otherwise it requests the offer, and OnOfferLoaded shows the dialog when the offer arrives.
 * UpdateDisplayState fills the labels, prices, item grid and images once skin parts exist and both
 * bundle and offer are set, and queues the dialog so Update can refresh the countdown. The buy
 * button first checks inventory capacity: if space is needed it opens the capacity dialog,
 * otherwise it starts the purchase behind a wait spinner that OnPurchaseComplete clears.
 */
using System;
using engine.core;
using engine.localization;
using engine.mobile;
using flash.events;
using game.inventory;
using game.localization;
using game.messages.inAppPurchasing;
using game.messages.store;
using game.messages.telemetry;
using game.store;
using game.telemetry;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.layouts;
using game.ui3d.store;

namespace game.ui3d.dialogs
{
	public class RxCashBundleOfferDialog : RxBundleOfferDialog
	{
		private RxUIElementContainer m_itemsGroup;
		
		private RxCashBundle m_bundle;
		
		private string m_offerId;
		
		private RxInAppPurchasingOffer m_iapOffer;
		
		private RxStore_OfferInfo m_storeoffer;
		
		private RxBitmap m_npcIcon;
		
		private RxTextLabel m_timeRemaining;
		
		private RxTextLabel m_savingsLabel;
		
		public RxCashBundleOfferDialog(string xflFileName = "bundle_offer", string xflSymbolName = null) : base(xflFileName, xflSymbolName)
		{
		}
		
		private RxTextLabel m_savingsTitle;
		
		private RxBitmap m_savingsBkg;
		
		private RxTextLabel m_offerPriceTitle;
		
		private RxTextLabel m_completeLabel;
		
		private double m_discountRate;
		
		private string m_promotionalBundles;

		/// <inheritdoc />
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "buyButton")
			{
				m_buyButton = element as RxButton;
				m_buyButton.SetLocaleId("dialog_bundleoffer_buynow");
				m_buyButton.SetCallback(new Action(OnBuyButtonClicked));
			}
			else if (name == "npc1")
			{
				m_npcIcon = element as RxBitmap;
			}
			else if (name == "itemsGroup")
			{
				m_itemsGroup = element as RxUIElementContainer;
				// The 10-pixel gap goes on whichever axis the skin's layout runs along.
				RxLayoutBase layout = m_itemsGroup.GetLayout();
				layout.align = "center";
				if (layout.IsVerticalLayout())
				{
					layout.SetVerticalGap(10);
				}
				else
				{
					layout.SetHorizontalGap(10);
				}
			}
			else if (name == "timeRemaining")
			{
				m_timeRemaining = element as RxTextLabel;
			}
			else if (name == "savingsLabel")
			{
				m_savingsLabel = element as RxTextLabel;
			}
			else if (name == "savingsTitle")
			{
				m_savingsTitle = element as RxTextLabel;
			}
			else if (name == "savingsBkg")
			{
				m_savingsBkg = element as RxBitmap;
			}
			else if (name == "origPriceTitle")
			{
				m_originalPriceTitle = element as RxTextLabel;
				m_originalPriceTitle.SetLocaleId("LABEL_REGULAR_PRICE");
			}
			else if (name == "offerPriceTitle")
			{
				m_offerPriceTitle = element as RxTextLabel;
				m_offerPriceTitle.SetLocaleId("LABEL_OFFER_PRICE");
			}
			else
			{
				// Any part name not matched above falls through to the base dialog's handler.
				base.OnSkinPartAdded(name, element);
			}
		}
		
		public virtual void SetBundleOffer(RxCashBundle bundle)
		{
			m_bundle = bundle;
			if (m_bundle != null)
			{
				// Samsung store builds use the bundle's Samsung offer id; every other store type
				// uses the other offer id.
				if (RxLaunchParameters.GetString("android_store_type") == "samsung")
				{
					m_offerId = m_bundle.mobileOfferSamsung;
				}
				else 
				{
					m_offerId = m_bundle.mobileOfferGP;
				}
				m_iapOffer = null;
				// A cached offer shows the dialog right away. Without one, the load is keyed by
				// the bundle id rather than the offer id, and the show telemetry is sent only on
				// the cached path.
				m_iapOffer = RxInAppPurchasing.instance.GetOffer(m_offerId);
				if (m_iapOffer == null)
				{
					_root.Vector<string> offers = new _root.Vector<string>(0u, false);
					offers.push(m_bundle.bundleId);
					RxInAppPurchasing.instance.LoadCashBundleOffers(offers, new Action<_root.Vector<RxInAppPurchasingOffer>>(OnOfferLoaded));
				}
				else
				{
					RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject2("cashBundleOffer_" + bundle.bundleId, null, null, null);
					RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryInfo, null);
					ShowModal(true, false, -1, false);
				}
			}
		}
		
		private void OnOfferLoaded(_root.Vector<RxInAppPurchasingOffer> offers)
		{
			// With a null or empty result the dialog is never shown; only the spinner is cleared.
			if (offers == null || offers.length < 1) 
			{
				RxLog.Warning("Paywall LoadCashBundle returned invalid list of offers", _root.Object_fn.Object(new string[] { "offers" }, new object[] { offers }));
				HideWaitSpinner();
				return;
			}
			
			//use this offer instead of the one already assigned
			m_iapOffer = offers[0];
			RxLog.Debug("Cash Bundle Offer", _root.Object_fn.Object(new string[] { "offer" }, new object[] { m_iapOffer }));
			ShowModal(true, false, -1, false);
			// Invalidating makes UpdateDisplayState run again now that m_iapOffer is set, since
			// earlier passes skipped filling while it was null.
			InvalidateDisplayState();
			HideWaitSpinner();
		}

		/// <inheritdoc />
		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			if (m_childrenCreated)
			{
				if (m_iapOffer != null && m_bundle != null)
				{
					// Queuing the dialog is what makes the UI call Update each frame for the
					// countdown.
					RxUI.AddElementToUpdateQueue(this);
					
					if (m_titleLabel != null)
					{
						SetText(m_titleLabel, m_bundle.bundleTitle);
					}
					
					if (m_descriptionLabel != null)
					{
						SetText(m_descriptionLabel, m_bundle.bundleDescription);
					}
					
					if (m_bundleIncludeLabel != null)
					{
						string tString = RxLocalizationManager.GetStringByName(m_bundle.bundleTitle);
						SetText(m_bundleIncludeLabel, "dialog_message_bundle_includes", false, _root.Array_fn.Array((object)new string[] { tString }));
					}
					
					// The store offer found here also feeds the inventory capacity check in
					// OnBuyButtonClicked; when no offer matches, that check needs no space.
					m_storeoffer = RxStore.instance.GetOfferByAisleAndTelemetryId("_special_cashbundle", m_bundle.bundleOfferId);
					if (m_storeoffer != null && m_storeoffer.items != null && m_storeoffer.items.length > 0) 
					{
						if (m_itemGrid != null)
						{
							m_itemGrid.SetDataProvider(new RxArrayCollection(m_storeoffer.items));
						}
					}
					
					if (m_savingsLabel != null)
					{
						// With a zero discount the savings label, title and background are all
						// hidden. The savings title and background are assumed to exist whenever
						// the label does.
						if (m_bundle.discountRate != 0)
						{
							m_savingsLabel.SetLocaleId("label_value_percent", _root.Array_fn.Array(new double[] { m_bundle.discountRate }));
							m_savingsLabel.visible = true;
						}
						else
						{
							m_savingsLabel.visible = false;
							m_savingsTitle.visible = false;
							m_savingsBkg.visible = false;
						}
					}
					
					if (m_originalPriceLabelGold != null)
					{
						double originalPrice = m_iapOffer.originalPrice;
						if (double.IsNaN(originalPrice))
						{
							// When the offer carries no original price, it is rebuilt from the
							// discounted price: a price of 4.99 at a 20 percent discount gives
							// 4.99 * 100 / 80 = 6.2375.
							originalPrice = m_iapOffer.price * 100 / (100 - m_bundle.discountRate);
						}
						
						if (m_bundle.discountRate != 0.0)
						{
							m_originalPriceLabelGold.text = m_iapOffer.formatGivenPrice(originalPrice);
							m_originalPriceLabelGold.visible = true;
						}
						else
						{
							m_originalPriceLabelGold.visible = false;
							m_originalPriceTitle.visible = false;
						}
					}
					
					if (m_priceLabelGold != null)
					{
						// A zero price shows the localized free label instead of a formatted
						// amount.
						if (m_iapOffer.price == 0) 
						{
							m_priceLabelGold.SetLocaleId("label_currency_free");
						}
						else
						{
							m_priceLabelGold.text = m_iapOffer.formattedPrice;
						}
						m_priceLabelGold.visible = true;
					}
					
					if (m_buyButton != null)
					{
						m_buyButton.SetLocaleId("dialog_bundleoffer_buynow");
					}
					
					// bundleImage is a comma-separated list: the first entry is the logo and the
					// second the NPC icon, so "a.png,b.png" sets both while "a.png" sets only the
					// logo.
					_root.Array images = _root.String.split(m_bundle.bundleImage, ",", int.MaxValue);
					
					if (m_logo != null && images.length > 0)
					{
						m_logo.url = images[0] as string;
					}
					
					if (m_npcIcon != null && images.length > 1)
					{
						m_npcIcon.url = images[1] as string;
					}
				}
			}
		}
		
		/// <inheritdoc />
		public override void Update(double deltaTime)
		{
			// The countdown shows only when the bundle id appears anywhere inside the
			// m_promotionalBundles string, since this is a substring match and not a list lookup;
			// otherwise the time label is hidden.
			if (m_bundle != null && m_promotionalBundles != null && _root.String.indexOf(m_promotionalBundles, m_bundle.bundleId, 0) != -1)
			{
				double now = RxDate.Now(true);
				double endDateSec = m_bundle.endDate;
				if (m_timeRemaining != null && endDateSec > 0) 
				{
					// endDate is in seconds, and a value of zero or less leaves the label
					// unchanged.
					m_timeRemaining.SetLocaleId("dialog_pvp_time_remaining", _root.Array_fn.Array((object)new string[] { RxLocalizedDate.GetDateString(endDateSec, now, 105, false) }));
				}
			}
			else
			{
				m_timeRemaining.visible = false;
			}
		}
		
		/// <inheritdoc />
		public override void SetText(RxTextLabel textLabel, string textId, bool isHTML = false, _root.Array @params = null)
		{
			// A null or empty id clears the label's text instead of looking up a string.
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
		
		protected virtual void CloseButtonClick()
		{
			OnCloseButtonClicked();
		}

		private void OnBuyButtonClicked()
		{
			if (m_iapOffer != null)
			{
				// Zero means the items fit, so the purchase goes ahead directly.
				int numInventoryNeeded = m_storeoffer != null ? RxInventoryManager.CalculateCapacityNeededForItems(m_storeoffer.items, false) : 0;
				
				if (numInventoryNeeded != 0)
				{
					RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, numInventoryNeeded);
					// The listener is registered as a weak reference. It waits for the inventory
					// dialog that the capacity flow opens, so this dialog can step aside while it
					// is up.
					Rx3DDialogManager.instance.addEventListener("dialogShow", new Action<RxUIEvent>(OnDialogShown), false, 0, true);
				}
				else
				{
					ShowWaitSpinner();
					RxInAppPurchasing.instance.Buy(m_iapOffer.offerId, new Action<uint>(OnPurchaseComplete));
					// The manager's in-progress flag is raised right after the purchase request is
					// made.
					RxCashBundleManager.instance.purchaseInProgress = true;
				}
			}
		}
		
		/// <summary>
		/// Used to listen for the event of the inventory dialog being opened by the
		/// add inventory dialog, which provides the reference needed to hide this
		/// dialog and show it again once the panel closes.
		/// </summary>
		private void OnDialogShown(RxUIEvent @event)
		{
			// Only the dialog named inventory matters. The listener is removed after the first
			// match, so later dialogs do not hide this one.
			RxDialog dialog = @event.data as RxDialog;
			if (dialog != null && dialog.name == "inventory")
			{
				visible = false;
				Rx3DDialogManager.instance.removeEventListener("dialogShow", new Action<RxUIEvent>(OnDialogShown), false);
				dialog.addEventListener("removedFromStage", new Action<Event>(OnInventoryPanelClosed), false, 0, true);
			}
		}
		
		private void OnInventoryPanelClosed(Event @event)
		{
			EventDispatcher target = @event.target as EventDispatcher;
			if (target != null)
			{
				// Removing the listener through the event target detaches it from the inventory
				// dialog that fired it, so a later inventory dialog will not restore this one
				// again.
				target.removeEventListener("removedFromStage", new Action<Event>(OnInventoryPanelClosed), false);
			}
			visible = true;
		}
	
		protected virtual void OnPurchaseComplete(uint status)
		{
			HideWaitSpinner();
			// The spinner is cleared for every status, but only success closes the dialog. Cancel
			// just logs, failures show an error popup and stay open, and any unlisted status does
			// nothing more.
			switch (status)
			{
				case 0:
					// Purchased successfully
					Hide(false);
					break;
				case 4:
					// User canceled
					RxInAppPurchasing.Log("In App Purchase Canceled");
					break;
				case 1:
					// Transaction failed
					RxInAppPurchaseDialog.ShowErrorPopup("iap_error_message");
					RxInAppPurchasing.Log("In App Purchase Failed");
					break;
				case 2:
					// Market unavailable
					RxInAppPurchaseDialog.ShowErrorPopup("iap_disabled_message");
					RxInAppPurchasing.Log("In App Purchase Failed - Unavailable");
					break;
				case 3:
					// Invalid offer
					RxInAppPurchaseDialog.ShowErrorPopup("iap_error_message");
					RxInAppPurchasing.Log("In App Purchase Failed - No Such Offer");
					break;
			}
		}
		
		private void ShowWaitSpinner()
		{
			if (m_buyButton != null)
			{
				m_buyButton.enabled = false;
			}
				
			if (m_busyIndicator != null)
			{
				m_busyIndicator.visible = true;
				m_busyIndicator.Start();
			}
		}
		
		private void HideWaitSpinner()
		{
			if (m_buyButton != null)
			{
				m_buyButton.enabled = true;
			}
			
			if (m_busyIndicator != null)
			{
				m_busyIndicator.visible = false;
				m_busyIndicator.Stop();
			}
		}
		
		/// <inheritdoc />
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Each time the dialog reaches the stage, a paywall event is sent carrying whether
			// in-app purchasing is disabled.
			RxStore.instance.SendPaywallEventMessage(1u, RxInAppPurchasing.instance.IsDisabled());
		}
		
		/// <inheritdoc />
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			if (m_logo != null)
			{
				// Clearing the logo URL on removal lets the next bundle shown in this dialog load
				// its own image.
				m_logo.SetUrl(null);
			}
		}
	}
}
