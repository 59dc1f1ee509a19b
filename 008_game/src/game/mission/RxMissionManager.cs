using System;
using System.Collections;
using PlayScript;
using _root;
using game.actor;
using game.asset;
using game.core;
using game.inventory;
using game.localization;
using game.messages.mission;
using game.messages.specialevents;
using game.messages.store;
using game.network;
using game.specialevents;
using game.store;
using game.ui.core;
using engine.asset;
using engine.core;
using engine.math;
using flash.events;
using flash.utils;

namespace game.mission
{
	/// <summary>
	/// Extends EventDispatcher so UI code can subscribe to mission events; every dispatch site
	/// first checks hasEventListener, so no event object is built when nobody listens.
	/// </summary>
	public class RxMissionManager : EventDispatcher
	{
		/// <summary>
		/// Dynamic object used as a set of completed mission ids: each key is a mission id and its
		/// value is null, so membership is tested with hasOwnProperty, never by reading the value.
		/// </summary>
		private dynamic m_completedMissions = Object_fn.Object();
		/// <summary>
		/// Set of mission ids whose completion request has been sent but whose completed-missions
		/// message has not yet arrived; HandleCompletedMissionsMessage deletes each id it receives.
		/// </summary>
		private dynamic m_waitingForCompleteMessage = Object_fn.Object();
		/// <summary>
		/// Indexed by slot number: entry i is the latest slot-state message for slot i.
		/// ProcessSlotStateUpdateMessage grows it with empty messages, so gaps below the highest
		/// slot hold blank entries rather than null.
		/// </summary>
		private Vector<RxMission_SlotStateUpdateMessage> m_activeMissions = new Vector<RxMission_SlotStateUpdateMessage>();
		/// <summary>
		/// Schedule entries regrouped by the mission table's "group" column, each inner vector
		/// sorted by "groupOrder"; rebuilt in place by GenerateGroupData, so references handed out
		/// by GetMissionScheduleGroupData see the rebuild.
		/// </summary>
		private Vector<Vector<RxMission_MissionScheduleData>> m_scheduleGroupData = new Vector<Vector<RxMission_MissionScheduleData>>();
		/// <summary>
		/// Tutorial names already started by CheckForRequestedMissionTutorials, so each tutorial
		/// runs once until Reset replaces this dictionary.
		/// </summary>
		private Dictionary m_activeMissionTutorials = new Dictionary();
		
		/// <summary>
		/// Also the fallback value when a mission's "subType" or "bountyBoardCategory" column is
		/// missing or empty, so untagged missions are listed under "daily".
		/// </summary>
		public const string BOUNTY_GROUP_DAILY = "daily";
		public const string BOUNTY_GROUP_EPIC = "epic";
		
		// Static keys to be used in mission CSV
		public const string MISSION_TYPE_BOUNTY = "bounty";
		public const string MISSION_TYPE_CONDITIONAL_BOUNTY = "bountyConditional";
		public const string MISSION_TYPE_DUNGEON = "dungeon";
		public const string MISSION_TYPE_ARENA = "arena";
		public const string MISSION_TYPE_PVP = "deathmatch";
		public const string MISSION_TYPE_META_EVENT_CHECK = "metaEventCheck";
		public const string MISSION_TYPE_MAIN = "main";
		public const string MISSION_TYPE_ACHIEVEMENT = "achievement";
		public const string MISSION_TYPE_EVENT_ACHIEVEMENT = "eventAchievement";
		public const string MISSION_TYPE_EPHEMERAL_EVENT_ACHIEVEMENT = "ephemeralEventAchievement";
		public const string MISSION_TYPE_REFER_FRIEND = "referFriend";
		public const string MISSION_TYPE_REFER_FRIEND_TRIGGER = "referralTrigger";
		public const string MISSION_TYPE_ARENA_MILESTONE= "arenaMilestone";
		/// <summary>
		/// Category used by GetAchievementCategory when a mission has no subType, and always
		/// present in GetAchievementCategories.
		/// </summary>
		public const string ACHIEVEMENT_CATEGORY_GENERAL = "achievement_category_general";
		/// <summary>
		/// Mission slot states as the slot update messages give them.
		/// </summary>
		public const int STATE_INACTIVE = (int)RxMission_SlotStateUpdateMessage.STATE_INVALID;
		/// <summary>
		/// Other methods compare slot states as bare numbers; the labels in GetDebugTextForSlot tie
		/// 0 to invalid, 1 to available, 2 to in progress, 3 to pending completion and 4 to pending
		/// failure.
		/// </summary>
		public const int MISSION_STATE_IN_PROGRESS = (int)RxMission_SlotStateUpdateMessage.STATE_IN_PROGRESS;
		public const int STATE_SUCCESS = (int)RxMission_SlotStateUpdateMessage.STATE_PENDING_COMPLETION;
		
		/// <summary>
		/// Holds the most recently constructed manager; static members such as CanPlayMission's
		/// callees and SendMissionOperationRequest go through it.
		/// </summary>
		static private RxMissionManager s_instance;
		static public RxMissionManager instance
		{
			get { return s_instance; }
		}

		/// <summary>
		/// Each construction replaces the static instance, so a second manager silently takes over
		/// everything that reads instance.
		/// </summary>
		public RxMissionManager()
		{
			s_instance = this;
		}


		static public void PreloadInitMissionRows()
		{

		}

		/// <summary>
		/// Clears slots and started tutorials and unregisters the item-spawn callback; the
		/// completed set, waiting set, schedule data and static pending-reward counts are kept.
		/// </summary>
		public virtual void Reset()
		{
			m_activeMissionTutorials = new Dictionary();
			m_activeMissions.length = 0;
			RxItem.RemoveItemSpawnCallback(new Action<RxItem>(OnItemSpawned));
		}
		
		/// <summary>
		/// Needs both a loaded mission row and a "shareable" value of exactly 1; a missing column
		/// reads as the default 0.
		/// </summary>
		static public bool IsMissionShareable(string missionId)
		{
			return (RxGlobalAssets.s_missionCSV.RowExists(missionId) && RxGlobalAssets.s_missionCSV.GetMappedInt("shareable", missionId, 0) == 1);
		}
		
		// May return null if couldn't find any map
		
		static public string GetMapNameForMission(string missionId, string difficulty = null)
		{
			// Returns the first map listed in "mapsUnlockedAtStart" whose levels-table
			// "difficulty" equals the argument; with a null difficulty the first listed map wins.
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string mapsUnlockedAtStart = (string)RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", missionId);
				if (mapsUnlockedAtStart != null && mapsUnlockedAtStart.Length > 0)
				{
					string mapDifficulty;
					// For example "mapA,mapB" with difficulty "hard" returns mapB only when mapA's
					// difficulty differs and mapB's matches; if neither matches the method falls
					// through to null.
					foreach (string mapName in _root.String.split(mapsUnlockedAtStart, ",", int.MaxValue))
					{
						mapDifficulty = RxGlobalAssets.s_levelsCSV.GetMappedString("difficulty", mapName);
						if (difficulty == null || mapDifficulty == difficulty)
						{
							return mapName;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// State 1 yields the intro sequence; state 3 yields the complete sequence only when
		/// checkCompleteSequence is true; every other combination returns null.
		/// </summary>
		static public string GetDialogSequenceForMissionAndState(string missionId, int state, bool checkCompleteSequence)
		{
			if (state == 1)
			{
				return RxGlobalAssets.s_missionCSV.GetMappedString("uiIntroDialogSequence", missionId);
			}
			else
			{
				if(checkCompleteSequence && state == 3)
				{
					return RxGlobalAssets.s_missionCSV.GetMappedString("uiCompleteDialogSequence", missionId);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Looks up the "uiTitle" key and passes it through localization, unlike
		/// GetTitleIdForMission, which returns the raw key.
		/// </summary>
		static public string GetTitleForMission(string missionId)
		{

			
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string title = (string)RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", missionId);
				return RxLocalizationManager.GetStringByName(title, null);
			}
			
			return null;
		}

		static public string GetTitleIdForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return (string)RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", missionId);
			}
			
			return null;
		}

		static public string GetDescriptionIdForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return (string)RxGlobalAssets.s_missionCSV.GetMappedString("uiDescription", missionId);
			}
			
			return null;
		}		

		/// <summary>
		/// Returns -1 when the row is not loaded and 1 when the row exists but the column is
		/// missing, so callers can tell an unknown mission from a default target.
		/// </summary>
		static public int GetTaskCountTargetForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return RxGlobalAssets.s_missionCSV.GetMappedInt("taskCountTarget", missionId, 1);
			}
			
			return -1;
		}
		
		static public string GetMissionSubType(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return RxGlobalAssets.s_missionCSV.GetMappedString("subType", missionId);
			}
			
			return null;
		}
		
		/// <summary>
		/// Both scaling multipliers default to 1 whether the row or the column is missing, so
		/// multiplying by them leaves values unchanged.
		/// </summary>
		static public double GetScalingGoldMultiplierForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return RxGlobalAssets.s_missionCSV.GetMappedNumber("scalingGoldMultiplier", missionId, 1);
			}
			
			return 1;
		}
		
		static public double GetScalingExperienceMultiplierForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return RxGlobalAssets.s_missionCSV.GetMappedNumber("scalingXpMultiplier", missionId, 1);
			}
			
			return 1;
		}
		
		/// <summary>
		/// Uses the static instance rather than this; the launch parameter names the mission whose
		/// completion reveals the shop.
		/// </summary>
		public virtual bool IsShopUnlocked()
		{
			return instance.IsMissionCompleted(RxLaunchParameters.GetString("shopButtonUnlockMission"));
		}

		/// <summary>
		/// Needs all three: the shop unlocked, the "pets" aisle prerequisites met, and one of two
		/// launch-parameter missions completed. If either parameter is null, anyNewBoats stays
		/// false and the button stays locked.
		/// </summary>
		public virtual bool IsPetHubShopButtonUnlocked()
		{
			bool anyNewBoats = false;

			// Check also that the new boats will be revealed.
			string boatShopUnlock_new = RxLaunchParameters.GetString("petHubShopButtonUnlockMission_new");
			string boatShopUnlock_exiting = RxLaunchParameters.GetString("petHubShopButtonUnlockMission_exiting");

			if ( boatShopUnlock_new != null && boatShopUnlock_exiting != null )
			{
				bool newPlayerUnlocked = IsMissionCompleted(boatShopUnlock_new);
				bool exitingPlayerUnlocked = IsMissionCompleted(boatShopUnlock_exiting);
				anyNewBoats = newPlayerUnlocked || exitingPlayerUnlocked;
			}

			// Pets aisle restrictions, if blocking we return false until the pets aisle is visible
			uint petHubVisiblePrereqsMet = RxStore.instance.CheckAisleUnlockedPrereqs("pets");

			// CheckAisleUnlockedPrereqs returns 0 when nothing blocks the aisle, so any non-zero
			// value keeps this button hidden.
			return IsShopUnlocked()
				&& (petHubVisiblePrereqsMet == 0)
				&& anyNewBoats;
		}

		
		/// <summary>
		/// Requires the server variable enableAchievements to be non-zero as well as the
		/// "achievements" vendor being unlocked.
		/// </summary>
		public virtual bool IsAchievementsButtonUnlocked()
		{
			return (RxServerVars.instance.GetServerVars().enableAchievements != 0) && IsVendorUnlocked("achievements");
		}

		public virtual bool IsDailyLoginBonusUnlocked()
		{
			return IsMissionCompleted(RxLaunchParameters.GetString("dailyLoginButtonUnlockMission"));
		}
		
		public virtual bool IsApprenticeUnlocked()
		{
			return IsMissionCompleted(RxLaunchParameters.GetString("apprenticeButtonUnlockMission"));
		}

		public virtual bool IsPetHubUnlocked()
		{
			return IsMissionCompleted(RxLaunchParameters.GetString("petHubUnlockMission"));
		}

		/// <summary>
		/// Both launch parameters must be set; completing either referenced mission unlocks the
		/// button.
		/// </summary>
		public virtual bool IsPetSummonButtonUnlocked()
		{
			bool has_completed_pet_tutorial = false;
			string unlock_id_new = RxLaunchParameters.GetString("petSummonButtonUnlockMission_new");
			string unlock_id_existing = RxLaunchParameters.GetString("petSummonButtonUnlockMission_existing");

			if (unlock_id_new != null && unlock_id_existing != null)
			{
				bool newPlayerUnlocked = IsMissionCompleted(unlock_id_new);
				bool exitingPlayerUnlocked = IsMissionCompleted(unlock_id_existing);

				has_completed_pet_tutorial = newPlayerUnlocked || exitingPlayerUnlocked;
			}

			return has_completed_pet_tutorial;
		}

		/// <summary>
		/// Unlocks as soon as a skill rune is equipped or the configured mission is completed or
		/// pending completion (slot state 3), before the server has confirmed completion.
		/// </summary>
		public virtual bool IsElementalIconUnlocked()
		{
			string unlock_mission_for_elemental_icon = RxLaunchParameters.GetString("elementalIconUnlockMission");

			return RxUI.GetHasEquippedSkillRune() ||
				   (IsMissionCompleted(unlock_mission_for_elemental_icon) || 
					IsMissionPendingComplete(unlock_mission_for_elemental_icon));
		}
		
		/// <summary>
		/// A vendor is unlocked when either of its two unlock missions is completed, or when its
		/// "unlockMissionNew" mission currently occupies any slot, whatever that slot's state.
		/// </summary>
		public virtual bool IsVendorUnlocked(string vendorId)
		{
			string missionIdCompleted = (string)RxGlobalAssets.s_vendorsCSV.GetMappedString("unlockMissionComplete", vendorId);
			string missionIdNew = (string)RxGlobalAssets.s_vendorsCSV.GetMappedString("unlockMissionNew", vendorId);
			if(IsMissionCompleted(missionIdNew) || IsMissionCompleted(missionIdCompleted)) 
			{
				return true;
			}
			else
			{
				// If we aren't completed, check if we are in progress, if so, vendor is unlocked
				int slotIndex = GetSlotForMission(missionIdNew);
				// GetSlotForMission returns -1 when no slot holds the mission.
				if (slotIndex != -1 && !IsMissionCompleted(missionIdNew))
				{
					return true;
				}
				
				return false;
			}
		}
		
		/// <summary>
		/// Returns the raw vendor-table value; the flag picks the "unlockMissionComplete" column
		/// over "unlockMissionNew".
		/// </summary>
		public virtual string GetUnlockMissionForVendor(string vendorId, bool checkCompleteColumn)
		{
			string column = checkCompleteColumn ? "unlockMissionComplete" : "unlockMissionNew";
			string missionID = RxGlobalAssets.s_vendorsCSV.GetMappedString(column, vendorId);
			return missionID;
		}
		
		/// <summary>
		/// True for slot states 3 and 4; indexes outside the slot vector return false instead of
		/// throwing.
		/// </summary>
		public virtual bool IsMissionSlotPendingCompleteOrFailed(int slotIndex)
		{
			if(slotIndex >= 0 && slotIndex < m_activeMissions.length)
			{
				return (m_activeMissions[slotIndex].state == 3 || m_activeMissions[slotIndex].state == 4);
			}
			return false;
		}
		
		/// <summary>
		/// Membership test on the completed set; a null or unknown id is simply absent, so it
		/// returns false.
		/// </summary>
		public virtual bool IsMissionCompleted(string missionId)
		{
			return PlayScript.Dynamic.hasOwnProperty(m_completedMissions, missionId);
		}
		
		public virtual bool GetMissionExists(string missionId)
		{
			return RxGlobalAssets.s_missionCSV.RowExists(missionId);
		}
		
		/// <summary>
		/// Returns the first slot whose mission id matches; if a mission appeared in two slots,
		/// later slots are never reported.
		/// </summary>
		public virtual int GetSlotForMission(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Bit 2 of the slot flags marks the mission as new; MarkMissionAsViewed clears it locally
		/// for non-achievement missions.
		/// </summary>
		public virtual bool IsMissionNew(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return ((m_activeMissions[i].flags & 2) != 0);
				}
			}

			return false;
		}
		
		/// <summary>
		/// Returns 0 for a mission not in any slot, the same value as an inactive slot.
		/// </summary>
		public virtual int GetStateForMission(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return (int)m_activeMissions[i].state;
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Returns the slot message's own vector, not a copy; for a mission not in any slot a fresh
		/// empty vector is returned.
		/// </summary>
		public virtual Vector<string> GetCompletedQuests(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return m_activeMissions[i].completedQuestIds;
				}
			}

			return new Vector<string>();
		}
		
		/// <summary>
		/// Returns the live completed set; callers that add or delete keys change this manager's
		/// state.
		/// </summary>
		public virtual object GetCompletedMissions()
		{
			return m_completedMissions;
		}
		
		public virtual bool IsMissionActive(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Only slot state 2 counts; a mission in a slot with any other state returns false here
		/// but true from IsMissionActive.
		/// </summary>
		public virtual bool IsMissionInProgress(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return (m_activeMissions[i].state == 2);
				}
			}
			
			return false;
		}
		
		public virtual bool IsMissionPendingComplete(string missionId)
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if(m_activeMissions[i].missionId == missionId)
				{
					return (m_activeMissions[i].state == 3);
				}
			}
			
			return false;
		}

		/// <summary>
		/// The forge fusion and enchanting checks use fixed mission ids rather than launch
		/// parameters.
		/// </summary>
		public virtual bool IsAForgeFusionTutorialActive()
		{
			if ( IsMissionActive("tut_item_enchanting") ||
				 IsMissionActive("side_tut_item_enchanting")
			   )
			{
				return true;
			}
			return false;
		}

		public virtual bool IsAnEnchantingTutorialActive()
		{
			if ( IsMissionActive("tut_enchanting_socket") ||
				 IsMissionActive("tut_enchanting")        ||
				 IsMissionActive("side_tut_enchanting")
			   )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the mission id from launch parameters each call, so a changed parameter takes
		/// effect immediately.
		/// </summary>
		public virtual bool IsForgeTutorialActive()
		{
			return IsMissionActive(RxLaunchParameters.GetString("forgeTutorialMission"));
		}

		public virtual bool IsForgeOrEnchantingTutorialActive()
		{
			return IsForgeTutorialActive() || IsAnEnchantingTutorialActive();
		}

		/// <summary>
		/// True when some slot holds a mission of type "bounty" with subType "event" for which
		/// CanPlayMission reports no error; slots with empty ids are skipped before any table
		/// lookup.
		/// </summary>
		public virtual bool IsBountyMissionActive()
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				RxMission_SlotStateUpdateMessage mission = m_activeMissions[i];
				if(mission.missionId != null && mission.missionId != string.Empty)
				{
					string type = (string)RxGlobalAssets.s_missionCSV.GetMappedString("type", mission.missionId);
					string subtype = (string)RxGlobalAssets.s_missionCSV.GetMappedString("subType", mission.missionId);

					if (type == RxMissionManager.MISSION_TYPE_BOUNTY && subtype == "event")
					{
						if(CanPlayMission(mission.missionId) == PLAY_ERROR_NONE)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public virtual bool IsArenaMissionActive()
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				RxMission_SlotStateUpdateMessage mission = m_activeMissions[i];
				if (mission.missionId != null && mission.missionId != string.Empty)
				{
					string type = (string)RxGlobalAssets.s_missionCSV.GetMappedString("type", mission.missionId);
				
					if (type == RxMissionManager.MISSION_TYPE_ARENA)
					{
						if (CanPlayMission(mission.missionId) == PLAY_ERROR_NONE)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same scan as the event-bounty check but for subType "tournament"; playability means
		/// CanPlayMission returns PLAY_ERROR_NONE.
		/// </summary>
		public virtual bool IsTournamentMissionActive()
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				RxMission_SlotStateUpdateMessage mission = m_activeMissions[i];
				if(mission.missionId != null && mission.missionId != string.Empty)
				{
					string type = (string)RxGlobalAssets.s_missionCSV.GetMappedString("type", mission.missionId);
					string subtype = (string)RxGlobalAssets.s_missionCSV.GetMappedString("subType", mission.missionId);

					if (type == RxMissionManager.MISSION_TYPE_BOUNTY && subtype == "tournament")
					{
						if(CanPlayMission(mission.missionId) == PLAY_ERROR_NONE)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A vendor with no "unlockMissionComplete" value counts as complete.
		/// </summary>
		public virtual bool IsVendorMissionComplete(string vendorId)
		{
			string missionId = RxGlobalAssets.s_vendorsCSV.GetMappedString("unlockMissionComplete", vendorId);

			return (missionId == null || IsMissionCompleted(missionId));
		}
		
		/// <summary>
		/// Maps a slot to the vendor it unlocks: in state 3 it matches the vendor's
		/// "unlockMissionComplete", in state 1 its "unlockMissionNew"; other states never match and
		/// return null.
		/// </summary>
		public virtual string GetIdOfUnlockedVendorForSlotIndex(int slotIndex)
		{
			int rows = RxGlobalAssets.s_vendorsCSV.rows;
					
			string missionId = GetSlotMissionId(slotIndex);
			uint state = GetSlotState(slotIndex);
			
			// Scans vendor rows by index starting at 1 and returns the first matching "id".
			for (int i = 1; i < rows; i++)
			{
				if( (state == 3 && RxGlobalAssets.s_vendorsCSV.GetColString("unlockMissionComplete", i) == missionId) ||
					(state == 1 && RxGlobalAssets.s_vendorsCSV.GetColString("unlockMissionNew", i) == missionId) )
				{
					return RxGlobalAssets.s_vendorsCSV.GetColString("id", i);
				}
			}

			return null;
		}
		
		/// <summary>
		/// Returns null, not an empty vector, when no vendor row lists the mission as its
		/// completion unlock.
		/// </summary>
		public virtual Vector<string> GetVendorsUnlockedByMission(string missionId)
		{
			Vector<string> vendorList = null;

			int rows = RxGlobalAssets.s_vendorsCSV.rows;
			
			for (int i = 1; i < rows; i++)
			{
				string unlockMissionComplete = RxGlobalAssets.s_vendorsCSV.GetColString("unlockMissionComplete", i);
				
				if( (unlockMissionComplete == missionId) )
				{
					if(vendorList == null)
					{
						vendorList = new Vector<string>();
					}
					vendorList.push( RxGlobalAssets.s_vendorsCSV.GetColString("id", i) );
				}
			}

			return vendorList;
		}
		
		public virtual void HandleBountiesGrantedMessage(RxMission_BountiesGranted msg)
		{
			RxUI.OnBountiesGranted();
		}
		
		/// <summary>
		/// Completed missions arrive in pages: page 0 replaces the set, later pages add to it. Each
		/// id is cleared from the waiting set, reported to the UI and its row requested; the
		/// broadcast and event follow once the whole page is processed.
		/// </summary>
		public virtual void HandleCompletedMissionsMessage(RxMission_CompletedMissionsUpdate msg)
		{
			if (msg != null)
			{
				// Resetting only on page 0 means ids from an earlier full list survive until the
				// next page-0 message.
				if (msg.pageIndex == 0)
				{
					m_completedMissions = Object_fn.Object();
				}
				
				for (int i = 0; i < msg.completedMissions.length; i++)
				{
					string missionId = msg.completedMissions[i];
					
					// Assigning null only creates the key; the set's meaning lives in the key's
					// presence, which IsMissionCompleted checks.
					m_completedMissions[missionId] = null;
					PlayScript.Support.Delete(m_waitingForCompleteMessage, missionId);
					RxUI.OnMissionCompleted(missionId);

					// request the mission row if we don't have it
					RxServerHostedTabularGameData.Request("mission", msg.completedMissions[i], null, null);

					
					if (RxMain.InHub())
					{
						RxUI.CheckStartTutorialScript("completemission", missionId, null, false, false);
					}
				}
				
				
				// Broadcast once per message, after all ids are added, so listeners see the whole
				// page applied.
				RxEntity.BroadcastMessage(new RxMessage_MissionUpdated());
				
				if (hasEventListener("missionCompleted"))
				{
					dispatchEvent(new RxMissionEvent("missionCompleted", false, false, -1, null, -1, -1, false));
				}
			}
		}

		/// <summary>
		/// Schedules work before applying a slot update: a missing schedule row is fetched first
		/// and this method re-runs; a non-zero state fetches the mission row and applies the update
		/// in the callback; state 0 is applied at once with a null mission id.
		/// </summary>
		public virtual void HandleSlotStateUpdateMessage(RxMission_SlotStateUpdateMessage msg)
		{
			// Only a non-empty scheduleId whose row is not yet loaded triggers the schedule fetch;
			// a null or empty scheduleId goes straight to the mission path.
			if (msg.scheduleId != null && msg.scheduleId.Length > 0
				&& !RxGlobalAssets.s_missionScheduleCSV.RowExists(msg.scheduleId)
				)
			{
				RxServerHostedTabularGameData.Request("missionschedule", msg.scheduleId, new Action<string, string, RxMission_SlotStateUpdateMessage>(OnMissionScheduleRowLoadedForSlotUpdate), Array_fn.Array(msg));
			}
			else
			{
				// The request's callback receives the namespace, the row name and the message from
				// the params array, matching ProcessSlotStateUpdateMessage's parameters.
				if (msg.state != 0)
				{
					RxServerHostedTabularGameData.Request("mission", msg.missionId, new Action<string, string, RxMission_SlotStateUpdateMessage>(ProcessSlotStateUpdateMessage), Array_fn.Array(msg));
				}
				else
				{
					ProcessSlotStateUpdateMessage("mission", null, msg);
				}
			}

		}
		
		/// <summary>
		/// Re-enters HandleSlotStateUpdateMessage so the schedule check is repeated before the
		/// mission row is requested.
		/// </summary>
		private void OnMissionScheduleRowLoadedForSlotUpdate(string nameSpace, string name, RxMission_SlotStateUpdateMessage msg)
		{
			HandleSlotStateUpdateMessage(msg);
		}

		/// <summary>
		/// Stores the schedule message, then requests every missing mission or schedule row,
		/// counting each request so the group data is built only after all of them have answered.
		/// </summary>
		public virtual void HandleMissionScheduleUpdate(RxMission_MissionScheduleUpdate msg)
		{
			m_scheduleUpdateMessage = msg;
			for (int i = 0; i < msg.missions.length; ++i)
			{
				RxMission_MissionScheduleData scheduleData = msg.missions[i];
				
				// Check to see if we have the right content for the missions
				if (!RxGlobalAssets.s_missionCSV.RowExists(scheduleData.missionId))
				{
					RxServerHostedTabularGameData.Request("mission", scheduleData.missionId, new Action<string, string>(OnMissionRowLoadedForScheduleUpdate), null);
					// Each increment is matched by a decrement in
					// OnMissionRowLoadedForScheduleUpdate; a mission needing both rows adds 2.
					m_queuedRowRequests++;
				}
				
				if (!RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleData.scheduleId))
				{
					RxServerHostedTabularGameData.Request("missionschedule", scheduleData.scheduleId, new Action<string, string>(OnMissionRowLoadedForScheduleUpdate), null);
					m_queuedRowRequests++;
				}
			}
			
			// If no rows were missing the counter is already 0 and the groups are built and
			// announced at once.
			DispatchScheduleUpdate();
		}
		
		/// <summary>
		/// Decrements the outstanding-request counter, then for mission rows requests
		/// bonus-objective quest rows and prerequisite mission rows before trying to dispatch.
		/// </summary>
		private void OnMissionRowLoadedForScheduleUpdate(string nameSpace, string name)
		{
			m_queuedRowRequests--;

			if (nameSpace == "mission")
			{
				{
					string uiBonusObjectives = (string)RxGlobalAssets.s_missionCSV.GetMappedString("uiBonusObjectives", name);
					if (uiBonusObjectives != null && uiBonusObjectives != string.Empty)
					{
						foreach (string objectiveId in _root.String.split(uiBonusObjectives, ",", int.MaxValue))
						{
							if(!RxGlobalAssets.s_questCSV.RowExists(objectiveId))
							{
								// These follow-up quest and prerequisite requests pass no callback
								// and are not counted, so the schedule event does not wait for
								// them.
								RxServerHostedTabularGameData.Request("quest", objectiveId, null, null);
							}
						}
					}
				}
		
				_root.Array missionPrereqsArr = GetMissionPrereqsForMission(name);
				
				if (missionPrereqsArr != null)
				{
					foreach (string prereqMission in missionPrereqsArr)
					{
						// Requests every listed prerequisite, without checking whether its row is
						// already loaded.
						RxServerHostedTabularGameData.Request("mission", prereqMission, null, null);
					}
				}
			}
			
			DispatchScheduleUpdate();
		}
		
		/// <summary>
		/// Regenerates groups and fires "scheduleUpdate" only when the counter is exactly 0. With 2
		/// missing rows the first callback leaves 1 and does nothing; the second reaches 0 and
		/// dispatches.
		/// </summary>
		private void DispatchScheduleUpdate()
		{
			if (m_queuedRowRequests == 0)
			{
				GenerateGroupData();

				if (hasEventListener("scheduleUpdate"))
				{
					dispatchEvent(new RxMissionEvent("scheduleUpdate", false, false, -1, null, -1, -1, false));
				}
			}
		}
		
		/// <summary>
		/// Groups the stored schedule entries by the mission table's "group" column, in order of
		/// first appearance, then sorts each group by "groupOrder". Missions with no group each get
		/// a one-entry vector of their own.
		/// </summary>
		private void GenerateGroupData()
		{
			m_scheduleGroupData.length = 0;
			
			if (m_scheduleUpdateMessage != null)
			{
				dynamic groupIndices = Object_fn.Object();
				
				foreach (RxMission_MissionScheduleData missionInfo in m_scheduleUpdateMessage.missions)
				{
					string groupName = RxGlobalAssets.s_missionCSV.GetMappedString("group", missionInfo.missionId);
					
					Vector<RxMission_MissionScheduleData> scheduleGroup;
					
					// groupIndices maps a group name to its position in m_scheduleGroupData, so
					// later missions of the same group join the vector already created for it.
					if (groupName != null && groupName.Length > 0)
					{
						if (!PlayScript.Dynamic.hasOwnProperty(groupIndices, groupName))
						{
							groupIndices[groupName] = (int)m_scheduleGroupData.length;
							m_scheduleGroupData.push(new Vector<RxMission_MissionScheduleData>());
						}
						
						scheduleGroup = m_scheduleGroupData[(int)groupIndices[groupName]];
					}
					else
					{
						scheduleGroup = new Vector<RxMission_MissionScheduleData>();
						m_scheduleGroupData.push(scheduleGroup);
					}
					
					scheduleGroup.push(missionInfo);
				}
				
				// Sorting ascending by "groupOrder" makes position in the group the play order
				// that CanPlayMission and GetActiveMissionIndexForGroupContainingMission depend
				// on.
				foreach (Vector<RxMission_MissionScheduleData> group in m_scheduleGroupData)
				{
					if (group.length > 1)
					{
						group.sort(new Func<RxMission_MissionScheduleData, RxMission_MissionScheduleData, double>(GroupOrderSortFunc));
					}
				}
			}
		}

		/// <summary>
		/// A grouped mission counts as complete only when every mission in its group is completed;
		/// an ungrouped mission, or one whose row is missing, falls back to its own completion.
		/// </summary>
		public virtual bool IsGroupContainingMissionComplete(string missionId)
		{
			Vector<RxMission_MissionScheduleData> groupSchedule = GetScheduleInfoForGroupContainingMission(missionId);
			
			if (groupSchedule != null)
			{
				foreach (RxMission_MissionScheduleData missionSchedule in groupSchedule)
				{
					if (!IsMissionCompleted(missionSchedule.missionId))
					{
						return false;
					}
				}
				
				return true;
			}
			else
			{
				return IsMissionCompleted(missionId);
			}
		}

		/// <summary>
		/// Returns the index of the first uncompleted mission in the sorted group. With A and B
		/// completed and C not, it returns 2; it also returns 0 when all are completed or the
		/// mission has no group.
		/// </summary>
		public virtual int GetActiveMissionIndexForGroupContainingMission(string missionId)
		{
			Vector<RxMission_MissionScheduleData> schedule = GetScheduleInfoForGroupContainingMission(missionId);
			if (schedule != null)
			{
				for (int i = 0; i < schedule.length; ++i)
				{
					if (!IsMissionCompleted(schedule[i].missionId))
					{
						return i;
					}
				}
			}
			return 0;
		} 
		
		/// <summary>
		/// Returns null when the mission row is not loaded, so an unloaded grouped mission behaves
		/// like an ungrouped one.
		/// </summary>
		public virtual Vector<RxMission_MissionScheduleData> GetScheduleInfoForGroupContainingMission(string missionId)
		{
			if (!RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				return null;
			}
			
			string groupName = RxGlobalAssets.s_missionCSV.GetMappedString("group", missionId);
			
			// A missing or empty group value means the mission belongs to no group.
			if (groupName == null || groupName.Length == 0)
			{
				return null;
			}
			else
			{
				return GetScheduleInfoForMissionsInGroup(groupName);
			}
		}
		
		/// <summary>
		/// Finds a group by reading the "group" column of each vector's first entry; every vector
		/// built by GenerateGroupData holds at least one entry.
		/// </summary>
		public virtual Vector<RxMission_MissionScheduleData> GetScheduleInfoForMissionsInGroup(string groupName)
		{
			foreach (Vector<RxMission_MissionScheduleData> schedule in m_scheduleGroupData)
			{
				RxMission_MissionScheduleData missionInfo = schedule[0];
				string missionGroup = RxGlobalAssets.s_missionCSV.GetMappedString("group", missionInfo.missionId);

				if (missionGroup == groupName)
				{
					return schedule;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Missing or empty "type" values are turned into null, so passing null as the type lists
		/// the untyped active missions.
		/// </summary>
		public virtual Vector<string> GetActiveMissionsWithType(string type)
		{
			Vector<string> typeList = new Vector<string>();
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId != null)
				{
					string missionType = (string)RxGlobalAssets.s_missionCSV.GetMappedString("type", mission.missionId);
					if (missionType == null || missionType.Length == 0)
					{
						missionType = null;
					}
					
					if (missionType == type)
					{
						typeList.push(mission.missionId);
					}
				}
			}
			
			return typeList;
		}

		/// <summary>
		/// Untyped missions count as "daily", so GetActiveMissionsWithSubType("daily") also returns
		/// missions with no subType.
		/// </summary>
		public virtual Vector<string> GetActiveMissionsWithSubType(string subType)
		{
			Vector<string> missions = new Vector<string>();
			
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId != null && mission.missionId.Length > 0)
				{
					string missionSubType = (string)RxGlobalAssets.s_missionCSV.GetMappedString("subType", mission.missionId);
					
					if (missionSubType == null || missionSubType.Length == 0)
					{
						missionSubType = BOUNTY_GROUP_DAILY;
					}
					
					if (missionSubType == subType)
					{
						missions.push(mission.missionId);
					}
				}
			}
			
			return missions;
		}
		
		/// <summary>
		/// Same defaulting as the subtype query but on "bountyBoardCategory": an empty category is
		/// treated as "daily".
		/// </summary>
		public virtual Vector<string> GetActiveMissionsWithBountyBoardCategory(string bountyBoardCategory)
		{
			Vector<string> missions = new Vector<string>();
			
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId != null && mission.missionId.Length > 0)
				{
					string category = (string)RxGlobalAssets.s_missionCSV.GetMappedString("bountyBoardCategory", mission.missionId);
					
					if (category == null || category.Length == 0)
					{
						category = BOUNTY_GROUP_DAILY;
					}
					
					if (category == bountyBoardCategory)
					{
						missions.push(mission.missionId);
					}
				}
			}
			
			return missions;
		}
		
		public virtual RxMission_SlotStateUpdateMessage GetActiveMission(string missionId)
		{
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId == missionId)
				{
					return mission;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the slot messages themselves in slot order; IsAchievementType rejects slots with
		/// null or empty ids.
		/// </summary>
		public virtual Vector<RxMission_SlotStateUpdateMessage> GetActiveAchievements()
		{
			Vector<RxMission_SlotStateUpdateMessage> achievements = new Vector<RxMission_SlotStateUpdateMessage>();

			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (IsAchievementType(mission.missionId))
				{
					achievements.push(mission);
				}
			}
			
			return achievements;
		}
		
		/// <summary>
		/// Counts active achievements with the new flag bit 2 set; these flags are not cleared
		/// locally by MarkMissionAsViewed.
		/// </summary>
		public virtual int GetNumNewAchievements()
		{
			int newAchievementsCount = 0;
			
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId != null && IsAchievementType(mission.missionId) && (mission.flags & 2) != 0)
				{
					++newAchievementsCount;
				}
			}

			return newAchievementsCount;
		}

		/// <summary>
		/// Counts active achievements in slot state 3, meaning ready to collect, as the method name
		/// states.
		/// </summary>
		public virtual int GetNumCollectAchievements()
		{
			int newAchievementsCount = 0;
			
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId != null && IsAchievementType(mission.missionId) && mission.state == 3)
				{
					++newAchievementsCount;
				}
			}
			
			return newAchievementsCount;
		}
		
		public virtual Vector<RxMission_SlotStateUpdateMessage> GetActiveAchievementsInCategory(string category)
		{
			Vector<RxMission_SlotStateUpdateMessage> achievements = new Vector<RxMission_SlotStateUpdateMessage>();
			
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (IsAchievementType(mission.missionId) && GetAchievementCategory(mission.missionId) == category)
				{
					achievements.push(mission);
				}
			}
			
			return achievements;
		}
		
		/// <summary>
		/// Only completed ids whose mission row is loaded are checked, so a completed achievement
		/// whose row has not arrived is left out.
		/// </summary>
		public virtual Vector<string> GetCompletedAchievements()
		{
			Vector<string> achievements = new Vector<string>();
			
			IEnumerator completedKeys = PlayScript.Dynamic.GetKeyEnumerator(m_completedMissions);
			while (completedKeys.MoveNext())
			{
				string missionId = PlayScript.DynamicRuntime.PSConverter.ToString(completedKeys.Current);
				if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
				{
					if (IsAchievementType(missionId))
					{
						achievements.push(missionId);
					}
				}
			}
			
			return achievements;
		}

		/// <summary>
		/// A mission without a subType falls under the general achievement category.
		/// </summary>
		public virtual string GetAchievementCategory(string missionId)
		{
			string result = GetMissionSubType(missionId);
			return ( result != null ) ? result : RxMissionManager.ACHIEVEMENT_CATEGORY_GENERAL;
		}

		/// <summary>
		/// Returns an object used as a set of category names, with null values; the general
		/// category is always present, and others come from active and completed achievements.
		/// </summary>
		public virtual object GetAchievementCategories()
		{
			dynamic categories = Object_fn.Object();
			
			categories[RxMissionManager.ACHIEVEMENT_CATEGORY_GENERAL] = null;
			
			string subType;
			
			Vector<RxMission_SlotStateUpdateMessage> activeAchievements = GetActiveAchievements();
			
			foreach (RxMission_SlotStateUpdateMessage mission in activeAchievements)
			{
				subType = GetMissionSubType(mission.missionId);
				
				if (subType != null)
				{
					categories[subType] = null;
				}
			}
			
			Vector<string> completedAchievements = GetCompletedAchievements();
			
			foreach (string missionId in completedAchievements)
			{
				subType = GetMissionSubType(missionId);
				
				if (subType != null)
				{
					categories[subType] = null;
				}
			}
			
			return categories;
		}
		
		/// <summary>
		/// A completed achievement stays visible until its "followingMission" is completed, so each
		/// chain shows its latest completed step plus the uncompleted ones.
		/// </summary>
		public virtual bool IsAchievementVisible(string missionId)
		{
			// Must be an achievement.
			if (!IsAchievementType(missionId))
			{
				return false;
			}

			// Always visible if not completed.
			if (!IsMissionCompleted(missionId))
			{
				return true;
			}

			// If the next achievement is complete then we can hide this one.
			string followingMission = RxGlobalAssets.s_missionCSV.GetMappedString("followingMission", missionId);
			return (followingMission == null || !IsMissionCompleted(followingMission));
		}

		/// <summary>
		/// Scans the completed set for any mission of type "referralTrigger" whose row is loaded.
		/// </summary>
		public virtual bool HasCompletedReferralTrigger()
		{
			IEnumerator completedKeys = PlayScript.Dynamic.GetKeyEnumerator(m_completedMissions);
			while (completedKeys.MoveNext())
			{
				string missionId = PlayScript.DynamicRuntime.PSConverter.ToString(completedKeys.Current);
				if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
				{
					if (IsReferFriendTriggerType(missionId))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Collects refer-friend missions from the completed set, then from slots, and by default
		/// sorts them by "taskCountTarget".
		/// </summary>
		public virtual Vector<string> GetReferFriendMissions(bool sort = true)
		{
			Vector<string> missions = new Vector<string>();

			// As any refer friend mission that is already completed should always have been recorded as a completed mission
			// we only need to look through those currently active as well.

			IEnumerator completedKeys = PlayScript.Dynamic.GetKeyEnumerator(m_completedMissions);
			while (completedKeys.MoveNext())
			{
				string missionId = PlayScript.DynamicRuntime.PSConverter.ToString(completedKeys.Current);
				if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
				{
					if (IsReferFriendType(missionId))
					{
						missions.push(missionId);
					}
				}
			}

			// Active refer-friend missions are added after the completed ones; an active mission
			// is not in the completed set, so no id appears twice. Empty slots are skipped before the CSV lookup.
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId != string.Empty && IsReferFriendType(mission.missionId))
				{
					missions.push(mission.missionId);
				}
			}

			// Refer friend missions should be displayed in order of quantity (lowest first)
			if (sort)
			{
				missions.sort(new Func<string, string, int>(MissionTaskCountSortFunc));
			}

			return missions;
		}

		/// <summary>
		/// Ascending comparator on task count target. A mission whose row is missing scores -1 and
		/// sorts first; one whose row lacks the column scores 1.
		/// </summary>
		private int MissionTaskCountSortFunc(string missionA, string missionB)
		{
			int valueA = GetTaskCountTargetForMission(missionA);
			int valueB = GetTaskCountTargetForMission(missionB);

			if (valueA < valueB)
			{
				return -1;
			}
			else if (valueA > valueB)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Reads the schedule group literally named "arenaMilestone" (the type constant reused as a
		/// group name) and counts entries that have loaded rows, that type, and completion.
		/// </summary>
		public virtual int GetNumberOfCompletedArenaMilestoneMissions()
		{
			int missionsCompletedCount = 0;

			Vector<RxMission_MissionScheduleData> missionSchedule = GetScheduleInfoForMissionsInGroup(MISSION_TYPE_ARENA_MILESTONE);
			
			if (missionSchedule != null)
			{
				foreach (RxMission_MissionScheduleData schedule in missionSchedule)
				{
					if (RxGlobalAssets.s_missionCSV.RowExists(schedule.missionId) && IsArenaMilestoneType(schedule.missionId))
					{
						if (IsMissionCompleted(schedule.missionId))
						{
							++missionsCompletedCount;
						}

					}
				}
			}

			return missionsCompletedCount;
		}

		/// <summary>
		/// Lists the same schedule group's arena-milestone missions, sorted by task count target
		/// unless sort is false.
		/// </summary>
		public virtual Vector<string> GetArenaMilestoneMissions(bool sort = true)
		{
			Vector<string> missions = new Vector<string>();
			
			Vector<RxMission_MissionScheduleData> milestoneMissions = GetScheduleInfoForMissionsInGroup(MISSION_TYPE_ARENA_MILESTONE);
			
			if (milestoneMissions != null)
			{
				foreach (RxMission_MissionScheduleData schedule in milestoneMissions)
				{
					if (RxGlobalAssets.s_missionCSV.RowExists(schedule.missionId) && IsArenaMilestoneType(schedule.missionId))
					{
						missions.push(schedule.missionId);
					}
				}
			}
			
		
			// Arena missions should be displayed in order of quantity (lowest first)
			if (sort)
			{
				missions.sort(new Func<string, string, int>(MissionTaskCountSortFunc));
			}
			
			return missions;
		}

		
		/// <summary>
		/// Requires a schedule message and the "bounty" vendor's completion mission; then true if
		/// any matching scheduled mission is inside its start and end window, both ends inclusive,
		/// and flagged new in a slot. A null target matches every scheduled mission.
		/// </summary>
		public virtual bool IsMissionAvailableAndNew(string targetMissionId = null)
		{
			if(m_scheduleUpdateMessage == null || IsVendorMissionComplete(MISSION_TYPE_BOUNTY) == false)
			{
				return false;
			}

			double now = RxDate.Now(true);

			foreach (RxMission_MissionScheduleData missionSchedule in m_scheduleUpdateMessage.missions)
			{
				if(targetMissionId == null || missionSchedule.missionId == targetMissionId)
				{
					if(missionSchedule.startDate <= now && missionSchedule.endDate >= now && IsMissionNew(missionSchedule.missionId))
					{
						return true;
					}
				}
			}

			return false;
		}
		
		/// <summary>
		/// Same window test as IsMissionAvailableAndNew without the new-flag requirement.
		/// </summary>
		public virtual bool IsMissionAvailable(string targetMissionId)
		{
			if(m_scheduleUpdateMessage == null || IsVendorMissionComplete(MISSION_TYPE_BOUNTY) == false)
			{
				return false;
			}

			double now = RxDate.Now(true);

			foreach (RxMission_MissionScheduleData missionSchedule in m_scheduleUpdateMessage.missions)
			{
				if(targetMissionId == null || missionSchedule.missionId == targetMissionId)
				{
					if(missionSchedule.startDate <= now && missionSchedule.endDate >= now)
					{
						return true;
					}
				}
			}

			return false;
		}
		
		public virtual string GetMissionIdForScheduleId(string scheduleId)
		{
			if (RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
			{
				return (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString("missionId", scheduleId);
			}
			return null;
		}
		
		/// <summary>
		/// Builds a play-cost string from the schedule row's special store offer if one resolves,
		/// else from its "playCost" column, parses it into item records, applies event discounts,
		/// and optionally keeps only tokens. Returns null when the schedule row is not loaded.
		/// </summary>
		public virtual Vector<RxItemRecord> GetPlayCostForScheduledMission(string scheduleId, bool onlyTokens = false)
		{
			Vector<RxItemRecord> itemList = null;
			
			if (RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
			{
				string storeText = null;
				
				string special = RxGlobalAssets.s_missionScheduleCSV.GetMappedString("playCostOffer", scheduleId);
				if (special != null && special != string.Empty)
				{
					// Looks the offer up in the "_special" aisle; if no offer is found the
					// "playCost" column is used instead.
					RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndItem("_special", special, 1, -1);
					if (offer != null)
					{
						// Only the first currency and first currency item are read. A named
						// currency item wins; otherwise currency 0 is written as gold and 1 as
						// platinum, giving strings like "50 gold".
						int price = (int)offer.currencies[0].price; 
					
						if (offer.currencyItems.length > 0 && offer.currencyItems[0].currencyItem != null && offer.currencyItems[0].currencyItem != string.Empty)
						{
							storeText = price + " " + offer.currencyItems[0].currencyItem;
						}
						else if (offer.currencies[0].currency == 0)
						{
							storeText = price + " gold";
						}
						else if (offer.currencies[0].currency == 1)
						{
							storeText = price + " platinum";
						}
					}
				}
				
				// storeText is still null when there is no offer or the offer's currency is
				// neither named nor 0 or 1.
				if (storeText == null)
				{
					storeText = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString("playCost", scheduleId);
				}
				itemList = RxInventoryUtils.ParseRewardString(storeText);
			}
			
			if (itemList != null)
			{
				for (int i = 0; i < itemList.length; i++)
				{
					RxItemRecord record = itemList[i];
					RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventDataForTag("missioncost_" + record.GetBaseDefinition());
					if (eventData != null)
					{
						// The event tag value is a fraction removed from the quantity: 10 with
						// value 0.25 gives 10 - 2.5 = 7.5, cast to 7.
						int finalCost = (int)(record.GetQuantity() - (record.GetQuantity() * RxSpecialEventsManager.instance.GetEventTagValueNumber(eventData.eventId)));
						record.SetQuantity((uint)finalCost);
					}
				}
			}

			if (itemList != null)
			{
				if (onlyTokens)
				{
					// Walks backwards so splicing out an entry never shifts an unvisited index.
					for (int i = (int)itemList.length - 1; i >= 0; --i)
					{
						RxItemRecord record = itemList[i];
						if (record.GetType() != "token")
						{
							itemList.splice(i, 1);
						}
					}
				}
			}

			return itemList;
		}
		
		static public string GetEventForMissionRewardEventActive(string missionId, string scheduleId)
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Rebuilds the reward list the same way as GetRewardsForMission, but returns a date: the
		/// current time unless the "missionReward_" event contributes items or a class-specific
		/// swap is used, in which case that event's end date.
		/// </summary>
		static public double GetMissionRewardEventEndDate(string missionId, string scheduleId)
		{
			// Starts at the current time, which is returned unchanged when no event applies.
			double endDate = RxDate.Now(true);

			string itemListString = null;

			RxHeroLocal myPlayer = RxHeroLocal.FindPlayer();
			string playerClassIdentifier = null;

			if(myPlayer != null)
			{
				playerClassIdentifier = RxPlayerClassUtils.GetIdentifierForPlayerClass(myPlayer.GetPlayerClass());
			}

			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				if (scheduleId != null && scheduleId.Length > 0 && RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
				{
					itemListString = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString("rewardItems", scheduleId);
				}

				if (itemListString == null || itemListString.Length == 0)
				{
					itemListString = (string)RxGlobalAssets.s_missionCSV.GetMappedString("rewardItems", missionId);
				}

				if (myPlayer != null && !string.IsNullOrEmpty(playerClassIdentifier))
				{
					string playerClassRewards = null;
					string rewardFieldName = playerClassIdentifier + "RewardItems";

					if (scheduleId != null && scheduleId.Length > 0 && RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
					{
						playerClassRewards = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString(rewardFieldName, scheduleId);
					}

					// check to see if we have class specific rewards
					if (playerClassRewards == null || playerClassRewards.Length == 0)
					{
						playerClassRewards = (string)RxGlobalAssets.s_missionCSV.GetMappedString(rewardFieldName, missionId);
					}

					if (playerClassRewards != null && playerClassRewards.Length > 0)
					{
						if (itemListString == null || itemListString.Length == 0)
						{
							itemListString = playerClassRewards;
						}
						else
						{
							itemListString += "," + playerClassRewards;
						}
					}
				}

				// Don't forget to check for the overall reward item list
				string val = "missionReward_" + missionId;

				RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventDataForTag(val);

				if(eventData != null)
				{
					string value = RxSpecialEventsManager.instance.GetEventTagValueString(eventData.eventId);

					if (value != null && value != string.Empty)
					{
						if(itemListString == null || itemListString.Length == 0)
						{
							itemListString = value;
						}
						else
						{
							itemListString += "," + value;
						}

						// Only set when the event tag value is non-empty; an event with an empty
						// value leaves the date at now.
						endDate = eventData.endDate;
					}
				}
			}

			
			string newItemListString = string.Empty;
			
			// Check to see if we have any special item swaps
			_root.Array rewardList = new _root.Array();
			if (itemListString != null)
			{
				rewardList = _root.String.split(itemListString, ",", int.MaxValue);
			}
			
			foreach (string rewardToken in rewardList)
			{
				if (rewardToken != null)
				{
					_root.Array rewardSplit = _root.String.split(rewardToken, " ", int.MaxValue);
					// This means the row token has no quantity so it is a 'reward swap'
					
					if (rewardSplit != null && rewardSplit.length == 1)
					{
						// A token without a space carries no quantity and is treated as a swap
						// marker, looked up under "rewardSwap_<mission>_<token>".
						string swapTokenValue = "rewardSwap_" + missionId + "_" + rewardToken;
						RxSpecialEvent_EventScheduleData swapTokenEventData = RxSpecialEventsManager.instance.GetEventDataForTag(swapTokenValue);

						// check for class specific swap
						string playerClassSwapTokenValue = null;
						RxSpecialEvent_EventScheduleData playerClassSwapTokenEventData = null;
						if (myPlayer != null && !string.IsNullOrEmpty(playerClassIdentifier))
						{
							playerClassSwapTokenValue = "rewardSwap_" + playerClassIdentifier + "_" + missionId + "_" + rewardToken;
							playerClassSwapTokenEventData = RxSpecialEventsManager.instance.GetEventDataForTag(playerClassSwapTokenValue);
						}

						
						// The general swap is checked first, so when both exist the class-specific
						// one is ignored and the end date is not taken from either swap.
						if (swapTokenEventData != null)
						{
							string swapTokenValueFromEvent = RxSpecialEventsManager.instance.GetEventTagValueString(swapTokenEventData.eventId);
							
							if (newItemListString != string.Empty)
							{
								newItemListString += ",";
							}
							
							newItemListString += swapTokenValueFromEvent;
						}
						else if (playerClassSwapTokenEventData != null)
						{
							string playerClassSwapTokenValueFromEvent = RxSpecialEventsManager.instance.GetEventTagValueString(playerClassSwapTokenEventData.eventId);
							
							if (newItemListString != string.Empty)
							{
								newItemListString += ",";
							}
							
							newItemListString += playerClassSwapTokenValueFromEvent;
							// Only the class-specific swap updates the end date, overriding any
							// date taken from the "missionReward_" event.
							endDate = playerClassSwapTokenEventData.endDate;
						}
						else // Not an event reward swap but it is a reward marker
						{
							if (newItemListString != string.Empty)
							{
								newItemListString += ",";
							}
							
							newItemListString += rewardToken;
						}
						
					}
					else // This is just a normal reward so add it
					{
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += rewardToken;
					}
				}
			}
			
			return endDate;
		}

		/// <summary>
		/// Same reward assembly as GetRewardsForMission, reporting whether any special event
		/// changed it: a non-empty "missionReward_" value or a matched general or class-specific
		/// swap.
		/// </summary>
		static public bool IsMissionRewardEventActive(string missionId, string scheduleId)
		{
			bool hasEventItem = false;

			string itemListString = null;

			RxHeroLocal myPlayer = RxHeroLocal.FindPlayer();
			string playerClassIdentifier = null;

			if(myPlayer != null)
			{
				playerClassIdentifier = RxPlayerClassUtils.GetIdentifierForPlayerClass(myPlayer.GetPlayerClass());
			}

			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				if (scheduleId != null && scheduleId.Length > 0 && RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
				{
					itemListString = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString("rewardItems", scheduleId);
				}

				if (itemListString == null || itemListString.Length == 0)
				{
					itemListString = (string)RxGlobalAssets.s_missionCSV.GetMappedString("rewardItems", missionId);
				}

				if (myPlayer != null && !string.IsNullOrEmpty(playerClassIdentifier))
				{
					string playerClassRewards = null;
					string rewardFieldName = playerClassIdentifier + "RewardItems";

					if (scheduleId != null && scheduleId.Length > 0 && RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
					{
						playerClassRewards = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString(rewardFieldName, scheduleId);
					}

					// check to see if we have class specific rewards
					if (playerClassRewards == null || playerClassRewards.Length == 0)
					{
						playerClassRewards = (string)RxGlobalAssets.s_missionCSV.GetMappedString(rewardFieldName, missionId);
					}

					if (playerClassRewards != null && playerClassRewards.Length > 0)
					{
						if (itemListString == null || itemListString.Length == 0)
						{
							itemListString = playerClassRewards;
						}
						else
						{
							itemListString += "," + playerClassRewards;
						}
					}
				}

				// Don't forget to check for the overall reward item list
				string val = "missionReward_" + missionId;

				RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventDataForTag(val);
				
				if(eventData != null)
				{
					string value = RxSpecialEventsManager.instance.GetEventTagValueString(eventData.eventId);


					if (value != null && value != string.Empty)
					{
						if(itemListString == null || itemListString.Length == 0)
						{
							itemListString = value;
						}
						else
						{
							itemListString += "," + value;
						}
						
						// Set only when the event's tag value is non-empty, so an event with an
						// empty value does not count.
						hasEventItem = true;
					}
				}
			}

			
			string newItemListString = string.Empty;
			
			// Check to see if we have any special item swaps
			_root.Array rewardList = new _root.Array();
			if (itemListString != null)
			{
				rewardList = _root.String.split(itemListString, ",", int.MaxValue);
			}
			
			foreach (string rewardToken in rewardList)
			{
				_root.Array rewardSplit = _root.String.split(rewardToken, " ", int.MaxValue);
				// This means the row token has no quantity so it is a 'reward swap'
				
				if (rewardSplit.length == 1)
				{
					string swapTokenValue = "rewardSwap_" + missionId + "_" + rewardToken;
					RxSpecialEvent_EventScheduleData swapTokenEventData = RxSpecialEventsManager.instance.GetEventDataForTag(swapTokenValue);

					// check for class specific swap
					string playerClassSwapTokenValue = null;
					RxSpecialEvent_EventScheduleData playerClassSwapTokenEventData = null;
					if (myPlayer != null && !string.IsNullOrEmpty(playerClassIdentifier))
					{
						playerClassSwapTokenValue = "rewardSwap_" + playerClassIdentifier + "_" + missionId + "_" + rewardToken;
						playerClassSwapTokenEventData = RxSpecialEventsManager.instance.GetEventDataForTag(playerClassSwapTokenValue);
					}

					
					if (swapTokenEventData != null)
					{
						string swapTokenValueFromEvent = RxSpecialEventsManager.instance.GetEventTagValueString(swapTokenEventData.eventId);
						
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += swapTokenValueFromEvent;
						// Any matched swap marks the rewards as event-driven; an unmatched marker
						// is kept unchanged and sets nothing.
						hasEventItem = true;
					}
					else if (playerClassSwapTokenEventData != null)
					{
						string playerClassSwapTokenValueFromEvent = RxSpecialEventsManager.instance.GetEventTagValueString(playerClassSwapTokenEventData.eventId);
						
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += playerClassSwapTokenValueFromEvent;
						hasEventItem = true;
					}
					else // Not an event reward swap but it is a reward marker
					{
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += rewardToken;
					}
					
				}
				else // This is just a normal reward so add it
				{
					if (newItemListString != string.Empty)
					{
						newItemListString += ",";
					}
						
					newItemListString += rewardToken;
				}
			}
			
			return hasEventItem;
		}

		
		/// <summary>
		/// Builds a comma-separated reward string and parses it into item records, or returns null
		/// when it ends up empty. Sources, in order: "rewardItems", then
		/// "&lt;classId&gt;RewardItems" appended, then the "missionReward_" event value appended;
		/// single-word markers are then swapped via events.
		/// </summary>
		static public Vector<RxItemRecord> GetRewardsForMission(string missionId, string scheduleId = null)
		{
			string itemListString = null;
			Vector<RxItemRecord> itemList = null;

			RxHeroLocal myPlayer = RxHeroLocal.FindPlayer();
			string playerClassIdentifier = null;

			if(myPlayer != null)
			{
				playerClassIdentifier = RxPlayerClassUtils.GetIdentifierForPlayerClass(myPlayer.GetPlayerClass());
			}

			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				// The schedule row's "rewardItems" overrides the mission row's, but only when it
				// is non-empty.
				if (scheduleId != null && scheduleId.Length > 0 && RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
				{
					itemListString = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString("rewardItems", scheduleId);
				}

				if (itemListString == null || itemListString.Length == 0)
				{
					itemListString = (string)RxGlobalAssets.s_missionCSV.GetMappedString("rewardItems", missionId);
				}

				// check to see if we have class specific rewards
				if(myPlayer != null && !string.IsNullOrEmpty(playerClassIdentifier))
				{
					string playerClassRewards = null;
					// The column name is built from the local player's class identifier; with no
					// local player no class rewards are added.
					string rewardFieldName = playerClassIdentifier + "RewardItems";

					if (scheduleId != null && scheduleId.Length > 0 && RxGlobalAssets.s_missionScheduleCSV.RowExists(scheduleId))
					{
						playerClassRewards = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString(rewardFieldName, scheduleId);
					}

					if (playerClassRewards == null || playerClassRewards.Length == 0)
					{
						playerClassRewards = (string)RxGlobalAssets.s_missionCSV.GetMappedString(rewardFieldName, missionId);
					}

					if (playerClassRewards != null && playerClassRewards.Length > 0)
					{
						if (itemListString == null || itemListString.Length == 0)
						{
							itemListString = playerClassRewards;
						}
						else
						{
							itemListString += "," + playerClassRewards;
						}
					}
				}

				// Don't forget to check for the overall reward item list
				string val = "missionReward_" + missionId;

				// The event tag "missionReward_<missionId>" adds its value to the list; it never
				// replaces the table rewards.
				RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventDataForTag(val);
				
				if(eventData != null)
				{
					string value = RxSpecialEventsManager.instance.GetEventTagValueString(eventData.eventId);
					
					if (value != null && value != string.Empty)
					{
						if(itemListString == null || itemListString.Length == 0)
						{
							itemListString = value;
						}
						else
						{
							itemListString += "," + value;
						}
					}
				}
			}

			
			string newItemListString = string.Empty;
			
			// Check to see if we have any special item swaps
			_root.Array rewardList = new _root.Array();
			if (itemListString != null)
			{
				rewardList = _root.String.split(itemListString, ",", int.MaxValue);
			}
			
			foreach (string rewardToken in rewardList)
			{
				// Splits on single spaces: "potion 3" gives two parts and is kept as is, while
				// "marker" gives one part and goes through the swap lookup.
				_root.Array rewardSplit = _root.String.split(rewardToken, " ", int.MaxValue);
				// This means the row token has no quantity so it is a 'reward swap'
				
				if (rewardSplit.length == 1)
				{
					string swapTokenValue = "rewardSwap_" + missionId + "_" + rewardToken;
					RxSpecialEvent_EventScheduleData swapTokenEventData = RxSpecialEventsManager.instance.GetEventDataForTag(swapTokenValue);
					
					// check for class specific swap
					string playerClassSwapTokenValue = null;
					RxSpecialEvent_EventScheduleData playerClassSwapTokenEventData = null;
					if (myPlayer != null && !string.IsNullOrEmpty(playerClassIdentifier))
					{
						playerClassSwapTokenValue = "rewardSwap_" + playerClassIdentifier + "_" + missionId + "_" + rewardToken;
						playerClassSwapTokenEventData = RxSpecialEventsManager.instance.GetEventDataForTag(playerClassSwapTokenValue);
					}

					// The general swap takes priority over the class-specific one; with neither,
					// the marker itself stays in the list.
					if (swapTokenEventData != null)
					{
						string swapTokenValueFromEvent = RxSpecialEventsManager.instance.GetEventTagValueString(swapTokenEventData.eventId);
						
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += swapTokenValueFromEvent;
					}
					else if (playerClassSwapTokenEventData != null)
					{
						string playerClassSwapTokenValueFromEvent = RxSpecialEventsManager.instance.GetEventTagValueString(playerClassSwapTokenEventData.eventId);
						
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += playerClassSwapTokenValueFromEvent;
					}
					else // Not an event reward swap but it is a reward marker
					{
						if (newItemListString != string.Empty)
						{
							newItemListString += ",";
						}
						
						newItemListString += rewardToken;
					}
					
				}
				else // This is just a normal reward so add it
				{
					if (newItemListString != string.Empty)
					{
						newItemListString += ",";
					}
						
					newItemListString += rewardToken;
				}
			}
			
			// ParseRewardString receives the mission id as well; an unloaded row and no event data
			// leave the string empty and return null.
			if (newItemListString != null && newItemListString.Length > 0)
			{
				itemList = RxInventoryUtils.ParseRewardString(newItemListString, missionId);
			}
			
			return itemList;
		}
		
		/// <summary>
		/// For each slot holding the mission with the new flag set, sends operation 7 for that
		/// slot. Achievements keep their local flag, so GetNumNewAchievements still counts them
		/// until a server update clears it.
		/// </summary>
		public virtual void MarkMissionAsViewed(string missionId)
		{
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				if (mission.missionId == missionId && IsMissionNew(missionId))
				{
					SendMissionOperationRequest(7, mission.slot);
					
					if (!IsAchievementType(missionId))
					{
						// Clears only bit 2; other flag bits such as the reset bit stay untouched.
						mission.flags &= ~2u;
					}
				}
			}
		}
		
		/// <summary>
		/// Skips missions already in the completed set, so a late request cannot leave a completed
		/// mission marked as waiting.
		/// </summary>
		public virtual void MarkMissionAsWaitingForCompleteMessage(string missionId)
		{
			if (PlayScript.Dynamic.hasOwnProperty(m_completedMissions, missionId))
				return;
			m_waitingForCompleteMessage[missionId] = missionId;
		}
		
		/// <summary>
		/// True from the completion request until the completed-missions message that lists the id
		/// arrives.
		/// </summary>
		public virtual bool IsWaitingForCompleteMessage(string missionId)
		{
			return PlayScript.Dynamic.hasOwnProperty(m_waitingForCompleteMessage, missionId);
		}
		
		/// <summary>
		/// Outstanding row requests started by HandleMissionScheduleUpdate; DispatchScheduleUpdate
		/// acts only at 0.
		/// </summary>
		private int m_queuedRowRequests = 0;
		
		/// <summary>
		/// Latest schedule message; null until the first one arrives, which availability and
		/// schedule queries treat as "nothing scheduled".
		/// </summary>
		private RxMission_MissionScheduleUpdate m_scheduleUpdateMessage;

		/// <summary>
		/// Ascending by "groupOrder", missing values counting as 0; a negative result places a
		/// before b.
		/// </summary>
		private double GroupOrderSortFunc(RxMission_MissionScheduleData a, RxMission_MissionScheduleData b)
		{
			return RxGlobalAssets.s_missionCSV.GetMappedInt("groupOrder", a.missionId, 0) - RxGlobalAssets.s_missionCSV.GetMappedInt("groupOrder", b.missionId, 0);
		}

		/// <summary>
		/// Forwards the server's answer to an operation request as an "operationResult" event
		/// carrying operation, mission, slot and result code.
		/// </summary>
		public virtual void HandleMissionOperationResult(RxMission_OperationResult msg)
		{
			if (hasEventListener("operationResult"))
			{
				dispatchEvent(new RxMissionEvent("operationResult", false, false, (int)msg.operation, msg.missionId, msg.slot, (int)msg.result, false));
			}
		}

		/// <summary>
		/// Applies one slot update: grows the slot vector to reach msg.slot, preloads the mission's
		/// tutorial, stores the message, and only when mission, state, task count or new flag
		/// changed auto-accepts, notifies the UI and fires "stateUpdate". The missions-updated
		/// broadcast is sent every time.
		/// </summary>
		private void ProcessSlotStateUpdateMessage(string nameSpace, string missionId, game.messages.mission.RxMission_SlotStateUpdateMessage msg)
		{
			// enlarge to hold preloaded message data
			while(m_activeMissions.length <= msg.slot)
			{
				// A message for slot 5 into an empty vector pushes six blank messages so index 5
				// exists before assignment.
				m_activeMissions.push(new RxMission_SlotStateUpdateMessage());
			}

			// preload tutorial xml if any.
			if (missionId != null && missionId.Length > 0)
			{
				PreloadDataForMission(missionId);
			}

			// The previous message is kept so the change test and the UI callback can compare old
			// and new.
			var curMissionDetails = m_activeMissions[msg.slot];
			m_activeMissions[msg.slot] = msg;
			
			// Repeated identical updates skip the UI and event work; a change to the new flag bit
			// 2 alone still counts.
			if (curMissionDetails == null || msg.missionId != curMissionDetails.missionId || msg.state != curMissionDetails.state || msg.taskCount != curMissionDetails.taskCount || (msg.flags & 2) != (curMissionDetails.flags & 2))
			{
				AutoAcceptIfSideMission(msg);
				
				// Bit 1 of the flags marks a reset slot and is passed to both the UI and the
				// event.
				bool wasReset = ((msg.flags & 1) == 1);
				
				RxUI.OnMissionStateUpdated((uint)msg.slot, wasReset, curMissionDetails);
				
				if (hasEventListener("stateUpdate"))
				{
					dispatchEvent(new RxMissionEvent("stateUpdate", false, false, -1, msg.missionId, msg.slot, -1, wasReset));
				}
			}
			
			// Broadcast even when nothing changed, so entities are told about every processed
			// update.
			RxEntity.BroadcastMessage(new RxMessage_MissionUpdated());
		}

		/// <summary>
		/// A newly available mission (state 1) that is neither bounty nor conditional bounty type,
		/// nor in the "main" group, is accepted at once by sending operation 0 for its slot.
		/// </summary>
		private void AutoAcceptIfSideMission(RxMission_SlotStateUpdateMessage msg)
		{
			if (msg.state == 1 && !IsMissionBountyType(msg.missionId) && !IsMissionMainType(msg.missionId))
			{
				SendMissionOperationRequest(0, msg.slot);
			}
		}

		/// <summary>
		/// Starts loading "tutorials/&lt;name&gt;.xml" when the mission row names a tutorial, so it
		/// is ready when CheckForRequestedMissionTutorials runs it.
		/// </summary>
		private void PreloadDataForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string tutorialXML = (string)RxGlobalAssets.s_missionCSV.GetMappedString("tutorial", missionId);
				if (!string.IsNullOrEmpty(tutorialXML))
				{
					RxAssetXML.Load("tutorials/" + tutorialXML + ".xml", 3, false);
				}
			}
		}

		/// <summary>
		/// Empties only the slot vector; completed missions, schedule data and tutorial tracking
		/// are left alone.
		/// </summary>
		public virtual void DebugClearActiveMissions()
		{
			m_activeMissions.length = 0;
		}
		
		/// <summary>
		/// Formats one slot for debugging. An in-progress slot might read "[2]: (INPROG  ) [3/5]
		/// someMission    scheduleId: s1  *NEW*"; invalid and unknown states print "none" without
		/// counts.
		/// </summary>
		public virtual string GetDebugTextForSlot(int slot)
		{
			string result;
			
			if (slot >= 0 && slot < m_activeMissions.length)
			{
				bool hasCountText = false;

				result = "[" + slot + "]: "; 

				switch (GetSlotState(slot))
				{
				case 0:
					result += "(INVALID ) none";
					break;
				case 1:
					result += "(AVAIL   ) ";
					hasCountText = true;
					break;
				case 2:
					result += "(INPROG  ) ";
					hasCountText = true;
					break;
				case 3:
					result += "(PENDCOMP) ";
					hasCountText = true;
					break;
				case 4:
					result += "(PENDFAIL) ";
					hasCountText = true;
					break;
				default:
					result += "(UNKNOWN ) none";
					break;
				}
				
				if (hasCountText)
				{
					// Counts come from the slot's task count and the clamped target, so the
					// denominator is always at least 1.
					result += "[" + GetMissionTaskCount(slot) + "/" + GetMissionTaskCountTarget(slot) + "] " + GetSlotMissionId(slot);

					var scheduleId = instance.GetSlotScheduleId(slot);
					if (scheduleId != null && scheduleId.Length > 0)
					{
						result += "    scheduleId: " + scheduleId;
					}

					if (IsMissionNew(m_activeMissions[slot].missionId))
					{
						 result += "  *NEW*";
					}
				}
			}
			else
			{
				result = "INVALID SLOT";
			}
			
			return result;
		}

		public virtual int GetNumSlots()
		{
			return (int)m_activeMissions.length;
		}
		
		/// <summary>
		/// Out-of-range slots read as state 0 and missing ids as null, matching an empty slot.
		/// </summary>
		public virtual uint GetSlotState(int slot)
		{
			return (slot < 0 || slot >= m_activeMissions.length) ? 0 : m_activeMissions[slot].state;
		}
		
		public virtual string GetSlotMissionId(int slot)
		{
			return (slot < 0 || slot >= m_activeMissions.length) ? null : m_activeMissions[slot].missionId;
		}
		
		public virtual string GetSlotScheduleId(int slot)
		{
			return (slot < 0 || slot >= m_activeMissions.length) ? null : m_activeMissions[slot].scheduleId;
		}
		
		/// <summary>
		/// Returns null for an out-of-range slot; otherwise the raw "taskType" value from the
		/// mission row.
		/// </summary>
		public virtual string GetMissionTaskType(int slot)
		{
			string result = null;
			
			if (slot >= 0 && slot < m_activeMissions.length)
			{
				result = ((string)RxGlobalAssets.s_missionCSV.GetMappedString("taskType", m_activeMissions[slot].missionId));
			}
			
			return result;
		}
		
		/// <summary>
		/// Decides "main" from the "group" column, not the "type" column used by the other type
		/// checks.
		/// </summary>
		public virtual bool IsMissionMainType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("group", missionId) == RxMissionManager.MISSION_TYPE_MAIN) );
		}
		
		/// <summary>
		/// Conditional bounties also count as bounties, so they are excluded from auto-accept too.
		/// </summary>
		public virtual bool IsMissionBountyType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_BOUNTY || 
				RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_CONDITIONAL_BOUNTY));
		}
		
		public virtual bool IsConditionalBountyType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_CONDITIONAL_BOUNTY));
		}
		
		public virtual bool IsDungeonType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_DUNGEON));
		}
		
		public virtual bool IsArenaType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_ARENA));
		}
		
		public virtual bool IsPvPType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_PVP));
		}
		
		/// <summary>
		/// Covers all three achievement types; null or empty ids return false before any table
		/// lookup.
		/// </summary>
		public virtual bool IsAchievementType(string missionId)
		{
			if (missionId == null || missionId == string.Empty)
				return false;
			else
			{
				string missionType = RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId);
				return (missionType == RxMissionManager.MISSION_TYPE_ACHIEVEMENT || missionType == RxMissionManager.MISSION_TYPE_EVENT_ACHIEVEMENT || missionType == RxMissionManager.MISSION_TYPE_EPHEMERAL_EVENT_ACHIEVEMENT );
			}
		}
		
		public virtual bool IsMetaEventType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_META_EVENT_CHECK));
		}
		
		/// <summary>
		/// Excludes plain achievements: only the event and ephemeral event achievement types match.
		/// </summary>
		public virtual bool IsEventAchievementType(string missionId)
		{
			if (missionId == null)
				return false;
			else
			{
				string missionType = RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId);
				return (missionType == RxMissionManager.MISSION_TYPE_EVENT_ACHIEVEMENT || missionType == RxMissionManager.MISSION_TYPE_EPHEMERAL_EVENT_ACHIEVEMENT );
			}
		}
		
		public virtual bool IsEphemeralEventAchievementType(string missionId)
		{
			if (missionId == null)
				return false;
			else
			{
				string missionType = RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId);
				return (missionType == RxMissionManager.MISSION_TYPE_EPHEMERAL_EVENT_ACHIEVEMENT );
			}
		}
		
		/// <summary>
		/// Returns the "taskArgument" of a completed referral trigger if one has a loaded row, else
		/// of the first active one, else an empty string.
		/// </summary>
		public virtual string GetReferFriendTriggerMissionTaskArgument()
		{
			// Check for the referal trigger thats been completed
			IEnumerator completedKeys = PlayScript.Dynamic.GetKeyEnumerator(m_completedMissions);
			while (completedKeys.MoveNext())
			{
				string missionId = PlayScript.DynamicRuntime.PSConverter.ToString(completedKeys.Current);
				if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
				{
					if (IsReferFriendTriggerType(missionId))
					{
						return RxGlobalAssets.s_missionCSV.GetMappedString("taskArgument", missionId);
					}
				}
			}
			
			// If no triggers found, check the active missions
			foreach (RxMission_SlotStateUpdateMessage mission in m_activeMissions)
			{
				// Active slots are checked without a row-existence test; IsReferFriendTriggerType
				// only guards against null ids.
				if (IsReferFriendTriggerType(mission.missionId))
				{
					return RxGlobalAssets.s_missionCSV.GetMappedString("taskArgument", mission.missionId);
				}
			}
			
			return string.Empty;
		}
		
		public virtual bool IsReferFriendTriggerType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_REFER_FRIEND_TRIGGER));
		}
		
		public virtual bool IsReferFriendType(string missionId)
		{
			return (missionId != null && (RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_REFER_FRIEND));
		}

		public virtual bool IsArenaMilestoneType(string missionId)
		{
			return (missionId != null && ( (string)RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId) == RxMissionManager.MISSION_TYPE_ARENA_MILESTONE));
		}

		/// <summary>
		/// Returns an empty string for a null id but whatever the table returns for an unknown one.
		/// </summary>
		public virtual string GetMissionType(string missionId)
		{
			return ( missionId == null ) ? string.Empty : (string)RxGlobalAssets.s_missionCSV.GetMappedString("type", missionId);
		}
		
		/// <summary>
		/// The "uiObjectives" value is a localization key; the localized text is split on "|" into
		/// one entry per objective, or null when it is empty.
		/// </summary>
		public virtual _root.Array GetObjectivesArrayForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string primaryGoals = (string)RxGlobalAssets.s_missionCSV.GetMappedString("uiObjectives", missionId);

				string localizedGoals = RxLocalizationManager.GetStringByName(primaryGoals, null);
				
				if (localizedGoals != null && localizedGoals.Length > 0)
				{
					return _root.String.split(localizedGoals, "|", int.MaxValue);
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Splits "uiBonusObjectives" on commas into quest ids; these are the quest rows
		/// OnMissionRowLoadedForScheduleUpdate requests. Returns null when the column is empty or
		/// the row is missing.
		/// </summary>
		public virtual _root.Array GetBonusObjectivesArrayForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				_root.Array bonusObjectivesArray = Array_fn.Array();

				string bonusObjectives = (string)RxGlobalAssets.s_missionCSV.GetMappedString("uiBonusObjectives", missionId);
				if (bonusObjectives != null && bonusObjectives != string.Empty)
				{
					_root.Array questIds = _root.String.split(bonusObjectives, ",", int.MaxValue);

					foreach (string questId in questIds )
					{
						bonusObjectivesArray.push(questId);
					}

					return bonusObjectivesArray;
				}
			}
			
			return null;
		}

		/// <summary>
		/// A mission is added once for each entry in its "mapsUnlockedAtStart" list equal to mapId,
		/// so a map listed twice adds it twice.
		/// </summary>
		public virtual Vector<string> GetActiveMissionsForMap(string mapId)
		{
			Vector<string> missions = new Vector<string>();

			RxMission_SlotStateUpdateMessage msg;

			for (int i = 0; i < m_activeMissions.length; i++)
			{
				msg = m_activeMissions[i];

				if (RxGlobalAssets.s_missionCSV.RowExists(msg.missionId))
				{
					string mapsUnlockedAtStart = (string)RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", msg.missionId);
					if (mapsUnlockedAtStart != null && mapsUnlockedAtStart.Length > 0)
					{
						_root.Array mapsArray = _root.String.split(mapsUnlockedAtStart, ",", int.MaxValue);
						foreach (string mapName in mapsArray)
						{
							if (mapName == mapId)
							{
								missions.push(msg.missionId);
							}
						}
					}
				}
			}

			return missions;
		}

		/// <summary>
		/// Keeps active missions on the map that are in state 1 and that the validator, called with
		/// the mission id and converted to a bool, accepts; returns null rather than an empty
		/// vector when none qualify.
		/// </summary>
		public virtual Vector<string> GetAvailableMissionsForMap(string mapId, Delegate missionValidator)
		{
			Vector<string> missions = null;

			Vector<string> allMissions = GetActiveMissionsForMap(mapId);

			foreach (string missionId in allMissions)
			{
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(missionValidator.DynamicInvoke(missionId)) && GetStateForMission(missionId) == 1)
				{
					if (missions == null)
					{
						missions = new Vector<string>();
					}

					missions.push(missionId);
				}
			}
			return missions;
		}
		
		/// <summary>
		/// Collects every map from the comma list in "taskArgument" of non-empty slots whose task
		/// type is "completeMap"; maps may repeat.
		/// </summary>
		public virtual Vector<string> GetMapsWithMissionsInProgress(bool mainSlotsOnly)
		{
			Vector<string> resultList = new Vector<string>();

			int numSlots = (int)m_activeMissions.length;
			if (mainSlotsOnly)
			{
				// With mainSlotsOnly only slots 0 to 2 are scanned, fewer if fewer slots exist.
				numSlots = RxMath.MinInt((int)m_activeMissions.length, 3);
			}

			for (int i = 0; i < numSlots; i++)
			{
				if (m_activeMissions[i].state != 0)
				{
					string type = RxGlobalAssets.s_missionCSV.GetMappedString("taskType", m_activeMissions[i].missionId);
					if (type == "completeMap")
					{
						string task = RxGlobalAssets.s_missionCSV.GetMappedString("taskArgument", m_activeMissions[i].missionId);
						if (!string.IsNullOrEmpty(task))
						{
							_root.Array maps = _root.String.split(task, ",", int.MaxValue);
							foreach (string mapId in maps)
							{
								resultList.push(mapId);
							}
						}
					}
				}
			}
			
			return resultList;
		}

		/// <summary>
		/// Scans all slots, not just the first three.
		/// </summary>
		public virtual bool MapHasMissionInProgress(string mapId)
		{
			Vector<string> missions = GetMapsWithMissionsInProgress(false);
			return (missions != null && missions.indexOf(mapId) != -1);
		}

		/// <summary>
		/// Null until a schedule message arrives; otherwise the result of concat on the stored
		/// mission vector.
		/// </summary>
		public virtual Vector<RxMission_MissionScheduleData> GetMissionScheduleData()
		{
			return (m_scheduleUpdateMessage == null) ? null : (m_scheduleUpdateMessage.missions.concat());
		}

		public virtual RxMission_MissionScheduleData GetScheduleDataForMission(string missionId)
		{
			// Returns null before any schedule update has arrived; CanPlayMission calls it too.
			if (m_scheduleUpdateMessage == null)
			{
				return null;
			}
			Vector<RxMission_MissionScheduleData> missions = m_scheduleUpdateMessage.missions;
			foreach (RxMission_MissionScheduleData missionData in missions)
			{
				if (missionData.missionId == missionId)
				{
					return missionData;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns the live group vector; GenerateGroupData empties and refills this same object.
		/// </summary>
		public virtual Vector<Vector<RxMission_MissionScheduleData>> GetMissionScheduleGroupData()
		{
			return m_scheduleGroupData;
		}
		
		/// <summary>
		/// Clamps the target to at least 1, so a missing or zero "taskCountTarget" shows as 1;
		/// out-of-range slots return -1.
		/// </summary>
		public virtual int GetMissionTaskCountTarget(int slot)
		{
			int taskCountTarget = -1;
			if (slot >= 0 && slot < m_activeMissions.length)
			{
				taskCountTarget = RxGlobalAssets.s_missionCSV.GetMappedInt("taskCountTarget", m_activeMissions[slot].missionId, 0);
				if (taskCountTarget < 1)
				{
					taskCountTarget = 1;
				}
			}
			return taskCountTarget;
		}
		
		/// <summary>
		/// Out-of-range slots return -1, otherwise the server-reported task count.
		/// </summary>
		public virtual int GetMissionTaskCount(int slot)
		{
			return (slot < 0 || slot >= m_activeMissions.length) ? -1 : (int)m_activeMissions[slot].taskCount;
		}
		
		/// <summary>
		/// True for the listed store, item and skill-point task types; null or any other task type
		/// returns false.
		/// </summary>
		public virtual bool IsPanelTaskType(int slot)
		{
			string taskType = GetMissionTaskType(slot);
			if (taskType != null)
			{
				switch (taskType)
				{
				case "buyItem":
				case "useItem":
				case "buyAppointmentItem":
				case "collectAppointmentItem":
				case "sellItem":
				case "identifyItem":
				case "totalSkillPointsSpent":
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Sends operation 2 for every available or in-progress slot whose task type is
		/// "enterFullScreen"; the server is told the slot index only.
		/// </summary>
		public virtual void HandleEnteredFullScreen()
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if (m_activeMissions[i].state == 1 || m_activeMissions[i].state == 2)
				{
					if (RxGlobalAssets.s_missionCSV.GetMappedString("taskType", m_activeMissions[i].missionId) == "enterFullScreen" )
					{
						SendMissionOperationRequest(2, i);
					}
				}
			}
		}
		
		/// <summary>
		/// Same scan as HandleEnteredFullScreen for "changeScreenName" tasks, sending operation 11.
		/// </summary>
		public virtual void HandleChangedScreenName()
		{
			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if (m_activeMissions[i].state == 1 || m_activeMissions[i].state == 2)
				{
					if (RxGlobalAssets.s_missionCSV.GetMappedString("taskType", m_activeMissions[i].missionId) == "changeScreenName" )
					{
						SendMissionOperationRequest(11, i);
					}
				}
			}
		}

		/// <summary>
		/// Walks all slots: in-progress slots with no task done yet start their tutorial once and,
		/// in the hub, the "inprogressmission" script; available slots start the "newmission"
		/// script in the hub.
		/// </summary>
		public virtual void CheckForRequestedMissionTutorials()
		{
			uint state;
			string missionId;
			for (int i = 0; i < instance.GetNumSlots(); ++i)
			{
				missionId = GetSlotMissionId(i);

				state = instance.GetSlotState(i);
				// A task count of 0 means nothing has been done yet, so the tutorial runs at the
				// start of the mission only.
				if (state == 2 && GetMissionTaskCount(i) == 0)
				{
					string tutorial = RxGlobalAssets.s_missionCSV.GetMappedString("tutorial", missionId);
					// Records the tutorial before running it, so a second slot naming the same
					// tutorial does not start it again.
					if (tutorial != null && m_activeMissionTutorials[tutorial] == null)
					{
						m_activeMissionTutorials[tutorial] = tutorial;
						RxUI.RunTutorial(tutorial, tutorial);
					}

					if (RxMain.InHub())
					{
						RxUI.CheckStartTutorialScript("inprogressmission", missionId, null, false, false);
					}
				}
				else if (state == 1)
				{
					if (RxMain.InHub())
					{
						RxUI.CheckStartTutorialScript("newmission", missionId, null, false, false);
					}
				}
			}
		}
		
		/// <summary>
		/// Sends operation 3 for each available or in-progress slot whose task is
		/// "completeTutorial" and whose "taskArgument" equals the finished tutorial's name.
		/// </summary>
		public virtual void HandleTutorialComplete(string tutorialName)
		{
			string missionId;
			string taskType;

			for (int i = 0; i < m_activeMissions.length; ++i)
			{
				if (m_activeMissions[i].state == 1 || m_activeMissions[i].state == 2)
				{
					missionId = m_activeMissions[i].missionId;
					taskType = RxGlobalAssets.s_missionCSV.GetMappedString("taskType", missionId);
					if (taskType == "completeTutorial")
					{
						if (tutorialName == RxGlobalAssets.s_missionCSV.GetMappedString("taskArgument", missionId))
						{
							SendMissionOperationRequest(3, i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Operation 5 reads "replayCost" and operation 6 "taskCompleteCost"; any other operation,
		/// an unloaded row, or a string InitWithCSVString rejects returns null.
		/// </summary>
		static public RxStore_PriceInfo	GetCostForMissionOperation(int operation, string missionId)
		{
			string column = null;
			switch(operation)
			{
			case 5:
				column = "replayCost";
				break;
			case 6:
				column = "taskCompleteCost";
				break;
			}

			if (column != null && RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string costString = (string)RxGlobalAssets.s_missionCSV.GetMappedString(column, missionId);
				RxStore_PriceInfo costInfo = new RxStore_PriceInfo();
				if (costInfo.InitWithCSVString(costString))
				{
					return costInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the prerequisite ids from "prereqMissions", or null when the row is missing or
		/// the column empty.
		/// </summary>
		static public _root.Array GetMissionPrereqsForMission(string missionId)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string missionPrereqs = (string)RxGlobalAssets.s_missionCSV.GetMappedString("prereqMissions", missionId);
				if (missionPrereqs != null && missionPrereqs.Length > 0)
				{
					// The pattern strips whitespace before each comma but not after: "a , b"
					// splits into "a" and " b".
					return _root.String.split(missionPrereqs, new RegExp("\\s*,", string.Empty), int.MaxValue);
				}
			}

			return null;
		}

		/// <summary>
		/// Expiry in milliseconds since the epoch. A mission limited by time since install expires
		/// that many seconds after the install date; otherwise the schedule row's "endTime" is
		/// used; 0 means no expiry was found.
		/// </summary>
		public virtual double GetMissionExpiresAt(string missionId)
		{
			RxMission_MissionScheduleData scheduleData = GetScheduleDataForMission(missionId);
			string scheduleId = (scheduleData != null) ? scheduleData.scheduleId : null;
			double expiresAtMillisecondsSinceEpoch = 0;

			// check to see if we have a time based prereq and/or end time
			// Time since install prereq
			double columnPrereqMaxTimeSinceInstall = RxGlobalAssets.s_missionCSV.GetMappedNumber("prereqMaxTimeSinceInstall", missionId, -1);
			// Default -1 means no install limit, so the schedule end time is used when there is a
			// schedule id; a value of 0 or another negative leaves the result 0.
			if (columnPrereqMaxTimeSinceInstall == -1 && scheduleId != null && scheduleId != string.Empty)
			{
				string endTime = (string)RxGlobalAssets.s_missionScheduleCSV.GetMappedString("endTime", scheduleId);
				if (endTime != null)
				{
					expiresAtMillisecondsSinceEpoch = RxDate.ToMillisecondsSinceEpochUTC(endTime);
				}
			}
			else if (columnPrereqMaxTimeSinceInstall > 0)
			{
				// The column is in seconds and converted to milliseconds: 86400 gives the install
				// date plus 86,400,000.
				expiresAtMillisecondsSinceEpoch = RxUI.GetInstallDate() + columnPrereqMaxTimeSinceInstall * 1000;
			}
			return expiresAtMillisecondsSinceEpoch;
		}
		
		/// <summary>
		/// Only an "autoShowMissionUI" value of exactly 1 returns true; a missing value defaults to
		/// 0.
		/// </summary>
		static public bool AutoShowMissionUI(string missionId)
		{
			return RxGlobalAssets.s_missionCSV.GetMappedInt("autoShowMissionUI", missionId, 0) == 1;
		}
		
		/// <summary>
		/// Bit flags OR-ed together by CanPlayMission, so one result can report several failures; 0
		/// means playable.
		/// </summary>
		public const uint PLAY_ERROR_NONE = 0;
		public const uint PLAY_ERROR_INVALID_DATA = 1;
		public const uint PLAY_ERROR_MISSION_PRE_REQ_NOT_MET = 2;
		public const uint PLAY_ERROR_LEVEL_PRE_REQ_NOT_MET = 4;
		public const uint PLAY_ERROR_START_TIME_PRE_REQ_NOT_MET = 8;
		public const uint PLAY_ERROR_MISSION_COMPLETE = 16;
		public const uint PLAY_ERROR_MISSION_INVALID = 32;
		public const uint PLAY_ERROR_MISSION_GROUP_PRE_REQ_NOT_MET = 64;
		public const uint PLAY_ERROR_MISSION_EXPIRED = 128;
		public const uint PLAY_ERROR_POWER_SCORE_PRE_REQ_NOT_MET = 256;

		/// <summary>
		/// Builds a failure bitmask from the schedule window, the group order, state 3, listed
		/// prerequisites, and player level and power score. For example, a scheduled mission whose
		/// start is still ahead and whose level requirement is unmet returns 8 | 4 = 12.
		/// </summary>
		public virtual uint CanPlayMission(string missionId)
		{
			uint result = PLAY_ERROR_NONE;
			if (missionId != null)
			{
				// Mission time!
				{
					RxMission_MissionScheduleData missionScheduleData = GetScheduleDataForMission(missionId);
					if (missionScheduleData == null)
					{
						result |= PLAY_ERROR_MISSION_INVALID;
					}
					else
					{
						if ( missionScheduleData.startDate > RxDate.Now(true) )
						{
							result |= PLAY_ERROR_START_TIME_PRE_REQ_NOT_MET;
						}

						if ( missionScheduleData.endDate < RxDate.Now(true) )
						{
							result |= PLAY_ERROR_MISSION_EXPIRED;
						}

						Vector<RxMission_MissionScheduleData> missionScheduleGroup = GetScheduleInfoForGroupContainingMission(missionId);
						if (missionScheduleGroup != null)
						{
							// indexOf finds the same schedule data object from
							// GetScheduleDataForMission; only the directly preceding mission in
							// the sorted group must be completed.
							int missionIndex = missionScheduleGroup.indexOf(missionScheduleData);
							int previousMissionIndex = missionIndex - 1;
							if (previousMissionIndex >= 0)
							{
								string prereqId = missionScheduleGroup[previousMissionIndex].missionId;
								if (!instance.IsMissionCompleted(prereqId))
								{
									result |= PLAY_ERROR_MISSION_GROUP_PRE_REQ_NOT_MET;
								}
							}
						}
					}
				
					// Checked even when the schedule data is missing, so an unscheduled
					// pending-complete mission reports 32 | 16.
					if ( instance.GetStateForMission(missionId) == 3 )
					{
						result |= PLAY_ERROR_MISSION_COMPLETE;
					}
				}

				// Mission Prereqs
				{
					_root.Array missionPrereqsArr = GetMissionPrereqsForMission(missionId);
					if (missionPrereqsArr != null)
					{
						// Stops at the first uncompleted prerequisite, since the flag only needs
						// setting once.
						foreach (string missionPrereq in missionPrereqsArr)
						{
							if ( !instance.IsMissionCompleted(missionPrereq) )
							{
								result |= PLAY_ERROR_MISSION_PRE_REQ_NOT_MET;
								break;
							}
						}
					}
				}
				
				// Player stat Prereqs
				{
					int prereqPlayerLevel = RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerLevel", missionId, 0);
					
					RxHeroLocal playerObject = RxHeroLocal.FindPlayer();
					
					// With no local player both the level and power score flags are set, even when
					// both requirements are 0.
					if(playerObject == null || playerObject.GetLevel() < prereqPlayerLevel)
					{
						result |= PLAY_ERROR_LEVEL_PRE_REQ_NOT_MET;
					}

					int prereqPlayerPowerScore = RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerPowerScore", missionId, 0);

					if(playerObject == null || playerObject.GetPowerScore() < prereqPlayerPowerScore)
					{
						result |= PLAY_ERROR_POWER_SCORE_PRE_REQ_NOT_MET;
					}
				}
			}
			else
			{
				// A null id reports only invalid data; no other check runs.
				result = RxMissionManager.PLAY_ERROR_INVALID_DATA;
			}
			return result;
		}
		
		/// <summary>
		/// Returns true when it had to request the row, meaning the callback is still pending;
		/// false means the row is already loaded and nothing was requested.
		/// </summary>
		public static bool RequestMissionRowIfNeeded(string missionId, Delegate callback, _root.Array callbackParams = null)
		{
			if (!RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				RxServerHostedTabularGameData.Request("mission", missionId, callback, callbackParams);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sends one mission operation to the transaction server for a slot. Completion (operation
		/// 1) also marks the mission as waiting, records expected non-currency rewards for spawn
		/// tracking, and afterwards refreshes the store from the server.
		/// </summary>
		public static void SendMissionOperationRequest(uint operation, int index = -1, string missionID = null)
		{
			string missionId = instance.GetSlotMissionId(index);
			// The slot's mission id is the default; a differing explicit id is logged and then
			// used. With index -1 the slot lookup gives null, so any explicit id takes this
			// branch.
			if (missionID != null && missionId != missionID)
			{
				RxLog.Error("RxMissionManager.SendMissionOperationRequest missionId from slot and the call are different", Object_fn.Object(new string[] { "missionID", "slotmissionId", "operation", "index" }, new object[] { missionID, missionId, operation, index }));
				missionId = missionID;
			}
			// If complete, mark missions as waiting for complete message. This prevents carousel glyph from probing.
			if (operation == 1)
			{
				// Marked before the request is sent, so IsWaitingForCompleteMessage is already
				// true while the server handles it.
				instance.MarkMissionAsWaitingForCompleteMessage(missionId);
				string scheduleId = instance.GetSlotScheduleId(index);
				if (!string.IsNullOrEmpty(missionId))
				{
					Vector<RxItemRecord> rewardsList = GetRewardsForMission(missionId, scheduleId);
					if (rewardsList != null && rewardsList.length > 0)
					{
						RxItem.AddItemSpawnCallback(new Action<RxItem>(OnItemSpawned));
						
						foreach (RxItemRecord reward in rewardsList)
						{
							if (!reward.IsCurrencyType())
							{
								string baseDefinition = reward.GetBaseDefinition();
								
								// Quantities add up per base definition, so completing two
								// missions that both give 2 of an item leaves 4 pending.
								if (PlayScript.Dynamic.hasOwnProperty(s_pendingRewards, baseDefinition))
								{
									s_pendingRewards[baseDefinition] = s_pendingRewards[baseDefinition] + reward.GetQuantity();
								}
								else
								{
									s_pendingRewards[baseDefinition] = reward.GetQuantity();
								}
								// Currency items will be collected fully.
							}
						}
					}
				}
			}

			RxMission_OperationRequest request = new RxMission_OperationRequest();
			request.operation = operation;
			request.slot = (index != -1) ? index : -1;
			request.missionId =	missionId;
			
			RxTransactionServer.instance.SendMessage(request);

			// The store is refreshed only after the completion request has been sent.
			if (operation == 1)
			{
				RxStore.instance.RetrieveStoreFromServer();
			}
		}

		/// <summary>
		/// Static map from item name to quantity still expected from completed missions; keys are
		/// deleted when they reach zero.
		/// </summary>
		private static dynamic s_pendingRewards = Object_fn.Object();

		/// <summary>
		/// Counts spawned items against pending rewards: with 3 pending, spawning 2 leaves 1 and a
		/// further 1 removes the key. Items not in the map are ignored.
		/// </summary>
		private static void OnItemSpawned(RxItem item)
		{
			string itemName = item.GetItemName();
			if (PlayScript.Dynamic.hasOwnProperty(s_pendingRewards, itemName))
			{
				s_pendingRewards[itemName] = (s_pendingRewards[itemName] - item.GetItemQuantity());
				// A spawn larger than the remainder drives the count to zero or below, and the key
				// is removed.
				if (s_pendingRewards[itemName] <= 0)
				{
					PlayScript.Support.Delete(s_pendingRewards, itemName);
				}
			}
		}

		/// <summary>
		/// Returns 0 for any item with no pending count, including ones already fully spawned.
		/// </summary>
		public static int GetNumberOfPendingItems(string itemName)
		{
			return PlayScript.Dynamic.hasOwnProperty(s_pendingRewards, itemName) ? PlayScript.DynamicRuntime.PSConverter.ToInt(s_pendingRewards[itemName]) : 0;
		}
	}
}
