/*
 * Shows one store offer in a skinned 3D panel and runs its purchase from button press to close.
 * Skin parts arrive through OnSkinPartAdded, and setters called before the children exist queue
 * themselves with AddInternalInitCallback. Once the children exist, SetOffer fills the item slot,
 * the name and price labels, the offer list and the confirm button that matches the offer's first
 * currency. A buy click either runs a caller-supplied callback or requests the purchase, marks it
 * pending and shows the busy indicator until OnStorePurchaseResponse passes the result to
 * HandlePurchaseResult. While on stage the panel listens to store and currency events, pauses
 * store updates and re-resolves its offer whenever the store refreshes.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using _root;
using engine.core;
using engine.resource;
using engine.sound;
using engine.tween;
using game.actor;
using game.core;
using game.events;
using game.inventory;
using game.network;
using game.ui;
using game.ui.data;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.layouts;
using game.ui3d.store;
using game.messages.store;
using game.store;
using game.telemetry;
using game.messages;
using game.messages.telemetry;
using game.messages.inventory;
using flash.display;
using flash.events;
using game.ui3d.events;
using game.ui3d;
using Array = _root.Array;

namespace game.ui3d.dialogs
{
	/// <summary>
	/// The m_ fields below are filled by skin part name, so any of them stays null when the symbol
	/// lacks that part; most uses check for null first.
	/// </summary>
	public class RxOfferDialog : RxPanel
	{
		protected RxButton m_confirmButton;
		protected RxButton m_confirmButtonGold;
		protected RxEquipmentSlot m_itemSlot;
		protected RxTextLabel m_titleField;
		protected RxTextLabel m_messageField;
		protected RxTextLabel m_itemNameLabel;
		protected RxBusyIndicator m_busyIndicator;
		protected RxTextLabel m_purchasedLabel;
		protected RxTextLabel m_originalPriceLabel;
		protected RxTextLabel m_priceLabel;
		protected RxTextLabel m_savingsLabel;
		protected RxCurrencyDisplay m_goldCurrencyDisplay;
		protected RxCurrencyDisplay m_gemCurrencyDisplay;
		protected RxButton m_showInventoryButton;
		protected RxUIElementContainer m_contentGroup;
		protected new RxBitmap m_background;
		protected RxUI3DElement m_footer;
		protected RxDataGrid m_offerList;
		protected RxTextLabel m_infoField;
		/// <summary>
		/// Defaults to true, so the offer list and info hint show unless SetOfferListVisible turns
		/// them off. It is read when those parts are added and again in SetOffer.
		/// </summary>
		protected bool m_offerListVisible = true;
		protected RxStore_OfferInfo m_offer;
		/// <summary>
		/// Holds the offer that the last SetOffer with a different telemetry id replaced. It is
		/// read only to be logged when a buy click finds no current offer.
		/// </summary>
		protected RxStore_OfferInfo m_prevOffer;
		protected RxItemRecord m_itemRecord;
		/// <summary>
		/// Aisle name looked up in SetOffer. OnStoreReceived uses it with the telemetry id to find
		/// the refreshed offer, and error logs include it.
		/// </summary>
		protected string m_offerAisleName;
		protected bool m_purchased;
		/// <summary>
		/// True from an accepted purchase request until HandlePurchaseResult. While set, the close
		/// button stays disabled and store-update busy states do not replace the purchase state.
		/// </summary>
		protected bool m_purchasePending;
		protected bool m_autoEquipItem;
		protected string m_buttonLabelIdOverride;
		protected Array m_buttonLabelIdOverrideParams;
		protected bool m_autoUseItem;
		protected RxCallback m_useItemCallback;
		protected RxCallback m_purchaseResponseSuccessCallback;
		protected Delegate m_closeButtonCallback;
		/// <summary>
		/// Extra background height beyond the content. LayoutChildren adds it to the background
		/// height and subtracts it again from the measured height.
		/// </summary>
		protected int m_backgroundHeightPadding;
		/// <summary>
		/// Optional function, applied with m_offerRefreshFunctionParams after a store update, that
		/// returns the replacement offer.
		/// </summary>
		protected Delegate m_offerRefreshFunction;
		protected Array m_offerRefreshFunctionParams;
		protected Delegate m_requestPurchaseCallback;
		/// <summary>
		/// Set once SendTelemetryInfo sends. It lets OnStoreReceived send the show event that was
		/// skipped while a store update was pending.
		/// </summary>
		protected bool m_telemetryEventSent;
		protected Delegate m_buyButtonCallback;
		protected object m_buyButtonParams;
		protected string m_telemetryId;
		protected RxTelemetry_UIInfo m_telemetryData;
		protected int m_contentGroupBottomPadding = 3;
		/// <summary>
		/// True while the purchased label animates, so ToggleBusyState does not bring the confirm
		/// button back before the dialog hides.
		/// </summary>
		private bool m_hideInProgress;

		public RxOfferDialog (
			string xflFileName = "purchase_dialogs",
			string xflSymbolName = "mc/singleOfferDialog",
			bool preloadBitmap = (bool)true, 
			int backgroundPadding = (int)0) : base(xflFileName, xflSymbolName, preloadBitmap, (uint)0)
		{
			// Padding is only stored here; LayoutChildren applies it.
			m_backgroundHeightPadding = backgroundPadding;
		}
		
		/// <summary>
		/// Called once per skin part with its symbol name. Parts with names not listed here are
		/// ignored.
		/// </summary>
		override protected void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			if (name == "confirmButton")
			{
				m_confirmButton = element as RxButton;
				// Both confirm buttons share the buy handler and start hidden. SetOffer later
				// shows only the one GetConfirmButton picks for the offer's currency.
				m_confirmButton.SetCallback(new Action(OnBuyButtonClicked), null);
				(m_confirmButton).visible = false;
			}
			if (name == "confirmButtonGold")
			{
				m_confirmButtonGold = element as RxButton;
				m_confirmButtonGold.SetCallback(new Action(OnBuyButtonClicked), null);
				(m_confirmButtonGold).visible = false;
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked), null);
			}
			else if (name == "itemSlot")
			{
				m_itemSlot = element as RxEquipmentSlot;
				m_itemSlot.ConfigureFlags((uint)49708);
				m_itemSlot.SetUseLargeItemIcons((bool)true);
				m_itemSlot.SetTooltipPlacement("right");
				m_itemSlot.SetAutoLayout((bool)true);
			}
			else if (name == "itemNameLabel")
			{
				m_itemNameLabel = element as RxTextLabel;
				(m_itemNameLabel).visible = false;
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
			}
			else if (name == "messageField")
			{
				m_messageField = element as RxTextLabel;
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
				// The busy indicator and both currency displays are set not to count toward the
				// panel's bounds.
				m_busyIndicator.includeInBounds = (bool)false;
			}
			else if (name == "purchasedLabel")
			{
				m_purchasedLabel = element as RxTextLabel;
				m_purchasedLabel.SetLocaleId("label_purchased_uppercase", null, false);
			}

			else if (name == "originalPriceLabel")
			{
				m_originalPriceLabel = element as RxTextLabel;
				// The original price is drawn struck through. SetOffer shows it next to the
				// reduced price only when there is a discount.
				m_originalPriceLabel.ToggleStrikethrough((bool)true, (uint)0xFF0000, (double)2);
			}
			else if (name == "priceLabel")
			{
				m_priceLabel = element as RxTextLabel;
			}
			else if (name == "savingsLabel")
			{
				m_savingsLabel = element as RxTextLabel;
			}
			else if (name == "goldCurrencyDisplay")
			{
				m_goldCurrencyDisplay = element as RxCurrencyDisplay;
				m_goldCurrencyDisplay.SetCurrencyItemName("gold");
				m_goldCurrencyDisplay.includeInBounds = (bool)false;
			}
			else if (name == "gemCurrencyDisplay")
			{
				m_gemCurrencyDisplay = element as RxCurrencyDisplay;
				m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
				m_gemCurrencyDisplay.includeInBounds = (bool)false;
			}
			else if (name == "showInventoryButton")
			{
				m_showInventoryButton = element as RxButton;
				(m_showInventoryButton).visible = false;
				m_showInventoryButton.SetCallback(new Action<RxOfferDialog>(OnShowInventoryButtonClicked), null);
			}
			else if (name == "contentGroup")
			{
				m_contentGroup = element as RxUIElementContainer;
				// Content is centred, with a gap of 10 between children along whichever axis the
				// layout stacks.
				RxLayoutBase layout = m_contentGroup.GetLayout();

				layout.align = "center";
				if (layout.IsVerticalLayout())

				{
					layout.SetVerticalGap((int)10);
				}
				else
				{
					layout.SetHorizontalGap((int)10);
				}
			}
			else if (name == "background")
			{
				m_background = element as RxBitmap;
			}
			else if (name == "footer")
			{
				m_footer = element;
			}
			else if (name == "offerList")
			{
				m_offerList = element as RxDataGrid;
				m_offerList.GetLayout().SetSizeToContent((bool)true);
				// The listener is weakly referenced (last argument true). Every slot the grid
				// creates passes through OnOfferItemSlotAdded.
				m_offerList.addEventListener("childAdded", new Action<RxDataGridEvent>(OnOfferItemSlotAdded), false, 0, true);
				m_offerList.visible = m_offerListVisible;
			}
			else if (name == "infoField")
			{
				m_infoField = element as RxTextLabel;
				// The tap hint shows only on mobile targets and only while the offer list is
				// visible, the same rule SetOfferListVisible applies.
				m_infoField.visible = RxTarget.IsMobile() && m_offerListVisible;
				m_infoField.SetLocaleId("tap_for_more_info", null, false);
			}
		}

		/// <summary>
		/// When set, OnBuyButtonClicked invokes this with the dialog, plus the params if they are
		/// non-null, instead of starting a purchase itself.
		/// </summary>
		virtual public void SetBuyButtonCallback (Delegate callback, object @params = null)
		{
			m_buyButtonCallback = callback;
			m_buyButtonParams = @params;
		}

		virtual public string GetTelemetryId ()
		{
			return m_telemetryId;
		}

		virtual public void SetTelemetryId (string value)
		{
			m_telemetryId = value;
		}

		virtual public RxTelemetry_UIInfo GetTelemetryData ()
		{
			return m_telemetryData;
		}

		virtual public void SetTelemetryData (RxTelemetry_UIInfo value)
		{
			m_telemetryData = value;
		}

		/// <summary>
		/// Works before or after the parts exist: the flag is applied here if they are present,
		/// otherwise when they are added.
		/// </summary>
		virtual public void SetOfferListVisible (bool offerListVisible)
		{
			m_offerListVisible = offerListVisible;
			if (null != m_offerList)
			{
				m_offerList.visible = m_offerListVisible;
			}
			if (null != m_infoField)
			{
				m_infoField.visible = RxTarget.IsMobile() && m_offerListVisible;
			}
		}
		/// <summary>
		/// Offer and currency state are shown only when creation succeeded; on failure the dialog
		/// stays unfilled.
		/// </summary>
		override protected void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				InitializeDialog();
			}
		}

		virtual protected void InitializeDialog ()
		{
			// Re-applies whatever offer was stored before the children existed. Passing nulls here
			// clears any item record and refresh function given earlier.
			SetOffer(m_offer, null, null, null);
			// Binds both currency displays to the local hero, just as a CurrencyUpdated event
			// would.
			OnCurrencyUpdated(null);
		}

		virtual public RxStore_OfferInfo GetOffer()
		{
			return m_offer;
		}

		virtual public void SetOffer (RxStore_OfferInfo offer, RxItemRecord itemRecord = (RxItemRecord)null, Delegate offerRefreshFunction = null, Array offerRefreshParams = null)
		{
			// The warning is opt-in through the warnClearOfferDialog launch parameter and fires
			// only when an existing offer is being cleared.
			if (null != m_offer && null == offer && 0 != RxLaunchParameters.GetInt("warnClearOfferDialog"))
			{
				RxLog.Warning("clear offer info", Object_fn.Object(new string[]{ "currentOfferBaseTelemetryId", "currentOfferTelemetryId" }, new object[]{ m_offer.baseTelemetryId, m_offer.telemetryId }));
			}
			// A change means going from no offer to one, or to an offer with a different telemetry
			// id. Going from "a" to "b" counts, but reapplying "a" does not, so refreshing the
			// same offer sends no new telemetry.
			bool telemetryChanged = (null == m_offer && null != offer) || (null != m_offer && m_offer.telemetryId != offer.telemetryId);
			if (telemetryChanged && null != m_offer)
			{
				m_prevOffer = m_offer;
			}
			m_offer = offer;
			m_itemRecord = itemRecord;
			m_offerRefreshFunction = offerRefreshFunction;
			m_offerRefreshFunctionParams = offerRefreshParams;
			if (null != m_offer)
			{
				// If the new offer has no aisle, the previous aisle name is kept.
				RxStore_AisleInfo aisle = RxStore.instance.GetAisleForOffer(offer);
				if (null != aisle)
				{
					m_offerAisleName = aisle.name;
				}
				if (null != m_telemetryData)
				{
					m_telemetryData.offerId = offer.offerId;
				}
			}
			// Before the children exist, the whole call is queued with the same arguments. The
			// fields above are set in either case.
			if (m_childrenCreated)
			{
				// Telemetry goes out only while the panel is on stage; otherwise OnAddedToStage
				// sends it.
				if (null != stage)
				{
					if (telemetryChanged)
					{
						SendTelemetryInfo();
					}
				}
				if (null != m_itemNameLabel)
				{
					(m_itemNameLabel).visible = (bool)(null != m_offer && m_offer.items.length > 0);
				}
				if (null != m_purchasedLabel)
				{
					(m_purchasedLabel).visible = ItemPurchased();
				}
				if (null != m_offer)
				{
					if (null != m_offer.items && m_offer.items.length > 0)
					{
						// Only the first item drives the name label, slot, quality and the later
						// purchased-item lookup. Further items appear only in the offer list.
						RxInventory_ItemDescription itemDescription = m_offer.items[0];
						string itemName = itemDescription.summaryInfo.fullName;
						RxStore_CurrencyInfo currencyInfo = null;
						string quality = RxInventoryUtils.GetQualityForItem(itemName, (bool)true);
						if (null != m_itemNameLabel)
						{
							// A single item shows its display name with quantity, styled by
							// quality. A bundle shows the offer's display text, or hides the label
							// when it has none.
							if (1 == m_offer.items.length)
							{
								m_itemNameLabel.SetText(RxInventoryUtils.GetItemDisplayName(itemName, (int)itemDescription.dynamicInfo.quantity));

								m_itemNameLabel.StyleForItemQuality(quality);
							}
							else 
							{
								if (null != offer.offerDisplayId && offer.offerDisplayId.Length > 0)
								{
									m_itemNameLabel.SetColorFromRGB(   16766061  );
									m_itemNameLabel.SetLocaleId(offer.offerDisplayId, null, false);
									
								}
								else
								{
									(m_itemNameLabel).visible = false;
								}
							}
						}
						// Only the first currency entry is priced, and it alone drives the confirm
						// button.
						if (null != m_offer.currencies && m_offer.currencies.length > 0)
						{
							currencyInfo = m_offer.currencies[0];
						}
						if (null != currencyInfo)
						{
							if (null == itemName || 0 == itemName.Length)
							{
								RxLog.Info("Offer dialog is displaying an offer with an invalid item");
							}
							// The slot and price labels wait until the item data is loaded; the
							// button and list below are updated regardless.
							if (RxInventoryUtils.IsItemLoaded(itemName))
							{
								// Discount is the percent off, rounded up. A price of 75 against
								// 100 gives ceil(25) = 25 and 80 against 100 gives 20. Equal
								// prices give 0, which hides all three price labels.
								int discount = PlayScript.DynamicRuntime.PSConverter.ToInt(_root.Math.ceil((1 - ((double)currencyInfo.price / (double)currencyInfo.originalPrice)) * 100));
								if (null != m_itemSlot)
								{
									if (null == m_itemRecord)
									{
										// A record passed to SetOffer is used as is; otherwise one
										// is built from the first item description and kept for
										// later refreshes.
										m_itemRecord = RxItemRecord.CreateFromObject(itemDescription);
									}
									m_itemSlot.SetData(m_itemRecord);
								}
								if (null != m_originalPriceLabel)
								{
									(m_originalPriceLabel).visible = 0 < discount;
									m_originalPriceLabel.SetLabelToFormattedInt(   (int)currencyInfo.originalPrice  , false, -1);
									
								}
								if (null != m_priceLabel)
								{
									(m_priceLabel).visible = 0 < discount;
									m_priceLabel.SetLabelToFormattedInt(RxPurchaseManager3D.GetPriceForPlayer(m_offer, currencyInfo), true, -1);
								}
								if (null != m_savingsLabel)
								{
									(m_savingsLabel).visible = 0 < discount;
									// The savings text gets the absolute saving and the percent,
									// for example 25 and 25 for a price of 75 against 100.
									m_savingsLabel.SetLocaleId("label_savings_label", Array_fn.Array((double)currencyInfo.originalPrice - (double)currencyInfo.price, discount), false);
									
								}
							}
						}
						if (null != currencyInfo)
						{
							// Both buttons are hidden first, so after a currency change only the
							// matching button shows.
							if (null != m_confirmButton)
							{
								(m_confirmButton).visible = false;
							}
							if (null != m_confirmButtonGold)
							{
								(m_confirmButtonGold).visible = false;
							}
							RxButton button = GetConfirmButton();
							if (null != button)
							{
								(button).visible = true;
								// Label priority: an override from SetButtonLabelId first, then
								// the buy-with-colon label for a positive price, else the plain
								// buy label for free offers.
								if (!string.IsNullOrEmpty(m_buttonLabelIdOverride))
								{
									button.SetLocaleId(m_buttonLabelIdOverride, m_buttonLabelIdOverrideParams);
								}
								else if (currencyInfo.price > 0)
								{
									button.SetLocaleId("button_label_buy_with_colon", null);
								}
								else
								{
									button.SetLocaleId("LABEL_BUY", null);
								}
								button.SetPriceValueToOffer(m_offer, false);
							}
						}
						if (null != m_offerList && m_offerListVisible)
						{
							// A special chest offer lists the chest itself rather than its
							// contents; its items go to the chest-open dialog after purchase.
							if (null != m_offer.originalOfferItem && engine.core.RxString.BeginsWith(m_offer.originalOfferItem, "special_chest"))
							{
								m_offerList.SetDataProvider(new RxArrayCollection(Array_fn.Array(RxItemRecord.CreateFromObject(m_offer.originalOfferItem))), null, null);
							}
							else
							{
								m_offerList.SetDataProvider(new RxArrayCollection(m_offer.items), null, null);
							}
						}
					}
					else
					{
						// An offer with no items closes the dialog and logs an error.
						Hide(false);
						RxLog.Error("null offer sent to RxOfferDialog.", null);
					}
				}
			}
			else
			{
				AddInternalInitCallback(new Action<RxStore_OfferInfo, RxItemRecord, Delegate, Array>(SetOffer), Support.CreateArgumentsArray(new Action<RxStore_OfferInfo, RxItemRecord, Delegate, Array>(SetOffer), new object[]{offer, itemRecord, offerRefreshFunction, offerRefreshParams}));
			}
		}

		/// <summary>
		/// Currency 0 selects the gold button and 1 the other one. No offer, no currency entry or
		/// any other value falls back to m_confirmButton.
		/// </summary>
		virtual protected RxButton GetConfirmButton()
		{
			RxButton button = m_confirmButton;
			if (null != m_offer && null != m_offer.currencies && m_offer.currencies.length > 0)
			{
				RxStore_CurrencyInfo currencyInfo = m_offer.currencies[0];
				if (null != currencyInfo)
				{
					switch (currencyInfo.currency)
					{
					case 0:
					{
						button = m_confirmButtonGold;
						break;
					}
					case 1:
					{
						button = m_confirmButton;
						break;
					}
					}
				}
			}
			return button;
		}

		virtual public void SetPurchaseRequestCallback(Delegate callback)
		{
			m_requestPurchaseCallback = callback;
		}

		virtual public void SetPurchaseResponseSuccessCallback(Delegate callback)
		{
			// Wrapped here; HandlePurchaseResult invokes it on the first success and then drops
			// it.
			m_purchaseResponseSuccessCallback = new RxCallback(callback);
		}

		virtual protected void OnOfferItemSlotAdded(RxDataGridEvent @event)
		{
			RxEquipmentSlot slot = @event.child as RxEquipmentSlot;
			if (null != slot)
			{
				// Slots in the offer list get their own flag set and the same right-side tooltip
				// as the main slot.
				slot.ConfigureFlags((uint)17196);
				slot.SetTooltipPlacement("right");
			}
		}
		virtual public void SetBuyGoldButtonEnabled (bool value)
		{
			if (m_childrenCreated)
			{
				if (null != m_goldCurrencyDisplay)
				{
					m_goldCurrencyDisplay.SetCanPurchase(value);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool>(SetBuyGoldButtonEnabled), Array_fn.Array(value));
			}
		}

		virtual public void SetBuyPlatinumButtonEnabled (bool value)
		{
			if (m_childrenCreated)
			{
				if (null != m_gemCurrencyDisplay)
				{
					m_gemCurrencyDisplay.SetCanPurchase((bool)false);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool>(SetBuyPlatinumButtonEnabled), Array_fn.Array(value));
			}
		}

		virtual public void SetTitleId (string titleId, Array titleParams = null)
		{
			// Arguments are packed before the check, so a queued call replays exactly as given.
			Array internalCallbackArguments = Support.CreateArgumentsArray(new Action<string, Array>(SetTitleId), new object[]{titleId, titleParams });
			if (m_childrenCreated)
			{
				if (null != m_titleField)
				{
					m_titleField.SetLocaleId(titleId, titleParams);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, Array>(SetTitleId), internalCallbackArguments);
			}
		}

		virtual public void SetMessageId (string messageId, Array messageParams = null)
		{
			Array internalCallbackArguments = Support.CreateArgumentsArray(new Action<string, Array>(SetMessageId), new object[]{messageId, messageParams });
			if (m_childrenCreated)
			{
				if (null != m_messageField)
				{
					m_messageField.SetLocaleId(messageId, messageParams);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, Array>(SetMessageId), internalCallbackArguments);
			}
		}

		virtual public void SetButtonLabelId (string labelId, Array @params = null)
		{
			// The override is stored so SetOffer reapplies it whenever the offer changes.
			m_buttonLabelIdOverride = labelId;
			m_buttonLabelIdOverrideParams = @params;
			if (m_childrenCreated)
			{
				RxButton button = GetConfirmButton();
				if (null != button)
				{
					button.SetLocaleId(m_buttonLabelIdOverride, m_buttonLabelIdOverrideParams);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, Array>(SetButtonLabelId), Array_fn.Array((object)labelId, (object)@params));
			}
		}

		virtual public void SetShowInventoryButtonVisible (bool value)
		{
			if (m_childrenCreated)
			{
				if (null != m_showInventoryButton)
				{
					(m_showInventoryButton).visible = value;
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool>(SetShowInventoryButtonVisible), Array_fn.Array(value));
			}
		}

		virtual public void SetAutoUseItem (bool autoUse)
		{
			m_autoUseItem = autoUse;
		}

		virtual public bool ItemPurchased ()
		{
			return m_purchased;
		}

		/// <summary>
		/// Checks in order: custom buy callback, missing offer, the buy-gems placeholder offer, the
		/// revive placeholder offer, then a normal purchase.
		/// </summary>
		private void OnBuyButtonClicked ()
		{
			if (null == RxStore.instance)
			{
				RxLog.Error("store is null", Object_fn.Object(new string[]{ "telemetryId", "aisle" }, new object[]{ m_telemetryId, m_offerAisleName }));
			}
			if (null != m_buyButtonCallback)
			{
				if (null != m_buyButtonParams)
				{
					m_buyButtonCallback.DynamicInvoke(this, m_buyButtonParams);
				}
				else
				{
					m_buyButtonCallback.DynamicInvoke(this);
				}
			}
			else if (null == m_offer)
			{
				RxLog.Error("offer is null", Object_fn.Object(new string[]{ "telemetryData", "prevOfferTelemetryId", "prevOfferBaseTelemetryId", "telemetryId", "aisle" }, new object[]{ (null == m_telemetryData ? "none" : (object)m_telemetryData), (null == m_prevOffer ? "none" : m_prevOffer.telemetryId), (null == m_prevOffer ? "none" : m_prevOffer.baseTelemetryId), m_telemetryId, m_offerAisleName }));
			}
			else if (m_offer == RxStore.instance.GetTempBuyGemsOffer())
			{
				// The buy-gems placeholder marks itself purchased, opens the paywall and closes
				// the dialog at once.
				m_purchased = (bool)true;
				RxPurchaseManager3D.ShowPaywall();
				OnPurchaseAnimationComplete();
			}
			else if (m_offer == RxStore.instance.GetTempBuyReviveOffer())
			{
				m_purchased = (bool)true;
				// The revive placeholder closes the dialog only when the revive request is
				// accepted.
				if (RxStore.instance.RequestRevivePurchase(m_telemetryData, null))
				{
					Hide(false);
				}
			}
			else
			{
				// A non-zero result means the bag lacks room. The capacity dialog is shown
				// instead, with its show-inventory button on, and no purchase is requested.
				int bagSpaceNeeded = RxInventoryManager.CalculateCapacityNeededForItems(m_offer.items);
				if (0 != bagSpaceNeeded)
				{
					RxOfferDialog dialog = RxPurchaseManager3D.ShowAddInventoryCapacityDialog((bool)true, bagSpaceNeeded) as RxOfferDialog;
					if (null != dialog)
					{
						dialog.SetShowInventoryButtonVisible((bool)true);
					}
				}
				else
				{
					bool purchaseRequested = (bool)false;
					if (null != m_requestPurchaseCallback)
					{
						// A custom request callback must return a truthy value for the request to
						// count.
						purchaseRequested = PlayScript.DynamicRuntime.PSConverter.ToBoolean(m_requestPurchaseCallback.DynamicInvoke(this));
					}
					else
					{
						purchaseRequested = RxPurchaseManager3D.RequestPurchase(m_offer, new Action<RxStore, RxStore_PurchaseResponseMessage>(OnStorePurchaseResponse), m_telemetryData);
					}
					// A refused request leaves the dialog idle with its button still usable.
					if (purchaseRequested)
					{
						m_purchasePending = (bool)true;
						ToggleBusyState((bool)true, null);
						if (m_autoEquipItem)
						{
							// Auto-equip listens for inventory updates until OnInventoryUpdated
							// finds the purchased items.
							RxUI.addEventListener("RxInventoryUpdated", new Action<RxUIEvent>(OnInventoryUpdated));
						}
					}
				}
			}
		}

		private void OnShowInventoryButtonClicked (RxOfferDialog dialog)
		{
			Hide((bool)false);
			// Closes this offer and opens the inventory panel on its items view.
			Rx3DDialogManager.instance.ShowGamePanel("inventory", "items", null, (int)9, (bool)true);
		}

		virtual protected void OnBuyGoldButtonClicked ()
		{
			RxPurchaseManager3D.ShowBuyGoldDialog((bool)false);
		}

		virtual protected void OnBuyPlatinumButtonClicked ()
		{
			RxPurchaseManager3D.ShowBuyPlatinumDialog((bool)false);
		}

		private void OnCloseButtonClicked ()
		{
			Hide((bool)false);
			if (null != m_closeButtonCallback)
			{
				// The close callback runs after the hide has started.
				m_closeButtonCallback.DynamicInvoke();
			}
		}

		virtual public void SetCloseButtonCallback (Delegate callback)
		{
			m_closeButtonCallback = callback;
		}

		private void OnConfirmationDialogClick (RxDialog dialog, int buttonIndex)
		{
			// Any button other than index 0 hides the dialog with the true flag.
			if (buttonIndex != 0)
			{
				Hide((bool)true);
			}
		}

		virtual protected bool IsOfferIdValid (string offerId)
		{
			return null != m_offer && offerId == m_offer.offerId;
		}

		virtual protected void OnStorePurchaseResponse (RxStore storeFront, RxStore_PurchaseResponseMessage msg)
		{
			// Responses for any other offer id, or arriving when no offer is set, are dropped.
			if (false == IsOfferIdValid(msg.offerId))
			{
				return;
			}
			HandlePurchaseResult(msg.offerId, msg.response);
		}

		virtual public void HandlePurchaseResult (string offerId, uint response, bool animate = true)
		{
			// Every response ends the pending state, which lets the next ToggleBusyState re-enable
			// the close button.
			m_purchasePending = (bool)false;
			switch (response)
			{
			// 0 is the success code.
			case 0:
			{
				bool needsAnimation = animate;
				m_purchased = (bool)true;
				if (null != m_purchaseResponseSuccessCallback)
				{
					m_purchaseResponseSuccessCallback.Invoke();
					m_purchaseResponseSuccessCallback = null;
				}
				if (m_autoUseItem)
				{
					RxHeroLocal hero = RxHeroLocal.FindPlayer();
					// Auto-use first tries immediately. If that fails, it retries on the hero's
					// next item change and skips the animation here, so the dialog closes now and
					// the retry plays the animation once the item is used.
					if (null != hero && false == UsePurchasedItem())
					{
						m_useItemCallback = new RxCallback(new Action<RxActor>(OnItemUpdateAfterPurchase));
						hero.AddItemChangeCallback(m_useItemCallback);
						needsAnimation = (bool)false;
					}
				}
				// A special chest purchase opens the chest dialog with the offer's items and
				// closes this one without the purchased animation.
				if (null != m_offer && engine.core.RxString.BeginsWith(m_offer.originalOfferItem, "special_chest"))
				{
					Rx3DDialogManager.instance.ShowChestOpenDialog(m_offer.originalOfferItem, m_offer.items);
					Hide((bool)true);
				}
				else if (needsAnimation)
				{
					PlayPurchaseCompleteAnimation();
				}
				else
				{
					OnPurchaseAnimationComplete();
				}
				break;
			}

			// Code 6 shows an OK-only alert and leaves the purchase unmarked. The busy indicator
			// stays only while a store update is pending.
			case 6:
			{
				RxAlert alert = new RxAlert();
				alert.SetTitleId("dialog_title_unable_to_purchase_inv_max", null );
				alert.SetMessageId("dialog_message_unable_to_purchase_inv_max", null, false, null);
				alert.SetAcceptButtonLabel("LABEL_OK", null);
				alert.ConfigureButtonVisiblity((bool)true, (bool)false, (bool)false, (bool)false, 0);
				alert.SetAutoCloseOnButtonClick((bool)true);
				alert.Show(false, (int)11, (bool)true, -1);
				m_purchased = (bool)false;
				ToggleBusyState(RxStore.instance.IsStoreUpdatePending(), "label_shop_refresh");
				break;
			}

			default:
			{
				// Any other failure re-enables the dialog unless a store update is pending.
				m_purchased = (bool)false;
				ToggleBusyState(RxStore.instance.IsStoreUpdatePending(), "label_shop_refresh");
				break;
			}

			}
		}

		private void OnItemUpdateAfterPurchase(RxActor actor)
		{
			UsePurchasedItem();
		}

		private bool UsePurchasedItem()
		{
			// Returns false when nothing was purchased, there is no hero, the item is absent
			// (index -1) or it cannot be used; otherwise it returns UseItem's result.
			bool itemUsed = (bool)false;
			if (m_purchased)
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if (null != hero)
				{
					RxInventory heroInventory = RxInventoryManager.GetLocalPlayerInventory(0);
					string itemName = m_offer.items[0].summaryInfo.fullName;
					int itemIndex = heroInventory.GetIndexOfItemByName(itemName);
					if (-1 != itemIndex)
					{
						RxItemRecord itemRecord = heroInventory.GetItemAtIndex(itemIndex);
						if (true == itemRecord.CanBeUsed())
						{
							// The completion acts only on the retry path, where m_useItemCallback
							// was registered: it removes that callback and then plays the
							// animation.
							itemUsed = hero.UseItem(itemRecord, new Action(delegate(){
								if (null != m_useItemCallback)
								{
									hero.RemoveItemUpdateCallback(m_useItemCallback);
									PlayPurchaseCompleteAnimation();
								}
							}));
						}
					}
				}
			}
			return itemUsed;
		}
		/// <summary>
		/// With a purchased label, the busy indicator is hidden and the label fades in over 0.3s. A
		/// second tween, started at the same time, waits 1.3s and fades it out over 0.3s, so the
		/// dialog closes at about 1.6s. Without the label, the dialog closes at once. The purchase
		/// sound plays either way.
		/// </summary>
		virtual protected void PlayPurchaseCompleteAnimation()
		{
			if (null != m_purchasedLabel)
			{
				m_hideInProgress = (bool)true;
				if (null != m_busyIndicator)
				{
					(m_busyIndicator).visible = false;
				}
				(m_purchasedLabel).alpha = 0;
				Tween.to(m_purchasedLabel, 0.3, Object_fn.Object(new string[]{ "autoAlpha" }, new object[]{ 1 }));
				Tween.to(m_purchasedLabel, 0.3, Object_fn.Object(new string[]{ "delay", "autoAlpha", "onComplete" }, new object[]{ 1.3, 0, new Action(OnPurchaseAnimationComplete) }));
			}
			else
			{
				OnPurchaseAnimationComplete();
			}
			RxSoundTable.Play("ui", "uiPurchase", 0, null, null, null);
		}
		
		private void OnPurchaseAnimationComplete()
		{
			// The confirm button is hidden before the hide, and the hide-in-progress flag is
			// cleared so later busy toggles behave normally.
			RxButton confirmButton = GetConfirmButton();
			if (null != confirmButton)
			{
				(confirmButton).visible = false;
			}
			m_hideInProgress = (bool)false;
			Hide((bool)true);
		}
		
		private void OnInventoryUpdated(RxUIEvent @event)
		{
			// Updates for any actor other than the local hero are ignored.
			if (@event.data != RxHeroLocal.FindPlayer())
			{
				return;
			}
			if (m_autoEquipItem)
			{
				RxEquipmentInventory equipment = RxInventoryManager.GetLocalPlayerEquipmentInventory();
				RxInventory heroInventory = RxInventoryManager.GetLocalPlayerInventory(0);
				if (null != equipment && null != heroInventory)
				{
					// Finds items tagged with this offer's id. If none are there yet, the listener
					// stays for the next update; once found, it is removed and each item is
					// equipped.
					Vector<uint> indices = heroInventory.GetItemIndicesWithOfferId(m_offer.offerId);
					if (null != indices && indices.length > 0)
					{
						RxUI.removeEventListener("RxInventoryUpdated", new Action<RxUIEvent>(OnInventoryUpdated));
						foreach (int index in indices)
						{
							RxItemRecord itemRecord = heroInventory.GetItemAtIndex(index);
							equipment.EquipItem(itemRecord);
						}
					}
				}
			}
		}

		/// <summary>
		/// Before creation, the call is queued with its arguments.
		/// </summary>
		virtual public void ToggleBusyState(bool value = true, string label = null, bool forceDisableCloseButton = false)
		{
			Array internalCallbackArguments = Support.CreateArgumentsArray(new Action<bool, string, bool>(ToggleBusyState), new object[]{value, label, forceDisableCloseButton });
			if (false == m_childrenCreated)
			{
				AddInternalInitCallback(new Action<bool, string, bool>(ToggleBusyState), internalCallbackArguments);
				return;
			}
			// Busy starts the indicator with the given label and centres it horizontally: a panel
			// width of 400 and an indicator width of 100 give x = 150.
			if (value)
			{
				if (null != m_busyIndicator)
				{
					m_busyIndicator.Start();
					m_busyIndicator.SetLabelId(label, null);
					m_busyIndicator.x = PlayScript.DynamicRuntime.PSConverter.ToInt((width - m_busyIndicator.width) * 0.5);

				}
			}
			else if (null != m_busyIndicator)
			{
				m_busyIndicator.SetLabelId(null, null);
				m_busyIndicator.Stop();
			}
			// The confirm button is visible only when not busy and no purchased animation is
			// running.
			RxButton confirmButton = GetConfirmButton();
			if (null != confirmButton)
			{
				(confirmButton).visible = (false == value) && (false == m_hideInProgress);
			}
			// The close button is disabled while a purchase is pending, or while busy with
			// forceDisableCloseButton set.
			if (null != m_closeButton)
			{
				(m_closeButton).enabled = (false == m_purchasePending) && (false == (value && forceDisableCloseButton));
			}
		}


		
		/// <summary>
		/// The event itself is not read; both displays are rebound to the local hero found now, and
		/// nothing happens when there is no hero.
		/// </summary>
		virtual public void OnCurrencyUpdated(Event @event)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (null != hero)
			{
				if (null != m_gemCurrencyDisplay)
				{
					m_gemCurrencyDisplay.SetHero(hero);
				}
				if (null != m_goldCurrencyDisplay)
				{
					m_goldCurrencyDisplay.SetHero(hero);
				}
			}
		}

		virtual protected void OnStoreUpdateInitiated(RxStoreEvent @event)
		{
			// A store refresh shows the busy state only when idle, so it never replaces a pending
			// or finished purchase.
			if (false == m_purchased && false == m_purchasePending)
			{
				ToggleBusyState((bool)true, "shop_updating_busy_indicator_label");
			}
		}

		virtual protected void OnStoreReceived(RxStoreEvent @event)
		{
			if (null != m_offer)
			{
				if (null != m_offerRefreshFunction)
				{
					// The refresh function must return an offer; any other result becomes null and
					// is treated as the offer being gone.
					m_offer = _root.Function.apply(m_offerRefreshFunction, null, m_offerRefreshFunctionParams) as RxStore_OfferInfo;
				}
				else
				{
					m_offer = RxStore.instance.GetOfferByAisleAndTelemetryId(m_offerAisleName, m_offer.telemetryId);
				}
				if (null != m_offer)
				{
					// m_offer was already replaced, so SetOffer sees no telemetry change; the
					// explicit send below covers a skipped event. This call also clears
					// m_offerRefreshFunction, so later refreshes look the offer up by aisle and
					// telemetry id.
					SetOffer(m_offer, m_itemRecord);
					if (m_childrenCreated && null != stage && false == m_telemetryEventSent)
					{
						SendTelemetryInfo();
					}
				}
				else 
				{
					// The offer is no longer in the store. Unless it was already bought, the
					// dialog closes and store error code 3 is shown.
					if (false == m_purchased)
					{
						Hide((bool)false);
						RxPurchaseManager3D.ShowStoreErrorForResponse((uint)3, m_offer);
					}
				}
			}
			// Always ends by matching the busy state to whether another store update is pending.
			ToggleBusyState(RxStore.instance.IsStoreUpdatePending(), "shop_updating_busy_indicator_label");
		}
		
		override protected void LayoutChildren ()
		{
			if (null != m_contentGroup)
			{
				// Example: a content bottom of 200 plus padding 3 gives 203. With the background
				// at y 10 and zero padding, the background height becomes 193, the measured height
				// stays 203 and the footer is placed at y 203.
				m_measuredHeight = m_contentGroup.bottom + m_contentGroupBottomPadding;
				if (null != m_background)
				{
					(m_background).height = m_measuredHeight + m_backgroundHeightPadding - m_background.y;
					m_measuredHeight = m_background.bottom - m_backgroundHeightPadding;
				}
				if (null != m_footer)
				{
					(m_footer).y = m_measuredHeight;
					m_measuredHeight = m_footer.bottom;
				}
			}
			if (null != m_busyIndicator)
			{
				// Recentres the indicator, because the panel width may have changed since
				// ToggleBusyState placed it.
				m_busyIndicator.x = PlayScript.DynamicRuntime.PSConverter.ToInt((width - m_busyIndicator.width) * 0.5);
			}
		}

		virtual protected void SendTelemetryInfo ()
		{
			// Skipped while a store update is pending; OnStoreReceived sends it afterwards if it
			// is still unsent.
			if (RxStore.instance.IsStoreUpdatePending())
			{
				return;
			}
			// Data set through SetTelemetryData takes priority; otherwise a record is built from
			// the telemetry id and the active panel's vendor spawner name.
			RxTelemetry_UIInfo telemetryData = m_telemetryData != null ? m_telemetryData : RxUITelemetry.CreateUITelemetryDataObject2(m_telemetryId, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
			m_telemetryEventSent = (bool)true;
			RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryData, m_telemetryId);
		}
		
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxStore.instance.addEventListener("RxStoreUpdateInitiated", new Action<RxStoreEvent>(OnStoreUpdateInitiated), false, 0, false);
			RxStore.instance.addEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false, 0, false);
			ToggleBusyState(RxStore.instance.IsStoreUpdatePending(), "shop_updating_busy_indicator_label");
			// Store updates are paused while the dialog is on stage; OnRemovedFromStage turns them
			// back on.
			RxStore.instance.SetUpdatesEnabled((bool)false);
			if (null != m_offer)
			{
				SendTelemetryInfo();
			}
			RxUI.addEventListener("CurrencyUpdated", new Action<Event>(OnCurrencyUpdated));
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxStore.instance.removeEventListener("RxStoreUpdateInitiated", new Action<RxStoreEvent>(OnStoreUpdateInitiated), false);
			RxStore.instance.removeEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false);
			RxUI.removeEventListener("CurrencyUpdated", new Action<Event>(OnCurrencyUpdated));
			// Mirrors OnAddedToStage: it drops the same three listeners and resumes store updates.
			RxStore.instance.SetUpdatesEnabled((bool)true);
		}
	}
}
