/*
 * Drives the attacker side of the battle-pet raid screen: it lays out the player's attacking team,
 * finds or rerolls an opponent, shows that opponent's defenders and the possible rewards, and
 * starts the raid mission. OnSkinPartAdded stores and sets up each named element as the skin
 * builds. OnChildrenCreated then fills the team, buttons and attack price and renders any cached
 * match. OnAddedToStage subscribes to match-data, energy and mission-result events, which refresh
 * the view; the attack button sends mission operation 4, and a successful result changes map.
 * While energy is not full, is short or an attacker is on cooldown, the panel stays in the UI
 * update queue so Update keeps the timer and buttons current.
 */
using System;
using PlayScript;
using _root;
using flash.events;
using flash.utils;
using game.actor;
using game.asset;
using game.battlepets;
using game.building;
using game.core;
using game.managers;
using game.mission;
using game.network;
using game.scene;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.social;
using game.ui3d.store;
using game.messages.store;
using game.messages.battlepets;
using game.messages.telemetry;
using engine.core;
using engine.social;
using game.messages.petraiding;
using PlayScript.DynamicRuntime;
using engine.localization;

namespace game.ui3d.battlepets
{
	/// <summary>
	/// Attacker-mode specialisation of the raid panel base; player slots, the pet selector, the pet
	/// grid and the children-created flag come from the base class.
	/// </summary>
	public class RxBattlePetsRaidPanel : RxBattlePetsRaidPanelBase
	{
		public RxBattlePetsRaidPanel() : base("pet_raid_attackers", null)
		{
			// Sized to the raid team size so each "opponentDragonN" skin part can be stored by
			// index; entries stay null until their skin part arrives.
			m_opponentSlots = new Vector<RxBattlePetIcon>((uint)RxBattlePetsManager.RAID_TEAM_SIZE, false);
			m_maxPetRaidEnergy = -1;
			m_energyPerInterval = 1;
			this.transformCenter = "center";
			// If the item CSV has no mapping, the cap stays -1, so AtMaxEnergy reports true for
			// any energy of zero or more.
			m_maxPetRaidEnergy = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", "petRaidEnergy", -1);
			// Only used as the first parameter of the raid energy countdown text.
			m_energyPerInterval = RxServerVars.instance.GetServerVars().petRaidEnergyEarnedPerInterval;
		}
		
		/// <summary>
		/// Routes each skin part by name into its field and applies one-time setup such as locale
		/// ids, callbacks and currency types; unrecognised names are offered to the opponent-slot
		/// parser first and then to the base class.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if ((name) == ("attackButton"))
			{
				m_attackButton = element as RxButton;
				m_attackButton.SetLocaleId("pet_start_raid_label", null);
				m_attackButton.SetCallback(new Action(this.OnAttackButtonClicked), null);
			}
			else if ((name) == ("findMatchButton"))
			{
				m_findMatchButton = element as RxButton;
				m_findMatchButton.SetLocaleId("pet_find_match_button_label", null);
				m_findMatchButton.SetCallback(new Action(this.OnFindMatchButtonClicked), null);
			}
			else if ((name) == ("titleLabel"))
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.SetLocaleId("pet_attacker_panel_title", null, false);
			}
			else if ((name) == ("raidEnergyTimerLabel"))
			{
				m_raidEnergyTimerLabel = element as RxTextLabel;
				// Stays hidden and empty until UpdateRaidEnergyTimer first fills it.
				m_raidEnergyTimerLabel.text = string.Empty;
				m_raidEnergyTimerLabel.visible = false;
			}
			else if ((name) == ("findMatchDisabledLabel"))
			{
				m_findMatchDisabledLabel = element as RxTextLabel;
				// Hidden here; UpdateOpponentMatchView shows it when there is not enough raid
				// energy.
				m_findMatchDisabledLabel.SetLocaleId("find_match_disabled_not_enough_raid_energy", null, false);
				m_findMatchDisabledLabel.visible = false;
			}
			else if ((name) == ("petSelectorInfoLabel"))
			{
				RxTextLabel inSelectorLabel = element as RxTextLabel;
				inSelectorLabel.SetLocaleId("battlepets_raid_pet_selector_label", null, false);
			}
			else if ((name) == ("opponentView"))
			{
				m_opponentView = element;
				// Hidden until a match in state 1 is rendered.
				m_opponentView.visible = false;
			}
			else if ((name) == ("opponentHeaderLabel"))
			{
				m_opponentHeaderLabel = element as RxTextLabel;
				m_opponentHeaderLabel.SetLocaleId("battlepets_raid_enemy_defenders_label", null, false);
			}
			else if ((name) == ("opponentIcon"))
			{
				m_opponentIcon = element as RxBitmap;
			}
			else if ((name) == ("opponentNameField"))
			{
				m_opponentNameField = element as RxTextLabel;
			}
			else if ((name) == ("opponentCurrencyDisplay"))
			{
				m_opponentCurrencyDisplay = element as RxCurrencyDisplay;
				m_opponentCurrencyDisplay.SetCurrencyItemName("petRaidMedals");
				m_opponentCurrencyDisplay.SetCanPurchase(false);
				m_opponentCurrencyDisplay.isOpponentCurrency = true;
			}
			else if ((name) == ("newMatchButton"))
			{
				m_findNewMatchButton = element as RxButton;
				m_findNewMatchButton.SetCallback(new Action(this.OnFindNewMatchButtonClicked), null);
				// Hidden until a match in state 1 exists, when it replaces the find-match button.
				m_findNewMatchButton.visible = false;
				m_findNewMatchButton.SetLocaleId("battlepets_raid_find_new_match_button_label", null);
			}
			else if ((name) == ("setupButton"))
			{
				m_setupButton = element as RxButton;
				m_setupButton.SetCallback(new Action(this.OnSetupButtonClicked), null);
			}
			else if ((name) == ("currencyDisplay"))
			{
				m_currencyDisplay = element as RxCurrencyDisplay;
				m_currencyDisplay.SetCurrencyItemName("dragonResource");
				m_currencyDisplay.SetCanPurchase(false);
				m_currencyDisplay.SetHero(RxHeroLocal.FindPlayer());
			}
			else if ((name) == ("raidEnergyDisplay"))
			{
				m_raidEnergyDisplay = element as RxCurrencyDisplay;
				m_raidEnergyDisplay.SetCurrencyItemName("petRaidEnergy");
				// The raid energy display is the only currency display on this panel that allows
				// purchasing.
				m_raidEnergyDisplay.SetCanPurchase(true);
				m_raidEnergyDisplay.SetHero(RxHeroLocal.FindPlayer());
			}
			else if ((name) == ("raidEnergyArrow"))
			{
				m_raidEnergyArrow = element as RxBitmap;
				m_raidEnergyArrow.visible = false;
			}
			else if ((name) == ("attackerHeaderLabel"))
			{
				m_attackerHeaderLabel = element as RxTextLabel;
				m_attackerHeaderLabel.SetLocaleId("battlepets_raid_attackers_label", null, false);
			}
			else if ((name) == ("rewardCurrencyDisplay1"))
			{
				m_rewardCurrencyDisplay1 = element as RxCurrencyDisplay;
				m_rewardCurrencyDisplay1.SetCurrencyItemName("buildingResourceA");
				m_rewardCurrencyDisplay1.SetCanPurchase(false);
				m_rewardCurrencyDisplay1.isOpponentCurrency = true;
			}
			else if ((name) == ("rewardCurrencyDisplay2"))
			{
				m_rewardCurrencyDisplay2 = element as RxCurrencyDisplay;
				m_rewardCurrencyDisplay2.SetCurrencyItemName("buildingResourceB");
				m_rewardCurrencyDisplay2.SetCanPurchase(false);
				m_rewardCurrencyDisplay2.isOpponentCurrency = true;
			}
			else if ((name) == ("rewardCurrencyDisplay3"))
			{
				m_rewardCurrencyDisplay3 = element as RxCurrencyDisplay;
				m_rewardCurrencyDisplay3.SetCurrencyItemName("buildingResourceC");
				m_rewardCurrencyDisplay3.SetCanPurchase(false);
				m_rewardCurrencyDisplay3.isOpponentCurrency = true;
			}
			else if ((name) == ("rewardCurrencyDisplay4"))
			{
				m_rewardCurrencyDisplay4 = element as RxCurrencyDisplay;
				m_rewardCurrencyDisplay4.SetCurrencyItemName("dragonResource");
				m_rewardCurrencyDisplay4.SetCanPurchase(false);
				m_rewardCurrencyDisplay4.isOpponentCurrency = true;
			}
			else if ((name) == ("rewardCurrencyDisplay5"))
			{
				m_rewardCurrencyDisplay5 = element as RxCurrencyDisplay;
				m_rewardCurrencyDisplay5.SetCurrencyItemName("petRaidMedals");
				m_rewardCurrencyDisplay5.SetCanPurchase(false);
				m_rewardCurrencyDisplay5.isOpponentCurrency = true;
			}
			else if ((name) == ("defeatCurrencyDisplay"))
			{
				m_defeatCurrencyDisplay = element as RxCurrencyDisplay;
				m_defeatCurrencyDisplay.SetCurrencyItemName("petRaidMedals");
				m_defeatCurrencyDisplay.SetCanPurchase(false);
				// Shows the medals exchanged if the defender wins, formatted as a negative number.
				m_defeatCurrencyDisplay.SetTextFormatId("label_negative_number");
				m_defeatCurrencyDisplay.isOpponentCurrency = true;
			}
			else if ((name) == ("leaderboardButton"))
			{
				m_leaderboardButton = element as RxButton;
				m_leaderboardButton.SetCallback(new Action(this.OnLeaderboardButtonClick), null);
				m_leaderboardButton.SetCounterValue(0, true);
			}
			else if ((name) == ("playerPortrait"))
			{
				m_playerPortrait = element as RxPartyPortrait;
				m_playerPortrait.SetHealthBarVisible(false);
				m_playerPortrait.mouseEnabled = false;
				// The portrait itself ignores the mouse while its children still receive mouse
				// events.
				m_playerPortrait.mouseChildren = true;
			}
			else if ((name) == ("vsLabel"))
			{
				m_vsLabel = element as RxTextLabel;
				m_vsLabel.SetLocaleId("arena_vs_label", null, false);
			}
			else if ((name) == ("labelPlayerFrontRow") || (name) == ("labelOpponentFrontRow"))
			{
				RxTextLabel label = element as RxTextLabel;
				if (label != null)
				{
					label.SetLocaleId("battlepets_raid_front_row", null, false);
				}
			}
			else if ((name) == ("labelPlayerBackRow") || (name) == ("labelOpponentBackRow"))
			{
				RxTextLabel label = element as RxTextLabel;
				if (label != null)
				{
					label.SetLocaleId("battlepets_raid_back_row", null, false);
				}
			}
			else if ((name) == ("victoryRewardsLabel"))
			{
				m_victoryRewardsLabel = element as RxTextLabel;
				m_victoryRewardsLabel.SetLocaleId("battlepets_raid_victoryRewardsLabel", null, false);
			}
			else if ((name) == ("defeatRewardsLabel"))
			{
				m_defeatRewardsLabel = element as RxTextLabel;
				m_defeatRewardsLabel.SetLocaleId("battlepets_raid_defeatRewardsLabel", null, false);
			}
			else
			{
				// Names starting with "opponentDragon" are consumed here and never reach the base
				// class.
				if (CheckForOpponentBattlePetIconSkinPart(name, element as RxBattlePetIcon, "opponentDragon", m_opponentSlots))
				{
					return;
				}
				base.OnSkinPartAdded(name, element);
			}
		}

		/// <summary>
		/// Parses a 1-based number after the prefix and stores the icon at that 0-based index.
		/// Example: "opponentDragon2" gives suffix "2", index 1, so vec[1] is set and true
		/// returned. "opponentDragon0" gives index -1 and is rejected, as is a number past the
		/// vector length or a name equal to the prefix with no suffix. Accepted icons are set up as
		/// non-draggable and empty (-1).
		/// </summary>
		protected virtual bool CheckForOpponentBattlePetIconSkinPart(string name, RxBattlePetIcon element, string elementPrefix, Vector<RxBattlePetIcon> vec)
		{
			// An index of zero means the name begins with the prefix.
			if (_root.String.indexOf(name, elementPrefix, 0.0) == 0.0)
			{
				string numStr = _root.String.substr(name, _root.String.get_length(elementPrefix), int.MaxValue);
				if (numStr != null && _root.String.get_length(numStr) > 0)
				{
					int index = PSConverter.ToInt(numStr) - 1;
					if (index >= 0 && index < vec.length)
					{
						vec[index] = element;
						element.SetApplyMouseDownFilters(false);
						element.SetDragEnabled(false, false);
						element.SetCellIndex(index);
						element.SetData(-1);
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Gives player icons the same "attackerMode" context that GetContext returns.
		/// </summary>
		protected override void InitializePlayersBattlePetIcon(RxBattlePetIcon element, int index)
		{
			base.InitializePlayersBattlePetIcon(element, index);
			element.SetDataContext("attackerMode");
		}
		
		/// <summary>
		/// Runs once the skin exists, so every field set in OnSkinPartAdded is available before the
		/// UI is refreshed.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (m_playerPortrait != null)
				{
					m_playerPortrait.SetFriend(RxSocial.instance.GetLocalFriend());
					m_playerPortrait.SetCurrencyItemName("petRaidMedals");
				}
				
				UpdatePlayerUI();
				UpdateEnabledButtonStates();
				
				SetAttackButtonPrice();
				
				// Pricing fails while the mission schedule has no cost for the raid yet; listening
				// for schedule updates lets it be retried later.
				if (!m_attackButtonPriced)
				{
					RxMissionManager.instance.addEventListener("scheduleUpdate", new Action<RxMissionEvent>(this.OnMissionScheduleUpdate), false, 0, false);
				}
				
				// The handler ignores its event argument, so null just renders whatever match the
				// manager already holds.
				OnMatchDataReceived(null);
			}
		}
		
		/// <summary>
		/// Retries pricing on each schedule update and unsubscribes after the first success, so the
		/// listener lives only until the button is priced.
		/// </summary>
		private void OnMissionScheduleUpdate(RxMissionEvent e)
		{
			if (!m_attackButtonPriced)
			{
				SetAttackButtonPrice();
			}
			
			if (m_attackButtonPriced)
			{
				RxMissionManager.instance.removeEventListener("scheduleUpdate", new Action<RxMissionEvent>(this.OnMissionScheduleUpdate), false);
			}
		}
		
		/// <summary>
		/// Shows the quantity of the first cost record of the scheduled "pet_raid" mission on the
		/// attack button with the raid energy icon; e.g. a first record of quantity 3 shows 3.
		/// Every early return leaves m_attackButtonPriced false so a later call can try again, and
		/// once it is true the method does nothing.
		/// </summary>
		private void SetAttackButtonPrice()
		{
			if (m_attackButtonPriced)
			{
				return;
			}
			
			if (m_attackButton == null)
			{
				return;
			}
			
			string missionType = "pet_raid";
			
			Vector<RxItemRecord> cost = RxMissionManager.instance.GetPlayCostForScheduledMission(missionType, false);
			
			if (cost == null || cost.length < 1)
			{
				return;
			}
			
			RxItemRecord itemRecord = cost[0];
			if (itemRecord == null)
			{
				return;
			}
			
			int price = 0;
			price =(int)itemRecord.GetQuantity();
			
			m_attackButton.SetPriceValue(price, 5, true, RxItemPackageAsset.GetInventoryImageUrl("petRaidEnergy", false, 3, false), false, true);
			
			m_attackButtonPriced = true;
		}
		
		
		public override string GetContext()
		{
			return "attackerMode";
		}

		/// <summary>
		/// Team and raid-state changes both affect slot contents and whether the attack button can
		/// be used.
		/// </summary>
		protected override void OnPetStateReceived()
		{
			UpdatePlayerUI();
			UpdateEnabledButtonStates();
		}
		
		protected override void OnRaidStateReceived()
		{
			UpdatePlayerUI();
			UpdateEnabledButtonStates();
		}
		
		/// <summary>
		/// With no match or a match in state 0 it tries to buy a new match; otherwise the existing
		/// match is simply re-rendered without spending anything.
		/// </summary>
		private void OnFindMatchButtonClicked()
		{
			RxPetRaiding_MatchData matchData = RxBattlePetsManager.instance.GetCurrentRaidMatch();
			if (matchData == null || matchData.matchState == 0)
			{
				// Storage is checked before affordability, so a reroll cost above the storage
				// limit shows the storage dialog even when the player holds enough.
				if (!HasEnoughResourceStorageToPurchaseNewMatch(RxBuildingManager.instance.GetResourceLimits()))
				{
					ShowInsufficientStorageDialog();
				}
				else if (CanAffordNewMatch())
				{
					RequestMatchData();
				}
				else
				{
					ShowPurchaseResourcesDialog();
				}
			}
			else
			{
				OnMatchDataReceived(null);
			}
		}
		
		/// <summary>
		/// Same checks as finding a match but without the existing-match shortcut, so it requests a
		/// replacement even while a match is active.
		/// </summary>
		private void OnFindNewMatchButtonClicked()
		{
			if (!HasEnoughResourceStorageToPurchaseNewMatch(RxBuildingManager.instance.GetResourceLimits()))
			{
				ShowInsufficientStorageDialog();
			}
			else if (CanAffordNewMatch())
			{
				RequestMatchData();
			}
			else
			{
				ShowPurchaseResourcesDialog();
			}
		}
		
		/// <summary>
		/// Disables both match buttons to block repeat requests; UpdateOpponentMatchView enables
		/// them again when it renders the outcome.
		/// </summary>
		private void RequestMatchData()
		{
			if (m_findMatchButton != null)
			{
				m_findMatchButton.enabled = false;
			}
			
			if (m_findNewMatchButton != null)
			{
				m_findNewMatchButton.enabled = false;
			}
			
			RxBattlePetsManager.instance.RequestPetRaidMatch();
		}		

		/// <summary>
		/// Starting a raid needs a party of exactly one and a local friend record; otherwise the
		/// player is asked to leave the party first. Clicks are ignored while that question is
		/// open.
		/// </summary>
		private void OnAttackButtonClicked()
		{
			if (m_askingLeaveParty)
			{
				return;
			}
			
			RxHeroLocal heroLocal = RxHeroLocal.FindPlayer();
			if (heroLocal == null)
			{
				return;
			}
			
			int numPartyMembers = RxPartyManager.instance.GetNumPartyMembers();
			RxFriend friend = RxSocial.instance.GetLocalFriend();

			if (numPartyMembers == 1 && friend != null)
			{
				string missionType = "pet_raid";
				string altPlayCostItemName = "pet_raid";

				if (PSConverter.ToBoolean(altPlayCostItemName) && _root.String.get_length(altPlayCostItemName) > 0)
				{
					Vector<RxItemRecord> cost = RxMissionManager.instance.GetPlayCostForScheduledMission(altPlayCostItemName, false);
					
					int missionSlot = RxMissionManager.instance.GetSlotForMission(missionType);
					
					// A slot of -1 means the raid mission is not currently scheduled, so an error
					// dialog is shown and nothing is sent.
					if (missionSlot == -1)
					{
						Rx3DDialogManager.ShowErrorDialogForMissionResult(4, 3, missionType);
						RxLog.Error("Bounty play button clicked but mission is not available.", ((missionType != null && _root.String.get_length(missionType) != 0) ? missionType : "null"));
					}
					else if (RxPurchaseManager3D.CheckPurchaseRequirementsForItems(cost, null, null))
					{
						// The busy indicator and disabled button remain until
						// OnMissionResultReceived handles the operation result.
						this.ToggleBusyIndicator(true, "bounty_busy_indicator_label", Array_fn.Array(new string[]{RxMissionManager.GetTitleForMission(missionType)}));
						
						if (m_attackButton != null)
						{
							m_attackButton.enabled = false;
						}
						
						// Operation code 4 is the same code OnMissionResultReceived filters on.
						RxMissionManager.SendMissionOperationRequest(4, missionSlot, null);
					}
				}
			}
			else
			{
				// Accept and cancel buttons; setting m_askingLeaveParty blocks further attack
				// clicks until OnLeaveDialogButtonClicked runs.
				RxAlert alert = new RxAlert(1, null, null);
				alert.SetTitleId("dialog_petraid_leave_party_title", null);
				alert.SetMessageId("dialog_petraid_leave_party_message", null, false, null);
				alert.ConfigureButtonVisiblity(true, true, false, false, 1);
				alert.SetButtonClickCallback(new Action<RxAlert, int>(this.OnLeaveDialogButtonClicked));
				alert.Show(false, 11, false, -1);
				m_askingLeaveParty = true;
			}
		}
		
		/// <summary>
		/// Uses the same scheduled play cost as the attack button price, so the displayed price and
		/// this check agree.
		/// </summary>
		protected virtual bool HasEnoughEnergyToAttack()
		{
			string missionType = "pet_raid";
			Vector<RxItemRecord> cost = RxMissionManager.instance.GetPlayCostForScheduledMission(missionType, false);

			return RxPurchaseManager3D.CheckPurchaseRequirementsForItems(cost, null, null);
		}
		
		protected virtual void ShowPlayCostDialog(Vector<RxItemRecord> playCostArray)
		{
			RxPurchaseManager3D.ShowBuyBountyCostItemDialog(playCostArray);
		}
		
		/// <summary>
		/// Only results of operation 4 are handled. Results 0 and 8 both count as success: the
		/// match is accepted and a map change requested, provided a map exists and the party size
		/// fits it. Any other result shows an error, and the busy indicator is cleared in every
		/// case.
		/// </summary>
		private void OnMissionResultReceived(RxMissionEvent @event)
		{
			if (@event.operation == 4)
			{
				if (@event.result == 0 || @event.result == 8)
				{
					string newMapName = RxMissionManager.GetMapNameForMission(@event.missionId, null);
					if (newMapName != null && RxProgressionManager.CheckPartySizeForMap(newMapName, true))
					{
						RxBattlePetsManager.instance.AcceptMatch();
						RxSimulation.RequestMapChange(newMapName, -1, 60000);
						// Once set, CanStartMatch keeps the attack button disabled; nothing in
						// this class resets it.
						m_requestedMapChanged = true;
					}
				}
				else
				{
					Rx3DDialogManager.ShowErrorDialogForMissionResult(@event.operation, @event.result, @event.missionId);
				}
				
				this.ToggleBusyIndicator(false, null, null);
			}
		}
		
		/// <summary>
		/// Records the busy state, starts or stops the indicator when one exists, and disables the
		/// close button while busy.
		/// </summary>
		private void ToggleBusyIndicator(bool value, string label = null, _root.Array localParams = null)
		{
			m_busy = value;
			if (m_busyIndicator != null)
			{
				if (value)
				{
					m_busyIndicator.Start();
					m_busyIndicator.SetLabelId(label, null);
				}
				else
				{
					m_busyIndicator.Stop();
				}
			}
			
			if (m_closeButton != null)
			{
				m_closeButton.enabled = !value;
			}
		}
		
		/// <summary>
		/// Button 0 leaves the party and turns the same alert into a busy "leaving" message instead
		/// of closing it; any other button closes it. The flag is cleared in both cases.
		/// </summary>
		private void OnLeaveDialogButtonClicked(RxAlert dialog, int buttonIndex)
		{
			if (buttonIndex == 0)
			{
				RxPartyManager.instance.LeaveParty(true);
				dialog.height = dialog.height;
				dialog.SetMessageId("dialog_leave_party_leaving", null, false, null);
				dialog.ToggleBusyIndicator(true, null, null);
			}
			else
			{
				dialog.Hide(false);
			}
			
			m_askingLeaveParty = false;
		}
		
		/// <summary>
		/// Renders the match area. A match in state 1 shows the opponent, their medals, the reroll
		/// button and defender icons; any other state shows the find-match button priced and
		/// enabled by energy and clears the defender icons. Reward displays are then filled from
		/// the manager's current match. Before children exist, the whole call is deferred.
		/// </summary>
		protected virtual void UpdateOpponentMatchView()
		{
			if (m_childrenCreated)
			{
				int i = 0;

				// Update the match UI
				if (m_currentMatchData != null && m_currentMatchData.matchState == 1)
				{
					if (m_opponentView != null)
					{
						m_opponentView.visible = true;
					}
					
					if (m_opponentNameField != null && m_opponentIcon != null && m_currentMatchData.matchState != 0)
					{
						// NPC opponents carry their own name and icon; player opponents are looked
						// up by key, and if that lookup returns null the fields keep their
						// previous content.
						if (m_currentMatchData.opponentIsNPC)
						{
							m_opponentNameField.SetText(m_currentMatchData.opponentName);
							m_opponentIcon.SetUrl(m_currentMatchData.opponentIcon, false);
						}
						else if (PSConverter.ToBoolean(m_currentMatchData.opponentGukey) && _root.String.get_length(m_currentMatchData.opponentGukey) > 0)
						{
							RxFriend friend = RxBattlePetsManager.instance.GetOpponentFriendDataByGukey(m_currentMatchData.opponentGukey);
							if (friend != null)
							{
								m_opponentIcon.SetUrlToFriendPortrait(friend);
								m_opponentNameField.SetText(friend.GetUILabel(true));
							}
						}
					}
					
					if (m_opponentCurrencyDisplay != null)
					{
						m_opponentCurrencyDisplay.amount = m_currentMatchData.opponentMedals;
					}
					
					if (m_findMatchButton != null)
					{
						m_findMatchButton.visible = false;
					}
					
					if (m_findNewMatchButton != null)
					{
						m_findNewMatchButton.visible = true;
						RxStore_CurrencyInfo currencyInfo = RxBattlePetsManager.instance.GetRaidRerollCost();
						
						if (currencyInfo != null)
						{
							// A reroll paid in an item shows that item's icon; otherwise the price
							// is shown without one.
							if (currencyInfo.currencyItem != null && currencyInfo.currencyItem != string.Empty)
							{
								m_findNewMatchButton.SetPriceValue((int)currencyInfo.price, (int)currencyInfo.currency, true, RxItemPackageAsset.GetInventoryImageUrl(currencyInfo.currencyItem, false, 3, false), true, true);
							}
							else
							{
								m_findNewMatchButton.SetPriceValue((int)currencyInfo.price, (int)currencyInfo.currency, false, null, false, true);
							}
						}
						
						m_findNewMatchButton.enabled = true;
					}
					
					if (m_opponentSlots != null)
					{
						// Set up pet icons
						for (i = 0; (uint)(i) < m_opponentSlots.length; ++i)
						{
							RxPetRaiding_OpponentPetInfo petInfo = i < m_currentMatchData.opponentPets.length ? m_currentMatchData.opponentPets[i] : null;
							int petInfoSlot = petInfo != null ? petInfo.slot : i;
							
							if (petInfo != null && petInfo.id != null && _root.String.get_length(petInfo.id) > 0)
							{
								if ((uint)(petInfoSlot) < m_opponentSlots.length)
								{
									// The icon's data is the pet's row number in the battle pets
									// CSV, looked up from the pet id.
									int PetCSVRow = RxGlobalAssets.s_battlePetsCSV.GetRowNumberFromFirstColumnMapping(petInfo.id);
									if (m_opponentSlots != null && petInfoSlot >= 0 && petInfoSlot < m_opponentSlots.length)
									{
										m_opponentSlots[petInfoSlot].SetData(PetCSVRow);
									}
								}
							}
							else
							{
								m_opponentSlots[petInfoSlot].SetData(-1);
							}
						}
					}
				}
				else
				{
					if (m_opponentView != null)
					{
						m_opponentView.visible = false;
					}

					if (m_findMatchButton != null)
					{
						m_findMatchButton.visible = true;
						RxStore_CurrencyInfo currencyInfo = RxBattlePetsManager.instance.GetRaidRerollCost();
						
						if (currencyInfo != null)
						{
							if (currencyInfo.currencyItem != null && currencyInfo.currencyItem != string.Empty)
							{
								m_findMatchButton.SetPriceValue((int)currencyInfo.price, (int)currencyInfo.currency, true, RxItemPackageAsset.GetInventoryImageUrl(currencyInfo.currencyItem, false, 3, false), true, true);
							}
							else
							{
								m_findMatchButton.SetPriceValue((int)currencyInfo.price, (int)currencyInfo.currency, false, null, false, true);
							}
						}
						
						// A counter of 1 marks the button when the reroll cost is affordable.
						if (CanAffordNewMatch())
						{
							m_findMatchButton.SetCounterValue(1, true);
						}
						else
						{
							m_findMatchButton.SetCounterValue(0, true);
						}

						// Enabling depends on raid energy, not on reroll affordability; the
						// disabled label and arrow appear only when energy is short.
						bool hasEnoughEnergyToAttack = HasEnoughEnergyToAttack();
						m_findMatchButton.enabled = hasEnoughEnergyToAttack;
						
						if (m_findMatchDisabledLabel != null)
						{
							m_findMatchDisabledLabel.visible = false;
							if (!hasEnoughEnergyToAttack)
							{
								m_findMatchDisabledLabel.visible = true;
							}
						}
						
						if (m_raidEnergyArrow != null)
						{
							m_raidEnergyArrow.visible = false;
							
							if (!hasEnoughEnergyToAttack)
							{
								m_raidEnergyArrow.visible = true;
							}
						}
					}
					
					foreach (RxBattlePetIcon slot in m_opponentSlots)
					{
						slot.SetData(null);
					}
				}
				
				RxPetRaiding_MatchData data = RxBattlePetsManager.instance.GetCurrentRaidMatch();
				if (data != null)
				{
					// All four resource displays are zeroed first so reward types missing from
					// this match do not keep values from an earlier one.
					dynamic zeroAmount = Object_fn.Object(new string[]{"amount"}, new object[]{0});

					if (m_rewardCurrencyDisplay1 != null)
					{
						m_rewardCurrencyDisplay1.SetData(zeroAmount);
					}
					
					if (m_rewardCurrencyDisplay2 != null)
					{
						m_rewardCurrencyDisplay2.SetData(zeroAmount); 
					}
					
					if (m_rewardCurrencyDisplay3 != null)
					{
						m_rewardCurrencyDisplay3.SetData(zeroAmount);
					}
					
					if (m_rewardCurrencyDisplay4 != null)
					{
						m_rewardCurrencyDisplay4.SetData(zeroAmount);
					}
					
					Vector<RxPetRaiding_Reward> rewards = data.rewardPackage.resourceRewards;
					// Each reward is routed by resource type to its display; unknown types are
					// ignored and a repeated type overwrites the earlier amount.
					for (i = 0; (uint)(i) < rewards.length; ++i)
					{
						RxPetRaiding_Reward reward = rewards[i];
						if (reward != null)
						{
							dynamic rewardAmount = Object_fn.Object(new string[]{"amount"}, new object[]{reward.quantity});
							
							if ((reward.resourceType) == ("buildingResourceA"))
							{
								if (m_rewardCurrencyDisplay1 != null)
								{
									m_rewardCurrencyDisplay1.SetData(rewardAmount);
								}
							}
							else if ((reward.resourceType) == ("buildingResourceB"))
							{
								if (m_rewardCurrencyDisplay2 != null)
								{
									m_rewardCurrencyDisplay2.SetData(rewardAmount);
								}
							}
							else if ((reward.resourceType) == ("buildingResourceC"))
							{
								if (m_rewardCurrencyDisplay3 != null)
								{
									m_rewardCurrencyDisplay3.SetData(rewardAmount);
								}
							}
							else if ((reward.resourceType) == ("dragonResource"))
							{
								if (m_rewardCurrencyDisplay4 != null)
								{
									m_rewardCurrencyDisplay4.SetData(rewardAmount);
								}
							}
						}
					}
					
					// Medals gained if the attacker wins and medals exchanged if the defender
					// wins.
					if (m_rewardCurrencyDisplay5 != null)
					{
						m_rewardCurrencyDisplay5.amount = data.medalExchangeIfAttackerWins;
					}
					
					if (m_defeatCurrencyDisplay != null)
					{
						m_defeatCurrencyDisplay.amount = data.medalExchangeIfDefenderWins;
					}
				}
			}
			else
			{
				// Re-runs this method once the children are created.
				AddInternalInitCallback(new Action(UpdateOpponentMatchView), null);
			}
		}
		
		/// <summary>
		/// True when there is no reroll cost. Otherwise the price, cast to int, is compared with
		/// the amount held; e.g. price 500 with 300 stored gives false.
		/// </summary>
		private bool CanAffordNewMatch()
		{
			bool canAfford = true;
			
			RxStore_CurrencyInfo matchRerollCost = RxBattlePetsManager.instance.GetRaidRerollCost();
			if (matchRerollCost != null)
			{
				string resourceItem = matchRerollCost.currencyItem;
				int resourceAmount = (int)matchRerollCost.price;
				int resourceInStorage = (int)RxBuildingManager.instance.GetCurrentResourceAmount(resourceItem);
				if (resourceInStorage < resourceAmount)
				{
					canAfford = false;
				}
			}
			
			return canAfford;
		}
		
		/// <summary>
		/// True when there is no reroll cost. If the limits contain the cost's currency, false when
		/// the price exceeds the limit (price 1000, limit 800 gives false). If the currency has no
		/// limit entry but is a storage-limited type, false. Any other case gives true.
		/// </summary>
		public virtual bool HasEnoughResourceStorageToPurchaseNewMatch(Dictionary resourceLimits)
		{
			bool hasEnoughStorageForNewMatch = true;
			
			RxStore_CurrencyInfo matchRerollCost = RxBattlePetsManager.instance.GetRaidRerollCost();
			if (matchRerollCost != null)
			{
				double resourceAmount = matchRerollCost.price;
				if (Support.DynamicIn(resourceLimits, matchRerollCost.currencyItem))
				{
					if (PSBinaryOperation.GreaterThanDoubleObj(resourceAmount, resourceLimits[matchRerollCost.currencyItem]))
					{
						hasEnoughStorageForNewMatch = false;
					}
				}
				else if (Support.DynamicIn(RxBuildingManager.instance.GetResourceTypesLimitedByStorage(), matchRerollCost.currencyItem))
				{
					hasEnoughStorageForNewMatch = false;
				}
			}
			
			return hasEnoughStorageForNewMatch;
		}
		
		private void ShowPurchaseResourcesDialog()
		{
			RxStore_OfferInfo offerInfo = RxBattlePetsManager.instance.GetOfferToPurchaseResourcesForNewMatch();
			
			// Kept in m_offerDialog so OnMatchDataReceived and OnRemovedFromStage can close it.
			m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
			m_offerDialog.name = "petRaidPurchaseResourcesConfirmDialog";
			m_offerDialog.SetTitleId("pet_raid_purchase_resources_dialog_title", null);
			m_offerDialog.SetMessageId("pet_raid_purchase_resources_dialog_message", null);
			m_offerDialog.SetOffer(offerInfo, null, null, null);
			m_offerDialog.SetBuyButtonCallback(OnPurchaseResources, null);
			m_offerDialog.ShowModal(false, false, -1, false);
		}
		
		/// <summary>
		/// Buy callback: when the offer's requirements pass, the dialog enters a busy state and the
		/// purchase is requested; the dialog stays open, and OnMatchDataReceived hides any open
		/// offer dialog.
		/// </summary>
		private static void OnPurchaseResources(RxOfferDialog dialog)
		{
			RxStore_OfferInfo offerInfo = dialog.GetOffer();
			if (RxPurchaseManager3D.CheckOfferRequirements(offerInfo, new RxTelemetry_UIInfo(), false, null))
			{
				dialog.ToggleBusyState(true, null, true);
				RxBattlePetsManager.instance.RequestPurchaseResourcesForNewMatch();
			}
		}
		
		/// <summary>
		/// OK-only modal that closes on its button.
		/// </summary>
		private void ShowInsufficientStorageDialog()
		{
			RxAlert alert = new RxAlert(-1, null, null);
			alert.SetTitleId("building_insufficient_storage", null);
			alert.SetMessageId("building_not_enough_storage_for_purchase", null, false, null);
			alert.SetAutoCloseOnButtonClick(true);
			alert.ConfigureButtonVisiblity(true, false, false, false, -1);
			alert.SetAcceptButtonLabel("button_label_okay", null);
			alert.ShowModal(true, false, -1, false);
		}
		
		private void OnSetupButtonClicked()
		{
			if (m_petSelector != null && m_petSelector.visible)
			{
				HidePetSelector();
			}
			else
			{
				ShowPetSelector();
			}
		}
		
		/// <summary>
		/// Passes this panel's name both as the last panel seen and to the leaderboard call, then
		/// hides this panel.
		/// </summary>
		private void OnLeaderboardButtonClick()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen("battlepets_raid_panel", null);
			Rx3DDialogManager.instance.ShowLeaderboardPanel("pet_raid_medal", "battlepets_raid_panel");
			this.Hide(true);
		}
		
		/// <summary>
		/// Fills each player slot with the pet state for that attacker group, or -1 for an empty
		/// entry; with no team at all every slot gets -1. It then keeps the panel in the update
		/// queue while an attacker is on cooldown, energy is short or energy is below the cap, and
		/// removes it otherwise.
		/// </summary>
		protected virtual void UpdatePlayerUI()
		{
			if (m_childrenCreated)
			{
				Vector<string> attackers = RxBattlePetsManager.instance.GetAttackers();
				if (attackers != null)
				{
					int i = -1;
					RxBattlePets_PetState petState = null;
					for (i = 0; i < attackers.length; ++i)
					{
						string petGroup = attackers[i];
						if (petGroup != null)
						{
							petState = RxBattlePetsManager.instance.GetPet(petGroup);
						}
						else
						{
							petState = null;
						}
						
						if (m_playerSlots != null && (uint)(i) < m_playerSlots.length)
						{
							m_playerSlots[i].SetData(petState == null ? (object)(-1) : petState);
						}
					}
				}
				else
				{
					// Update the UI if we don't have a team set
					foreach (var slot in m_playerSlots)
					{
						slot.SetData(-1);
					}
				}
			}

			// These three conditions match the test in Update, so the panel enters and leaves the
			// queue under the same rule.
			bool playerIsOnCooldown = RxBattlePetsManager.instance.IsAnyAttackerOnCooldown();
			bool hasEnoughEnergyToAttack = HasEnoughEnergyToAttack();
			bool atMaxEnergy = AtMaxEnergy();
			
			if (playerIsOnCooldown || !hasEnoughEnergyToAttack || !atMaxEnergy)
			{
				RxUI.AddElementToUpdateQueue(this);
			}
			else
			{
				RxUI.RemoveElementFromUpdateQueue(this);
			}
		}

		/// <summary>
		/// An energy change only needs the countdown refreshed here; buttons are refreshed by
		/// Update while queued.
		/// </summary>
		protected virtual void OnRaidEnergyUpdate(RxBattlePetsEvent @event)
		{
			UpdateRaidEnergyTimer();
		}

		/// <summary>
		/// Runs each tick while queued, refreshing the match view, buttons and timer, then leaves
		/// the queue once none of the three conditions holds.
		/// </summary>
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			
			UpdateOpponentMatchView();
			UpdateEnabledButtonStates();
			UpdateRaidEnergyTimer();
			
			bool playerIsOnCooldown = RxBattlePetsManager.instance.IsAnyAttackerOnCooldown();
			bool hasEnoughEnergyToAttack = HasEnoughEnergyToAttack();
			bool atMaxEnergy = AtMaxEnergy();
			
			if (!playerIsOnCooldown && hasEnoughEnergyToAttack && atMaxEnergy)
			{
				RxUI.RemoveElementFromUpdateQueue(this);
			}
		}

		/// <summary>
		/// True when no local hero exists; otherwise energy, cast to int, is compared with the cap.
		/// Example: cap 10 and energy 7 gives false.
		/// </summary>
		protected virtual bool AtMaxEnergy()
		{
			RxHeroLocal heroLocal = RxHeroLocal.FindPlayer();
			return heroLocal == null || (int)heroLocal.petRaidEnergy >= m_maxPetRaidEnergy;
		}
		
		/// <summary>
		/// Shows the max-energy text at the cap, otherwise the per-interval amount and the time
		/// until the next energy, with negative times clamped to zero. The label becomes visible on
		/// the first call.
		/// </summary>
		protected virtual void UpdateRaidEnergyTimer()
		{
			if (m_raidEnergyTimerLabel == null)
			{
				return;
			}
			
			if (AtMaxEnergy())
			{
				m_raidEnergyTimerLabel.SetLocaleId("label_raidEnergyMax", null, false);
			}
			else
			{
				double timeRemaining = RxBattlePetsManager.instance.GetTimeUntilNextEnergy();
				if (timeRemaining < 0.0)
				{
					timeRemaining = 0.0;
				}

				m_raidEnergyTimerLabel.SetLocaleId("raid_energy_time_remaining", Array_fn.Array(new string[]{@int.toString(m_energyPerInterval), RxLocalizedDate.SecondsToLocalizedTimeString(PSConverter.ToUInt(timeRemaining), 2, 2, true, 0, 3)}), false);
			}
			m_raidEnergyTimerLabel.visible = true;
		}

		/// <summary>
		/// Enables the attack button from CanStartMatch. When it is disabled and no map change has
		/// been requested, the tooltip gives the first failing reason, checked in the order energy,
		/// no attackers, cooldown, no active match; with none of these the tooltip is cleared.
		/// </summary>
		protected virtual void UpdateEnabledButtonStates()
		{
			if (m_attackButton != null)
			{
				bool canStartMatch = CanStartMatch();
				if (!canStartMatch)
				{
					if (m_requestedMapChanged)
					{
						m_attackButton.SetTooltip(null, "top", null, null, null, null, -1, 0, 0);
					}
					else
					{
						dynamic tooltipParams = null;
						if (!HasEnoughEnergyToAttack())
						{
							tooltipParams = Object_fn.Object(new string[]{"titleId", "multiline", "width"}, new object[]{"attack_disabled_not_enough_raid_energy", true, 200});
						}
						else if (!RxBattlePetsManager.instance.IsAnyPetSetAsAttacker())
						{
							tooltipParams = Object_fn.Object(new string[]{"titleId", "multiline", "width"}, new object[]{"attack_disabled_no_attackers", true, 200});
						}
						else if (RxBattlePetsManager.instance.IsAnyAttackerOnCooldown())
						{
							tooltipParams = Object_fn.Object(new string[]{"titleId", "multiline", "width"}, new object[]{"attack_disabled_attacker_on_cooldown", true, 200});
						}
						else if (m_currentMatchData == null || m_currentMatchData.matchState != 1)
						{
							tooltipParams = Object_fn.Object(new string[]{"titleId", "multiline", "width"}, new object[]{"attack_disabled_no_match", true, 200});
						}
						
						m_attackButton.SetTooltip(tooltipParams, "top", null, null, null, null, -1, 0, 0);
					}
				}
				else
				{
					m_attackButton.SetTooltip(null, "top", null, null, null, null, -1, 0, 0);
				}
				
				m_attackButton.SetEnabled(canStartMatch, false);
			}
		}
		
		/// <summary>
		/// Every condition must pass: a match exists in state 1, at least one attacker is set, none
		/// is on cooldown, energy covers the play cost and no map change has been requested.
		/// </summary>
		protected virtual bool CanStartMatch()
		{
			if (m_currentMatchData == null)
			{
				return false;
			}
			
			if (m_currentMatchData.matchState != 1)
			{
				return false;
			}
			
			if (!RxBattlePetsManager.instance.IsAnyPetSetAsAttacker())
			{
				return false;
			}
			
			if (RxBattlePetsManager.instance.IsAnyAttackerOnCooldown())
			{
				return false;
			}
			
			if (!HasEnoughEnergyToAttack())
			{
				return false;
			}
			
			if (m_requestedMapChanged)
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Uses the manager's cached match and asks the server for an existing one when there is
		/// none; OnAddedToStage registers the match-data listener before calling this.
		/// </summary>
		protected virtual void GetCurrentRaidMatchData()
		{
			m_currentMatchData = RxBattlePetsManager.instance.GetCurrentRaidMatch();
			
			if (m_currentMatchData == null)
			{
				RxBattlePetsManager.instance.RequestExistingMatch();
			}
		}
		
		/// <summary>
		/// Closes any open offer dialog on every match-data event; the view is refreshed only when
		/// a match exists, so a null match leaves the previous view in place.
		/// </summary>
		protected virtual void OnMatchDataReceived(Event @event)
		{
			if (m_offerDialog != null)
			{
				m_offerDialog.Hide(false);
				m_offerDialog = null;
			}
			
			m_currentMatchData = RxBattlePetsManager.instance.GetCurrentRaidMatch();
			if (m_currentMatchData != null)
			{
				UpdateEnabledButtonStates();
				UpdateOpponentMatchView();
			}
		}
		
		/// <summary>
		/// Slot edits go straight to the manager's attacker list; the UI picks them up through the
		/// pet and raid state callbacks.
		/// </summary>
		protected override void ClearSlot(int slot)
		{
			RxBattlePetsManager.instance.ClearAttackerInSlot(slot);
		}
		
		protected override void SwapSelectedSlots(int slot1, int slot2)
		{
			RxBattlePetsManager.instance.SwapAttackersAt(slot1, slot2);
		}
		
		protected override void SetSlotToPet(int slot, int csvRow)
		{
			// Converts the CSV row into the pet's group name, which is how the manager identifies
			// attackers.
			string petGroup = RxGlobalAssets.s_battlePetsCSV.GetColString("group", csvRow);
			RxBattlePetsManager.instance.SetAttacker(slot, petGroup);
		}

		/// <summary>
		/// Toggles a pet in the attacking team: a current attacker is cleared and its grid icon
		/// looked up, and any other pet goes into the first free attacker slot, where -1 means no
		/// slot was free. Button states are refreshed after either change.
		/// </summary>
		protected override void AssignOrRemovePet(string petGroup, RxBattlePetIcon clickedIcon)
		{
			RxBattlePetIcon selectedIcon = null;
			bool wasAssigned = false;
			int index = -1;

			if (RxBattlePetsManager.instance.IsPetSetAsAttacker(petGroup))
			{
				wasAssigned = false;
				index = RxBattlePetsManager.instance.ClearAttacker(petGroup);
				UpdateEnabledButtonStates();
				
				if (m_petGrid != null)
				{
					RxBattlePets_PetState petState = RxBattlePetsManager.instance.GetPet(petGroup);
					int petCellIndex = m_petGrid.GetCellIndexForData(petState);
					if (petCellIndex != -1)
					{
						selectedIcon = m_petGrid.GetCellForIndex(petCellIndex) as RxBattlePetIcon;
					}
				}
			}
			else
			{
				wasAssigned = true;
				int assignedSlot = RxBattlePetsManager.instance.AssignPetToFirstAvailableAttackerSlot(petGroup);
				UpdateEnabledButtonStates();
				if (assignedSlot != -1)
				{
					selectedIcon = m_playerSlots[assignedSlot];
				}
			}
		}

		/// <summary>
		/// Detaches the given proxy element from its parent.
		/// </summary>
		private void OnFeedbackAnimationComplete(RxUI3DElement proxy)
		{
			proxy.removeFromParent();
		}
		
		/// <summary>
		/// Listeners are added before the match is fetched so a reply raised as an event is
		/// handled.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxBattlePetsManager.instance.addEventListener("raidMatchDataReceived", new Action<Event>(this.OnMatchDataReceived), false, 0, false);
			RxBattlePetsManager.instance.addEventListener("raidEnergyUpdate", new Action<RxBattlePetsEvent>(this.OnRaidEnergyUpdate), false, 0, false);
			RxMissionManager.instance.addEventListener("operationResult", new Action<RxMissionEvent>(this.OnMissionResultReceived), false, 0, false);
			
			GetCurrentRaidMatchData();
		}
		
		/// <summary>
		/// Mirrors the subscriptions made in OnAddedToStage and closes any open offer dialog.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			RxBattlePetsManager.instance.removeEventListener("raidMatchDataReceived", new Action<Event>(this.OnMatchDataReceived), false);
			RxBattlePetsManager.instance.removeEventListener("raidEnergyUpdate", new Action<RxBattlePetsEvent>(this.OnRaidEnergyUpdate), false);
			RxMissionManager.instance.removeEventListener("operationResult", new Action<RxMissionEvent>(this.OnMissionResultReceived), false);
			
			if (m_offerDialog != null)
			{
				m_offerDialog.Hide(false);
				m_offerDialog = null;
			}
		}

		/// <summary>
		/// Copy of the manager's current match, refreshed in OnMatchDataReceived and
		/// GetCurrentRaidMatchData; state 1 is treated as an active match throughout.
		/// </summary>
		private RxPetRaiding_MatchData m_currentMatchData;
		/// <summary>
		/// True while the leave-party alert is waiting for an answer.
		/// </summary>
		private bool m_askingLeaveParty;
		private RxTextLabel m_titleLabel;
		private RxTextLabel m_findMatchDisabledLabel;
		private RxTextLabel m_raidEnergyTimerLabel;
		private RxButton m_attackButton;
		private RxButton m_findMatchButton;
		private RxUI3DElement m_opponentView;
		private RxTextLabel m_opponentHeaderLabel;
		private RxTextLabel m_attackerHeaderLabel;
		private RxButton m_findNewMatchButton;
		private RxButton m_setupButton;
		private RxCurrencyDisplay m_currencyDisplay;
		private RxCurrencyDisplay m_raidEnergyDisplay;
		private RxButton m_leaderboardButton;
		private RxPartyPortrait m_playerPortrait;
		private RxTextLabel m_vsLabel;
		private RxCurrencyDisplay m_rewardCurrencyDisplay1;
		private RxCurrencyDisplay m_rewardCurrencyDisplay2;
		private RxCurrencyDisplay m_rewardCurrencyDisplay3;
		private RxCurrencyDisplay m_rewardCurrencyDisplay4;
		private RxCurrencyDisplay m_rewardCurrencyDisplay5;
		private RxCurrencyDisplay m_defeatCurrencyDisplay;
		/// <summary>
		/// Defender icons indexed by the 0-based number parsed from "opponentDragonN" skin names.
		/// </summary>
		private Vector<RxBattlePetIcon> m_opponentSlots;
		private RxTextLabel m_opponentNameField;
		private RxBitmap m_opponentIcon;
		private RxCurrencyDisplay m_opponentCurrencyDisplay;
		private RxBusyIndicator m_busyIndicator;
		/// <summary>
		/// The open purchase-offer dialog, or null.
		/// </summary>
		private RxOfferDialog m_offerDialog;
		private RxBitmap m_raidEnergyArrow;
		private RxTextLabel m_victoryRewardsLabel;
		private RxTextLabel m_defeatRewardsLabel;
		/// <summary>
		/// Last value passed to ToggleBusyIndicator.
		/// </summary>
		protected bool m_busy;
		protected bool m_requestedMapChanged;
		/// <summary>
		/// Energy cap from the item CSV, -1 when unmapped.
		/// </summary>
		protected int m_maxPetRaidEnergy;
		protected int m_energyPerInterval;
		/// <summary>
		/// Set once the attack button shows its price; stops further pricing attempts and removes
		/// the schedule listener.
		/// </summary>
		protected bool m_attackButtonPriced;
	}
}
