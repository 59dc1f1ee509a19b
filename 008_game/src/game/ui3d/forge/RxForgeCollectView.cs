/*
 * Shows what the forge has finished and lets the player collect it. The item comes from forge
 * escrow slot 0, or from an item handed in for a fuse or evolve result. Skin parts are bound by
 * name as they are added. InitializeView then subscribes to item description updates and lays the
 * view out, either for a forge upgrade or for a crafted item. Each layout pass can build a fresh
 * tween timeline, which is stored in m_animation. The collect button either fires the
 * enchant-complete callback or collects from escrow. CloseView and OnRemovedFromStage both remove
 * the update listener that InitializeView adds.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.core;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using flash.events;
using game.actor;
using game.asset;
using game.crafting;
using game.inventory;
using game.messages.inventory;
using game.messages.store;
using game.messages.telemetry;
using game.mission;
using game.network;
using game.store;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using game.ui3d.store;

namespace game.ui3d.forge
{
	/// <summary>
	/// Any skin part may be absent, so every later use of a bound part is null-guarded. Every label
	/// and the slot start hidden until one of the UpdateElementsFor methods picks which to show.
	/// </summary>
	public class RxForgeCollectView : RxXFLElement, RxIUIInventoryView
	{
		/// <summary>
		/// Dispatched at the end of each completed InitializeView, but only when something is
		/// listening for it.
		/// </summary>
		public const string FORGE_COMPLETE = "forgeComplete";
		
		private RxHero m_hero;
		private RxInventoryPanel m_inventoryPanel;
		
		/// <summary>
		/// Invoked after CollectFromEscrow has sent the collect request for the forge slot. If it
		/// is null, that step is skipped.
		/// </summary>
		private Delegate m_collectCallback;
		/// <summary>
		/// Replaced by each UpdateElementsFor call made with animate true. It is killed and cleared
		/// in CloseView and when the collect button is clicked.
		/// </summary>
		private Timeline m_animation;
		
		private RxButton m_collectButton;
		private RxTextLabel m_upgradeCompleteRewardLabel;
		private RxTextLabel m_upgradeCompleteUnlockLabel;
		private RxTextLabel m_upgradeCompleteLabel;
		private RxTextLabel m_bonusItemLevelField;
		private RxTextLabel m_skilledForgeLabel;
		private RxEquipmentSlot m_equipmentSlot;
		private RxTextLabel m_itemCompleteLabel;
		
		/// <summary>
		/// While non-null, the collect button skips all escrow checks and runs
		/// m_enchantCompleteCallback instead. InitializeView resets it to null, which puts the
		/// button back in escrow mode.
		/// </summary>
		private RxItemRecord m_forgeEnchantFocusItem;
		private string m_forgeEnchantAction;
		/// <summary>
		/// Invoked with no null check whenever a focus item is set, so it must be assigned before
		/// the player can press collect in that mode.
		/// </summary>
		private Delegate m_enchantCompleteCallback;
		
		public RxForgeCollectView( string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0 )
			: base( xflFileName, symbolName, preloadBitmaps, frame )
		{
		}
		
		/// <summary>
		/// Each recognised part name is cast to its expected control type and configured; unknown
		/// names are ignored.
		/// </summary>
		override protected void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			if( name == "collectButton" )
			{
				m_collectButton = element as RxButton;
				m_collectButton.SetCallback( new Action( OnCollectButtonClicked ) );
			}
			else if ( name == "upgradeCompleteRewardLabel" )
			{
				m_upgradeCompleteRewardLabel = element as RxTextLabel;
				m_upgradeCompleteRewardLabel.transformCenter = "center";
				m_upgradeCompleteRewardLabel.visible = false;
			}
			else if ( name == "upgradeCompleteUnlockLabel" )
			{
				m_upgradeCompleteUnlockLabel = element as RxTextLabel;
				m_upgradeCompleteUnlockLabel.SetLocaleId( "label_forge_you_unlocked" );
				m_upgradeCompleteUnlockLabel.transformCenter = "center";
				m_upgradeCompleteUnlockLabel.visible = false;
			}
			else if ( name == "upgradeCompleteLabel" )
			{
				m_upgradeCompleteLabel = element as RxTextLabel;
				m_upgradeCompleteLabel.SetLocaleId( "label_forge_upgrade_complete" );
				m_upgradeCompleteLabel.visible = false;
			}
			else if ( name == "bonusItemLevelField" )
			{
				m_bonusItemLevelField = element as RxTextLabel;
				m_bonusItemLevelField.SetLocaleId( "forge_itemset_craft_description" );
				m_bonusItemLevelField.transformCenter = "center";
				m_bonusItemLevelField.visible = false;
				m_bonusItemLevelField.includeInBounds = false;
			}
			else if ( name == "skilledForgeLabel" )
			{
				m_skilledForgeLabel = element as RxTextLabel;
				m_skilledForgeLabel.SetLocaleId( "forge_itemset_craft" );
				m_skilledForgeLabel.transformCenter = "center";
				m_skilledForgeLabel.visible = false;
				m_skilledForgeLabel.includeInBounds = false;
			}
			else if ( name == "equipmentSlot" )
			{
				m_equipmentSlot = element as RxEquipmentSlot;
				m_equipmentSlot.visible = false;
				m_equipmentSlot.transformCenter = "center";
				m_equipmentSlot.SetAutoLayout( true );
				m_equipmentSlot.SetUseLargeItemIcons( true );
				m_equipmentSlot.SetUseLargerXFLSymbolsOnPhone( false );
				m_equipmentSlot.ConfigureFlags(1<<15 | 1<<14 | 1<<9 | 1<<8 | 1<<3 | 1<<2);
				m_equipmentSlot.SetTooltip(null, "right", null, null, null, null);
			}
			else if ( name == "itemCompleteLabel" )
			{
				m_itemCompleteLabel = element as RxTextLabel;
				m_itemCompleteLabel.visible = false;
			}
		}
		
		/// <summary>
		/// If the skin's children are not created yet, the call re-queues itself with the same hero
		/// and owner and returns. Otherwise it subscribes to updates and refreshes from escrow. It
		/// then puts the owning panel into store mode with selling disabled. Last, it re-enables
		/// the collect button and raises the shown events.
		/// </summary>
		virtual public void InitializeView( RxHero hero, RxInventoryPanel owner )
		{
			RxInventoryPod pod;

			m_hero = hero;
			m_inventoryPanel = owner;
			m_forgeEnchantFocusItem = null;
			
			if( m_childrenCreated )
			{
				// A listener is added on every completed call; CloseView and OnRemovedFromStage
				// are where it is removed.
				RxTransactionServer.instance.AddListener( RxInventory_ItemDescriptionUpdateMessage.messageId, new Action< RxInventory_ItemDescriptionUpdateMessage >( OnItemUpdate ) );
				RefreshView();
				
				if( m_inventoryPanel != null )
				{
					m_inventoryPanel.SetSellButtonEnabled( false );
					
					pod = m_inventoryPanel.GetInventoryPod();
					if( pod != null )
					{
						pod.SetStoreModeEnabled( true );
					}
				}
				
				if( m_collectButton != null )
				{
					// Turned back on here because a successful escrow collect leaves the button
					// disabled.
					m_collectButton.enabled = true;
				}
				
				// Both events are created non-bubbling and non-cancelable.
				if( hasEventListener( RxForgeCollectView.FORGE_COMPLETE ) )
					dispatchEvent( new Event( RxForgeCollectView.FORGE_COMPLETE, false, false ) );
				if( hasEventListener( "itemCollectViewShown" ) )
					dispatchEvent( new Event( "itemCollectViewShown", false, false ) );
			}
			else
			{
				// The same method and arguments run again once children exist, taking the branch
				// above.
				AddInternalInitCallback( new Action< RxHero, RxInventoryPanel >( InitializeView ), Support.CreateArgumentsArray( new Action< RxHero, RxInventoryPanel >( InitializeView ), new object[]{ hero, owner } ) );
			}
		}
		
		virtual public void CloseView()
		{
			RxTransactionServer.instance.RemoveListener( RxInventory_ItemDescriptionUpdateMessage.messageId, new Action< RxInventory_ItemDescriptionUpdateMessage >( OnItemUpdate ) );
			
			if( m_animation != null )
			{
				m_animation.kill();
				m_animation = null;
			}
		}
		
		virtual public void SetItemCollectCallback( Delegate callback )
		{
			m_collectCallback = callback;
		}
		
		/// <summary>
		/// Switches the view to showing a fuse or evolve result for the given item. While a fusion
		/// tutorial is active, the passed item is replaced by a fixed record. The action "fusion"
		/// gives "trophy_fusion_1a", and any other action gives "trophy_fusion_1b".
		/// </summary>
		virtual public void SetForgeEnchantFocusItem( RxItemRecord itemRecord, string forgeEnchantAction )
		{
			m_forgeEnchantFocusItem = itemRecord; 
			m_forgeEnchantAction = forgeEnchantAction;

			if( RxMissionManager.instance.IsAForgeFusionTutorialActive() )
			{
				if( m_forgeEnchantAction == "fusion" )
				{
					m_forgeEnchantFocusItem = RxItemRecord.CreateFromObject( "trophy_fusion_1a" );
				}
				else
				{
					m_forgeEnchantFocusItem = RxItemRecord.CreateFromObject( "trophy_fusion_1b" );
				}
			}	

			// This reads the item's quality straight away, so the focus item must be non-null by
			// this point.
			UpdateElementsForForgeEnchantItem( m_forgeEnchantFocusItem );

			if( m_equipmentSlot != null )
			{
				m_equipmentSlot.SetData( m_forgeEnchantFocusItem );
				if( m_forgeEnchantFocusItem != null )
				{
					m_equipmentSlot.PlayShineAnimation();
				}
			}
		}
		
		/// <summary>
		/// Reads forge escrow slot 0. When the slot is empty, nothing on screen changes. A crafting
		/// upgrade gets the upgrade layout; anything else gets the item layout. Either way the slot
		/// is loaded with the record and plays its shine.
		/// </summary>
		private void RefreshView()
		{
			RxItemRecord itemRecord = RxInventoryManager.GetItemRecordForEscrowSlot( RxInventoryEscrow.Type.forge, 0 );

			if( itemRecord != null )
			{
				if( itemRecord.IsCraftingUpgrade() )
				{
					UpdateElementsForUpgrade( itemRecord );
				}
				else
				{
					UpdateElementsForItem( itemRecord );
				}
		
				if( m_equipmentSlot != null )
				{
					m_equipmentSlot.SetData( itemRecord );
					if( itemRecord != null )
					{
						m_equipmentSlot.PlayShineAnimation();
					}
				}
			}
		}
		
		/// <summary>
		/// Shows the reward, unlock and upgrade-complete labels and hides all item-related
		/// elements. The reward text names the quality of the first recipe unlocked by the next
		/// forge upgrade, styled in that quality's colour.
		/// </summary>
		private void UpdateElementsForUpgrade( RxItemRecord itemRecord, bool animate = true )
		{
			string qualityNeededForNextUpgrade = GetQualityOfUpgradeUnlockedAtNextLevel();
			string qualityNeededForNextUpgradeLabel = RxInventoryUtils.GetLabelForQualityIdentifier( qualityNeededForNextUpgrade );
			
			// With animate false, m_animation is left as it was, and every insert below is skipped
			// by the same flag.
			if( animate )
			{
				m_animation = new Timeline();
			}

			// Reward Label
			if( m_upgradeCompleteRewardLabel != null )
			{
				m_upgradeCompleteRewardLabel.SetLocaleId("label_forge_upgrade_complete_reward_label", Array_fn.Array( new string[]{ qualityNeededForNextUpgradeLabel } ) );
				m_upgradeCompleteRewardLabel.StyleForItemQuality( qualityNeededForNextUpgrade );
				m_upgradeCompleteRewardLabel.visible = true;
				
				if( animate && m_upgradeCompleteRewardLabel.visible )
				{
					// Each animated label starts at three times its size and fully transparent.
					// After a 0.3 second delay it tweens to normal scale and full opacity over 0.3
					// seconds.
					m_upgradeCompleteRewardLabel.scaleX = 3;
					m_upgradeCompleteRewardLabel.scaleY = 3;
					m_upgradeCompleteRewardLabel.alpha = 0;
					m_animation.insert( Tween.to( m_upgradeCompleteRewardLabel, 0.3, Object_fn.Object( new string[]{ "delay", "scaleX", "scaleY", "alpha", "ease" }, new object[]{ 0.3, 1, 1, 1, new Func< double, double, double, double, double >( Expo.easeInOut ) } ) ) );
				}
			}
			
			// You've unlocked
			if( m_upgradeCompleteUnlockLabel != null )
			{
				m_upgradeCompleteUnlockLabel.visible = true;
				
				if( animate && m_upgradeCompleteUnlockLabel.visible )
				{
					m_upgradeCompleteUnlockLabel.scaleX = 3;
					m_upgradeCompleteUnlockLabel.scaleY = 3;
					m_upgradeCompleteUnlockLabel.alpha = 0;
					m_animation.insert( Tween.to( m_upgradeCompleteUnlockLabel, 0.3, Object_fn.Object( new string[]{ "delay", "scaleX", "scaleY", "alpha", "ease" }, new object[]{ 0.3, 1, 1, 1, new Func< double, double, double, double, double >( Expo.easeInOut ) } ) ) );
				}
			}
			
			// Upgrade Complete
			if( m_upgradeCompleteLabel != null )
			{
				m_upgradeCompleteLabel.visible = true;
			}
			
			// Collect Button Text
			if( m_collectButton != null )
			{
				m_collectButton.SetLocaleId( "button_label_collect_upgrade" );
			}
			
			// Equipment Slot
			if( m_equipmentSlot != null )
			{
				m_equipmentSlot.visible = false;
			}
			
			// Bonus Item Level
			if( m_bonusItemLevelField != null )
			{
				m_bonusItemLevelField.visible = false;
			}

			// skilled forge
			if( m_skilledForgeLabel != null )
			{
				m_skilledForgeLabel.visible = false;
			}
			
			// Item Complete
			if( m_itemCompleteLabel != null )
			{
				m_itemCompleteLabel.visible = false;
			}
		}

		virtual public void SetForgeEnchantCompleteCallback( Delegate callback )
		{
			m_enchantCompleteCallback = callback;
		}

		/// <summary>
		/// Shows the slot and the item-complete label and hides the upgrade labels and bonus texts.
		/// The label reads as a fuse result when the action is "fusion" and as an evolve result
		/// otherwise. The collect button is relabelled to continue.
		/// </summary>
		private void UpdateElementsForForgeEnchantItem( RxItemRecord itemRecord, bool animate = true )
		{
			string quality = itemRecord.GetQuality();
			string qualityLabel = RxInventoryUtils.GetLabelForQualityIdentifier( quality );
			bool bonusSet = RxInventoryManager.IsItemInSet( itemRecord.GetBaseDefinition() );
			
			if( animate )
			{
				m_animation = new Timeline();
			}

			if( m_equipmentSlot != null )
			{
				m_equipmentSlot.visible = true;
				if( animate )
				{
					// The slot pops in from 5% scale and zero alpha over 0.5 seconds.
					m_equipmentSlot.alpha = 0;
					m_equipmentSlot.scaleX = .05;
					m_equipmentSlot.scaleY = .05;
					m_animation.insert( Tween.to( m_equipmentSlot, 0.5, Object_fn.Object( new string[]{ "alpha", "scaleX", "scaleY", "ease" }, new object[]{ 1, 1, 1, new Func< double, double, double, double, double >( Expo.easeInOut ) } ) ) );
				}
			}

			// Hide label that said blessed craft or skilled craft
			if( m_skilledForgeLabel != null )
			{
				m_skilledForgeLabel.visible = false;	
			}
			
			// Bonus Item Level
			if( m_bonusItemLevelField != null )
			{
				m_bonusItemLevelField.visible = false;
			}
			
			// Item Complete
			if( m_itemCompleteLabel != null )
			{
				m_itemCompleteLabel.visible = true;
				m_itemCompleteLabel.StyleForItemQuality( quality );

				if( m_forgeEnchantAction == "fusion" )
				{
					m_itemCompleteLabel.SetLocaleId( "label_forge_fuse_item_complete", Array_fn.Array( new string[]{ qualityLabel } ) );
				}
				else
				{
					m_itemCompleteLabel.SetLocaleId( "label_forge_evolve_item_complete", Array_fn.Array( new string[]{ qualityLabel } ) );
				}

			}
			
			// Collect Button Text
			if( m_collectButton != null )
			{
				m_collectButton.SetLocaleId( "button_label_continue_uppercase" );
			}
			
			// Reward Label
			if( m_upgradeCompleteRewardLabel != null )
			{
				m_upgradeCompleteRewardLabel.visible = false;
			}
			
			// You've unlocked
			if( m_upgradeCompleteUnlockLabel != null )
			{
				m_upgradeCompleteUnlockLabel.visible = false;
			}
			
			// Upgrade Complete
			if( m_upgradeCompleteLabel != null )
			{
				m_upgradeCompleteLabel.visible = false;
			}
		}


		/// <summary>
		/// Layout for a finished crafted item. The slot pops in first. The bonus label and its
		/// description then appear, staggered 0.6 and 0.9 seconds from the timeline start, if the
		/// item belongs to a set or has a projected socket bonus. Set membership takes priority in
		/// choosing their text.
		/// </summary>
		private void UpdateElementsForItem( RxItemRecord itemRecord, bool animate = true )
		{
			string quality = itemRecord.GetQuality();
			string qualityLabel = RxInventoryUtils.GetLabelForQualityIdentifier( quality );
			bool bonusSet = RxInventoryManager.IsItemInSet( itemRecord.GetBaseDefinition() );
			int socketsBonus = 0;
			
			// Only items that already have sockets get a projection; for all others socketsBonus
			// stays 0 and only set membership can show the bonus texts.
			if( itemRecord.GetNumSockets() > 0 )
			{
				socketsBonus = GetProjectedNumberOfSockets( itemRecord.GetBaseDefinition() );
			}
			
			if( animate )
			{
				m_animation = new Timeline();
			}
			
			if( m_equipmentSlot != null )
			{
				m_equipmentSlot.visible = true;
				if( animate )
				{
					m_equipmentSlot.alpha = 0;
					m_equipmentSlot.scaleX = .05;
					m_equipmentSlot.scaleY = .05;
					m_animation.insert( Tween.to( m_equipmentSlot, 0.5, Object_fn.Object( new string[]{ "alpha", "scaleX", "scaleY", "ease" }, new object[]{ 1, 1, 1, new Func< double, double, double, double, double >( Expo.easeInOut ) } ) ) );
				}
			}
			
			// Blessed/Skilled forge
			if( m_skilledForgeLabel != null )
			{
				// For example, an item with sockets whose base definition contains "epic" and
				// whose type is "clothing_helm" projects 2. It is not in a set, so the label shows
				// with "forge_quality_craft".
				m_skilledForgeLabel.visible = bonusSet || socketsBonus > 0;
				m_skilledForgeLabel.SetLocaleId( bonusSet ? "forge_itemset_craft" : "forge_quality_craft" );
				if( animate && m_skilledForgeLabel.visible )
				{
					m_skilledForgeLabel.scaleX = 3;
					m_skilledForgeLabel.scaleY = 3;
					m_skilledForgeLabel.alpha = 0;
					m_animation.insert( Tween.to( m_skilledForgeLabel, 0.3, Object_fn.Object( new string[]{ "delay", "scaleX", "scaleY", "alpha", "ease" }, new object[]{ 0.6, 1, 1, 1, new Func< double, double, double, double, double >( Expo.easeInOut ) } ) ) );
				}
			}
			
			// Bonus Item Level
			if( m_bonusItemLevelField != null )
			{
				m_bonusItemLevelField.visible = bonusSet || socketsBonus > 0;
				m_bonusItemLevelField.SetLocaleId( bonusSet ? "forge_itemset_craft_description" : "forge_quality_craft_description" );
				if( animate && m_bonusItemLevelField.visible )
				{
					m_bonusItemLevelField.scaleX = 3;
					m_bonusItemLevelField.scaleY = 3;
					m_bonusItemLevelField.alpha = 0;
					m_animation.insert( Tween.to( m_bonusItemLevelField, 0.3, Object_fn.Object( new string[]{ "delay", "scaleX", "scaleY", "alpha", "ease" }, new object[]{ 0.9, 1, 1, 1, new Func< double, double, double, double, double >( Expo.easeInOut ) } ) ) );
				}
			}
			
			// Item Complete
			if( m_itemCompleteLabel != null )
			{
				m_itemCompleteLabel.visible = true;
				m_itemCompleteLabel.StyleForItemQuality( quality );
				m_itemCompleteLabel.SetLocaleId( "label_forge_item_complete", Array_fn.Array( new string[]{ qualityLabel } ) );
			}
			
			// Collect Button Text
			if( m_collectButton != null )
			{
				m_collectButton.SetLocaleId( "button_label_collect_item" );
			}
	
			// Reward Label
			if( m_upgradeCompleteRewardLabel != null )
			{
				m_upgradeCompleteRewardLabel.visible = false;
			}
			
			// You've unlocked
			if( m_upgradeCompleteUnlockLabel != null )
			{
				m_upgradeCompleteUnlockLabel.visible = false;
			}
			
			// Upgrade Complete
			if( m_upgradeCompleteLabel != null )
			{
				m_upgradeCompleteLabel.visible = false;
			}
		}
		
		/// <summary>
		/// Looks up the recipes the next forge upgrade unlocks and takes the quality of the first
		/// one's outputItem1. It returns "normal" when there are no recipes or the first recipe has
		/// no row data.
		/// </summary>
		private string GetQualityOfUpgradeUnlockedAtNextLevel()
		{	
			_root.Array recipeIds = RxCraftingManager.GetRecipesUnlockedAtNextUpgrade( RxInventoryEscrow.Type.forge );
			if( recipeIds != null && recipeIds.length > 0 )
			{
				object rowData = RxCraftingManager.GetRowDataForRecipe( PSConverter.ToInt( recipeIds[ 0 ] ) );
				if( PSConverter.ToBoolean( rowData ) )
				{
					return RxInventoryUtils.GetQualityForItem( ( rowData as dynamic).outputItem1, true );
				}
			}
			return "normal";
		}
		
		/// <summary>
		/// Projects a socket count from keywords in the item name and then adjusts it by the item's
		/// type. The keywords are checked in order and the first match wins: "normal" gives 0,
		/// "good" or "superior" give 1, and "epic" or "legendary" give 2. With no match the result
		/// is 0, and a result of 0 skips the type lookup.
		/// </summary>
		private int GetProjectedNumberOfSockets( string itemName)
		{
			int socketsBonus = 0;

			// grab the number of sockets on this level of gear.
			if (_root.String.indexOf( itemName, "normal" ,0) != -1)
			{
				socketsBonus = 0;
			}
			else if (_root.String.indexOf( itemName ,"good" ,0) != -1)
			{
				socketsBonus = 1;
			}
			else if (_root.String.indexOf( itemName ,"superior" ,0) != -1)
			{
				socketsBonus = 1;
			}
			else if (_root.String.indexOf( itemName ,"epic" ,0) != -1)
			{
				socketsBonus = 2;
			}
			else if (_root.String.indexOf( itemName ,"legendary" ,0) != -1)
			{
				socketsBonus = 2;
			}

			if( socketsBonus > 0)
			{
				// The type is read from the item CSV's "type" column, keyed by this item name.
				string poductType = RxGlobalAssets.s_itemCSV.GetMappedString("type", itemName);

				if( poductType == "finger" || poductType == "charm" ) // sockets = 2
				{
					socketsBonus -= 2;
				}
				else if( poductType == "neck" || poductType == "feet") // sockets = 1
				{
					socketsBonus -= 1;
				}
				else if( socketsBonus > 2 )
				{
					if( poductType == "clothing_boots" || poductType == "clothing_cape" || poductType == "clothing_chest" || poductType == "clothing_gloves" || poductType == "clothing_helm" || poductType == "clothing_shoulders")
					{
						socketsBonus = 2;
					}
				}
				
				// Any positive keyword result ends at least at 1. For example, a "legendary" item
				// of type "finger" goes 2 - 2 = 0 and is raised to 1. A "good" item of type "neck"
				// goes 1 - 1 = 0, also raised to 1.
				if( socketsBonus < 1 )
				{
					socketsBonus = 1;
				}
				else if( socketsBonus > 4 )
				{
					socketsBonus = 4;
				}
			}
		
			return socketsBonus;
		}
		
		/// <summary>
		/// Any item description update re-reads the forge escrow. Because it uses the default
		/// animate value, the layout and its intro animation play again.
		/// </summary>
		private void OnItemUpdate( RxInventory_ItemDescriptionUpdateMessage msg )
		{
			RefreshView();
		}
		
		/// <summary>
		/// Any running intro animation is killed first. In enchant mode the callback runs directly.
		/// In escrow mode the click stops on an empty slot (logging an error) or on a full
		/// inventory (offering more capacity). Otherwise it plays the collect sound, collects and
		/// disables the button.
		/// </summary>
		private void OnCollectButtonClicked()
		{
			if( m_animation != null )
			{
				m_animation.kill();
				m_animation = null;
			}

			if( m_forgeEnchantFocusItem != null )
			{
				// dont check anything, just collect it.....
				m_enchantCompleteCallback.InvokeAction();
			}
			else
			{
				RxItemRecord itemRecord = RxInventoryManager.GetItemRecordForEscrowSlot( RxInventoryEscrow.Type.forge, 0 );
				if( itemRecord == null )
				{
					RxLog.Error( "Failed to collect escrow data because itemRecord is invalid" );
					return;
				}
				
				if( itemRecord.CanCollect() == false )
				{
					RxStore_OfferInfo offerInfo = RxStore.instance.GetInventoryCapacityOffer();
					// The dialog message is filled in with the quantity of the first item in the
					// store's inventory capacity offer.
					RxPurchaseManager3D.ShowAddInventoryCapacityDialog( true, (int)RxInventoryEscrow.Type.forge, "dialog_message_not_enough_inventory_space_to_collect", Array_fn.Array( new uint[]{ offerInfo.items[ 0 ].dynamicInfo.quantity } ) );
					// The button stays enabled here, so the player can press collect again after
					// freeing space.
					return;
				}
				
				RxSoundTable.Play( "ui", "uiForgeCollectButton" );
				
				CollectFromEscrow();
				
				if( m_collectButton != null )
				{
					// Stays disabled until the next completed InitializeView turns it back on.
					m_collectButton.enabled = false;
				}
			}
		}
		
		/// <summary>
		/// Builds UI telemetry from the owning panel's id, requests collection of forge escrow slot
		/// 0, then runs the collect callback. m_inventoryPanel must be set, since both telemetry
		/// ids come from it.
		/// </summary>
		private void CollectFromEscrow()
		{
			RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject( m_inventoryPanel.GetPanelTelemetryIdForView() + ".collectItemButton", m_inventoryPanel.GetPanelTelemetryIdForView(), "collectItemButton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			RxInventoryManager.CollectEscrowSlot( RxInventoryEscrow.Type.forge, 0, uiInfo );
			
			if( m_collectCallback != null )
			{
				m_collectCallback.InvokeAction();
			}
		}
		
		/// <summary>
		/// Also removes the update listener here, so leaving the stage unsubscribes even when
		/// CloseView was not called.
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxTransactionServer.instance.RemoveListener( RxInventory_ItemDescriptionUpdateMessage.messageId, new Action< RxInventory_ItemDescriptionUpdateMessage >( OnItemUpdate ) );
		}
	}
}
