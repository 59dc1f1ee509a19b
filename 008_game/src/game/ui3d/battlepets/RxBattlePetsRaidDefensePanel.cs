using System;
using PlayScript.DynamicRuntime;
using PlayScript;
using _root;
using game.core;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.ui.data;
using game.ui3d.core;
using game.ui3d.controls;
using game.asset;
using game.actor;
using game.battlepets;
using game.messages.battlepets;

namespace game.ui3d.battlepets
{
// Displays the overview of the defense setup for the pets raid system.
public class RxBattlePetsRaidDefensePanel : RxBattlePetsRaidPanelBase {
	
	private RxTextLabel m_titleLabel;
	private RxCurrencyDisplay m_currencyDisplay;
	private RxButton m_doneButton;
	private RxButton m_leaderboardButton;
	
	// Constructor
	public RxBattlePetsRaidDefensePanel()
		: base("pet_raid_defenders", null)
	{
		transformCenter = "center";
	}
	
	protected override void OnSkinPartAdded(string name, RxUI3DElement element)
	{
		if (name == "titleLabel") {
			m_titleLabel = element as RxTextLabel;
			m_titleLabel.SetLocaleId("pet_defender_panel_title", null, false);
		}
		else if (name == "currencyDisplay") {
			m_currencyDisplay = element as RxCurrencyDisplay;
			m_currencyDisplay.SetCurrencyItemName("dragonResource");
			m_currencyDisplay.SetCanPurchase(false);
			m_currencyDisplay.SetHero(RxHeroLocal.FindPlayer());
		}
		else if (name == "doneButton") {
			m_doneButton = element as RxButton;
			m_doneButton.SetLocaleId("label_done");
			// Hide takes a bool, so the button callback is bound to Action<bool> rather than
			// Action.
			m_doneButton.SetCallback(new Action<bool>(Hide));
		}
		else if (name == "leaderboardButton") {
			m_leaderboardButton = element as RxButton;
			m_leaderboardButton.SetCallback(new Action(OnLeaderboardButtonClick));
			// The leaderboard button starts with a counter of zero.
			m_leaderboardButton.SetCounterValue(0);
		}
		else if (name == "petSelectorInfoLabel") {
			RxTextLabel petSelectorInfoLabel = element as RxTextLabel;
			petSelectorInfoLabel.SetLocaleId("battlepets_raid_pet_selector_label_defense", null, false);
		}
		else {
			base.OnSkinPartAdded(name, element);
		}
	}
	
	// Returns the 'context' string to be assigned to the data context of grid slots which are not currently set so that the backgrounds will match the panel.
	public override string GetContext()
	{
		return "defenderMode";
	}
	
	// All UI elements are created and attached
	protected override void OnChildrenCreated(bool success)
	{
		base.OnChildrenCreated(success);
		if (success) {
			UpdatePlayerUI();
		}
	}
	
	// Do initialization for the player's pet slot
	protected override void InitializePlayersBattlePetIcon(RxBattlePetIcon element, int index)
	{
		base.InitializePlayersBattlePetIcon(element, index);
		
		// Assign a custom data context of "defenderMode" so that the defense panel image will be used
		element.SetDataContext("defenderMode");
	}
	
	// When a pet comes in, update any grids we're responsible for
	protected override void OnPetStateReceived()
	{
		UpdatePlayerUI();
	}
	
	// When a raid state comes in, update any UI we're responsible for
	protected override void OnRaidStateReceived()
	{
		UpdatePlayerUI();
	}
	
	// Load up the defenders from the pets manager and update the UI to reflect our current state.
	protected virtual void UpdatePlayerUI()
	{
		if (m_childrenCreated) {
			// Each entry is a pet group or null; its position is the defender slot index.
			Vector<string> defenders = RxBattlePetsManager.instance.GetDefenders();
			
			// We have some data
			if (defenders != null) {
				RxBattlePets_PetState petState = null;
				for (int defenderIndex = 0; defenderIndex < defenders.length; ++defenderIndex) {
					string petGroup = defenders[defenderIndex];
					if (petGroup != null) {
						petState = RxBattlePetsManager.instance.GetPet(petGroup);
					}
					else {
						petState = null;
					}
					// Defender entries past the number of slots shown are skipped.
					if (m_playerSlots != null && defenderIndex < m_playerSlots.length) {
						// -1 marks an empty slot, both for a null group and for a group with no
						// known pet state.
						m_playerSlots[defenderIndex].SetData(petState == null ? (object)(-1) : petState);
					}
				}
			}
			// We don't have any data yet so clear everything
			else if (m_playerSlots != null) {
				// With no defender data yet, every slot shows as empty instead of keeping stale
				// pets.
				foreach (RxBattlePetIcon slot in m_playerSlots) {
					slot.SetData(-1);
				}
			}
		}
	}
	
	// When a pet is removed, we need to remove it from defense
	protected override void ClearSlot(int slot)
	{
		RxBattlePetsManager.instance.ClearDefenderInSlot(slot);
	}
	
	// When slots swap, we need to inform the defense manager
	protected override void SwapSelectedSlots(int slot1, int slot2)
	{
		RxBattlePetsManager.instance.SwapDefendersAt(slot1, slot2);
	}
	
	// Set a particular set to a particular pet
	protected override void SetSlotToPet(int slot, int csvRow)
	{
		// The CSV row is turned into a pet group, because the manager stores defenders by group.
		string petGroup = RxGlobalAssets.s_battlePetsCSV.GetColString("group", csvRow);
		RxBattlePetsManager.instance.SetDefender(slot, petGroup);
	}
	
	// Removes the pet from defense if it is assigned, otherwise assigns it to the first free defender slot.
	protected override void AssignOrRemovePet(string petGroup, RxBattlePetIcon clickedIcon)
	{
		RxBattlePetIcon displayIcon;
		if (RxBattlePetsManager.instance.IsPetSetAsDefender(petGroup)) {
			
			// Clear the pet from the defender list,
			// so we need to find the icon this pet corralated with previously so we can remove it visually.
			int cleared = RxBattlePetsManager.instance.ClearDefender(petGroup);
			if (m_petGrid != null) {
				RxBattlePets_PetState clearedPetState = RxBattlePetsManager.instance.GetPet(petGroup);
				int removedFromIndex = m_petGrid.GetCellIndexForData(clearedPetState);
				if (removedFromIndex != -1) {
					displayIcon = m_petGrid.GetCellForIndex(removedFromIndex) as RxBattlePetIcon;
				}
			}
		}
		else {
			int slot = RxBattlePetsManager.instance.AssignPetToFirstAvailableDefenderSlot(petGroup);
			if (slot != -1) {
				displayIcon = m_playerSlots[slot];
			}
		}
	}
	
	private void OnFeedbackAnimationComplete(RxUI3DElement proxy)
	{
		proxy.removeFromParent();
	}
	
	private void OnLeaderboardButtonClick()
	{
		// The defense panel is recorded as the last panel seen before it hides, so the leaderboard
		// can return to it.
		Rx3DDialogManager.instance.SetLastPanelSeen("battlepets_raid_panel_defense", null);
		Rx3DDialogManager.instance.ShowLeaderboardPanel("pet_raid_medal", "battlepets_raid_panel_defense");
		Hide(true);
	}
}

}
