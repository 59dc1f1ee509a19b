/*
 * Opens the game's panels and dialogs and reports mission errors to the player. Most Show methods
 * first look up an existing dialog by its string name. If none is found, they create one and give
 * it that name, then show it either modal or plain. The building panels differ: they build a fresh
 * dialog on each call and fall back to the currently selected building when no building is passed.
 * Toggle methods check whether a named panel exists or is visible, then show it or hide it. The
 * debug and tween helpers dump UI state as text for diagnostics.
 */
using System;
using PlayScript;
using _root;
using flash.events;
using flash.geom;
using PlayScript.DynamicRuntime;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.managers;
using game.messages.battlepets;
using game.messages.mission;
using game.messages.quest;
using game.messages.store;
using game.mission;
using game.network;
using game.pvp;
using game.specialevents;
using game.ui3d.battlepets;
using game.ui3d.events;
using game.ui3d.quest;
using game.ui3d.dialogs;
using game.ui3d.store;
using game.ui3d.hud;
using game.ui3d.map;
using engine.core;
using engine.social;
using game.ui3d.controls;
using engine.ui;
using flash.display;

namespace game.ui3d.core {
public partial class Rx3DDialogManager : EventDispatcher {
		/// <summary>
		/// Reports a failed mission operation. A result of 2 (tokens needed) opens the buy-tokens
		/// dialog when the mission has a play cost. Any other nonzero result, or a 2 with no usable
		/// cost, shows a generic "mission unavailable" alert. For example, result 2 with an empty
		/// cost vector falls through to the alert, because 2 != 0. Result 0 shows nothing. The
		/// error is logged in every case.
		/// </summary>
		static public void ShowErrorDialogForMissionResult(int operation, int result, string missionId) {
			string localized = null;
			string block = null;
			bool shouldReturn = false;
			bool isTokensNeededResult = (result == 2);
			if (isTokensNeededResult) {
				// The schedule id is needed to look up the token cost. Only the first cost item's
				// base definition is offered for purchase.
				RxMission_MissionScheduleData scheduleData = RxMissionManager.instance.GetScheduleDataForMission(missionId);
				Vector<RxItemRecord> tokenCost = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduleData.scheduleId, false);
				if ((tokenCost != null) && (tokenCost.length > 0) && (tokenCost[0] != null) ) {
					shouldReturn = true;
					RxPurchaseManager3D.ShowBuyBountyTokensDialog(tokenCost[0].GetBaseDefinition(), true);
				}
			}
			// Despite its name, shouldReturn never leaves the method. It only stops the generic
			// alert from also appearing when the buy-tokens dialog was already shown.
			if (shouldReturn == false) {
				if (result != 0) {
					shouldReturn = true;
					block = "bounty_play_error_title";
					localized = "bounty_error_mission_unavailable";
					object[] variables = null;
					RxAlert alert = new RxAlert();
					alert.SetTitleId(block);
					alert.SetMessageId(localized, variables, false);
					alert.SetAcceptButtonLabel("button_label_okay");
					alert.SetAutoCloseOnButtonClick(true);
					alert.ConfigureButtonVisiblity(true);
					alert.ShowModal(false, false, -1);
				}
			}
			// Logging runs after either dialog, so every call records its result, operation and
			// mission id, including results of 0.
			dynamic error = _root.Object_fn.Object();
			error.result = result;
			error.operation = operation;
			// Both a null and an empty mission id are logged as the text "null".
			error.missionId = (missionId != null && missionId.Length != 0) ? missionId : "null";
			RxLog.Error("Received mission error result", error);
		}
		/// <summary>
		/// Returns the vendor spawner name last stored by SetActivePanelVendorSpawnerName. It is
		/// null until that method is called.
		/// </summary>
		virtual public string GetActivePanelVendorSpawnerName() {
			return m_activePanelVendorSpawnerName;
		}
		virtual public void SetActivePanelVendorSpawnerName(string vendorId) {
			m_activePanelVendorSpawnerName = vendorId;
		}
		/// <summary>
		/// Reuses the dialog named "dungeon" if one exists; otherwise creates it and assigns that
		/// name.
		/// </summary>
		private void ShowDungeonPanel() {
			RxDungeonPanel panel = GetDialogByName("dungeon") as RxDungeonPanel;
			if (panel == null) {
				panel = new RxDungeonPanel();
				panel.name = "dungeon";
			}
			panel.Show();
		}
		private void ShowArenaPanel() {
			game.ui3d.arena.RxArenaView panel = GetDialogByName("arena") as game.ui3d.arena.RxArenaView;
			if (panel == null) {
				panel = new game.ui3d.arena.RxArenaView();
				panel.name = "arena";
			}
			panel.Show();
		}
		/// <summary>
		/// The constructor receives "pvp_main" as its first argument, and the same string is also
		/// set as the lookup name.
		/// </summary>
		private void ShowPvPMainPanel() {
			game.ui3d.pvp.RxPvPMainView panel = GetDialogByName("pvp_main") as game.ui3d.pvp.RxPvPMainView;
			if (panel == null) {
				panel = new game.ui3d.pvp.RxPvPMainView("pvp_main", null, true);
				panel.name = "pvp_main";
			}
			panel.Show();
		}
		/// <summary>
		/// The wings panel opens only when the server variable wingsFeatureEnabled is greater than
		/// 0. At 0 or below, the call does nothing.
		/// </summary>
		private void ShowWingsPanel() {
			if (RxServerVars.instance.GetServerVars().wingsFeatureEnabled > 0) {
				game.ui3d.wings.RxWingsPanel panel = GetDialogByName("battlewings") as game.ui3d.wings.RxWingsPanel;
				if (panel == null) {
					panel = new game.ui3d.wings.RxWingsPanel("wings_panel");
					panel.name = "battlewings";
				}
				panel.Show();
			}
		}
		private void HideWingsPanel() {
			game.ui3d.wings.RxWingsPanel panel = GetDialogByName("battlewings") as game.ui3d.wings.RxWingsPanel;
			if (panel != null) {
				panel.Hide(false);
			}
		}
		/// <summary>
		/// A missing panel counts as not visible, so the first call opens it. Opening goes through
		/// ShowGamePanel with the "battlewings" name, not through ShowWingsPanel directly. Closing
		/// calls HideWingsPanel.
		/// </summary>
		virtual public void ToggleWingsPanel() {
			bool visible = false;
			game.ui3d.wings.RxWingsPanel panel = GetDialogByName("battlewings") as game.ui3d.wings.RxWingsPanel;
			if (panel != null) {
				visible = panel.visible;
			}
			if (!visible) {
				ShowGamePanel("battlewings");
			} else {
				HideWingsPanel();
			}
		}
		/// <summary>
		/// Builds a new reward dialog on every call instead of reusing one by name, so repeated
		/// calls can stack separate dialogs.
		/// </summary>
		virtual public void ShowTournamentRewardDialog(string reward1ItemName, string reward2ItemName) {
			RxTournamentReward dialog = new RxTournamentReward("tournament", "rewardDialog");
			dialog.SetRewardItems(reward1ItemName, reward2ItemName);
			dialog.Show();
		}
		virtual public void ShowOfflineProgressionDialog() {
			RxOfflineProgression panel = GetDialogByName("offline_progression") as RxOfflineProgression;
			if (panel == null) {
				panel = new RxOfflineProgression();
				panel.name = "offline_progression";
			}
			panel.Show();
		}
		virtual public void ShowOfflineQuestRewardDialog(string rewardItemName) {
			RxOfflineQuestReward dialog = new RxOfflineQuestReward("offline_quests", "rewardDialog");
			dialog.SetRewardItem(rewardItemName);
			dialog.Show();
		}
		/// <summary>
		/// SetNewLevel runs before Show, so a reused panel also displays the level passed in this
		/// call.
		/// </summary>
		virtual public void ShowOfflineProgressionLevelUpDialog(int newApprenticeLevel) {
			RxOfflineProgressionLevelUp panel = GetDialogByName("offline_progression_level_up") as RxOfflineProgressionLevelUp;
			if (panel == null) {
				panel = new RxOfflineProgressionLevelUp("offline_quests", "levelUpDialog");
				panel.name = "offline_progression_level_up";
			}
			panel.SetNewLevel(newApprenticeLevel);
			panel.Show();
		}
		/// <summary>
		/// Does nothing during a guild emergency shutdown. Otherwise the toggle tests whether the
		/// guild dialog exists, not whether it is visible. An existing dialog closes all game
		/// panels through HideGamePanels, not just the guild dialog.
		/// </summary>
		virtual public void ToggleGuildDialog() {
			if (RxGuildManager.instance.IsEmergencyShutdown()) {
				return;
			}
			game.ui3d.guilds.RxGuildDialog panel = GetDialogByName("guild") as game.ui3d.guilds.RxGuildDialog;
			if (panel != null) {
				HideGamePanels();
			} else {
				ShowGamePanel("guild");
			}
		}
		/// <summary>
		/// Both leaderboard ids are fetched on each call and applied even to a reused dialog, so it
		/// always shows the ids the special events manager currently reports. A tab is selected
		/// only after Show, and only when tabId is not null.
		/// </summary>
		private void ShowGuildDialog(string tabId = null) {
			string leaderboardId = RxSpecialEventsManager.instance.GetGuildScoreLeaderboardId();
			string activityLeaderboardId = RxSpecialEventsManager.instance.GetGuildActivityLeaderboardId();
			game.ui3d.guilds.RxGuildDialog panel = GetDialogByName("guild") as game.ui3d.guilds.RxGuildDialog;
			if (panel == null) {
				panel = new game.ui3d.guilds.RxGuildDialog(leaderboardId, activityLeaderboardId);
				panel.name = "guild";
			}
			panel.SetRankLeaderboardId(leaderboardId);
			panel.SetGuildActivityLeaderboardId(activityLeaderboardId);
			panel.Show();
			if (tabId != null) {
				panel.ShowTab(tabId);
			}
		}
		virtual public void ShowGuildCreateDialog() {
			game.ui3d.guilds.RxGuildCreateDialog dialog = GetDialogByName("guildCreate") as game.ui3d.guilds.RxGuildCreateDialog;
			if (dialog == null) {
				dialog = new game.ui3d.guilds.RxGuildCreateDialog();
				dialog.name = "guildCreate";
			}
			dialog.ShowModal();
		}
		virtual public void HideGuildCreateDialog() {
			game.ui3d.guilds.RxGuildCreateDialog dialog = GetDialogByName("guildCreate") as game.ui3d.guilds.RxGuildCreateDialog;
			if (dialog != null) {
				dialog.Hide();
			}
		}
		/// <summary>
		/// Returns null when no dialog named "guildCreate" is found.
		/// </summary>
		virtual public game.ui3d.guilds.RxGuildCreateDialog GetGuildCreateDialog() {
			game.ui3d.guilds.RxGuildCreateDialog dialog = GetDialogByName("guildCreate") as game.ui3d.guilds.RxGuildCreateDialog;
			return dialog;
		}
		virtual public void ShowGuildEmblemDialog(Delegate callback) {
			// Looks the dialog up in m_dialogs by key, not through GetDialogByName, and creates
			// one when that entry is missing or of another type.
			game.ui3d.guilds.RxGuildEditEmblem dialog = m_dialogs["guildEditEmblem"] as game.ui3d.guilds.RxGuildEditEmblem;
			if (dialog == null) {
				dialog = new game.ui3d.guilds.RxGuildEditEmblem(false, true);
				dialog.name = "guildEditEmblem";
			}
			dialog.ShowModal();
		}
		virtual public void ShowGuildInviteDialog() {
			game.ui3d.guilds.RxGuildInviteFriends dialog = m_dialogs["guildInviteFriends"] as game.ui3d.guilds.RxGuildInviteFriends;
			if (dialog == null) {
				dialog = new game.ui3d.guilds.RxGuildInviteFriends();
				dialog.name = "guildInviteFriends";
			}
			dialog.ShowModal();
		}
		private void ShowBountyDialog() {
			RxBountyBoard dialog = m_dialogs["bounty"] as RxBountyBoard;
			if (dialog == null) {
				dialog = new RxBountyBoard();
				dialog.name = "bounty";
			}
			dialog.Show();
		}
		/// <summary>
		/// Does nothing when m_dialogs is null. The aisle is loaded and the panel shown only while
		/// the panel is off stage (stage == null), so calling again while it is open does not
		/// reload it with a new context.
		/// </summary>
		virtual public void ShowShopPanel(string context, int layerOverride = -1) {
			if (m_dialogs != null) {
				game.ui3d.panels.RxShopPanel shopPanel = m_dialogs["shop"] as game.ui3d.panels.RxShopPanel;
				if (shopPanel == null) {
					shopPanel = new game.ui3d.panels.RxShopPanel();
					shopPanel.name = "shop";
				}
				if (shopPanel.stage == null) {
					// A layer of -1 means no override was given, and layer 6 is used instead.
					if (layerOverride == -1) {
						layerOverride = 6;
					}
					shopPanel.LoadAisle(context);
					shopPanel.Show(false, layerOverride);
				}
			}
		}
		/// <summary>
		/// The modal is shown only when the dialog is first created. If a dialog named
		/// "maintenance" already exists, the call leaves it as it is.
		/// </summary>
		virtual public void ShowMaintenanceDialog() {
			game.ui3d.dialogs.RxMaintenanceDialog dialog = GetDialogByName("maintenance") as game.ui3d.dialogs.RxMaintenanceDialog;
			if (dialog == null) {
				dialog = new game.ui3d.dialogs.RxMaintenanceDialog();
				dialog.name = "maintenance";
				dialog.ShowModal(false, true);
			}
		}
		/// <summary>
		/// Falls back to the currently selected building when none is passed. If neither is
		/// available, nothing is shown. A new info dialog is created on each call.
		/// </summary>
		private void ShowBuildingInfoPanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				game.ui3d.building.RxBuildingInfoDialog dialog = new game.ui3d.building.RxBuildingInfoDialog(building, "building_dialog");
				dialog.name = "buildingInfoPanel";
				dialog.ShowModal(true);
			}
		}
		private void ShowBuildingUpgradePanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				game.ui3d.building.RxBuildingUpgradeDialog dialog = new game.ui3d.building.RxBuildingUpgradeDialog(building);
				dialog.name = "buildingUpgrade";
				dialog.ShowModal(true);
			}
		}
		/// <summary>
		/// The selected building is cast to a scroll library building. Any other building type
		/// gives null, and no dialog opens.
		/// </summary>
		private void ShowScrollLibraryUpgradePanel(game.building.RxScrollLibraryBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding() as game.building.RxScrollLibraryBuilding;
			}
			if (building != null) {
				game.ui3d.building.RxBuildingScrollLibraryUpgradeDialog dialog = new game.ui3d.building.RxBuildingScrollLibraryUpgradeDialog(building);
				dialog.name = "buildingUpgradeScrollLibrary";
				dialog.ShowModal(true);
			}
		}
		private void ShowRefineryUpgradePanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				game.ui3d.building.RxBuildingRefineryUpgradeDialog dialog = new game.ui3d.building.RxBuildingRefineryUpgradeDialog(building);
				dialog.name = "buildingRefineryUpgrade";
				dialog.ShowModal(true);
			}
		}
		private void ShowFisheryUpgradePanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				game.ui3d.building.RxBuildingFisheryUpgradeDialog dialog = new game.ui3d.building.RxBuildingFisheryUpgradeDialog(building);
				dialog.name = "buildingFisheryUpgrade";
				dialog.ShowModal(true);
			}
		}
		private void ShowFishStorageUpgradePanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}			
			if (building != null) {
				game.ui3d.building.RxBuildingFishStorageUpgradeDialog dialog = new game.ui3d.building.RxBuildingFishStorageUpgradeDialog(building, "building_dialog");
				dialog.name = "buildingFishstorageUpgrade";
				dialog.ShowModal(true);
			}
		}
		private void ShowFishStorageInfoPanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				game.ui3d.building.RxBuildingFishStorageInfoDialog dialog = new game.ui3d.building.RxBuildingFishStorageInfoDialog(building, "building_dialog");
				dialog.name = "buildingFishstorageInfo";
				dialog.ShowModal(true);
			}
		}
		private void ShowFishStoragePanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				// This dialog gets the same lookup name, "buildingFishstorageInfo", as the one
				// from ShowFishStorageInfoPanel.
				game.ui3d.building.RxBuildingFishStorageDialog dialog = new game.ui3d.building.RxBuildingFishStorageDialog(building);
				dialog.name = "buildingFishstorageInfo";
				dialog.ShowModal(true);
			}
		}
		/// <summary>
		/// Unlike the other building panels, this one has no fallback to the selected building: a
		/// null argument shows nothing.
		/// </summary>
		private void ShowBuildingNewUpgradePanel(game.building.RxBuilding building = null) {
			if (building != null) {
				game.ui3d.building.RxBuildingLevelUpDialog dialog = new game.ui3d.building.RxBuildingLevelUpDialog(building);
				dialog.name = "buildingNewUpgrade";
				dialog.ShowModal(true);
			}
		}
		private void ShowScrollBuildingProductionPanel(game.building.RxScrollLibraryBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding() as game.building.RxScrollLibraryBuilding;
			}
			if (building != null) {
				game.ui3d.building.RxBuildingScrollLibraryProductionDialog dialog = new game.ui3d.building.RxBuildingScrollLibraryProductionDialog(building);
				dialog.name = "buildingScrollProduction";
				dialog.ShowModal(true);
			}
		}
		private void ShowRefineryProductionPanel(game.building.RxRefineryBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding() as game.building.RxRefineryBuilding;
			}
			if (building != null) {
				game.ui3d.building.RxBuildingRefineryProductionDialog dialog = new game.ui3d.building.RxBuildingRefineryProductionDialog(building);
				dialog.name = "buildingRefineryProduction";
				dialog.ShowModal(true);
			}
		}
		private void ShowBuildingSpeedupPanel(game.building.RxBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding();
			}
			if (building != null) {
				game.ui3d.building.RxBuildingSpeedupDialog dialog = new game.ui3d.building.RxBuildingSpeedupDialog(building);
				dialog.name = "buildingSpeedup";
				dialog.ShowModal(true);
			}
		}
		/// <summary>
		/// Looks up a building in three steps: the argument, then the selected building if it is a
		/// currency building, then the building with id "currencyA".
		/// </summary>
		private void ShowCurrencyBuildingProductionPanel (game.building.RxCurrencyBuilding building = null) {
			if (building == null) {
				building = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuilding() as game.building.RxCurrencyBuilding;
				if (building == null) {
					building = game.building.RxBuildingManager.instance.GetBuildingWithId("currencyA") as game.building.RxCurrencyBuilding;
				}
            }

			if (building != null) {
				// Enters the pet hub before the production dialog is created, and only when a
				// currency building was found.
				RxMaster.EnterPetHub();

				game.ui3d.building.RxBuildingCurrencyProductionDialog dialog =
					new game.ui3d.building.RxBuildingCurrencyProductionDialog(building);
				dialog.name = "buildingCurrencyProduction";
				dialog.ShowModal(true);
			}
		}
		/// <summary>
		/// The same dialog is reused by name. The animate flag controls only how ShowModal animates
		/// it in.
		/// </summary>
		private void ShowBattlePetsRaidPanel(bool animate = true) {
			RxDialog dialog = GetDialogByName("battlepets_raid_panel");
			if (dialog == null) {
				dialog = new RxBattlePetsRaidPanel();
				dialog.name = "battlepets_raid_panel";
			}
			dialog.ShowModal(animate, false, -1, true);
		}
		private void ShowBattlePetsRaidDefensePanel(bool animate = true) {
			RxDialog dialog = GetDialogByName("battlepets_raid_panel_defense");
			if (dialog == null) {
				dialog = new RxBattlePetsRaidDefensePanel();
				dialog.name = "battlepets_raid_panel_defense";
			}
			dialog.ShowModal(animate, false, -1, true);
		}
		/// <summary>
		/// Tests for the key "battlepets_summon" as a property of m_dialogs. If present, the panel
		/// is hidden; if absent, it is shown.
		/// </summary>
		virtual public void ToggleBattlePetSummonPanel() {
			if (PlayScript.Dynamic.hasOwnProperty(m_dialogs, "battlepets_summon")) {
				HideBattlePetSummonPanel();
			} else {
				ShowBattlePetSummonPanel();
			}
		}
		/// <summary>
		/// Requires the HUD. Without it nothing happens, not even creating the panel. A new panel
		/// is bound to the HUD's summon button.
		/// </summary>
		virtual public void ShowBattlePetSummonPanel() {
			RxHud hud = RxUI3DStage.instance.GetHud();
			if (hud != null) {
				RxBattlePetsSummonPanel panel = GetDialogByName("battlepets_summon") as RxBattlePetsSummonPanel;
				if (panel == null) {
					panel = new RxBattlePetsSummonPanel(hud.GetBattlePetSummonButton());
					panel.name = "battlepets_summon";
				}
				// Closes the HUD's right drawer before the panel is positioned and shown.
				hud.CloseRightDrawer(true);
				// The offsets are read as integers from launch parameters and then widened to
				// doubles for the Point.
				double xoffset = RxLaunchParameters.GetInt("battlepetSummonPanelOffsetX");
				double yoffset = RxLaunchParameters.GetInt("battlepetSummonPanelOffsetY");
				panel.SetPositionOffset(new Point (xoffset, yoffset));
				var borderLeft = RxLaunchParameters.GetNumber("battlepetSummonPanelStageBoundsBorderLeft");
				var borderRight = RxLaunchParameters.GetNumber("battlepetSummonPanelStageBoundsBorderRight");
				var borderTop = RxLaunchParameters.GetNumber("battlepetSummonPanelStageBoundsBorderTop");
				var borderBottom = RxLaunchParameters.GetNumber("battlepetSummonPanelStageBoundsBorderBottom");
				// Sets the stage border margins used for the panel's placement, with each side's
				// value taken from its launch parameter.
				panel.SetStageBoundsBorder(borderLeft, borderRight, borderTop, borderBottom);
				// Anchors the panel to the top of the summon button, combined with the offset and
				// border margins set above.
				panel.AnchorToUIElement(hud.GetBattlePetSummonButton(), "top", null);
				panel.Show(false);
			}
		}
		virtual public void HideBattlePetSummonPanel() {
			RxBattlePetsSummonPanel panel = GetDialogByName("battlepets_summon") as RxBattlePetsSummonPanel;
			if (panel != null) {
				panel.Hide();
			}
		}
		protected virtual void ShowBattlePetListPanel() {
			RxBattlePetsListPanel panel = GetDialogByName("battlepets_list") as RxBattlePetsListPanel;
			if (panel == null) {
				panel = new RxBattlePetsListPanel();
				panel.name = "battlepets_list";
			}
			panel.ShowModal(true);
		}
		virtual public void HideBattlePetListPanel() {
			RxBattlePetsListPanel panel = GetDialogByName("battlepets_list") as RxBattlePetsListPanel;
			if (panel != null) {
				panel.Hide(true);
			}
		}
		virtual public void ShowBattlePetInfoPanel() {
			RxBattlePetsInfoPanel panel = GetDialogByName("battlepets_info") as RxBattlePetsInfoPanel;
			if (panel == null) {
				panel = new RxBattlePetsInfoPanel();
				panel.name = "battlepets_info";
			}
			panel.ShowModal();
		}
		virtual public void HideBattlePetInfoPanel() {
			RxBattlePetsInfoPanel panel = GetDialogByName("battlepets_info") as RxBattlePetsInfoPanel;
			if (panel != null) {
				panel.Hide();
			}
		}
		/// <summary>
		/// Only opens for a non-null pet state. A new result panel is built on each call, so every
		/// hatch gets its own panel.
		/// </summary>
		protected virtual void ShowBattlepetHatchResultPanel(game.messages.battlepets.RxBattlePets_PetState petState = null) {
			if (petState != null) {
				RxBattlePetsHatchResultPanel panel = new RxBattlePetsHatchResultPanel(petState);
				panel.name = "battlepets_hatch_result";
				panel.ShowModal(true);
			}
		}
		/// <summary>
		/// Hides the "crossPromo" bundle offer when the tutorial spotlight turns on. Turning the
		/// spotlight off does nothing.
		/// </summary>
		virtual public void OnTutorialSpotlightToggled(bool toggled) {
			if (toggled) {
				RxBundleOfferDialog bodialog = m_dialogs["crossPromo"] as RxBundleOfferDialog;
				if (bodialog != null) {
					bodialog.Hide();
				}
			}
		}
		/// <summary>
		/// Both the hero and the new level are ignored here. Every level-up just opens a fresh
		/// level-up dialog.
		/// </summary>
		virtual public void OnHeroLevelUp(RxHeroLocal hero, uint newLevel) {
			ShowLevelUpDialog();
		}
		virtual public void ShowLevelUpDialog() {
			RxLevelUpDialog dialog = new RxLevelUpDialog();
			dialog.Show(true, 1, false);
		}
		/// <summary>
		/// The banner is not shown while the player is in the pet hub. A new banner is created on
		/// each call.
		/// </summary>
		virtual public void ShowMapNameBanner(string mapId, double scale = 1) {
			if (!RxMaster.IsInPetHub()) {
				RxMapNameBannerDisplay banner = new RxMapNameBannerDisplay();
				banner.name = "mapNameBannerDisplay";
				banner.SetMapName(mapId);
				banner.Show(true, 1, false);
			}
		}
		virtual public void ShowPartySizeWarningDialog(string mapName) {
			RxPartySizeWarningDialog dialog = new RxPartySizeWarningDialog(mapName);
			dialog.ShowModal();
		}
		/// <summary>
		/// The leaderboard id is set on every call, so a reused panel switches to the requested
		/// board. The dialog is returned to the caller.
		/// </summary>
		virtual public RxDialog ShowLeaderboardRewardsDialog(string leaderboardId) {
			game.ui3d.leaderboards.RxLeaderboardRewardsPanel dialog = GetDialogByName("leaderboard_rewards") as game.ui3d.leaderboards.RxLeaderboardRewardsPanel;
			if (dialog == null) {
				dialog = new game.ui3d.leaderboards.RxLeaderboardRewardsPanel("leaderboard_rewards");
				dialog.name = "leaderboard_rewards";
			}
			dialog.SetLeaderboardId(leaderboardId);
			dialog.ShowModal(true);
			return dialog;
		}
		/// <summary>
		/// SetOffer runs before ShowModal, so a reused dialog shows the current offer.
		/// </summary>
		virtual public RxDialog ShowInsufficientCurrencyInfoDialog(RxStore_OfferInfo offer) {
			game.ui3d.shop.RxInsufficientCurrencyInfoDialog dialog = GetDialogByName("insufficientCurrencyInfo") as game.ui3d.shop.RxInsufficientCurrencyInfoDialog;
			if (dialog == null) {
				dialog = new game.ui3d.shop.RxInsufficientCurrencyInfoDialog("purchase_dialogs", "mc/insufficientCurrencyDialog", false);
				dialog.name = "insufficientCurrencyInfo";
			}
			dialog.SetOffer(offer);
			dialog.ShowModal(true, true);
			return dialog;
		}
		virtual public RxDialog ShowCrossPromoLinkDialog(string linkUrl, string imageUrl, string titleId, string buttonId) {
			game.ui3d.dialogs.RxCrossPromoLinkDialog dialog = GetDialogByName("crossPromoLink") as game.ui3d.dialogs.RxCrossPromoLinkDialog;
			if (dialog == null) {
				dialog = new game.ui3d.dialogs.RxCrossPromoLinkDialog("tablet_cross_promo","cross_promo_link_dialog");
				dialog.name = "crossPromoLink";
			}
			// Packs the four arguments into one dynamic object, one key per value, in the shape
			// passed to SetData.
			dynamic eventData = _root.Object_fn.Object(new string[] {"linkUrl","promoImageUrl", "titleLabelId", "linkButtonLabelId"}, new object[] {linkUrl, imageUrl, titleId, buttonId});
			dialog.SetData(eventData);
			dialog.ShowModal(true,true);
			return dialog;
		}
		/// <summary>
		/// Runs only when a debug shared-object file is available. It writes the active panel id
		/// and the top-most dialog's name. A missing value is written as "none"; a top-most dialog
		/// with a null name is written as "unnamed".
		/// </summary>
		virtual public void UpdateDebugStateInfo() {
			RxSharedObjectFile c = RxMain.instance.GetDebugSharedObjectFile();
			if (c != null)
			{
				string topMostPanel = null;
				RxDialog dialog = GetTopMostDialog();
				if (dialog != null) {
					topMostPanel = dialog.name;
				} else {
					topMostPanel = "none";
				}
				c.SetString("activeUIPanel", m_activePanelId != null? m_activePanelId : "none");
				c.SetString("topMostUIPanel", (topMostPanel != null? topMostPanel : "unnamed"));
			}
		}
		virtual public void ShowElementalInfoPanel() {
			// The argument 0 and the asset names select a dialog layout that holds one message
			// slot per element. That layout is filled in below.
			RxAlert dialog = new RxAlert(0, "skillspanel_rune", "mc/elementalInfoDialog");
			dialog.ConfigureButtonVisiblity(true, false, false, true, -1); // showAccept, showCancel, showDecline, showRetry, buttonsStyle
			dialog.SetAcceptButtonLabel("button_label_okay");
			dialog.SetTitleId("dialog_elemental_info_title");
			// Each SetMessageId call fills the slot named by its last argument, so the info text
			// and each of the five element texts go to separate fields.
			dialog.SetMessageId("dialog_elemental_info_message_Info", null, false, "Info");
			dialog.SetMessageId("dialog_elemental_info_message_Fire", null, false, "Fire");
			dialog.SetMessageId("dialog_elemental_info_message_Nature", null, false, "Nature");
			dialog.SetMessageId("dialog_elemental_info_message_Water", null, false, "Water");
			dialog.SetMessageId("dialog_elemental_info_message_Dark", null, false, "Dark");
			dialog.SetMessageId("dialog_elemental_info_message_Light", null, false, "Light");
			dialog.SetAutoCloseOnButtonClick(true);
			// Auto layout is turned off, presumably so the layout's fixed element slots keep their
			// positions.
			dialog.SetAutoLayout(false);
			dialog.ShowModal();
		}
		/// <summary>
		/// The plural display name is used when it is non-empty; otherwise the singular dispName is
		/// used. The cap is the item's inventoryMax, which defaults to -1, plus the guild inventory
		/// bonus. For example, a max of 50 with a bonus of 10 shows 60.
		/// </summary>
		virtual public void ShowItemAtInventoryCapDialog(string itemName, bool isLockbox = false) {
			string displayName;
			string dispNamePlural = RxGlobalAssets.s_itemCSV.GetMappedString("dispNamePlural", itemName);
			if (dispNamePlural != null && dispNamePlural != string.Empty) {
				displayName = dispNamePlural;
			} else {
				displayName = RxGlobalAssets.s_itemCSV.GetMappedString("dispName", itemName);
			}
			int maxCount = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", itemName, -1);
			var changeBonus = RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(itemName);
			maxCount += changeBonus;
			RxAlert dialog = new RxAlert();
			dialog.name = "itemAtInventoryCap";
			dialog.SetTitleId("dialog_title_item_at_inventory_cap");
			// The name and the cap fill the message's two variables. Lockboxes use their own
			// message id.
			dialog.SetMessageId(isLockbox ? "lockbox_message_item_at_inventory_cap" : "dialog_message_item_at_inventory_cap", _root.Array_fn.Array((object)new object[] {displayName, maxCount}));
			dialog.SetDefaultButton(1);
			dialog.SetAnimationsEnabled(false);
			dialog.SetAutoCloseOnButtonClick(true);
			dialog.ConfigureButtonVisiblity(false, true, false, false, -1);  // showAccept, showCancel, showDecline, showRetry, buttonsStyle
			dialog.SetDeclineButtonLabel("LABEL_OK");
			dialog.ShowModal(true);
		}
		/// <summary>
		/// Passes everything through to the base dispatcher. The only change is that
		/// useWeakReference defaults to true instead of Flash's default of false, so listeners
		/// added without that argument are held weakly.
		/// </summary>
		override public void addEventListener(string type, Delegate listener, bool useCapture = false, int priority = 0, bool useWeakReference = true) {
			base.addEventListener(type, listener, useCapture, priority, useWeakReference);
		}
		virtual public Rx3DTimedDialogsManager GetTimedDialogsManager() {
			return m_timedDialogsManager;
		}
		/// <summary>
		/// Collects names of UI elements that are currently tweening. It first reads each tween's
		/// target, then the keys of the tween master list, so one element can be listed twice. Each
		/// name ends with a newline, and non-UI targets are skipped.
		/// </summary>
		virtual public string DumpTweens() {
			string dump = string.Empty;
			Vector<engine.tween.Tween> list = engine.tween.Tween.getAllTweens();
			foreach (dynamic tween in list) {
				object target = tween.target;
				RxUI3DElement element = target as RxUI3DElement;
				if (element != null) {
					dump += element.name + "\n";
				}
			}
			flash.utils.Dictionary masterList = engine.tween.Tween.masterList;
			Vector<object> keys = RxUtilities.GetDictionaryKeys(masterList);
			foreach (object key in keys) {
				RxUI3DElement display = key as RxUI3DElement;
				if (display != null) {
					dump += display.name + "\n";
				}
			}
			return dump;
		}
	/// <summary>
	/// Reuses the "guildRaidRewards" panel when it exists; otherwise creates and names one. It is
	/// shown as a plain, non-modal dialog.
	/// </summary>
	public virtual void ShowGuildRaidRewardsDialog () {
		
		game.ui3d.guilds.RxGuildRaidRewardsPanel dialog = this.GetDialogByName("guildRaidRewards") as game.ui3d.guilds.RxGuildRaidRewardsPanel;
		if (dialog == null) {
			dialog = new game.ui3d.guilds.RxGuildRaidRewardsPanel();
			dialog.name = "guildRaidRewards";
		}
		dialog.Show();
		
	}


}
}
