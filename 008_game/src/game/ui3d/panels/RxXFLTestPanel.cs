/*
 * A test panel built from a skin: as each named child part arrives, OnSkinPartAdded stores it in a
 * field and, for buttons, grids and menus, attaches the handler that exercises it.
 * OnChildrenCreated runs after the parts exist, refreshing the item-count labels and filling the
 * equipment tooltip from the local player's equipment inventory. AddItem and RemoveItem act on
 * both grids at once, AddItem also adding a bitmap to each layout container, and both finish by
 * calling UpdateCount. The other handlers cycle a state on each click (layout alignment, tooltip
 * placement, popup menu, busy indicator, looping tween).
 */
using System;
using PlayScript.DynamicRuntime;
using _root;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.inventory;
using engine.math;
using engine.tween;
using game.actor;
using game.inventory;
using game.network;
using game.ui.data;

namespace game.ui3d.panels
{
	public class RxXFLTestPanel : RxPanel
	{
		// skin parts
		protected RxMenu m_menu2;
		/// <summary>
		/// Each field below stays null unless a skin part with the matching name is added; most
		/// handlers check for null first, but the progress-bar and alignment handlers assume their
		/// parts were present.
		/// </summary>
		protected RxEquipmentTooltip m_equipmentTooltip;
		protected RxDataGrid m_grid;
		protected RxDataGrid m_grid2;
		protected RxButton m_addItemButton;
		protected RxButton m_removeItemButton;
		protected RxTextLabel m_numItemsLabel;
		protected RxTextLabel m_numItemsLabel2;
		protected RxButton m_tooltipButton;
		protected RxProgressBar m_bossBar;
		protected RxProgressBar m_healthBar;
		protected RxButton m_addProgressButton;
		protected RxButton m_removeProgressButton;
		protected RxUIElementContainer m_hGroup;
		protected RxUIElementContainer m_vGroup;
		protected RxButton m_changeAlignButton;
		protected RxButton m_busyIndicatorButton;
		protected RxBusyIndicator m_busyIndicator;
		protected RxEquipmentSlot m_equipmentSlot;
		protected RxMenu m_menu;
		protected RxButton m_menuButton;
		protected RxBitmap m_lockImage;
		protected RxToggleButton m_animateButton;

		/// <summary>
		/// Label source for new grid rows; only AddItem changes it, by incrementing, so row labels
		/// stay distinct even after rows are removed.
		/// </summary>
		protected int m_itemIndex; 
		protected RxTextLabel m_testLabel;

		/// <summary>
		/// All arguments go straight to the base panel; the body then turns off the base's
		/// automatic positioning and animations for this panel.
		/// </summary>
		public RxXFLTestPanel (string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0):base( xflFileName, symbolName, preloadBitmaps, frame )
		{
			m_autoPosition = false;
			m_animationsEnabled = false;
		}

		/// <summary>
		/// Called once per named skin part; names that match no branch are ignored, and because of
		/// the `as` casts a part of the wrong type leaves its field null, so the configuring call
		/// right after it would throw.
		/// </summary>
		override protected void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			if ( name == "grid" )
			{
				m_grid = element as RxDataGrid;
				// Each grid starts with an empty RxArrayCollection; AddItem and UpdateCount cast
				// the provider back to that type, so a different provider would make those casts
				// yield null.
				m_grid.SetDataProvider( new RxArrayCollection( null ), null, null ); 

				// Both grids share one click handler, which finds the right grid from the event
				// target; the final true asks for a weak listener reference.
				m_grid.addEventListener ( "childClicked", new Action<RxDataGridEvent>( OnGridItemClicked ), false, 0, true );
			}
			else if ( name == "grid2" )
			{
				m_grid2 = element as RxDataGrid;
				m_grid2.SetDataProvider( new RxArrayCollection( null ), null, null ); 

				m_grid2.addEventListener ( "childClicked", new Action<RxDataGridEvent>( OnGridItemClicked ), false, 0, true );
			}
			else if ( name == "testLabel" )
			{
				m_testLabel = element as RxTextLabel;
				m_testLabel.ToggleStrikethrough( true, 0xff0000, 3 );
			}
			else if ( name == "addItemButton" )
			{
				m_addItemButton = element as RxButton;
				m_addItemButton.SetLabel("Add Item" );
				m_addItemButton.SetCallback( new Action( AddItem ), null );
			}
			else if ( name == "removeItemButton" )
			{
				m_removeItemButton = element as RxButton;
				m_removeItemButton.SetLabel("Remove Item" );
				m_removeItemButton.SetCallback( new Action( RemoveItem ), null );
			}
			else if ( name == "numItemsLabel" )
			{
				m_numItemsLabel = element as RxTextLabel;
			}
			else if ( name == "numItemsLabel2" )
			{
				m_numItemsLabel2 = element as RxTextLabel;
			}
			else if ( name == "tooltipButton" )
			{
				m_tooltipButton = element as RxButton;
				m_tooltipButton.SetLabel("Tooltip" );
				// Placement starts at "top", the first state of the cycle in
				// OnTooltipButtonClicked.
				m_tooltipButton.SetTooltip( "dialog_chestopen_title", "top", null, null, null, null, -1, 0, 0 );
				m_tooltipButton.SetCallback( new Action( OnTooltipButtonClicked ), null );
			}
			else if ( name == "bossBar" )
			{
				m_bossBar = element as RxProgressBar;
				m_bossBar.SetTitleTextLocaleId( "skill_tooltip_current_rank", null );
				m_bossBar.SetInfoTextLocaleId("npc_name_scout_master", null );
				// With a maximum of 100, each ±10 step in the progress handlers moves the boss bar
				// a tenth of its range; the health bar's maximum is not set here and it steps by
				// 0.1.
				m_bossBar.maxValue = 100;
			}
			else if ( name == "healthBar" )
			{
				m_healthBar = element as RxProgressBar;
			}			
			else if ( name == "addProgressButton" )
			{
				m_addProgressButton = element as RxButton;
				m_addProgressButton.SetLabel("Add Progress" );
				m_addProgressButton.SetCallback( new Action( IncrProgressBars ), null );
			}
			else if ( name == "removeProgressButton" )
			{
				m_removeProgressButton = element as RxButton;
				m_removeProgressButton.SetLabel("Remove Progress" );
				m_removeProgressButton.SetCallback( new Action( DecrProgressBars ), null );
			}
			else if ( name == "hGroup" )
			{
				m_hGroup = element as RxUIElementContainer;
			}
			else if ( name == "vGroup" )
			{
				m_vGroup = element as RxUIElementContainer;
			}
			else if ( name == "changeAlignButton" )
			{
				m_changeAlignButton = element as RxButton;
				m_changeAlignButton.SetLabel("Change Align" );
				m_changeAlignButton.SetCallback( new Action( OnChangeAlign ), null );
			}
			else if ( name == "busyIndicatorButton" )
			{
				m_busyIndicatorButton = element as RxButton;
				m_busyIndicatorButton.SetLabel("Toggle Busy" );
				m_busyIndicatorButton.SetCallback( new Action( OnBusyIndicatorButton ), null );
			}
			else if ( name == "busyIndicator" )
			{
				m_busyIndicator = element as RxBusyIndicator;
			}
			else if ( name == "equipmentSlot" )
			{
				m_equipmentSlot = element as RxEquipmentSlot;
				m_equipmentSlot.ConfigureFlags( 17156u );
				m_equipmentSlot.SetData("lockbox_itemSet1_wizard");
			}
			else if ( name == "menu" )
			{
				m_menu = element as RxMenu;
				// This menu is part of the skin and shares OnMenuItemSelected with the popup menu
				// that ToggleMenu creates.
				m_menu.SetMenuItems( Array_fn.Array( (object)new string[] { "1", "2", "3" } ) );
				m_menu.SetMenuSelectCallback ( new Action<object>( OnMenuItemSelected ) );
			}
			else if ( name == "menuButton" )
			{
				m_menuButton = element as RxButton;
				m_menuButton.SetLabel("Menu" );
				m_menuButton.SetCallback( new Action( ToggleMenu ), null );
			}
			else if ( name == "lockImage" )
			{
				m_lockImage = element as RxBitmap;
			}
			else if ( name == "animateButton" )
			{
				m_animateButton = element as RxToggleButton;
				m_animateButton.SetCallback( new Action( OnAnimateButtonClicked ), null );
				m_animateButton.SetLabel("Animate\nImage" );
			}			
			else if ( name == "equipmentTooltip" )
			{
				m_equipmentTooltip = element as RxEquipmentTooltip;
			}
		}

		/// <summary>
		/// Removes the clicked row by its data value rather than by index, so if two rows held
		/// equal strings either could be removed; the count labels are not refreshed here.
		/// </summary>
		protected virtual void OnGridItemClicked( RxDataGridEvent @event )
		{
			RxDataGrid grid = @event.target as RxDataGrid;
			string data = @event.child.GetData() as string;
			grid.GetDataProvider().RemoveItem(data);
		}

		private void OnAnimateButtonClicked()
		{
			if ( m_animateButton.IsToggled() )
			{
				if ( m_lockImage != null )
				{
					// Scales the image to double size over one second, and with yoyo plus a repeat
					// of -1 it keeps growing and shrinking until the toggle is switched off and
					// the else branch kills the tween.
					Tween.to( m_lockImage, 1.0, Object_fn.Object( new string[] { "scaleX", "scaleY", "yoyo", "repeat" }, new object[] { 2.0, 2.0, 1, -1 } ) );
				}
			}
			else
			{
				if ( m_lockImage != null )
				{
					Tween.killTweensOf( m_lockImage, true );
				}
			}
		}

		/// <summary>
		/// m_menu2 being null means no popup is shown: the first click builds a five-item menu
		/// anchored to the right of the menu button, the next hides it and drops the reference.
		/// </summary>
		private void ToggleMenu()
		{
			if (m_menu2 == null )
			{
				m_menu2 = new RxMenu( "test2","(menu)testMenu", false); 
				m_menu2.SetMenuItems( Array_fn.Array( (object)new string[] { "1", "2", "3", "4", "5" } ) );
				m_menu2.SetMenuSelectCallback ( new Action<object>( OnMenuItemSelected ) );
				m_menu2.AnchorToUIElement( m_menuButton, "right", null, false );
				// If the menu leaves the stage some other way, OnMenuHidden clears m_menu2 so the
				// next click builds a new menu instead of hiding a detached one.
				m_menu2.addEventListener( "removedFromStage", new Action<flash.events.Event>( OnMenuHidden ), false, 0, true );
				m_menu2.Show(false, 11, true, -1);
			}
			else
			{
				m_menu2.Hide(false);
				m_menu2.SetMenuSelectCallback ( null );
				m_menu2 = null;
			}
		}

		protected virtual void OnMenuHidden( flash.events.Event @event )
		{
			// The null check covers the case where ToggleMenu has already cleared the field while
			// hiding the menu.
			if ( m_menu2 != null )
			{
				m_menu2.removeEventListener( "removedFromStage", new Action<flash.events.Event>( OnMenuHidden ), false );
				m_menu2.SetMenuSelectCallback ( null );
				m_menu2 = null;
			}
		}

		private void OnMenuItemSelected( object data )
		{
			trace_fn.trace ( "menu item selected: " + PSConverter.ImplicitToString( data ) );
		}

		private void OnBusyIndicatorButton()
		{
			if  ( m_busyIndicator != null )
			{
				if ( m_busyIndicator.IsRunning() )
				{
					m_busyIndicator.Stop();
				}
				else
				{
					m_busyIndicator.Start();
				}
			}
		}

		/// <summary>
		/// Only the vertical group's alignment drives the cycle: null or right goes to left/top,
		/// left goes to center/center, center goes to right/bottom; any other value leaves both
		/// groups unchanged.
		/// </summary>
		private void OnChangeAlign()
		{
			string hAlign = m_vGroup.GetLayout().align;

			if ( hAlign == null || hAlign == "right" )
			{
				m_hGroup.GetLayout().align = "top";
				m_vGroup.GetLayout().align = "left";
			}
			else if ( hAlign == "left" )
			{
				m_hGroup.GetLayout().align = "center";
				m_vGroup.GetLayout().align = "center";
			}
			else if ( hAlign == "center" )
			{
				m_hGroup.GetLayout().align = "bottom";
				m_vGroup.GetLayout().align = "right";
			}
		}

		/// <summary>
		/// Advances placement clockwise (top, right, bottom, left, top) and shows the tooltip at
		/// once so the new position is visible; an unrecognised placement is left as is but still
		/// shown.
		/// </summary>
		private void OnTooltipButtonClicked()
		{
			RxTooltipElementInfo tooltipInfo = m_tooltipButton.GetTooltipInfo();
			if ( tooltipInfo != null )
			{
				if ( tooltipInfo.placement == "top" )
				{
					tooltipInfo.placement = "right";
				}
				else if ( tooltipInfo.placement == "right" )
				{
					tooltipInfo.placement = "bottom";
				}
				else if ( tooltipInfo.placement == "bottom" )
				{
					tooltipInfo.placement = "left";
				}
				else if ( tooltipInfo.placement == "left" )
				{
					tooltipInfo.placement = "top";
				}

				m_tooltipButton.ShowTooltip();
			}
		}

		override protected void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );
			
			// On a failed creation neither the counts nor the tooltip are touched.
			if ( success )
			{
				UpdateCount();

				if ( m_equipmentTooltip != null )
				{
					// load first character
					RxInventory eqiupmentInventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
					if ( eqiupmentInventory != null )
					{
						// Takes the item at index 1 of the equipment inventory and pairs it with
						// the local hero so the tooltip can compare against that hero.
						RxItemRecord itemInventory = eqiupmentInventory.GetItemAtIndex(1);
						m_equipmentTooltip.SetItemRecord( itemInventory, true, true );
						m_equipmentTooltip.SetHero( RxHeroLocal.FindPlayer() );
					}
				}
			}
		}

		/// <summary>
		/// Drops the last row of each grid but leaves the bitmaps that AddItem put into the layout
		/// containers.
		/// </summary>
		private void RemoveItem()
		{
			RxIDataCollection data;


			if ( m_grid != null )
			{
				data = m_grid.GetDataProvider(); 
				data.RemoveItemAt( data.GetLength() - 1 );
			}

			if ( m_grid2 != null )
			{
				data = m_grid2.GetDataProvider(); 
				data.RemoveItemAt( data.GetLength() - 1 );
			}

			UpdateCount();			
		}

		/// <summary>
		/// Adds the same label to both grids, e.g. with m_itemIndex at 0 both get "0", and a
		/// close-button bitmap of random width and height between 25 and 100 to each container.
		/// </summary>
		private void AddItem()
		{
			RxArrayCollection data;
			RxBitmap bitmap;

			if ( m_grid != null )
			{
				data = m_grid.GetDataProvider() as RxArrayCollection; 
				data.AddItem( PSConverter.ToString( m_itemIndex ) );
			}

			if ( m_grid2 != null )
			{
				data = m_grid2.GetDataProvider() as RxArrayCollection; 
				data.AddItem( PSConverter.ToString( m_itemIndex ) );
			}

			if ( m_hGroup != null )
			{
				bitmap = new RxBitmap();
				bitmap.SetUrl( "buttons/btn_close.png", true );

				bitmap.width = RxRandomNumber.GetRandomIntegerInRange( 25, 100 );
				bitmap.height = RxRandomNumber.GetRandomIntegerInRange( 25, 100 );

				m_hGroup.addChild( bitmap );
			}

			if ( m_vGroup != null )
			{
				bitmap = new RxBitmap();
				bitmap.SetUrl( "buttons/btn_close.png", true );

				bitmap.width = RxRandomNumber.GetRandomIntegerInRange( 25, 100 );
				bitmap.height = RxRandomNumber.GetRandomIntegerInRange( 25, 100 );

				m_vGroup.addChild( bitmap );
			}

			UpdateCount();	

			// Incremented after UpdateCount, so the first row added is labelled "0" and the next
			// "1".
			m_itemIndex++;
		}
		
		private void DecrProgressBars()
		{
			// Both bars animate over 0.3 from their current value, so clicks made during an
			// animation start from the value shown at that moment; any limit at zero or at the
			// maximum is left to the bar.
			m_bossBar.AnimateToValue( m_bossBar.value - 10, 0.3 );
			m_healthBar.AnimateToValue( m_healthBar.value - .1, 0.3 );
		}

		private void IncrProgressBars()
		{
			m_bossBar.AnimateToValue( m_bossBar.value + 10, 0.3 );
			m_healthBar.AnimateToValue( m_healthBar.value + .1, 0.3 );
		}
		
		/// <summary>
		/// Writes the row count and selected index for each grid whose grid and label both exist,
		/// e.g. "Num Items: 3" followed by the selected index on a second line.
		/// </summary>
		private void UpdateCount()
		{
			RxArrayCollection data;
			if ( m_grid != null && m_numItemsLabel != null )
			{
				data = m_grid.GetDataProvider() as RxArrayCollection; 
				m_numItemsLabel.text = "Num Items: " + PSConverter.ImplicitToString( data.GetLength() ) + "\nSelected Index: " + PSConverter.ImplicitToString( m_grid.GetSelectedIndex() );
			}

			if ( m_grid2 != null && m_numItemsLabel2 != null )
			{
				data = m_grid2.GetDataProvider() as RxArrayCollection; 
				m_numItemsLabel2.text = "Num Items: " + PSConverter.ImplicitToString( data.GetLength() ) + "\nSelected Index: " + PSConverter.ImplicitToString( m_grid2.GetSelectedIndex() );
			}
		}
	}
}
