/*
 * Builds the in-game shop panel, which shows store categories as dropdown menus or a list and
 * loads the chosen aisle into a content view. Skin parts are captured as they arrive in
 * OnSkinPartAdded, and OnChildrenCreated then builds one dropdown entry per valid category row of
 * the store categories CSV into m_storeCategories, the data provider that both the category list
 * and the menu bar use. Once the panel is on stage, OnAddedToStageAndInitialized subscribes to
 * store events, refreshes aisle counts and loads the selected or default aisle. Store update
 * events drive a busy overlay, and OnRemovedFromStage undoes those subscriptions and clears the
 * selection. LayoutChildren fits the panel height to the stage between fixed limits and stretches
 * the edges, background and content view to match.
 */
using flash.events;
using flash.external;
using flash.geom;
using flash.utils;

using game.actor;
using game.asset;
using game.constants;
using game.core;
using game.events;
using game.messages;
using game.messages.store;
using game.mission;
using game.scene;
using game.store;
using game.ui3d.controls;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.layouts;
using game.ui3d.social;
using game.ui3d.store;
using game.ui3d.shop;

using engine.core;

using _root;

namespace game.ui3d.panels
{
    

	public class RxShopPanel : RxPanel
	{
		
		
		/// <summary>
		/// Launch parameters decide the mouse shield alpha, the minimum Y and auto layout; mobile
		/// targets also disable the game scene while the shop is shown.
		/// </summary>
		public RxShopPanel() : base("combined_shop")
		{
			if (RxLaunchParameters.GetBoolean("showMouseShieldBehindPanels"))
			{
				m_mouseShieldAlpha = 1;
			}

			if (RxTarget.IsMobile())
			{
				m_disableGameSceneOnShow = true;
			}
			
			m_minY = (double) RxLaunchParameters.GetNumber("shopPanelMinY");
			SetAutoLayoutChildren((bool) RxLaunchParameters.GetBoolean("shopPanelAutoLayout"));
			m_animationsEnabled = false;
		}

		/// <summary>
		/// Any layer index other than 0, 1 or 2 gets the same size as layer 0.
		/// </summary>
		protected override int  GetTextRendererSizeForLayer ( int layerIndex )
		{
			
			if (layerIndex == 0)
			{
				return 128;
			}
		
			if (layerIndex == 1)
			{
				return 5376;
			}

			if (layerIndex == 2)
			{
				return 256;
			}
			
			return 128;
		}
		

		/// <summary>
		/// Called once per named skin part; each branch keeps a typed reference and sets up that
		/// part, and unknown names are ignored.
		/// </summary>
		protected override void  OnSkinPartAdded ( string name, RxUI3DElement  element )
		{
			if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback( OnCloseButtonClicked );
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId( "panel_header_shop" );
			}

			else if (name == "categoryList")
			{
				m_categoryList = element as RxDataGrid;
				m_categoryList.addEventListener( "RxSelectionChanged", (System.Action<RxUISelectionEvent>)OnAisleSelected, false, 0, true );
				m_categoryList.SetSelectionMode( 0 );
			}
			
			else if (name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}

			else if (name == "contentView")
			{
				m_contentView = element as RxShopContentView;
			}
			else if (name == "featuredButton")
			{
				m_featuredButton = element as RxButton;
				m_featuredButton.SetAutoSizeEnabled(true, false, true);
				m_featuredButton.SetAutoLayoutLabel(true, false);
				m_featuredButton.SetPadding(15, 15, 0, 0);
				m_featuredButton.SetCallback(OnFeaturedButtonClicked);
				m_featuredButton.SetLocaleId( "store_label_featured" );
				
				// The featured button stays in the skin but is hidden when the store has no
				// "featured" category.
				if(IsValidCategoryName("featured") == false)
				{
					m_featuredButton.visible = false;
				}
			}
			
			else if (name == "menuBar")
			{
				m_menuBar = element as RxDataGrid;
				m_menuBar.SetClippingEnabled( false );
				m_menuBar.SetSelectionMode( 3 );
				m_menuBar.addEventListener( "childAdded", (System.Action<RxDataGridEvent>)OnMenuBarChildAdded, false, 0, true );
				m_menuBar.addEventListener( "resize", (System.Action<Event>)OnMenuBarResized, false, 0, true );
				
				// Item sizes are cleared and size-to-content is set so the menu bar grows with its
				// dropdown buttons, which in turn fires the resize handler.
				RxLinearLayout layout = m_menuBar.GetLayout() as RxLinearLayout;
				if (layout != null)
				{
					layout.ClearItemSizes();
					layout.SetSizeToContent(true);
				}
			}
			
			else if (name == "menuBarContainer")
			{
				m_menuBarContainer = element as RxUIElementContainer;
				m_menuBarContainer.addEventListener( "resize", (System.Action<Event>)OnMenuBarResized, false, 0, true );
			}

			else if (name == "background")
			{
				m_background = element as RxBitmap;
			}

			else if(name == "busyContainer")
			{
				m_busyContainer = element;
			}

			else if (name == "busyLabelField")
			{
				m_busyLabelField = element as RxTextLabel;
				m_busyLabelField.SetLocaleId( "label_updating_store" );
			}
			else if(name == "busyBackground")
			{
				m_busyBackground = element as RxBitmap;
			}
			
			else if (name == "footer")
			{
				m_footer = element as RxBitmap;
			}

			else if (name == "leftEdge")
			{
				m_leftEdge = element as RxBitmap;
			}
			
			else if (name == "rightEdge")
			{
				m_rightEdge = element as RxBitmap;
			}
			
			else if(name == "goldCurrencyDisplay")
			{
				m_goldCurrencyDisplay = element as RxCurrencyDisplay;
				m_goldCurrencyDisplay.SetCurrencyItemName("gold");
			}
			
			else if(name == "gemCurrencyDisplay")
			{
				m_gemCurrencyDisplay = element as RxCurrencyDisplay;
				m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
			}
		}

		/// <summary>
		/// The panel's context is the selected aisle name, which is null after the panel leaves the
		/// stage.
		/// </summary>
		public override string GetContext()
		{
			return m_selectedAisle;
		}

		protected virtual void  OnMenuBarResized ( Event @event )
		{
			LayoutChildren();
		}

		/// <summary>
		/// Returns true whenever the shop is unlocked, whether this call hid the visible shop or
		/// showed it, and returns false with no effect while it is locked. A non-empty
		/// lastSeenPanel is recorded before showing, so closing the shop can return there.
		/// </summary>
		public static bool ToggleShop ( bool isKeyPress, string context = null, string spawnerName = "hud_shop", int layer = -1, string lastSeenPanel = "" )
		{
			if (RxMissionManager.instance.IsShopUnlocked())
			{	
				
				bool isVisible = Rx3DDialogManager.instance.IsDialogVisible( "shop" );

				if (isVisible == true)
				{
					Rx3DDialogManager.instance.HideGamePanels( false );
				}

				else
				{	
					
					if (lastSeenPanel != string.Empty)
					{
						Rx3DDialogManager.instance.SetLastPanelSeen( lastSeenPanel, null );
					}
					Rx3DDialogManager.instance.ShowGamePanel( "shop", context, spawnerName, layer );
				}
				return true;
			}
			
			return false;
		}
		

		/// <summary>
		/// Each dropdown the menu bar creates for a category gets the same look and a selection
		/// handler that loads the clicked aisle.
		/// </summary>
		protected virtual void  OnMenuBarChildAdded ( RxDataGridEvent @event )
		{
			RxDropdownMenu dropdownMenu = @event.child as RxDropdownMenu;
			
			if (dropdownMenu != null)
			{
				dropdownMenu.SetDropdownPosition( "bottom" );
				dropdownMenu.SetSelectionMode(1U);
				dropdownMenu.SetButtonPadding(15, 15, 0, 0);
				dropdownMenu.SetButtonAutoSizeEnabled(true, false);
				dropdownMenu.SetSizeToContent(true);
				dropdownMenu.SetButtonAutoLayoutLabel(true, false);
			
				dropdownMenu.addEventListener( "RxSelectionChanged", (System.Action<RxUISelectionEvent>)OnAisleClicked, false, 0, true );
				

			}
		}

		
		/// <summary>
		/// Row 0 of the categories CSV is skipped, and rows whose category fails
		/// IsValidCategoryName are dropped. RefreshCategoryAisles repeats this same filter so its
		/// item index lines up with the entries added here.
		/// </summary>
		protected override void  OnChildrenCreated ( bool success )
		{
			base.OnChildrenCreated( success );
			
			if (success)
			{
				string displayName;
				
				Array currentAisles;
				Array storeAislesAllowed = RxLaunchParameters.GetArray("store_aisles", false, false, ",");

				for (int i = 1; i < RxGlobalAssets.s_storeCategoriesCSV.rows; i++)
				{
					if ( IsValidCategoryName((string) RxGlobalAssets.s_storeCategoriesCSV.GetColString( "category", i )) == false)
					{
						continue;
					}

					currentAisles = RxGlobalAssets.s_storeCategoriesCSV.GetColStringArray( "aisles", i );
					displayName = RxGlobalAssets.s_storeCategoriesCSV.GetColString( "displayNameId", i );
				
					RxArrayCollection aisleCollection = new RxArrayCollection( currentAisles );
					// With a "store_aisles" list such as "daily,featured", only those aisles stay
					// in each dropdown; an absent or empty list keeps every aisle.
					if(storeAislesAllowed != null && storeAislesAllowed.length > 0)
					{
						aisleCollection.Filter(storeAislesAllowed, AisleFilterFunction );
					}

					RxDropdownData dropdownData = new RxDropdownData (displayName, aisleCollection);	

				
					m_storeCategories.AddItem ( dropdownData );
				}
			
				RefreshCategoryAisles();	

				if (m_categoryList != null)
				{
					m_categoryList.SetDataProvider( m_storeCategories );
				
					if (m_scrollBar != null)
					{
						m_categoryList.SetScrollBarComponent( m_scrollBar, false );
					}
				}

				if (m_menuBar != null)
				{
					m_menuBar.SetDataProvider( m_storeCategories );
					if ( m_menuBarContainer != null )
					{
						// The container copies the menu bar's horizontal gap so its spacing
						// matches the bar's.
						m_menuBarContainer.GetLayout().SetHorizontalGap(m_menuBar.GetLayout().GetHorizontalGap());
					}
					
				}
			
			}

			// The currency displays are bound to the local hero even when child creation failed.
			RxHeroLocal player  = RxHeroLocal.FindPlayer();

			if (m_goldCurrencyDisplay != null)
			{
				m_goldCurrencyDisplay.SetHero(player);
			}
			
			if (m_gemCurrencyDisplay != null)
			{
				m_gemCurrencyDisplay.SetHero(player);
			}
			
			
		}

		/// <summary>
		/// Filter predicate for a category's aisles, with token being the allowed-aisle list from
		/// "store_aisles". A null aisle is rejected and a null list accepts everything. When
		/// "store_aisles_locked_enabled" is present and false, aisles whose prerequisite check
		/// returns non-zero are hidden; an absent parameter counts as true. A first token of "all"
		/// then accepts any aisle, and otherwise the aisle must appear in the list, so "weapons"
		/// fails against "daily,featured".
		/// </summary>
		private bool AisleFilterFunction(string data, Array token)
	 	{
			if (data == null)
			{
				return false;
			}
			

			if(token == null)
			{
				return true;
			}
			
			bool store_aisles_locked_enabled_defined = RxLaunchParameters.Exists("store_aisles_locked_enabled");
			bool store_aisles_locked_enabled = !store_aisles_locked_enabled_defined || RxLaunchParameters.GetBoolean("store_aisles_locked_enabled");
			
			if( store_aisles_locked_enabled == false && RxStore.instance.CheckAisleUnlockedPrereqs((string)data) != 0)
			{
				return false;
			}
			
			
			if("all" == (string)token[0])
			{
				return true;
			}

			return (token.indexOf((string)data, 0) != -1);
	 	}
		
		/// <summary>
		/// A null name falls back to the "store_default_aisle" parameter or to "bestsellers". An
		/// invalid name is ignored and leaves the current selection unchanged.
		/// </summary>
		public virtual void  LoadAisle ( string aisleName )
		{	
			if (aisleName == null)
			{
				if (RxLaunchParameters.Exists("store_default_aisle"))
				{
					aisleName = RxLaunchParameters.GetString("store_default_aisle");
				}
				else
				{
					aisleName = "bestsellers";
				}

			}
			
			
			if (IsValidAisleName( aisleName ) == false)
			{
				
				return;
			}

			m_selectedAisle = aisleName;

			//iOs will let us purchase things before the shop is fully updated from the server
			//which is bad.  So we have to wait until it's in the stage and has had OnAddedToStageAndInitialized
			//called until we load in the aisle contents.
			if (m_childrenCreated == true && stage != null)
			{
				if (m_contentView != null)
				{
					m_contentView.LoadStoreAisle( m_selectedAisle );
					// The content view signals when the aisle is ready; OnContentViewInitialized
					// then sets up the cutout and announces the dialog as shown.
					m_contentView.addEventListener( "RxInitialized", (System.Action<RxUIEvent>)OnContentViewInitialized, false, 0, true );
				}
			}
		}

		/// <summary>
		/// When the aisle shows an actor viewer, the panel background is hidden and the viewer's
		/// bounds changes keep the mouse shield cutout updated; without a viewer the background is
		/// shown again.
		/// </summary>
		protected virtual void OnContentViewInitialized(RxUIEvent @event)
		{
			if (m_contentView != null)
			{
				RxActorViewer actorViewer = m_contentView.GetActorViewer();

				if (actorViewer != null)
				{
					actorViewer.addEventListener( "RxBoundsUpdate", (System.Action<Event>)OnActorViewerBoundsUpdate, false, 0, true );		
					if ( m_background != null )
					{
						m_background.visible = false;
					}
				}
				else if ( m_background != null )
				{
					m_background.visible = true;
				}
				UpdateCutoutRectForActorViewer();
				if ( stage != null )
				{
					Rx3DDialogManager.instance.DispatchDialogShow( this );
				}
			}

		}

		protected virtual void OnActorViewerBoundsUpdate(Event @event)
		{
			UpdateCutoutRectForActorViewer();
		}

		/// <summary>
		/// Cuts a hole in the mouse shield over the actor viewer so input reaches the viewer. The
		/// position comes from GetBounds, while the size is the viewer's own width and height. No
		/// viewer means the cutout is removed.
		/// </summary>
		private void UpdateCutoutRectForActorViewer()
		{
			if (m_contentView != null && m_mouseShield != null)
			{
				RxActorViewer actorViewer = m_contentView.GetActorViewer();
				if (actorViewer != null)
				{
					Rectangle bounds = actorViewer.GetBounds();
					m_mouseShield.SetCutoutRect( new Rectangle( bounds.x, bounds.y, actorViewer.width, actorViewer.height ) );
				}
				else
				{
					m_mouseShield.SetCutoutRect( null );
				}
			}
		}

		public virtual string GetSelectedAisleName()
		{
			return m_selectedAisle;
		}

		private static bool IsValidAisleName ( string aisleName )
		{
			return RxStore.IsValidAisleName(aisleName);
		}

		private static bool IsValidCategoryName ( string categoryName )
		{
			return RxStore.IsValidCategoryName(categoryName);
		}

		/// <summary>
		/// m_busy is stored at once, but the overlay, scroll bar input and content view are only
		/// updated after children exist.
		/// </summary>
		private void  ToggleBusyState ( bool value )
		{
			m_busy = value;
			
			if( m_childrenCreated)
			{
				if (m_busyContainer != null)
				{
					m_busyContainer.visible = value;
				}
				
				if (m_scrollBar != null)
				{
					m_scrollBar.mouseChildren = !value;
				}
	
				if (m_contentView != null)
				{
					m_contentView.OnParentBusyStateChanged( value );
				}
			}
		}

		/// <summary>
		/// A purchase can change offer and free-offer counts, so both the dropdowns and the shown
		/// offers are rebuilt.
		/// </summary>
		protected virtual void  OnPurchaseComplete ( RxStoreEvent @event )
		{
			RefreshCategoryAisles();
			if (m_contentView != null)
			{
				m_contentView.RefreshStoreOffers();
			}
		}

		protected virtual void  OnStoreUpdated ( RxStoreEvent @event )
		{
			RefreshCategoryAisles();
			if (m_contentView != null)
			{
				m_contentView.RefreshStoreOffers();
			}
			
			// The busy overlay stays up while the store still reports a pending update.
			if (RxStore.instance.IsStoreUpdatePending() == false)
			{
				ToggleBusyState( false );
			}
		}
		
		
		/// <summary>
		/// Re-reads each valid category row and updates the matching dropdown entry in
		/// m_storeCategories by position. Aisles the store knows about but that have no offers are
		/// removed; aisles with no store info are kept. The removal walks backwards so splice does
		/// not shift entries still to be checked, and the comparator keeps the CSV order using the
		/// untouched copy. buttonCount ends as the total of free offers over the remaining aisles.
		/// </summary>
		protected virtual void  RefreshCategoryAisles ()
		{
			if (m_childrenCreated == false)
			{
				return;
			}
			
			string aisleName;
			int itemIndex = 0;
			RxDropdownData rxDropdownData;
			Array aisles;
			Array originalAisles;
			
			for (int i=1; i< RxGlobalAssets.s_storeCategoriesCSV.rows; i++)
			{
				if ( IsValidCategoryName((string) RxGlobalAssets.s_storeCategoriesCSV.GetColString( "category", i )) == false)
				{
					continue;
				}


				rxDropdownData = m_storeCategories.GetItemAt( itemIndex++ ) as RxDropdownData;
				aisles = RxGlobalAssets.s_storeCategoriesCSV.GetColStringArray( "aisles", i );

				originalAisles = aisles.concat();
				for (int ii = (int) (aisles.length - 1); ii >=0; ii--)
				{
					aisleName = (string)aisles[ii];
					RxStore_AisleInfo aisleInfo = RxStore.instance.GetAisleByName( aisleName );
					if( aisleInfo != null && aisleInfo.offers.length == 0 )
					{
						aisles.splice( ii, 1 ); // Remove aisles with no offers 
					}
				}
				
				rxDropdownData.buttonCount = 0;
				rxDropdownData.dropdownItems.UpdateSourceWithNewSource( aisles, (string a, string b) => {
					return originalAisles.indexOf(a) - originalAisles.indexOf(b);
				});
				
				foreach(object aisle in rxDropdownData.dropdownItems.GetSource())
				{
					aisleName = (string) aisle;		
					rxDropdownData.buttonCount += RxStore.instance.GetNumFreeOffers(new Array (aisleName));
				}
	
			}
		
			// Passing -1 redraws every cell so the new counts appear on the buttons.
			if (m_menuBar != null)
			{
				m_menuBar.RefreshCells( -1 );
			}
			
			if (m_featuredButton != null)
			{
				// The featured counter adds free offers from these four aisles.
				int numFreeOffers =  RxStore.instance.GetNumFreeOffers(new Array("bestsellers", "daily", "dailyoverride", "featured"));
				m_featuredButton.SetCounterValue(numFreeOffers, true );
			}

		}
		
		protected virtual void  OnStoreUpdateInitiated ( RxStoreEvent @event )
		{
			ToggleBusyState( true );
		}
		

		/// <summary>
		/// The store listeners use strong references, so OnRemovedFromStage must remove them. The
		/// selection index falls back to 0 when there is no selected aisle or it is not found.
		/// </summary>
		protected override void  OnAddedToStageAndInitialized ()
		{	
			
			RxStore.instance.addEventListener( "RxStoreUpdateInitiated", (System.Action<RxStoreEvent>)OnStoreUpdateInitiated, false, 0, false );
			RxStore.instance.addEventListener( "RxStoreUpdated", (System.Action<RxStoreEvent>)OnStoreUpdated, false, 0, false );
			RxStore.instance.addEventListener( "RxStorePurchaseComplete", (System.Action<RxStoreEvent>)OnPurchaseComplete, false, 0, false );
				
			
			//select the currently selected aisle
			int indexOfSelectedAisle = 0;
			if (m_selectedAisle != null)
			{
				indexOfSelectedAisle = m_storeCategories.GetIndexOfItem( m_selectedAisle );
				if (indexOfSelectedAisle == -1)
				{
					indexOfSelectedAisle = 0;
				}
			}
			
			if (m_categoryList != null)
			{
				m_categoryList.SetSelectedIndex( indexOfSelectedAisle, true);
			}
			
			if (m_menuBar != null)
			{
				RefreshCategoryAisles();
			}
			
			
			// Layout is only redone when the stage height changed since the last layout.
			if (m_lastStageSize != RxUI.stageHeight)
			{
				LayoutChildren();
			}
			
			
			// A null m_selectedAisle here loads the default aisle.
			LoadAisle( m_selectedAisle );
		
			
			// Matches the busy overlay to the store's state at show time, covering an update that
			// started while the panel was hidden.
			ToggleBusyState( RxStore.instance.IsStoreUpdatePending() );
			
			
			// The chat window is hidden while the shop is on stage and shown again on removal.
			RxChatWindow chatWindow = Rx3DDialogManager.instance.GetChatWindow();
			if (chatWindow != null)
			{
				chatWindow.visible = false;
			}
		}
		


		protected override void  OnRemovedFromStage ()
		{
			base.OnRemovedFromStage();
			
			if (m_contentView != null)
			{
				m_contentView.CleanUpView(true);
			}
			
			// Clearing the selection makes the next show open the default aisle.
			m_selectedAisle = null;
			RxStore.instance.removeEventListener( "RxStoreUpdateInitiated", (System.Action<RxStoreEvent>)OnStoreUpdateInitiated, false );
			RxStore.instance.removeEventListener( "RxStoreUpdated", (System.Action<RxStoreEvent>)OnStoreUpdated, false );			
			RxStore.instance.removeEventListener( "RxStorePurchaseComplete", (System.Action<RxStoreEvent>)OnPurchaseComplete, false );
			
			if (m_categoryList != null)
			{
				m_categoryList.removeEventListener( "RxSelectionChanged", (System.Action<RxUISelectionEvent>)OnAisleSelected, false );
			}
			
			if (m_menuBar != null)
			{
				m_menuBar.removeEventListener( "childAdded", (System.Action<RxDataGridEvent>)OnMenuBarChildAdded, false );
				m_menuBar.removeEventListener( "resize", (System.Action<Event>)OnMenuBarResized, false );
			}
			
			if (m_menuBarContainer != null)
			{
				m_menuBarContainer.removeEventListener( "resize", (System.Action<Event>)OnMenuBarResized, false );
			}
			
			RxChatWindow chatWindow = Rx3DDialogManager.instance.GetChatWindow();
			if (chatWindow != null)
			{
				chatWindow.visible = true;
			}
			
			game.ui3d.controls.RxBitmap.ClearTemporaryAssetReferences();
		}
		/// <summary>
		/// Height is the stage height clamped to MIN_HEIGHT and to MAX_HEIGHT, or to
		/// "shopPanelMaxHeight" when that is positive. With a stage of 500 the height is 620, and
		/// with 1200 it is 960. With height 800 and m_minY 40, adjHeight is 760; a footer 50 high
		/// goes to y 710 and the content view ends above it.
		/// </summary>
		protected override void LayoutChildren()
		{
			double maxHeight = MAX_HEIGHT;
			double heightOverride = RxLaunchParameters.GetNumber("shopPanelMaxHeight");
			
			if (heightOverride > 0)
			{
				maxHeight = heightOverride;
			}
			
			m_lastStageSize = RxUI.stageHeight;
			this.m_height = Math.min(Math.max(MIN_HEIGHT, (double)m_lastStageSize), maxHeight);
			int adjHeight = (int)(height - m_minY);

			double adjFooterHeight = 0;
			if (m_footer != null)
			{	
				adjFooterHeight = m_footer.height;
				m_footer.y = adjHeight - adjFooterHeight;
			}
			
			if (m_leftEdge != null)
			{
				m_leftEdge.height =  adjHeight - m_leftEdge.y;
			}
			
			if (m_rightEdge != null)
			{
			
				m_rightEdge.height = adjHeight - m_rightEdge.y;
			}
			
			if (m_background != null)
			{
			
			        m_background.height = adjHeight - m_background.y + m_additionalBgPadding;
			}

			if (m_contentView != null)
			{
			
				m_contentView.height = adjHeight - adjFooterHeight - m_contentView.y; 
			}
			
			if (m_busyBackground != null)
			{
			
				m_busyBackground.height = adjHeight - m_busyBackground.y + m_additionalBgPadding;
			}

			if (m_menuBarContainer != null)
			{			
				// Centers the menu bar container: a panel width of 1000 and a container width of
				// 400 give x = 300.
				m_menuBarContainer.x = (int)((width - m_menuBarContainer.width) * 0.5);
			}
		}
		

		/// <summary>
		/// After base positioning the layout is redone, and the panel is pushed down to m_minY when
		/// that value is set.
		/// </summary>
		protected override void  PositionDialog ()
		{
			
			base.PositionDialog();

			LayoutChildren();
			
			if (m_contentView != null)
			{
				m_contentView.InvalidateDisplayState();
			}
			if (double.IsNaN(m_minY) == false && y < m_minY)
			{
				y = m_minY;
			}
		}
		/// <summary>
		/// Bounds are invalidated before base handling so the resize works from fresh bounds.
		/// </summary>
		protected override void OnStageResized(Event @event)
		{
			InvalidateBounds(false);
			base.OnStageResized(@event);
		}
		/// <summary>
		/// Closing returns to whatever panel was recorded as last seen, such as the one passed to
		/// ToggleShop.
		/// </summary>
		protected virtual void  OnCloseButtonClicked ()
		{
			Hide( true );
			Rx3DDialogManager.instance.GotoLastPanelSeen();
			
		}

		protected virtual void OnBuyGoldButtonClicked()
		{
			RxPurchaseManager3D.ShowBuyGoldDialog(false);
		}	

		protected virtual void OnBuyPlatinumButtonClicked()
		{
			RxPurchaseManager3D.ShowBuyPlatinumDialog(false);
		}
		
		/// <summary>
		/// Does nothing when bestsellers is already loaded; otherwise it loads it and clears every
		/// dropdown selection, since no dropdown matches it.
		/// </summary>
		private void OnFeaturedButtonClicked()
		{
			if( m_selectedAisle != "bestsellers" )
			{
				LoadAisle( "bestsellers" );
				ClearDropdownSelections();
			}
		}
		

		/// <summary>
		/// An index of -1 means the selection was cleared and is ignored.
		/// </summary>
		protected virtual void  OnAisleSelected ( RxUISelectionEvent @event )
		{

			if (@event.newIndex != -1)
			{
		
				string aisleName = m_storeCategories.GetItemAt( @event.newIndex ) as string;
				
				if (m_selectedAisle != aisleName)
				{
					LoadAisle( aisleName );
				}
			}
		}
		
		/// <summary>
		/// Loads only a non-empty aisle that differs from the current one and whose prerequisite
		/// check returns 0. The other dropdowns are cleared either way, and the clicked one keeps
		/// its highlight.
		/// </summary>
		protected virtual void  OnAisleClicked ( RxUISelectionEvent @event )
		{
			RxUI3DElement target = @event.targetElement;
			
			if (target != null)
			{
			
				string aisleName = target.GetData() as string;
			
				if ( !string.IsNullOrEmpty(aisleName) && aisleName != m_selectedAisle && RxStore.instance.CheckAisleUnlockedPrereqs( aisleName ) == 0 )
				{
					
					LoadAisle( aisleName );
				}
			}	
			
			ClearDropdownSelections(@event.target as RxDropdownMenu);
		}

		/// <summary>
		/// A null argument clears every dropdown in the menu bar; otherwise the given one is
		/// skipped.
		/// </summary>
		private void ClearDropdownSelections(RxDropdownMenu dropdownToIgnore = null)
		{
			if (m_menuBar != null)
			{
				
				int numItems = m_menuBar.GetLayout().GetNumItems();
				for(int i = 0; i < numItems; ++i)
				{
					RxDropdownMenu rxDropdownMenu = m_menuBar.GetCellForIndex( i ) as RxDropdownMenu;
					if(rxDropdownMenu != null)
					{
						if(dropdownToIgnore == null || rxDropdownMenu != dropdownToIgnore)
						{
							//Note we want to not call change events here, thus the addition t false here.
							rxDropdownMenu.SetSelectedIndex(-1, false);
						}
					}

				}
			}
		}

		
		/// <summary>
		/// When no layer is given, the "showGameDialogsAboveHud" parameter picks between two fixed
		/// layers.
		/// </summary>
		public override void  Show ( bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1 )
		{	
			int shopPanelLayer = targetLayer;
			if( targetLayer == -1)
			{
				shopPanelLayer = RxLaunchParameters.GetBoolean("showGameDialogsAboveHud") ? 6 : 4;
			}
			
			base.Show( animate, shopPanelLayer, checkForEnvironmentClicks, childIndex );
		}
		
		
		private RxButton m_featuredButton;
		private RxTextLabel m_titleField;
		private RxDataGrid m_categoryList;
		private RxScrollBarBase m_scrollBar;
		private RxShopContentView m_contentView;
		private RxDataGrid m_menuBar;
		private RxUIElementContainer m_menuBarContainer;
		
		/// <summary>
		/// One RxDropdownData per valid category row, in CSV order; the category list and the menu
		/// bar share it as their data provider.
		/// </summary>
		private RxArrayCollection m_storeCategories = new RxArrayCollection();
		
		private RxBitmap m_background;
		private RxBitmap m_busyBackground;
		private RxUI3DElement m_busyContainer;
		private RxTextLabel m_busyLabelField;
		private RxBitmap m_footer;
		private RxBitmap m_leftEdge;
		private RxBitmap m_rightEdge;
		private RxCurrencyDisplay m_goldCurrencyDisplay;
		private RxCurrencyDisplay m_gemCurrencyDisplay;
		
		/// <summary>
		/// Aisle currently loaded or requested; null until LoadAisle sets it and again after
		/// removal from stage.
		/// </summary>
		private string m_selectedAisle;
		private bool m_busy;
		
		/// <summary>
		/// Stage height at the last layout, compared in OnAddedToStageAndInitialized to skip
		/// needless relayout.
		/// </summary>
		private int m_lastStageSize;
		/// <summary>
		/// NaN means no minimum Y, so PositionDialog does not clamp.
		/// </summary>
		protected double m_minY = double.NaN;
		private int m_additionalBgPadding = 0;

		/// <summary>
		/// Limits for the panel height in LayoutChildren; the stage height is clamped between them.
		/// </summary>
		private const int MIN_HEIGHT = 620;
		private const int MAX_HEIGHT = 960;

		

	}


}
