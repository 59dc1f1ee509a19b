/*
 * Runs the forge item-evolution screen, in which a base item becomes its evolved form using up to
 * four ingredients. Skin parts are bound to fields by name as they load. A drop on the template
 * slot resets the view and assigns the item. UpdateViewState then reads the enhancement properties
 * table to fill the result and ingredient slots, price any shortfall and enable the fill or craft
 * button. The fill button sends a material purchase request and the craft button sends the
 * evolution request. Public calls made before the children exist are queued with
 * AddInternalInitCallback and replayed with the same arguments.
 */
namespace game.ui3d.forge
{
	using _root;
	using engine.core;
	using engine.sound;
	using flash.events;
	using game.actor;
	using game.asset;
	using game.core;
	using game.crafting;
	using game.events;
	using game.inventory;
	using game.messages.crafting;
	using game.messages.inventory;
	using game.messages.store;
	using game.messages.telemetry;
	using game.mission;
	using game.store;
	using game.network;
	using game.ui.core;
	using game.ui.events;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.inventory;
	using game.ui3d.store;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	using System;


	/// <summary>
	/// Lives inside the inventory panel passed to InitializeView and shares state through the cost,
	/// the in-progress flags and the capacity fields declared at the end.
	/// </summary>
	public class RxForgeEvolutionView : RxXFLElement, RxIUIInventoryView
	{
		public RxForgeEvolutionView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		
		/// <summary>
		/// Binds each named skin part to its field; names not listed are ignored. Because of the
		/// as-casts, a part of an unexpected type leaves its field null. forgeSlot4 is the result
		/// preview, not a fifth ingredient, and lane4 is the lane ResetView gives to the template
		/// slot.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			if (name == "backButton")
			{
				this.m_backButton = element as RxButton;
				this.m_backButton.SetLocaleId("button_label_back", null);
			}
			else if (name == "craftButton")
			{
				this.m_craftButton = element as RxButton;
				this.m_craftButton.SetLocaleId("label_enchant_evolution_item", null);
				// Only the craft button is wired here; the back button's callback arrives
				// separately through SetBackButtonCallback.
				this.m_craftButton.SetCallback(new Action(this.OnEvolutionButtonClicked), null);
			}
			else if (name == "fillSlotsButton")
			{
				this.m_fillSlotsButton = element as RxButton;
				this.m_fillSlotsButton.SetLocaleId("button_label_fill_slots", null);
				this.m_fillSlotsButton.SetAutoLayoutLabel(false, false);
			}
			else if (name == "templateSlot")
			{
				this.m_templateSlot = element as RxForgeEnchantingOven;
				// The slot passes itself as the callback argument, so OnIngredientSlotClicked can
				// tell the template slot apart by reference.
				this.m_templateSlot.SetCallback(new Action<RxForgeEnchantingOven>(this.OnIngredientSlotClicked), Array_fn.Array(new RxUI3DElement[] {element}));
			}
			else if (name == "itemInstructionsLabel")
			{
				this.m_itemInstructionsLabel = element as RxTextLabel;
			}
			else if (name == "forgeSlot4")
			{
				this.m_resultSlot = element as RxForgeEnchantingOven;
			}
			else if (name == "forgeSlot0")
			{
				this.m_ingredientSlot0 = element as RxForgeEnchantingOven;
			}
			else if (name == "forgeSlot1")
			{
				this.m_ingredientSlot1 = element as RxForgeEnchantingOven;
			}
			else if (name == "forgeSlot2")
			{
				this.m_ingredientSlot2 = element as RxForgeEnchantingOven;
			}
			else if (name == "forgeSlot3")
			{
				this.m_ingredientSlot3 = element as RxForgeEnchantingOven;
			}
			else if (name == "quantityLabel0")
			{
				this.m_quantityLabel0 = element as RxTextLabel;
			}
			else if (name == "quantityLabel1")
			{
				this.m_quantityLabel1 = element as RxTextLabel;
			}
			else if (name == "quantityLabel2")
			{
				this.m_quantityLabel2 = element as RxTextLabel;
			}
			else if (name == "quantityLabel3")
			{
				this.m_quantityLabel3 = element as RxTextLabel;
			}
			else if (name == "lane0")
			{
				this.m_laneSlot0 = element;
			}
			else if (name == "lane1")
			{
				this.m_laneSlot1 = element;
			}
			else if (name == "lane2")
			{
				this.m_laneSlot2 = element;
			}
			else if (name == "lane3")
			{
				this.m_laneSlot3 = element;
			}
			else if (name == "lane4")
			{
				this.m_laneSlot4 = element;
			}
		}
		
		public virtual void InitializeView( RxHero hero, RxInventoryPanel owner )
		{
			// The arguments are captured first so that, if the children are not created yet, the
			// same hero and owner can be replayed later.
			_root.Array initCallbackArgs = PlayScript.Support.CreateArgumentsArray(new System.Action<RxHero, RxInventoryPanel>(this.InitializeView), new object[]{hero, owner});
			this.m_inventoryPanel = owner;
			// The inventory listener is added with the weak-reference flag set (the last
			// argument), while the drag listener uses the defaults.
			Rx3DDragManager.addEventListener("dragAccepted", new Action<RxDragEvent>(this.OnDropAccepted));
			RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(this.OnInventoryUpdated), false, 0, true);
			
			// Base value
			this.m_evolutionCost = 100;
			
			// Clears any pending fill so the fill button can be enabled again on the next
			// evaluation.
			this.m_fillInProgress = false;
			
			// Show just the evolution recipes in the inventory
			if (this.m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod = this.m_inventoryPanel.GetInventoryPod();
				// The inventory pod is populated for the evolution tutorial only while a forge
				// fusion tutorial is active.
				if ((inventoryPod != null) && RxMissionManager.instance.IsAForgeFusionTutorialActive() == true)
				{
					inventoryPod.PopulateForItemEvolutionTutorial();
				}
			}
			// ResetView touches the skin parts without null checks, so RefreshView runs only once
			// the children exist. The tutorial population is repeated after it so that it follows
			// the filter ResetView applies to the pod.
			if (this.m_childrenCreated)
			{
				this.RefreshView();
				if (this.m_inventoryPanel != null)
				{
					RxInventoryPod inventoryPod2 = this.m_inventoryPanel.GetInventoryPod();
					if ((inventoryPod2 != null) && RxMissionManager.instance.IsAForgeFusionTutorialActive() == true)
					{
						inventoryPod2.PopulateForItemEvolutionTutorial();
					}
				}
			}
			else
			{
				// Replays this whole method, listeners included, once the children have been
				// created.
				this.AddInternalInitCallback(new System.Action<RxHero, RxInventoryPanel>(this.InitializeView), initCallbackArgs);
			}
		}
		
		/// <summary>
		/// Removes both listeners InitializeView added, clears the tutorial population and empties
		/// every slot. It does not remove the transaction listener, which follows stage membership
		/// instead.
		/// </summary>
		public virtual void CloseView()
		{
			// Clean up when closing the window
			
			// Drag and drop
			Rx3DDragManager.removeEventListener("dragAccepted", new Action<RxDragEvent>(this.OnDropAccepted));
			
			// Inventory changes
			RxGameEventDispatcher.instance.removeEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(this.OnInventoryUpdated), false);
			
			// Clear inventory filter
			if (this.m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod = this.m_inventoryPanel.GetInventoryPod();
				if (inventoryPod != null)
				{
					inventoryPod.DepopulateForItemEvolutionTutorial();
				}
			}
			
			this.ResetView(true);
		}
		
	    /// <summary>
	    /// Refreshing is a full reset: it clears the template slot too, rather than re-evaluating
	    /// the current item.
	    /// </summary>
	    public virtual void RefreshView()
		{
			this.ResetView(true);
		}
		
		/// <summary>
		/// Puts the view back to its empty state: no template, result or ingredients, quantity
		/// labels hidden, craft and fill buttons disabled, cost 100 and filter 18. Both in-progress
		/// flags are cleared here, and this is the only place m_evolutionInProgress returns to
		/// false. Every call shown passes true; false would leave the inventory panel's filter
		/// untouched.
		/// </summary>
		private void ResetView(bool resetFilter = true)
		{
			// Always called when opening the window, or when resetting to default state
			// by emptying the template item.
			
			this.m_evolutionInProgress = false;
			this.m_fillInProgress = false;
			this.m_evolutionCost = 100;
			this.m_modeFilter = 18;
			
			// Craft button and price updates
			if (this.m_craftButton != null)
			{
				// The craft button stays disabled until UpdateViewState finds a template with no
				// missing ingredients.
				this.m_craftButton.SetEnabled(false, true);
				this.m_craftButton.SetPriceValue(this.m_evolutionCost, 0, false, null, false, true);
			}
			
			// Reset positions for the lane slots on the enchanting table
			this.m_templateSlot.SetLaneUIElement(this.m_laneSlot4);
			
			// Reset slots
			this.m_templateSlot.SetItemRecord(null, false, false, 3u);
			this.m_templateSlot.SetShowTooltipOnClick(false);
			this.m_resultSlot.SetItemRecord(null, false, false, 3u);
			this.m_resultSlot.SetShowTooltipOnClick(true);
			
			this.m_ingredientSlot0.SetLaneUIElement(this.m_laneSlot0);
			this.m_ingredientSlot0.SetItemRecord(null, false, false, 3u);
			this.m_ingredientSlot0.SetShowTooltipOnClick(true);
			this.m_quantityLabel0.visible = false;
			
			this.m_ingredientSlot1.SetLaneUIElement(this.m_laneSlot1);
			this.m_ingredientSlot1.SetItemRecord(null, false, false, 3u);
			this.m_ingredientSlot1.SetShowTooltipOnClick(true);
			this.m_quantityLabel1.visible = false;
			
			this.m_ingredientSlot2.SetLaneUIElement(this.m_laneSlot2);
			this.m_ingredientSlot2.SetItemRecord(null, false, false, 3u);
			this.m_ingredientSlot2.SetShowTooltipOnClick(true);
			this.m_quantityLabel2.visible = false;
			
			this.m_ingredientSlot3.SetLaneUIElement(this.m_laneSlot3);
			this.m_ingredientSlot3.SetItemRecord(null, false, false, 3u);
			this.m_ingredientSlot3.SetShowTooltipOnClick(true);
			this.m_quantityLabel3.visible = false;
			
			// Fill slots button
			this.m_fillSlotsButton.visible = true;
			this.m_fillSlotsButton.enabled = false;
			
			// Instruction prompt update
			this.m_itemInstructionsLabel.SetLocaleId("label_item_evolution_instructions_1", null, false);
			
			// Inventory filtering
			// Force player inventory panel into evolution display mode
			if (resetFilter == true && this.m_inventoryPanel != null)
			{
				// Applies the evolution mode filter with its title and description labels and
				// turns off selling while this view is open.
				this.m_inventoryPanel.SetInventoryPodFiltering(this.m_modeFilter, null, "label_forge_evolution_inventory_title", "label_forge_evolution_inventory_description", false, true, 1);
				this.m_inventoryPanel.SetSellButtonEnabled(false);
				
				RxInventoryPod inventoryPod = this.m_inventoryPanel.GetInventoryPod();
				if ( inventoryPod != null )
				{
					inventoryPod.SetStoreModeEnabled(true);
				}
			}
		}
		
		/// <summary>
		/// Disabling comes first so a second click cannot send a second request. The button comes
		/// back only through UpdateViewState, which keeps it off while an evolution is pending.
		/// </summary>
		private void OnEvolutionButtonClicked()
		{
			// Disable manually
			if (this.m_craftButton != null)
			{
				this.m_craftButton.SetEnabled(false, true);
			}
			
			// Check player can still pay while button was enabled
			if (RxPurchaseManager3D.LocalHeroHasEnoughCurrency(0u, (uint)this.m_evolutionCost) || RxMissionManager.instance.IsAForgeFusionTutorialActive())
			{
				this.PerformEvolution();
			}
			else
			{
				string nextAction = this.m_inventoryPanel.GetPanelTelemetryIdForView() + ".evolvebutton|insufficientFunds";
				// No request is sent in this case, and the craft button remains disabled after the
				// buy dialog opens.
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
			}
		}
		
		/// <summary>
		/// Sends the evolution for the items already marked: the base item was marked in
		/// AssignItemToAvailableSlot, and each fully owned ingredient in UpdateViewState. Setting
		/// m_evolutionInProgress makes OnInventoryUpdated skip re-evaluation while the request is
		/// outstanding.
		/// </summary>
		private void PerformEvolution()
		{
			this.m_evolutionInProgress = true;
			
			RxItemRecord resultItemRecord = this.m_templateSlot.GetItemRecord();
			
			// FX and SFX here
			RxSoundTable.Play("ui", "uiForgeStart", 0);
			
			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(null, this.m_inventoryPanel.GetPanelTelemetryIdForView(), "craftButton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
			// The server reply is routed to OnCraftResponse.
			RxCraftingManager.SendItemEvolutionRequestWithMarkedItems((uint)99, 0, telemetryInfo, new Action<RxCrafting_CraftRecipeResponse>(this.OnCraftResponse), 6);
		}
		
		/// <summary>
		/// On any non-zero failure flags, bit 8192 picks the inventory error dialog; other failures
		/// show a store error naming the recipe. Both paths log and invoke the complete callback
		/// with (false, null). On success the callback gets (true, record) built from
		/// updatedItemDesc. SetCompleteCallback must have been called before a reply arrives, since
		/// the delegate is invoked without a null check.
		/// </summary>
		private void OnCraftResponse( RxCrafting_CraftRecipeResponse msg )
		{
			this.m_response = msg;
			if (msg.failureFlags != 0)
			{
				if ((msg.failureFlags & 8192u) != 0)
				{
					RxClientError.OnGenericError("client_error_purchase_inventory_error_title", "client_error_purchase_inventory_error_message", false, null);
				}
				else
				{
					RxClientError.OnStoreError("Forge Evolution: " + PSConverter.ImplicitToString(msg.requestedRecipeId));
				}
				RxLog.Error("RxEnchantingView: Failed to complete an evolution operation.", Object_fn.Object(new string[]{"recipeId", "operation", "flags"}, new object[]{msg.requestedRecipeId, msg.requestedOperation, msg.failureFlags}));
				// m_evolutionInProgress is left true on both outcomes, so inventory updates stay
				// ignored until ResetView runs.
				this.m_completeCallback.DynamicInvoke(false, null);
			}
			else
			{
				RxItemRecord updatedItem = RxItemRecord.CreateFromObject(msg.updatedItemDesc);
				this.m_completeCallback.DynamicInvoke(true, updatedItem);
			}
		}
		
		/// <summary>
		/// Only the template slot registers this callback, so clicking it removes the base item by
		/// resetting the whole view.
		/// </summary>
		private void OnIngredientSlotClicked( RxForgeEnchantingOven ingredientSlot )
		{
			if (this.m_templateSlot == ingredientSlot)
			{
				this.ResetView(true);
			}
		}
		
		/// <summary>
		/// Stored directly with no deferral, because no skin part is involved. The delegate must
		/// accept a bool and an item record or null.
		/// </summary>
		public virtual void SetCompleteCallback( Delegate callback )
		{
			this.m_completeCallback = callback;
		}
		
		/// <summary>
		/// Deferred until the children exist, since the back button is only bound in
		/// OnSkinPartAdded.
		/// </summary>
		public virtual void SetBackButtonCallback( Delegate callback )
		{
			_root.Array initCallbackArgs = PlayScript.Support.CreateArgumentsArray(new System.Action<Delegate>(this.SetBackButtonCallback), new object[]{callback});
			if (this.m_childrenCreated)
			{
				if (this.m_backButton != null)
				{
					this.m_backButton.SetCallback(callback, null);
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<Delegate>(this.SetBackButtonCallback), initCallbackArgs);
			}
		}

		/// <summary>
		/// The item always goes into the template slot. isFakeItem, slotIndex and playerClass only
		/// travel into the deferred replay. m_inventoryPanel is dereferenced directly, so
		/// InitializeView must have run first.
		/// </summary>
		public virtual void AssignItemToAvailableSlot( RxItemRecord itemRecord, bool isFakeItem = false, int slotIndex = -1, uint playerClass = 3u )
		{
			_root.Array initCallbackArgs = PlayScript.Support.CreateArgumentsArray(new System.Action<RxItemRecord, bool, int, uint>(this.AssignItemToAvailableSlot), new object[]{itemRecord, isFakeItem, slotIndex, playerClass});
			
			if (this.m_childrenCreated)
			{
				if (this.m_templateSlot != null)
				{
					this.m_templateSlot.SetItemRecord(itemRecord, false, false, 3u);
					// Marks the base item for forge enchanting. PerformEvolution relies on this
					// marking when it sends the request.
					RxCraftingManager.MarkBaseItemForForgeEnchanting(itemRecord, -1);
					
					// The event is built and dispatched only when something is listening for it.
					if (this.hasEventListener("itemevolutionbasefilled"))
					{
						this.dispatchEvent(new Event("itemevolutionbasefilled", false, false));
					}
				}
				// Evaluation must follow the marking and slot assignment, because UpdateViewState
				// reads the template slot's record.
				this.UpdateViewState();
				
				RxInventoryPod pod = this.m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					// Redraws all inventory renderers (-1) so the pod reflects the new markings.
					pod.RedrawRenderers(-1);
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<RxItemRecord, bool, int, uint>(this.AssignItemToAvailableSlot), initCallbackArgs);
			}
		}
		
		/// <summary>
		/// Re-evaluates the template item against the local inventory and refreshes the result
		/// preview, ingredient slots, labels, prices and buttons. It returns early, changing
		/// nothing, when inventory 0 is missing, and leaves the widgets alone when the template
		/// slot is empty.
		/// </summary>
		private void UpdateViewState()
		{
			RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);
			if (inventory == null)
			{
				return;
			}
			
			// canFill ends true when any ingredient is short; isInteractive ends true only when
			// none is. On the first shortage canFill takes isInteractive's true and isInteractive
			// drops to false. Later shortages keep canFill true. For example, ingredient 1 short
			// and ingredient 2 sufficient gives canFill true and isInteractive false.
			bool canFill = false;
			bool isInteractive = true;
			
			int totalMaterialsCost = 0;
			string missingIngredientString = string.Empty;
			
			// Evaluate item
			if (this.m_templateSlot != null && this.m_templateSlot.GetItemRecord() != null)
			{
				RxItemRecord templateItem = this.m_templateSlot.GetItemRecord();
				
				// Evolved item and ingredients
				int enhancementPropertiesCSVRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItem.GetBaseDefinition());
				
				// Essence price
				{
					string evolutionCostItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolutioncost", enhancementPropertiesCSVRow);
					RxStore_OfferInfo essenceOffer = RxStore.instance.GetOfferByAisleAndItem("_special_itemfusion", evolutionCostItem);
					// The cost is the first currency price of the matching offer in the
					// "_special_itemfusion" aisle. With no offer it becomes 1, and the tutorial
					// forces it back to 100.
					this.m_evolutionCost = (int)((essenceOffer == null) ? 1 : essenceOffer.currencies[0].price);
					
					if (RxMissionManager.instance.IsAForgeFusionTutorialActive())
					{
						this.m_evolutionCost = 100;
					}
				}
				
				// Evolved item
				enhancementPropertiesCSVRow = RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItem.GetBaseDefinition());
				
				string resultName = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", enhancementPropertiesCSVRow);
				// The evolved record is built from the table's evolveditem name. It copies every
				// socket's shape and both attribute pairs from the template, so the preview keeps
				// the template's sockets. Its sell value comes from the item table.
				RxItemRecord resultItem = RxItemRecord.CreateFromObject(resultName);
				
				if (resultItem != null)
				{
					resultItem.SetNumSockets(templateItem.GetNumSockets());
					for (int i = 0; i < templateItem.GetNumSockets(); ++i)
					{
						resultItem.SetSocketShape(i, templateItem.GetSocketShape(i));
						resultItem.SetSocketAttributeName(i, templateItem.GetSocketAttributeName(i));
						resultItem.SetSocketAttributeMagnitude(i, templateItem.GetSocketAttributeMagnitude(i));
						resultItem.SetSocketSecondaryAttributeName(i, templateItem.GetSocketSecondaryAttributeName(i));
						resultItem.SetSocketSecondaryAttributeMagnitude(i, templateItem.GetSocketSecondaryAttributeMagnitude(i));
					}
					resultItem.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", resultItem.GetBaseDefinition())));
				}
				
				this.m_resultSlot.SetItemRecord(resultItem, true, false, 3u);
				
				// Get tooltip comparison data from template item
				this.m_templateSlot.SetComparisonData(resultItem, "label_base_item", "label_result");
				
				// Ingredient 1
				string priceItem;
				RxStore_OfferInfo ingredientPriceOffer;
				int ingredientPrice = 0;
				RxInventory_ItemDescription itemDesc = null;
				// Collects one description per short ingredient, with its quantity set to the
				// missing amount. It feeds the capacity calculation below.
				Vector<RxInventory_ItemDescription> shortages = new Vector<RxInventory_ItemDescription>((uint)0u, false);
				string ingredient = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredient1", enhancementPropertiesCSVRow);
				int ingredientRequiredCount = 0;
				int ingredientQuantity = 0;
				// Each of the four ingredient blocks is skipped when its name column is null or
				// empty. The slot and quantity label then stay as ResetView left them: empty and
				// hidden.
				if (ingredient != null && ingredient != string.Empty)
				{
					ingredientRequiredCount = RxGlobalAssets.s_enhancementPropertiesCSV.GetColInt("evolveingredientquantity1", enhancementPropertiesCSVRow, 0);
					ingredientQuantity = this.GetIngredientQuantityAvailable(ingredient, templateItem, 1);
					
					priceItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredientprice1", enhancementPropertiesCSVRow);
					ingredientPriceOffer = RxStore.instance.GetOfferByAisleAndItem("_special_itemfusion", priceItem);
					ingredientPrice = 0;
					if (ingredientPriceOffer != null)
					{
						// Per-unit price from the first currency of the offer; with no offer the
						// shortfall costs 0.
						ingredientPrice = (int)ingredientPriceOffer.currencies[0].price;
					}
					else
					{
						ingredientPrice = 0;
					}
					
					// resultItem is reused for the ingredient record from here on. The evolved
					// record has already been handed to the result slot and the comparison data.
					resultItem = RxItemRecord.CreateFromObject(ingredient);
					if (resultItem != null)
					{
						resultItem.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", resultItem.GetBaseDefinition())));
					}
					
					// Give missing players a break from real bundle costs for the tutorial
					if (RxMissionManager.instance.IsAForgeFusionTutorialActive() == true)
					{
						// During the tutorial each ingredient counts as fully owned, so no
						// shortage, fill cost or shortage entry is produced.
						ingredientQuantity = ingredientRequiredCount;
					}
					// Account for missing quantities
					if (ingredientQuantity < ingredientRequiredCount)
					{
						// The unit price is scaled by the missing count. With 5 required, 2 owned
						// and a price of 10, this adds 30 to the total, records a shortage of 3
						// and appends the name to a comma-separated list such as "a,b".
						ingredientPrice = ingredientPrice * (ingredientRequiredCount - ingredientQuantity);
						totalMaterialsCost += ingredientPrice;
						
						itemDesc = resultItem.GetInventoryItemDescription();
						itemDesc.dynamicInfo.quantity = (uint)(ingredientRequiredCount - ingredientQuantity);
						shortages.push(itemDesc);
						
						if (missingIngredientString != string.Empty)
						{
							missingIngredientString += ",";
						}
						missingIngredientString += ingredient;
						
						// Something is missing, so the slots can be filled
						canFill = (canFill == true) ? true : isInteractive;
						isInteractive = false;
					}
					else
					{
						// Only ingredients that are fully available and actually required are
						// marked for crafting; a required count of 0 marks nothing.
						if (ingredientRequiredCount > 0)
						{
							// Mark up to the minimum required
							RxCraftingManager.MarkItemForCrafting(resultItem, 0);
						}
					}
					
					this.m_ingredientSlot0.SetItemRecord(resultItem, false, false, 3u);
					// The label receives (owned, required); in the tutorial both numbers equal the
					// required count.
					this.m_quantityLabel0.SetLocaleId("label_enchanting_item_quantity", Array_fn.Array(new int[]{ingredientQuantity, ingredientRequiredCount}));
					this.m_quantityLabel0.visible = true;
				}
				
				
				// Ingredient 2
				ingredient = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredient2", enhancementPropertiesCSVRow);
				if (ingredient != null && ingredient != string.Empty)
				{
					ingredientRequiredCount = RxGlobalAssets.s_enhancementPropertiesCSV.GetColInt("evolveingredientquantity2", enhancementPropertiesCSVRow, 0);
					ingredientQuantity = this.GetIngredientQuantityAvailable(ingredient, templateItem, 2);
					
					priceItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredientprice2", enhancementPropertiesCSVRow);
					ingredientPriceOffer = RxStore.instance.GetOfferByAisleAndItem("_special_itemfusion", priceItem);
					ingredientPrice = 0;
					if (ingredientPriceOffer != null)
					{
						ingredientPrice = (int)ingredientPriceOffer.currencies[0].price;
					}
					else
					{
						ingredientPrice = 0;
					}
					
					resultItem = RxItemRecord.CreateFromObject(ingredient);
					if (resultItem != null)
					{
						resultItem.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", resultItem.GetBaseDefinition())));
					}
					
					// Give missing players a break from real bundle costs for the tutorial
					if (RxMissionManager.instance.IsAForgeFusionTutorialActive() == true)
					{
						ingredientQuantity = ingredientRequiredCount;
					}
					// Account for missing quantities
					if (ingredientQuantity < ingredientRequiredCount)
					{
						ingredientPrice = ingredientPrice * (ingredientRequiredCount - ingredientQuantity);
						totalMaterialsCost += ingredientPrice;
						
						itemDesc = resultItem.GetInventoryItemDescription();
						itemDesc.dynamicInfo.quantity = (uint)(ingredientRequiredCount - ingredientQuantity);
						shortages.push(itemDesc);
						
						if (missingIngredientString != string.Empty)
						{
							missingIngredientString += ",";
						}
						missingIngredientString += ingredient;
						
						// Something is missing, so the slots can be filled
						canFill = (canFill == true) ? true : isInteractive;
						isInteractive = false;
					}
					else {
						if ( ingredientRequiredCount > 0 )
						{
							// Mark up to the minimum required
							RxCraftingManager.MarkItemForCrafting(resultItem, 0);
						}
					}
					
					this.m_ingredientSlot1.SetItemRecord(resultItem, false, false, 3u);
					this.m_quantityLabel1.SetLocaleId("label_enchanting_item_quantity", Array_fn.Array(new int[]{ingredientQuantity, ingredientRequiredCount}));
					this.m_quantityLabel1.visible = true;
				}
				
				
				// Ingredient 3
				ingredient = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredient3", enhancementPropertiesCSVRow);
				if (ingredient != null && ingredient != string.Empty)
				{
					ingredientRequiredCount = RxGlobalAssets.s_enhancementPropertiesCSV.GetColInt("evolveingredientquantity3", enhancementPropertiesCSVRow, 0);
					ingredientQuantity = this.GetIngredientQuantityAvailable(ingredient, templateItem, 3);
					
					priceItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredientprice3", enhancementPropertiesCSVRow);
					ingredientPriceOffer = RxStore.instance.GetOfferByAisleAndItem("_special_itemfusion", priceItem);
					ingredientPrice = 0;
					if (ingredientPriceOffer != null)
					{
						ingredientPrice = (int)ingredientPriceOffer.currencies[0].price;
					}
					else
					{
						ingredientPrice = 0;
					}
					
					resultItem = RxItemRecord.CreateFromObject(ingredient);
					if (resultItem != null)
					{
						resultItem.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", resultItem.GetBaseDefinition())));
					}
					
					// Give missing players a break from real bundle costs for the tutorial
					if (RxMissionManager.instance.IsAForgeFusionTutorialActive() == true)
					{
						ingredientQuantity = ingredientRequiredCount;
					}
					// Account for missing quantities
					if (ingredientQuantity < ingredientRequiredCount)
					{
						ingredientPrice = ingredientPrice * (ingredientRequiredCount - ingredientQuantity);
						totalMaterialsCost += ingredientPrice;
						
						itemDesc = resultItem.GetInventoryItemDescription();
						itemDesc.dynamicInfo.quantity = (uint)(ingredientRequiredCount - ingredientQuantity);
						shortages.push(itemDesc);
						
						if (missingIngredientString != string.Empty)
						{
							missingIngredientString += ",";
						}
						missingIngredientString += ingredient;
						
						// Something is missing, so the slots can be filled
						canFill = (canFill == true) ? true : isInteractive;
						isInteractive = false;
					}
					else {
						if ( ingredientRequiredCount > 0 )
						{
							// Mark up to the minimum required
							RxCraftingManager.MarkItemForCrafting(resultItem, 0);
						}
					}
					
					this.m_ingredientSlot2.SetItemRecord(resultItem, false, false, 3u);
					this.m_quantityLabel2.SetLocaleId("label_enchanting_item_quantity", Array_fn.Array(new int[]{ingredientQuantity, ingredientRequiredCount}));
					this.m_quantityLabel2.visible = true;
				}
				
				
				// Ingredient 4
				ingredient = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredient4", enhancementPropertiesCSVRow);
				if (ingredient != null && ingredient != string.Empty)
				{
					ingredientRequiredCount = RxGlobalAssets.s_enhancementPropertiesCSV.GetColInt("evolveingredientquantity4", enhancementPropertiesCSVRow, 0);
					ingredientQuantity = this.GetIngredientQuantityAvailable(ingredient, templateItem, 4);
					
					priceItem = RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveingredientprice4", enhancementPropertiesCSVRow);
					ingredientPriceOffer = RxStore.instance.GetOfferByAisleAndItem("_special_itemfusion", priceItem);
					ingredientPrice = 0;
					if (ingredientPriceOffer != null)
					{
						ingredientPrice = (int)ingredientPriceOffer.currencies[0].price;
					}
					else
					{
						ingredientPrice = 0;
					}
					
					resultItem = RxItemRecord.CreateFromObject(ingredient);
					if (resultItem != null)
					{
						resultItem.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", resultItem.GetBaseDefinition())));
					}
					
					// Give missing players a break from real bundle costs for the tutorial
					if (RxMissionManager.instance.IsAForgeFusionTutorialActive() == true)
					{
						ingredientQuantity = ingredientRequiredCount;
					}
					// Account for missing quantities
					if (ingredientQuantity < ingredientRequiredCount)
					{
						ingredientPrice = ingredientPrice * (ingredientRequiredCount - ingredientQuantity);
						totalMaterialsCost += ingredientPrice;
						
						itemDesc = resultItem.GetInventoryItemDescription();
						itemDesc.dynamicInfo.quantity = (uint)(ingredientRequiredCount - ingredientQuantity);
						shortages.push(itemDesc);
						
						if (missingIngredientString != string.Empty)
						{
							missingIngredientString += ",";
						}
						missingIngredientString += ingredient;
						
						// Something is missing, so the slots can be filled
						canFill = (canFill == true) ? true : isInteractive;
						isInteractive = false;
					}
					else {
						if ( ingredientRequiredCount > 0 )
						{
							// Mark up to the minimum required
							RxCraftingManager.MarkItemForCrafting(resultItem, 0);
						}
					}
					
					this.m_ingredientSlot3.SetItemRecord(resultItem, false, false, 3u);
					this.m_quantityLabel3.SetLocaleId("label_enchanting_item_quantity", Array_fn.Array(new int[]{ingredientQuantity, ingredientRequiredCount}));
					this.m_quantityLabel3.visible = true;
				}
				
				// Inventory capacity is checked and an offer for more available if needed
				this.m_capacityNeeded = RxInventoryManager.CalculateCapacityNeededForItems(shortages, false);
				
				// Fill button
				this.m_fillSlotsButton.visible = canFill;
				this.m_fillSlotsButton.enabled = !this.m_fillInProgress;
				if (canFill == true && this.m_fillInProgress == false)
				{
					this.m_fillSlotsButton.SetPriceValue(totalMaterialsCost, 1, true, null, false, true);
					this.m_fillSlotsButton.SetCallback(new Action<int, string, string, int>(this.EvolutionPurchaseRequest), Array_fn.Array(new object[]{1, templateItem.GetBaseDefinition(), missingIngredientString, totalMaterialsCost}));
					this.m_itemInstructionsLabel.SetLocaleId("label_item_evolution_instructions_2a", null, false);
				}
				// 2b replaces the instructions when nothing is missing. If a fill is pending and
				// something is still missing, neither text is set and the previous one stays.
				if (isInteractive)
				{
					this.m_itemInstructionsLabel.SetLocaleId("label_item_evolution_instructions_2b", null, false);
				}
				
				// Craft button
				if (this.m_craftButton != null)
				{
					// Crafting is allowed only with no evolution pending and no missing
					// ingredient, so a player must fill the slots before evolving.
					this.m_craftButton.SetEnabled(!this.m_evolutionInProgress && !canFill, true);
					this.m_craftButton.SetPriceValue(this.m_evolutionCost, 0, false, null, false, true);
				}
			}
			else
			{
				isInteractive = false;
				canFill = false;
			}
		}
		
		/// <summary>
		/// Sums the named ingredient across local inventories 0 and 1; inventory 1 is optional.
		/// Inventory 0 is used without a null check, and UpdateViewState has already confirmed it
		/// exists. ingredientIndex is used only in the error log.
		/// </summary>
		private int GetIngredientQuantityAvailable( string ingredientName, RxItemRecord baseItem, int ingredientIndex )
		{
			RxInventory ingredientInventory = RxInventoryManager.GetLocalPlayerInventory(0);
			int ingredientQuantity = ingredientInventory.CountTotalQuantityByName(ingredientName);
			
			// Add the other inventory as well
			RxInventory crossInventory = RxInventoryManager.GetLocalPlayerInventory(1);
			if (crossInventory != null)
			{
				ingredientQuantity += crossInventory.CountTotalQuantityByName(ingredientName);
			}
			
			// Need to exclude base item from count if it has the same name
			if ( ingredientName == baseItem.GetBaseDefinition() )
			{
				RxHeroLocal localHero = RxHeroLocal.FindPlayer();
				if (localHero != null)
				{
					RxEquipmentInventory localEquipment = localHero.GetEquipmentInventory();
					if (localEquipment != null)
					{
						Vector<int> equippableIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(baseItem, false);
						if (equippableIndices != null && equippableIndices.length > 0)
						{
							for (int i = 0; i < equippableIndices.length; ++i)
							{
								int j = equippableIndices[i];
								RxItemRecord item = localEquipment.GetItemAtIndex(j);
								if (baseItem != item)
								{
									--ingredientQuantity;
									if (ingredientQuantity < 0)
									{
										RxLog.Error("missing item evo ingredient", Object_fn.Object(new string[]{"ingredientName", "ingredientIndex"}, new object[]{ingredientName, ingredientIndex}));
										ingredientQuantity = 0;
									}
								}
							}
						}
					}
				}
			}
			return ingredientQuantity;
		}
		
		/// <summary>
		/// Bound to the fill button with arguments fixed when UpdateViewState last rebound it.
		/// Tooltips are hidden before any dialog or request, so stale tooltips do not linger over
		/// the dialog.
		/// </summary>
		private void EvolutionPurchaseRequest( int ingredientIndex, string baseItemName, string ingredientName, int materialPrice )
		{
			// Check capacity first to make sure we can complete any transactions
			if (this.m_capacityNeeded == 0)
			{
				// Check balance first
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				this.HideTooltips();
				// Compared against the local hero's platinum; when it falls short, only the
				// buy-platinum dialog opens and nothing is sent.
				if (materialPrice > hero.platinum)
				{
					string nextAction = this.m_inventoryPanel.GetPanelTelemetryIdForView() + ".buyevomaterial|insufficientFunds";
					RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
				}
				else
				{
					// Assemble request
					RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(null, this.m_inventoryPanel.GetPanelTelemetryIdForView(), "buyevomaterial", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
					RxCrafting_PurchaseEvoMaterialRequest msg = new RxCrafting_PurchaseEvoMaterialRequest();
					// The request carries the base definition and the comma-separated list of
					// missing ingredient names, so one message covers all shortages.
					msg.baseType = 2u;
					msg.baseItemName = baseItemName;
					msg.ingredientToBuy = ingredientName;
					msg.telemetryInfo = telemetryInfo;
					RxTransactionServer.instance.SendMessage(msg);
					
					// Disable manually
					this.m_fillInProgress = true;
					this.m_fillSlotsButton.enabled = false;
					
					// Wait for response from server before refreshing
				}
			}
			else
			{
				RxStore_OfferInfo expandOffer = RxStore.instance.GetInventoryCapacityOffer(this.m_capacityNeeded);
				// The capacity offer is looked up, and the dialog opens with the number of slots
				// the shortages need.
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, this.m_capacityNeeded, null, null);
			}
		}
		
		/// <summary>
		/// Inventory changes re-evaluate the view, which is how bought or gained materials show up.
		/// It is skipped while an evolution request is pending, so the slots stay as sent.
		/// </summary>
		private void OnInventoryUpdated( RxGameEvent @event )
		{
			if (this.m_evolutionInProgress == false)
			{
				this.HideTooltips();
				this.UpdateViewState();
			}
		}
		
		/// <summary>
		/// Responses are ignored once the template slot is empty. A success re-evaluates the view;
		/// a failure shows a store error, logs and reports (false, null) to the complete callback,
		/// which must already be set.
		/// </summary>
		private void OnPurchaseResponse( RxCrafting_PurchaseEvoMaterialResponse msg )
		{
			if (this.m_templateSlot.GetItemRecord() != null)
			{
				if (msg.failureFlags == 0)
				{
					this.HideTooltips();
					this.UpdateViewState();
				}
				else
				{
					RxClientError.OnStoreError("Forge Evolution: " + PSConverter.ImplicitToString(msg.purchaseResult));
					RxLog.Error("RxForgeEvolutionView: Failed to purchase materials", Object_fn.Object(new string[]{"flags", "purchaseResult", "baseType"}, new object[]{msg.failureFlags, msg.purchaseResult, msg.baseType}));
					this.m_completeCallback.DynamicInvoke(false, null);
				}
			}
		}
		
		/// <summary>
		/// Each slot is null-checked, so this can run before all skin parts have been bound.
		/// </summary>
		private void HideTooltips()
		{
			if (this.m_templateSlot != null)
			{
				this.m_templateSlot.HideTooltip();
			}
			if (this.m_resultSlot != null)
			{
				this.m_resultSlot.HideTooltip();
			}
			if (this.m_ingredientSlot0 != null)
			{
				this.m_ingredientSlot0.HideTooltip();
			}
			if (this.m_ingredientSlot1 != null)
			{
				this.m_ingredientSlot1.HideTooltip();
			}
			if (this.m_ingredientSlot2 != null)
			{
				this.m_ingredientSlot2.HideTooltip();
			}
			if (this.m_ingredientSlot3 != null)
			{
				this.m_ingredientSlot3.HideTooltip();
			}
		}

	    /// <summary>
	    /// Per-frame work is empty. Because the override does not call the base, the base Update
	    /// does not run for this view even though OnAddedToStage queues it.
	    /// </summary>
	    public override void Update( double deltaTime )
		{
			return;
		}

		/// <summary>
		/// The drag manager listener receives every accepted drop, so only drops on the template
		/// slot are handled. The view is reset first so that the previous base item, result and
		/// ingredients are cleared before the new item is assigned.
		/// </summary>
		private void OnDropAccepted( RxDragEvent @event )
		{
			RxForgeEnchantingOven target = @event.dropTarget as RxForgeEnchantingOven;
			if (target != null && target == this.m_templateSlot)
			{
				this.ResetView(true);
				this.AssignItemToAvailableSlot(@event.dragData as RxItemRecord);
			}
		}
		
		/// <summary>
		/// The purchase response listener follows stage membership, unlike the drag and inventory
		/// listeners tied to InitializeView and CloseView.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			this.AddToUpdateQueue();
			RxTransactionServer.instance.AddListener(RxCrafting_PurchaseEvoMaterialResponse.messageId, new Action<RxCrafting_PurchaseEvoMaterialResponse>(this.OnPurchaseResponse));
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			this.RemoveFromUpdateQueue();
			RxTransactionServer.instance.RemoveListener(RxCrafting_PurchaseEvoMaterialResponse.messageId, new Action<RxCrafting_PurchaseEvoMaterialResponse>(this.OnPurchaseResponse));
		}
		
		private RxButton m_backButton = null;
		private RxButton m_craftButton = null;
		private RxTextLabel m_itemInstructionsLabel = null;
		private RxButton m_fillSlotsButton = null;
		
		// Upper Panel
		private RxForgeEnchantingOven m_templateSlot = null;
		/// <summary>
		/// Shows the evolved preview built by UpdateViewState; its tooltip opens on click.
		/// </summary>
		private RxForgeEnchantingOven m_resultSlot = null;

		// Lower Panel
		private RxForgeEnchantingOven m_ingredientSlot0 = null;
		private RxForgeEnchantingOven m_ingredientSlot1 = null;
		private RxForgeEnchantingOven m_ingredientSlot2 = null;
		private RxForgeEnchantingOven m_ingredientSlot3 = null;
		
		// Ingredient Quantities
		private RxTextLabel m_quantityLabel0 = null;
		private RxTextLabel m_quantityLabel1 = null;
		private RxTextLabel m_quantityLabel2 = null;
		private RxTextLabel m_quantityLabel3 = null;
		
		// Enchanting Table Lane slots
		private RxUI3DElement m_laneSlot0 = null;
		private RxUI3DElement m_laneSlot1 = null;
		private RxUI3DElement m_laneSlot2 = null;
		private RxUI3DElement m_laneSlot3 = null;
		private RxUI3DElement m_laneSlot4 = null;

		/// <summary>
		/// Set by InitializeView. AssignItemToAvailableSlot and the telemetry paths use it without
		/// a null check.
		/// </summary>
		private RxInventoryPanel m_inventoryPanel = null;

		// Cached values
		private int m_evolutionCost = 0;
		/// <summary>
		/// True from sending a material purchase until ResetView or InitializeView; while set, the
		/// fill button stays disabled and is not rebound.
		/// </summary>
		private bool m_fillInProgress = false;
		/// <summary>
		/// True from PerformEvolution until ResetView; it blocks OnInventoryUpdated and keeps the
		/// craft button disabled.
		/// </summary>
		private bool m_evolutionInProgress = false;
		/// <summary>
		/// Inventory slots needed to hold all current shortages. It stays 0 until UpdateViewState
		/// evaluates a template.
		/// </summary>
		private int m_capacityNeeded;

		// Inventory filtering type
		private int m_modeFilter = 18;

		// Callbacks
		protected Delegate m_completeCallback = null;
		
		// Response messages
		private RxCrafting_CraftRecipeResponse m_response = null;
	}

}
