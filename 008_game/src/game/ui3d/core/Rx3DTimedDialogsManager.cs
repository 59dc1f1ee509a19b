/*
 * Decides which timed hub dialogs and HUD toasters may appear by checking rows of two CSV tables
 * against player, event, store and session state. TriggerTimedDialogs walks the panel table once
 * per map visit and asks CanTriggerPanel about each row. It hands the first eligible row to
 * TriggerDialog, which opens the matching dialog and records the showing through MarkPanelSeen.
 * The toaster lookups rank eligible toaster rows by priority, using CanTriggerToaster. Game
 * callbacks for hero deaths, buff removals, level completions and XP gains fill per-visit counters
 * that the checks read, and OnChangingMap clears several of them; offers fetched by the preload
 * methods go into a cache that the checks and the sale dialogs read.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.core{
	public class Rx3DTimedDialogsManager : _root.Object {
		/// <summary>
		/// Set once the panel table has been scanned on a visit; while it is true,
		/// TriggerTimedDialogs returns false at once. Only OnChangingMap clears it, so the scan
		/// runs at most once per map.
		/// </summary>
		private bool m_checkedForTimedDialogs;
		/// <summary>
		/// Counts local hero deaths from OnHeroDeath. The count is compared with the
		/// minNumHeroDeaths and maxNumHeroDeaths columns. TriggerTimedDialogs zeroes it after each
		/// scan, so it holds the deaths since the previous scan.
		/// </summary>
		private int m_numHeroDeaths;
		/// <summary>
		/// Source names of buffs removed from the local hero since the last map change, read by the
		/// onBuffExpired column check.
		/// </summary>
		private _root.Vector<string> m_buffsExpired;
		/// <summary>
		/// Maps a panel id to the number of levels completed since that panel was last marked seen.
		/// An entry starts at zero the first time CanTriggerPanel checks a repeatNumOfLevels row.
		/// OnLevelComplete adds one to every entry, and MarkPanelSeen sets it back to zero.
		/// </summary>
		private dynamic m_panelIdToLevelsComplete;
		/// <summary>
		/// Set by OnHeroLevelUp and cleared on map change; while it is set, itemoffer and
		/// bundleoffer panels are held back.
		/// </summary>
		private bool m_heroLeveledUp;
		/// <summary>
		/// XP added through IncrementXPGained. It is added to the hero's XP when judging whether an
		/// offer panel would come right before a level up. Level ups and map changes zero it.
		/// </summary>
		private int m_gainedXPFromMissions;
		/// <summary>
		/// Read once in the constructor from a launch parameter; gates every ConsiderVerboseOutput
		/// message.
		/// </summary>
		private bool m_verboseOutputEnabled;
		/// <summary>
		/// Offer cache keyed by bundle or offer id. A missing key means the load has not finished,
		/// a key holding null means the load failed, and any other value is the loaded offer.
		/// CanTriggerPanel relies on these three states.
		/// </summary>
		private dynamic m_cachedPaywallOffers = _root.Object_fn.Object();
		public Rx3DTimedDialogsManager (){
			m_buffsExpired = new _root.Vector<string>(0u, false);
			m_panelIdToLevelsComplete = _root.Object_fn.Object();
			// Registered with the weak-reference flag (the last argument) set, so that map changes
			// reset the visit state.
			global::game.core.RxGameEventDispatcher.instance.addEventListener("changingMap", new Action<global::game.events.RxGameEvent>(OnChangingMap), false, 0, true);
			// Exists is checked before GetBoolean, so a missing parameter leaves verbose output
			// off.
			if (global::engine.core.RxLaunchParameters.Exists("timedDialogsVerboseOutputEnabled") && global::engine.core.RxLaunchParameters.GetBoolean("timedDialogsVerboseOutputEnabled")) {
				m_verboseOutputEnabled = true;
			}
		}
		/// <summary>
		/// Debug logging that fires only when the launch parameter turned it on; the checks use it
		/// to explain each rejection.
		/// </summary>
		private void ConsiderVerboseOutput (string message){
			if (m_verboseOutputEnabled) {
				global::engine.core.RxLog.Debug(message, null);
			}
		}
		/// <summary>
		/// Scans the panel table and opens the first row that passes CanTriggerPanel and also
		/// produces a dialog. Returns true only when a dialog was shown or the rate-game flag
		/// reports one pending.
		/// </summary>
		public virtual bool TriggerTimedDialogs (){
			// The channel is read only for the verbose log line.
			String channel = global::engine.core.RxLaunchParameters.GetString("rumble_channel");
			this.ConsiderVerboseOutput("Rx3DTimedDialogManager.TriggerTimedDialogs: Current Channel: " + Convert.ToString( channel));
			bool dialogWasTriggered = false;
			// Outside the hub, inside the pet hub, or after a scan on this visit, nothing is
			// checked and the death count is kept.
			if (!global::game.RxMain.InHub() || this.m_checkedForTimedDialogs || global::game.RxMaster.IsInPetHub()) {
				return false;
			}
			// Set before scanning, so a scan that opens a dialog and a scan that finds nothing
			// both use up the one check for this visit.
			this.m_checkedForTimedDialogs = true;
			{
				int row = 1;
				// Row 0 is skipped; every table walk here starts at row 1.
				for (; row < global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.rows; row++) {
					if (!(this.CanTriggerPanel(row, null))) {
						continue;
					}
					// A row that passes the checks can still fail to open, such as an offer whose
					// store item is missing, so the loop goes on to the next row instead of
					// stopping.
					dialogWasTriggered = this.TriggerDialog(row, null, true);
					if (dialogWasTriggered) {
						break;
					}
				}
			}
			// Reached after every completed scan, whether or not a dialog opened.
			this.m_numHeroDeaths = 0;
			return dialogWasTriggered;
		}
		/// <summary>
		/// Resets visit state so the next hub visit scans again with fresh buff, level-up and XP
		/// data. The death count and the per-panel level counters survive a map change.
		/// </summary>
		public virtual void OnChangingMap (global::game.events.RxGameEvent @event){
			this.m_checkedForTimedDialogs = false;
			this.m_buffsExpired.length = 0;
			this.m_heroLeveledUp = false;
			this.m_gainedXPFromMissions = 0;
			// Buff listeners are detached here and attached again by OnHeroInitialized. Buff
			// removals are therefore collected only after a local hero has been initialized on the
			// current map.
			global::game.actor.RxHeroLocal hero = global::game.actor.RxHeroLocal.FindPlayer();
			if (hero != null) {
				hero.removeEventListener("RxBuffAdded", new Action<global::game.events.RxBuffEvent>(OnBuffAddedOrRemoved));
				hero.removeEventListener("RxBuffRemoved", new Action<global::game.events.RxBuffEvent>(OnBuffAddedOrRemoved));
			}
		}
		/// <summary>
		/// Adds one to every tracked panel's level counter. Only panels that a repeatNumOfLevels
		/// check has already reached have an entry, so no other panel is counted. Example: entries
		/// a at 0 and b at 2 become a at 1 and b at 3.
		/// </summary>
		public virtual void OnLevelComplete (){
			System.Collections.IEnumerator panelIds = PlayScript.Dynamic.GetKeyEnumerator((object)this.m_panelIdToLevelsComplete);
			while (panelIds.MoveNext()) {
				string panelId = PSConverter.ToString(panelIds.Current);
				this.m_panelIdToLevelsComplete[panelId] = PSConverter.ToInt((object)this.m_panelIdToLevelsComplete[panelId]) + 1;
			}
		}
		/// <summary>
		/// Marks a level up for this visit and drops the mission XP tally; the hero and the new
		/// level are not used.
		/// </summary>
		public virtual void OnHeroLevelUp (global::game.actor.RxHeroLocal hero, int newLevel){
			this.m_heroLeveledUp = true;
			this.m_gainedXPFromMissions = 0;
		}
		/// <summary>
		/// Only the local hero's deaths are counted.
		/// </summary>
		public virtual void OnHeroDeath (global::game.actor.RxHero hero){
			if (hero.IsLocalHero()) {
				this.m_numHeroDeaths++;
			}
		}
		/// <summary>
		/// Subscribes to both buff events on the local hero; other heroes are ignored.
		/// </summary>
		public virtual void OnHeroInitialized (global::game.actor.RxHero hero){
			if (hero.IsLocalHero()) {
				hero.addEventListener("RxBuffAdded", new Action<global::game.events.RxBuffEvent>(OnBuffAddedOrRemoved));
				hero.addEventListener("RxBuffRemoved", new Action<global::game.events.RxBuffEvent>(OnBuffAddedOrRemoved));
			}
		}
		/// <summary>
		/// Added and removed events share this handler, but only removals are stored. Events raised
		/// from sequences are dropped before the type test.
		/// </summary>
		public virtual void OnBuffAddedOrRemoved (global::game.events.RxBuffEvent @event){
			if (@event.fromSequenceEvent) {
				return;
			}
			if (@event.type == "RxBuffRemoved") {
				this.m_buffsExpired.push(@event.sourceName);
			}
		}
		/// <summary>
		/// Accumulates mission XP for the offer panels' level-up look-ahead. No bound is applied.
		/// </summary>
		public virtual void IncrementXPGained (int amount){
			this.m_gainedXPFromMissions += amount;
		}
		/// <summary>
		/// Reads one HUD toaster row and returns true only when every configured condition holds;
		/// the first failing condition returns false. A blank column skips its check, and numeric
		/// columns default to -1 or 0 for the same purpose. The checks run in this order: identity,
		/// inactive flag, linked panel type, system trigger, events and sales, test groups, repeat
		/// timing, repeat count, level, power score, class and completed mission.
		/// </summary>
		private bool CanTriggerToaster (int row){
			string id = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("id", row);
			string toasterSlot = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("slot", row);
			// A row without both an id and a slot cannot be offered.
			if (id == null || toasterSlot == null) {
				return false;
			}
			// Any non-zero inactive value switches the row off; a blank cell reads as 0.
			int isInactive = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("inactive", row, 0);
			if (isInactive != 0) {
				return false;
			}
			string showPanelDialogType = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("showPanelDialogType", row);
			// The toaster depends on a panel of the named type being showable. The panel check
			// reads its test groups from the toasterTestGroup column instead of testGroup, so the
			// toaster can supply its own groups for the linked panel.
			if (showPanelDialogType != null) {
				if (this.GetRowOfNextTriggeredDialog(showPanelDialogType, "toasterTestGroup") == -1) {
					return false;
				}
			}
			string systemTrigger = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("systemTrigger", row);
			if (systemTrigger != null) {
				// The ability set is shared by the skill-related triggers below, and the guild is
				// fetched up front for the three guild triggers.
				global::game.actor.RxAbilitiesForPlayer abilities = default(global::game.actor.RxAbilitiesForPlayer);
				global::engine.social.RxGuildData guild = global::engine.social.RxGuildManager.instance.GetMyGuild();
				// Each known trigger tests one game system and returns false when that system has
				// nothing to offer. A trigger name that matches none falls to the final else,
				// which logs an error and rejects the row.
				if (systemTrigger == "apprenticeAvailable") {
					if (!(global::game.offlineprogression.RxOfflineProgressionManager.instance.IsApprenticeAvailable())) {
						return false;
					}
				}
				else if (systemTrigger == "apprenticeComplete") {
					if (!(global::game.offlineprogression.RxOfflineProgressionManager.instance.IsApprenticeQuestComplete())) {
						return false;
					}
				}
				else if (systemTrigger == "achievementCollect") {
					if (global::game.mission.RxMissionManager.instance.GetNumCollectAchievements() == 0) {
						return false;
					}
				}
				else if (systemTrigger == "achievementNew") {
					if (global::game.mission.RxMissionManager.instance.GetNumNewAchievements() == 0) {
						return false;
					}
				}
				else if (systemTrigger == "unspentSkillPoints") {
					// A missing ability set rejects the toaster. Otherwise the player needs spare
					// points and at least one skill not yet maxed.
					abilities = global::game.actor.RxHeroLocal.GetAbilities();
					if (abilities != null) {
						int availablePoints = abilities.GetAvailablePoints();
						if (availablePoints == 0) {
							return false;
						}
						if (abilities.AreAllSkillsMaxedOut()) {
							return false;
						}
					}
					else {
						return false;
					}
				}
				else if (systemTrigger == "forgeItemReady") {
					if (!(global::game.inventory.RxInventoryManager.IsEscrowSlotReady(1, 0))) {
						return false;
					}
				}
				else if (systemTrigger == "betterEquipment") {
					if (!(global::game.inventory.RxInventoryManager.LocalPlayerHasBetterEquippableItem())) {
						return false;
					}
				}
				else if (systemTrigger == "newSkillUnlocked") {
					// When the hero is missing or not yet initialized, this trigger passes without
					// any skill check.
					global::game.actor.RxHeroLocal hero = global::game.actor.RxHeroLocal.FindPlayer();
					if (hero != null && hero.IsInitialized()) {
						abilities = global::game.actor.RxHeroLocal.GetAbilities();
						// Walks the class skill tree row by row and stops at the first skill that
						// is unlocked by both points and level and whose required level is above
						// the level at which the skills panel was last viewed. Example: with the
						// panel last viewed at level 10, an unlocked skill needing level 12 is
						// found and the toaster shows.
						global::game.actor.RxSkillTreeData skillTree = global::game.actor.RxAbilitiesForPlayer.GetSkillTreeForClass(hero.GetPlayerClass(), -1);
						int numRows = skillTree.GetNumRows();
						bool foundHighlightableSkill = false;
						{
							int skillRow = 0;
							for (; !foundHighlightableSkill && skillRow < numRows; skillRow++) {
								_root.Array skillNamesAtRow = skillTree.GetSkillsForRow(skillRow);
								if (skillNamesAtRow == null) {
									continue;
								}
								{
									int skillIndex = 0;
									for (; !foundHighlightableSkill && skillIndex < skillNamesAtRow.length; skillIndex++) {
										string skillName = skillNamesAtRow[skillIndex] as string;
										int skillId = global::game.actor.RxAbilities.SkillNameToId(skillName);
										// A skill name that maps to id 0 is logged and skipped;
										// the search goes on.
										if (skillId == 0) {
											global::engine.core.RxLog.Error("Invalid skill id in skillsdialog", null);
										}
										else {
											int requiredLevelForSkill = abilities.GetRequiredLevelForSkill(skillId);
											bool isSkillAvailable = !abilities.IsSkillLockedDueToPoints(skillId) && !abilities.IsSkillLockedDueToLevel(skillId);
											if (isSkillAvailable && requiredLevelForSkill > global::game.ui.core.RxUI.GetLevelSkillsPanelWasLastViewed((int)hero.GetPlayerClass())) {
												foundHighlightableSkill = true;
											}
										}
									}
								}
							}
						}
						if (!foundHighlightableSkill) {
							return false;
						}
					}
				}
				else if (systemTrigger == "unopenedLockbox") {
					if (!(global::game.inventory.RxInventoryManager.LocalPlayerHasLockbox())) {
						return false;
					}
				}
				else if (systemTrigger == "leaderboardRewards") {
					// A null list and an empty list both reject.
					if (global::game.specialevents.RxSpecialEventsManager.instance.GetParticipatingLeaderboards() == null || global::game.specialevents.RxSpecialEventsManager.instance.GetParticipatingLeaderboards().length == 0) {
						return false;
					}
				}
				else if (systemTrigger == "dailyLoginBonus") {
					if (!(global::game.dailyloginbonus.RxDailyLoginBonusManager.instance.GetRewardReadyForCollection())) {
						return false;
					}
				}
				else if (systemTrigger == "freeShopOffer") {
					if (global::game.store.RxStore.instance.GetNumFreeOffers(null) <= 0) {
						return false;
					}
				}
				else if (systemTrigger == "buildingUpgradeComplete") {
					if (!(global::game.building.RxBuildingManager.instance.IsAnyBuildingUpgradeComplete())) {
						return false;
					}
				}
				else if (systemTrigger == "guildRaidActive") {
					// Each guild trigger rejects players without a guild before asking the guild
					// manager.
					if (guild == null) {
						return false;
					}
					if (!(global::engine.social.RxGuildManager.instance.CanActiveRaidBePlayed())) {
						return false;
					}
				}
				else if (systemTrigger == "guildRaidAvailable") {
					if (guild == null) {
						return false;
					}
					if (!(global::engine.social.RxGuildManager.instance.CanActivateNewRaid())) {
						return false;
					}
				}
				else if (systemTrigger == "guildContributeFree") {
					if (guild == null) {
						return false;
					}
					if (!(global::engine.social.RxGuildManager.instance.IsFreeContributionAvailable())) {
						return false;
					}
				}
				else {
					global::engine.core.RxLog.Error("bad systemTrigger type for HUD toaster", _root.Object_fn.Object(new string[] {"id"}, new object[] {id}));
					return false;
				}
			}
			string eventTrigger = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("eventTrigger", row);
			global::game.messages.specialevents.RxSpecialEvent_EventScheduleData eventScheduleData;
			// A non-empty eventTrigger needs a visible active event whose base id equals it. Among
			// matches, the one with the latest start date is kept. Example: matching events
			// starting at 100 and 250 leave the one at 250.
			if (PSConverter.ToBoolean(eventTrigger)) {
				_root.Array activeEvents = global::game.specialevents.RxSpecialEventsManager.instance.GetActiveEvents();
				if (activeEvents.length == 0) {
					return false;
				}
				eventScheduleData = null;
				double mostRecentStartDate = -1;
				foreach (var activeEventId in (dynamic)activeEvents){
					string eventId = PSConverter.ToString((object)activeEventId);
					if (global::game.specialevents.RxSpecialEventsManager.instance.IsEventVisible(eventId)) {
						global::game.messages.specialevents.RxSpecialEvent_EventScheduleData data = global::game.specialevents.RxSpecialEventsManager.instance.GetEventData(eventId);
						if (data.startDate > mostRecentStartDate) {
							if (eventTrigger == global::game.specialevents.RxSpecialEventsManager.GetBaseEventId(data)) {
								eventScheduleData = data;
								mostRecentStartDate = data.startDate;
							}
						}
					}
				}
				// With no visible matching event the toaster is rejected.
				if (eventScheduleData == null) {
					return false;
				}
			}
			string eventType = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("eventType", row);
			// bounty, tournament and arena look up fixed tags, and any other value goes to the
			// toaster-type lookup. Each branch rejects the row when it finds no event.
			if (eventType != null) {
				if (eventType == "bounty") {
					eventScheduleData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventDataForTag("individualLeaderboardActive");
					if (eventScheduleData == null) {
						return false;
					}
				}
				else if (eventType == "tournament") {
					eventScheduleData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventDataForTag("tournament");
					if (eventScheduleData != null) {
						// A tournament also needs its config row's leaderboard list to name at
						// least one event with schedule data.
						string tournamentName = global::game.specialevents.RxSpecialEventsManager.instance.GetEventTagValueString(eventScheduleData.eventId);
						int rowNumber = global::game.asset.RxGlobalAssets.s_tournamentconfigCSV.GetRowNumberFromFirstColumnMapping(tournamentName);
						_root.Array leaderboardIds = global::game.asset.RxGlobalAssets.s_tournamentconfigCSV.GetColStringArray("leaderboardEventIds", rowNumber);
						bool hasLeaderboardEvent = false;
						foreach (var leaderboardIdValue in (dynamic)leaderboardIds){
							string leaderboardId = PSConverter.ToString((object)leaderboardIdValue);
							global::game.messages.specialevents.RxSpecialEvent_EventScheduleData leaderboardSchedule = global::game.specialevents.RxSpecialEventsManager.instance.GetEventData(leaderboardId);
							if (leaderboardSchedule != null) {
								hasLeaderboardEvent = true;
							}
						}
						if (!(hasLeaderboardEvent)) {
							return false;
						}
					}
					else {
						return false;
					}
				}
				else if (eventType == "arena") {
					eventScheduleData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
					if (eventScheduleData == null) {
						return false;
					}
				}
				else {
					eventScheduleData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventDataForToasterType(eventType);
					if (eventScheduleData == null) {
						return false;
					}
				}
			}
			string eventTag = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("eventTag", row);
			if (eventTag != null) {
				// Only the goldBonus_ tag is checked; any other eventTag value passes.
				if (eventTag == "goldBonus_") {
					eventScheduleData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventDataForTag(eventTag);
					if (eventScheduleData == null) {
						return false;
					}
				}
			}
			string eventSale = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("eventSale", row);
			if (eventSale != null) {
				// gemSaleEvent is used as the tag unchanged, and any other value gets the sale_
				// prefix. Example: eventSale weapons looks up sale_weapons.
				string saleTag = (eventSale == "gemSaleEvent") ? eventSale : "sale_" + eventSale;
				eventScheduleData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventDataForTag(saleTag);
				if (eventScheduleData == null) {
					return false;
				}
			}
			string testGroup = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("testGroup", row);
			// Test groups form a comma-separated list; membership in any one of them is enough.
			if (PSConverter.ToBoolean(testGroup)) {
				_root.Array testGroupStrings = _root.String.split(testGroup, ",", int.MaxValue);
				bool isInAtLeastOneTestGroup = false;
				foreach (var testGroupValue in (dynamic)testGroupStrings){
					string testGroupName = PSConverter.ToString((object)testGroupValue);
					if (global::game.telemetry.RxABTestManager.instance.IsInTestGroup(testGroupName)) {
						isInAtLeastOneTestGroup = true;
						break;
					}
				}
				if (!(isInAtLeastOneTestGroup)) {
					this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because not in test groups ( " + Convert.ToString( testGroup) + " )");
					return false;
				}
			}
			int timeUntilNextShowing = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("timeUntilNextShowing", row, 0);
			// The toaster's showing record, fetched with the toaster flag set, serves both the
			// repeat-time and repeat-count checks. It is null when the toaster has never been
			// recorded.
			global::game.messages.persist.RxPersist_ShowPanelTime c = global::game.ui.core.RxUI.GetShowPanelTime(id, true);
			if (timeUntilNextShowing != 0 && c != null) {
				// timeUntilNextShowing is multiplied by 1000 before it is added to the last shown
				// date. Example: 3600 gives lastShownDate plus 3,600,000; while that point is
				// still after now, the toaster waits.
				double expirationDateForRepeatingShow = c.lastShownDate + timeUntilNextShowing * (double)1000;
				double now = global::engine.core.RxDate.Now(true);
				if (global::engine.core.RxDate.IsAAfterB(expirationDateForRepeatingShow, now)) {
					this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because repeat freq ( " + Convert.ToString((timeUntilNextShowing)) + " )  last shown ( " + global::engine.core.RxDate.ToCompactString(c.lastShownDate) + " )");
					return false;
				}
			}
			// -1, the default, means no count limit, and 0 always blocks. Otherwise the toaster
			// stops after repeatNum showings. Example: repeatNum 3 with count 3 is rejected; with
			// no record yet the row passes.
			int repeatNum = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("repeatNum", row, -1);
			if (repeatNum != -1) {
				if (repeatNum == 0) {
					this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because repeat num is zero");
					return false;
				}
				else if (c != null && c.count >= repeatNum) {
					this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because repeat num ( " + Convert.ToString((repeatNum)) + " )  <= shown num ( " + Convert.ToString((c.count)) + " )");
					return false;
				}
			}
			int minPlayerLevel = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("minPlayerLevel", row, -1);
			// The player is looked up once and shared by the level, power score and class checks.
			// When any of those limits is set and there is no player, the row is rejected without
			// a log line.
			global::game.actor.RxHeroLocal player = global::game.actor.RxHeroLocal.FindPlayer();
			if (minPlayerLevel != -1) {
				if (player == null || player.GetLevel() < minPlayerLevel) {
					if (player != null) {
						this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because minPlayerLevel ( " + Convert.ToString((minPlayerLevel)) + " )  >= playerLevel ( " + Convert.ToString((player.GetLevel())) + " )");
					}
					return false;
				}
			}
			int maxPlayerLevel = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("maxPlayerLevel", row, -1);
			if (maxPlayerLevel != -1) {
				if (player == null || player.GetLevel() > maxPlayerLevel) {
					if (player != null) {
						this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because maxPlayerLevel ( " + Convert.ToString((maxPlayerLevel)) + " )  <= playerLevel ( " + Convert.ToString((player.GetLevel())) + " )");
					}
					return false;
				}
			}
			int minPlayerPowerScore = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("minPlayerPowerScore", row, -1);
			if (minPlayerPowerScore != -1) {
				if (player == null || player.GetPowerScore() < minPlayerPowerScore) {
					if (player != null) {
						this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because minPlayerPowerScore ( " + Convert.ToString(minPlayerPowerScore) + " )  >= playerPowerScore ( " + Convert.ToString((player.GetPowerScore())) + " )");
					}
					return false;
				}
			}
			int maxPlayerPowerScore = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("maxPlayerPowerScore", row, -1);
			if (maxPlayerPowerScore != -1) {
				if (player == null || player.GetPowerScore() > maxPlayerPowerScore) {
					if (player != null) {
						this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because maxPlayerPowerScore ( " + Convert.ToString(maxPlayerPowerScore) + " )  <= playerPowerScore ( " + Convert.ToString((player.GetPowerScore())) + " )");
					}
					return false;
				}
			}
			string playerClass = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("playerClass", row);
			// An empty playerClass column skips the test; otherwise it must equal the hero's class
			// string exactly.
			if (PSConverter.ToBoolean(playerClass)) {
				if (player == null || playerClass != player.GetClass()) {
					if (player != null) {
						this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because player class mismatch ( " + Convert.ToString(playerClass) + " )  != playerClass ( " + Convert.ToString((player.GetClass())) + " )");
					}
					return false;
				}
			}
			string missionCompleted = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("missionCompleted", row);
			// The mission must be completed; being active is not enough.
			if (PSConverter.ToBoolean(missionCompleted) && !(global::game.mission.RxMissionManager.instance.IsMissionCompleted(missionCompleted))) {
				this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.CanTriggerToaster toaster ( " + Convert.ToString( id) + " ) not valid because mission ( " + Convert.ToString( missionCompleted) + " )  not completed");
				return false;
			}
			return true;
		}
		/// <summary>
		/// True when a cashbundle panel row carries this bundle id in its dialogData and that panel
		/// has a showing record. Rows are scanned in table order, and the first such record returns
		/// true.
		/// </summary>
		public virtual bool IsCashBundleShown (string bundleId){
			{
				dynamic dialog;
				int i = 1;
				for (; i < global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.rows; i++) {
					dialog = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetRowAsObject(i);
					if (PSConverter.ImplicitToString((object)dialog.dialogType) == "cashbundle") {
						if (PSConverter.ImplicitToString((object)dialog.dialogData) == bundleId) {
							if (global::game.ui.core.RxUI.GetShowPanelTime(PSConverter.ToString((object)dialog.id), false) != null) {
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// The panel-table counterpart of CanTriggerToaster: true only when every column set on the
		/// row is satisfied. The first failing check returns false and, with verbose output on,
		/// logs why. testGroupColumnName picks the column that supplies test groups and defaults to
		/// testGroup. Two checks have side effects: repeatNumOfLevels creates a level counter
		/// entry, and a missing promo_sale offer starts a preload.
		/// </summary>
		private bool CanTriggerPanel (int row, string testGroupColumnName = null){
			testGroupColumnName = testGroupColumnName ?? "testGroup";
			dynamic dialog = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetRowAsObject(row);
			// Rows without an id or a type are rejected before any state is read.
			if (dialog == null || dialog.id == null || dialog.dialogType == null) {
				return false;
			}
			var specialEventsMan = global::game.specialevents.RxSpecialEventsManager.instance;
			global::game.messages.persist.RxPersist_ShowPanelTime c;
			global::game.actor.RxHeroLocal player = global::game.actor.RxHeroLocal.FindPlayer();
			// The panel's own showing record, used by the repeat-frequency and repeat-count
			// checks; it is null when the panel has never been shown.
			global::game.messages.persist.RxPersist_ShowPanelTime prevTimeShown = global::game.ui.core.RxUI.GetShowPanelTime(Convert.ToString((dialog.id)), false);
			double currentTime = global::engine.core.RxDate.Now(true);
			// The three elapsed times come from one clock read and are compared with the min and
			// max time columns further down.
			double timeSinceCreation = currentTime - global::game.ui.core.RxUI.GetCreationDate();
			double timeSinceLastReset = currentTime - global::game.ui.core.RxUI.GetLastResetDate();
			double timeSinceInstall = currentTime - global::game.ui.core.RxUI.GetInstallDate();
			// Formatted only for the date log messages below.
			string now = global::engine.core.RxDate.ToCompactString(global::engine.core.RxDate.Now(true));
			if ((dialog.dialogType as dynamic == "itemoffer") || (dialog.dialogType as dynamic == "bundleoffer")) {
				if (player == null) {
					return false;
				}
				// Offer panels stay hidden when a level up is close, and a value of -1 from
				// GetXPForLevel skips the test. Example: the next level needs 1000, the hero has
				// 900 and missions added 150; 1050 is over 1000, so the offer is held back. Any
				// level up on this visit also holds it back.
				int nextLevelCarapaceRequirement = player.GetXPForLevel((uint)(player.GetLevel() + 1));
				if (nextLevelCarapaceRequirement != -1) {
					if (this.m_heroLeveledUp || player.GetXP() + this.m_gainedXPFromMissions > nextLevelCarapaceRequirement) {
						return false;
					}
				}
			}
			if (dialog.dialogType as dynamic == "crosspromo") {
				// Cross-promo panels need a non-mobile target and the iPadCrossPromoVisible launch
				// flag.
				if (global::engine.core.RxTarget.IsMobile() || !(global::engine.core.RxLaunchParameters.GetBoolean("iPadCrossPromoVisible"))) {
					return false;
				}
			}
			if (dialog.dialogType as dynamic == "dailyloginbonus" && !(global::game.dailyloginbonus.RxDailyLoginBonusManager.instance.GetRewardReadyForCollection())) {
				return false;
			}
			if ((dialog.dialogType as dynamic == "itemoffer") || (dialog.dialogType as dynamic == "crosspromo") || (dialog.dialogType as dynamic == "bundleoffer")) {
				// dialogData holds comma-separated telemetry ids. One is drawn at random and must
				// exist in the _itemoffer or featured aisle. Example: three ids and a random value
				// of 0.7 give 2.1, which truncates to index 2.
				_root.Array showOptions = _root.String.split(dialog.dialogData as string, ",", int.MaxValue);
				if (showOptions.length > 0) {
					string selectedTelemetryId = PSConverter.ImplicitToString((object)showOptions[PSConverter.ToInt(_root.Math.random() * showOptions.length)]);
					string[] offerAisles = new string[] {"_itemoffer", "featured"};
					bool found = false;
					{
						int i = 0;
						for (; i < offerAisles.Length; i++) {
							string aisleName = offerAisles[i];
							if (global::game.store.RxStore.instance.GetOfferByAisleAndTelemetryId(aisleName, selectedTelemetryId) != null) {
								found = true;
								break;
							}
						}
					}
					if (!(found)) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString( dialog.id) + " ) not valid because there's no valid offer");
						return false;
					}
				}
			}
			_root.Array activeSpecialEvents = global::game.specialevents.RxSpecialEventsManager.instance.GetActiveEvents();
			global::game.messages.specialevents.RxSpecialEvent_EventScheduleData activeSpecialEvent = null;
			// With no active events a specialevent panel passes this check. Otherwise it needs a
			// visible event whose announcement id equals the panel id, and the loop stops at the
			// first such event.
			if (dialog.dialogType as dynamic == "specialevent" && activeSpecialEvents.length > 0) {
				global::game.messages.specialevents.RxSpecialEvent_EventScheduleData recentEvent = null;
				double mostRecentStartDate = -1;
				foreach (var activeEventId in (dynamic)activeSpecialEvents){
					string eventId = PSConverter.ToString((object)activeEventId);
					if (global::game.specialevents.RxSpecialEventsManager.instance.IsEventVisible(eventId)) {
						activeSpecialEvent = global::game.specialevents.RxSpecialEventsManager.instance.GetEventData(eventId);
						if (activeSpecialEvent.startDate > mostRecentStartDate) {
							if (dialog.id as dynamic == activeSpecialEvent.announcement_id) {
								recentEvent = activeSpecialEvent;
								mostRecentStartDate = activeSpecialEvent.startDate;
								break;
							}
						}
					}
				}
				if (recentEvent == null) {
					return false;
				}
			}
			// Cash bundles follow the same pattern. When active bundles exist, one must carry the
			// bundle id from dialogData or the panel is rejected; with none active, this check
			// passes.
			if (dialog.dialogType as dynamic == "cashbundle") {
				_root.Array activeBundles = global::game.store.RxCashBundleManager.instance.GetActiveBundleIds();
				if (activeBundles.length > 0) {
					global::game.messages.inAppPurchasing.RxCashBundle activeBundle = null;
					global::game.messages.inAppPurchasing.RxCashBundle recentBundle = null;
					double mostRecentStartDate = -1;
					foreach (var activeBundleId in (dynamic)activeBundles){
						string bundleId = PSConverter.ToString((object)activeBundleId);
						activeBundle = global::game.store.RxCashBundleManager.instance.GetBundle(bundleId);
						if (activeBundle != null) {
							if (activeBundle.startDate > mostRecentStartDate) {
								if (dialog.dialogData as dynamic == activeBundle.bundleId) {
									recentBundle = activeBundle;
									mostRecentStartDate = activeBundle.startDate;
									break;
								}
							}
						}
					}
					if (recentBundle == null) {
						return false;
					}
				}
			}
			if (dialog.repeatFrequency != null && prevTimeShown != null) {
				// repeatFrequency is scaled by 1000 and added to the last shown date; the panel
				// stays hidden until now passes that point.
				double expirationDateForShowRepeat = prevTimeShown.lastShownDate + (dialog.repeatFrequency as dynamic) * (double)1000;
				double nowTime = global::engine.core.RxDate.Now(true);
				if (global::engine.core.RxDate.IsAAfterB(expirationDateForShowRepeat, nowTime)) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel repeat freq ( " + PSConverter.ImplicitToString((object)dialog.repeatFrequency) + " )  last shown ( " + global::engine.core.RxDate.ToCompactString(prevTimeShown.lastShownDate) + " )");
					return false;
				}
			}
			// A non-empty eventNameActive needs a running, visible event with that event id, and
			// every running event is tested.
			if (dialog.eventNameActive != null) {
				if (PSConverter.ImplicitToString((object)dialog.eventNameActive) != (string.Empty)) {
					if (specialEventsMan != null) {
						bool noMatchingSpecialEvent = true;
						dynamic runningEvents = global::game.specialevents.RxSpecialEventsManager.instance.GetActiveEvents();
						if (runningEvents.length > 0) {
							{
								int i = 0;
								for (; i < runningEvents.length; i++) {
									dynamic eventData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventData(PSConverter.ToString((object)runningEvents[i]));
									if (eventData.eventId == dialog.eventNameActive as dynamic && global::game.specialevents.RxSpecialEventsManager.instance.IsEventVisible(PSConverter.ToString((object)runningEvents[i]))) {
										noMatchingSpecialEvent = false;
									}
								}
							}
						}
						if (noMatchingSpecialEvent) {
							this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because required event not running");
							return false;
						}
					}
					else {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because no special events manager running");
						return false;
					}
				}
			}
			if (dialog.eventActive != null) {
				// A positive eventActive needs a running, visible event whose announcement id is
				// this panel's id; the loop stops at the first match.
				if (dialog.eventActive as dynamic > 0) {
					if (specialEventsMan != null) {
						bool noMatchingSpecialEvent = true;
						if (activeSpecialEvents.length > 0) {
							{
								int i = 0;
								while (i < activeSpecialEvents.length && noMatchingSpecialEvent) {
									activeSpecialEvent = global::game.specialevents.RxSpecialEventsManager.instance.GetEventData(PSConverter.ToString((object)activeSpecialEvents[i]));
									if (activeSpecialEvent.announcement_id == dialog.id as dynamic && global::game.specialevents.RxSpecialEventsManager.instance.IsEventVisible(PSConverter.ToString((object)activeSpecialEvents[i]))) {
										noMatchingSpecialEvent = false;
									}
									i++;
								}
							}
						}
						if (noMatchingSpecialEvent) {
							this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because no events currently running");
							return false;
						}
					}
					else {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because no special events manager running");
						return false;
					}
				}
			}
			// Same rule as the toaster repeat count: -1 means unlimited, 0 blocks, and otherwise a
			// show count at or above repeatNum blocks.
			if (dialog.repeatNum != null) {
				if (PSConverter.ToInt((object)dialog.repeatNum) != -1) {
					if (PSConverter.ToInt((object)dialog.repeatNum) == 0) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel repeat num is zero");
						return false;
					}
					else if (prevTimeShown != null && prevTimeShown.count >= (PSConverter.ToInt((object)dialog.repeatNum))) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel repeat num ( " + Convert.ToString((dialog.repeatNum)) + " )  <= shown num ( " + PSConverter.ImplicitToString((object)prevTimeShown.count) + " )");
						return false;
					}
				}
			}
			// The selected test-group column is consulted only when the testGroup column itself is
			// set. Membership in any one listed group lets the panel through.
			if (dialog.testGroup != null) {
				if (dialog[testGroupColumnName] != null) {
					_root.Array panelTestGroups = _root.String.split(dialog[testGroupColumnName] as string, ",", int.MaxValue);
					bool isInAtLeastOnePanelTestGroup = false;
					foreach (var testGroupValue in (dynamic)panelTestGroups){
						string testGroupName = PSConverter.ToString((object)testGroupValue);
						if (global::game.telemetry.RxABTestManager.instance.IsInTestGroup(testGroupName)) {
							isInAtLeastOnePanelTestGroup = true;
							break;
						}
					}
					if (!(isInAtLeastOnePanelTestGroup)) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because not in panel test groups ( " + Convert.ToString((dialog.testGroup)) + " )");
						return false;
					}
				}
			}
			if (dialog.isMobile != null) {
				string isMobileResult = (dialog.isMobile as dynamic).ToString();
				bool isMobile = default(bool);
				// isMobile comes from the build target. -1 lets the panel through anywhere, 1 only
				// on mobile, and 0 only off mobile.
				isMobile = global::engine.core.RxTarget.IsMobile();
				if (isMobileResult == "-1") {}
				else if (isMobile && isMobileResult == "1") {}
				else if (!isMobile && isMobileResult == "0") {}
				else {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because mobile/web test failed ( " + PSConverter.ToString((object)dialog.isMobile) + " )");
					return false;
				}
			}
			// The channel check uses the same helper as the offer preloads.
			if (!(this.RowSatisifiesChannelPreReq(row))) {
				return false;
			}
			if (dialog.country != null) {
				string allowableCountries = PSConverter.ImplicitToString((object)dialog.country);
				string curCountry = global::engine.core.RxLaunchParameters.GetString("country");
				// This is a substring test on the raw column. Example: a column of US,CA with
				// country CA passes.
				if (_root.String.indexOf(allowableCountries, curCountry, 0) == -1) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because country code isn't valid ( " + Convert.ToString((dialog.country)) + " )");
					return false;
				}
			}
			if (dialog.totalTimePlayed != null) {
				if (player == null) {
					return false;
				}
				// The played-time statistic must exist; a missing statistic rejects the panel.
				global::game.messages.statistics.RxStatistics_Statistic timePlayedStat = global::game.scoring.RxSimulationScoreboard.GetSpecificStatisticForPlayerIndex(player.GetPlayerIndex(), "timePlayedSec", true);
				if (timePlayedStat == null) {
					return false;
				}
				if (timePlayedStat.value < dialog.totalTimePlayed as dynamic) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel total time played ( " + Convert.ToString((dialog.totalTimePlayed)) + " )  < total time played ( " + Convert.ToString((timePlayedStat.value)) + " )");
					return false;
				}
			}
			// The level, class and platinum limits reject the panel when there is no player, and
			// log only when there is one.
			if (dialog.minPlayerLevel != null) {
				if (!(player != null && player.GetLevel() >= dialog.minPlayerLevel as dynamic)) {
					if (player != null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel minPlayerLevel ( " + Convert.ToString((dialog.minPlayerLevel)) + " )  >= playerLevel ( " + Convert.ToString((player.GetLevel())) + " )");
					}
					return false;
				}
			}
			if (dialog.maxPlayerLevel != null) {
				if (!(player != null && player.GetLevel() <= dialog.maxPlayerLevel as dynamic)) {
					if (player != null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel maxPlayerLevel ( " + Convert.ToString((dialog.maxPlayerLevel)) + " )  <= playerLevel ( " + Convert.ToString((player.GetLevel())) + " )");
					}
					return false;
				}
			}
			if (dialog.playerClass != null) {
				if (!(player != null && dialog.playerClass as dynamic == player.GetClass())) {
					if (player != null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because player class mismatch ( " + PSConverter.ToString((object)dialog.playerClass) + " )  != playerClass ( " + Convert.ToString((player.GetClass())) + " )");
					}
					return false;
				}
			}
			if (dialog.startDate != null) {
				// Column dates are converted to milliseconds since the epoch before the
				// comparison. The panel shows only between its start and end dates, with both ends
				// included.
				if (global::engine.core.RxDate.Now(true) < global::engine.core.RxDate.ToMillisecondsSinceEpoch(dialog.startDate as dynamic, false)) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel start date ( " + global::engine.core.RxDate.ToCompactString(PSConverter.ToNumber((object)dialog.startDate)) + " )  > now ( " + Convert.ToString( now) + " )");
					return false;
				}
			}
			if (dialog.endDate != null) {
				if (global::engine.core.RxDate.Now(true) > global::engine.core.RxDate.ToMillisecondsSinceEpoch(dialog.endDate as dynamic, false)) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel end date ( " + global::engine.core.RxDate.ToCompactString(PSConverter.ToNumber((object)dialog.endDate)) + " )  < now ( " + Convert.ToString( now) + " )");
					return false;
				}
			}
			if (dialog.missionInProgress != null) {
				if (!(global::game.mission.RxMissionManager.instance.IsMissionActive(Convert.ToString((dialog.missionInProgress))))) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel mission in progress ( " + PSConverter.ImplicitToString((object)dialog.missionInProgress) + " )  not active");
					return false;
				}
			}
			if (dialog.missionCompleted != null) {
				if (!(global::game.mission.RxMissionManager.instance.IsMissionCompleted(dialog.missionCompleted as dynamic))) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel mission completed ( " + PSConverter.ImplicitToString((object)dialog.missionCompleted) + " )  not completed");
					return false;
				}
			}
			// None of the listed panels may have a showing record; one that has been seen blocks
			// this panel.
			if (dialog.hasNotSeenPanelIds != null) {
				_root.Array allOtherPanelIdsInGroup = _root.String.split(dialog.hasNotSeenPanelIds as string, ",", int.MaxValue);
				foreach (var sharedPanelIdValue in (dynamic)allOtherPanelIdsInGroup){
					string sharedPanelId = PSConverter.ToString((object)sharedPanelIdValue);
					c = global::game.ui.core.RxUI.GetShowPanelTime(sharedPanelId, false);
					if (c != null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel has not seen panel ( " + Convert.ToString( sharedPanelId) + " )  seen");
						return false;
					}
				}
			}
			// The named panel must have been shown. With completedPanelNum set, it must have been
			// shown at least that many times.
			if (dialog.completedPanelId != null) {
				c = global::game.ui.core.RxUI.GetShowPanelTime(Convert.ToString((dialog.completedPanelId)), false);
				if (c == null) {
					return false;
				}
				if (dialog.completedPanelNum != null) {
					if ((long)c.count < dialog.completedPanelNum as dynamic) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel completed panel ( " + Convert.ToString((dialog.completedPanelId)) + " )  panel completed num ( " + Convert.ToString((dialog.completedPanelNum)) + " ) > seen count ( " + PSConverter.ImplicitToString((object)c.count) + " )");
						return false;
					}
				}
			}
			// The min and max time columns are multiplied by 1000 before the comparison. Example:
			// minTimeSinceCreation 3600 needs timeSinceCreation of at least 3,600,000.
			if (dialog.minTimeSinceCreation != null) {
				if (timeSinceCreation < (dialog.minTimeSinceCreation as dynamic) * (double)1000) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel min time since creation ( " + Convert.ToString((dialog.minTimeSinceCreation)) + " )  > time created ( " + PSConverter.ImplicitToString((object)(timeSinceCreation * 0.001)) + " )");
					return false;
				}
			}
			if (dialog.maxTimeSinceCreation != null) {
				if (timeSinceCreation > (dialog.maxTimeSinceCreation as dynamic) * (double)1000) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel max time since creation ( " + Convert.ToString((dialog.maxTimeSinceCreation)) + " )  <= time created ( " + PSConverter.ImplicitToString((object)(timeSinceCreation * 0.001)) + " )");
					return false;
				}
			}
			if (dialog.minTimeSinceLastReset != null) {
				if (timeSinceLastReset < (dialog.minTimeSinceLastReset as dynamic) * (double)1000) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel min time since reset ( " + Convert.ToString((dialog.minTimeSinceLastReset)) + " )  >= time reset ( " + PSConverter.ImplicitToString((object)(timeSinceLastReset * 0.001)) + " )");
					return false;
				}
			}
			if (dialog.maxTimeSinceLastReset != null) {
				if (timeSinceLastReset > (dialog.maxTimeSinceLastReset as dynamic) * (double)1000) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel max time since reset ( " + Convert.ToString((dialog.maxTimeSinceLastReset)) + " )  <= time reset ( " + PSConverter.ImplicitToString((object)(timeSinceLastReset * 0.001)) + " )");
					return false;
				}
			}
			if (dialog.minTimeSinceInstall != null) {
				if (timeSinceInstall < (dialog.minTimeSinceInstall as dynamic) * (double)1000) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel min time since install ( " + Convert.ToString((dialog.minTimeSinceInstall)) + " )  >= time install ( " + PSConverter.ImplicitToString((object)(timeSinceInstall * 0.001)) + " )");
					return false;
				}
			}
			if (dialog.maxTimeSinceInstall != null) {
				if (timeSinceInstall > (dialog.maxTimeSinceInstall as dynamic) * (double)1000) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel max time since install ( " + Convert.ToString((dialog.maxTimeSinceInstall)) + " )  <= time install ( " + PSConverter.ImplicitToString((object)(timeSinceInstall * 0.001)) + " )");
					return false;
				}
			}
			// The slot limits apply only when the inventory exists; without one, both columns are
			// ignored.
			global::game.inventory.RxInventory inventory = global::game.inventory.RxInventoryManager.GetLocalPlayerInventory(0);
			if (inventory != null) {
				int openSlots = inventory.GetNumOpenSlots();
				if (dialog.minOpenInventorySlots != null) {
					if ((double)dialog.minOpenInventorySlots > openSlots) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel min open inventory slots ( " + Convert.ToString((dialog.minOpenInventorySlots)) + " )  >= open inventory slots ( " + PSConverter.ImplicitToString((object)openSlots) + " )");
						return false;
					}
				}
				if (dialog.maxOpenInventorySlots != null) {
					if ((double)dialog.maxOpenInventorySlots < openSlots) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel max open inventory slots ( " + Convert.ToString((dialog.maxOpenInventorySlots)) + " )  <= open inventory slots ( " + PSConverter.ImplicitToString((object)openSlots) + " )");
						return false;
					}
				}
			}
			// Compared with the deaths since the last scan, because TriggerTimedDialogs zeroes the
			// count afterward.
			if (dialog.minNumHeroDeaths != null) {
				if ((double)dialog.minNumHeroDeaths > this.m_numHeroDeaths) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel min hero deaths ( " + Convert.ToString((dialog.minNumHeroDeaths)) + " )  >= deaths ( " + Convert.ToString((this.m_numHeroDeaths)) + " )");
					return false;
				}
			}
			if (dialog.maxNumHeroDeaths != null) {
				if ((double)dialog.maxNumHeroDeaths < this.m_numHeroDeaths) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel max hero deaths ( " + Convert.ToString((dialog.maxNumHeroDeaths)) + " )  <= deaths ( " + Convert.ToString((this.m_numHeroDeaths)) + " )");
					return false;
				}
			}
			// The named buff must be in the list of buffs removed since the last map change.
			if (dialog.onBuffExpired != null) {
				bool foundBuff = false;
				{
					int i = 0;
					for (; i < this.m_buffsExpired.length; i++) {
						string buff = this.m_buffsExpired[i];
						if (buff == dialog.onBuffExpired as dynamic) {
							foundBuff = true;
							break;
						}
					}
				}
				if (!(foundBuff)) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel buff expired ( " + Convert.ToString((dialog.onBuffExpired)) + " )  not expired");
					return false;
				}
			}
			// Splits the comma-separated list by hand. Each name, including the part after the
			// last comma, must be absent from the hero. Example: haste,shield finds the comma at
			// 5, checks substring 0 to 5 (haste), then checks 6 to the end (shield).
			if (dialog.doesNotHaveBuffs != null) {
				string buffString = dialog.doesNotHaveBuffs as string;
				int nextCommaIndex = 0;
				int commaIndex = _root.String.indexOf(buffString, ",", nextCommaIndex);
				string checkingBuff = null;
				while (commaIndex != -1) {
					checkingBuff = _root.String.substring(buffString, nextCommaIndex, commaIndex);
					if (this.IsBuffApplied(checkingBuff)) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel does not have buff ( " + Convert.ToString( checkingBuff) + " )  has buff");
						return false;
					}
					nextCommaIndex = commaIndex + 1;
					commaIndex = _root.String.indexOf(buffString, ",", nextCommaIndex);
				}
				checkingBuff = _root.String.substring(buffString, nextCommaIndex, buffString.Length);
				if (this.IsBuffApplied(checkingBuff)) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel does not have buff ( " + Convert.ToString( checkingBuff) + " )  has buff");
					return false;
				}
			}
			if (dialog.repeatNumOfLevels != null) {
				// The first check of such a panel starts its counter at zero, so the panel then
				// waits for repeatNumOfLevels completed levels. Example: repeatNumOfLevels 2 needs
				// OnLevelComplete to run twice before the panel passes.
				if (!(PlayScript.Dynamic.hasOwnProperty((object)this.m_panelIdToLevelsComplete, (object)dialog.id))) {
					this.m_panelIdToLevelsComplete[dialog.id] = 0;
				}
				int numLevelsCompletedSinceDialogShown = PSConverter.ToInt((object)this.m_panelIdToLevelsComplete[dialog.id]);
				if (numLevelsCompletedSinceDialogShown < dialog.repeatNumOfLevels as dynamic) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel repeat num levels ( " + Convert.ToString((dialog.repeatNumOfLevels)) + " )  >= num levels complete ( " + PSConverter.ImplicitToString((object)this.m_panelIdToLevelsComplete[dialog.id]) + " )");
					return false;
				}
			}
			if (dialog.maxPlatinumPurchased != null) {
				if (player == null || player.purchasedPlatinum > (dialog.maxPlatinumPurchased as dynamic)) {
					if (player != null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because panel max plat ( " + Convert.ToString((dialog.maxPlatinumPurchased)) + " )  <= plat ( " + Convert.ToString((player.purchasedPlatinum)) + " )");
					}
					return false;
				}
			}
			// The server variable is a comma-separated list of panel ids that are never shown.
			string serverBlockedTimedDialogs = global::game.core.RxServerVars.instance.GetServerVars().blockedTimedDialogs;
			if (serverBlockedTimedDialogs != null && 0 < serverBlockedTimedDialogs.Length) {
				_root.Array serverBlockedTimedDialogsArr = _root.String.split(serverBlockedTimedDialogs, ",", int.MaxValue);
				foreach (var blockedPanelIdValue in (dynamic)serverBlockedTimedDialogsArr){
					string blockedPanelId = PSConverter.ImplicitToString((object)blockedPanelIdValue);
					if (blockedPanelId != null && blockedPanelId == PSConverter.ImplicitToString((object)dialog.id)) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because it is blocked by server var ( " + Convert.ToString( serverBlockedTimedDialogs) + " )");
						return false;
					}
				}
			}
			// From here on, id holds the dialog type, not the panel id.
			dynamic id = dialog.dialogType as dynamic;
			// Flash sales rely on offers fetched by PreloadAllIAPOffers. A missing cache entry
			// means the load is pending and a null entry means it failed; both reject the panel.
			if (id == "flash_sale" || id == "mobile_flash_sale") {
				dynamic offerId = dialog.dialogData as dynamic;
				if (PlayScript.Dynamic.hasOwnProperty((object)this.m_cachedPaywallOffers, (object)offerId)) {
					global::engine.mobile.RxInAppPurchasingOffer offer = this.m_cachedPaywallOffers[offerId] as global::engine.mobile.RxInAppPurchasingOffer;
					if (offer == null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because failed to load flash_sale offer ( " + Convert.ToString( offerId) + " )");
						return false;
					}
				}
				else {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because offer load is still pending ( " + Convert.ToString( offerId) + " )");
					return false;
				}
			}
			// Cash bundle panels need the same cached offer, keyed by the bundle id from
			// dialogData.
			if (id == "cashbundle") {
				dynamic bundleId = dialog.dialogData as dynamic;
				if (PlayScript.Dynamic.hasOwnProperty((object)this.m_cachedPaywallOffers, (object)bundleId)) {
					global::engine.mobile.RxInAppPurchasingOffer offer = this.m_cachedPaywallOffers[bundleId] as global::engine.mobile.RxInAppPurchasingOffer;
					if (offer == null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because failed to load flash_sale offer ( " + Convert.ToString( bundleId) + " )");
						return false;
					}
				}
				else {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because offer load is still pending ( " + Convert.ToString( bundleId) + " )");
					return false;
				}
			}
			// A missing promo_sale entry starts a fetch and rejects the panel for now; a later
			// check sees the result.
			if (id == "promo_sale") {
				dynamic offerId = dialog.dialogData as dynamic;
				if (PlayScript.Dynamic.hasOwnProperty((object)this.m_cachedPaywallOffers, (object)offerId)) {
					if ((object)this.m_cachedPaywallOffers[offerId] == null) {
						this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because failed to load promo_sale sale offer ( " + Convert.ToString( offerId) + " )");
						return false;
					}
				}
				else {
					this.PreloadPromoSaleOffers();
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because promo_sale offer load is still pending ( " + Convert.ToString( offerId) + " )");
					return false;
				}
			}
			// Shown only to users with a Facebook profile who have not yet granted publish
			// permissions.
			if (id == "fb_permissions") {
				dynamic fbId = dialog.dialogData as dynamic;
				global::engine.social.RxFriend localFriend = global::engine.social.RxSocial.instance.GetLocalFriend();
				if (localFriend == null || !localFriend.HasNetworkProfile("fb")) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because user is not FB user ( " + Convert.ToString( fbId) + " )");
					return false;
				}
				if (global::game.core.RxAccountManager.instance.HasFBPublishPermissions()) {
					this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) not valid because user has already granted publish permissions ( " + Convert.ToString( fbId) + " )");
					return false;
				}
			}
			this.ConsiderVerboseOutput("panel ( " + Convert.ToString((dialog.id)) + " ) valid");
			return true;
		}
		/// <summary>
		/// Opens the dialog for a panel row and returns whether one appeared. The row is not
		/// checked again here, so callers such as TriggerDialogById can open a panel without
		/// CanTriggerPanel. vendorId goes to the dialog manager before the switch, even when no
		/// dialog results.
		/// </summary>
		private bool TriggerDialog (int row, string vendorId = null, bool updateServer = true){
			global::game.messages.store.RxStore_OfferInfo offer = null;
			string fromStoreAisle;
			global::game.ui3d.controls.RxDialog dialog = null;
			// pendingFriendCheckRefresh marks the panel seen even when no dialog object came back,
			// but it does not make the call return true.
			bool pendingFriendCheckRefresh = false;
			bool pendingRateGame = false;
			dynamic dialogData = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetRowAsObject(row);
			global::game.ui3d.core.Rx3DDialogManager.instance.SetActivePanelVendorSpawnerName(vendorId);

			switch (PSConverter.ImplicitToString((object)dialogData.dialogType)){
				case "invitefriendspanel":{
					if (global::engine.core.RxLaunchParameters.GetBoolean("invite_friends_enabled")) {
						dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowAddFriendsReminderDialog();
						pendingFriendCheckRefresh = true;
					}
					break;
				}
				case "referafriend":{
					if (global::engine.core.RxLaunchParameters.GetBoolean("invite_friends_enabled")) {
						// Logged-out players and mobile targets get the reminder dialog. Logged-in
						// players on other targets get the refer_a_friend game panel, looked up by
						// name after it is shown.
						if (!global::game.core.RxAccountManager.instance.IsLoggedIn() || global::engine.core.RxTarget.IsMobile()) {
							dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowAddFriendsReminderDialog();
						}
						else {
							global::game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("refer_a_friend", null, null, -1, true);
							dialog = global::game.ui3d.core.Rx3DDialogManager.instance.GetDialogByName("refer_a_friend");
						}
						if (dialog == null) {
							pendingFriendCheckRefresh = true;
						}
					}
					break;
				}
				case "rategame":{
					if (global::game.RxMain.instance.IsDeviceSupported() && !pendingRateGame) {
						dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowRateGameDialog();
					}
					break;
				}
				case "itemoffer":
				case "bundleoffer":
				case "crosspromo":{
					// Picks one telemetry id at random from dialogData and tries the _itemoffer
					// aisle before featured. The first aisle holding the offer is passed to the
					// dialog, and nothing is shown when neither aisle has it.
					_root.Array offerData = _root.String.split(dialogData.dialogData as string, ",", int.MaxValue);
					if (offerData.length > 0) {
						string selectedTelemetryId = PSConverter.ImplicitToString((object)offerData[PSConverter.ToInt(_root.Math.random() * offerData.length)]);
						fromStoreAisle = null;
						string[] offerAisles = new string[] {"_itemoffer", "featured"};
						{
							int i = 0;
							for (; i < offerAisles.Length; i++) {
								string aisleName = offerAisles[i];
								offer = global::game.store.RxStore.instance.GetOfferByAisleAndTelemetryId(aisleName, selectedTelemetryId);
								if (offer != null) {
									fromStoreAisle = aisleName;
									break;
								}
							}
						}
						if (offer != null && fromStoreAisle != null) {
							// Optional text overrides come from the dialogTextIdOverrides column
							// in key:value,key:value form.
							object dialogTextIdOverrideObject = this.ParseDialogTextIdOverrides(PSConverter.ToString((object)dialogData.dialogTextIdOverrides));
							if (PSConverter.ImplicitToString((object)dialogData.dialogType) == "itemoffer") {
								dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowItemOfferDialog(offer, fromStoreAisle, dialogTextIdOverrideObject);
							}
							else if (PSConverter.ImplicitToString((object)dialogData.dialogType) == "bundleoffer") {
								dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowBundleOfferDialog(offer, fromStoreAisle, dialogTextIdOverrideObject);
							}
							else {
								dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowCrossPromoDialog((object)dialogData, offer, fromStoreAisle, dialogTextIdOverrideObject);
							}
						}
					}
					break;
				}
				case "newfeature":{
					dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowNewFeatureDialog(PSConverter.ToString((object)dialogData.dialogData), PSConverter.ToString((object)dialogData.imageUrl), PSConverter.ToString((object)dialogData.trigger_dialogid), PSConverter.ToString((object)dialogData.trigger_dialogcontext));
					break;
				}
				case "dailyloginbonus":{
					// ShowGamePanel does not return the dialog, so the dialog is looked up by the
					// same name afterward.
					global::game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("daily_login_bonus_panel", null, null, -1, true);
					dialog = global::game.ui3d.core.Rx3DDialogManager.instance.GetDialogByName("daily_login_bonus_panel");
					break;
				}
				case "crosspromolink":{
					dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowCrossPromoLinkDialog(PSConverter.ToString((object)dialogData.dialogData), PSConverter.ToString((object)dialogData.imageUrl), "cross_promo_link_dialog_title", "cross_promo_link_dialog_button");
					break;
				}
				case "specialevent":{
					// Among the visible active events whose announcement id is this panel's id,
					// the one with the latest start date is shown. Unlike the loop in
					// CanTriggerPanel, this loop does not stop at the first match.
					_root.Array activeSpecialEvents = global::game.specialevents.RxSpecialEventsManager.instance.GetActiveEvents();
					if (activeSpecialEvents.length > 0) {
						global::game.messages.specialevents.RxSpecialEvent_EventScheduleData recentEvent = null;
						double mostRecentStartDate = -1;
						{
							int i = 0;
							for (; i < activeSpecialEvents.length; i++) {
								if (global::game.specialevents.RxSpecialEventsManager.instance.IsEventVisible(PSConverter.ToString((object)activeSpecialEvents[i]))) {
									global::game.messages.specialevents.RxSpecialEvent_EventScheduleData eventData = global::game.specialevents.RxSpecialEventsManager.instance.GetEventData(PSConverter.ToString((object)activeSpecialEvents[i]));
									if (eventData.startDate > mostRecentStartDate) {
										if (PSConverter.ImplicitToString((object)dialogData.id) == eventData.announcement_id) {
											recentEvent = eventData;
											mostRecentStartDate = eventData.startDate;
										}
									}
								}
							}
						}
						if (recentEvent != null) {
							dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowSpecialEventDialog(recentEvent);
						}
					}
					break;
				}
				case "cashbundle":{
					// Picks the matching active bundle with the latest start date and shows its
					// offer dialog.
					_root.Array activeBundles = global::game.store.RxCashBundleManager.instance.GetActiveBundleIds();
					if (activeBundles.length > 0) {
						global::game.messages.inAppPurchasing.RxCashBundle recentBundle = null;
						double mostRecentStartDate = -1;
						{
							int i = 0;
							for (; i < activeBundles.length; i++) {
								global::game.messages.inAppPurchasing.RxCashBundle curBundle = global::game.store.RxCashBundleManager.instance.GetBundle(PSConverter.ToString((object)activeBundles[i]));
								if (curBundle != null && curBundle.startDate > mostRecentStartDate) {
									if (PSConverter.ImplicitToString((object)dialogData.dialogData) == curBundle.bundleId) {
										recentBundle = curBundle;
										mostRecentStartDate = curBundle.startDate;
									}
								}
							}
						}
						if (recentBundle != null) {
							dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowCashBundleOfferDialog(recentBundle);
						}
					}
					break;
				}
				case "mobile_flash_sale":
				case "flash_sale":
				case "promo_sale":{
					// All three sale types read the cached offer by the id in dialogData. With no
					// loaded offer, nothing opens.
					global::engine.mobile.RxInAppPurchasingOffer iapOffer = this.m_cachedPaywallOffers[dialogData.dialogData] as global::engine.mobile.RxInAppPurchasingOffer;
					if (iapOffer != null) {
						dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowFlashSaleDialog(iapOffer);
					}
					break;
				}
				case "fb_permissions":{
					dialog = global::game.ui3d.core.Rx3DDialogManager.instance.ShowFBPermissionsRequestDialog(PSConverter.ToString((object)dialogData.dialogData), PSConverter.ToString((object)dialogData.imageUrl));
					break;
				}
				default:{
					break;
				}
				}
			// A shown dialog gets a weak listener, so closing it lets queued hub dialogs show. The
			// panel is then marked seen, which resets its level counter and, when updateServer is
			// set, adds a showing record.
			if (dialog != null || pendingFriendCheckRefresh || pendingRateGame) {
				if (dialog != null) {
					dialog.addEventListener("removedFromStage", new Action<global::flash.events.Event>(OnTriggeredDialogRemovedFromStage), false, 0, true);
				}
				this.MarkPanelSeen((object)dialogData, false, updateServer);
			}
			return (dialog != null) || pendingRateGame;
		}
		/// <summary>
		/// Records that a panel or toaster was shown, and for panels with repeatNumOfLevels
		/// restarts the level counter at zero. With updateServer false nothing more happens: no
		/// local showing record is added and no message is sent, so that showing does not count
		/// toward repeat limits.
		/// </summary>
		public virtual void MarkPanelSeen (object csvData, bool isHudToaster, bool updateServer = true){
			if (((dynamic)csvData).repeatNumOfLevels != null && !(isHudToaster)) {
				this.m_panelIdToLevelsComplete[((dynamic)csvData).id] = 0;
			}
			if (updateServer) {
				global::game.ui.core.RxUI.AddShowPanelTime(PSConverter.ToString((object)((dynamic)csvData).id), isHudToaster);
				global::game.messages.persist.RxPersist_PanelShown panelShownMessage = new global::game.messages.persist.RxPersist_PanelShown();
				panelShownMessage.id = PSConverter.ImplicitToString((object)((dynamic)csvData).id);
				panelShownMessage.isHudToaster = isHudToaster;
				global::game.network.RxTransactionServer.instance.SendMessage(panelShownMessage);
			}
		}
		/// <summary>
		/// Clears the local showing record and tells the server to reset it. The message carries
		/// the id and the reset flag but not the toaster flag.
		/// </summary>
		public virtual void ResetShowPanelTime (string id, bool isHudToaster){
			global::game.ui.core.RxUI.ResetShowPanelTime(id, isHudToaster);
			global::game.messages.persist.RxPersist_PanelShown updateMessage = new global::game.messages.persist.RxPersist_PanelShown();
			updateMessage.id = id;
			updateMessage.resetTime = true;
			global::game.network.RxTransactionServer.instance.SendMessage(updateMessage);
		}
		/// <summary>
		/// Looks up the row whose first column equals id; TriggerDialogByRow treats -1 as not found
		/// and returns false.
		/// </summary>
		public virtual bool TriggerDialogById (string id, bool updateServer = true){
			int row = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetRowNumberFromFirstColumnMapping(id);
			return this.TriggerDialogByRow(row, null, updateServer);
		}
		public virtual bool TriggerDialogByRow (int row, string vendorId = null, bool updateServer = true){
			return row != -1 && this.TriggerDialog(row, vendorId, updateServer);
		}
		/// <summary>
		/// Returns the eligible toaster row in the given slot with the highest priority, or -1 when
		/// no row qualifies. Ties keep the earlier row. Example: rows 3 and 7 at priority 5 and row
		/// 9 at priority 8 give 9; without row 9 the answer is 3.
		/// </summary>
		public virtual int GetRowOfNextTriggeredToaster (int slot){
			this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.GetRowOfNextTriggeredToaster slot " + PSConverter.ImplicitToString((object)slot));
			int topPriority = -1;
			int topRow = -1;
			{
				int i = 1;
				for (; i < global::game.asset.RxGlobalAssets.s_hudToastersCSV.rows; i++) {
					// A blank slot cell reads as slot 0.
					int rowSlot = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("slot", i, 0);
					if (rowSlot != slot) {
						continue;
					}
					if (!(this.CanTriggerToaster(i))) {
						continue;
					}
					int priority = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColInt("priority", i, 0);
					if (topPriority == -1 || priority > topPriority) {
						topPriority = priority;
						topRow = i;
					}
				}
			}
			// Any row found is at least 1, since scanning starts there.
			if (topRow > 0) {
				this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.GetRowOfNextTriggeredToaster row " + PSConverter.ImplicitToString((object)topRow) + " id '" + global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetColString("id", topRow) + "'");
			}
			else {
				this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.GetRowOfNextTriggeredToaster row " + PSConverter.ImplicitToString((object)topRow));
			}
			return topRow;
		}
		/// <summary>
		/// Ranks rows the same way as GetRowOfNextTriggeredToaster, but chooses them by
		/// systemTrigger name instead of slot. An empty priority counts as 0.
		/// </summary>
		public virtual int GetRowOfNextSystemToaster (string systemTrigger){
			this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.GetRowOfNextSystemToaster trigger '" + systemTrigger + "'");
			int topPriority = -1;
			int topRow = -1;
			{
				int i = 1;
				for (; i < global::game.asset.RxGlobalAssets.s_hudToastersCSV.rows; i++) {
					dynamic toaster = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetRowAsObject(i);
					if (PSConverter.ImplicitToString((object)toaster.systemTrigger) != systemTrigger) {
						continue;
					}
					if (!(this.CanTriggerToaster(i))) {
						continue;
					}
					int priority = PSConverter.ToBoolean((object)toaster.priority) ? PSConverter.ToInt((object)toaster.priority) : 0;
					if (topPriority == -1 || priority > topPriority) {
						topPriority = priority;
						topRow = i;
					}
				}
			}
			this.ConsiderVerboseOutput("Rx3DTimedDialogsManager.GetRowOfNextSystemToaster row " + PSConverter.ImplicitToString((object)topRow));
			return topRow;
		}
		/// <summary>
		/// Lists the ids of every toaster row with this system trigger, in table order, without
		/// checking eligibility.
		/// </summary>
		public virtual _root.Array GetSystemToasterIds (string systemTrigger){
			_root.Array ids = new _root.Array();
			{
				int i = 1;
				for (; i < global::game.asset.RxGlobalAssets.s_hudToastersCSV.rows; i++) {
					dynamic toaster = global::game.asset.RxGlobalAssets.s_hudToastersCSV.GetRowAsObject(i);
					if (PSConverter.ImplicitToString((object)toaster.systemTrigger) != systemTrigger) {
						continue;
					}
					ids.push((object)toaster.id);
				}
			}
			return ids;
		}
		/// <summary>
		/// Returns the first eligible panel row of the given type in table order, or -1. Priority
		/// plays no part here, unlike in the toaster lookups.
		/// </summary>
		public virtual int GetRowOfNextTriggeredDialog (string dialogType, string testGroupColumnName = null){
			{
				int row = 1;
				for (; row < global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.rows; row++) {
					string type = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetColString("dialogType", row);
					if (type != dialogType) {
						continue;
					}
					if (this.CanTriggerPanel(row, testGroupColumnName)) {
						return row;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Turns comma-separated key:value pairs into an object. Example: title:a1,body:b2 maps
		/// title to a1 and body to b2. A null input returns null.
		/// </summary>
		private object ParseDialogTextIdOverrides (string dialogTextIdOverrideString){
			dynamic dialogTextIdOverrideObject = null;
			if (dialogTextIdOverrideString != null) {
				dialogTextIdOverrideObject = _root.Object_fn.Object();
				_root.Array dialogTextKeyValues = _root.String.split(dialogTextIdOverrideString, ",", int.MaxValue);
				foreach (var keyValueValue in (dynamic)dialogTextKeyValues){
					string keyValuePair = PSConverter.ImplicitToString((object)keyValueValue);
					_root.Array parsedKeyValuePair = _root.String.split(keyValuePair, ":", int.MaxValue);
					dialogTextIdOverrideObject[parsedKeyValuePair[0]] = parsedKeyValuePair[1];
				}
			}
			return dialogTextIdOverrideObject;
		}
		/// <summary>
		/// False when there is no local hero.
		/// </summary>
		private bool IsBuffApplied (string targetBuff){
			global::game.actor.RxHeroLocal hero = global::game.actor.RxHeroLocal.FindPlayer();
			return hero != null && hero.HasBuff(targetBuff, false);
		}
		/// <summary>
		/// The listener is removed on the first removal, so the handler runs once per shown dialog
		/// before queued hub dialogs get their turn.
		/// </summary>
		protected virtual void OnTriggeredDialogRemovedFromStage (global::flash.events.Event @event){
			((dynamic)@event.target).removeEventListener("removedFromStage", new Action<global::flash.events.Event>(OnTriggeredDialogRemovedFromStage));
			global::game.ui3d.core.Rx3DDialogManager.instance.ShowQueuedHubDialogs();
		}
		/// <summary>
		/// Collects the dialogData ids of the cashbundle, flash_sale and mobile_flash_sale rows
		/// that fit this channel and platform, and requests them in one batch. The results arrive
		/// in OnIAPOffersLoaded.
		/// </summary>
		public virtual void PreloadAllIAPOffers (){
			global::engine.asset.RxAssetCSV showPanelData = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV;
			if (showPanelData == null) {
				return;
			}
			_root.Vector<string> offerIds = new _root.Vector<string>(0u, false);
			{
				int row = 1;
				for (; row < showPanelData.rows; row++) {
					// Rows for another channel or platform are skipped, so their offers are not
					// requested.
					if (!(this.RowSatisifiesChannelPreReq(row) && this.RowSatisfiesMobilePreReq(row))) {
						continue;
					}
					string dialogType = showPanelData.GetColString("dialogType", row);
					string dialogData = showPanelData.GetColString("dialogData", row);
					if (dialogType == "cashbundle" || dialogType == "flash_sale" || dialogType == "mobile_flash_sale") {
						offerIds.push(dialogData);
					}
				}
			}
			this.LoadCashBundleOffers(offerIds);
		}
		/// <summary>
		/// Starts one promotion fetch for each promo_sale row that fits this channel and platform.
		/// CanTriggerPanel also calls this every time it finds a promo_sale entry missing.
		/// </summary>
		public virtual void PreloadPromoSaleOffers (){
			global::engine.asset.RxAssetCSV showPanelData = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV;
			if (showPanelData == null) {
				return;
			}
			{
				int row = 1;
				for (; row < showPanelData.rows; row++) {
					string dialogType = showPanelData.GetColString("dialogType", row);
					if (dialogType == "promo_sale" && this.RowSatisifiesChannelPreReq(row) && this.RowSatisfiesMobilePreReq(row)) {
						string dialogData = showPanelData.GetColString("dialogData", row);
						this.LoadPromoSaleOffer(dialogData);
					}
				}
			}
		}
		private void LoadCashBundleOffers (_root.Vector<string> bundleIds){
			if (bundleIds != null) {
				global::engine.mobile.RxInAppPurchasing.instance.LoadCashBundleOffers(bundleIds, new Action<_root.Vector<global::engine.mobile.RxInAppPurchasingOffer>>(OnIAPOffersLoaded));
			}
		}
		/// <summary>
		/// A null or empty result replaces the whole cache with a new empty object, which also
		/// drops promo_sale entries. Otherwise each offer is stored under its bundle id,
		/// overwriting any earlier entry.
		/// </summary>
		private void OnIAPOffersLoaded (_root.Vector<global::engine.mobile.RxInAppPurchasingOffer> offers){
			if (offers == null || offers.length == 0) {
				this.m_cachedPaywallOffers = _root.Object_fn.Object();
			}
			else {
				foreach (global::engine.mobile.RxInAppPurchasingOffer offer in offers){
					this.m_cachedPaywallOffers[offer.bundleId] = offer;
				}
			}
		}
		private void LoadPromoSaleOffer (string offerId){
			// The request takes no offer id, and its result is stored under the id this call was
			// made for. A null result or one with an error property stores null, which
			// CanTriggerPanel reads as a failed load rather than a pending one.
			global::game.core.RxExternalInterface.getPlayerPromotion(new Action<object>(delegate (object result){
				if (result == null || PlayScript.Dynamic.hasOwnProperty(result, (object)"error")) {
					this.m_cachedPaywallOffers[offerId] = null;
					return ;
				}
				this.m_cachedPaywallOffers[offerId] = global::engine.mobile.RxInAppPurchasing.ParseInAppOfferFromFacebook(result);
				// A parsed offer is also added to the purchasing catalog under the same id.
				global::engine.mobile.RxInAppPurchasing.instance.AddOfferToCatalog(offerId, this.m_cachedPaywallOffers[offerId] as global::engine.mobile.RxInAppPurchasingOffer);
				return ;
			}
			));
		}
		/// <summary>
		/// The channel column is a pipe-separated list. Each entry is lowercased and compared with
		/// the rumble_channel launch parameter as given. Example: Web|Beta matches channel web. A
		/// missing launch parameter or a blank column lets every row pass.
		/// </summary>
		private bool RowSatisifiesChannelPreReq (int row){
			bool channelMatched = true;
			string currentDistributionChannel = global::engine.core.RxLaunchParameters.GetString("rumble_channel");
			if (currentDistributionChannel != null) {
				string requiredChannel = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetColString("channel", row);
				if (requiredChannel != null && requiredChannel.Length > 0) {
					channelMatched = false;
					_root.Array channelList = _root.String.split(requiredChannel, "|", int.MaxValue);
					foreach (var channelValue in (dynamic)channelList){
						string channel = PSConverter.ToString((object)channelValue);
						if (currentDistributionChannel == _root.String.toLowerCase(channel)) {
							channelMatched = true;
							break;
						}
					}
					if (!(channelMatched)) {
						this.ConsiderVerboseOutput("panel ( " + global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetColString("id", row) + " ) not valid because web channel test failed ( " + Convert.ToString( requiredChannel) + " != " + Convert.ToString( currentDistributionChannel) + " )");
						return false;
					}
				}
			}
			return channelMatched;
		}
		/// <summary>
		/// Reads the isMobile column as text. A blank cell or -1 passes anywhere, 1 needs a mobile
		/// target and 0 a non-mobile one; any other value fails.
		/// </summary>
		private bool RowSatisfiesMobilePreReq (int row){
			string isMobilePreReq = global::game.asset.RxGlobalAssets.s_showPanelTimesCSV.GetColString("isMobile", row);
			if (isMobilePreReq == null || isMobilePreReq == "-1") {
				return true;
			}
			bool isTargetedAsMobile = global::engine.core.RxTarget.IsMobile();
			return (isTargetedAsMobile && isMobilePreReq == "1") || (!(isTargetedAsMobile) && isMobilePreReq == "0");
		}
		/// <summary>
		/// Returns null both while an offer is still loading and after a failed load.
		/// </summary>
		public virtual global::engine.mobile.RxInAppPurchasingOffer GetIAPOffer (string offerId){
			return this.m_cachedPaywallOffers[offerId] as global::engine.mobile.RxInAppPurchasingOffer;
		}
	}
}
