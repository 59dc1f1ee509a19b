using game;
using game.actor;
using game.asset;
using game.core;
using game.crafting;
using game.inventory;
using game.messages;
using game.messages.crafting;
using game.messages.specialevents;
using game.messages.store;
using game.messages.telemetry;
using game.mission;
using game.network;
using game.specialevents;
using game.store;
using game.ui;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using game.ui3d.inventory;
using engine.core;
using engine.sound;
using System;

using flash.display;
using flash.events;
using flash.utils;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;

using Array = _root.Array;
using Math = _root.Math;

namespace game.ui3d.forge
{
	public class RxForgeFusionView: RxXFLElement, RxIUIInventoryView
	{
		// ================================================================================================================
		// VARIABLES: controls -------------------------------------------------------------------------------------------
		
		private RxButton m_backButton;							// Back button.
		private RxButton m_craftButton;							// Craft button.
		private RxButton m_instantFuseButton;							// Instant fuse button.
		
		private RxTextLabel m_itemInstructionsLabel;				// Label that appears above the ingredient list box.
		private RxTextLabel m_experienceToEarnLabel;				// Experience to earn.

		// Ingredients.
		private RxForgeEnchantingOven m_templateSlot;
		private RxForgeEnchantingOven m_ingredientSlot0;
		private RxForgeEnchantingOven m_ingredientSlot1;
		private RxForgeEnchantingOven m_ingredientSlot2;
		private RxForgeEnchantingOven m_ingredientSlot3;
		private RxForgeEnchantingOven m_ingredientSlot4;
		private RxForgeEnchantingOven m_ingredientSlot5;
		
		private RxUI3DElement m_laneSlot0;
		private RxUI3DElement m_laneSlot1;
		private RxUI3DElement m_laneSlot2;
		private RxUI3DElement m_laneSlot3;
		private RxUI3DElement m_laneSlot4;
		private RxUI3DElement m_laneSlot5;

		private RxProgressBar					m_progressBar;								// Progress bar
		
		private RxInventoryPanel 				m_inventoryPanel;							// Inventory panel instance.
		
		// ================================================================================================================
		// VARIABLES: housekeeping ---------------------------------------------------------------------------------------
		
		private int					m_fusionCost;												// Fusion Cost.
		/// <summary>
		/// Gold per filled ingredient slot, taken from the store offer for the base item.
		/// </summary>
		private int					m_fusionMultiplier;											// Fusion Multiplier.
		
		private RxCrafting_CraftRecipeResponse m_response;										// Response object used to store results of a forge enchant operation.
		protected Delegate 				m_completeCallback;											// Generic callback.
		/// <summary>
		/// Inventory filter mode: 16 while no base item is set, then 23 for a rune base or 26 for
		/// any other base.
		/// </summary>
		private int m_modeFilter = 16;

		// ================================================================================================================
		// CONSTRUCTION / DESTRUCTION ------------------------------------------------------------------------------------
		
		public RxForgeFusionView(string xflFileName = null,
			string symbolName = null,
			bool preloadBitmaps = false,
			uint frame = 0)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		// ================================================================================================================
		// CHILD MANAGEMENT ----------------------------------------------------------------------------------------------
		
		/**
		 * @inheritDoc
		 */
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Create the UI.
			if (name == "backButton")
			{
				m_backButton = element as RxButton;
				m_backButton.SetLocaleId("button_label_back");
			}
			else if (name == "craftButton")
			{
				m_craftButton = element as RxButton;
				m_craftButton.SetLocaleId("label_enchant_fuse_item");
				m_craftButton.SetCallback(new Action(OnFusionButtonClicked));
			}
			else if (name == "instantFuseButton")
			{
				m_instantFuseButton = element as RxButton;
				m_instantFuseButton.SetLocaleId("label_forge_instant_fuse_item");
				m_instantFuseButton.SetEnabled(false, true);
				m_instantFuseButton.SetCallback(new Action(OnInstantFuseButtonClicked));
			}
			else if (name == "templateSlot")
			{
				m_templateSlot = element as RxForgeEnchantingOven;
				m_templateSlot.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "forgeSlot0")
			{
				m_ingredientSlot0 = element as RxForgeEnchantingOven;
				m_ingredientSlot0.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "forgeSlot1")
			{
				m_ingredientSlot1 = element as RxForgeEnchantingOven;
				m_ingredientSlot1.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "forgeSlot2")
			{
				m_ingredientSlot2 = element as RxForgeEnchantingOven;
				m_ingredientSlot2.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "forgeSlot3")
			{
				m_ingredientSlot3 = element as RxForgeEnchantingOven;
				m_ingredientSlot3.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "forgeSlot4")
			{
				m_ingredientSlot4 = element as RxForgeEnchantingOven;
				m_ingredientSlot4.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "forgeSlot5")
			{
				m_ingredientSlot5 = element as RxForgeEnchantingOven;
				m_ingredientSlot5.SetCallback(new Action<RxForgeEnchantingOven>(OnIngredientSlotClicked), new Array(element));
			}
			else if (name == "lane0")
			{
				m_laneSlot0 = element;
			}
			else if (name == "lane1")
			{
				m_laneSlot1 = element;
			}
			else if (name == "lane2")
			{
				m_laneSlot2 = element;
			}
			else if (name == "lane3")
			{
				m_laneSlot3 = element;
			}
			else if (name == "lane4")
			{
				m_laneSlot4 = element;
			}
			else if (name == "lane5")
			{
				m_laneSlot5 = element;
			}			
			else if (name == "itemInstructionsLabel")
			{
				m_itemInstructionsLabel = element as RxTextLabel;
			}
			else if (name == "progressBar")
			{
				m_progressBar = element as RxProgressBar;
			}
			else if (name == "experienceToEarnLabel")
			{
				m_experienceToEarnLabel = element as RxTextLabel;
			}
		}
		
		// ================================================================================================================
		// METHODS -------------------------------------------------------------------------------------------------------
		
		/**
		 * Initializes the inventory view.
		 * 
		 * @param hero Hero object.
		 * @param owner Owner RxInventoryPanel.
		 */
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			Array args = Support.CreateArgumentsArray(new Action<RxHero, RxInventoryPanel>(InitializeView), hero, owner);
			
			m_inventoryPanel = owner;
			// The listener added here is removed in CloseView, so every InitializeView should be
			// matched by a CloseView.
			Rx3DDragManager.addEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));			
			
			m_fusionCost      = 100;
			m_fusionMultiplier   = 1;
			// Need to check first if we are walking forge tutorial. But only the first time!
			if (m_inventoryPanel != null)
			{
				var pod0 = m_inventoryPanel.GetInventoryPod();
				if (pod0 != null && RxMissionManager.instance.IsAForgeFusionTutorialActive())
					pod0.PopulateForItemFusionTutorial();
			}

			if (m_childrenCreated)
			{
				RefreshView();
								
				if (m_inventoryPanel != null)
				{
					var pod1 = m_inventoryPanel.GetInventoryPod();
					if (pod1 != null && RxMissionManager.instance.IsAForgeFusionTutorialActive())
						pod1.PopulateForItemFusionTutorial();
				}
			}
			else
			{
				// Before the children exist the call is deferred and replayed with the same
				// arguments.
				AddInternalInitCallback(new Action<RxHero, RxInventoryPanel>(InitializeView), args);
			}
		}
		
		/**
		 * Frees resources as needed.
		 */
		public virtual void CloseView()
		{
			Rx3DDragManager.removeEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
			ResetView();
		}
		
		/**
		 * Refreshes the inventory view.
		 */
		public virtual void RefreshView()
		{
			ResetView();
		}
		
		private void ResetView(bool resetFilter = true)
		{	
			// Reset
			m_fusionCost		= 100;
			m_fusionMultiplier	= 1;
			m_modeFilter        = 16;
						
			// Hide other UI.
			if (m_craftButton != null)
			{
				m_craftButton.SetEnabled(false, true);
				m_craftButton.SetPriceValue(m_fusionCost);
			}
			
			if (m_instantFuseButton != null)
			{
				m_instantFuseButton.SetEnabled(false, true);
				m_instantFuseButton.SetPriceValue(0, 1);
			}

			if (m_experienceToEarnLabel != null)
			{
				m_experienceToEarnLabel.SetLocaleId("label_forge_experience_to_earn", Array_fn.Array(new int[] { 0 }));
			}

			if (m_progressBar != null)
			{
				m_progressBar.value = 0;
			}
			// The slot fields are used without null checks, so this method must only run after the
			// skin parts exist.
			m_templateSlot.SetItemRecord(null, false, false, 3u);

			m_ingredientSlot0.SetLaneUIElement(m_laneSlot0);
			m_ingredientSlot0.SetItemRecord(null, false, false, 3u);

			m_ingredientSlot1.SetLaneUIElement(m_laneSlot1);
			m_ingredientSlot1.SetItemRecord(null, false, false, 3u);

			m_ingredientSlot2.SetLaneUIElement(m_laneSlot2);
			m_ingredientSlot2.SetItemRecord(null, false, false, 3u);

			m_ingredientSlot3.SetLaneUIElement(m_laneSlot3);
			m_ingredientSlot3.SetItemRecord(null, false, false, 3u);

			m_ingredientSlot4.SetLaneUIElement(m_laneSlot4);
			m_ingredientSlot4.SetItemRecord(null, false, false, 3u);

			m_ingredientSlot5.SetLaneUIElement(m_laneSlot5);
			m_ingredientSlot5.SetItemRecord(null, false, false, 3u);

			// Clears the base mark (-1) and the ingredient marks 0 to 3; the slot records
			// themselves are all cleared above.
			RxCraftingManager.ClearItemsMarkedForForgeEnchant(-1);
			RxCraftingManager.ClearItemsMarkedForForgeEnchant(0);
			RxCraftingManager.ClearItemsMarkedForForgeEnchant(1);
			RxCraftingManager.ClearItemsMarkedForForgeEnchant(2);
			RxCraftingManager.ClearItemsMarkedForForgeEnchant(3);

			
			// Update label texts.
			m_itemInstructionsLabel.SetLocaleId("label_item_fusion_instructions_1");

			// Update the inventory panel.
			if (resetFilter && m_inventoryPanel != null)
			{
				m_inventoryPanel.SetInventoryPodFiltering(m_modeFilter, null, "label_forge_fusion_inventory_title", "label_forge_fusion_inventory_description", false, true);
				m_inventoryPanel.SetSellButtonEnabled(false);
				
				var pod = m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					// Store mode stays on in the inventory pod while the forge is open.
					pod.SetStoreModeEnabled(true);
				}
			}
		}
		
		/**
		 * Called when the fusion button is clicked.
		 */
		private void OnFusionButtonClicked()
		{			
			// Both buttons are disabled before sending so a second click cannot send a second
			// request; ResetView or UpdateViewState turns them back on.
			if (m_craftButton != null)
			{
				m_craftButton.SetEnabled(false, true);
			}
			
			if (m_instantFuseButton != null)
			{
				m_instantFuseButton.SetEnabled(false, true);
			}
			
			// Make sure we have enough gold first.
			bool hasGoldToCraft = RxPurchaseManager3D.LocalHeroHasEnoughCurrency(0u, (uint)m_fusionCost);
			
			// While a forge fusion tutorial is active the fuse is sent even when there is not
			// enough gold.
			if (hasGoldToCraft || RxMissionManager.instance.IsAForgeFusionTutorialActive())
			{
				PerformFuse();
			}
			else
			{
				// Show the buy gold dialog.
				string panelId = m_inventoryPanel.GetPanelTelemetryIdForView() + ".fusebutton|insufficientFunds";
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
			}
		}
		
		/**
		 * Performs the actual fuse.  This is used by OnFusionButtonClicked, and my more complex classes
		 * that for one reason or another can't support the simple yes/no (e.g. an undoable forge action)
		 */
		private void PerformFuse()
		{
			var baseItem = m_templateSlot.GetItemRecord();
			
			//Play sound.
			RxSoundTable.Play("ui", "uiForgeStart");

			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(null, m_inventoryPanel.GetPanelTelemetryIdForView(), "craftButton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());

			// Send the craft request.
			RxCraftingManager.SendItemFusionRequestWithMarkedItems(99u, 0, telemetryInfo, new Action<RxCrafting_CraftRecipeResponse>(OnCraftResponse), 6);
		}

		/**
		 * Called when the instant fuse button is clicked.
		 */
		private void OnInstantFuseButtonClicked()
		{
			// Need to see if there's enough room first.
			RxInventory heroInv = RxInventoryManager.GetLocalPlayerInventory();
			RxEquipmentInventory heroEquipmentInv = RxInventoryManager.GetLocalPlayerEquipmentInventory();

			// If the bag is full and the base item is currently equipped, instant fuse first asks
			// for one more inventory slot and the fuse is not started.
			if ((heroInv != null) && (heroInv.GetNumOpenSlots() == 0) &&
				(heroEquipmentInv != null) && heroEquipmentInv.IsItemEquipped(m_templateSlot.GetItemRecord()))
			{
				RxStore_OfferInfo offer = RxStore.instance.GetInventoryCapacityOffer(1);
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, 1, null, null);
				return;
			}

			RxAlert alert = new RxAlert();
			alert.ConfigureButtonVisiblity(true, true, false, false);
			alert.SetTitleId("label_forge_confirm_title");

			// The confirmation shows a cost of 0 when there is no base item.
			int cost = m_templateSlot.GetItemRecord() == null ? 0 : GetInstantFuseCostFor(m_templateSlot.GetItemRecord());
			alert.SetMessageId("label_forge_confirm_message", Array_fn.Array(new int[] { cost }));
			alert.SetButtonClickCallback(new Action<RxAlert, int>(OnConfirmInstantFusionButtonClicked));
			alert.ShowModal();
		}

		private void OnConfirmInstantFusionButtonClicked(RxAlert alert, int result)
		{
			// Result 0 is the confirm button; any other result only closes the alert.
			if (result == 0)
			{
				if (m_craftButton != null)
				{
					m_craftButton.SetEnabled(false, true);
				}

				if (m_instantFuseButton != null)
				{
					m_instantFuseButton.SetEnabled(false, true);
				}

				// Make sure we have enough platinum first.
				int cost = GetInstantFuseCostFor(m_templateSlot.GetItemRecord());
				bool hasEnoughPlatinum = RxPurchaseManager3D.LocalHeroHasEnoughCurrency(1u, (uint)cost);

				if (!hasEnoughPlatinum)
				{
					// Show the buy platinum dialog.
					string panelId = m_inventoryPanel.GetPanelTelemetryIdForView() + ".instantFusebutton|insufficientFunds";

					RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
				}
				else
				{
					PerformInstantFuse();
				}
			}

			alert.Hide();
		}

		private void PerformInstantFuse()
		{
			var baseItem = m_templateSlot.GetItemRecord();
			
			//Play sound.
			RxSoundTable.Play("ui", "uiForgeStart");

			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(null, m_inventoryPanel.GetPanelTelemetryIdForView(), "instantFuseButton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());

			// Send the craft request.
			RxCraftingManager.SendItemInstantFusionRequestWithMarkedItems(99u, 3, telemetryInfo, new Action<RxCrafting_CraftRecipeResponse>(OnCraftResponse), 0);
		}



		private void OnCraftResponse(RxCrafting_CraftRecipeResponse msg)
		{
			m_response = msg;
			
			// Check for failures.
			if (msg.failureFlags != 0)
			{
				// Show the out of inventory space error dates.
				if ((msg.failureFlags & 8192u) != 0)
				{
					RxClientError.OnGenericError("client_error_purchase_inventory_error_title", "client_error_purchase_inventory_error_message");
				}
				else
				{
					RxClientError.OnStoreError("Forge Fusion: " + msg.requestedRecipeId);
				}
				
				RxLog.Error("RxEnchantingView: Failed to complete a fusing operation.", Object_fn.Object(new string[] { "recipeId", "operation", "flags" }, new object[] { msg.requestedRecipeId, msg.requestedOperation, msg.failureFlags }));
				
				//Invoke completion callback with a failure state.
				m_completeCallback.DynamicInvoke(false, null);
			}
			else
			{
				// On success the updated item is rebuilt from the response and passed to the
				// callback along with true.
				var result = RxItemRecord.CreateFromObject(msg.updatedItemDesc);
				
				//Invoke completion callback.
				m_completeCallback.DynamicInvoke(true, result);
			}
		}

		private void OnIngredientSlotClicked(RxForgeEnchantingOven ingredientSlot)
		{
			// Clicking the base slot clears the base and every ingredient, since the ingredients
			// depend on it.
			if (m_templateSlot == ingredientSlot)
			{
				ResetView();
			}
			else if ((ingredientSlot != null) && (ingredientSlot.GetItemRecord() != null))
			{
				// The crafting mark is cleared as well as the slot so the item is no longer sent
				// with the fuse request.
				if (RxCraftingManager.IsInputForgeEnchantingItemMarkedForCrafting(ingredientSlot.GetItemRecord()))
				{
					RxCraftingManager.ClearInputItemForForgeEnchanting(ingredientSlot.GetItemRecord());
				}
				
				ingredientSlot.SetItemRecord(null, false, false, 3u);
				UpdateViewState();
			}
		}
		
		/**
		 * Assigns the specified item to the next available slot.
		 * 
		 * @param itemRecord The item record to assign.
		 * @param isFakeItem Whether or not the item is a fake item.  Fake items don't actually remove items from the player's inventory.  They are used to display items that are displayed in the forge for gameplay purposes.
		 * @param slotIndex If -1 the item will be assigned to the first available slot.  If 0 or greater it will be assigned to the specified slot.
		 * @param playerClass The player class to use when retrieving item from the inventory. Value of 3 denotes the current hero's class type.
		 */
		public virtual void AssignItemToAvailableSlot(RxItemRecord itemRecord, bool isFakeItem = false, int slotIndex = -1, uint playerClass = 3u)
		{
			Array args = Support.CreateArgumentsArray(new Action<RxItemRecord, bool, int, uint>(AssignItemToAvailableSlot), itemRecord, isFakeItem, slotIndex, playerClass);
			
			// Make sure something is being passed in.
			if (itemRecord == null)
			{
				ResetView();
				
				return;
			}
			
			// Wait for the view to be ready before doing anything to it.
			if (m_childrenCreated)
			{
				// Make sure something is in the base slot slot.
				if (m_templateSlot != null)
				{
					// The first item assigned always becomes the base; later items fill ingredient
					// slots.
					if (m_templateSlot.GetItemRecord() == null)
					{
						// Set the base item.
						m_templateSlot.SetItemRecord(itemRecord, false, false, 3u);
						RxCraftingManager.MarkBaseItemForForgeEnchanting(itemRecord, -1);
						
						// Remove the base item from the inventory display tabs so that the same item can't be added multiple times.
						if (hasEventListener("itemfusionbasefilled"))
						{
							dispatchEvent(new Event("itemfusionbasefilled", false, false));
						}
						else 
						{
							// If the player is doing mission-related tutorial they are doing, we want to hide the "sell" button
							// to prevent the player from accidentally selling the ingredients while populating the forge fusion.
							if (!RxMissionManager.instance.IsAForgeFusionTutorialActive())
							{
								// Filter forge items based on the base item being added. 
								if (itemRecord.IsSkillRune())
								{
									m_modeFilter = 23;
								}
								else
								{
									m_modeFilter = 26;
								}
								m_inventoryPanel.SetInventoryPodFiltering(m_modeFilter , null, "label_forge_fusion_inventory_title", "label_forge_fusion_inventory_description", false, false);
							}
						}
						
						m_itemInstructionsLabel.SetLocaleId("label_item_fusion_instructions_2");
						
						// Enable the instant fuse button.
						if (m_instantFuseButton != null)
						{
							m_instantFuseButton.SetEnabled(true, true);
						}					
					}
					else 
					{
						// Determine which empty slot the item should be assigned to.
						if ((m_ingredientSlot0.GetItemRecord() == null && slotIndex == -1) || (slotIndex == 0))
						{
							m_ingredientSlot0.SetLaneUIElement(m_laneSlot0);
							m_ingredientSlot0.SetItemRecord(itemRecord, false, false, 3u);
							RxCraftingManager.MarkInputItemForForgeEnchanting(itemRecord, 0);
						}
						else if ((m_ingredientSlot1.GetItemRecord() == null && slotIndex == -1) || (slotIndex == 1))
						{
							m_ingredientSlot1.SetLaneUIElement(m_laneSlot1);
							m_ingredientSlot1.SetItemRecord(itemRecord, false, false, 3u);
							RxCraftingManager.MarkInputItemForForgeEnchanting(itemRecord, 1);
						}
						else if ((m_ingredientSlot2.GetItemRecord() == null && slotIndex == -1) || (slotIndex == 2))
						{
							m_ingredientSlot2.SetLaneUIElement(m_laneSlot2);
							m_ingredientSlot2.SetItemRecord(itemRecord, false, false, 3u);
							RxCraftingManager.MarkInputItemForForgeEnchanting(itemRecord, 2);
						}
						else if ((m_ingredientSlot3.GetItemRecord() == null && slotIndex == -1) || (slotIndex == 3))
						{
							m_ingredientSlot3.SetLaneUIElement(m_laneSlot3);
							m_ingredientSlot3.SetItemRecord(itemRecord, false, false, 3u);
							RxCraftingManager.MarkInputItemForForgeEnchanting(itemRecord, 3);
						}
						else if ((m_ingredientSlot4.GetItemRecord() == null && slotIndex == -1) || (slotIndex == 4))
						{
							m_ingredientSlot4.SetLaneUIElement(m_laneSlot4);
							m_ingredientSlot4.SetItemRecord(itemRecord, false, false, 3u);
							RxCraftingManager.MarkInputItemForForgeEnchanting(itemRecord, 4);
						}
						else if ((m_ingredientSlot5.GetItemRecord() == null && slotIndex == -1) || (slotIndex == 5))
						{
							m_ingredientSlot5.SetLaneUIElement(m_laneSlot5);
							m_ingredientSlot5.SetItemRecord(itemRecord, false, false, 3u);
							RxCraftingManager.MarkInputItemForForgeEnchanting(itemRecord, 5);
						}
						
						// Remove the base item from the inventory display tabs so that the same item can't be added multiple times.
						if (hasEventListener("itemfusioningredientfilled"))
						{
							dispatchEvent(new Event("itemfusioningredientfilled", false, false));
						}

						// Enable the fuse button.
						if (m_craftButton != null)
						{
							m_craftButton.SetEnabled(true, true);
						}

						// Disable the instant fuse button.
						if (m_instantFuseButton != null)
						{
							m_instantFuseButton.SetEnabled(false, true);
						}
						
					}
				}
				
				UpdateViewState();

				var pod = m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					pod.RedrawRenderers();
				}
			}
			else
			{
				// If the skin parts don't exist yet, the same call is queued and replayed once
				// they are created.
				AddInternalInitCallback(new Action<RxItemRecord, bool, int, uint>(AssignItemToAvailableSlot), args);
			}
		}

		private int GetFusionExperienceToGrant(RxItemRecord itemRecord)
		{
			if (itemRecord == null)
			{
				return 0;
			}

			int expToGrant = 0;

			// Experience sources are tried in order: the enhancement table row, then the item
			// table "fusionXP" column, then a server value by quality. A zero at any step falls
			// through to the next.
			if(RxGlobalAssets.s_enhancementPropertiesCSV.RowExists(itemRecord.GetBaseDefinition()))
			{
				expToGrant = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt("experiencetogrant", itemRecord.GetBaseDefinition());
			}

			if (expToGrant == 0)
			{
				expToGrant = RxGlobalAssets.s_itemCSV.GetMappedInt("fusionXP", itemRecord.GetBaseDefinition());
			}

			if (expToGrant == 0)
			{	
				
				if (itemRecord.GetQuality() == "normal") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionNormalExperienceGrant;
				} else if (itemRecord.GetQuality() == "good") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionGoodExperienceGrant;
				} else if (itemRecord.GetQuality() == "superior") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionSuperiorExperienceGrant;
				} else if (itemRecord.GetQuality() == "epic") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionEpicExperienceGrant;
				} else if (itemRecord.GetQuality() == "legendary") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionLegendaryExperienceGrant;
				} else if (itemRecord.GetQuality() == "artifact") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionArtifactExperienceGrant;
				} else if (itemRecord.GetQuality() == "relic") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionRelicExperienceGrant;
				} else if (itemRecord.GetQuality() == "mythic") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionMythicExperienceGrant;
				} else if (itemRecord.GetQuality() == "fabled") {
					expToGrant = RxServerVars.instance.GetServerVars().itemFusionMythicExperienceGrant;
				}
			}

			return expToGrant;
		}
		
		/**
		 * Updates the view when an ingredient slot is initially filled or emptied.  
		 * This will also recalculate the craft cost and make the craft button clickable
		 * as needed.
		 */
		private void UpdateViewState()
		{
			if (m_inventoryPanel != null)
			{
				var pod = m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					pod.HighlightSlots(true, 6);
				}
			}
			
			// The cost is rebuilt from zero on every call so removed ingredients stop counting.
			m_fusionCost = 0;
			
			var baseItem = m_templateSlot.GetItemRecord();
			
			bool flagEnabled = false;
			
			int rowbaseitem;
			string fusionCostNameString;
			RxStore_OfferInfo fusionOffer;
			RxItemRecord currentLevelItem = null;

			if (baseItem != null) 
			{
				//find the first occurrance of that ItemDefName in the CSV (should only be one) and store that number
				rowbaseitem = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(baseItem.GetBaseDefinition());
				
				//pull out the name of the fusion cost
				fusionCostNameString = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("fusioncost", rowbaseitem);
				fusionOffer = RxStore.instance.GetOfferByAisleAndItem("_special_itemfusion", fusionCostNameString);
				// The store offer named in the base item's "fusioncost" column sets the gold
				// charged per filled ingredient slot; with no offer each ingredient costs 1.
				m_fusionMultiplier = fusionOffer == null ? 1 : PSConverter.ToInt(fusionOffer.currencies[0].price);
			
				// Base level, exp max to level, items
				rowbaseitem = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(baseItem.GetBaseDefinition());
				double baseItemExpToLevel = PSConverter.ToInt(RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("experiencetolevel", rowbaseitem));
				double baseItemExp = 0;

				int totalProgressToApply = 0;
				flagEnabled = false;
				
				// Simple model is as follows.  For character: go through every slot is it has existing and not full, obtain value and add it to total.
				// Then lookup target to obtain its exp value and max exp value; add total value to it.
				// Get level requirment from the item to level, exp from item.  Ingredient slot0
				if (m_ingredientSlot0.GetItemRecord() != null)
				{
					totalProgressToApply += GetFusionExperienceToGrant(m_ingredientSlot0.GetItemRecord());
					flagEnabled = true;
					
					// Calculate the cost.
					m_fusionCost += m_fusionMultiplier;
				}

				// Slot1
				if (m_ingredientSlot1.GetItemRecord() != null)
				{
					totalProgressToApply += GetFusionExperienceToGrant(m_ingredientSlot1.GetItemRecord());
					flagEnabled = true;
					
					// Calculate the cost.
					m_fusionCost += m_fusionMultiplier;
				}

				// Slot2
				if (m_ingredientSlot2.GetItemRecord() != null)
				{
					totalProgressToApply += GetFusionExperienceToGrant(m_ingredientSlot2.GetItemRecord());
					flagEnabled = true;
					
					// Calculate the cost.
					m_fusionCost += m_fusionMultiplier;
				}

				// Slot3
				if (m_ingredientSlot3.GetItemRecord() != null)
				{
					totalProgressToApply += GetFusionExperienceToGrant(m_ingredientSlot3.GetItemRecord());
					flagEnabled = true;
					
					// Calculate the cost.
					m_fusionCost += m_fusionMultiplier;
				}



				// Slot4
				if (m_ingredientSlot4.GetItemRecord() != null)
				{
					totalProgressToApply += GetFusionExperienceToGrant(m_ingredientSlot4.GetItemRecord());
					flagEnabled = true;
					
					// Calculate the cost.
					m_fusionCost += m_fusionMultiplier;
				}

				// Slot5
				if (m_ingredientSlot5.GetItemRecord() != null)
				{
					totalProgressToApply += GetFusionExperienceToGrant(m_ingredientSlot5.GetItemRecord());
					flagEnabled = true;
					
					// Calculate the cost.
					m_fusionCost += m_fusionMultiplier;
				}
				if (m_instantFuseButton != null)
				{
					// Instant fuse is offered only while the base item is alone; once any
					// ingredient is added it is disabled and the normal fuse is used.
					if (flagEnabled == true)
					{
						m_instantFuseButton.SetEnabled(false, true);
					}
					else
					{
						var cost = GetInstantFuseCostFor(baseItem);
						m_instantFuseButton.SetEnabled(true, true);
						m_instantFuseButton.SetPriceValue(cost, 1);
					}
				}

				baseItemExp = baseItem.GetExperience();
				// Items with no "experiencetolevel" value get 1 of 1 so the progress bar has a
				// non-zero maximum and shows as full.
				if (baseItemExpToLevel == 0)
				{
					baseItemExpToLevel = 1;
					baseItemExp = 1;
				}

				if (m_progressBar != null)
				{
					m_progressBar.maxValue = baseItemExpToLevel;
					// The value can go past maxValue when the pending experience covers more than
					// one level.
					m_progressBar.value = baseItemExp + totalProgressToApply;
					m_progressBar.visible = true;
				}

				if (baseItem.IsSkillRune()) {
					// Figure out what the new item will be.
					rowbaseitem = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(baseItem.GetBaseDefinition());
					baseItemExpToLevel = PSConverter.ToInt(RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("experiencetolevel", rowbaseitem));
					
					int tempRowBaseItem = rowbaseitem;
					int toLevelForCurrent = PSConverter.ToInt(baseItemExpToLevel);
					// Experience still missing for the current level: the level's total minus what
					// the base already has.
					int toLevelForNext = PSConverter.ToInt(toLevelForCurrent - baseItemExp);

					string nextLevelItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", tempRowBaseItem);

					currentLevelItem = baseItem;

					// Trying to get the current level item via calculation.
					int exp  = totalProgressToApply;
					// Walks the rune level-up chain to predict the result item: each step spends
					// the experience still needed for the current level and moves to the
					// "levelupitem" row. Example: base needs 100 to level with 40 already earned,
					// so toLevelForNext is 60; with 150 pending, one step leaves 90, which is then
					// compared with the next row's full "experiencetolevel". The loop stops when
					// the remainder no longer exceeds the step or the chain has no next item.
					while (exp  > toLevelForNext && nextLevelItem != null && nextLevelItem.Length > 0)
					{
						currentLevelItem = RxItemRecord.CreateFromObject(nextLevelItem);
						exp -= toLevelForNext;

						tempRowBaseItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(nextLevelItem);
						toLevelForNext = PSConverter.ToInt(RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("experiencetolevel", tempRowBaseItem));
						nextLevelItem  = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", tempRowBaseItem);
					}
					
					if (currentLevelItem != null)
					{
						currentLevelItem.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", currentLevelItem.GetBaseDefinition())));
						m_templateSlot.SetComparisonData(currentLevelItem, "label_base_item", "label_result");
					}
					else
					{
						m_templateSlot.SetComparisonData(null, "label_base_item", "label_result");
					}
				}

				if (m_experienceToEarnLabel != null)
				{
					if (baseItem.IsSkillRune())
					{
						// currentLevelItem is always set for runes, because the rune branch above
						// assigns the base item before the loop.
						m_experienceToEarnLabel.SetLocaleId("label_experience_to_earn", Array_fn.Array(new int[] { totalProgressToApply, currentLevelItem.GetItemLevel() }));
					}
					else
					{
						m_experienceToEarnLabel.SetLocaleId("label_forge_experience_to_earn", Array_fn.Array(new int[] { totalProgressToApply }));
					}
				}
			}
			else
			{
				if (m_experienceToEarnLabel != null)
				{
					m_experienceToEarnLabel.SetLocaleId("label_forge_experience_to_earn", Array_fn.Array(new int[] { 0 }));
				}

				if (m_instantFuseButton != null)
				{
					m_instantFuseButton.SetEnabled(false, true);
				}
			}
			
			// With no ingredients, or no base item, the shown cost falls back to the default of
			// 100.
			if (m_fusionCost == 0)
			{
				m_fusionCost = 100;
			}

			// Determine if the fuse should be enabled.
			bool enableFuseButton = false;
			
			// If the base item is in place and at least one ingredient is in place then the fuse button can be enabled.
			if (flagEnabled == true)
			{
				enableFuseButton = true;
			}
			
			// Update the craft cost and the craft button enabled state.
			if (m_craftButton != null)
			{
				m_craftButton.SetPriceValue(m_fusionCost);
				m_craftButton.SetEnabled(enableFuseButton, true);
			}


		}
		/**
		 * Get the amount of gems that it would cost to instafuse the specified item given local player's item
		 */
		private int GetInstantFuseCostFor(RxItemRecord item) 
		{
			int expNeeded = GetExperienceNeededForMaxLevel(item);
			int expPerGem = GetInstantFuseExpPerGem(item);
			// Rounds up so any part of a gem counts as a whole one. Example: 250 experience at 100
			// per gem costs 3.
			return PSConverter.ToInt(Math.ceil((double)expNeeded / expPerGem));
		}

		private int GetInstantFuseExpPerGem(RxItemRecord item)
		{
			bool isRune = item.IsSkillRune();

			int expPerGemDefault = isRune
				? RxServerVars.instance.GetServerVars().instantFusionRuneExpPerGem
				: RxServerVars.instance.GetServerVars().instantFusionItemExpPerGem;

			// The sale only applies to non-rune items; runes always use the rune rate.
			RxSpecialEvent_EventScheduleData saleEventInfo = !isRune ? RxSpecialEventsManager.instance.GetEventDataForTag("sale_itemfusion") : null;

			if (saleEventInfo != null)
			{
				double multiplier = RxSpecialEventsManager.instance.GetEventTagValueNumber(saleEventInfo.eventId);
				// The sale value divides the experience per gem, so each gem is worth less
				// experience and the gem cost goes up for values above 1 and down for values below
				// 1.
				return PSConverter.ToInt(expPerGemDefault / multiplier);
			}

			return expPerGemDefault;
		}

		private int GetExperienceNeededForMaxLevel(RxItemRecord item)
		{
			// Starts negative so the experience the item already holds is subtracted from the sum
			// of every remaining level. Example: 30 held, levels of 100 and 200 give 270.
			int expNeeded = -item.GetExperience();
			var curItemName = item.GetBaseDefinition();
			// Follows "levelupitem" until the chain ends with a null or empty name; the result is
			// clamped at 0 so an item past its last level costs nothing.
			while (curItemName != null && curItemName.Length > 0)
			{
				var curRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(curItemName);
				expNeeded = PSConverter.ToInt(expNeeded + RxGlobalAssets.s_enhancementPropertiesCSV.GetColNumber("experiencetolevel", curRow));
				curItemName = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", curRow);
			}

			return PSConverter.ToInt(Math.max(expNeeded, 0));
		}

		
		/**
		 * Sets the Callback function called on completion of the view.
		 * 
		 * @param callback The function to call.
		 */
		public virtual void SetCompleteCallback(Delegate callback)
		{
			m_completeCallback = callback;
		}
		
		/**
		 * Sets the back button callback function. 
		 * If this value is not set the back button will be hidden.
		 * 
		 * @param callback The function to call.
		 */
		public virtual void SetBackButtonCallback(Delegate callback)
		{
			Array args = Support.CreateArgumentsArray(new Action<Delegate>(SetBackButtonCallback), callback);
			
			if (m_childrenCreated)
			{
				if (m_backButton != null)
				{
					m_backButton.SetCallback(callback);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<Delegate>(SetBackButtonCallback), args);
			}
		}
		
		// ================================================================================================================
		// EVENT HANDLERS ------------------------------------------------------------------------------------------------
		
		/**
		 * Called once per frame.
		 */
		public override void Update(double deltaTime)
		{
		}
		
		
		/**
		 * Called when a drag and drop event is accepted.
		 */
		private void OnDropAccepted(RxDragEvent @event)
		{
			var slot = @event.dropTarget as RxForgeEnchantingOven;
			if (slot != null)
			{
				// Need to see if the user dragged a base item and if that item has valid ingredients.
				if (slot == m_templateSlot)
				{
					RxItemRecord ir = @event.dragData as RxItemRecord;
					bool hasValidIngredients = false;
					int itemDefinitionId = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(ir.GetBaseDefinition());
					if (itemDefinitionId > 0)
					{
						var LevelupItemName = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("levelupitem", itemDefinitionId);
						if (LevelupItemName != null && LevelupItemName != string.Empty)
							hasValidIngredients = true;
					} 

					if (hasValidIngredients == false)
					{
						return; // discard the drag-drop event
					}
					// There were valid ingredients, so reset the view and insert the new base item.
					else
					{
						// Resetting first clears the old base and all ingredients, so the new base
						// drops into an empty template slot.
						ResetView();

						// Check if we have a special case where we need to bail from this method -- 
						// Safeguard for W13 item records that have not fixed their data for evolveditem.
						itemDefinitionId = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(ir.GetBaseDefinition());
						// An item whose row names an "evolveditem" stops here after the reset,
						// leaving the view empty.
						if (itemDefinitionId > 0)
						{
							var EvolvedItemName = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", itemDefinitionId);
							if (EvolvedItemName != null && EvolvedItemName != string.Empty)
								return;
						}
					}
				}

				// Ingredients are only accepted once a base item is in place. A drop on the
				// template slot keeps index -1, which fills the base slot.
				if (slot == m_templateSlot || m_templateSlot.GetItemRecord() != null)
				{
					int index = -1;
					if (slot == m_ingredientSlot0) index = 0;
					if (slot == m_ingredientSlot1) index = 1;
					if (slot == m_ingredientSlot2) index = 2;
					if (slot == m_ingredientSlot3) index = 3;
					if (slot == m_ingredientSlot4) index = 4;
					if (slot == m_ingredientSlot5) index = 5;
					// The index sends the item to the exact slot it was dropped on, replacing
					// whatever was there.
					AssignItemToAvailableSlot(@event.dragData as RxItemRecord, false, index);
				}
			}
		}
		
		// ================================================================================================================
		// RxCurrencyManager EVENT HANDLERS ------------------------------------------------------------------------------
		
		/**
		 * Called when the component has been added to the stage.
		 */
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			AddToUpdateQueue();
			
			// Add an event listener for the currency manager.
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			
			if (hero != null)
			{
				// Currency changes recompute the cost and button state while the view is on stage.
				hero.addEventListener("RxCurrencyUpdated", new Action<Event>(OnCurrencyUpdated));
			}
		}
		
		/**
		 * Called when the component is removed from the stage.
		 */
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			// Remove the update queue because this component doesn't actually need to be updated.
			RemoveFromUpdateQueue();
		
			// Remove event listeners.
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			
			if (hero != null)
			{
				hero.removeEventListener("RxCurrencyUpdated", new Action<Event>(OnCurrencyUpdated));
			}
		}
		
		/**
		 * Callback method called by event listener.
		 * 
		 * @param event The Currency Updated event object.
		 */
		protected virtual void OnCurrencyUpdated(Event @event)
		{
			// Recomputes the instant fuse price and the gold cost when the player's currency
			// changes.
			UpdateViewState();
		}
		
	}
	
}
