/*
 * Shows a building's scroll-production slots in a scrollable data grid and connects each slot cell
 * back to the building so it can start and speed up production. SetScrollLibraryBuilding builds
 * the slot list. SetupLists binds that list to the grid, either right away or once the skin
 * children exist. While on stage, the view listens for the building's state events and two server
 * responses and sits in the UI update queue, and each of these refreshes the cells. A speed-up
 * goes through an offer dialog that stays busy until the speed-up response hides it.
 */
using _root;
using flash.events;
using game.building;
using game.messages.buildings;
using game.messages.inventory;
using game.messages.store;
using game.network;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.events;
using game.ui3d.store;
using PlayScript.DynamicRuntime;
using System;

namespace game.ui3d.building
{
	public class RxBuildingScrollProductionView : RxXFLElement
	{
		/// <summary>
		/// Gives the slot counts, levels and production state, and receives the production and
		/// speed-up requests coming from the cells.
		/// </summary>
		protected RxScrollLibraryBuilding m_scrollLibraryBuilding;

		/// <summary>
		/// Holds slot indices as doubles in display order, and is rebuilt on every
		/// SetScrollLibraryBuilding call.
		/// </summary>
		protected RxArrayCollection m_productionSlotsData;

		protected RxDataGrid m_productionSlotsList;

		protected RxScrollBarBase m_productionSlotsScrollbar;

		/// <summary>
		/// Set when a cell asks for a speed-up and cleared when the speed-up response arrives.
		/// </summary>
		protected RxBuildingScrollProductionRenderer m_rendererToSpeedUp;

		/// <summary>
		/// Kept so the speed-up response can hide the dialog that the buy button put into its busy
		/// state.
		/// </summary>
		private RxOfferDialog m_offerDialog;

		public RxBuildingScrollProductionView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "productionSlotsList")
			{
				this.m_productionSlotsList = element as RxDataGrid;
				// Index -1 clears any selection as soon as the grid arrives.
				this.m_productionSlotsList.SetSelectedIndex(-1, true);
			}
			else if (name == "productionScrollBar")
			{
				this.m_productionSlotsScrollbar = element as RxScrollBarBase;
			}
		}

		public virtual void SetScrollLibraryBuilding(RxScrollLibraryBuilding libraryBuilding)
		{
			// The listener on the previous building is dropped first, so a replaced building no
			// longer triggers refreshes here.
			if ((object)this.m_scrollLibraryBuilding != null)
			{
				this.m_scrollLibraryBuilding.removeEventListener("buildingStateUpdated", new Action<Event>(this.OnBuildingStateUpdated), false);
			}
			this.m_scrollLibraryBuilding = libraryBuilding;
			this.m_productionSlotsData = new RxArrayCollection(null);
			Vector<double> vector = new Vector<double>(0, false);
			if (this.m_scrollLibraryBuilding != null)
			{
				// Slots below the building's level are unshifted to the front and the rest are
				// pushed to the back, so those below the level come first in descending order and
				// the others follow in ascending order. For example, with a maximum level of 5 and
				// level 3, the vector becomes [2, 1, 0, 3, 4].
				for (int i = 0; i < this.m_scrollLibraryBuilding.GetMaximumBuildingLevel(); i++)
				{
					if (i >= this.m_scrollLibraryBuilding.GetLevel())
					{
						vector.push((double)i);
					}
					else
					{
						vector.unshift((double)i);
					}
				}
				if ((object)vector != null)
				{
					this.m_productionSlotsData.SetSource(vector, true);
				}
				this.m_scrollLibraryBuilding.addEventListener("buildingStateUpdated", new Action<Event>(this.OnBuildingStateUpdated), false, 0, false);
			}
			// Before the skin children exist there is no grid to bind, and OnChildrenCreated calls
			// SetupLists later with this data.
			if (this.m_childrenCreated)
			{
				this.SetupLists();
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if ((object)this.m_productionSlotsData != null)
				{
					this.SetupLists();
				}
				// Each new cell renderer needs the building and the two request callbacks before
				// it can act, and OnRendererAdded supplies them.
				if ((object)this.m_productionSlotsList != null)
				{
					this.m_productionSlotsList.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnRendererAdded), false, 0, true);
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			if ((object)this.m_productionSlotsList != null)
			{
				// Looks up the list position of the producing slot, because display order differs
				// from slot index. If no position matches, value stays 0 and the first row is
				// shown. With the list [2, 1, 0, 3, 4] and slot 0 producing, row 2 is scrolled
				// into view.
				if ((object)this.m_scrollLibraryBuilding != null && this.m_scrollLibraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing != -1)
				{
					int value = 0;
					Vector<double> slots = (Vector<double>)PSConverter.UntypedToObject(this.m_productionSlotsData.GetSource());
					for (int i = 0; i < slots.length; i++)
					{
						int slotIndex = PSConverter.ToInt(slots[i]);
						if (this.m_scrollLibraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing == slotIndex)
						{
							value = i;
							break;
						}
					}
					this.m_productionSlotsList.ScrollIndexIntoView(value, false, 0.0);
				}
				else
				{
					this.m_productionSlotsList.scrollPosition = 0.0;
				}
				this.m_productionSlotsList.SetSelectedIndex(-1, true);
				this.m_productionSlotsList.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnRendererAdded), false, 0, true);
			}
			// Server responses and per-frame updates are only handled while the view is on stage,
			// and OnRemovedFromStage removes each registration again.
			RxTransactionServer.instance.AddListener(RxBuildings_RequestScrollProductionResponseMessage.messageId, new Action<RxBuildings_RequestScrollProductionResponseMessage>(this.OnReceiveScrollProductionResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestScrollProductionSpeedUpResponse.messageId, new Action<RxBuildings_RequestScrollProductionSpeedUpResponse>(this.OnReceiveScrollProductionSpeedUpResponse));
			RxUI.AddElementToUpdateQueue(this);
			if ((object)this.m_scrollLibraryBuilding != null)
			{
				this.m_scrollLibraryBuilding.addEventListener("buildingStateUpdated", new Action<Event>(this.OnBuildingStateUpdated), false, 0, false);
			}
		}

		protected override void OnRemovedFromStage()
		{
			// Stops any scroll still in progress before the view leaves the stage.
			if ((object)this.m_productionSlotsScrollbar != null)
			{
				this.m_productionSlotsScrollbar.EndScroll();
			}
			if ((object)this.m_productionSlotsList != null)
			{
				this.m_productionSlotsList.SetSelectedIndex(-1, true);
				this.m_productionSlotsList.removeEventListener("childAdded", new Action<RxDataGridEvent>(this.OnRendererAdded), false);
			}
			if ((object)this.m_scrollLibraryBuilding != null)
			{
				this.m_scrollLibraryBuilding.removeEventListener("buildingStateUpdated", new Action<Event>(this.OnBuildingStateUpdated), false);
			}
			RxTransactionServer.instance.RemoveListener(RxBuildings_RequestScrollProductionResponseMessage.messageId, new Action<RxBuildings_RequestScrollProductionResponseMessage>(this.OnReceiveScrollProductionResponse));
			RxTransactionServer.instance.RemoveListener(RxBuildings_RequestScrollProductionSpeedUpResponse.messageId, new Action<RxBuildings_RequestScrollProductionSpeedUpResponse>(this.OnReceiveScrollProductionSpeedUpResponse));
			RxUI.RemoveElementFromUpdateQueue(this);
			base.OnRemovedFromStage();
		}

		protected virtual void OnBuildingStateUpdated(Event @event)
		{
			this.m_productionSlotsList.RefreshCells(-1);
		}

		public override void Update(double delta)
		{
			if (this.m_childrenCreated)
			{
				// A start time that is not NaN means a production has started, so the cells are
				// redrawn on every frame while it is set. NaN means no per-frame refresh happens
				// here.
				if ((object)this.m_scrollLibraryBuilding != null && !isNaN_fn.isNaN(this.m_scrollLibraryBuilding.GetScrollLibraryState().lastProductionStartTime))
				{
					this.m_productionSlotsList.RefreshCells(-1);
				}
			}
		}

		protected virtual void SetupLists()
		{
			if ((object)this.m_productionSlotsList != null)
			{
				// Binding the data provider replaces the grid's rows with the current slot list.
				this.m_productionSlotsList.SetDataProvider(this.m_productionSlotsData, null, null);
				this.m_productionSlotsList.SetTouchScrollingEnabled(true, true);
				if ((object)this.m_productionSlotsScrollbar != null)
				{
					this.m_productionSlotsList.SetScrollBarComponent(this.m_productionSlotsScrollbar, false);
				}
			}
		}

		protected virtual void OnRendererAdded(RxDataGridEvent @event)
		{
			// Any other element type added to the grid is ignored.
			RxBuildingScrollProductionRenderer renderer = @event.child as RxBuildingScrollProductionRenderer;
			if ((object)renderer != null)
			{
				renderer.SetScrollLibraryBuilding(this.m_scrollLibraryBuilding);
				renderer.SetRequestProductionFunction(new Action<int>(this.RequestProductionSlotCreation));
				renderer.SetRequestSpeedUpFunction(new Action<RxBuildingScrollProductionRenderer>(this.RequestSpeedUpProduction));
			}
		}

		/// <summary>
		/// The cells are refreshed right after the request is sent and again when the server's
		/// response arrives.
		/// </summary>
		protected virtual void RequestProductionSlotCreation(int slot)
		{
			this.m_scrollLibraryBuilding.RequestProductionInSlot(slot);
			this.m_productionSlotsList.RefreshCells(-1);
		}

		protected virtual void OnReceiveScrollProductionResponse(RxBuildings_RequestScrollProductionResponseMessage msg)
		{
			this.m_productionSlotsList.RefreshCells(-1);
		}

		protected virtual void RequestSpeedUpProduction(RxBuildingScrollProductionRenderer renderer)
		{
			this.m_rendererToSpeedUp = renderer;
			this.ShowSpeedUpProductionDialog();
		}

		protected virtual void ShowSpeedUpProductionDialog()
		{
			// With a null offer no dialog is shown, and m_rendererToSpeedUp stays set until a
			// speed-up response clears it.
			RxStore_OfferInfo offer = this.m_scrollLibraryBuilding.GetProductionSpeedUpOffer();
			if ((object)offer != null)
			{
				// The offer's item list is emptied and refilled with one item: the generated
				// scroll item, with a quantity equal to what the currently producing slot yields.
				offer.items.length = 0;
				RxInventory_ItemDescription item = new RxInventory_ItemDescription();
				item.summaryInfo.fullName = RxScrollLibraryBuilding.s_scrollLibraryItemGenerated;
				item.dynamicInfo.quantity = (uint)this.m_scrollLibraryBuilding.GetProductionAmountForSlot(this.m_scrollLibraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing);
				offer.items.push(item);
				this.m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
				this.m_offerDialog.name = "buildingButtonInstantConfirmDialog";
				this.m_offerDialog.SetTitleId("building_finish_scroll_production_dialog_title", null);
				this.m_offerDialog.SetMessageId("building_finish_scroll_production_dialog_message", null);
				this.m_offerDialog.SetOffer(offer, null, null, null);
				this.m_offerDialog.SetBuyButtonCallback(new Action<RxOfferDialog>(delegate(RxOfferDialog dialog)
				{
					// If the offer's requirements are not met, nothing is sent and the dialog
					// stays open and not busy.
					if (RxPurchaseManager3D.CheckOfferRequirements(offer, null, false, null))
					{
						this.m_scrollLibraryBuilding.RequestSpeedUpProduction();
						this.m_productionSlotsList.RefreshCells(-1);
						// The busy state holds the dialog until
						// OnReceiveScrollProductionSpeedUpResponse hides it.
						this.m_offerDialog.ToggleBusyState(true, null, true);
					}
				}), null);
				this.m_offerDialog.ShowModal(false, false, -1, false);
			}
		}

		protected virtual void OnReceiveScrollProductionSpeedUpResponse(RxBuildings_RequestScrollProductionSpeedUpResponse msg)
		{
			// Hides and drops the dialog so the next speed-up builds a fresh one.
			if ((object)this.m_offerDialog != null)
			{
				this.m_offerDialog.Hide(true);
				this.m_offerDialog = null;
			}
			if ((object)this.m_rendererToSpeedUp != null)
			{
				this.m_rendererToSpeedUp = null;
			}
			this.m_productionSlotsList.RefreshCells(-1);
		}
	}
}
