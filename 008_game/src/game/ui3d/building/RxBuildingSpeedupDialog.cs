/*
 * Shows a dialog for an upgrading building that lists store speedup offers whose single currency
 * item the player owns, plus a button to buy an immediate finish. OnSkinPartAdded captures the
 * skin parts. Once children exist, GenerateItemsData builds the rows from a store aisle and
 * SetupLists binds them to the grid. While the dialog is on stage it listens to store and
 * inventory events to rebuild the rows and show a busy state, and Update closes it once the
 * building stops upgrading. Each row is an RxBuildingSpeedUpItemRenderer fed by an
 * RxBuildingSpeedUpItemRendererData whose callbacks set the dialog's m_inUse flag, and that flag
 * disables the controls while a use request awaits its response.
 */
namespace game.ui3d.building
{
	#region imports
	using _root;

	using PlayScript;

	using PlayScript.Expando;

	using Playscript;

	using game.actor;
	using game.building;
	using game.data;
	using game.building;
	using game.events;
	using game.inventory;
	using game.localization;
	using game.network;
	using game.messages.store;
	using game.ui.data;
	using game.messages.inventory;
	using game.messages;
	using game.ui3d.store;
	using engine.core;
	using game.store;
	using game.ui3d.dialogs;
	using game.ui3d.layouts;
	using game.ui3d;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.events;
	using System;
	using flash.display3D;
	using flash.events;
	using flash.geom;
	using flash.media;
	
	#endregion

	/// <summary>
	/// Uses the skin "building_dialog" with symbol "speedup"; m_building, m_titleLabel and
	/// m_childrenCreated are not declared here, so they come from RxBuildingDialog or its bases.
	/// </summary>
	public class RxBuildingSpeedupDialog : RxBuildingDialog
	{
		#region consts
		
		/// <summary>
		/// Duration passed to the grid's page scroll calls by both page buttons.
		/// </summary>
		const double DEFAULT_PAGE_SCROLL_DURATION = 0.3;
		
		#endregion
		
		#region fields
		
		/// <summary>
		/// Replaced by a new collection on every GenerateItemsData call rather than changed in
		/// place, so SetupLists must bind it to the grid again afterwards.
		/// </summary>
		protected RxArrayCollection m_itemsData = null;

		/// <summary>
		/// Last value passed to ToggleBusyState; it is recorded even before the children exist.
		/// </summary>
		protected bool m_busy;
		/// <summary>
		/// True between a row's use callback and its response callback; while it is set,
		/// UpdateDisplay disables the finish button and the rows.
		/// </summary>
		protected bool m_inUse;
		
		protected RxCurrencyDisplay m_platinumCurrencyDisplay = null;
		
		protected RxDataGrid m_itemsList = null;
		protected RxScrollBarBase m_itemsScrollBar = null;
		protected RxTextLabel m_noItemsLabel = null;
		protected RxButton m_finishUpgradeButton = null;
		
		protected RxUI3DElement m_busyContainer = null;
		protected RxTextLabel m_busyLabelField = null;
		
		protected RxTextLabel m_timeRemainingTitleLabel = null;
		protected RxTextLabel m_timeRemainingLabel = null;
		
		protected RxButton m_prevButton = null;
		protected RxButton m_nextButton = null;
		
		#endregion
		
		#region initialization
		
		public RxBuildingSpeedupDialog(RxBuilding building)
			: base(building, "building_dialog", "speedup")
		{
		}
		
		/// <summary>
		/// Called for each named skin part. Each recognised part is cast and given its text or
		/// settings, and most are hidden until UpdateDisplay or ToggleBusyState sets their
		/// visibility.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "itemsList")
				{
				m_itemsList = element as RxDataGrid;
				// -1 leaves no row selected.
				m_itemsList.SetSelectedIndex(-1);
				// Weak listener (last argument true) that refreshes the page buttons whenever the
				// list scrolls.
				m_itemsList.addEventListener("scrollPositionChanged", new Action<RxDataGridEvent>(OnScrollPositionChanged), false, 0, true);
				}
			else if (name == "itemsScrollBar")
				{
				m_itemsScrollBar = element as RxScrollBarBase;
				m_itemsScrollBar.SetIsVertical(false);
				}
			else if (name == "noItemsLabel")
				{
				m_noItemsLabel = element as RxTextLabel;
				m_noItemsLabel.SetLocaleId("building_speedup_dialog_no_items");
				m_noItemsLabel.visible = false;
				}
			else if (name == "platinumCurrencyDisplay")
				{
				m_platinumCurrencyDisplay = element as RxCurrencyDisplay;
				m_platinumCurrencyDisplay.SetCurrencyItemName("platinum");
				m_platinumCurrencyDisplay.SetCanPurchase(true);
				m_platinumCurrencyDisplay.SetShowsLimitInText(false);
				}
			else if (name == "finishUpgradeButton")
				{
				m_finishUpgradeButton = element as RxButton;
				m_finishUpgradeButton.SetLocaleId("building_speedup_dialog_finish_upgrade");
				m_finishUpgradeButton.visible = false;
				}
			else if (name == "busyContainer")
			    {
			    m_busyContainer = element;
			    m_busyContainer.visible = false;
			    }
			else if (name == "busyLabelField")
				{
				m_busyLabelField = element as RxTextLabel;
				m_busyLabelField.SetLocaleId("building_speedup_dialog_updating_store");
				m_busyLabelField.visible = false;
				}
			else if (name == "timeRemainingTitleLabel")
				{
				m_timeRemainingTitleLabel = element as RxTextLabel;
				m_timeRemainingTitleLabel.SetLocaleId("building_speedup_dialog_time_remaining_title");
				m_timeRemainingTitleLabel.visible = false;
				}
			else if (name == "timeRemainingLabel")
				{
				m_timeRemainingLabel = element as RxTextLabel;
				m_timeRemainingLabel.visible = false;
				}
			else if (name == "prevPageButton")
				{
				m_prevButton = element as RxButton;
				m_prevButton.SetCallback(new Action(OnPrevButtonClicked), null);
				}
			else if (name == "nextPageButton")
				{
				m_nextButton = element as RxButton;
				m_nextButton.SetCallback(new Action(OnNextButtonClicked), null);
				}
			
			// The base receives every part, including the ones handled above.
			base.OnSkinPartAdded(name, element);
		}
		
		/// <summary>
		/// When success is false, no data is built and the list, title, currency display and finish
		/// button stay unconfigured.
		/// </summary>
		override protected void OnChildrenCreated(bool success = true)
		{
			base.OnChildrenCreated(success);
			
			if (success)
				{
				// The data must exist before SetupLists hands it to the grid.
				GenerateItemsData();
				SetupLists();
				
				if (m_titleLabel != null)
					{
					m_titleLabel.SetLocaleId("building_speedup_dialog_title", _root.Array_fn.Array(new string[] { m_building.GetBuildingTitleLocaleId() }));
					}
				
				if (m_platinumCurrencyDisplay != null)
					{
					m_platinumCurrencyDisplay.SetHero(RxHeroLocal.FindPlayer());
					// The display asks the building manager for each currency item's limit.
					m_platinumCurrencyDisplay.SetCustomItemLimitFunction(new Func<string, double>(RxBuildingManager.instance.GetResourceLimit));
					}
				
				if (m_finishUpgradeButton != null)
					{
					m_finishUpgradeButton.SetCallback(new Action(OnFinishUpgradeSelected), null);
					}
				
				// The first draw sets the labels and the button from the building's state before
				// any Update tick.
				UpdateDisplay();
				}
		}
		
		#endregion
		
		#region overrides
		
		/// <summary>
		/// Each time the dialog appears, the list returns to its start with no selection, and a
		/// store refresh already under way is picked up.
		/// </summary>
		override protected void OnAddedToStageAndInitialized()
		{
			RxStore.instance.addEventListener("RxStoreUpdateInitiated", (Action<RxStoreEvent>)OnStoreUpdateInitiated);
			RxStore.instance.addEventListener("RxStoreUpdated", (Action<RxStoreEvent>)OnStoreUpdated);
			
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
				{
				// This listener is removed in OnRemovedFromStage, so GenerateItemsData only runs
				// on inventory changes while the dialog is on stage.
				player.addEventListener("RxInventoryUpdated", new Action<RxHeroEvent>(OnInventoryUpdated));
				}
			
			// Pairs with RemoveFromUpdateQueue in OnRemovedFromStage; the Update override handles
			// the ticks.
			AddToUpdateQueue();
			if (m_itemsList != null)
				{
				m_itemsList.scrollPosition = 0;
				m_itemsList.SetSelectedIndex(-1);
				}
			
			// If a store refresh began while the dialog was hidden, the busy state shows at once.
			ToggleBusyState(RxStore.instance.IsStoreUpdatePending());
		}
		
		/// <summary>
		/// Stops any scroll in progress and clears the selection, then undoes each registration
		/// made in OnAddedToStageAndInitialized before calling the base.
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			if (m_itemsScrollBar != null)
				{
				m_itemsScrollBar.EndScroll();
				}
			
			if (m_itemsList != null)
				{
				m_itemsList.SetSelectedIndex(-1);
				}
			
			RemoveFromUpdateQueue();
			RxStore.instance.removeEventListener("RxStoreUpdateInitiated", (Action<RxStoreEvent>)OnStoreUpdateInitiated);
			RxStore.instance.removeEventListener("RxStoreUpdated", (Action<RxStoreEvent>)OnStoreUpdated);
			
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
				{
				player.removeEventListener("RxInventoryUpdated", new Action<RxHeroEvent>(OnInventoryUpdated));
				}
			
			base.OnRemovedFromStage();
		}
		
		/// <summary>
		/// An offer qualifies only if it lists exactly one currency item and the player holds a
		/// positive count of it. Example: three offers, where the player owns 2 of the first item,
		/// 0 of the second, and the third lists two items, give one row and one error log. A
		/// missing aisle gives an empty list.
		/// </summary>
		protected virtual void GenerateItemsData()
		{
			m_itemsData = new RxArrayCollection();
			
			RxStore_AisleInfo aisle = RxStore.instance.GetAisleByName("_special_buildingUpgradeSpeedup");
			
			Vector<RxBuildingSpeedUpItemRendererData> source = new Vector<RxBuildingSpeedUpItemRendererData>();
			if (aisle != null)
				{
				string currencyItemName;
				// The count result is indexed by item name.
				dynamic playerCurrencyAmount;
				
				foreach (RxStore_OfferInfo offerInfo in aisle.offers)
				    {
				    if (offerInfo != null)
				        {
				        //check if player has one of the suggested currency item to finish the upgrade
				        if (offerInfo.currencyItems != null && offerInfo.currencyItems.length == 1)
				            {
				            currencyItemName = offerInfo.currencyItems[0].currencyItem;
				            playerCurrencyAmount = RxInventoryManager.CountItemsInInventories(
				                    _root.Vector_fn.Vector<string>(_root.Array_fn.Array(new string[] { currencyItemName })), //currency items
				                    _root.Vector_fn.Vector<int>(_root.Array_fn.Array(new int[] { 0, 1 })) //bank and actor inventory
				            );

				            // A count of 0 leaves the offer out.
				            if (playerCurrencyAmount[currencyItemName] > 0)
				                {
				                //list speedup items 
				                source.push(new RxBuildingSpeedUpItemRendererData(m_building, offerInfo, new Action(OnItemUse), new Action(OnItemResponse)));
				                }
				            }
				        else
				            {
				            RxLog.Error("invalid currency items for building speedup offer", _root.Object_fn.Object(new string[] { "currencyItems", "baseTelemetryId" }, new object[] { offerInfo.currencyItems, offerInfo.baseTelemetryId }));
				            }
				        }
				    }
				}
			
			// An empty source is still set, so UpdateDisplay sees a length of 0 and shows the
			// no-items label.
			m_itemsData.SetSource(source);
		}
		
		/// <summary>
		/// Binding the provider again is what makes the grid show the newly created collection.
		/// </summary>
		protected virtual void SetupLists()
		{
			if (m_itemsList != null)
				{
				m_itemsList.SetDataProvider(m_itemsData);
				m_itemsList.SetTouchScrollingEnabled();
				
				if (m_itemsScrollBar != null)
					{
					m_itemsList.SetScrollBarComponent(m_itemsScrollBar);
					}
				}
		}
		
		/// <summary>
		/// Hides the dialog as soon as the building no longer reports an upgrade, then still
		/// redraws on this tick.
		/// </summary>
		override public void Update(double deltaTime)
		{
			if (m_building != null)
				{
				bool isUpgrading = m_building.IsBuildingUpgrading();
				if (!isUpgrading)
					{
					Hide();
					}
				}
			
			UpdateDisplay();
		}
		
		/// <summary>
		/// Only acts once children exist, and reads the building's remaining time and upgrade state
		/// on every call.
		/// </summary>
		virtual public void UpdateDisplay()
		{
			if (m_childrenCreated)
				{
				int numItems = 0;
				
				if (m_itemsData != null)
					{
					numItems = m_itemsData.GetLength();
					}
				
				// The label is shown while the list is empty and hidden once items appear.
				if (m_noItemsLabel != null && m_itemsData != null)
					{
					m_noItemsLabel.visible = (numItems == 0);
					}
				
				double timeRemainingMS = m_building.GetBuildingUpgradeTimeRemainingMS();
				// Converts milliseconds to seconds: 90500 ms gives 90.5, and the int cast below
				// truncates that to 90 before formatting.
				double timeRemaining = timeRemainingMS / 1000.0;
				bool isUpgrading = m_building.IsBuildingUpgrading();
				
				if (m_finishUpgradeButton != null)
					{
					// The first currency entry of the building's speedup offer sets the price
					// shown on the finish button.
					RxStore_CurrencyInfo speedUpPrice = m_building.GetSpeedUpOffer().currencies[0];
					m_finishUpgradeButton.SetPriceValue((int)speedUpPrice.price, (int)speedUpPrice.currency, false, null, false, true);
					m_finishUpgradeButton.visible = isUpgrading;
					}
				
				if (m_timeRemainingLabel != null)
					{
					// Hidden by default, so at zero or below neither the countdown nor its title
					// is shown.
					m_timeRemainingLabel.visible = false;
					if (timeRemaining > 0)
						{
						m_timeRemainingLabel.SetLocaleId("building_speedup_dialog_time_remaining", _root.Array_fn.Array(new string[] { engine.localization.RxLocalizedDate.SecondsFormattedWithPreset((int)timeRemaining, 11) }));
						m_timeRemainingLabel.visible = true;
						}
					
					if (m_timeRemainingTitleLabel != null)
						{
						m_timeRemainingTitleLabel.visible = m_timeRemainingLabel.visible;
						}
					}
				
				// Controls are enabled only while the building is upgrading and no item use is
				// waiting for its response.
				SetEnabled(isUpgrading && !m_inUse);
				InvalidateDisplayState();
				}
		}
		
		virtual protected void OnFinishUpgradeSelected()
		{
			ShowFinishOfferDialog();
		}
		
		/// <summary>
		/// Opens a modal offer dialog for the building's speedup offer. The buy callback checks the
		/// offer's requirements again; only when they pass does it request the purchase and close
		/// both dialogs, and otherwise both stay open.
		/// </summary>
		virtual protected void ShowFinishOfferDialog()
		{
			RxStore_OfferInfo offer = m_building.GetSpeedUpOffer();
			RxOfferDialog offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true);
			offerDialog.name = "buildingUpgradeFinishConfirmDialog";
			offerDialog.SetTitleId("building_finish_upgrade_dialog_title");
			offerDialog.SetMessageId("building_finish_upgrade_dialog_message");
			offerDialog.SetOffer(offer);
			offerDialog.SetOfferListVisible(false);
			offerDialog.SetBuyButtonCallback(new Action<RxOfferDialog>(delegate (RxOfferDialog dialog) {
				if (RxPurchaseManager3D.CheckOfferRequirements(offer, null, false))
					{                        
					m_building.PurchaseSpeedUpBuildingUpgrade();
					offerDialog.Hide(false);
					Hide(false);
					}
				}));
			offerDialog.ShowModal();
		}
		
		/// <summary>
		/// The grid is emptied at once so offers from the old store data are not shown during the
		/// reload.
		/// </summary>
		virtual protected void OnStoreUpdateInitiated(RxStoreEvent @event)
		{
			if (m_itemsList != null)
				{
				m_itemsList.SetDataProvider(null);
				}
			
			ToggleBusyState(true);
		}
		
		virtual protected void OnStoreUpdated(RxStoreEvent @event)
		{
			// Several updates can arrive in a row, so the list is rebuilt and the busy state
			// cleared only when no further update is pending.
			if (!RxStore.instance.IsStoreUpdatePending())
				{
				//generate data again
				GenerateItemsData();
				SetupLists();
				ToggleBusyState(false);
				}
		}
		
		/// <summary>
		/// Inventory changes alter the owned counts, so rows appear or disappear as
		/// GenerateItemsData applies its count rule again.
		/// </summary>
		virtual protected void OnInventoryUpdated(RxHeroEvent @event)
		{
			RxLog.Debug("OnInventoryUpdated: INVENTORY UPDATE MESSAGE IS RECEIVED");
			//refresh all items
			GenerateItemsData();
			SetupLists();
		}
		
		/// <summary>
		/// The busy container takes precedence, and the label field is toggled only when there is
		/// no container part. The scroll bar's children ignore the mouse while busy.
		/// </summary>
		virtual protected void ToggleBusyState(bool value)
		{
			m_busy = value;
			if (m_childrenCreated)
				{
				if (m_busyContainer != null)
				    {
				    m_busyContainer.visible = value;
				    }
				else if (m_busyLabelField != null)
					{
					m_busyLabelField.visible = value;
					}
				
				if (m_itemsScrollBar != null)
					{
					m_itemsScrollBar.mouseChildren = !value;
					}
				}
		}
		
		/// <summary>
		/// Loops over every data index, but only changes cells that the grid returns as speedup
		/// renderers; indices with no such cell are skipped.
		/// </summary>
		virtual protected void SetEnabled(bool enabled)
		{
			if (m_finishUpgradeButton != null)
				{
				m_finishUpgradeButton.enabled = enabled;
				}
			
			if (m_itemsList != null && m_itemsList.GetDataProvider() != null)
				{
				for (int i = 0; i < m_itemsList.GetDataProvider().GetLength(); i++)
					{
					RxBuildingSpeedUpItemRenderer renderer = m_itemsList.GetCellForIndex(i) as RxBuildingSpeedUpItemRenderer;
					if (renderer != null)
						{
						renderer.SetEnabled(enabled, true);
						if (enabled)
							{
							// When enabled, the renderer's children stop taking mouse input, so
							// clicks reach the renderer button itself.
							renderer.mouseChildren = false;
							}
						}
					}
				}
		}
		
		virtual protected void OnItemUse()
		{
			//store is busy - which applies until we get purchase results back
			m_inUse = true;
		}
		
		/// <summary>
		/// Clears the flag so the next UpdateDisplay enables the controls again.
		/// </summary>
		virtual protected void OnItemResponse()
		{
			m_inUse = false;
		}
		
		/// <summary>
		/// Shows both page buttons when the layout has pages and disables the one at the edge.
		/// Example: with 3 pages and the scroll position on page index 2, currentPageNum is 3, so
		/// next is disabled and previous is enabled; with a single page both are disabled.
		/// </summary>
		void OnScrollPositionChanged(RxDataGridEvent @event = null)
		{
			if (m_itemsList == null)
			    {
				return;
			    }

		    RxLayoutBase layout = m_itemsList.GetLayout();
		    var numPages = layout.totalPages;

		    if (numPages > 0)
				{
				// Page indices are zero-based, and +1 makes them comparable with totalPages.
				int currentPageNum = layout.GetPageForScrollPosition(m_itemsList.scrollPosition) + 1;

				if (m_nextButton != null)
				    {
				    m_nextButton.visible = true;
				    m_nextButton.enabled = !(numPages == currentPageNum);
				    }

				if (m_prevButton != null)
				    {
				    m_prevButton.visible = true;
				    m_prevButton.enabled = !(currentPageNum == 1);
				    }
				}
			else
				{
				// With no pages, both buttons are hidden.
				if (m_nextButton != null)
					{
					m_nextButton.visible = false;
					}

				if (m_prevButton != null)
					{
					m_prevButton.visible = false;
					}
				}
		}
		
		protected virtual void OnPrevButtonClicked()
		{
			if (m_itemsList != null)
			    {
			    m_itemsList.ScrollToPreviousPage(DEFAULT_PAGE_SCROLL_DURATION);
			    }
		}

		protected virtual void OnNextButtonClicked() 
		{
			if (m_itemsList != null)
				{
				m_itemsList.ScrollToNextPage(DEFAULT_PAGE_SCROLL_DURATION);
				}
		}
		
		#endregion
	}
	
	/// <summary>
	/// A row of the speedup list; the row itself is the button, and clicking it spends the offer's
	/// currency item through the building.
	/// </summary>
	public class RxBuildingSpeedUpItemRenderer : RxButton
	{
		#region fields
		
		/// <summary>
		/// The building, the offer and both callbacks are copied from the row data in SetData.
		/// </summary>
		protected RxBuilding m_building = null;
		protected RxStore_OfferInfo m_offerInfo = null;
		protected Delegate m_onUseCallback = null;
		protected Delegate m_onResponseCallback = null;
		
		protected RxTextLabel m_titleLabel = null;
		protected RxEquipmentSlot m_itemIcon = null;
		#endregion

		#region initialization

		public RxBuildingSpeedUpItemRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u)
			:base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleLabel")
			    {
			    m_titleLabel = element as RxTextLabel;
                m_titleLabel.visible = false;
			    }
            else if (name == "itemSlot")
			    {
			    m_itemIcon = element as RxEquipmentSlot;
                m_itemIcon.ConfigureFlags((1 << 0) | (1 << 2) | (1 << 5) | (1 << 9));
                m_itemIcon.SetAutoLayout();
                m_itemIcon.visible = false;
			    }

			base.OnSkinPartAdded(name, element);
		}

		override protected void OnChildrenCreated(bool success = true)
		{
			base.OnChildrenCreated(success);

            if (success)
			    {
			    // The whole row acts as the use button.
			    SetCallback(new Action(OnUseButtonClicked), null);
			    UpdateDisplay();
			    }
		}
		
		#endregion

		#region flow control
		
		/// <summary>
		/// Acts only when the value changes. A value that is not speedup data is logged, and the
		/// previously copied fields remain, so the row keeps showing its earlier offer.
		/// </summary>
		override public void SetData(object value)
		{
			if (_data != value)
				{
				_data = value;

				if (_data is RxBuildingSpeedUpItemRendererData)
				    {
				    RxBuildingSpeedUpItemRendererData _data_ = _data as RxBuildingSpeedUpItemRendererData;
				    m_building = _data_.m_building;
				    m_offerInfo = _data_.m_offerInfo;
                    m_onUseCallback = _data_.m_onUseCallback;
                    m_onResponseCallback = _data_.m_onResponseCallback;
				    }
				else
				    {
                    RxLog.Error("invalid speedup data", _root.Object_fn.Object(new string[] { "data" }, new object[] { _data }));
				    }
                
                UpdateDisplay();
				}
		}
		
		/// <summary>
		/// Needs both created children and an offer. It shows the offer's first currency item with
		/// the player's current count of it, plus the item's display name.
		/// </summary>
		public virtual void UpdateDisplay()
		{
            if (m_childrenCreated && m_offerInfo != null)
                {
                string itemType = m_offerInfo.currencyItems[0].currencyItem;

                //
                //Item slot
                //
                if (m_itemIcon != null)
                    {
                    RxItemRecord record = RxItemRecord.CreateFromObject(itemType);
                    dynamic itemQuantities = RxInventoryManager.CountItemsInInventories(
                                _root.Vector_fn.Vector<string>(_root.Array_fn.Array(new string[] { itemType })), //item id
                                _root.Vector_fn.Vector<int>(_root.Array_fn.Array(new int[] { 0, 1 })) //bank and actor inventory
                                );

                    // The count comes from the same two inventories the dialog checks when
                    // deciding the row exists.
                    record.SetQuantity((uint)itemQuantities[itemType]);
                    m_itemIcon.SetHasPreviewInfo(false);
                    m_itemIcon.SetData(record);
                    m_itemIcon.SetTryToUsePreviewItemForTooltip();
                    m_itemIcon.visible = true;
                    }
                
                //
                //title
                //
                if (m_titleLabel != null && m_offerInfo != null)
                    {
                    m_titleLabel.SetLocaleId(RxInventoryUtils.GetItemDisplayNameId(itemType, 1, true));
                    m_titleLabel.visible = true;
                    }
                }
            
            InvalidateDisplayState();
		}
		
		/// <summary>
		/// Checks the requirements against the same two inventories, and if they fail the click
		/// does nothing. On success the response listener is added before the request is sent, then
		/// the dialog is told through the use callback and the busy indicator is shown.
		/// </summary>
		virtual protected void OnUseButtonClicked()
		{
		    bool hasEnoughCurrency = RxPurchaseManager3D.CheckOfferRequirements(m_offerInfo, null, false, _root.Vector_fn.Vector<int>(_root.Array_fn.Array(new int[] { 0, 1 })));
			if (hasEnoughCurrency)
				{
                //waiting for confirm/deny messages 
                RxBuildingManager.instance.addEventListener("buildingFinishedSpeedup", new Action<Event>(OnSpeedUpWithOfferResponseEvent));
                
				m_building.RequestSpeedUpWithOffer(m_offerInfo);
                
                //show
                if (m_onUseCallback != null)
                    {
                    m_onUseCallback.DynamicInvoke();
                    }
                
                ToggleBusyIndicator(true);
				}
		}
		
		/// <summary>
		/// Takes any buildingFinishedSpeedup event from the manager as the response, without
		/// matching it to this building or offer. It removes itself, lets the dialog clear m_inUse,
		/// hides the busy indicator and redraws with the new count.
		/// </summary>
		virtual protected void OnSpeedUpWithOfferResponseEvent(Event @event)
        {
            RxBuildingManager.instance.removeEventListener("buildingFinishedSpeedup", new Action<Event>(OnSpeedUpWithOfferResponseEvent));
            //the use was completed
            if (m_onResponseCallback != null)
                {
                m_onResponseCallback.DynamicInvoke();
                }
            ToggleBusyIndicator(false);
            UpdateDisplay();
        }

		virtual public void OnInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg) 
		{
		}
		
		/// <summary>
		/// Only logs; the dialog itself rebuilds the rows on inventory changes.
		/// </summary>
		virtual protected void OnInventoryUpdated(RxHeroEvent @event)
		{
			RxLog.Debug("INVENTORY UPDATE MESSAGE IS RECEIVED");
		}

		#endregion
	}

    /// <summary>
    /// Carries the values from GenerateItemsData through the grid to the renderer's SetData, which
    /// copies every field.
    /// </summary>
    public class RxBuildingSpeedUpItemRendererData : _root.Object
    {
        #region fields
        public RxBuilding m_building = null;
        public RxStore_OfferInfo m_offerInfo = null;
        public Delegate m_onUseCallback = null;
        public Delegate m_onResponseCallback = null;
        #endregion

        #region initialization
        public RxBuildingSpeedUpItemRendererData(RxBuilding building, RxStore_OfferInfo offerInfo, Delegate onUseCallback, Delegate onResponseCallback)
        {
            m_building = building;
            m_offerInfo = offerInfo;
            m_onUseCallback = onUseCallback;
            m_onResponseCallback = onResponseCallback;
        }
        #endregion
   }
}
