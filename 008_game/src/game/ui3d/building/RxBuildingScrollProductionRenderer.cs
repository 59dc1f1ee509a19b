using System;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.tween;
using game.building;
using game.inventory;
using engine.localization;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics.utils;

namespace game.ui3d.building
{
	/// <summary>
	/// Skinnable representation of a scroll production cell for the scroll library production view.
	/// </summary>
	public class RxBuildingScrollProductionRenderer : RxXFLElement
	{
		protected RxTextLabel m_descriptionLabel;
		
		protected RxButton m_createButton;
		protected RxButton m_speedUpButton;
		protected RxTextLabel m_speedUpLabel;
		
		protected RxButton m_collectButton;
		protected RxEquipmentSlot m_scrollIcon;
		protected RxTextLabel m_unlocksAtLevelLabel;
		protected RxBitmap m_lockedIcon;
		
		protected RxBitmap m_flareGlow;
		
		private RxScrollLibraryBuilding m_scrollLibraryBuilding;
		
		/// The index of the production slot this view displays.
		protected double m_productionSlotIndex = double.NaN;
		
		private Delegate m_requestProductionFunction;
		private Delegate m_requestSpeedUpFunction;
		
		public RxBuildingScrollProductionRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0):  base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "descriptionLabel")
			{
				m_descriptionLabel = element as RxTextLabel;
			}
			else if (name == "createButton")
			{
				m_createButton = element as RxButton;
				m_createButton.SetCallback(OnCreateButtonClicked);
				m_createButton.SetLocaleId("building_scrollLibrary_create");
				m_createButton.visible = false;
				m_createButton.SetCounterValue(0);
			}
			else if (name == "speedUpButton")
			{
				m_speedUpButton = element as RxButton;
				m_speedUpButton.SetCallback(OnSpeedUpClicked);
				m_speedUpButton.visible = false;
			}
			else if (name == "speedUpLabel")
			{
				m_speedUpLabel = element as RxTextLabel;
				m_speedUpLabel.SetLocaleId("building_scrollLibrary_speedup");
				m_speedUpLabel.visible = false;
			}
			else if (name == "collectButton")
			{
				m_collectButton = element as RxButton;
				m_collectButton.SetCallback(OnCollectClicked);
				m_collectButton.SetLocaleId("building_scrollLibrary_collect");
				m_collectButton.visible = false;
			}
			else if (name == "scrollEquipmentSlot")
			{
				m_scrollIcon = element as RxEquipmentSlot;
				// The flag value is passed through to the equipment slot as it stands.
				m_scrollIcon.ConfigureFlags(16933u);
				m_scrollIcon.SetAutoLayout();
			}
			else if (name == "unlocksAtLevelLabel")
			{
				m_unlocksAtLevelLabel = element as RxTextLabel;
			}
			else if (name == "lockedIcon")
			{
				m_lockedIcon = element as RxBitmap;
			}
			else if (name == "flareGlow")
			{
				m_flareGlow = element as RxBitmap;
			}
			
			// The base runs after the named parts are wired up, and it runs for every name,
			// including the ones handled here.
			base.OnSkinPartAdded(name, element);
		}
		
		/// The scroll library building containing the production slot the data in this
		/// cell represents.
		public virtual void SetScrollLibraryBuilding(RxScrollLibraryBuilding scrollLibraryBuilding)
		{
			m_scrollLibraryBuilding = scrollLibraryBuilding;
			UpdateDisplay();
		}
		
		/// Function that will be called with a production slot index number when the
		/// "create" button of a cell is pressed indicating that production should be requested
		/// from the server for that slot.
		public virtual void SetRequestProductionFunction(Delegate func)
		{
			m_requestProductionFunction = func;
		}
		
		public virtual void SetRequestSpeedUpFunction(Delegate func)
		{
			m_requestSpeedUpFunction = func;
		}
		
		
		public virtual void OnCreateButtonClicked()
		{
			// The slot index is passed as the int the view's function takes. Without a production
			// function set, this call throws.
			m_requestProductionFunction.DynamicInvoke((int)m_productionSlotIndex);
		}
		
		private void OnSpeedUpClicked()
		{
			// The speed-up callback gets this renderer itself rather than the slot index.
			m_requestSpeedUpFunction.DynamicInvoke(this);
		}
		
		private void ShowCannotCollectDialog()
		{
			RxAlert alertDialog = new RxAlert();
			alertDialog.SetTitleId("building_insufficient_storage");
			
			// This assumes a building with id "scrollStorage" exists, since the result is used
			// without a null check.
			RxBuilding storageBuilding = RxBuildingManager.instance.GetBuildingWithId("scrollStorage");
			
			// If it has an unupgraded level, suggest user upgrade their storage
			if (storageBuilding.HasNextUpgradeLevel())
			{
				alertDialog.SetMessageId("building_error_insufficient_scrollStorage");
			
				alertDialog.SetButtonClickCallback(new Action(() => {
					// The storage building is captured by the lambda, so the upgrade dialog opens
					// for it when the button is clicked.
					RxBuildingUpgradeDialog dlg = new RxBuildingUpgradeDialog(storageBuilding, -1, "building_dialog", null);
					dlg.ShowModal();
				}));
			}
			else // No possible upgrades, player needs to free up resources elsewhere
			{
				alertDialog.SetMessageId("building_error_cannotCollect_scrollStorage");
				
				alertDialog.SetButtonClickCallback(new Action(() => {
					Rx3DDialogManager.instance.ShowGamePanel("battlepets_list");
				}));
			}
			
			alertDialog.SetAutoCloseOnButtonClick(true);
			// Only the accept button is shown, and its click runs whichever callback was set
			// above.
			alertDialog.ConfigureButtonVisiblity(true, false, false);
			alertDialog.SetAcceptButtonLabel("button_label_okay");
			
			alertDialog.ShowModal();
		}
		
		private void OnCollectClicked()
		{
			// Ensure that the user has enough room to collect scrolls
			double amountToCollect = m_scrollLibraryBuilding.GetProductionAmountForSlot((int) m_productionSlotIndex);
			
			double scrollLimit = RxBuildingManager.instance.GetResourceLimit(RxScrollLibraryBuilding.s_scrollLibraryItemGenerated);
			double currentScrollAmount = RxBuildingManager.instance.GetCurrentResourceAmount(RxScrollLibraryBuilding.s_scrollLibraryItemGenerated);
			
			// Collecting would go over the limit, so the player is blocked and pointed to storage.
			// For example, 90 held plus 20 to collect against a limit of 100 is refused, while
			// exactly 100 is allowed.
			if (currentScrollAmount + amountToCollect > scrollLimit)
			{
				ShowCannotCollectDialog();
				
				return;
			}
			
			m_scrollLibraryBuilding.Collect();
			
			PlayDidCollectAnimation();
		}
		
		public virtual void PlayDidCollectAnimation()
		{
			// The amount is read again here, after Collect, so the floating text shows whatever
			// the slot reports at this point.
			double amountToCollect = m_scrollLibraryBuilding.GetProductionAmountForSlot((int) m_productionSlotIndex);
			
			// Scrolls collected floating text 
			if (m_scrollIcon != null)
			{
				RxBuildingFullFloatingTextTooltip tooltip = new RxBuildingFullFloatingTextTooltip(3, "building_dialog", "scrollsCollectedText", false);
				tooltip.includeInBounds = false;
				tooltip.SetTextLocaleId("building_scrollsProducedFloatingTextTooltip", _root.Array_fn.Array(new double[]{amountToCollect}));
				tooltip.AnchorToUIElement(m_scrollIcon);
				tooltip.Show();
				
				m_scrollIcon.PlayItemCollectedAnimation();
			}
			
			if (m_flareGlow != null)
			{
				// Script driven animation for flare glow giving the effect of it spinning and fading out 
				Timeline anim = new Timeline();
				_root.Array tweens = _root.Array_fn.Array();
				// Zero-duration from-tweens set the start values instantly, before each 0.3 second
				// tween runs.
				tweens.push(Tween.from(m_flareGlow, 0, _root.Object_fn.Object(new string[]{"alpha"}, new object[]{100})));	// start visible
				tweens.push(Tween.to(m_flareGlow, 0.3, _root.Object_fn.Object(new string[]{"alpha"}, new object[]{0})));	// fade out
				tweens.push(Tween.from(m_flareGlow, 0, _root.Object_fn.Object(new string[]{"rotation", "scale", "transformOrigin"}, new object[]{0, 1, "50%50%"})));	// start scale and rotation from 0
				tweens.push(Tween.to(m_flareGlow, 0.3, _root.Object_fn.Object(new string[]{"rotation", "scale", "transformOrigin"}, new object[]{30, 4, "50%50%"})));	// tween to full size and continue spinning
				anim.appendMultiple(tweens);
				
				anim.play();
			}
		}
		
		/// Sets the index of the slot this view represents.
		override public void SetData(object value)
		{
			_data = value;
			
			// The index is converted as an int and stored as a double, which clears the NaN
			// sentinel.
			m_productionSlotIndex = PSConverter.AsInt(_data);

			UpdateDisplay();
		}
		
		/// Update the cell's displayed state based on the state of its scroll library building.
		public virtual void UpdateDisplay()
		{
			// This is a no-op until children exist. SetData and SetScrollLibraryBuilding may call
			// it earlier.
			if (m_childrenCreated)
			{
				// Any earlier darkening is cleared first, so a cell that has since unlocked does
				// not stay dark.
				RemoveAllColorMatrices();
				
				if (m_scrollLibraryBuilding != null)
				{
					// Cell indexes start at 0, so cell N unlocks at level N+1. At level 2, cells 0
					// and 1 are open and cell 2 is locked.
					bool locked = GetCellIndex() >= m_scrollLibraryBuilding.GetLevel();
					// A pending production request counts as producing, which keeps the create
					// button disabled until the server answers.
					bool inProductionState = !double.IsNaN(m_scrollLibraryBuilding.GetScrollLibraryState().lastProductionStartTime) || m_scrollLibraryBuilding.GetWaitingForProductionRequestResponse();
	
					// Locked state display
					if (m_unlocksAtLevelLabel != null)
					{
						m_unlocksAtLevelLabel.visible = locked;
					}
					
					if (m_lockedIcon != null)
					{
						m_lockedIcon.visible = locked;
					}
					
					// Show collect button only when this slot is currently producing and the specified amount is ready
					if (m_scrollLibraryBuilding.IsReadyToCollect())
					{
						m_createButton.visible = false; // hide the create button
						m_speedUpButton.visible = false;
						
						if (m_speedUpLabel != null)
						{
							m_speedUpLabel.visible = false;
						}
						
						bool mightBeCurrentlyProducing = (m_scrollLibraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing == m_productionSlotIndex);
						
						m_collectButton.visible = mightBeCurrentlyProducing;
						
						// Text shows busy if another slot's scrolls are waiting to be collected
						m_descriptionLabel.SetLocaleId(mightBeCurrentlyProducing ? "building_scrollLibrarySlotReady" : "building_scrollLibrarySlotBusy");
					}
					// Otherwise, show the time remaining for the currently producing slot
					else if (inProductionState && m_scrollLibraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing == m_productionSlotIndex)
					{
						m_createButton.visible = false;
						m_collectButton.visible = false;
						
						// ensure speedup button not shown while a speedup request to the server is ongoing
						bool showSpeedupButton = ((m_scrollLibraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing == m_productionSlotIndex) && !m_scrollLibraryBuilding.GetWaitingForProductionSpeedUpRequestResponse());
						
						// Only show speedup button if the slot being speed up is the one being produced
						m_speedUpButton.visible = showSpeedupButton;
						// The offer is priced even when the button is hidden, so it is already
						// correct when the button reappears.
						m_speedUpButton.SetPriceValueToOffer(m_scrollLibraryBuilding.GetProductionSpeedUpOfferForSlot((int) m_productionSlotIndex));
						
						// The remaining time is in milliseconds and is shown as whole seconds.
						m_descriptionLabel.SetLocaleId("building_scrollCompletionDate", _root.Array_fn.Array(new string[]{RxLocalizedDate.SecondsFormattedWithPreset((int)(m_scrollLibraryBuilding.GetProductionTimeRemaining() / 1000))}));
						
						// Optional speedup label
						if (m_speedUpLabel != null)
						{
							m_speedUpLabel.visible = showSpeedupButton;
						}
					}
					// Otherwise, show create button and amount to be produced for this slot
					else
					{
						m_createButton.visible = true;
						m_speedUpButton.visible = false;
						
						if (m_speedUpLabel != null)
						{
							m_speedUpLabel.visible = false;
						}
						
						m_collectButton.visible = false;
						
						double timePerScrollInSeconds = m_scrollLibraryBuilding.GetProductionTimeForSlotInMillis((int) m_productionSlotIndex) / 1000;
						double productionAmount = m_scrollLibraryBuilding.GetProductionAmountForSlot((int) m_productionSlotIndex);
						m_descriptionLabel.SetLocaleId("building_scrollsProduced", _root.Array_fn.Array(new object[]{productionAmount, RxLocalizedDate.SecondsFormattedWithPreset((int) timePerScrollInSeconds, 10)}));
					
						// Another slot producing leaves create visible but disabled, and the
						// tooltip below then explains why.
						m_createButton.enabled = !inProductionState;
					}
					
					// Make sure to display upon collect that this slot has number of scrolls to be produced in it
					if (m_scrollIcon != null)
					{
						RxItemRecord itemRecord = RxItemRecord.CreateFromObject(RxScrollLibraryBuilding.s_scrollLibraryItemGenerated);
						// The product amount is truncated to uint for the icon's quantity.
						itemRecord.SetQuantity((uint) m_scrollLibraryBuilding.GetProductionAmountForSlot((int) m_productionSlotIndex));
						
						m_scrollIcon.SetHasPreviewInfo(false);
						m_scrollIcon.SetData(itemRecord);
						m_scrollIcon.SetTryToUsePreviewItemForTooltip(true);
					}
					
					// If can't click create button, tooltip explains how this slot fills up
					if (!m_createButton.enabled)
					{
						// Tooltips are chosen after the enabled state is settled. The final
						// argument turns on click-to-show only when the launch flag is set.
						m_createButton.SetTooltip("building_tooltip_scrollLibraryCantCreate", "bottom", null, null, null, null, 11, 0, (uint) (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1 : 0));
					}
					else
					{
						m_createButton.SetTooltip("building_tooltip_scrollLibraryCreate", "bottom", null, null, null, null, 11, 0, (uint) (RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1 : 0));
					}
					
					// The locked state is applied last and overrides the button visibility set by
					// the branches above.
					if (locked)
					{
						// Make whole cell darkened since it's locked
						AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
						
						// Hide everything that isn't the lock display
						m_createButton.visible = false;
						
						m_speedUpButton.visible = false;
						
						if (m_speedUpLabel != null)
						{
							m_speedUpLabel.visible = false;
						}
						
						m_collectButton.visible = false;
						
						// Show unlocks at level X
						if (m_unlocksAtLevelLabel != null)
						{
							m_unlocksAtLevelLabel.SetLocaleId("building_label_unlocksAtLibraryLevel", _root.Array_fn.Array(new object[]{m_scrollLibraryBuilding.GetBuildingTitleLocaleId(), GetCellIndex() + 1}));
						}
					}
				}
				
				InvalidateDisplayState();
			}
		}
	}
}
