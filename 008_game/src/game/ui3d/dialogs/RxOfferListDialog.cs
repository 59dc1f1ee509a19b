/*
 * Shows a list of store offers in a data grid and runs a purchase when one offer's button is
 * clicked. The offers come from a generator delegate applied with stored parameters.
 * SetOffersGenerator reruns it whenever the dialog initializes or the store changes, and binds the
 * result to the grid once children exist. A click records the button and builds telemetry, then
 * either opens a confirmation dialog or requests the purchase with OnStorePurchaseResponse as the
 * callback. While busy, the clicked row shows an indicator and the other rows are disabled. The
 * purchase-complete animation plays on the clicked renderer before the dialog hides.
 */
using System;

using _root;
using engine.core;
using game.events;
using game.messages.store;
using game.ui3d.core;
using game.ui.data;
using game.store;
using game.ui3d.controls;
using game.ui3d.store;
using game.ui.core;
using game.ui3d.events;
using game.messages.telemetry;

using Array = _root.Array;

namespace game.ui3d.dialogs
{
	public class RxOfferListDialog : RxOfferDialog
	{
		//Data
		protected Vector<RxStore_OfferInfo> m_offers;
		/// <summary>
		/// Offer whose purchase request was accepted; OnStorePurchaseResponse clears it again when
		/// the base response handling leaves m_purchased false.
		/// </summary>
		protected RxStore_OfferInfo m_purchasedItem;
		/// <summary>
		/// Last offer button clicked. ToggleBusyState uses it to pick the row that gets the busy
		/// indicator, and PlayPurchaseCompleteAnimation animates it.
		/// </summary>
		protected RxButton m_clickedButton;
		
		public RxOfferListDialog(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, int backgroundHeightPadding = 0)
			: base(xflFileName, symbolName, preloadBitmaps, backgroundHeightPadding)
		{ }
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The offer list is handled entirely here and returns early, so the base handler never
			// sees this part.
			if (name == "offerList")
			{
				m_offerList = element as RxDataGrid;
				m_offerList.GetLayout().SetSizeToContent(true);
				// Every cell the grid adds is routed through OnOfferRendererAdded, so buttons get
				// their buy callback as rows are created.
				m_offerList.addEventListener("childAdded", new Action<RxDataGridEvent>(OnOfferRendererAdded), false, 0, true);
				return;
			}
			
			base.OnSkinPartAdded(name, element);
		}
		
		protected virtual void OnOfferRendererAdded(RxDataGridEvent @event)
		{
			RxButton button = @event.child as RxButton;
			if (button != null)
			{
				// The button itself is the callback argument, which is how OnBuyButtonClicked
				// knows which row was clicked; children that are not buttons get no callback.
				button.SetCallback(new Action<RxButton>(OnBuyButtonClicked), Array_fn.Array((object)new RxButton[] { button }));
			}
		}
		
		protected virtual void OnBuyButtonClicked(RxButton button)
		{
			// Buttons whose data is not an offer info do nothing.
			RxStore_OfferInfo info = button.GetData() as RxStore_OfferInfo;
			if (info != null)
			{
				m_clickedButton = button;
				
				// Created because we get telemetry for offers differently in different contexts
				RxTelemetry_UIInfo uiInfo;
				if(m_telemetryData != null)
				{
					// This is just a way around the compiler issue with function overloading.
					// We have to specify strings as nulls due to the ambiguous call with string/Vector<RxTelemetry.ITelemetryEvent>
					uiInfo = RxUITelemetry.CreateUITelemetryDataObject2(m_telemetryData.panelId, m_telemetryData.vendorId, info.offerId);
				}
				else
				{
					// This is just a way around the compiler issue with function overloading.
					// We have to specify strings as nulls due to the ambiguous call with string/Vector<RxTelemetry.ITelemetryEvent>
					uiInfo = RxUITelemetry.CreateUITelemetryDataObject(null, m_telemetryId, null, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
				}
				
				// With this launch flag set, the purchase goes through a confirmation dialog and
				// this dialog does not enter its busy state.
				if(RxLaunchParameters.GetBoolean("show_most_offer_confirmation_dialogs"))
				{
					RxOfferDialog offerDialog = RxPurchaseManager3D.ShowBasicOfferDialog(info, "store_confirm_dialog_title", "store_confirm_dialog_message", "button_label_buy_with_colon", true, m_telemetryData, "mc/itemListDialog");
					offerDialog.SetTelemetryId(m_telemetryId);
				}
				else
				{
					bool purchaseAccepted = RxPurchaseManager3D.RequestPurchase(info, new Action<RxStore, RxStore_PurchaseResponseMessage>(OnStorePurchaseResponse), uiInfo);
					// Only an accepted request stores the item and locks the list; a rejected one
					// leaves every row clickable.
					if (purchaseAccepted)
					{
						m_purchasedItem = info;
						ToggleBusyState(true);
					}
				}
			}
		}
		
		protected override void PlayPurchaseCompleteAnimation()
		{
			// A clicked button that is not a store renderer has no purchase animation, so the
			// dialog hides at once.
			RxStoreDataRenderer renderer = m_clickedButton as RxStoreDataRenderer;
			if (renderer != null)
			{
				renderer.PlayItemPurchasedAnimation(new Action<RxUI3DElement>(OnPurchaseAnimationComplete));
			}
			else
			{
				OnPurchaseAnimationComplete(); //No target needs to be removed
			}
		}

		private void OnPurchaseAnimationComplete(RxUI3DElement target=null)
		{
			if (target != null)
			{
				// The target handed back by the renderer's animation is removed from this dialog
				// before hiding.
				removeChild(target);
			}
			
			Hide(true);
		}
		
		protected override void OnStorePurchaseResponse(RxStore storeFront, RxStore_PurchaseResponseMessage msg)
		{
			base.OnStorePurchaseResponse(storeFront, msg);
			
			// m_purchased is read after the base has handled the response, so a failed purchase
			// drops the pending item.
			if (m_purchased == false)
			{
				m_purchasedItem = null;
			}
		}
		
		/// <summary>
		/// Walks grid cells 0 to m_offers.length - 1. With value true, only m_clickedButton shows
		/// the busy indicator and every other button is disabled. With false, all buttons lose the
		/// indicator and are re-enabled. The base state is applied last in both cases.
		/// </summary>
		public override void ToggleBusyState(bool value, string label = null, bool forceDisableCloseButton = false)
		{
			if (m_offerList != null && m_offers != null)
			{
				for (int i = 0; i < m_offers.length; i++)
				{
					RxButton button = m_offerList.GetCellForIndex(i) as RxButton;
					if (button != null)
					{
						if (value)
						{
							if (button == m_clickedButton)
							{
								button.ToggleBusyIndicator(true);
							}
							else
							{
								button.enabled = false;
							}
						}
						else
						{
							button.ToggleBusyIndicator(false);
							button.enabled = true;
						}
					}
				}
			}
			
			base.ToggleBusyState(value, label, forceDisableCloseButton);
		}
		
		protected override void InitializeDialog()
		{
			// Reruns the stored generator so the grid shows current offers, then refreshes the
			// currency display.
			SetOffersGenerator(m_offerRefreshFunction, m_offerRefreshFunctionParams);
			OnCurrencyUpdated(null);
		}

		/// <summary>
		/// Stores the delegate and parameters for later reruns. With a null delegate, m_offers
		/// keeps its previous list. Before children exist, the list is only stored and not bound.
		/// </summary>
		public virtual void SetOffersGenerator(Delegate offerRefreshFunction, Array offerRefreshParams=null)
		{
			m_offerRefreshFunction = offerRefreshFunction;
			m_offerRefreshFunctionParams = offerRefreshParams;
			
			if (m_offerRefreshFunction != null)
			{
				// Function.apply with a null receiver calls the generator with the parameter array
				// spread as arguments.
				m_offers = (Vector<RxStore_OfferInfo>)Function.apply(m_offerRefreshFunction, null, m_offerRefreshFunctionParams);
			}
			if ((m_childrenCreated == true) && (m_offers != null) && (m_offerList != null))
			{
				m_offerList.SetDataProvider (new RxArrayCollection (m_offers));
			}
		}
		
		protected override void OnStoreReceived(RxStoreEvent @event)
		{
			// Regenerates only when a list was already built.
			if (m_offers != null)
			{
				//Regenerate dialog contents if the list was generated from a different data set
				SetOffersGenerator(m_offerRefreshFunction, m_offerRefreshFunctionParams);
				// If the rerun generator now returns null and nothing was bought, the dialog hides
				// and reports a store error instead of showing an empty list.
				if (m_offers != null)
				{
					if ((m_childrenCreated == true) && (stage != null))
					{
						if (m_telemetryEventSent == false)
						{
							SendTelemetryInfo();
						}
					}
				}
				else if (m_purchased == false)
				{
					Hide(false);
					//Purchase manager will also listen to store required errors and show the error dialog
					RxPurchaseManager3D.ShowStoreErrorForResponse(3u, m_offer);
				}
			}
			
			// After every store event, the busy state follows whether a store update is still
			// pending.
			ToggleBusyState(RxStore.instance.IsStoreUpdatePending(), "shop_updating_busy_indicator_label");
		}
		
		/// <summary>
		/// Linear search over the current offers; false when no list has been generated.
		/// </summary>
		protected override bool IsOfferIdValid(string offerId)
		{
			if (m_offers != null)
			{
				foreach (RxStore_OfferInfo item in m_offers)
				{
					if (item.offerId == offerId)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		protected override void OnAddedToStageAndInitialized()
		{
			base.OnAddedToStageAndInitialized();
			SendTelemetryInfo();
		}
	}
}
