/*
 * Drives the retrofit flow between a slot container, the owning inventory panel and the
 * transaction server. An item arrives by a drag onto the container's template slot or through
 * AssignItemToSlot. UpdateState then works out the operation, its gold price and the craft
 * button's label and state from that item. A craft click checks gold, locks input, starts the
 * confirm animation and sends the request. On success, the view waits for both the animation and
 * the server reply before playing the completion animation. ResetView, called from InitializeView
 * and CloseView, empties the slots and crafting marks and restores the retrofit filter.
 */
using System;
using _root;
using engine.core;
using engine.sound;
using game.actor;
using game.asset;
using game.crafting;
using game.inventory;
using game.messages.crafting;
using game.messages.store;
using game.messages.telemetry;
using game.network;
using game.store;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using game.ui3d.store;

namespace game.ui3d.enchanting
{
	/// <summary>
	/// Retrofit screen: the player picks a piece of equipment and pays gold to give it another
	/// socket, or, once it has all its sockets, to change the shape of its sockets. The request is
	/// sent after the gold check passes; the complete callback gets the result and the number of
	/// sockets the item had before.
	/// </summary>
	public class RxEnchantingRetrofitView : RxXFLElement, RxIUIInventoryView
	{
		/// <summary>
		/// Retrofit operations of RxCrafting_RetrofitRequest.
		/// </summary>
		private const uint OPERATION_ADD_SOCKET = 0;
		private const uint OPERATION_CHANGE_SOCKETS = 1;

		/// <summary>
		/// Sockets an item can have at most, the slots of the slot container.
		/// </summary>
		private const int MAX_SOCKETS = 4;

		private RxInventoryPanel m_inventoryPanel;
		private Delegate m_craftStartCallback;
		private Delegate m_craftCompleteCallback;
		private RxButton m_craftButton;
		private RxEnchantingSlotContainer m_slotContainer;
		/// <summary>
		/// This is the gold price of the current operation, recomputed by UpdateState; it is 0 when
		/// there is no item or no offer with a currency.
		/// </summary>
		private int m_craftingCost;
		/// <summary>
		/// This keeps its last value when the slot is emptied, so the button label stays on the
		/// last operation shown.
		/// </summary>
		private uint m_operation;
		private int m_originalNumberOfSockets;
		/// <summary>
		/// This is true from a craft click until SendCompleteCallback or ResetView; while it is
		/// set, new items are refused and the craft button stays disabled.
		/// </summary>
		private bool m_retrofitInProgress;
		/// <summary>
		/// These two flags join the confirm animation and the server reply: whichever finishes
		/// second starts the completion animation, so both orders end the same way.
		/// </summary>
		private bool m_confirmAnimComplete;
		private bool m_serverActionComplete;
		private RxCrafting_CraftRecipeResponse m_response;

		public RxEnchantingRetrofitView(string xflFileName = null, string symbolName = null) : base(xflFileName, symbolName, false, 0u)
		{
			mouseEnabled = false;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "slotContainer")
			{
				m_slotContainer = element as RxEnchantingSlotContainer;
				m_slotContainer.SetSlotClickCallback(new Action<int>(OnSlotClicked));
			}
			else if (name == "craftButton")
			{
				m_craftButton = element as RxButton;
				m_craftButton.SetLocaleId("label_enchant_retrofit_add");
				m_craftButton.SetCallback(new Action(OnCraftButtonClicked));
			}
		}

		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			m_inventoryPanel = owner;
			if (m_inventoryPanel != null)
			{
				m_inventoryPanel.SetSellButtonEnabled(false);
				RxInventoryPod pod = m_inventoryPanel.GetInventoryPod();
				if (pod != null)
				{
					pod.SetStoreModeEnabled(true);
					pod.SetSortTypeDropdownVisible(true);
				}
			}
			ResetView();
			mouseChildren = true;
			Rx3DDragManager.addEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
		}

		public virtual void CloseView()
		{
			ResetView();
			Rx3DDragManager.removeEventListener("dragAccepted", new Action<RxDragEvent>(OnDropAccepted));
		}

		public virtual void SetCraftButtonCallback(Delegate craftStartCallback, Delegate craftCompleteCallback)
		{
			m_craftStartCallback = craftStartCallback;
			m_craftCompleteCallback = craftCompleteCallback;
		}

		/// <summary>
		/// Only equipment is taken, and nothing while a request is in flight.
		/// </summary>
		public virtual void AssignItemToSlot(RxItemRecord itemRecord, int slotIndex = -1)
		{
			// This check comes before the deferral, so a call made during a request is dropped,
			// not queued.
			if (m_retrofitInProgress)
			{
				return;
			}
			if (!m_childrenCreated)
			{
				AddInternalInitCallback(new Action<RxItemRecord, int>(AssignItemToSlot), Array_fn.Array(itemRecord, slotIndex));
				return;
			}
			// A null or non-equipment record leaves the slots as they were, but UpdateState still
			// runs.
			if (itemRecord != null && itemRecord.IsEquippableType() && m_slotContainer != null)
			{
				m_slotContainer.ResetView(true);
				RxCraftingManager.ClearTemplateItemsMarkedForCrafting();
				m_slotContainer.AssignItemToBaseSlot(itemRecord);
				m_slotContainer.SetTitleId("label_retrofit_instructions_2");
			}
			UpdateState();
		}

		private void ResetView()
		{
			m_retrofitInProgress = false;
			if (m_inventoryPanel != null)
			{
				m_inventoryPanel.SetInventoryPodFiltering(RxInventoryFilterType.kTYPE_ENCHANTING_RETROFIT, null, "label_equipment_for_retrofit", "label_equipment_for_retrofit_description", false, true, 1);
			}
			if (m_slotContainer != null)
			{
				m_slotContainer.ResetView(true);
				m_slotContainer.SetTitleId("label_retrofit_instructions_1");
			}
			RxCraftingManager.ClearItemsMarkedForCrafting();
			RxCraftingManager.ClearTemplateItemsMarkedForCrafting();
			UpdateState();
		}

		/// <summary>
		/// Chooses the operation from the item's sockets and prices it by the item's quality; items
		/// of an item set, which carry their own socket layout, use the item set offers.
		/// </summary>
		private void UpdateState()
		{
			// The template item in the container is the one being retrofitted; with none, the cost
			// stays 0 and the button is disabled.
			RxItemRecord item = m_slotContainer == null ? null : m_slotContainer.GetTemplateItem();
			m_craftingCost = 0;
			if (item != null)
			{
				string quality = item.GetQuality();
				// An item counts as part of an item set when the item CSV maps a numSockets value
				// for its base definition.
				bool isItemSet = RxGlobalAssets.s_itemCSV.GetMappedString("numSockets", item.GetBaseDefinition()) != null;
				// For example, an item with 2 sockets gets OPERATION_ADD_SOCKET, and one with 4
				// gets OPERATION_CHANGE_SOCKETS.
				m_operation = item.GetNumSockets() < MAX_SOCKETS ? OPERATION_ADD_SOCKET : OPERATION_CHANGE_SOCKETS;
				RxStore_OfferInfo offer;
				if (m_operation == OPERATION_ADD_SOCKET)
				{
					offer = isItemSet ? RxStore.instance.GetRetrofitAddOfferItemSet(quality) : RxStore.instance.GetRetrofitAddOffer(quality);
				}
				else
				{
					offer = isItemSet ? RxStore.instance.GetRetrofitChangeOfferItemSet(quality) : RxStore.instance.GetRetrofitChangeOffer(quality);
				}
				if (offer != null && offer.currencies != null && offer.currencies.length > 0)
				{
					m_craftingCost = (int)offer.currencies[0].price;
				}
			}
			if (m_craftButton != null)
			{
				m_craftButton.SetLocaleId(m_operation == OPERATION_CHANGE_SOCKETS ? "label_enchant_retrofit_change" : "label_enchant_retrofit_add");
				// -1 shows no price while nothing is to be paid.
				m_craftButton.SetPriceValue(m_craftingCost > 0 ? m_craftingCost : -1, (int)RxStore_OfferInfo.CURRENCY_GOLD);
				m_craftButton.SetEnabled(item != null && !m_retrofitInProgress);
			}
			if (m_inventoryPanel != null && m_inventoryPanel.GetInventoryPod() != null)
			{
				m_inventoryPanel.GetInventoryPod().HighlightSlots(true, RxEquipmentSlot.HIGHLIGHT_CONDITION_NOT_MARKED_FOR_CRAFT, null);
			}
		}

		private void OnSlotClicked(int slotIndex)
		{
			// -1 is the base item being taken out.
			if (slotIndex == -1)
			{
				ResetView();
			}
			UpdateState();
		}

		private void OnDropAccepted(RxDragEvent @event)
		{
			RxEnchantingItemSlot target = @event.dropTarget as RxEnchantingItemSlot;
			// Drops that do not land on this container's template slot are ignored.
			if (target != null && m_slotContainer != null && m_slotContainer.IsSlotTemplateSlot(target))
			{
				AssignItemToSlot(@event.dragData as RxItemRecord, -1);
			}
		}

		private void OnCraftButtonClicked()
		{
			RxItemRecord item = m_slotContainer == null ? null : m_slotContainer.GetTemplateItem();
			if (item == null || m_retrofitInProgress)
			{
				return;
			}
			// When the hero is short of gold, the buy gold dialog opens and nothing else changes:
			// no flag is set and no request is sent.
			if (!RxPurchaseManager3D.LocalHeroHasEnoughCurrency(RxStore_OfferInfo.CURRENCY_GOLD, (uint)m_craftingCost))
			{
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
				return;
			}
			RxSoundTable.Play("ui", "uiForgeStart");
			// The count is saved before the request goes out and is passed unchanged to the
			// complete callback.
			m_originalNumberOfSockets = item.GetNumSockets();
			m_confirmAnimComplete = false;
			m_serverActionComplete = false;
			m_retrofitInProgress = true;
			// Input to the slots stays off until SendCompleteCallback turns it back on.
			mouseChildren = false;
			if (m_craftButton != null)
			{
				m_craftButton.SetEnabled(false);
			}
			// m_slotContainer is known to be non-null here, because the item came from it.
			m_slotContainer.PlayConfirmAnim(new Action(OnConfirmAnimComplete));

			RxCrafting_RetrofitRequest request = new RxCrafting_RetrofitRequest();
			request.operation = m_operation;
			// The request names the item by its net id and carries the operation that UpdateState
			// chose.
			request.baseItemGukeys.push(item.GetNetId());
			if (m_inventoryPanel != null)
			{
				request.telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject(
					m_inventoryPanel.GetPanelTelemetryIdForView() + ".craftButton",
					m_inventoryPanel.GetPanelTelemetryIdForView(),
					"craftButton",
					Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			}
			// The answer is the crafting response that follows this request.
			RxTransactionServer.instance.AddListener((uint)RxCrafting_CraftRecipeResponse.messageId, new Action<RxCrafting_CraftRecipeResponse>(OnCraftResponse));
			RxTransactionServer.instance.SendMessage(request);
			if (m_craftStartCallback != null)
			{
				m_craftStartCallback.DynamicInvoke();
			}
		}

		private void OnCraftResponse(RxCrafting_CraftRecipeResponse msg)
		{
			// The listener is removed on the first response, so one click handles one reply.
			RxTransactionServer.instance.RemoveListener((uint)RxCrafting_CraftRecipeResponse.messageId, new Action<RxCrafting_CraftRecipeResponse>(OnCraftResponse));
			m_response = msg;
			// On failure, the completion animation is skipped and the callback gets false.
			// UpdateState then re-enables the button, because the in-progress flag was just
			// cleared.
			if (msg.failureFlags != 0)
			{
				RxClientError.OnStoreError("Enchanting Retrofit: " + msg.requestedRecipeId);
				RxLog.Error("RxEnchantingRetrofitView: retrofit failed. operation: " + msg.requestedOperation + ", flags: " + msg.failureFlags);
				SendCompleteCallback(false);
				UpdateState();
			}
			else
			{
				m_serverActionComplete = true;
				// If the confirm animation is still running, OnConfirmAnimComplete starts the
				// completion animation instead.
				if (m_confirmAnimComplete)
				{
					m_slotContainer.PlayActionCompleteAnim(new Action(() => SendCompleteCallback(true)));
				}
			}
		}

		private void OnConfirmAnimComplete()
		{
			m_confirmAnimComplete = true;
			// This is also reached after a failed reply; m_serverActionComplete is false then, so
			// nothing more plays.
			if (m_serverActionComplete)
			{
				m_slotContainer.PlayActionCompleteAnim(new Action(() => SendCompleteCallback(true)));
			}
		}

		private void SendCompleteCallback(bool success)
		{
			m_retrofitInProgress = false;
			mouseChildren = true;
			if (m_craftCompleteCallback != null)
			{
				// The response passed on is the server message whether or not the retrofit failed.
				m_craftCompleteCallback.DynamicInvoke(success, m_response, m_originalNumberOfSockets);
			}
		}
	}
}
