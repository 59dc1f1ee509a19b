/*
 * Runs the store header: one daily-offer card, plus a paged grid of featured offers with
 * previous/next buttons, a page text label and a page indicator grid. OnSkinPartAdded stores each
 * skin part and attaches its listeners. InitializeView then starts the auto-scroll timer, fills
 * both areas from store aisles through RefreshStoreOffers, and registers for locale changes.
 * Hover, tooltip, busy and scroll events stop, start or reset the single shared Timer, and scroll
 * changes refresh the page controls. A dynamic object records which offer telemetry ids have been
 * reported, so each is sent once until CleanUp is called with removingFromStage.
 */
using System;
using _root;
using engine.core;
using engine.math;
using flash.events;
using flash.utils;
using game.localization;
using game.messages;
using game.messages.store;
using game.store;
using game.telemetry;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.layouts;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.shop
{

	public class RxShopFeaturedHeader:RxXFLElement
	{
        /// <summary>
        /// Delay in milliseconds, since a flash Timer takes its delay in milliseconds: 8500
        /// advances the featured grid one page every 8.5 seconds while nothing stops the timer.
        /// </summary>
        private const double FEATURE_GRID_AUTO_SCROLL_TIME = 8500.0;

        /// <summary>
        /// Dynamic object used as a set keyed by offer telemetryId. It stays null until
        /// InitializeView creates it, and while it is null SendTelemetryEventForFeaturedItems
        /// reports nothing.
        /// </summary>
        private object m_sentTelemetryEvents;
		/// <summary>
		/// Created lazily by StartFeatureGridTimer; the stop, reset and cleanup methods all act on
		/// this one instance and do nothing while it is null.
		/// </summary>
		private Timer m_featureGridTimer ;

		//Controls
        private RxShopContentView m_contentView ;

		protected RxShopItemDataRenderer m_dailyOffer ;
		protected RxDataGrid m_featuredGrid ;
		protected RxDataGrid m_featuredPageIndicator ;
		protected RxButton m_featuredPrevButton ;
		protected RxButton m_featuredNextButton ;
		protected RxTextLabel m_pageIndicatorField ;

        private string m_dailyOfferAisle = "daily";
        /// <summary>
        /// Used both to look up the default featured aisle and as the aisle name handed to the
        /// content view for every featured cell.
        /// </summary>
        private string m_featuredGridAisle = "featured";

		public RxShopFeaturedHeader(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) :base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

        /// <summary>
        /// Called once per named skin part. Listeners are added with the weak-reference flag set,
        /// and CleanUpSkinParts removes the same listeners by name.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element) 
        {
            if (name == "dailyOffer")
            {
                m_dailyOffer = element as RxShopItemDataRenderer;
                m_dailyOffer.SetHeaderFieldId("store_todays_deal", null);
                m_dailyOffer.addEventListener("rollOver", OnDailyOfferRollOver, false, 0, true);
                m_dailyOffer.addEventListener("rollOut", OnShopItemRollOut, false, 0, true);
                var label = m_dailyOffer.GetTextLabel();
                if (label != null)
                {
                    // Caps the daily card's label at three lines.
                    label.SetMaxLines(3, true);
                }
            }
            else if (name == "featuredGrid")
            {
                m_featuredGrid = element as RxDataGrid;
                m_featuredGrid.SetClippingEnabled(true);
                // Each featured card is wired for hover and content-view callbacks as the grid
                // adds it.
                m_featuredGrid.addEventListener("childAdded", OnFeaturedItemChildAdded, false, 0, true); 
                m_featuredGrid.addEventListener("scrollPositionChanged", OnScrollPositionChanged, false, 0, true); 
                // Scroll start and end pause and then restart the auto-scroll timer, so a user
                // drag or an animated scroll does not overlap a timed page change.
                m_featuredGrid.addEventListener("RxScrollStart", OnFeatureGridScrollStart, false, 0, true); 
                m_featuredGrid.addEventListener("RxScrollEnd", OnFeatureGridScrollEnd, false, 0, true);

                var layout = m_featuredGrid.GetLayout();
                layout.SetAutoSizeRenderers(true, true);
            }
            else if (name == "featuredPageIndicator")
            {
                m_featuredPageIndicator = element as RxDataGrid;
                // Selection mode 0 and index -1 start the indicator with nothing selected;
                // UpdatePageIndicator later selects the current page.
                m_featuredPageIndicator.SetSelectionMode(0);
                m_featuredPageIndicator.SetSelectedIndex(-1, true);
                m_featuredPageIndicator.SetClippingEnabled(false);
                m_featuredPageIndicator.addEventListener("RxSelectionChanged", OnPageIndicatorSelectionChanged, false, 0, true); 
            }
            else if (name == "featuredPrevButton")
            {
                m_featuredPrevButton = element as RxButton;
                m_featuredPrevButton.SetCallback(OnPrevButtonClicked, null);
            }
            else if (name == "featuredNextButton")
            {
                m_featuredNextButton = element as RxButton;
                m_featuredNextButton.SetCallback(OnNextButtonClicked, null);
            }
            else if (name == "pageIndicatorField")
            {
                m_pageIndicatorField = element as RxTextLabel;
            }
        }

        /// <summary>
        /// Mirrors OnSkinPartAdded: detaches every listener and button callback it attached and
        /// drops each reference. The daily card's data is cleared first. The timer is left alone;
        /// CleanUp disposes of it.
        /// </summary>
        protected override void CleanUpSkinParts() 
        {
            if (m_dailyOffer != null)
            {
                m_dailyOffer.SetData(null);
                m_dailyOffer = null;
            }
            if (m_featuredGrid != null)
            {
                m_featuredGrid.removeEventListener("childAdded", OnFeaturedItemChildAdded, false);
                m_featuredGrid.removeEventListener("scrollPositionChanged", OnScrollPositionChanged, false); 
                m_featuredGrid.removeEventListener("RxScrollStart", OnFeatureGridScrollStart, false); 
                m_featuredGrid.removeEventListener("RxScrollEnd", OnFeatureGridScrollEnd, false);
                m_featuredGrid = null;
            }
            if (m_featuredPageIndicator != null)
            {
                m_featuredPageIndicator.removeEventListener("RxSelectionChanged", OnPageIndicatorSelectionChanged, false); 
                m_featuredPageIndicator = null;
            }
            if (m_featuredPrevButton != null)
            {
                m_featuredPrevButton.SetCallback(null, null);
                m_featuredPrevButton = null;
            }
            if (m_featuredNextButton != null)
            {
                m_featuredNextButton.SetCallback(null, null);
                m_featuredNextButton = null;
            }
            if (m_pageIndicatorField != null)
            {
                m_pageIndicatorField = null;
            }
        }

        /// <summary>
        /// Must run before InitializeView or any child-added event, because those paths call
        /// m_contentView without a null check.
        /// </summary>
        public virtual void SetContentView(RxShopContentView view)
        {
            m_contentView = view;
        }  

/// <summary>
/// This function is called when a new feature card has been added to the feature card grid
/// </summary>
/// <param name="e"></param>
         protected virtual void OnFeaturedItemChildAdded(Event e)
         {
             var childAddedEvent = e as RxDataGridEvent;
             // When the child is not a shop renderer, featuredItem is null: no listeners are
             // added, but SetupChildCallback still receives null.
             var featuredItem = childAddedEvent.child as RxShopItemDataRenderer;

             if (featuredItem != null)
             {
                 featuredItem.addEventListener("rollOver", OnFeaturedItemRollOver, false, 0, true);
                 featuredItem.addEventListener("rollOut", OnFeaturedItemRollOut, false, 0, true);  
                 
                 // Only when this launch flag is set does opening a card's info tooltip pause
                 // auto-scroll.
                 if (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
                 {
                     featuredItem.SetTooltipShownCallback(OnFeaturedInfoTooltipShown);
                 }
             }
             m_contentView.SetupChildCallback(featuredItem, m_featuredGridAisle);
         }

        /// <summary>
        /// Removes the hover listeners that OnFeaturedItemChildAdded added to a featured card.
        /// </summary>
        protected virtual void OnFeaturedItemChildRemoved(RxDataGridEvent @event)
        {
            var child = @event.child as RxButton;
            if (child != null)
            {
                child.removeEventListener("rollOver", OnFeaturedItemRollOver, false);
                child.removeEventListener("rollOut", OnFeaturedItemRollOut, false);
            }
        }

        /// <summary>
        /// Pauses scrolling only if the tooltip is actually on stage. Its removed-from-stage event
        /// later resets the timer, so a full interval passes after the tooltip closes.
        /// </summary>
        protected virtual void OnFeaturedInfoTooltipShown(RxEquipmentSlot slot)
        {
            RxUI3DElement tooltip = slot.GetTooltip();
            if (tooltip != null && tooltip.stage != null)
            {
                StopFeatureGridTimer(); 
                tooltip.addEventListener(Event.REMOVED_FROM_STAGE, OnFeaturedInfoTooltipHidden, false, 0, true);
            }
        }

        protected virtual void OnFeaturedInfoTooltipHidden(Event @event)
        {
            ResetFeatureGridTimer(); 
        }

        /// <summary>
        /// Hovering a featured card halts auto-scroll, so the card does not slide away under the
        /// pointer.
        /// </summary>
        protected virtual void OnFeaturedItemRollOver(RxMouseEvent @event)
        {
            StopFeatureGridTimer(); 

            m_contentView.OnShopItemRollOver(@event);
        }

        protected virtual void OnFeaturedItemRollOut(RxMouseEvent @event)
        {
            // Uses start rather than reset: this creates the timer if needed and does not clear
            // its count.
            StartFeatureGridTimer(); 

            m_contentView.OnShopItemRollOut(@event);
        }

        private void OnFeatureGridScrollStart(Event e)
        {
            StopFeatureGridTimer(); 
        }
        
        /// <summary>
        /// When a scroll finishes, the timer restarts from zero, the page controls are updated, and
        /// any newly shown offers are reported.
        /// </summary>
        private void OnFeatureGridScrollEnd(Event e)
        {
            ResetFeatureGridTimer(); 

            UpdatePageIndicator();
            SendTelemetryEventForFeaturedItems();
        }

        private void OnScrollPositionChanged(Event e)
        {
            UpdatePageIndicator();
        }
        
        protected virtual void OnPrevButtonClicked()
        {
            if (m_featuredGrid != null)
            {
                // Animates over 0.3, the same duration the timer uses for ScrollToPage.
                m_featuredGrid.ScrollToPreviousPage(0.3);
            }
        }

        protected virtual void OnNextButtonClicked()
        {
            if (m_featuredGrid != null)
            {
                m_featuredGrid.ScrollToNextPage(0.3);
            }
        }

        /// <summary>
        /// Always stops and detaches the timer and the locale callback. The telemetry record is
        /// cleared only when leaving the stage, so a later InitializeView can report offers again.
        /// </summary>
        public virtual void CleanUp(bool removingFromStage = false)
        {
            CleanUpFeatureGridTimer(); 
            RxLocalizationManager.RemoveLocaleChangeCallback(this, OnLocaleChanged);

            if (removingFromStage)
            {
                m_sentTelemetryEvents = null;
            }
        }

        protected virtual void OnShopItemRollOut(RxMouseEvent @event)
        {
            m_contentView.OnShopItemRollOut(@event);
        }

        protected virtual void OnDailyOfferRollOver(RxMouseEvent @event)
        {
            m_contentView.ShowOfferTooltip(@event.target as RxButton, null); 
        }

        public virtual void InitializeView(string currentAisle)
        {
            // The set is created only when missing, so calling InitializeView again keeps the ids
            // already reported.
            if (!PSConverter.ToBoolean(m_sentTelemetryEvents))
            {
                m_sentTelemetryEvents = Object_fn.Object();
            }

            if (m_featuredGrid != null)
            {
                StartFeatureGridTimer(); 
            }

            RefreshStoreOffers(currentAisle); 

            RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged); 

            // Telemetry is sent only while on stage; otherwise the first scroll end sends it.
            if (stage != null)
            {
                SendTelemetryEventForFeaturedItems();
            }
        }

        /// <summary>
        /// Fills the daily card and the featured grid for the given aisle. Returns true when the
        /// daily offer has a valid endTime or when UpdateGrid returns true, and false otherwise.
        /// </summary>
        public virtual bool RefreshStoreOffers(string currentAisle)
        {
            var timedUpdate = false;

            //--Daily/Featured aisles : 1 featured item for each aisle
            var aisle = RxStore.instance.GetAisleByName(currentAisle);
            Vector<RxStore_OfferInfo> featuredItems = null;

            //Daily
            if (m_dailyOffer != null)
            {
                var aisleDailyName = m_dailyOfferAisle;
                var aisleDailyOverrideName = "dailyoverride";
                // For example, "arena" tries offer 0 of "arena_dailyoverride" and falls back to
                // offer 0 of "daily". Any aisle not listed tries "dailyoverride" first.
                if (currentAisle == "enchanting"){aisleDailyOverrideName = "enchanting_dailyoverride";}
                else if (currentAisle == "tournament"){aisleDailyOverrideName = "tournament_dailyoverride";}
                else if (currentAisle == "events"){aisleDailyOverrideName = "events_dailyoverride";}
                else if (currentAisle == "arena"){aisleDailyOverrideName = "arena_dailyoverride";}
                else if (currentAisle == "forge"){aisleDailyOverrideName = "forge_dailyoverride";}

                var dailyOfferInfo = RxStore.instance.GetOfferByAisleAndIndex(aisleDailyOverrideName, 0);
                if (dailyOfferInfo == null)
                {
                    dailyOfferInfo = RxStore.instance.GetOfferByAisleAndIndex(aisleDailyName, 0);
                }
                if (dailyOfferInfo != null)
                {
                    m_dailyOffer.visible = true;
                    m_dailyOffer.SetData(dailyOfferInfo);
                    // The callback is registered under "daily" even when the offer came from an
                    // override aisle.
                    m_contentView.SetupChildCallback(m_dailyOffer, aisleDailyName);

                    if (RxDate.IsValid(dailyOfferInfo.endTime))
                    {
                        timedUpdate = true;
                    }
                }
                else 
                {
                    // With neither an override nor a daily offer, the card is hidden instead of
                    // keeping stale data.
                    m_dailyOffer.visible = false;
                }
            }

            //Featured
            if (currentAisle == "enchanting")
            {
                aisle = RxStore.instance.GetAisleByName("enchanting_featured");
            }
            else if (currentAisle == "tournament")
            {
                aisle = RxStore.instance.GetAisleByName("tournament_featured");
            }
            else if (currentAisle == "events")
            {
                aisle = RxStore.instance.GetAisleByName("events_featured");
            }
            else if (currentAisle == "arena")
            {
                aisle = RxStore.instance.GetAisleByName("arena_featured");
            }
            else if (currentAisle == "forge")
            {
                // Only forge falls back to the main featured aisle when its own aisle is missing
                // or has no offers. The other special aisles leave the grid and indicator
                // unchanged in that case.
                aisle = RxStore.instance.GetAisleByName("forge_featured");
                if (aisle == null || aisle.offers == null)
                {
                    aisle = RxStore.instance.GetAisleByName(m_featuredGridAisle);
                }
            }
            else
            {
                aisle = RxStore.instance.GetAisleByName(m_featuredGridAisle);
            }

            if (aisle != null && aisle.offers != null)
            {
                // Copy the (filtered) list of featured items contained within the aisle
                featuredItems = aisle.offers.concat();

                if (m_featuredGrid != null)
                {
                    // Can only raise timedUpdate, never clear a true value set by the daily offer.
                    timedUpdate = m_contentView.UpdateGrid(m_featuredGrid, featuredItems)? true : timedUpdate;
                }

                if (m_featuredPageIndicator != null)
                {
                    var verticalLayout = m_featuredPageIndicator.GetLayout() as RxVerticalGridLayout;
                    if (verticalLayout != null)
                    {
                        // Makes the indicator layout's grid width, in cells, equal to the number
                        // of offers.
                        verticalLayout.SetGridWidth((int)featuredItems.length);
                    }

                    int itemCount = PSConverter.ToInt((featuredItems == null) ? 0 : featuredItems.length);
                    // Only the length of this zero-filled vector matters: one indicator cell per
                    // offer, so 5 offers give 5 cells.
                    m_featuredPageIndicator.UpdateDataProviderWithSource(new Vector<int>((uint)itemCount, false));
                    m_featuredPageIndicator.SetSelectedIndex(-1, false);
                }
            }

            // A null or empty aisle name skips the page-control refresh.
            if (PSConverter.ToBoolean(currentAisle))
            {
                UpdatePageIndicator();
            }

            return timedUpdate;
        }

        public virtual void ToggleBusyState(bool value)
        {
            if (m_dailyOffer != null)
            {
                m_dailyOffer.enabled = !value;
            }
        }

        /// <summary>
        /// Derives a 1-based current page from the grid's scroll position and sets the label,
        /// buttons and indicator from it. Example: 4 pages, scroll on page index 2 gives
        /// currentPage 3 and a label showing 3 and 4, with both buttons enabled; on page 4, Next is
        /// disabled.
        /// </summary>
        private void UpdatePageIndicator()
        {
            if (m_featuredGrid != null)
            {
                // The defaults of 1 and 1 apply when there is no layout, and they hide all page
                // controls.
                int totalPages = 1;
                int currentPage = 1;

                var layout = m_featuredGrid.GetLayout();
                if (layout != null)
                {
                    totalPages = layout.totalPages;
                    currentPage = layout.GetPageForScrollPosition(m_featuredGrid.scrollPosition) + 1;
                }

                bool isVisible = totalPages > 1;

                if (m_pageIndicatorField != null)
                {
                    m_pageIndicatorField.visible = isVisible;
                    if (isVisible)
                    {
                        m_pageIndicatorField.SetLocaleId("label_simple_page_indicator", Array_fn.Array(new int[] { currentPage, totalPages }), false);
                    }
                }

                if (m_featuredNextButton != null)
                {
                    m_featuredNextButton.visible = isVisible;
                    // Disabling, not hiding, at the ends keeps both buttons in place while paging.
                    m_featuredNextButton.SetEnabled(currentPage != totalPages, false);
                }

                if (m_featuredPrevButton != null)
                {
                    m_featuredPrevButton.visible = isVisible;
                    m_featuredPrevButton.SetEnabled(currentPage != 1, false);
                }

                if (m_featuredPageIndicator != null)
                {
                    // Converts the 1-based page back to a zero-based indicator index.
                    m_featuredPageIndicator.SetSelectedIndex(currentPage-1, false);
                }
            }
        }

        /// <summary>
        /// A busy parent pauses auto-scroll; when it is no longer busy the interval restarts from
        /// zero.
        /// </summary>
        public virtual void OnParentBusyStateChanged(bool isBusy)
        {
            if (isBusy)
            {
                StopFeatureGridTimer();
            }
            else
            {
                ResetFeatureGridTimer();
            }
        }

        /// <summary>
        /// Does nothing until the featured grid exists. Unlike the skin listeners, this listener is
        /// a strong reference, so CleanUpFeatureGridTimer removes it explicitly.
        /// </summary>
        public virtual void StartFeatureGridTimer()
        {
            if (m_featuredGrid != null)
            {
                if (m_featureGridTimer == null)
                {
                    m_featureGridTimer = new Timer(FEATURE_GRID_AUTO_SCROLL_TIME);
                    m_featureGridTimer.addEventListener("TIMER", OnFeatureGridTimer, false, 0, false);
                }
                m_featureGridTimer.start();
            }
        }

        public virtual void StopFeatureGridTimer()
        {
            if (m_featureGridTimer != null)
            {
                m_featureGridTimer.stop();
            }
        }

        /// <summary>
        /// Restarts the countdown only on an existing timer; it never creates one.
        /// </summary>
        public virtual void ResetFeatureGridTimer()
        {
            if (m_featureGridTimer != null)
            {
                m_featureGridTimer.reset();
                m_featureGridTimer.start();
            }
        }

        private void CleanUpFeatureGridTimer()
        {
            if (m_featureGridTimer != null)
            {
                m_featureGridTimer.stop();
                m_featureGridTimer.removeEventListener("TIMER", OnFeatureGridTimer, false);
                m_featureGridTimer = null;
            }
        }

        /// <summary>
        /// Advances one page and wraps with the modulo. Example: 3 pages with currentPage 2 gives
        /// (2+1)%3 = 0, scrolling back to the first page. A layout reporting 0 pages is skipped.
        /// </summary>
        private void OnFeatureGridTimer(TimerEvent @event)
        {
            if (m_featuredGrid != null)
            {
                var layout = m_featuredGrid.GetLayout();
                if (layout != null && layout.totalPages > 0)
                {
                    int nextPage = (layout.currentPage + 1) % layout.totalPages;
                    m_featuredGrid.ScrollToPage(nextPage, 0.3);
                }
            }
        }
                
        protected virtual void OnPageIndicatorSelectionChanged(RxUISelectionEvent @event)
        {
            // -1 means no selection, as set when the indicator is cleared, so it is ignored; any
            // real index is scrolled into view.
            if (m_featuredGrid != null && @event.newIndex != -1)
            {
                m_featuredGrid.ScrollIndexIntoView(@event.newIndex, true, 0.25);
            }
        }

        public override bool UpdateBounds()
        {
            var needsLayout = base.UpdateBounds();

            if (m_featuredPageIndicator != null && m_featuredGrid != null)
            {
                // Centers the indicator horizontally under the grid: a grid 600 wide and an
                // indicator 120 wide give x = 240.
                m_featuredPageIndicator.x = PSConverter.ToInt((m_featuredGrid.width - m_featuredPageIndicator.width) * 0.5);
            }

            return needsLayout;
        }

        /// <summary>
        /// Rebuilds grid cells and re-applies the daily offer's own data so their text is produced
        /// again in the new language.
        /// </summary>
        private void OnLocaleChanged(Event @event)
        {
            if (m_featuredGrid != null)
            {
                m_featuredGrid.RefreshCells();
            }

            if(m_dailyOffer != null)
            {
                m_dailyOffer.SetData(m_dailyOffer.GetData());
            }
        }

        /// <summary>
        /// Reports a show-offer telemetry event for each featured cell whose offer has not been
        /// reported yet. Nothing is sent while a store update is pending. Cells that are not
        /// buttons, or that carry no offer data, are skipped.
        /// </summary>
        private void SendTelemetryEventForFeaturedItems()
        {
            if (m_featuredGrid != null && !RxStore.instance.IsStoreUpdatePending())
            {
                var gridSize = m_featuredGrid.GetNumItems();
                for (var i = 0; i < gridSize; ++i)
                {
                    var featuredItem = m_featuredGrid.GetCellForIndex(i) as RxButton; 
                    if (featuredItem != null)
                    {
                        var offerInfo = featuredItem.GetData() as RxStore_OfferInfo; 
                        if (offerInfo != null)
                        {
                            // Skips when the set has not been created or the id is already in it.
                            // The id is recorded before sending, so each offer is reported only
                            // once.
                            if (!PSConverter.ToBoolean(m_sentTelemetryEvents) || Dynamic.hasOwnProperty(m_sentTelemetryEvents, offerInfo.telemetryId))
                            {
                                continue;
                            }
                            Dynamic.setProperty(m_sentTelemetryEvents, offerInfo.telemetryId, true);

                            var data = m_contentView.CreateUIShowOfferTelemetryData(offerInfo);
                            RxTelemetry.SendUIShowOfferTelemetryEvent(data, null);
                        }
                    }                    
                }
            }
        }
	}
}
