/*
 * Lets the player place a jewel or shard in a base slot, looks up in the socket properties CSV
 * what it evolves into and which four ingredients that needs, and shows owned against required
 * quantities. When ingredients are short, a fill button priced from store offers sends a material
 * purchase. When all are present, the craft button sends an evolution request built from the items
 * marked in RxCraftingManager. UpdateView recomputes everything and runs after every assignment,
 * reset, inventory update and successful purchase. Completion waits for both the confirm animation
 * and the server response, in either order, before the final animation and the caller's complete
 * callback.
 */
using System;
using flash.events;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.actor;
using game.asset;
using game.core;
using game.crafting;
using game.events;
using game.inventory;
using game.mission;
using game.messages.crafting;
using game.messages.inventory;
using game.messages.store;
using game.messages.telemetry;
using game.network;
using game.store;
using game.ui;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using game.ui3d.store;
using engine.core;
using engine.sound;

namespace game.ui3d.enchanting
{
	public class RxEnchantingEvolutionView : RxXFLElement, RxIUIInventoryView
	{
		/// <summary>
		/// Dispatched after a base item is placed, and only when a listener is registered.
		/// </summary>
		public const string EVOLVE_BASE_FILLED = "evolvebasefilled";
		/// <summary>
		/// Result preview slot; the ingredient slots are indexes 0 to 3, which UpdateView loops
		/// over.
		/// </summary>
		private const int EVOLVE_SLOT_INDEX = 4;
		
		private RxInventoryPanel m_inventoryPanel;
		
		private Delegate m_craftStartCallback;
		/// <summary>
		/// Invoked by SendCompleteCallback through DynamicInvoke with (success, last craft
		/// response, origin quality), so the target must accept those three arguments.
		/// </summary>
		private Delegate m_craftCompleteCallback;
		
		/// <summary>
		/// Set by PerformEvolution and cleared only by ResetView; while true, new assignments and
		/// inventory-driven refreshes are ignored so the marked items stay fixed.
		/// </summary>
		private bool m_evolutionInProgress = false;
		/// <summary>
		/// Template quality captured when the request is sent and handed to the complete callback.
		/// </summary>
		private string m_evolutionOriginQuality;
		private int m_evolutionCost = 0;
		private RxCrafting_CraftRecipeResponse m_response;
		/// <summary>
		/// This flag and the next join two async events: whichever of the confirm animation and the
		/// server reply arrives second starts RunCompleteAnimation.
		/// </summary>
		private bool m_confirmAnimComplete;
		private bool m_serverActionComplete;
		private RxInventory_ItemDescription m_updatedItem;
		private uint m_updatedItemSlotIndex;
		private int m_responseEvolutionType;
		/// <summary>
		/// When the base is a raw shard, UpdateView subtracts one from the owned count of a
		/// matching ingredient, so the base is not also counted as its own ingredient.
		/// </summary>
		private bool m_isBaseSlotAShard = false;
		/// <summary>
		/// Set once a material purchase is sent; UpdateView keeps it set, and the fill button
		/// disabled, until the recipe becomes ready.
		/// </summary>
		private bool m_fillInProgress = false;
		/// <summary>
		/// Extra inventory capacity the pending purchase order would need; any nonzero value sends
		/// the fill button to the capacity dialog instead of buying.
		/// </summary>
		private int m_capacityNeeded = 0;
		
		private RxButton m_craftButton;
		private RxButton m_fillButton;
		private RxEnchantingSlotContainer m_slotContainer;
		
		public RxEnchantingEvolutionView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame) 
		{
		}
		
		/// <summary>
		/// Skin parts arrive by name. The fill button starts hidden and gets its callback only in
		/// UpdateView, because the bound arguments depend on the current recipe.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "slotContainer")
			{
				m_slotContainer = element as RxEnchantingSlotContainer;
				m_slotContainer.SetSlotClickCallback(OnIngredientSlotClicked);
			}
			else if (name == "craftButton")
			{
				m_craftButton = element as RxButton;
				m_craftButton.SetLocaleId("label_enchant_evolution_item");
				m_craftButton.SetCallback(new Action(OnEvolveButtonClicked));
			}
			else if (name == "fillButton")
			{
				m_fillButton = element as RxButton;
				m_fillButton.SetLocaleId("label_evo_buy_all");
				m_fillButton.visible = false;
			}
		}
		
		/// <summary>
		/// Configures the owner's inventory pod, resets all state and subscribes the drag and
		/// inventory listeners; CloseView must undo these subscriptions.
		/// </summary>
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			m_inventoryPanel = owner;
			
			if (m_inventoryPanel != null)
			{
				m_inventoryPanel.SetInventoryPodFiltering(9, null, "label_enchanting_jewels", "label_enchanting_jewels_description", false, true, 6);
				m_inventoryPanel.SetSellButtonEnabled(false);
				m_inventoryPanel.GetInventoryPod().SetStoreModeEnabled(true);
			}
			
			ResetView();
			
			if (m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod = m_inventoryPanel.GetInventoryPod();
				if (inventoryPod != null)
				{
					inventoryPod.SetSortTypeDropdownVisible(true);
					
					if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
					{
						inventoryPod.PopulateForFusionTutorial();
					}
				}
			}
			
			this.mouseChildren = true;
			
			Rx3DDragManager.addEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
			// Flash-style arguments: no capture, priority 0, weak reference.
			RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(OnInventoryUpdated), false, 0, true);
		}
		
		/// <summary>
		/// Reverses InitializeView: drops both listeners, removes tutorial inventory content and
		/// clears slots and marks.
		/// </summary>
		public virtual void CloseView()
		{
			Rx3DDragManager.removeEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
			RxGameEventDispatcher.instance.removeEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(OnInventoryUpdated), false);
			
			if (m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod = m_inventoryPanel.GetInventoryPod();
				if (inventoryPod != null && RxMissionManager.instance.IsAnEnchantingTutorialActive())
				{
					inventoryPod.DepopulateForEvolutionTutorial();
				}
			}
			
			ResetView();
		}
		
		// unique assignment function because socketed jewels require two interactions
		public virtual void AssignItemToSlot(RxItemRecord itemRecord)
		{
			// Ignoring input mid-evolution keeps the marked ingredients unchanged while the server
			// request is pending.
			if (m_evolutionInProgress)
			{
				return;
			}
			
			// Shards go straight in as index 0; any other item opens a shard picker whose choice
			// arrives later in OnShardSelectedFromDialog.
			if (itemRecord.GetType() == "shard")
			{
				AssignItemWrapperToBaseSlot(new RxEnchantingItem(itemRecord, 0));
			}
			else
			{
				RxEnchantingView.OpenShardSelectPopup(itemRecord, 0, "evolution", OnShardSelectedFromDialog, false);
			}
			
			// On the popup path this refresh runs before any selection exists.
			UpdateView();
		}
		
		/// <summary>
		/// Popup callback: wraps the chosen record with the picked shard index.
		/// </summary>
		private void OnShardSelectedFromDialog(RxItemRecord itemRecord, int shardIndex)
		{
			RxEnchantingItem itemWrapper = new RxEnchantingItem(itemRecord, shardIndex);
			AssignItemWrapperToBaseSlot(itemWrapper);
		}
		
		public virtual void SetCraftButtonCallback(Delegate craftStartCallback, Delegate craftCompleteCallback)
		{
			m_craftStartCallback = craftStartCallback;
			m_craftCompleteCallback = craftCompleteCallback;
		}
		
		/// <summary>
		/// A wrapper that yields no shard is ignored. Otherwise previous slots and marks are
		/// cleared, the base is placed, the result slot previews the evolved shard, and the base is
		/// marked for the request.
		/// </summary>
		public virtual void AssignItemWrapperToBaseSlot(RxEnchantingItem itemWrapper)
		{
			RxItemRecord itemRecord = itemWrapper.GetShard();
			if (itemRecord == null)
			{
				return;
			}
			
			m_isBaseSlotAShard = itemWrapper.IsRawItemAShard();
			
			// used for item comparison
			RxEnchantingView.SetFocusItem(itemWrapper);
			
			if (m_slotContainer != null)
			{
				// Clearing first matters, because ResetView also clears the enchanting marks that
				// MarkBaseItemForEnchanting sets below.
				ResetView(false);
				
				m_slotContainer.AssignItemWrapperToBaseSlot(itemWrapper, -1);
				
				RxEnchantingItemSlot resultSlot = m_slotContainer.GetIngredientSlotAtIndex(EVOLVE_SLOT_INDEX);
				if (resultSlot != null)
				{
					// The base's row in the socket CSV names the shard it evolves into.
					int rowNumberEnchant = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemRecord.GetBaseDefinition());			
					string evolvedBaseName = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", rowNumberEnchant);
					// if the base item is already maxed, show the second rank shard that would be evolved into it
					if (evolvedBaseName == null || evolvedBaseName == string.Empty)
					{
						string maxLevelJewelName = RxItemStatsUtils.GetMaxLevelJewelName(itemRecord.GetBaseDefinition());
						int maxLevelRowNumberEnchant = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(maxLevelJewelName);
						evolvedBaseName = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", maxLevelRowNumberEnchant);
					}
					// A fake preview record whose sell value comes from the item CSV; if creation
					// returns null, the comparison and result slot receive null.
					RxItemRecord evolvedShardRecord = RxItemRecord.CreateFromObject(evolvedBaseName);
					if (evolvedShardRecord != null)
					{
						evolvedShardRecord.SetFake(true);
						evolvedShardRecord.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", evolvedShardRecord.GetBaseDefinition())));
					}
					
					m_slotContainer.SetComparisonData(evolvedShardRecord, "label_base_item", "label_result");
					
					resultSlot.SetPrimaryNode(true);
					resultSlot.SetItemRecord(evolvedShardRecord);
					
					resultSlot.SetActive(true, 0);
				}
				
				// Marked after the reset so the evolution request includes this base.
				RxCraftingManager.MarkBaseItemForEnchanting(itemWrapper, -1);
				UpdateView();
				
				// if this hacky event doesn't go away soon, please encapsulate it in an event object
				if (hasEventListener(EVOLVE_BASE_FILLED))
				{
					dispatchEvent(new Event(EVOLVE_BASE_FILLED));
				}
			}
		}
		
		/// <summary>
		/// Clears both progress flags, the slot contents and title, and all three crafting mark
		/// lists, then refreshes, so no stale ingredient marks reach a later request.
		/// </summary>
		private void ResetView(bool resetFilter = true)
		{
			m_evolutionInProgress = false;
			m_fillInProgress = false;
			
			if (m_slotContainer != null)
			{
				m_slotContainer.ResetView();
				
				// clear artifact instructions setting from tutorial if needed
				m_slotContainer.SetTitleId("label_evolution_instructions_1");
			}
			
			RxCraftingManager.ClearItemsMarkedForCrafting();
			RxCraftingManager.ClearItemsMarkedForEnchanting();
			RxCraftingManager.ClearTemplateItemsMarkedForCrafting();
			
			UpdateView();
		}
		
		/// <summary>
		/// Reads, for each of the four ingredient slots, an ingredient name, required quantity and
		/// price offer name from the template's CSV row. It compares them with owned stock, marks
		/// satisfied ingredients, builds a purchase order for shortfalls, and then sets buttons,
		/// price and title.
		/// </summary>
		private void UpdateView()
		{
			// isRecipeReady is cleared by any shortfall or a missing template; needIngredients
			// records whether a purchasable shortfall exists.
			bool isRecipeReady = true;
			bool needIngredients = false;
			
			if (m_slotContainer == null)
			{
				return;
			}
			
			RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(0);
			if (inventory == null)
			{
				return;
			}
			
			int cost = 0;
			
			string materialsForPurchaseRequest = string.Empty;
			RxItemRecord templateItemRecord = m_slotContainer.GetTemplateItem();
			string templateItemBaseDefinition = null;
			if (templateItemRecord != null)
			{
				templateItemBaseDefinition = templateItemRecord.GetBaseDefinition();
				int templateItemRowId = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItemBaseDefinition);
				string evolvedBaseName = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", templateItemRowId);
				// if the base item is already maxed, show the second rank shard that would be evolved into it
				if (evolvedBaseName == null || evolvedBaseName == string.Empty)
				{
					// A maxed base can't evolve; the lookups switch to the max-level jewel's row
					// so the slots still preview its ingredients.
					isRecipeReady = false;
					
					m_slotContainer.SetTitleId("label_evolution_instructions_not_max_level");
					
					templateItemBaseDefinition = RxItemStatsUtils.GetMaxLevelJewelName(templateItemBaseDefinition);
					templateItemRowId = RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItemBaseDefinition);
				}
				
				// gather ingredient info from CSV and set slot views
				Vector<RxEnchantingItemSlot> slots = m_slotContainer.GetIngredientSlots();
				Vector<RxInventory_ItemDescription> purchaseOrder = new Vector<RxInventory_ItemDescription>();
				for (int i = 0; i < 4; i++)
				{
					RxEnchantingItemSlot slot = slots[i];
					if (slot == null)
					{
						continue;
					}
					
					string ingredientName = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolveingredient" + (i + 1), templateItemRowId);
					int ingredientCost = PSConverter.ToInt(RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolveingredientquantity" + (i + 1), templateItemRowId));
					
					string priceName = RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolveingredientprice" + (i + 1), templateItemRowId);
					// Unit price is the offer's first currency; with no offer the price is 0, so
					// that ingredient adds nothing to the fill cost.
					RxStore_OfferInfo offerData = RxStore.instance.GetOfferByAisleAndItem("_special_enchanting", priceName, 1, -1);
					int materialPrice = 0;
					if (offerData != null)
					{
						materialPrice = (int)offerData.currencies[0].price;
					}
					else
					{
						materialPrice = 0;
					}
					
					// Owned stock is the sum of the main inventory (0) and the vendor inventory
					// (1).
					int quantityOwned = inventory.CountTotalQuantityByName(ingredientName);
					// Bug 37157, need to include raw stone jewels that may be residing in the player's vendor
					RxInventory vendorInventory = RxInventoryManager.GetLocalPlayerInventory(1);
					if (vendorInventory != null)
					{
						quantityOwned += vendorInventory.CountTotalQuantityByName(ingredientName);
					}
					
					// Example: the base shard is X, ingredient X needs 2 and 3 are owned including
					// the base, so 2 count and the need is met.
					if (ingredientName == templateItemBaseDefinition && quantityOwned > 0 && m_isBaseSlotAShard)
					{
						quantityOwned--;
					}
					
					RxItemRecord ingredientRecord = null;
					if (ingredientName != null && ingredientName != string.Empty)
					{
						ingredientRecord = RxItemRecord.CreateFromObject(ingredientName);
						ingredientRecord.SetSell(PSConverter.ToInt(RxGlobalAssets.s_itemCSV.GetMappedString("sell", ingredientRecord.GetBaseDefinition())));
					}
					
					if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
					{
						// During the enchanting tutorial every requirement counts as met.
						quantityOwned = ingredientCost;
					}
					
					slot.SetQuantityLabelVisible(true, quantityOwned, ingredientCost);
					// Example: need 3, own 1, unit price 200 gives a cost of 400, an order line
					// for quantity 2, and the name appended to the comma-separated list.
					if (quantityOwned < ingredientCost)
					{
						materialPrice *= ingredientCost - quantityOwned;
						cost += materialPrice;
						
						slot.SetItemRecord(ingredientRecord);
						
						RxInventory_ItemDescription itemDescription = ingredientRecord.GetInventoryItemDescription();
						itemDescription.dynamicInfo.quantity = (uint)(ingredientCost - quantityOwned);
						purchaseOrder.push(itemDescription);
						
						if (materialsForPurchaseRequest != string.Empty)
						{
							materialsForPurchaseRequest += ",";
						}
						materialsForPurchaseRequest += ingredientName;
						
						// Becomes true only if the recipe was still considered ready at the first
						// shortfall, so a maxed base, already not ready, never shows the fill
						// button.
						needIngredients = needIngredients ? true : isRecipeReady;
						isRecipeReady = false;
					}
					else if (ingredientCost > 0)
					{
						slot.SetItemRecord(ingredientRecord);
						// Satisfied ingredients are marked at slot index i for the evolution
						// request.
						RxCraftingManager.MarkItemForCrafting(ingredientRecord, i);
					}
					else
					{
						// Zero required quantity hides the count label.
						slot.SetQuantityLabelVisible(false, -1, -1);
					}
					
					slot.SetActive(ingredientName != null, 0);
				}
				
				// Capacity is recomputed on every refresh, even when the order is empty.
				m_capacityNeeded = RxInventoryManager.CalculateCapacityNeededForItems(purchaseOrder, false);
			}
			else
			{
				isRecipeReady = false;
				
				// clear artifact instructions setting from tutorial if needed
				m_slotContainer.SetTitleId("label_evolution_instructions_1");
			}
			
			if (m_fillInProgress)
			{
				// A pending fill stays pending until the purchased items make the recipe ready.
				m_fillInProgress = !isRecipeReady;
			}
			
			m_fillButton.visible = needIngredients;
			m_fillButton.enabled = !m_fillInProgress;
			if (needIngredients && !m_fillInProgress)
			{
				m_fillButton.SetPriceValue(cost, 1);
				// Bound arguments map to EvolutionPurchaseRequest in order: 1, the base
				// definition, the comma-separated shortfall names, and the summed cost as
				// materialPrice.
				m_fillButton.SetCallback(new Action<int, string, string, int>(EvolutionPurchaseRequest), Array_fn.Array(new object[] { 1, templateItemBaseDefinition, materialsForPurchaseRequest, cost }));
				
				m_slotContainer.SetTitleId("label_evolution_instructions_2a");
			}
			
			// The craft button shows only when the fill button is hidden.
			m_craftButton.visible = !m_fillButton.visible;
			m_craftButton.SetEnabled(isRecipeReady);
			
			UpdateEvolutionCost();
			
			if (isRecipeReady)
			{
				// Set last so the ready title overrides any earlier title in this pass.
				m_slotContainer.SetTitleId("label_evolution_instructions_2b");
			}
			
			// clear any slot highlighting
			if (m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod = m_inventoryPanel.GetInventoryPod();
				if (inventoryPod != null)
				{
					inventoryPod.HighlightSlots(true, 6, null);
				}
			}
		}
		
		/// <summary>
		/// Evolution price comes from the store offer for the template's quality and is 0 with no
		/// template or during the tutorial; the result is also shown on the craft button.
		/// </summary>
		private void UpdateEvolutionCost()
		{
			m_evolutionCost = 0;
			RxItemRecord record = m_slotContainer.GetTemplateItem();
			if (record != null)
			{
				string quality = record.GetQuality();
				RxStore_OfferInfo offerData = RxStore.instance.GetEvolutionOffer(quality);
				if (offerData == null)
				{
					// sensible fallback in case of missing offer
					m_evolutionCost = 50000;
				}
				else
				{
					m_evolutionCost = (int)offerData.currencies[0].price;
				}
			}
			
			if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
			{
				m_evolutionCost = 0;
			}
			
			if (m_craftButton != null)
			{
				m_craftButton.SetPriceValue(m_evolutionCost, 0);
			}
		}
		
		/// <summary>
		/// Capacity comes first: any needed capacity opens the capacity dialog. Otherwise platinum
		/// is checked against the total cost before the purchase message is sent.
		/// </summary>
		private void EvolutionPurchaseRequest(int ingredientIndex, string baseItemName, string ingredientName, int materialPrice)
		{
			if (m_capacityNeeded == 0)
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if ((long)player.platinum >= materialPrice)
				{
					RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(null, m_inventoryPanel.GetPanelTelemetryIdForView(), "buyevomaterial", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null);
					
					RxCrafting_PurchaseEvoMaterialRequest request = new RxCrafting_PurchaseEvoMaterialRequest();
					request.baseType = 1;
					request.baseItemName = baseItemName;
					request.ingredientToBuy = ingredientName;
					request.telemetryInfo = telemetryInfo;
					RxTransactionServer.instance.SendMessage(request);
					
					// Blocks repeat purchases until UpdateView sees the recipe ready.
					m_fillInProgress = true;
					m_fillButton.enabled = false;
				}
				else
				{
					// platinum update handles error case
					string telemetryId = m_inventoryPanel.GetPanelTelemetryIdForView() + ".buyevomaterial|insufficientFunds";
					RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
				}
			}
			else
			{
				RxStore_OfferInfo capacityOfferInfo = RxStore.instance.GetInventoryCapacityOffer(m_capacityNeeded);
				RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, m_capacityNeeded);
			}
		}
		
		/// <summary>
		/// Acts only while a template is still present. Success refreshes the view; failure reports
		/// the error and sends a failed completion with whatever m_response currently holds.
		/// </summary>
		private void OnPurchaseResponse(RxCrafting_PurchaseEvoMaterialResponse msg)
		{
			RxItemRecord item = m_slotContainer.GetTemplateItem();
			// bug 36876
			if (item != null)
			{
				if (msg.failureFlags == 0)
				{
					UpdateView();
				}
				else
				{
					RxClientError.OnStoreError("Enchanting Evolution: " + msg.purchaseResult);
					RxLog.Error("RxEnchantingEvolutionView: Failed to purchase materials", new
					{
						flags = msg.failureFlags,
						purchaseResult = msg.purchaseResult,
						baseType = msg.baseType
					});
					SendCompleteCallback(false);
				}
			}
		}
		
		/// <summary>
		/// Only drops onto the template slot are treated as a base assignment.
		/// </summary>
		private void OnDropAccepted(RxDragEvent @event)
		{
			RxEnchantingItemSlot dropTarget = @event.dropTarget as RxEnchantingItemSlot;
			if (dropTarget != null)
			{
				if (m_slotContainer.IsSlotTemplateSlot(dropTarget))
				{
					AssignItemToSlot(@event.dragData as RxItemRecord);
				}
			}
		}
		
		/// <summary>
		/// Skipped mid-evolution so an inventory change can't re-mark slots while the request is
		/// pending.
		/// </summary>
		private void OnInventoryUpdated(RxGameEvent @event)
		{
			if (!m_evolutionInProgress)
			{
				UpdateView();
			}
		}
		
		private void OnIngredientSlotClicked(int slotIndex)
		{
			// check for remove button click flag
			if (slotIndex == -1)
			{
				ResetView();
			}
			UpdateView();
		}
		
		private void OnEvolveButtonClicked()
		{
			RequestEvolution();
		}
		
		/// <summary>
		/// Disables the button before the gold check against m_evolutionCost from the last refresh.
		/// If gold is short, the button stays disabled until a later UpdateView enables it again.
		/// </summary>
		private void RequestEvolution()
		{
			// diable the button so that it can't be double-tapped
			if (m_craftButton != null)
			{
				m_craftButton.SetEnabled(false);
			}
			
			bool heroHasEnoughGold = RxPurchaseManager3D.LocalHeroHasEnoughCurrency(0, (uint)m_evolutionCost);
			if (heroHasEnoughGold)
			{
				PerformEvolution();
			}
			else
			{
				string telemetryId = m_inventoryPanel.GetPanelTelemetryIdForView() + ".fusebutton|insufficientFunds";
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
			}
		}
		
		/// <summary>
		/// Resets the join flags before starting the animation and the request, so a reply can't be
		/// matched against a stale animation state.
		/// </summary>
		private void PerformEvolution()
		{
			// play sound
			RxSoundTable.Play("ui", "uiForgeStart");
			
			m_confirmAnimComplete = false;
			m_serverActionComplete = false;
			
			// start animation
			m_slotContainer.PlayConfirmAnim(OnConfirmAnimComplete);
			
			// send message to server
			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(m_inventoryPanel.GetPanelTelemetryIdForView() + ".craftButton", m_inventoryPanel.GetPanelTelemetryIdForView(), "craftButton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null);
			// OnCraftResponse receives the server reply.
			RxCraftingManager.SendEvolutionRequestWithMarkedItems(99u, 0, telemetryInfo, OnCraftResponse, 6);
			
			// disable evolution button
			m_evolutionInProgress = true;
			
			// The template is read again for its quality, which goes to the complete callback.
			m_evolutionOriginQuality = m_slotContainer.GetTemplateItem().GetQuality();
		}
		
		/// <summary>
		/// The response is kept even on failure, because SendCompleteCallback passes it on.
		/// </summary>
		private void OnCraftResponse(RxCrafting_CraftRecipeResponse msg)
		{
			m_response = msg;
			if (msg.failureFlags != 0)
			{
				RxClientError.OnStoreError("Enchanting Evolution: " + msg.requestedRecipeId);
				RxLog.Error("RxEnchantingView: Failed to complete a evolution operation.", new
				{
					recipeId = msg.requestedRecipeId,
					operation = msg.requestedOperation,
					flags = msg.failureFlags
				});
				SendCompleteCallback(false);
			}
			else
			{
				// Assume ingredient jewels in this slots are used correctly by server
				// If we need confirmation of this, S2C_Crafting_CraftRecipeResponse should send back list of ingredient IDs used.
				
				m_responseEvolutionType = (int)msg.craftType;
				m_updatedItem = msg.updatedItemDesc;
				m_updatedItemSlotIndex = msg.updatedItemSlotIndex;
				m_serverActionComplete = true;
				
				// Runs only if the confirm animation already finished; otherwise
				// OnConfirmAnimComplete starts it.
				if (m_confirmAnimComplete)
				{
					RunCompleteAnimation();
				}
			}
		}
		
		private void OnConfirmAnimComplete()
		{
			m_confirmAnimComplete = true;
			if (m_serverActionComplete)
			{
				RunCompleteAnimation();
			}
		}
		
		/// <summary>
		/// Without a slot container no final animation plays, so the success callback never fires.
		/// </summary>
		private void RunCompleteAnimation()
		{
			if (m_slotContainer != null)
			{
				m_slotContainer.PlayActionCompleteAnim(OnCraftAnimationComplete);
			}
		}
		
		private void OnCraftAnimationComplete()
		{
			SendCompleteCallback(true);
		}
		
		/// <summary>
		/// Restores child input and notifies the owner; m_evolutionInProgress stays true until a
		/// later ResetView.
		/// </summary>
		private void SendCompleteCallback(bool success)
		{
			mouseChildren = true;
			
			if (m_craftCompleteCallback != null)
			{
				m_craftCompleteCallback.DynamicInvoke(success, m_response, m_evolutionOriginQuality);
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// Purchase replies are handled only while on stage; OnRemovedFromStage removes the
			// same listener.
			RxTransactionServer.instance.AddListener(RxCrafting_PurchaseEvoMaterialResponse.messageId, new Action<RxCrafting_PurchaseEvoMaterialResponse>(OnPurchaseResponse));
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			RxTransactionServer.instance.RemoveListener(RxCrafting_PurchaseEvoMaterialResponse.messageId, new Action<RxCrafting_PurchaseEvoMaterialResponse>(OnPurchaseResponse));
		}
		
	}
}
