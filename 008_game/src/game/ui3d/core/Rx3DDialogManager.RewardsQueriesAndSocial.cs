/*
 * Shows, hides, finds and tracks dialogs on the 3D UI, and reacts when they leave the stage or
 * when mission and quest state changes. Dialogs are kept in m_dialogs by their name. Most Show
 * methods first look a dialog up with GetDialogByName, build and name one only if none is found,
 * then show it, so repeated calls reuse one instance. Reward panels report their close through
 * removedFromStage to OnDialogRewardsPanelClosed, which sends mission operation requests through
 * HandleMissionDialogClose. OnDialogRemovedFromStage drops the name from m_dialogs, runs the
 * loading-screen follow-up, and clears m_activePanelId before showing queued hub dialogs.
 */
using _root;
using flash.events;
using game.quest;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace game.ui3d.core{
	public partial class Rx3DDialogManager : EventDispatcher
	{
		/// <summary>
		/// Built on first use in GetDialogByName and then reused by every instance for each name
		/// lookup in m_dialogs.
		/// </summary>
		private static PSGetIndex s_getDialogSite;
		/// <summary>
		/// Built on first use in OnDialogRemovedFromStage and then reused to null out a dialog's
		/// entry in m_dialogs before the entry is deleted.
		/// </summary>
		private static PSSetIndex s_setDialogSite;

		/// <summary>
		/// dynamic methods            
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		/// <summary>
		/// Finishes active mission dialogs that are currently being displayed.
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void FinishMissionDialogs(){
			// Each lookup is null-checked on its own, since either dialog may be open without the
			// other.
			var dialog = GetDialogByName("missionInfoDialog");
			if(dialog != null){
				dialog.Hide(false);
			}
			dialog = GetDialogByName("vendorUnlockDialog");
			if(dialog != null){
				dialog.Hide(false);
			}
		}
		
		/// <summary>
		/// Shows the dungeon reward dialog for a given mission.
		/// @param {String} missionId    
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowDungeonRewardDialog(string missionId){
			// If a mission info, vendor unlock or dungeon reward dialog is already registered, the
			// request is dropped, not queued, so a second dungeon reward call while one is open
			// does nothing.
			if(CanShowMissionInfoDialog()){
				var rewardDialog = new game.ui3d.quest.RxDungeonRewardsPanel("dungeons", "mc/dungeonRewardsPanel", false);
				rewardDialog.SetMissionId(missionId);
				// This name is one of the three that CanShowMissionInfoDialog checks, so while
				// this panel is registered it blocks further reward dialogs.
				rewardDialog.name = "dungeonReward";
				// The last argument makes this a weak-reference listener, so the listener alone
				// does not keep the panel alive; the close is handled when the panel leaves the
				// stage.
				rewardDialog.addEventListener("removedFromStage", new Action<Event>(OnDialogRewardsPanelClosed), false, 0, true);
				rewardDialog.ShowModal(true, false, -1, false);
			}
		}
		
		/// <summary>
		/// @private    
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		protected virtual void OnDialogRewardsPanelClosed(Event @event){
			// The panel's type picks the branch. A dungeon panel acts only if the player confirmed
			// it, an arena panel always passes its share toggle, and a PvP panel always passes
			// false for sharing.
			if(@event.target is game.ui3d.quest.RxDungeonRewardsPanel){
				var rewardDialog = @event.target as game.ui3d.quest.RxDungeonRewardsPanel;
				if(rewardDialog.WasConfirmed()){
					HandleMissionDialogClose(rewardDialog.GetMissionIndex(), rewardDialog.IsShareButtonToggled());
				}
			}
			if(@event.target is game.ui3d.arena.RxArenaRewardsPanel){
				var arenaDialog = @event.target as game.ui3d.arena.RxArenaRewardsPanel;
				HandleMissionDialogClose(arenaDialog.GetMissionIndex(), arenaDialog.IsShareButtonToggled());
			}
			if(@event.target is game.ui3d.pvp.RxPvPRewardsPanel){
				var pvpDialog = @event.target as game.ui3d.pvp.RxPvPRewardsPanel;
				HandleMissionDialogClose(pvpDialog.GetMissionIndex(), false);
			}
		}

		/// <summary>
		/// Shows the arena reward dialog for a given mission.
		/// @param {String} missionId    
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowArenaRewardDialog(string missionId){
			if(CanShowMissionInfoDialog()){
				var rewardDialog = new game.ui3d.arena.RxArenaRewardsPanel(missionId);
				// Unlike "dungeonReward", this name is not checked by CanShowMissionInfoDialog, so
				// an open arena panel does not block other reward dialogs.
				rewardDialog.name = "arenaReward";
				rewardDialog.addEventListener("removedFromStage", new Action<Event>(OnDialogRewardsPanelClosed), false, 0, true);
				rewardDialog.ShowModal(true, false, -1, false);
			}
		}
		
		/// <summary>
		/// Shows the pvp reward dialog for a given mission.
		/// @param {String} missionId    
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowPvPRewardDialog(string missionId){
			if(CanShowMissionInfoDialog()){
				var rewardDialog = new game.ui3d.pvp.RxPvPRewardsPanel(missionId);
				rewardDialog.name = "pvpReward";
				rewardDialog.addEventListener("removedFromStage", new Action<Event>(OnDialogRewardsPanelClosed), false, 0, true);
				rewardDialog.ShowModal(true, false, -1, false);
			}
		}
		/// <summary>
		/// Show pet battle raid complete dialog
		/////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual RxDialog ShowRaidCompleteDialog(game.messages.petraiding.RxPetRaiding_MatchData matchData){
			// The panel is reused if one is registered, and the new match data is set on each call
			// before the panel is shown again.
			var rd = GetDialogByName("battlepets_raid_complete") as game.ui3d.battlepets.RxBattlePetsRaidCompletePanel;
			if(rd == null){
				rd = new game.ui3d.battlepets.RxBattlePetsRaidCompletePanel();
				rd.name = "battlepets_raid_complete";
			}
			rd.SetRaidResults(matchData);
			rd.ShowModal(true, false, -1, true);
			return rd;
		}

		/// <summary>
		/// @private
		/// Handle displaybled missions such as the mission rewards dialog close.
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		protected virtual void HandleMissionDialogClose(int missionIndex, bool shareButtonToggled){
			
			// Both values are read from the mission manager by slot index. Only slot states 1, 3
			// and 4 lead to a request, and states 3 and 4 only while in the hub.
			var missionState = game.mission.RxMissionManager.instance.GetSlotState(missionIndex);
			var missionId = game.mission.RxMissionManager.instance.GetSlotMissionId(missionIndex);			
			switch(missionState){
				case 1:{
					// For example, a slot in state 1 sends operation 0 for that slot whether or
					// not the player is in the hub.
					game.mission.RxMissionManager.SendMissionOperationRequest(0, missionIndex, null);
					break;
				}
				case 3:{
					if(RxMain.InHub()){
						// State 3 sends operation 1, and only in the hub; outside it the close
						// causes no request.
						game.mission.RxMissionManager.SendMissionOperationRequest(1, missionIndex, null);
					}
					break;
				}		
				case 4:{
					if(RxMain.InHub()){
						// State 4 sends operation 8, and also only in the hub.
						game.mission.RxMissionManager.SendMissionOperationRequest(8, missionIndex, null);
					}
				break;
				}
			}
		}
		
		/// <summary>
		/// Determines whether mission info dialogs can be shown.
		/// @return {Boolean}    
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual bool CanShowMissionInfoDialog(){
			// True only when none of these three names has a registered dialog; the three reward
			// Show methods use this as their gate.
			return GetDialogByName("missionInfoDialog") == null 
				&& GetDialogByName("vendorUnlockDialog") == null
				&& GetDialogByName("dungeonReward") == null;
		}

		/// <summary>
		/// @private
		/// Shows the xfl test panel
		/// @param xflFileName The xfl filename
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowXFLTestPanel(string xflFileName = "test"){
			// The file name is used only when the panel is built, so while an "xflTest" panel is
			// registered a different xflFileName has no effect.
			var xflTestPanel = GetDialogByName("xflTest") as game.ui3d.panels.RxXFLTestPanel;
			if(xflTestPanel == null){
				xflTestPanel = new game.ui3d.panels.RxXFLTestPanel(xflFileName, null, false, 0);
				xflTestPanel.name = "xflTest";
			}
			
			ShowDialog(xflTestPanel, -1, -1);
		}

		/// <summary>
		/// Hides all active dialogs
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void HideAll(Vector<RxUI3DElement> exceptions = null){
			bool restorePanelId = false;
			RxDialog dialog;
			// The loop runs from the last index down, so indexes still to visit stay valid if a
			// hidden dialog leaves m_activeDialogs. An index past the end is logged and skipped,
			// not thrown.
			for(var i = (int)(m_activeDialogs.length - 1); i >= 0; i--){
				try{
					dialog = m_activeDialogs[i];
				}
				catch(RangeError){
					engine.core.RxLog.Error("Rx3DDialogManager: Caught range exception in HideAll()", _root.Object_fn.Object(new string[]{"i", "length"}, new object[]{i, m_activeDialogs.length}));
					continue;
				}
				
				if(dialog != null){
					// A dialog in exceptions stays open, and if it is the active panel,
					// restorePanelId keeps m_activePanelId from being cleared below.
					if(exceptions != null && exceptions.indexOf(dialog)!=-1){
						if(dialog.name == m_activePanelId){
							restorePanelId = true;
						}
						continue;
					}
				
					// The loading screen is never hidden here, even if it is not in exceptions.
					if(dialog.name != "loadingScreen"){
						dialog.Hide(false);
					}
				}
				else{
					engine.core.RxLog.Error("null dialog in activeDialog vector!", null);
				}
			}
			
			// Mouse limits to actors and targets, and the spotlight, are lifted only if the stage
			// reports that the mouse is restricted.
			if(RxUI3DStage.instance.IsMouseRestricted()){
				RxUI3DStage.instance.RestrictMouseEventsToActors(null);
				RxUI3DStage.instance.RestrictMouseEventsToTargets(null);
				RxUI3DStage.HideSpotlight(null, true);
			}
			// The active panel id is cleared unless an excepted dialog still holds it, but the
			// vendor spawner name is always cleared.
			if(!restorePanelId){
				m_activePanelId = null;
			}
			m_activePanelVendorSpawnerName = null;
			
			UpdateDebugStateInfo();
		}
		
		/// <summary>
		/// Gets the number of modal dialogs.
		/// @return {Number}    
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual int GetNumModalDialogs(){
			// OnModalDialogRemovedFromStage lowers this count by one each time a modal dialog
			// leaves the stage.
			return m_numModalDialogs;
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual RxDialog GetDialogByName(string name){
			if(s_getDialogSite == null){
				s_getDialogSite = new PSGetIndex();
			}
			// m_dialogs is indexed by dialog name; callers treat a null result as meaning no
			// dialog is registered under that name.
			return s_getDialogSite.GetIndexToReference<RxDialog>(m_dialogs, name);
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual RxDialog GetActivePanel(){
			// A null or empty id returns null with no lookup.
			if(!string.IsNullOrEmpty(m_activePanelId)){
				return GetDialogByName(m_activePanelId);
			}
			
			return null;
		}

		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		private RxDialog GetTopMostDialog(bool onlyBackKeyEnabledDialogs = false){	
			// Picks the dialog with the highest root layer index. Ties on layer go to the dialog
			// with the higher child index in its parent.
			RxDialog topDialog = null;
			int topDialogIndex = -1;
			int topDialogChildIndex = -1;
			for(int i=0; i<m_activeDialogs.length; i++){
				var dialog = m_activeDialogs[i];
				if(dialog != null){
					// With the flag set, dialogs whose back key is disabled are skipped, so the
					// result is the topmost dialog that can take a back key.
					if(onlyBackKeyEnabledDialogs && !dialog.IsBackKeyEnabled()){
						continue;
					}
					var rootLayerIndex = dialog.GetIndexOfRootLayer();
					// Dialogs with layer -1 are never picked. Since topDialogIndex starts at -1,
					// the first dialog with layer 0 or more is taken.
					if(rootLayerIndex != -1 && rootLayerIndex >= topDialogIndex){
						// Example: A is on layer 2 at child index 5, and B is on layer 2 at child
						// index 3, so B is skipped. A parentless dialog on a tied layer is
						// skipped, and an equal child index lets the later dialog in the list win.
						if(rootLayerIndex == topDialogIndex && (dialog.parent == null || dialog.parent.getChildIndex(dialog) < topDialogChildIndex)){
							continue;
						}
						
						topDialog = dialog;
						topDialogIndex = rootLayerIndex;
						if(dialog.parent != null){
							topDialogChildIndex = dialog.parent.getChildIndex(dialog);
						}
						else{
							// A parentless winner sets the tie value to -1, so any parented dialog
							// on the same layer can take its place.
							topDialogChildIndex = -1;
						}
					}
				}
			}
			
			return topDialog;
		}
			
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual bool IsDialogVisible(string panelId, string context = null){
			var dialog = GetDialogByName(panelId);
			if(dialog != null){
				// A registered dialog that is off the stage counts as not visible. A null context
				// matches any context.
				return dialog.stage != null && (context == null || dialog.GetContext() == context);
			}
			return false;
		}
		
		/// <summary>
		/// This function removes event listeners (one time) and decrements the number of active modal dialogs
		/// @private		
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		protected virtual void OnModalDialogRemovedFromStage(Event @event){
			(@event.target as EventDispatcher).removeEventListener("removedFromStage", new Action<Event>(OnModalDialogRemovedFromStage), false);
			// The listener is removed before the count drops, so each time the handler runs the
			// count falls by exactly one.
			--m_numModalDialogs;
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		protected virtual void OnDialogRemovedFromStage(Event @event){
			// The target is assumed to be an RxDialog; its name is the key into m_dialogs.
			var dialog = @event.target as RxDialog;
			string dialogName = dialog.name;
			
			// The name entry is nulled and then deleted, only if the name is non-empty and is a
			// key in m_dialogs; otherwise the map is left alone.
			if(!string.IsNullOrEmpty(dialogName) && Dynamic.hasOwnProperty(m_dialogs, dialogName)){
				if(s_setDialogSite == null){
					s_setDialogSite = new PSSetIndex();
				}
				s_setDialogSite.SetIndexToObject(m_dialogs, dialogName, null);
				Support.Delete(m_dialogs, dialogName);
			}
			
			// Closing the loading screen triggers the local-cache prompt, the queued intro and the
			// queued hub dialogs in OnLoadingScreenHidden.
			if(dialogName == "loadingScreen"){
				OnLoadingScreenHidden();
			}

			if(dialogName == "levelcompletedialog"){
				var levelCompleteDialog = dialog as game.ui3d.hud.RxLevelCompleteDialog;
				// A fail screen closed while the quest manager says the level is not failed but is
				// complete runs OnLevelComplete, so the success path still happens.
				if(levelCompleteDialog != null && levelCompleteDialog.IsFailScreen() && game.quest.RxQuestManager.IsLevelFailed() == false){
					if(game.quest.RxQuestManager.IsLevelComplete()){
						OnLevelComplete(null);
					}
				}
			}
			
			// The event is built only if someone listens, and it carries the removed dialog.
			if(hasEventListener("dialogHide")){
				dispatchEvent(new game.ui.events.RxUIEvent("dialogHide", false, false, dialog));
			}
			// Closing the active panel clears it and its vendor spawner name, then lets queued hub
			// dialogs show.
			if((m_activePanelId != null) && m_activePanelId == dialogName){
				m_activePanelVendorSpawnerName = null;
				m_activePanelId = null;
				
				ShowQueuedHubDialogs();
			}
			
			// The listener is removed so a dialog shown again later does not run this handler
			// twice for one removal.
			dialog.removeEventListener("removedFromStage", new Action<Event>(OnDialogRemovedFromStage), false);
			UpdateDebugStateInfo();
		}
		
		/// <summary>
		/// Called when the loading screen closes, and also passed as the callback to the
		/// local-cache dialog so this logic runs again when that dialog is done. The
		/// RxLoadingScreenHidden event is sent on every call.
		/// </summary>
		private void OnLoadingScreenHidden(){
			bool showingLocalCacheDialog = false;
			if(!RxMain.InHub()){
				// show local cache request dialog
				var rumbleBucket = engine.core.RxLaunchParameters.GetInt("rumble_bucket");
				var localCacheRequestBucket = engine.core.RxLaunchParameters.GetInt("localCacheRequestBucketPreReq");
				// Example: with rumble_bucket 3 and a prerequisite of 5, the check passes; with
				// both at 5 it fails.
				bool meetsBucket = (rumbleBucket < localCacheRequestBucket);	// if the rumble bucket is less than localCacheRequestBucket, then they should be introduced to the localCacheRequest dialog
				if(meetsBucket && game.mission.RxMissionManager.instance.IsMissionCompleted(engine.core.RxLaunchParameters.GetString("localCacheRequestMissionPreReq"))){
					showingLocalCacheDialog = RxUI.RequestLocalCacheDialog(new Action(OnLoadingScreenHidden));
				}
			}
			
			if(!showingLocalCacheDialog){
				// A queued quest's intro takes priority. Hub dialogs show only if no quest is
				// queued or PlayQueuedIntroSequence returns false.
				if (s_queuedQuest == null || !PlayQueuedIntroSequence()){
					ShowQueuedHubDialogs();
				}
			}
			
			if(hasEventListener("RxLoadingScreenHidden")){
				dispatchEvent(new game.ui.events.RxUIEvent("RxLoadingScreenHidden", false, false, null));
			}
		}
		
		/// <summary>
		/// @public
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void OnLevelContinue(game.messages.quest.RxQuest_LevelContinue msg){
			// Both lookups run before the check, because whether the complete dialog is a fail
			// screen decides whether a continue dialog may be built.
			var continueDialog = GetDialogByName("levelcontinuedialog") as game.ui3d.hud.RxLevelContinueDialog;
			var completeDialog = GetDialogByName("levelcompletedialog") as game.ui3d.hud.RxLevelCompleteDialog;
				
			if(continueDialog == null){
				// A new continue dialog is built only when no continue dialog exists yet and
				// either there is no complete dialog or it is a fail screen.
				if (completeDialog == null || completeDialog.IsFailScreen()){
					// The friend found by the message's payer key is passed to the continue
					// dialog.
					engine.social.RxFriend friend = engine.social.RxSocial.instance.GetFriendWithRumKey(msg.paidByPlayerGukey, false, null, null, null);
					continueDialog = new game.ui3d.hud.RxLevelContinueDialog(friend);
					continueDialog.name = "levelcontinuedialog";
					continueDialog.Show(true, 0, false, -1);
				}
			}
		}
		
		/// <summary>
		/// Restores the Message Center if it's not already displayed
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowMessageCenter(bool animate = true){
			// An already registered Message Center is left as it is, and Show is not called again.
			var messageCenter = GetDialogByName("messageCenter") as game.ui3d.social.RxMessageCenter;
			if(messageCenter == null){
				messageCenter = new game.ui3d.social.RxMessageCenter();
				messageCenter.name = "messageCenter";
				messageCenter.Show(animate, 6, true, -1);
			}
		}
		
		/// <summary>
		/// Hides the Message Center if it's displayed
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void HideMessageCenter(bool animate = true){
			var messageCenter = GetDialogByName("messageCenter") as game.ui3d.social.RxMessageCenter;
			if(messageCenter != null){
				messageCenter.Hide(animate);
			}
		}
		
		/// <summary>
		/// Toggles the Message Center
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ToggleMessageCenter(bool animate = true){
			// Toggles by registration alone; a registered Message Center is hidden even if it is
			// off the stage.
			var messageCenter = GetDialogByName("messageCenter") as game.ui3d.social.RxMessageCenter;
			if(messageCenter != null){
				HideMessageCenter(animate);
			}
			else{
				ShowMessageCenter(animate);
			}
		}
		
		/// <summary>
		/// @public
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void OnMissionStateUpdated(game.mission.RxMissionEvent @event){

			// The slot's state is read fresh from the mission manager, not from the event.
			int state = (int)game.mission.RxMissionManager.instance.GetSlotState(@event.slotIndex);
			
			// update list when mission state updated so it's in sync for doublecolumn panels
			game.ui3d.quest.RxAchievementsPanel achievementsPanel = GetDialogByName("achievements") as game.ui3d.quest.RxAchievementsPanel;
			if(achievementsPanel != null){
				achievementsPanel.UpdateAchievementList();
			}
			
			// Any state but 3 sets m_checkForMissionTutorials in the hub or on map "b01m001".
			if(state != 3){
				if(RxMaster.IsInHub() || RxMaster.GetMapName() == "b01m001"){
					m_checkForMissionTutorials = true;
				}
			}

			// Queued hub dialogs show only in the hub when the game is not loading and the loading
			// screen is not visible. Otherwise they wait for OnLoadingScreenHidden.
			if(!game.core.RxGameEventDispatcher.instance.IsGameLoading() && RxMaster.IsInHub() && !IsDialogVisible("loadingScreen")){
				// Show the dialogs with a delay if we have just completed a mission
				double delay = 0.0;
				
				// A delay applies only to state 3. Panel task types and "useSkill" tasks each read
				// their own launch parameter, and other tasks have no delay.
				if(state == 3){
					if(game.mission.RxMissionManager.instance.IsPanelTaskType(@event.slotIndex)){
						delay = engine.core.RxLaunchParameters.GetNumber("missionCheckDelay_panelTaskType");
					}
					else if(game.mission.RxMissionManager.instance.GetMissionTaskType(@event.slotIndex) == "useSkill"){
						delay = engine.core.RxLaunchParameters.GetNumber("missionCheckDelay_useSkill");
					}
				}
			  
				// Example: a "useSkill" delay of 1.5 defers ShowQueuedHubDialogs through
				// Tween.delayedCall(1.5). A delay of 0 or less shows the dialogs at once.
				if(delay > 0.0){
					engine.tween.Tween.delayedCall(delay, new Action(ShowQueuedHubDialogs), null);
				}
				else{
					ShowQueuedHubDialogs();
				}
			}
		}

		/// <summary>
		/// @public
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void OnQuestStateChanged(game.quest.RxQuestEvent @event){
			
			// The event's fields are cast to fixed types; the state numbers are compared as uint.
			uint newState = (uint)@event.newState;
			uint oldState = (uint)@event.oldState;
			string questId = (string)@event.questId;
			bool taskProgressChanged = (bool)@event.taskProgressChanged;
			string json;
			// Tutorial and intro logic runs only on a real state change. A task-progress update
			// with the same state skips to the level complete dialog.
			if (newState != oldState){
				if (newState == 1){
					RxUI.CheckStartTutorialScript("startquest", questId);
					json = game.quest.RxQuestManager.GetQuestStartDialogSequence(questId);
					if(json != null){
						// The quest is queued whenever it has a start sequence. While loading, it
						// is played later from OnLoadingScreenHidden through s_queuedQuest.
						s_queuedQuest = questId;
						if (!game.core.RxGameEventDispatcher.instance.IsGameLoading()){
							PlayQueuedIntroSequence();
						}
					}
					
				}else if(newState == 2){
					// Only the quest named by "firstMapCompleteQuestId", moving from 1 to 2,
					// triggers the external tutorial-completed call.
					if ((questId == engine.core.RxLaunchParameters.GetString("firstMapCompleteQuestId")) && ((int)oldState == 1) && ((int)newState == 2)){
						game.core.RxExternalInterface.calrerioTutorialCompleted();
					}
					RxUI.CheckStartTutorialScript("completequest", questId);
				}
			}

			// An open level complete dialog gets every quest event, including progress updates
			// with no state change.
			game.ui3d.hud.RxLevelCompleteDialog levelCompleteDialog = GetDialogByName("levelcompletedialog") as game.ui3d.hud.RxLevelCompleteDialog;
			if(levelCompleteDialog != null){
				levelCompleteDialog.OnQuestStateChanged(questId, (int)oldState, (int)newState, taskProgressChanged);
			}
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.skills.RxAssignActionDialog ShowAssignActionDialog(game.ui3d.skills.RxSkillBarSlot targetSlot){
			// Game panels are hidden first so the assign dialog shows alone.
			HideGamePanels(false);
			
			var assignActionDialog = GetAssignActionDialog();
			if(assignActionDialog == null){
				// The skill-slot flag is set only when the dialog is built, so SetIsAssigningSkill
				// below sets it again on each call for a reused dialog.
				assignActionDialog = new game.ui3d.skills.RxAssignActionDialog(targetSlot.IsSkillSlot(), null, null, false, 0);
				assignActionDialog.name = "assignActionDialog";
			}
			
			int col = 4; // default to landscape layout
			if(engine.core.RxTarget.IsMobile()){
				col = 6; // portrait layout
			}
			
			assignActionDialog.SetTargetSlot(targetSlot);
			assignActionDialog.SetIsAssigningSkill(targetSlot.IsSkillSlot());
			assignActionDialog.SetAnimationsEnabled(false);
			// The column count is passed as the second argument to Show.
			assignActionDialog.Show(false, col, true, -1);
			
			return assignActionDialog;
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void HideAssignActionDialog(){
			var assignActionDialog = GetAssignActionDialog();
			if(assignActionDialog != null){
				assignActionDialog.Hide(false);
			}
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.skills.RxAssignActionDialog GetAssignActionDialog(){
			return GetDialogByName("assignActionDialog") as game.ui3d.skills.RxAssignActionDialog;
		}

		
		///////////////////////////////////////////////////////
		// add friends reminder
		///////////////////////////////////////////////////////
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.controls.RxDialog ShowAddFriendsReminderDialog(){
			var addFriendsReminder = new game.ui3d.social.RxInviteFriendReminderDialog();
			addFriendsReminder.ShowModal(true, false, -1, false);
			return addFriendsReminder;
		}

		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowInviteFriendsPanel(string uiSource = null){
			
			// On mobile, a Facebook account that is logged in gets the account manager's invite
			// dialog, and every other case gets the in-game invite dialog. On other targets a
			// JavaScript frame is opened.
			if(engine.core.RxTarget.IsMobile()){
				bool isFB = false;
				if(game.core.RxAccountManager.instance.IsLoggedIn()){
					string accountType = game.core.RxAccountManager.instance.GetCurrentAccountType();
					if(accountType == "facebook"){
						game.core.RxAccountManager.instance.ShowInviteFriendsDialog(null);
						isFB = true;
					}
				}
				if(!isFB){
					ShowInviteFriendToKRDialog(null);
				}
			}
			else{
				// m_addFriendsDialogVisible stops a second frame from opening until
				// OnAddFriendsPanelClosed resets it.
				if(!m_addFriendsDialogVisible){
					m_addFriendsDialogVisible = true;
					game.core.RxGameEventDispatcher.instance.OnJavaScriptFrameOpened();
					game.ui.core.RxUI.OnShowJavascriptFrame();
					RxUI.SetFullScreen(false);
					game.core.RxExternalInterface.launchInviteFriends();
					
					// Telemetry is sent only on the desktop path, tagged with uiSource and
					// "addfriends".
					var uiTelemetry = game.ui.core.RxUITelemetry.CreateUITelemetryDataObject(uiSource, "addfriends", null, null, null, null);
					game.telemetry.RxTelemetry.SendUIShowOfferTelemetryEvent(uiTelemetry, null);
				}
			}
		}

		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowAddFriendsPanel(string uiSource = null){
			var addFriendsDialog = GetDialogByName("add_friends") as game.ui3d.social.RxAddFriendDialog;
			if(addFriendsDialog == null){
				addFriendsDialog = new game.ui3d.social.RxAddFriendDialog("add_friend_dialog", null, false, 0);
				addFriendsDialog.name = "add_friends";
			}
			addFriendsDialog.ShowModal(true, false, -1, false);
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowInviteFriendToKRDialog(string uiSource = null, bool hideFBButton = false){
			var addEmailFriendDialog = GetDialogByName("inviteToKR") as game.ui3d.social.RxInviteFriendToKRDialog;
			if(addEmailFriendDialog == null){
				addEmailFriendDialog = new game.ui3d.social.RxInviteFriendToKRDialog("invite_friend_email", null, false, 0);
				addEmailFriendDialog.name = "inviteToKR";
			}
			// The Facebook button setting is applied on every call, so a reused dialog follows the
			// latest argument.
			addEmailFriendDialog.HideFacebookButton(hideFBButton);
			addEmailFriendDialog.ShowModal(true, false, -1, false);
		}

		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ShowGuildInspector(engine.social.RxGuildData guild, bool isShowJoinButton){
			var guildInspector = GetDialogByName("guildInspector") as game.ui3d.guilds.RxGuildInspectPanel;
			if(guildInspector == null){	
				guildInspector = new game.ui3d.guilds.RxGuildInspectPanel();
				guildInspector.name = "guildInspector";
			}
			// The leaderboard id and join-button flag are set before showing, while the guild is
			// set after ShowModal.
			guildInspector.SetLeaderboardId(game.specialevents.RxSpecialEventsManager.instance.GetGuildScoreLeaderboardId());
			guildInspector.SetShowJoinButton(isShowJoinButton);
			guildInspector.ShowModal(true, false, -1, false);
			guildInspector.SetGuild(guild);
		}
		
		public virtual void ShowUpdateAvatarDialog(){
			// The whole method does nothing unless the "update_avatar_enabled" launch flag is set.
			if(!engine.core.RxLaunchParameters.GetBoolean("update_avatar_enabled")){
				return;
			}
			var updateDialog = GetDialogByName("updateAvatar") as game.ui3d.hud.RxUpdateAvatarDialog;
			if(updateDialog == null){
				updateDialog = new game.ui3d.hud.RxUpdateAvatarDialog();
				updateDialog.name = "updateAvatar";
			}
			updateDialog.ShowModal(true, false, -1, false);						
		}
		
		/// <summary>
		/// starts a chat (for now in response to right-clicking a name and selecting "Whisper")
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void StartChatConversation(string rumKey){
			// The conversation is created before the chat window is shown for that key. On mobile,
			// the window is then set to state 2 and given focus.
			engine.social.RxChatManager.instance.CreateConversation(rumKey, null, false);
			ShowChatWindow(rumKey, false);
			
			if(engine.core.RxTarget.IsMobile()){
				var chatWindow = GetChatWindow();
				if(chatWindow != null){
					chatWindow.SetState(2, true);
					chatWindow.SetFocus();
				}
			}
		}

		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual RxDialog ShowRateGameDialog(){
			// The dialog is reused if registered and shown modally each call.
			var rateGameReminder = GetDialogByName("rateGame") as game.ui3d.dialogs.RxRateGameReminderDialog;
			if(rateGameReminder == null)
			{
				rateGameReminder = new game.ui3d.dialogs.RxRateGameReminderDialog("rate_game_dialog", null, false, 0);
				rateGameReminder.name = "rateGame";
			}
			rateGameReminder.ShowModal(true, false, -1, false);
			return rateGameReminder;
		}

		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.social.RxReferAFriendPanel ShowReferAFriendPanel(bool animate = true){
			var panel = GetDialogByName("refer_a_friend") as game.ui3d.social.RxReferAFriendPanel;
			if(panel == null){
				panel = new game.ui3d.social.RxReferAFriendPanel("refer_a_friend", null, false);
				panel.name = "refer_a_friend";
			}
			panel.ShowModal(animate, false, -1, false);
			return panel;
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ToggleReferAFriendFAQ(){
			// Toggles by registration; when absent, ShowGamePanel opens it by the same name.
			var faqPanel = GetDialogByName("refer_a_friend_faq") as game.ui3d.dialogs.RxFAQDialog;
			if(faqPanel != null){
				faqPanel.Hide(true);
			}
			else{
				ShowGamePanel("refer_a_friend_faq", null, null, -1, true);
			}
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ToggleDailyLoginBonus(){
			// An open bonus panel closes only when no collection dialog is registered. When the
			// panel is absent, it opens only if the HUD controller exists and its daily login
			// button is enabled.
			var panel = GetDialogByName("daily_login_bonus_panel");
			if(panel != null){
				var collection = GetDialogByName("daily_login_bonus_collection");
				if(collection == null){
					panel.Hide(true);
				}
			}
			else if(game.ui3d.hud.RxHudButtonController.instance != null){
				var dailyLoginButton = game.ui3d.hud.RxHudButtonController.instance.GetDailyLoginButton();
				if(dailyLoginButton != null && dailyLoginButton.enabled == true){
					ShowGamePanel("daily_login_bonus_panel", null, "hud_loginbonus", -1, true);
				}
			}
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void OnAddFriendsPanelClosed(Event @event = null){
			// Undoes the desktop path of ShowInviteFriendsPanel and resets the flag so the frame
			// can open again.
			game.ui.core.RxUI.OnHideJavascriptFrame(false);
			game.core.RxGameEventDispatcher.instance.OnJavaScriptFrameClosed();
			m_addFriendsDialogVisible = false;
		}
		
		/// <summary>
		/// when a new swf is loaded, close the add friends dialog
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void OnShowSwf(){
			// Runs the close steps only when the add-friends frame is marked open.
			if(m_addFriendsDialogVisible){
				OnAddFriendsPanelClosed(null);
			}
		}
		
		///////////////////////////////////////////////////////
		// bug report panel
		///////////////////////////////////////////////////////
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ToggleBugPanel(){
			// Toggles the bug report panel; when absent, ShowGamePanel opens it with 11 as its
			// fourth argument.
			var bugPanel = GetDialogByName("reportBug") as game.ui3d.dialogs.RxBugPanel;
			if(bugPanel != null){
				bugPanel.Hide(false);
			}
			else{
				ShowGamePanel("reportBug", null, null, 11, true);
			}
		}
		
		/// <summary>
		/// @private
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		private void ShowReportBugPanel(){
			// Builds and shows a panel only when none is registered under "reportBug"; unlike the
			// other modal calls here, the second ShowModal argument is true.
			var bugPanel = GetDialogByName("reportBug") as game.ui3d.dialogs.RxBugPanel;
			if(bugPanel == null){
				bugPanel = new game.ui3d.dialogs.RxBugPanel();
				bugPanel.ShowModal(true, true, -1, false);
			}
		}

		/// <summary>
		/// @private
		/// Creates a item_promo_dialog and shows it
		/////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.controls.RxDialog ShowItemOfferDialog(game.messages.store.RxStore_OfferInfo offer, string aisleName, object dialogTextIdOverrides = null){
			// No lookup is made, so each call builds and shows a new dialog named "itemOffer".
			var dialog = new game.ui3d.dialogs.RxItemOfferDialog("item_promo_dialog", null);
			dialog.name = "itemOffer";
			dialog.SetTextOverrides(dialogTextIdOverrides);
			dialog.SetOffer(offer, aisleName);
			// Telemetry records the active panel's vendor spawner name, the offer id and the
			// aisle.
			dialog.SetTelemetryData(game.ui.core.RxUITelemetry.CreateUITelemetryDataObject(null, "itemOfferDialog", null, instance.GetActivePanelVendorSpawnerName(), offer.offerId, aisleName));
			dialog.ShowModal(true, false, -1, false);
			return dialog;
		}

		/// <summary>
		/// @private
		/// Creates a bundle_offer dialog and shows it
		/////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.controls.RxDialog ShowBundleOfferDialog(game.messages.store.RxStore_OfferInfo offer, string aisleName, object dialogTextIdOverrides = null){
			// Like the item offer, each call builds a new "bundleOffer" dialog, and its telemetry
			// uses "bundleOfferDialog".
			var dialog = new game.ui3d.dialogs.RxBundleOfferDialog("bundle_offer", null);
			dialog.name = "bundleOffer";
			dialog.SetTextOverrides(dialogTextIdOverrides);
			dialog.SetOffer(offer, aisleName);
			dialog.SetTelemetryData(game.ui.core.RxUITelemetry.CreateUITelemetryDataObject(null, "bundleOfferDialog", null, instance.GetActivePanelVendorSpawnerName(), offer.offerId, aisleName));
			dialog.ShowModal(true, false, -1, false);
			return dialog;
		}
		
		/// <summary>
		/// @private
		/// Creates the cash bundle offer dialog.
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual game.ui3d.controls.RxDialog ShowCashBundleOfferDialog(game.messages.inAppPurchasing.RxCashBundle bundle){
			// The dialog is built and filled in but not shown; the caller must show it.
			var dialog = new game.ui3d.dialogs.RxCashBundleOfferDialog("cash_bundle", bundle.panelSymbolName);
			dialog.name = "cashBundleOffer";
			dialog.SetBundleOffer(bundle);
			
			return dialog;
		}

		/// <summary>
		/// @private
		/// Returns true if timing logic relating to the cash bundle promotional offer should be applied. 
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual bool ShouldShowCashBundlePromotionButton(){
			// False during a purchase and false with no promotional bundle. True only if the timed
			// dialogs manager has shown that bundle and the player is in the hub but not in a pet
			// hub or pet raid.
			if(game.store.RxCashBundleManager.instance.purchaseInProgress){
				return false;
			}
			
			game.messages.inAppPurchasing.RxCashBundle bundle = game.store.RxCashBundleManager.instance.GetPromotionalCashBundle();
			if(bundle == null){
				return false;
			}
			
			if(m_timedDialogsManager.IsCashBundleShown(bundle.bundleId)){//bundle was shown because of prompt time and not other timings (like after a pack a leaders response)
				if(RxMaster.IsInPetHub() || RxMaster.IsInPetRaid() || !RxMaster.IsInHub()) { // dont show in pet battles
					return false;
				}
				else{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// toggle crosspromo dialog
		/// @param csvData It could be an object form a csv file or a server response.
		/// @param offer game.messages.store.RxStore_OfferInfo
		////////////////////////////////////////////////////////////////////////////////////////////
		/// </summary>
		public virtual void ToggleCrossPromoDialog(object csvData, game.messages.store.RxStore_OfferInfo offer, string aisleName, object dialogTextIdOverrides = null){
			// A dialog registered as "crossPromo" is hidden; otherwise all arguments are passed to
			// ShowCrossPromoDialog.
			var dialog = GetDialogByName("crossPromo") as game.ui3d.dialogs.RxBundleOfferDialog;
			if(dialog != null){
				dialog.Hide(false);
			}
			else{
				ShowCrossPromoDialog(csvData, offer, aisleName, dialogTextIdOverrides);
			}
		}
	}
}
