/*
 * Builds the shared raid team panel: a row of player slot icons plus a grid of the player's pets,
 * with drag-and-drop and click handling between them. Skin parts are captured by name in
 * OnSkinPartAdded, and once all children exist OnChildrenCreated sizes the pages and fills the
 * grid. On mobile the grid shows one page at a time driven by the prev and next buttons; elsewhere
 * the page fields stay at -1 and the whole sorted list is shown. Drags start from either side, and
 * their outcome is routed to the empty slot hooks (ClearSlot, SwapSelectedSlots, SetSlotToPet,
 * AssignOrRemovePet) that subclasses fill in. Pet and raid state events from the manager rebuild
 * the grid while the panel is on stage.
 */
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
namespace game.ui3d.battlepets
{
	using game.asset;
	using game.battlepets;
	using game.ui3d.core;
	using game.ui3d.events;
	using game.ui3d;
	using game.ui3d.controls;
	using game.ui3d.layouts;
	using game.ui.events;
	using game.ui.data;
	using game.messages.battlepets;
	using engine.core;
	using engine.tween;
	using engine.math;
	using game.messages;
using System;
using flash.display;
using flash.errors;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.net.drm;

using flash.text;
using flash.ui;
using flash.utils;
using _root;
using Array = _root.Array;
using String = System.String;
using Math = System.Math;

	
	public class RxBattlePetsRaidPanelBase : RxPanel
	{
		/// <summary>
		/// One entry per raid team slot, filled by CheckForBattlePetIconSkinPart from skin parts
		/// named with the "playerDragon" prefix; entries with no matching part stay unset.
		/// </summary>
		protected Vector<RxBattlePetIcon> m_playerSlots = new Vector<RxBattlePetIcon>((uint)(RxBattlePetsManager.RAID_TEAM_SIZE), false);
		
		/// <summary>
		/// Zero-based current page on mobile, -1 on other targets where paging is off.
		/// </summary>
		protected int m_petGridPage = 0;
		/// <summary>
		/// Grid width times height on mobile, -1 when paging is off; UpdatePageSize keeps the three
		/// paging fields in step.
		/// </summary>
		protected int m_numPetsPerPage = 0;
		protected int m_maxPetGridPage = 0;
		protected RxButton m_prevPageButton = null;
		protected RxTextLabel m_currPageLabel = null;
		protected RxButton m_nextPageButton = null;
		protected RxDataGrid m_petGrid = null;
		protected RxScrollBarBase m_scrollBar = null;
		protected RxUI3DElement m_petSelector = null;
		protected RxTextLabel m_petSelectedInfoLabel = null;
		
		public RxBattlePetsRaidPanelBase(string xflFileName, string xflSymbolName=null) : base(xflFileName, xflSymbolName, false)
		{
			SetBackKeyEnabled(true);
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Only the last else branch calls the base, so the parts matched here and any player
			// slot part are not passed on to RxPanel.
			if((name == "petGrid"))
			{
				m_petGrid = element as RxDataGrid;
				// The grid listeners are registered with a weak reference, so they are never
				// explicitly removed.
				m_petGrid.addEventListener("childClicked", new Action<Event>(this.OnChildInPetGridClicked), false, 0, true);
				m_petGrid.addEventListener("childAdded", new Action<Event>(this.OnChildAddedToPetGrid), false, 0, true);
				m_petGrid.addEventListener("childDown", new Action<Event>(this.OnMouseDownOnSlotInPetGrid), false, 0, true);
				
				// Mobile starts on page 0; other targets use -1 to mark that paging is off.
				if (RxTarget.IsMobile())
				{
					m_petGridPage = 0;
				}
				else
				{
					m_petGridPage = -1;
				}
			}
			else if((name == "scrollBar"))
			{
				m_scrollBar = element as RxScrollBarBase;
			}
			else if((name == "prevButton"))
			{
				m_prevPageButton = element as RxButton;
				m_prevPageButton.SetCallback(this.OnPrevPageButtonClick, null);
			}
			else if((name == "pageIndicatorField"))
			{
				m_currPageLabel = element as RxTextLabel;
			}
			else if((name == "nextButton"))
			{
				m_nextPageButton = element as RxButton;
				m_nextPageButton.SetCallback(this.OnNextPageButtonClick, null);
			}
			else if((name == "petSelector"))
			{
				m_petSelector = element;
			}
			else if(CheckForBattlePetIconSkinPart(name, element as RxBattlePetIcon, "playerDragon", m_playerSlots))
			{
				return ;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		protected virtual bool CheckForBattlePetIconSkinPart(string name, RxBattlePetIcon element, string elementPrefix, Vector<RxBattlePetIcon> vec)
		{
			// The prefix must sit at the very start of the name; the rest, up to its end, is read
			// as a one-based slot number.
			if(String.indexOf(name, elementPrefix, 0) == 0)
			{
				string n = (string)String.substr(name, _root.String.length(elementPrefix), int.MaxValue);
				if(((n != (object)null) && ((double)(_root.String.length(n)) > 0)))
				{
					// For example "playerDragon2" leaves "2", which becomes index 1;
					// "playerDragon0" gives -1 and is rejected by the range check below.
					int i = PSConverter.ToInt(n)-1;
					if((((i >= 0) && (i < vec.length))))
					{
						vec[i] = element;
						InitializePlayersBattlePetIcon(element, i);
						return true;
					}
				}
			}
			return false;
		}
		
		protected virtual void InitializePlayersBattlePetIcon(RxBattlePetIcon element, int index)
		{
			// Player slots can be dragged, but hide their own icon while the drag proxy is shown.
			element.SetDragEnabled(true, false);
			element.SetCellIndex(index);
			element.SetHideIconWhenDragged(true);
			// -1 marks an empty slot; OnPlayerSlotClicked and OnMouseDownOnPlayerPetSlot both
			// ignore slots with this value.
			element.SetData(-1);
			// The icon itself is passed as the callback argument, so OnPlayerSlotClicked knows
			// which slot was clicked.
			element.SetCallback(this.OnPlayerSlotClicked, new RxBattlePetIcon[] { element });
			element.addEventListener("mouseDown", new Action<Event>(this.OnMouseDownOnPlayerPetSlot), false, 0, true);
		}
		
		protected virtual void OnChildAddedToPetGrid(Event e)
		{
			RxDataGridEvent childEvent = e as RxDataGridEvent;
			if (childEvent != null)
			{
				RxBattlePetIcon petIcon = childEvent.child as RxBattlePetIcon;
				if (petIcon != null)
				{
					// Grid cells show the selected marker and can be dragged, unlike player slots
					// they keep their icon while dragged.
					petIcon.SetShowSelectedIcon(true);
					petIcon.SetDragEnabled(true, false);
				}
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if(success)
			{
				// The scroll bar is only linked when both parts came from the skin.
				if ((m_petGrid != null) && (m_scrollBar != null))
				{
					m_petGrid.SetScrollBarComponent(m_scrollBar, false);
				}
				// Page size is computed before ResetPetGrid, which calls UpdatePageSize again and
				// clamps the page against the new maximum.
				UpdatePageSize();
				ResetPetGrid();
			}
		}
		
		protected virtual void UpdatePageSize()
		{
			if (m_petGrid != null && RxTarget.IsMobile())
			{
				// Pets per page come from the grid layout, so a non-vertical-grid layout leaves
				// the previous value untouched.
				RxVerticalGridLayout gridLayout = m_petGrid.GetLayout() as RxVerticalGridLayout;
				if (gridLayout != null)
				{
					m_numPetsPerPage = gridLayout.gridHeight * gridLayout.gridWidth;
				}
			}
			else
			{
				m_numPetsPerPage = -1;
			}
			
			if (m_numPetsPerPage >= 0)
			{
				Vector<System.Object> pets = RxBattlePetsManager.instance.GetPets(1);
				// The last zero-based page index: 25 pets at 12 per page gives 2.08, converted to
				// 2, and 25 is not a multiple of 12, so pages 0, 1 and 2 exist.
				m_maxPetGridPage = PSConverter.ToInt((double)(pets.length) / (double)(m_numPetsPerPage));
				// An exact multiple would otherwise count one empty page: 24 pets at 12 per page
				// gives 2, reduced to 1. With no pets the maximum stays 0.
				if (pets.length > 0 && pets.length % m_numPetsPerPage == 0)
				{
					m_maxPetGridPage -= 1;
				}
			}
			else
			{
				m_maxPetGridPage = -1;
			}
		}
		
		protected virtual void OnPrevPageButtonClick()
		{
			// Paging buttons do nothing off mobile, where the whole list is shown.
			if (RxTarget.IsMobile())
			{
				m_petGridPage -= 1;
				if (m_petGridPage < 0)
				{
					m_petGridPage = 0;
				}
				UpdatePetGrid();
			}
		}
		
		protected virtual void OnNextPageButtonClick()
		{
			if (RxTarget.IsMobile())
			{
				m_petGridPage += 1;
				if (m_petGridPage > m_maxPetGridPage)
				{
					m_petGridPage = m_maxPetGridPage;
				}
				UpdatePetGrid();
			}
		}
		
		protected virtual void OnMouseDownOnSlotInPetGrid(Event e)
		{
			RxDataGridEvent childEvent = e as RxDataGridEvent;
			if (childEvent != null)
			{
				RxBattlePetIcon petIcon = childEvent.child as RxBattlePetIcon;
				// Pets already marked selected in the grid cannot be dragged again.
				if (petIcon != null && !petIcon.GetIsSelected())
				{
					// The cell's data is the pet's CSV row, which becomes the drag data read back
					// in OnPetIconDropAccepted.
					StartDrag(PSConverter.AsInt(petIcon.GetData()), petIcon);
				}
			}
		}
		
		protected virtual void OnPlayerSlotClicked(RxBattlePetIcon petIcon)
		{
			// A filled slot holds the pet's CSV row; its "group" column is what AssignOrRemovePet
			// receives.
			int csvRow = PSConverter.AsInt(petIcon.GetData());
			if (csvRow == -1)
			{
				return ;
			}
			string group = RxGlobalAssets.s_battlePetsCSV.GetColString("group", csvRow);
			AssignOrRemovePet(group, petIcon);
		}
		
		protected virtual void OnMouseDownOnPlayerPetSlot(Event e)
		{
			RxMouseEvent mouseEvent = e as RxMouseEvent;
			if (mouseEvent != null)
			{
				RxBattlePetIcon petIcon = mouseEvent.target as RxBattlePetIcon;
				if (petIcon != null)
				{
					int csvRow = PSConverter.AsInt(petIcon.GetData());
					if (csvRow != -1)
					{
						StartDrag(csvRow, petIcon);
					}
				}
			}
		}
		
		protected virtual void StartDrag(int csvRow, RxBattlePetIcon petIcon)
		{
			// Listeners are added per drag and removed when the drag ends or the panel leaves the
			// stage, so they do not pile up across drags.
			Rx3DDragManager.addEventListener("dragBegin", this.OnPetIconDragBegin);
			Rx3DDragManager.addEventListener("dragAccepted", this.OnPetIconDropAccepted);
			Rx3DDragManager.addEventListener("dragEnd", this.OnPetIconDragFinished);
			// The drag data is the CSV row and the visual is a proxy icon built by the manager;
			// CreateDragFeedbackAnimation supplies the tween used as feedback.
			Rx3DDragManager.BeginDrag("petIcon", petIcon, csvRow, RxBattlePetsManager.instance.CreatePetIconDragProxy(csvRow, "pet_raid_attackers", "(game.ui3d.battlepets.RxBattlePetIcon)petIconDragProxy"), "dragModeDown", this.CreateDragFeedbackAnimation, false, true);
		}
		
		protected virtual void OnPetIconDragBegin(Event e)
		{
		}
		
		protected virtual void OnPetIconDropAccepted(Event e)
		{
			RxDragEvent evt = e as RxDragEvent;
			if(evt != (object)null)
			{
				RxUI3DElement dropTarget = evt.dropTarget as RxUI3DElement;
				RxBattlePetIcon dragTarget = evt.dragTarget as RxBattlePetIcon;
				bool isDragTargetPlayerSlot = false;
				bool isDropTargetPlayerSlot = false;
				// A slot is recognised by identity in m_playerSlots, which lets the three cases
				// below be told apart.
				if (dragTarget != null && m_playerSlots.indexOf(dragTarget) != -1)
				{
					isDragTargetPlayerSlot = true;
				}
				if (dropTarget != null && m_playerSlots.indexOf(dropTarget as RxBattlePetIcon) != -1)
				{
					isDropTargetPlayerSlot = true;
				}
				// A drag from one slot to another swaps them; a drag between two grid cells
				// matches none of these cases and changes nothing.
				if (isDragTargetPlayerSlot && isDropTargetPlayerSlot)
				{
					SwapSelectedSlots(dragTarget.GetCellIndex(), dropTarget.GetCellIndex());
				}
				else if (!isDragTargetPlayerSlot && isDropTargetPlayerSlot)
				{	//Dragging from grid to slot
					// The dragged pet's CSV row, carried as drag data, is assigned to the slot it
					// was dropped on.
					SetSlotToPet(dropTarget.GetCellIndex(), PSConverter.AsInt(evt.dragData));
				}
				else if (isDragTargetPlayerSlot && !isDropTargetPlayerSlot)
				{	//Dragging from slot to grid
					// Dropping a slot's pet anywhere outside the slots empties that slot.
					ClearSlot(dragTarget.GetCellIndex());
				}
			}
		}
		
		protected virtual void OnPetIconDragFinished(Event e)
		{
			RemoveDragListeners();
		}
		
		protected virtual void RemoveDragListeners()
		{
			Rx3DDragManager.removeEventListener("dragBegin", this.OnPetIconDragBegin);
			Rx3DDragManager.removeEventListener("dragAccepted", this.OnPetIconDropAccepted);
			Rx3DDragManager.removeEventListener("dragEnd", this.OnPetIconDragFinished);
		}
		
		protected virtual Tween CreateDragFeedbackAnimation(RxUI3DElement dragImage)
		{
			RxUI3DElement dragTarget = Rx3DDragManager.GetDragTarget();
			if (dragTarget != null)
			{
				// The drag target's origin is mapped into the drag image's parent space, so the
				// tween moves the image in its own coordinates.
				RxVector4 destPos = dragTarget.localToCoordinateSpace(0, 0, dragImage.parent);
				RxBattlePetIcon dragBattlePetIcon = dragImage as RxBattlePetIcon;
				if (dragBattlePetIcon != null)
				{
					// The icon's frame offset is undone, then the frame is centred in the target:
					// frame x 10, target width 100 and frame width 60 give -10 + 20 = 10.
					int xAdjust = -1 * dragBattlePetIcon.GetFrameX();
					int yAdjust = -1 * dragBattlePetIcon.GetFrameY();
					xAdjust = PSConverter.ToInt(xAdjust + (dragTarget.width - dragBattlePetIcon.GetFrameWidth()) / 2);
					yAdjust = PSConverter.ToInt(yAdjust + (dragTarget.height - dragBattlePetIcon.GetFrameHeight()) / 2);
					destPos.x += xAdjust;
					destPos.y += yAdjust;
				}
				return CreateIconFeedbackTween(dragImage, destPos, null, null);
			}
			// With no current drag target there is no feedback tween.
			return null;
		}
		
		protected virtual Tween CreateIconFeedbackTween(RxUI3DElement dragImage, RxVector4 destPos, Delegate onComplete=null, Array onCompleteParams=null)
		{
			if (destPos != null)
			{
				// The tween is given a dynamic object with x and y set to the destination, plus
				// optional completion callback fields.
				dynamic vars = Object_fn.Object(new string[] {"x", "y"}, destPos.x, destPos.y);
				if (onComplete != null)
				{
					vars.onComplete = onComplete;
				}
				if (onCompleteParams != null)
				{
					vars.onCompleteParams = onCompleteParams;
				}
				Tween tween = new Tween(dragImage, 0.2, vars);
				return tween;
			}
			return null;
		}
		
		protected virtual bool IsPetSelectorVisible()
		{
			// Counts as hidden when the skin has no petSelector part.
			return m_petSelector != null ? m_petSelector.visible : false;
		}
		
		protected virtual void ShowPetSelector()
		{
			if (m_petSelector != null)
			{
				m_petSelector.visible = true;
			}
			if (m_petGrid != null)
			{
				// The grid is asked to refresh its cells each time the selector is shown.
				m_petGrid.RefreshCells(-1);
			}
		}
		
		protected virtual void HidePetSelector()
		{
			if (m_petSelector != null)
			{
				m_petSelector.visible = false;
			}
		}
		
		protected virtual void ResetPetGrid()
		{
			// Before children exist there is nothing to fill, so the reset is queued as an init
			// callback and runs again later.
			if(m_childrenCreated)
			{
				// The pet count may have changed since the last call, so the page count is
				// recomputed and the current page pulled back if it is now past the end.
				UpdatePageSize();
				if (m_petGridPage > m_maxPetGridPage)
				{
					m_petGridPage = m_maxPetGridPage;
				}
				UpdatePetGrid();
			}
			else
			{
				AddInternalInitCallback(ResetPetGrid, null);
			}
		}

		protected virtual void UpdatePetGrid()
		{
			if (m_petGrid != null)
			{
				Vector<System.Object> pets = RxBattlePetsManager.instance.GetPets(1);
				if (pets != null)
				{
					// The list from the manager is sorted in place, in descending order, before
					// paging.
					pets.sort(new Func<RxBattlePets_PetState, RxBattlePets_PetState, double>(RxBattlePetsManager.ComparePetsDescending));
				}
				Vector<System.Object> dataProvider;
				if (m_maxPetGridPage >= 0)
				{
					dataProvider = new Vector<System.Object>(0, false);
					// With 25 pets, 12 per page and page 2, the loop covers index 24 only; the
					// minimum against the list length trims the last page.
					for (int maxIndex = RxMath.MinInt((m_petGridPage+1) * m_numPetsPerPage, (int)pets.length), petIndex = m_petGridPage * m_numPetsPerPage; petIndex < maxIndex; petIndex++)
					{
						dataProvider.push(pets[petIndex]);
					}
					if (m_prevPageButton != null)
					{
						// Prev is enabled from page 1 on and Next until the last page, matching
						// the clamps in the click handlers.
						m_prevPageButton.enabled = m_petGridPage > 0;
					}
					if (m_nextPageButton != null)
					{
						m_nextPageButton.enabled = m_petGridPage < m_maxPetGridPage;
					}
				}
				else
				{
					dataProvider = pets;
				}
				
				m_petGrid.SetDataProvider(new RxArrayCollection(dataProvider), GetContext(), null);
			}
			if (m_currPageLabel != null)
			{
				// Both numbers are shown one-based, for example "2" of "3" on page index 1 with
				// maximum index 2.
				m_currPageLabel.SetLocaleId("mission_task_progress_label", new int[] {this.m_petGridPage + 1, this.m_maxPetGridPage + 1});
			}
		}
		
		protected virtual void _OnPetStateReceived(Event @event)
		{
			// The grid is rebuilt before the subclass hook runs, so the hook sees the new pet
			// list.
			ResetPetGrid();
			OnPetStateReceived();
		}
		
		protected virtual void _OnRaidStateReceived(Event @event)
		{
			ResetPetGrid();
			OnRaidStateReceived();
		}
		
		protected virtual void OnPetStateReceived()
		{
		}
		
		protected virtual void OnRaidStateReceived()
		{
		}

//		-----------------------------------------------------------------------
//		Interface methods to be overridden in subclass
//		-----------------------------------------------------------------------
		
		protected virtual void ClearSlot(int slot)
		{
		}

		/// <summary>
		/// Subclass hook for a drop from one player slot onto another; slots are given by cell
		/// index.
		/// </summary>
		protected virtual void SwapSelectedSlots(int slot1, int slot2)
		{
		}
		
		/// <summary>
		/// Subclass hook for a grid pet dropped on a slot; csvRow is the pet's row in the battle
		/// pets CSV.
		/// </summary>
		protected virtual void SetSlotToPet(int slot, int csvRow)
		{
		}
		
		/// <summary>
		/// Subclass hook for clicks on a grid cell or a filled slot, given the pet's CSV "group"
		/// value and the clicked icon.
		/// </summary>
		protected virtual void AssignOrRemovePet(string petGroup, RxBattlePetIcon clickedIcon)
		{
		}

//		-----------------------------------------------------------------------
//		Listeners
//		-----------------------------------------------------------------------

		protected virtual void OnChildInSelectedPetsGridClicked(Event e)
		{
			RxDataGridEvent childEvent = e as RxDataGridEvent;
			// Clicks only clear a slot while the pet selector is visible and the clicked child
			// holds a pet.
			if (childEvent != null && IsPetSelectorVisible())
			{
				int csvRow = PSConverter.AsInt(childEvent.child.GetData());
				if (csvRow != -1)
				{
					ClearSlot(childEvent.child.GetCellIndex());
				}
			}
		}

		protected virtual void OnChildInPetGridClicked(Event e)
		{
			RxDataGridEvent childEvent = e as RxDataGridEvent;
			if (childEvent != null)
			{
				int csvRow = PSConverter.AsInt(childEvent.child.GetData());
				if (csvRow != -1)
				{
					string group = RxGlobalAssets.s_battlePetsCSV.GetColString("group", csvRow);
					AssignOrRemovePet(group, childEvent.child as RxBattlePetIcon);
				}
			}
		}

//		-----------------------------------------------------------------------
//		RxUI3DElement overrides
//		-----------------------------------------------------------------------
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// These are strong listeners, so they are removed in OnRemovedFromStage.
			RxBattlePetsManager.instance.addEventListener("stateReceived", new Action<Event>(this._OnPetStateReceived), false, 0, false);
			RxBattlePetsManager.instance.addEventListener("raidStateReceived", new Action<Event>(this._OnRaidStateReceived), false, 0, false);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// A drag still running when the panel leaves the stage would otherwise keep its
			// listeners on the drag manager.
			RemoveDragListeners();
			RxBattlePetsManager.instance.removeEventListener("stateReceived", new Action<Event>(this._OnPetStateReceived), false);
			RxBattlePetsManager.instance.removeEventListener("raidStateReceived", new Action<Event>(this._OnRaidStateReceived), false);
		}
	}
	
}
