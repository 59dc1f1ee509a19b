/*
 * Runs the forge's input-selection screen, where the player fills up to six oven slots with
 * inventory items that must meet the chosen recipe's input requirement, or pays platinum to fill
 * the remaining slots with placeholder records. SetRecipe resets the ovens and the crafting
 * manager's marks, then filters the inventory pod to the quality of the recipe's first input.
 * AssignItemToAvailableSlot and RemoveItemFromSlot keep the ovens, the crafting manager's marked
 * items and the placeholder list in step, and after each change they recompute the instruction
 * text, the craft-button state and the fill-slots price. Calls that arrive before the skin
 * children exist are queued through AddInternalInitCallback and replayed later with the same
 * arguments. InitializeView and CloseView add and remove the drag-accepted listener, and
 * StartForgeAnimation fades the screen out before the animation-complete callback runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Dynamic;
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using engine;
using engine.core;
using engine.resource;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using engine.tween.plugins;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.html;
using flash.printing;
using flash.system;
using flash.text;
using flash.xml;
using game.actor;
using game.core;
using game.crafting;
using game.data;
using game.inventory;
using game.messages.store;
using game.mission;
using game.network;
using game.quest;
using game.store;
using game.ui.events;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using game.ui3d.store;

using _root;

namespace game.ui3d.forge
{
	public class RxForgeItemSelectView : RxXFLElement, RxIUIInventoryView
	{
	#region Start from AS3
		/// <summary>
		/// Dispatched by UpdateItemSelectState each time every visible oven holds an item, but only
		/// if a listener is registered.
		/// </summary>
		public const string FORGE_SLOTS_FULL = "forgeSlotsFull";
		
		/// <summary>
		/// Created with six entries and filled by OnSkinPartAdded from the number in each
		/// "forgeSlotN" part name; entries the skin doesn't supply stay null, which is why most
		/// accesses check for null.
		/// </summary>
		private Vector<RxForgeOven> m_forgeSlots = new Vector<RxForgeOven>( 6u, false );
		/// <summary>
		/// Slot indices that hold placeholder platinum records from the fill-slots purchase. These
		/// are never marked with the crafting manager, and while the list is non-empty
		/// GetCraftOperation returns 2.
		/// </summary>
		private Vector<int> m_fakeSlotIndices = new Vector<int>( 0u, false );
		
		private int m_recipeRow;
		/// <summary>
		/// Starts as the recipe's input count. UpdateItemSelectState then lowers it by one for each
		/// filled oven whose item isn't platinum, so it ends up as the number of slots still to be
		/// bought.
		/// </summary>
		private int m_numRequired;
		private dynamic m_selectedRecipeData;
		
		private Delegate m_craftButtonCallback;
		private Delegate m_animationCompleteCallback;
		
		private RxInventoryPanel m_inventoryPanel;
		private RxHero m_hero;
		
		private Timeline m_closeAnimation;
		
		private RxTextLabel m_selectedRecipeLabel;
		private RxBitmap m_selectedRecipeBackground;
		private RxTextLabel m_itemInstructionsLabel;
		
		private RxButton m_craftButton;
		private RxButton m_fillSlotsButton;
		private RxButton m_backButton;
		
		// CTOR
		public RxForgeItemSelectView( string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0 ):base( xflFileName, symbolName, preloadBitmaps, frame )
		{
		}
		
		/// <summary>
		/// Binds skin parts by their name; each button gets its locale text and click handler here,
		/// while the back button's handler comes later through SetBackButtonCallback.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element ) 
		{
			if( name == "itemInstructionsLabel" )
			{
				m_itemInstructionsLabel = element as RxTextLabel;
			}
			else if( name == "selectedRecipeLabel" )
			{
				m_selectedRecipeLabel = element as RxTextLabel;
			}
			else if( name == "selectedRecipeBackground" )
			{
				m_selectedRecipeBackground = element as RxBitmap;
			}
			else if( name == "craftButton" )
			{
				m_craftButton = element as RxButton;
				m_craftButton.SetLocaleId( "label_forge_craft_item" );
				m_craftButton.SetCallback( new Action( OnCraftButtonClicked ) );
				
				RxTextLabel label = m_craftButton.GetTextLabel();
				if( label != null )
				{
					label.SetMaxLines( 1, true );
					label.maxWidth = 110;
				}
			}
			else if( name == "fillSlotsButton" )
			{
				m_fillSlotsButton = element as RxButton;
				m_fillSlotsButton.SetLocaleId( "button_label_fill_slots" );
				m_fillSlotsButton.SetTooltip( "forge_fill_slots_tooltip", "top" );
				m_fillSlotsButton.SetCallback( new Action( OnFillSlotsButtonClicked ) );
				
				RxTextLabel label = m_fillSlotsButton.GetTextLabel();
				if( label != null )
				{
					label.SetMaxLines( 1, true );
					label.maxWidth = 110;
				}
			}
			else if( name == "backButton" )
			{
				m_backButton = element as RxButton;
				m_backButton.SetLocaleId( "button_label_back" );
			}
			else if( _root.String.indexOf( name, "forgeSlot", 0 ) != -1 )
			{
				int index = PSConverter.ToInt( _root.String.substr( name, 9, int.MaxValue ) ); // trims preceding "forgeSlot" out
				// Every name that contains "forgeSlot" reaches this branch; for example,
				// "forgeSlot3" stores the element at index 3 even when the cast gives null.
				RxForgeOven oven = element as RxForgeOven;
				m_forgeSlots[ index ] = oven;
			}
		}
		
		protected override void OnChildrenCreated( bool success ) 
		{
			base.OnChildrenCreated( success );
			
			if( success )
			{
				// Each oven learns its own index, which drops and clicks later read back with
				// GetCellIndex to choose the slot; the click callback receives the oven itself as
				// its argument.
				for( int i = 0; i < m_forgeSlots.length; i++ )
				{
					RxForgeOven oven = m_forgeSlots[ i ];
					if( oven != null )
					{
						oven.SetCellIndex( i );
						oven.SetCallback( new Action<RxForgeOven>( OnForgeOvenClicked ), _root.Array_fn.Array( new RxForgeOven[]{ oven } ) );
					}
				}
			}
		}
		
		public virtual void SetCraftButtonCallback( Delegate callback )
		{
			m_craftButtonCallback = callback;
		}
		
		public virtual void SetAnimationCompleteCallback( Delegate callback )
		{
			m_animationCompleteCallback = callback;
		}
		
		public virtual void SetBackButtonCallback( Delegate callback )
		{
			// Captures the call and its arguments so the queued call below can run again unchanged
			// once the children exist.
			_root.Array rest = PlayScript.Support.CreateArgumentsArray( new Action<Delegate>( SetBackButtonCallback ), new object[]{ callback } );
			// Before children are created, m_backButton isn't bound yet, so the callback can only
			// be applied on the replay.
			if( m_childrenCreated == true )
			{
				if( m_backButton != null )
				{
					m_backButton.SetCallback( callback );
				}
			}
			else
			{
				AddInternalInitCallback( new Action<Delegate>( SetBackButtonCallback ), rest );
			}
		}
		
		public virtual void InitializeView( RxHero hero, RxInventoryPanel owner )
		{
			m_hero = hero;
			m_inventoryPanel = owner;
			
			// Placeholders from an earlier session are forgotten, although the ovens themselves
			// are only emptied by ResetForgeOvens.
			m_fakeSlotIndices.length = 0;
			
			// Paired with the removal in CloseView; without that call, drops would keep reaching
			// OnDropAccepted after the view closes.
			Rx3DDragManager.addEventListener( "dragAccepted", new Action<RxDragEvent>( OnDropAccepted ) );
		}
		
		public virtual void CloseView()
		{
			if( m_inventoryPanel != null )
			{
				RxInventoryPod pod = m_inventoryPanel.GetInventoryPod();
				if( pod != null )
				{
					// Undoes the filtering and highlighting that SetRecipe and
					// UpdateItemSelectState applied to the shared inventory pod.
					pod.HighlightSlots( true );
					pod.FilterItems( 0 );
				}
			}
			
			Rx3DDragManager.removeEventListener( "dragAccepted", new Action<RxDragEvent>( OnDropAccepted ) );
		}
		
		public virtual void SetRecipe( int recipeRow )
		{
			_root.Array rest = PlayScript.Support.CreateArgumentsArray( new Action<int>( SetRecipe ), new object[]{ recipeRow } );
			
			// The recipe fields are stored even when the call is queued, and the replay stores
			// them again.
			m_recipeRow = recipeRow;
			m_numRequired = RxCraftingManager.GetNumInputsForRecipe( m_recipeRow );
			m_selectedRecipeData = RxCraftingManager.GetRowDataForRecipe( m_recipeRow );
			
			if( m_childrenCreated == true )
			{
				// Order matters: RestoreInitialView undoes a previous forge animation, and
				// ResetForgeOvens clears every oven and mark, so the updates that follow count
				// from an empty state.
				RestoreInitialView();
				ResetForgeOvens();
				
				UpdateTitleText();
				UpdateItemSelectState();
				UpdatePredictedLevelAndBuyoutCost();
				
				if( m_inventoryPanel != null )
				{
					RxInventoryPod pod = m_inventoryPanel.GetInventoryPod();
					if( pod != null )
					{
						if( m_selectedRecipeData != null )
						{
							// The quality of the recipe's first input item drives both the pod
							// filter and its error text.
							string qualityForItem = RxInventoryUtils.GetQualityForItem( (string)m_selectedRecipeData.inputItem1, true );
							string localizedItemQuality = RxInventoryUtils.GetLabelForQualityIdentifier( qualityForItem );
							pod.FilterItems( 5, qualityForItem, RxInventoryUtils.GetLocIdForQualityIdentifierPlusItems( qualityForItem ), "label_forge_filter_error", _root.Array_fn.Array( new string[]{ localizedItemQuality } ) );
							
							// during the forge tutorial, we want to add a limited selection of items with which to practice
							if( RxMissionManager.instance.IsMissionActive( RxLaunchParameters.GetString( "forgeTutorialMission" ) ) == true )
							{
								pod.PopulateForForgeTutorial();
							}
						}
						
						// force option so it's the only inventory view the player has access to
						pod.SetSellModeEnabled(false);
						// Sell mode goes off and store mode goes on, together with the panel's
						// sell button below.
						pod.SetStoreModeEnabled(true);
					}
					
					m_inventoryPanel.SetSellButtonEnabled( false );
				}
				
				if( m_craftButton != null )
				{	
					RxStore_CurrencyInfo info = RxCraftingManager.GetCostInfoForRow( m_recipeRow );
					// The craft button is hidden entirely when the recipe row has no cost info.
					m_craftButton.visible = ( info != null );
					
					if( info != null )
					{
						m_craftButton.SetPriceValue( (int)info.price, (int)info.currency, false, null, false, true );
					}
				}
			}
			else
			{
				AddInternalInitCallback( new Action<int>( SetRecipe ), rest );
			}
		}
		
		/// <summary>
		/// A slotIndex of -1 picks the first empty visible oven. An explicit index empties that
		/// slot first, which also clears every placeholder through RemoveItemFromSlot. Placeholder
		/// records skip both the requirement check and the sound.
		/// </summary>
		public virtual void AssignItemToAvailableSlot( RxItemRecord itemRecord, bool isFakeItem = false, int slotIndex = -1, uint playerClass = 3u )
		{
			_root.Array rest = PlayScript.Support.CreateArgumentsArray( new Action<RxItemRecord, bool, int, uint>( AssignItemToAvailableSlot ), new object[]{ itemRecord, isFakeItem, slotIndex, playerClass } );
			
			if( m_childrenCreated == true )
			{
				if( slotIndex == -1 )
				{
					slotIndex = GetIndexOfFirstAvailableOven();
				}
				else
				{
					RemoveItemFromSlot( slotIndex ); // clear -before- marking selections for crafting
				}
				
				if( slotIndex != -1 )
				{
					if( isFakeItem == false )
					{
						RxSoundTable.Play( "ui", "uiForgeAddItem" );
					}
					
					// Recipe inputs are numbered from 1, so slot 0 is checked against "inputItem1"
					// and slot 2 against "inputItem3".
					int recipeIndex = slotIndex + 1;
					// An item that fails the requirement isn't placed, but the state below is
					// still refreshed.
					if( isFakeItem == true || RxInventoryManager.CheckItemSatisfiesCraftingRequirement( (string)m_selectedRecipeData[ "inputItem" + recipeIndex ], itemRecord ) == true )
					{
						RxForgeOven oven = GetOvenAtIndex( slotIndex );
						if( oven != null )
						{
							oven.SetItemRecord( itemRecord, true, playerClass );
						}
						
						if( isFakeItem == false )
						{
							RxCraftingManager.MarkItemForCrafting( itemRecord, slotIndex );
						}
						else
						{
							m_fakeSlotIndices.push( slotIndex );
						}
					}
					
					UpdateItemSelectState();
					UpdatePredictedLevelAndBuyoutCost();
				}
				
				// The pod is redrawn even when no slot was free, so its renderers reflect the
				// current marks.
				RxInventoryPod pod = GetInventoryPod();
				if( pod != null )
				{
					pod.RedrawRenderers();
				}
			}
			else
			{
				AddInternalInitCallback( new Action<RxItemRecord, bool, int, uint>( AssignItemToAvailableSlot ), rest );
			}
		}
		
		public virtual void RemoveItemFromSlot( int index )
		{
			if( index < 0 || index >= m_forgeSlots.length )
			{
				// out of range
				return;
			}
			
			// Placeholder slots must not be unmarked with the crafting manager, because they were
			// never marked.
			bool isFake = m_fakeSlotIndices != null && m_fakeSlotIndices.indexOf( index ) != -1;
			RxForgeOven oven = GetOvenAtIndex( index );
			
			// remove graphic
			if( oven != null )
			{
				RxSoundTable.Play( "ui", "uiForgeRemove" );
				
				oven.SetItemRecord( null, false );
			}
			
			// flag item for deselection from forge
			if( isFake == false )
			{
				RxCraftingManager.ClearItemsMarkedForCrafting( index ); // clear targeted selection
			}
			
			// Removing any slot drops all placeholders, not only the one at this index, so a
			// partial fill-slots purchase never remains.
			ClearFakeItems();
			
			UpdateItemSelectState();
			UpdatePredictedLevelAndBuyoutCost();
			
			RxInventoryPod pod = GetInventoryPod();
			if( pod != null )
			{
				pod.RedrawRenderers();
			}
		}
		
		public virtual void RefreshCraftButton()
		{
			if( m_craftButton != null )
			{
				m_craftButton.enabled = true;
			}
		}
		
		/// <summary>
		/// Returns a non-zero value only while at least one placeholder occupies an oven.
		/// </summary>
		public virtual uint GetCraftOperation()
		{
			if( m_fakeSlotIndices != null && m_fakeSlotIndices.length > 0 )
			{
				return 2u;
			}
			
			return 0u;
		}
		
		/// <summary>
		/// After UpdateItemSelectState this counts the visible slots not filled by real items; for
		/// example, on a three-input recipe with one real item and two placeholders it returns 2.
		/// </summary>
		public virtual int GetNumPurchasedSlots()
		{
			return m_numRequired;
		}
		
		//// PRIVATE
		protected virtual void ClearFakeItems()
		{
			if( m_fakeSlotIndices != null && m_fakeSlotIndices.length > 0 )
			{
				foreach( int index in m_fakeSlotIndices )
				{
					RxForgeOven oven = GetOvenAtIndex( index );
					if( oven != null )
					{
						oven.SetItemRecord( null, false );
					}
				}
				
				m_fakeSlotIndices.length = 0;
			}
		}
		
		private void ResetForgeOvens()
		{
			// Passes -1 rather than a slot index, along with clearing the template marks, before
			// the ovens are emptied.
			RxCraftingManager.ClearItemsMarkedForCrafting( -1 );
			RxCraftingManager.ClearTemplateItemsMarkedForCrafting();
			
			int numInputs = RxCraftingManager.GetNumInputsForRecipe( m_recipeRow );
			for( int i = 0; i < m_forgeSlots.length; i++ )
			{
				RxForgeOven oven = m_forgeSlots[i];
				if( oven != null )
				{
					// Undoes the shrink and fade from StartForgeAnimation; for a four-input
					// recipe, slots 0 to 3 are shown and slots 4 and 5 are hidden.
					oven.alpha = 1;
					oven.scaleX = 1;
					oven.scaleY = 1;
					oven.enabled = true;
					oven.visible = ( i < numInputs );
					oven.SetItemRecord( null, false );
				}
			}
			
			m_fakeSlotIndices.length = 0;
		}
		
		private int GetIndexOfFirstAvailableOven()
		{
			int numInputs = RxCraftingManager.GetNumInputsForRecipe( m_recipeRow );
			// Only visible ovens, those below the recipe's input count, are candidates; -1 means
			// every one of them is filled.
			for( int i = 0; i < numInputs && i < m_forgeSlots.length; i++ )
			{
				RxForgeOven oven = m_forgeSlots[i];
				if( oven != null && oven.GetItemRecord() == null )
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Out-of-range indices give null instead of reaching into the vector.
		/// </summary>
		private RxForgeOven GetOvenAtIndex( int index )
		{
			if( index >= 0 && index < m_forgeSlots.length )
			{
				return m_forgeSlots[index];
			}
			
			return null;
		}
		
		private void UpdateTitleText()
		{
			// The title styles itself with the quality of the recipe's output, unlike the pod
			// filter, which uses the first input.
			string recipe = RxCraftingManager.GetRecipeOutputForRow( m_recipeRow );
			if( m_selectedRecipeLabel != null )
			{
				string oldQuality = RxInventoryUtils.GetQualityForItem( recipe, true );
				m_selectedRecipeLabel.SetLocaleId( "label_forge_selected_recipe", _root.Array_fn.Array( new string[]{ RxInventoryUtils.GetLocIdForQualityIdentifier( oldQuality ) } ) );
				m_selectedRecipeLabel.StyleForItemQuality( oldQuality );
			}
		}

		/// <summary>
		/// Counts the filled ovens and recomputes m_numRequired. For example, with three inputs,
		/// one real item in slot 0 and platinum in slot 1, numSelected is 2 and m_numRequired is 2,
		/// so the requirement isn't met.
		/// </summary>
		private void UpdateItemSelectState()
		{
			int numSelected = 0;
			
			int numRequired = RxCraftingManager.GetNumInputsForRecipe( m_recipeRow );
			m_numRequired = numRequired; // used to track how many slots the player has purchased
			
			for( int i = 0; i < numRequired; i++ )
			{
				RxForgeOven oven = m_forgeSlots[i];
				if( oven != null )
				{
					RxItemRecord itemRecord = oven.GetItemRecord();
					if( itemRecord != null )
					{
						if( itemRecord.GetBaseDefinition() != "platinum" )
						{
							m_numRequired--;
						}
						
						++numSelected;
					}
				}
			}
			
			RxInventoryPod pod = null;
			if( m_inventoryPanel != null )
			{
				pod = m_inventoryPanel.GetInventoryPod();
			}
			
			// The requirement is met only when every visible oven is filled, whether with real
			// items or placeholders.
			bool requirementMet = ( numSelected == numRequired );
			if( requirementMet == true )
			{
				if( pod != null )
				{
					pod.HighlightSlots( true, 5 );
				}
				
				if( hasEventListener( FORGE_SLOTS_FULL ) == true )
				{
					dispatchEvent( new Event( FORGE_SLOTS_FULL, false, false ) );
				}
			}
			else
			{
				if( pod != null )
				{
					pod.HighlightSlots( true, 6 );
				}
			}
			
			string qualityForItem = RxInventoryUtils.GetQualityForItem( (string)m_selectedRecipeData.inputItem1, true );
			string qualityLocId = RxInventoryUtils.GetLocIdForQualityIdentifier( qualityForItem );
			string itemColor = RxUIColorUtils.GetHexForItemQualityColor( qualityForItem );
			
			if( m_itemInstructionsLabel != null )
			{
				m_itemInstructionsLabel.useHTMLText = true;
				// Chooses the singular or plural instruction text from the count of slots not
				// filled by real items; the label is hidden once all slots are full.
				if( m_numRequired == 1 )
				{
					m_itemInstructionsLabel.SetLocaleId( "label_forge_single_select_instruction", _root.Array_fn.Array( new string[]{ itemColor, qualityLocId } ) );
				}
				else
				{
					m_itemInstructionsLabel.SetLocaleId( "label_forge_multi_select_instruction", _root.Array_fn.Array( new object[]{ m_numRequired, itemColor, qualityLocId } ) );
				}
				
				m_itemInstructionsLabel.visible = !requirementMet;
			}
			
			if( m_craftButton != null )
			{
				m_craftButton.enabled = requirementMet;
			}
			
			if( pod != null ) 
			{
				pod.RedrawRenderers();
			}
		}
		
		/// <summary>
		/// The fill-slots price is the per-item offer price times the remaining slot count; for
		/// example, 2 slots at 50 gives 100. A missing offer makes the price 0.
		/// </summary>
		private void UpdatePredictedLevelAndBuyoutCost()
		{
			dynamic recipeRow = RxCraftingManager.GetRowDataForRecipe( m_recipeRow );
			uint currency = (uint)RxStore.GetCurrencyFromString( (string)recipeRow.buyoutCurrencyType );
			int price = 0;
				
			RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndItem( "_special_forge", (string)recipeRow.buyoutIncrementalCurrencyOffer, 1, -1 );
			if( offer != null )
			{
				price = (int)offer.currencies[ 0 ].price; // one project plat item
			}
			
			if( m_fillSlotsButton != null )
			{
				if( m_numRequired == 0 )
				{
					m_fillSlotsButton.SetPriceValue( 0, 0, true, null, false, true );
				}
				else
				{
					m_fillSlotsButton.SetPriceValue( ( m_numRequired * price ), (int)currency, false, null, false, true );
				}
				
				// Enabled only while slots remain to be bought and the forge tutorial mission is
				// completed.
				m_fillSlotsButton.enabled = ( m_numRequired > 0 && RxMissionManager.instance.IsMissionCompleted( RxLaunchParameters.GetString( "forgeTutorialMission" ) ) );
			}
		}
		
		private RxInventoryPod GetInventoryPod()
		{
			if( m_inventoryPanel != null )
			{
				return m_inventoryPanel.GetInventoryPod();
			}
			
			return null;
		}
		
		// events
		private void OnDropAccepted( RxDragEvent @event )
		{
			// Other drag types are ignored, and so are drops that don't land on an oven.
			if( @event.dragType != "inventory" )
			{
				return;
			}
			
			RxForgeOven oven = @event.dropTarget as RxForgeOven;
			if( oven != null )
			{
				RxEquipmentSlot equipSlot = @event.dragTarget as RxEquipmentSlot;
				
				// The dropped-on oven's cell index names the slot, so a drop replaces whatever
				// that slot held. The display class comes from the source equipment slot, or is 3
				// when the drag didn't start from one.
				AssignItemToAvailableSlot( @event.dragData as RxItemRecord, false, oven.GetCellIndex(), equipSlot == null ? 3u : equipSlot.GetClassForDisplayIcon() );
			}
		}
		
		private void OnForgeOvenClicked( RxForgeOven oven )
		{
			// Clicking a filled or empty oven empties it; this also clears all placeholders.
			if( oven != null )
			{
				RemoveItemFromSlot( oven.GetCellIndex() );
			}
		}
		
		private void OnCraftButtonClicked()
		{
			if( m_craftButton != null )
			{
				// The button stays disabled after a click, so the callback can't fire twice until
				// RefreshCraftButton or the next selection update enables it again.
				m_craftButton.enabled = false;
			}
			
			if( m_craftButtonCallback != null )
			{
				m_craftButtonCallback.DynamicInvoke();
			}
		}

		private void OnFillSlotsButtonClicked()
		{
			int price = 0;
			dynamic recipeRow = RxCraftingManager.GetRowDataForRecipe( m_recipeRow );
			
			RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndItem( "_special_forge", (string)recipeRow.buyoutIncrementalCurrencyOffer, 1, -1 );
			if( offer != null )
			{
				price = (int)offer.currencies[ 0 ].price; // one project plat item
			}
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if( hero != null )
			{
				// m_numRequired already excludes slots holding real items, so only the empty slots
				// are charged for.
				if( m_numRequired * price <= hero.platinum )
				{
					RxSoundTable.Play( "ui", "uiForgeAddItem" );
					
					// One platinum record object is placed in every filled slot. Because platinum
					// items don't lower m_numRequired, the loop bound stays the same while each
					// AssignItemToAvailableSlot call recomputes it.
					RxItemRecord itemRecord = RxItemRecord.CreateFromObject( "platinum" );
					for( int i = 0; i < m_numRequired; i++ )
					{
						AssignItemToAvailableSlot( itemRecord, true );
					}
					
					if( m_fillSlotsButton != null )
					{
						m_fillSlotsButton.enabled = false;
					}
				}
				else
				{
					string telemetryId = m_inventoryPanel.GetPanelTelemetryIdForView() + ".fillSlotsButton|insufficientFunds";
					// Too little platinum opens the buy-platinum dialog instead of filling
					// anything.
					RxPurchaseManager3D.ShowBuyPlatinumDialog( true );
				}
			}
		}

		public virtual void StartForgeAnimation()
		{
			// 1) hide the text and button elements
			_root.Array coreElements = _root.Array_fn.Array();
			
			if( m_selectedRecipeLabel != null )
			{
				coreElements.push( m_selectedRecipeLabel );
			}

			if( m_selectedRecipeBackground != null )
			{
				coreElements.push( m_selectedRecipeBackground );
			}
			
			if( m_backButton != null ) 
			{
				coreElements.push( m_backButton );
			}
			
			if( m_craftButton != null )
			{
				coreElements.push( m_craftButton );
			}

			if( m_fillSlotsButton != null )
			{
				coreElements.push( m_fillSlotsButton );
			}
			
			if( m_selectedRecipeBackground != null )
			{
				coreElements.push( m_selectedRecipeBackground );
			}
				
			// Fades the labels and buttons over 0.4 seconds; autoAlpha also hides them once they
			// reach zero.
			_root.Array externalAnims = Tween.allTo( coreElements, 0.4, _root.Object_fn.Object( new string[]{ "autoAlpha" }, new object[]{ 0 } ) );

			// 2) spin the ovens as a whole
			_root.Array ovens = _root.Array_fn.Array();
			int numInputs = RxCraftingManager.GetNumInputsForRecipe( m_recipeRow );
			for( int i = 0; i < numInputs; i++ )
			{
				RxForgeOven oven = m_forgeSlots[ i ];
				if( oven != null )
				{
					ovens.push( oven );
				}
			}

			// Shrinks the visible ovens to 0.1 scale and fades them over 0.6 seconds with an expo
			// ease.
			_root.Array internalAnims = Tween.allTo( ovens, 0.6, _root.Object_fn.Object( new string[]{ "scaleX", "scaleY", "autoAlpha", "ease" }, new object[]{ 0.1, 0.1, 0, new Func<double, double, double, double, double>( Expo.easeInOut ) } ) );

			// Any earlier timeline is killed before the new one replaces it.
			if( m_closeAnimation != null )
			{
				m_closeAnimation.kill();
			}

			m_closeAnimation = new Timeline( _root.Object_fn.Object( new string[]{ "onComplete" }, new object[]{ new Action( OnCloseAnimationComplete ) } ) );
			// Both sets of tweens share one timeline, so its onComplete runs
			// OnCloseAnimationComplete after all of them.
			m_closeAnimation.appendMultiple( externalAnims.concat( internalAnims ) );
		}

		private void OnCloseAnimationComplete()
		{
			// The reference is cleared before the callback runs, so OnRemovedFromStage won't stop
			// a finished timeline.
			m_closeAnimation = null;

			if( m_animationCompleteCallback != null )
			{
				m_animationCompleteCallback.DynamicInvoke();
			}
		}

		private void RestoreInitialView()
		{
			// Kills running fades on the children before forcing them visible again; oven scale
			// and alpha are restored separately in ResetForgeOvens.
			Tween.killChildTweensOf( this, true );

			if( m_selectedRecipeLabel != null ) 
			{
				m_selectedRecipeLabel.visible = true;
				m_selectedRecipeLabel.alpha = 1;
			}

			if( m_selectedRecipeBackground != null )
			{
				m_selectedRecipeBackground.visible = true;
				m_selectedRecipeBackground.alpha = 1;
			}

			if( m_backButton != null ) 
			{
				m_backButton.visible = true;
				m_backButton.alpha = 1;
			}

			if( m_itemInstructionsLabel != null )
			{
				m_itemInstructionsLabel.visible = true;
				m_itemInstructionsLabel.alpha = 1;
			}

			if( m_craftButton != null ) 
			{
				m_craftButton.visible = true;
				m_craftButton.alpha = 1;
			}

			if( m_fillSlotsButton != null ) 
			{
				m_fillSlotsButton.visible = true;
				m_fillSlotsButton.alpha = 1;
			}
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			// Stops the timeline and drops it when the view leaves the stage, so its completion
			// handler doesn't run afterwards.
			if( m_closeAnimation != null )
			{
				m_closeAnimation.stop();
				m_closeAnimation = null;
			}
		}
	#endregion
	}
}
