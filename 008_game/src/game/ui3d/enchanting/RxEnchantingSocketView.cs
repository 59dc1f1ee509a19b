/*
 * Drives the jewel socketing screen. It filters the inventory panel to socketable equipment, then
 * to jewels once an item is chosen, and places items into the template and ingredient slots by
 * drop or direct assignment. Every slot change goes through UpdateItemSelectState, which recounts
 * the jewels, prices the change from store offers and enables the craft button. A craft checks
 * inventory space (for removals) and gold, may ask the player to confirm replacing jewels, then
 * runs the confirm animation and the server request side by side. The completion animation and the
 * complete callback follow only when both have finished.
 */
using game.actor;
using game.asset;
using game.crafting;
using game.inventory;
using game.messages.crafting;
using game.messages.inventory;
using game.messages.store;
using game.messages.telemetry;
using game.mission;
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
using PlayScript;
using _root;
using System;

namespace game.ui3d.enchanting
{
	public class RxEnchantingSocketView : RxXFLElement, RxIUIInventoryView
	{
		// --------------------------------------
		// MEMBERS
		// --------------------------------------
		private RxInventoryPanel m_inventoryPanel;
		private Delegate m_craftStartCallback;
		/// <summary>
		/// Invoked with (success, response) by SendCompleteCallback; on failure the response passed
		/// is the failing message.
		/// </summary>
		private Delegate m_craftCompleteCallback;
		/// <summary>
		/// Gold price of the pending change, rebuilt by UpdateSocketingCost; when it is 0 the
		/// button is given -1 as its price.
		/// </summary>
		private int m_craftingCost = 0;
		/// <summary>
		/// Jewels currently in ingredient slots; with m_numNewJewels it separates socketing from
		/// removal, since jewels present but none new means only removal.
		/// </summary>
		private int m_numJewels = 0;
		private int m_numNewJewels = 0;
		/// <summary>
		/// Counts new jewels placed in a slot whose original jewel was a different, non-null
		/// record; it drives the replace warning.
		/// </summary>
		private int m_numReplaceRewels = 0;
		/// <summary>
		/// Set once a craft is sent and cleared only by ResetView; while set, AssignItemToSlot
		/// ignores new items.
		/// </summary>
		private bool m_socketInProgress = false;
		private RxCrafting_CraftRecipeResponse m_response;
		/// <summary>
		/// The confirm animation and the server response can finish in either order; these two
		/// flags let whichever finishes second start RunCompleteAnimation.
		/// </summary>
		private bool m_confirmAnimComplete;
		private bool m_serverActionComplete;
		private RxButton m_craftButton;
		private RxEnchantingSlotContainer m_slotContainer;

		// --------------------------------------
		// PUBLIC
		// --------------------------------------

		public RxEnchantingSocketView(string xflFileName = null, string symbolName = null ):base(xflFileName, symbolName, false, 0)
		{
			mouseEnabled = false;
		}
		// -------------------------
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Skin parts arrive by name as the layout is built, and each field stays null until
			// its part is added, so later methods check them.
			if (name == "slotContainer")
			{
				this.m_slotContainer = element as RxEnchantingSlotContainer;
				m_slotContainer.SetSlotClickCallback(OnIngredientSlotClicked);
			}
			else if (name == "craftButton")
			{
				this.m_craftButton = element as RxButton;
				m_craftButton.SetLocaleId("label_enchant_socket_item");
				m_craftButton.SetCallback(OnCraftButtonClicked);

				var label = m_craftButton.GetTextLabel();
				if (label != null)
				{
					// Forces the label onto one line no wider than 110, whichever label id
					// UpdateItemSelectState sets later.
					label.SetMaxLines(1, true);
					label.maxWidth = 110;
				}
			}
		}

		// -------------------------
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			m_inventoryPanel = owner;

			// configure the InventoryPanel
			if (m_inventoryPanel != null)
			{
				// Filters the pod to socketable equipment; ResetView(true) applies the same
				// filter, and AssignItemToSlot swaps in the jewel filter once equipment is chosen.
				m_inventoryPanel.SetInventoryPodFiltering
				(
					6,
					null,
					"label_equipment_with_sockets",
					"label_equipment_with_sockets_description",
					false,
					true,
					1
				);

				m_inventoryPanel.SetSellButtonEnabled(false);
				m_inventoryPanel.GetInventoryPod().SetStoreModeEnabled(true);
			}

			// configure the Container
			if (m_slotContainer != null)
			{
				m_slotContainer.FilterIngredientSlots(_root.Array_fn.Array(0, 2, 3, 5));
				m_slotContainer.SetTitleId("label_socketing_instructions_1");
			}

			// Clears slots, crafting marks and button state so the view starts empty each time it
			// opens.
			ResetView(true);

			if (m_inventoryPanel != null)
			{
				var pod = m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					pod.SetSortTypeDropdownVisible(true);

					if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
					{
						// populate item pod with the tutorial weapon
						pod.PopulateForSocketingTutorialWeapon();
					}
				}
			}

			// start listening for drag events
			mouseChildren = true;
			// Drops from any source reach OnDropAccepted, which acts only when the target is a
			// slot of this container.
			Rx3DDragManager.addEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
		}

		public virtual void CloseView()
		{
			ResetView(true);
			// The reset runs before unsubscribing so marked crafting items are cleared whenever
			// the view closes.
			Rx3DDragManager.removeEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
		}

		/// <summary>
		/// Both delegates are called through DynamicInvoke, so their parameters must match: none
		/// for the start callback, and a bool plus RxCrafting_CraftRecipeResponse for the complete
		/// callback.
		/// </summary>
		public virtual void SetCraftButtonCallback(Delegate craftStartCallback, Delegate craftCompleteCallback)
		{
			m_craftStartCallback = craftStartCallback;
			m_craftCompleteCallback = craftCompleteCallback;
		}

		/// <summary>
		/// A slotIndex of -1 means no ingredient slot; OnDropAccepted passes -1 for drops on the
		/// template slot.
		/// </summary>
		public virtual void AssignItemToSlot(RxItemRecord itemRecord, int slotIndex = -1)
		{
			if(m_socketInProgress)
			{
				return;
			}

			// Before the child parts exist, the call is queued with its arguments and replayed
			// after initialization.
			if (!m_childrenCreated)
			{
				AddInternalInitCallback(new Action<RxItemRecord, int>(AssignItemToSlot), _root.Array_fn.Array(itemRecord, slotIndex));
				return;
			}

			if (itemRecord != null)
			{
				var itemType = itemRecord.GetType();
				if (m_slotContainer != null)
				{
					var itemTemplate = m_slotContainer.GetTemplateItem();

					// Shards go into ingredient slots only once a template item exists; equipment
					// instead replaces the whole selection.
					if (itemType == "shard")
					{
						if(itemTemplate != null)
							m_slotContainer.AssignShardToSlot(itemRecord, slotIndex);
					}
					else if (RxItemType.IsEquippable(itemType))
					{
						// ResetView(false) clears the slots and marks without restoring the
						// equipment filter, because the jewel filter below replaces it.
						ResetView(false);

						// configure the InventoryPanel
						if (m_inventoryPanel != null)
						{
							m_inventoryPanel.SetInventoryPodFiltering
							(
								7,
								itemRecord,
								"label_enchanting_jewels",
								"label_enchanting_jewels_description",
								false,
								true,
								4
							);
						}

						// In the tutorial the chosen item is forced to one socket with the shape
						// "triangle".
						if (RxMissionManager.instance.IsAnEnchantingTutorialActive())
						{
							itemRecord.SetNumSockets(1);
							itemRecord.SetSocketShape(0, "triangle");
						}

						m_slotContainer.AssignItemToBaseSlot(itemRecord);
						m_slotContainer.SetTitleId("label_socketing_instructions_2");
					}
				}
			}

			// make sure everything is enabled
			UpdateItemSelectState();
		}

		// --------------------------------------
		// PRIVATE
		// --------------------------------------

		private void UpdateSocketingCost()
		{
			// Counts and cost are rebuilt from zero each call by comparing each ingredient slot
			// with the original jewel at the same index.
			if (m_slotContainer != null)
			{
				m_numJewels = 0;
				m_numNewJewels = 0;
				m_craftingCost = 0;
				m_numReplaceRewels = 0;
				string quality;
				var ingredientSlots = m_slotContainer.GetIngredientSlots();
				var originalJewels = m_slotContainer.GetOriginalIngredients();

                var Template = m_slotContainer.GetTemplateItem();
                
				if (ingredientSlots != null && originalJewels != null)
				{
					for (int ii = 0; ii < ingredientSlots.length; ii++)
					{
						var slot = ingredientSlots[ii];
						if (slot != null)
						{
							var jewel = slot.GetItemRecord();
							if (jewel != null)
							{
								m_numJewels++;

								// This compares references: a slot still holding its original
								// record is unchanged and costs nothing. Example: originals [A,
								// null] and slots [A, B] give 2 jewels, 1 new, 0 replaced, and a
								// cost equal to the offer price for B's quality.
								if (originalJewels[ii] != jewel)
								{
									m_numNewJewels++;

									if (originalJewels[ii] != null)
									{
										m_numReplaceRewels++;
									}

									quality = jewel.GetQuality();

									RxStore_OfferInfo socketOffer = RxStore.instance.GetSocketJewelOffer(quality);
									if (socketOffer != null)
									{
										// Each new jewel adds only the first currency price of its
										// quality's offer.
										m_craftingCost += (int)socketOffer.currencies[0].price;
									}
								}
							}
						}
					}

                    // With jewels present but none new, the change is a removal, and the cost
                    // becomes one removal offer priced by the template item's quality, not a
                    // per-jewel sum.
                    if (m_numJewels > 0 && m_numNewJewels == 0 && Template != null)
                    {
                        quality = Template.GetQuality();
                        RxStore_OfferInfo removeOffer = null;

                        // Crude way of removing jewels from items of item set
                        // if there's a numSockets, then we know it's an item set
                        // because numSockets, socketShape, and socketAttunement
                        // are used for attuned items
                        if ((game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("numSockets", Template.GetBaseDefinition()))!=null)
                        {
                            removeOffer = RxStore.instance.GetRemoveJewelOfferItemSet(quality);
                        }
                        else
                        {
                            removeOffer = RxStore.instance.GetRemoveJewelOffer(quality);
                        }
                        if (removeOffer != null)
                        {
                            m_craftingCost = (int)removeOffer.currencies[0].price; ;
                        }
                    }
                }
			}

			if (m_craftButton != null)
			{
				m_craftButton.SetPriceValue(m_craftingCost > 0 ? m_craftingCost : -1);
			}
		}

		// -------------------------
		private void UpdateItemSelectState()
		{
			// The button stays disabled unless the template item has sockets and at least one
			// jewel sits in a slot.
			var enabled = false;

			// Counts are refreshed first because the enable and label choices below read them.
			UpdateSocketingCost();

			if (m_slotContainer != null)
			{
				var itemRecord = m_slotContainer.GetTemplateItem();
				if(itemRecord != null)
				{
					int numSockets = itemRecord.GetNumSockets();
					if (numSockets > 0 && m_numJewels > 0)
					{
						enabled = true;
	                    if (m_numNewJewels > 0)
	                    {
	                        m_craftButton.SetLocaleId("label_enchant_socket_item");
	                    }
	                    else
	                    {
	                        m_craftButton.SetLocaleId("label_enchant_remove_jewels");
	                    }
                    }
				}
			}

			if (m_inventoryPanel != null)
			{
				var pod = m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					pod.HighlightSlots(true, 6, null);
				}
			}

			if (m_craftButton != null)
			{
				m_craftButton.SetEnabled(enabled);
			}
		}

		private void ResetView(bool resetFilter = true)
		{
			// Clearing the in-progress flag lets AssignItemToSlot accept items again.
			m_socketInProgress = false;
			if (resetFilter && m_inventoryPanel != null)
			{
				m_inventoryPanel.SetInventoryPodFiltering
				(
					6,
					null,
					"label_equipment_with_sockets",
					"label_equipment_with_sockets_description",
					false,
					true,
					1
				);
			}

			if (m_slotContainer != null)
			{
				m_slotContainer.ResetView(true);
				m_slotContainer.SetTitleId("label_socketing_instructions_1");
			}


			// Drops items and templates marked for crafting, so the next socket request carries
			// nothing from the previous selection.
			RxCraftingManager.ClearItemsMarkedForCrafting();
			RxCraftingManager.ClearTemplateItemsMarkedForCrafting();
			UpdateItemSelectState();
		}

		// -------------------------
		private void OnCraftResponse(RxCrafting_CraftRecipeResponse msg)
		{
			// Stored so SendCompleteCallback can pass it on after either success or failure.
			m_response = msg;

			// Any nonzero failure flag ends the craft at once, with no completion animation;
			// m_socketInProgress stays set until a reset.
			if (msg.failureFlags != 0)
			{
				RxClientError.OnStoreError("Enchanting Socket: " + msg.requestedRecipeId);
				RxLog.Error("RxEnchantingView: Failed to complete a crafting operation. " +
					"recipeId: " + msg.requestedRecipeId + 
					", operation: " + msg.requestedOperation +
					", flags: " + msg.failureFlags);
				SendCompleteCallback(false);
			}
			else
			{
				m_serverActionComplete = true;
				if (m_confirmAnimComplete)
				{
					RunCompleteAnimation();
				}
			}
		}

		private void RunCompleteAnimation()
		{
			if (m_slotContainer != null)
			{
				m_slotContainer.PlayActionCompleteAnim(OnCraftAnimationComplete);
			}
		}

		private void OnCraftAnimationComplete()
		{	
			// send a response message
			SendCompleteCallback(true);
		}

		private void SendCompleteCallback(bool success)
		{
			// Gives input back to the child slots, which PerformCraft turned off.
			this.mouseChildren = true;
			if (m_craftCompleteCallback != null)
			{
				m_craftCompleteCallback.DynamicInvoke(success, m_response);
			}
		}

		private void OnDropAccepted(RxDragEvent @event)
		{
			var target = @event.dropTarget as RxEnchantingItemSlot;
			if (target != null)
			{
				// A slot with index -1 is accepted only if it is the template slot;
				// AssignItemToSlot then sends equipment to the base slot.
				var targetIndex = m_slotContainer.GetIndexOfSlot(target);

				if (targetIndex != -1 || m_slotContainer.IsSlotTemplateSlot(target))
				{
					var itemRecord = @event.dragData as RxItemRecord;
					AssignItemToSlot(itemRecord, targetIndex);
				}
			}
		}

		// ==========
		private void OnIngredientSlotClicked(int slotIndex)
		{
			// Index -1 from the container resets the whole view, including the equipment filter;
			// any other index only refreshes cost and button state.
			if (slotIndex == -1)
			{
				ResetView(true);
			}

			UpdateItemSelectState();
		}

		// --------------------------------------
		// BUTTON HANDLERS
		// --------------------------------------
		private void OnCraftButtonClicked()
		{
			RequestSocketing();
		}

		// ===========================================================
		// METHODS  -  Helpers
		// ===========================================================

		private bool RequestSocketing()
		{
			// One flag carries the result through the checks; each step runs only if the previous
			// ones passed, and the flag is returned.
			bool buyCurrencyAvailable = true;

			if(m_craftButton != null)
			{
				// The button is disabled first and comes back on only through
				// UpdateItemSelectState.
				m_craftButton.SetEnabled(false);
			}

			// CHECK FOR ENOUGH INVENTORY
			if (m_numJewels > 0 && m_numNewJewels == 0) // if we are just removing jewels, make sure we have enough capacity for those jewels
			{
				// Builds one jewel description per socketed jewel so the capacity check counts
				// that many incoming items; removing 3 jewels needs room for 3.
				var removeItems = new Vector<RxInventory_ItemDescription>();
				for(int i = 0; i < m_numJewels; i++)
				{
					RxItemRecord newJewel = RxItemRecord.CreateFromObject("attribute_shard_health_per_kill_f_1");
					removeItems.push(newJewel.GetInventoryItemDescription());
				}

				buyCurrencyAvailable = RxInventoryManager.CanCollectItems(removeItems, false, false);
				if(!buyCurrencyAvailable)
				{
					var inventoryOffer = RxStore.instance.GetInventoryCapacityOffer();
					if (inventoryOffer != null)
					{
						RxPurchaseManager3D.ShowAddInventoryCapacityDialog(true, 1, "dialog_message_not_enough_inventory_space_jewel_removal", _root.Array_fn.Array(inventoryOffer.items[0].dynamicInfo.quantity));
					}
				}
			}

			// CHECK FOR CURRENCIES
			if (buyCurrencyAvailable)
			{
				// Currently allowing to buy only gold for socketing jewels because handling of other currencies was introduced, but not currently specified. So keeping checks for gold only, for now.
				buyCurrencyAvailable = RxPurchaseManager3D.LocalHeroHasEnoughCurrency(0, (uint)m_craftingCost);

				// On a gold shortfall the buy-gold dialog opens and no request is sent.
				if (!buyCurrencyAvailable)
				{
					string panelTelemetryId = m_inventoryPanel.GetPanelTelemetryIdForView();
					string telemetryId = panelTelemetryId + ".socketbutton|insufficientFunds";
					RxPurchaseManager3D.ShowBuyGoldDialog(true);
				}
			}

			if (buyCurrencyAvailable)
			{
				bool showReplaceWarningDialog = false;
				// if we are going to replace items, show a dialog
				var templateItemRecord = m_slotContainer == null ? null : m_slotContainer.GetTemplateItem();
				if(templateItemRecord != null)
				{
					string shardName = m_slotContainer.GetTemplateItem().GetSocketShardName(0);
					string shardName1 = m_slotContainer.GetTemplateItem().GetSocketShardName(1);
					string shardName2 = m_slotContainer.GetTemplateItem().GetSocketShardName(2);
					string shardName3 = m_slotContainer.GetTemplateItem().GetSocketShardName(3);
					// The warning needs the template item to hold a shard name in one of its first
					// four sockets, plus at least one new jewel that replaces an original.
					if((shardName != null && shardName != string.Empty) ||
						(shardName1 != null && shardName1 != string.Empty) ||
						(shardName2 != null && shardName2 != string.Empty) ||
						(shardName3 != null && shardName3 != string.Empty))
					{
						if(m_numJewels > 0 && m_numNewJewels != 0 && m_numReplaceRewels > 0)
						{
						    showReplaceWarningDialog = true;
						}
					}
				}
			    
			    if(showReplaceWarningDialog)
			    {
					var dialog = new RxAlert();
					dialog.SetTitleId("resocket_warning_title");
					dialog.SetMessageId("replace_warning_message");
					dialog.SetCloseButtonVisible(false);
					dialog.SetAutoCloseOnButtonClick(true);
					dialog.ConfigureButtonVisiblity(true, true, false, false, 0);
					dialog.SetAcceptButtonLabel("LABEL_YES");
					dialog.SetDeclineButtonLabel("LABEL_NO");
					// Accepting runs PerformCraft; declining leaves the button disabled until the
					// next state refresh.
					dialog.SetButtonClickCallback(OnReplaceConfirmButtonCallback);
					dialog.ShowModal();
			    }
			    else
			    {
			        PerformCraft();
			    }
			}

			return buyCurrencyAvailable;
		}

	    void OnReplaceConfirmButtonCallback (RxAlert dialog, int result)
	    {
	        // Result 0 is taken as the accept button.
	        if (result == 0)
	        {
	            PerformCraft();
	        }
	    }

	    void PerformCraft() 
		{
			// play a sound to indicate that the crafting process has started
			RxSoundTable.Play("ui", "uiForgeStart");

			// Both flags are cleared before the animation and request start, so each completion
			// handler can see whether the other has already run.
			m_confirmAnimComplete = false;
			m_serverActionComplete = false;
			m_slotContainer.PlayConfirmAnim(OnConfirmAnimComplete);
			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(
				m_inventoryPanel.GetPanelTelemetryIdForView() + ".craftButton",
				m_inventoryPanel.GetPanelTelemetryIdForView(),
				"craftButton",
				Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			var forceServerClient = 0;
			// 1 is passed for removal-only crafts, 0 otherwise; the counts come from the last
			// UpdateSocketingCost.
			if(m_numJewels > 0 && m_numNewJewels == 0)
			{
				forceServerClient = 1;
			}
			// send the socket request
            RxCraftingManager.SendSocketRequestWithMarkedItems(99, 0, telemetryInfo, OnCraftResponse, forceServerClient);
			// Slots stop taking input until SendCompleteCallback runs, and AssignItemToSlot stays
			// blocked until a reset.
			mouseChildren = false;
			m_socketInProgress = true;
			if (m_craftStartCallback != null)
			{
				m_craftStartCallback.DynamicInvoke();
			}
		}

	    void OnConfirmAnimComplete()
		{
			// If the server has already answered, the completion animation starts here; otherwise
			// OnCraftResponse starts it.
			m_confirmAnimComplete = true;
			if (m_serverActionComplete)
			{
				RunCompleteAnimation();
			}
		}
	}
}
