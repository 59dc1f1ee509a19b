/*
 * Tracks one player's skill and ability state from server state messages and answers queries about
 * skill ranks, locks, upgrade costs and rune notifications. The constructor registers
 * OnAbilitiesStateMessage with the transaction server, and Delete removes it. Each accepted
 * message replaces the current state, keeps the old one, and counts one pending load per action
 * bar entry; when the count reaches zero the post-load step compares the old and new action bars,
 * loads or unloads ability effects and notifies the UI for the local player. Skill data comes from
 * the global skills CSV, with ids used as row numbers.
 */
using System;
using System.Collections.Generic;
using game;
using game.asset;
using engine.asset;
using game.core;
using game.store;
using game.inventory;
using game.ui.core;
using game.messages;
using game.messages.abilities;
using game.messages.quest;
using game.messages.inventory;
using game.messages.store;
using game.network;
using engine.core;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.actor
{
	public class RxAbilities : _root.Object
	{
		/// <summary>
		/// Message id this instance listens for; RX_NUM_STATS sizes m_statsFromSkills. In
		/// rankFromPoints a value of 0 or more is an allocated rank, and -1 or -2 mark a skill
		/// locked by level or by points.
		/// </summary>
		private const uint RX_MSG_ABILITIES_STATE = 58974u;
		private const uint RX_NUM_STATS = 516u;
		private const int RX_ABILITIES_INVALID_SKILL_ID = 0;
		private const int RX_ABILITIES_SKILL_LOCKED = 0;
		private const int RX_ABILITIES_LOCKED_DUE_TO_LEVEL = -1;
		private const int RX_ABILITIES_LOCKED_DUE_TO_POINTS = -2;
		private const int RX_ABILITIES_MAX_VALUES = 99;
		private const uint RX_ABILITIES_ACTIONBAR_TYPE_ABILITY = 1u;

		private int m_playerIndex;
		/// <summary>
		/// Counts action bar entries still awaiting game data for the newest message; the post-load
		/// step runs when it drops to zero.
		/// </summary>
		private uint m_pendingGameDataLoads;
		protected RxAbilities_StateMessage m_abilitiesStateMessage;
		/// <summary>
		/// State from before the latest message, used only to work out which action bar abilities
		/// were added or removed.
		/// </summary>
		protected RxAbilities_StateMessage m_prevAbilitiesStateMessage;
		protected _root.Vector<double> m_statsFromSkills = new _root.Vector<double>(RX_NUM_STATS, false);

		public RxAbilities(int playerIndex)
		{
			m_playerIndex = playerIndex;
			
			// Starts every stat at zero; ProcessAbilitiesStateMessagePostGameDataLoad zeroes them
			// again on each update.
			for (int i = 0; i < RX_NUM_STATS; ++i)
			{
				m_statsFromSkills[i] = 0;
			}
			
			RxTransactionServer.instance.AddListener(RX_MSG_ABILITIES_STATE, new Action<RxAbilities_StateMessage>(OnAbilitiesStateMessage));
		}
		
		/// <summary>
		/// Scans every rank from points and reports whether any skill has at least one allocated
		/// rank; rank 0 and the negative lock codes do not count.
		/// </summary>
		public virtual bool IsAnySkillUnlockedFromPoints()
		{
			if (m_abilitiesStateMessage != null)
			{
				foreach (int points in m_abilitiesStateMessage.rankFromPoints)
				{
					//  Anything greater than 0 is as good as unlocked.
					//  LOCKED_DUE_TO_LEVEL = -1;
					//  LOCKED_DUE_TO_POINTS = -2;
					if (points > 0)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// A skill is open for points when its rank from points is not one of the negative lock
		/// codes, so rank 0 counts as unlocked; ids beyond the received array are treated as not
		/// set up.
		/// </summary>
		public virtual bool IsSkillUnlockedForPointAllocation(int skillId)
		{
			if (m_abilitiesStateMessage == null)
				return false;
			
			return ( skillId < m_abilitiesStateMessage.rankFromPoints.length &&  //  This line is to insure the skillId has been setup
					 m_abilitiesStateMessage.rankFromPoints[skillId] >= 0);
		}
		
		/// <summary>
		/// With no state yet this reports locked, but an id past the end of rankFromPoints reports
		/// not locked.
		/// </summary>
		public virtual bool IsSkillLockedDueToLevel(int skillId)
		{
			if (m_abilitiesStateMessage == null)
				return true;
			
			return (skillId < m_abilitiesStateMessage.rankFromPoints.length) && (m_abilitiesStateMessage.rankFromPoints[skillId] == RX_ABILITIES_LOCKED_DUE_TO_LEVEL);
		}
		
		public virtual bool IsSkillLockedDueToPoints(int skillId)
		{
			if (m_abilitiesStateMessage == null)
				return true;
			
			return (skillId < m_abilitiesStateMessage.rankFromPoints.length) && (m_abilitiesStateMessage.rankFromPoints[skillId] == RX_ABILITIES_LOCKED_DUE_TO_POINTS);
		}
		
		/// <summary>
		/// Returns true for invalid ids or missing state, so callers see the skill as unable to
		/// take more points. Example: max rank 5 and rank from points 5 gives true, 4 gives false.
		/// </summary>
		public virtual bool AreMaximumPointsAllocatedToSkill(int skillId)
		{
			if (!IsValidSkillId(skillId) ||
				m_abilitiesStateMessage == null)
			{
				return true;
			}
			
			return m_abilitiesStateMessage.rankFromPoints[skillId] >= GetMaxSkillRank(skillId);
		}
		
		/// <summary>
		/// Cost is a flat 1 point while the rank from points is in the range 0 to maxRank minus 1;
		/// otherwise -1. Example: max rank 5, rank 4 gives 1, rank 5 gives -1, lock code -2 gives
		/// -1.
		/// </summary>
		public virtual int GetNextRankUpgradeCost(int skillId)
		{
			int costToUpgrade = -1; // -1 == error || invalid request
			
			if (m_abilitiesStateMessage != null && 
			    IsValidSkillId(skillId))
			{
				int rankFromPoints = (m_abilitiesStateMessage == null) ? -1 : m_abilitiesStateMessage.rankFromPoints[skillId];
				int maxRank = GetMaxSkillRank(skillId);

				if (rankFromPoints >= 0 &&  // zero based
					rankFromPoints < maxRank)
				{
					costToUpgrade = 1;
				}
			}
			
			return costToUpgrade; 
		}
		
		/// <summary>
		/// Reads the reqLevel column for the skill's row and returns 0 for an invalid id.
		/// </summary>
		public virtual int GetRequiredLevelForSkill(int skillId)
		{
			int requiredLevel = 0;
			
			if (IsValidSkillId(skillId))
			{
				requiredLevel = RxGlobalAssets.s_skillsCSV.GetColInt("reqLevel", skillId, 0);
			}
			
			return requiredLevel;
		}

		public static bool IsEliteSkillsActive(RxHero hero)
		{	
			return true;
		}
		
		/// <summary>
		/// Item records resolve to their base definition; any other object is returned only if it
		/// is a string, else null.
		/// </summary>
		public static string GetActionNameForObject(object data)
		{
			if (data is RxItemRecord)
			{
				return (data as RxItemRecord).GetBaseDefinition();
			}
			
			return data as string;
		}
		
		/// <summary>
		/// Returns the levelcap column only when it lies between 0 and maxLevel; an invalid id or a
		/// cap out of that range gives 0. Example: maxLevel 10, levelcap 12 gives 0.
		/// </summary>
		public virtual int GetSkillLevelCap(int skillId)
		{
			int levelCap = 0;
			
			RxAssetCSV csvSkills = RxGlobalAssets.s_skillsCSV;
			if (IsValidSkillId(skillId))
			{
				int maxLevel = csvSkills.GetColInt("maxLevel", skillId, 0);
				int skillLevelCap = csvSkills.GetColInt("levelcap", skillId, 0);
			
				if (maxLevel >= 0 && skillLevelCap >= 0 && skillLevelCap <= maxLevel)
				{
					levelCap = skillLevelCap;
				}		
			}
			
			return levelCap;
		}
		
		/// <summary>
		/// Chooses levelcap or maxLevel as the rank ceiling. The cap applies only when the row is
		/// not debug elite under an allowed debug panel, the cap lies between 0 and maxLevel, and
		/// the server var increasedSkillLevelsAvailable is 0. Example: maxLevel 10, levelcap 5
		/// gives 5, or 10 once the server var is nonzero. A negative maxLevel or an invalid id
		/// gives 0.
		/// </summary>
		public virtual int GetMaxSkillRank(int skillId)
		{		
			int maxRank = 0;	// invalid
			
			RxAssetCSV csvSkills = RxGlobalAssets.s_skillsCSV;
			if (IsValidSkillId(skillId))
			{
				int maxLevel = csvSkills.GetColInt("maxLevel", skillId, 0);
				int skillLevelCap = csvSkills.GetColInt("levelcap", skillId, 0);
				bool showOnlyElite = csvSkills.GetColInt("debugElite", skillId, 0) == 1 && RxTransactionServer.instance.AllowDebugPanelDisplay();
				
				if (maxLevel >= 0)
				{
					if (!showOnlyElite && skillLevelCap >= 0 && skillLevelCap <= maxLevel &&
						RxServerVars.instance.GetServerVars().increasedSkillLevelsAvailable == 0)
					{
						maxRank = skillLevelCap;
					}
					else
					{
						maxRank = maxLevel;
					}		
				}
			}
			
			return maxRank;
		}
		
		/// <summary>
		/// Sums rank from points and rank from items as the flags select. With effectiveRank, lock
		/// codes become 0, a locked skill gets no item ranks, and each part and the sum are clamped
		/// to GetMaxSkillRank. Example: points 3, items 4, max 5 gives 3 plus 4, clamped to 5;
		/// points -1 gives 0. Without effectiveRank the raw values, lock codes included, are
		/// summed.
		/// </summary>
		public virtual int GetSkillRank(int skillId, bool countAllocatedRanks = true, bool countItemRanks = true, bool effectiveRank = true)
		{
			int rank = 0; // default to lock
			
			if ((m_abilitiesStateMessage != null) &&
			    IsValidSkillId(skillId))
			{
				int allocatedRank = m_abilitiesStateMessage.rankFromPoints[skillId];
				
				if (effectiveRank)
				{
					if (allocatedRank < RX_ABILITIES_SKILL_LOCKED)
					{
						allocatedRank = RX_ABILITIES_SKILL_LOCKED;
					}	
					else if (allocatedRank > GetMaxSkillRank(skillId))
					{
						allocatedRank = GetMaxSkillRank(skillId);
					}
				}
				
				//  if the skill is locked, then cannot use the item's ranking.
				int fromItemRank = (allocatedRank <= RX_ABILITIES_SKILL_LOCKED && effectiveRank) ? RX_ABILITIES_SKILL_LOCKED 
																							 : m_abilitiesStateMessage.rankFromItems[skillId];
				if (effectiveRank && fromItemRank > GetMaxSkillRank(skillId))
					fromItemRank = GetMaxSkillRank(skillId);
				
				if (countAllocatedRanks)
				{
					rank += allocatedRank;
				}
				
				if (countItemRanks)
				{
					rank += fromItemRank;
				}
				
				if (effectiveRank && rank > GetMaxSkillRank(skillId))
				{
					rank = GetMaxSkillRank(skillId);
				}
			}
			
			return rank;
		}
		
		/// <summary>
		/// Returns the type column of the skill's row, or null for an invalid id.
		/// </summary>
		public static string GetSkillType(int skillId)
		{
			if (IsValidSkillId(skillId))
			{
				return RxGlobalAssets.s_skillsCSV.GetColString("type", skillId);
			}
			
			return null;
		}
		
		/// <summary>
		/// Toggle skills count as active here, so IsActiveType is true for both active and toggle
		/// types.
		/// </summary>
		public static bool IsActiveType(int skillId)
		{
			if (IsValidSkillId(skillId))
			{
				string skillType = RxGlobalAssets.s_skillsCSV.GetColString("type", skillId);
				return skillType == "active" || skillType == "toggle";
			}
			
			return false;
		}
		
		public static bool IsToggleType(int skillId)
		{
			if (!IsValidSkillId(skillId))
				return false;
			string skillType = RxGlobalAssets.s_skillsCSV.GetColString("type", skillId);
			return skillType == "toggle";
		}
		
		/// <summary>
		/// A name not found in the first column maps to 0, which IsValidSkillId rejects, so unknown
		/// names behave as invalid ids.
		/// </summary>
		public static int SkillNameToId(string skillName)
		{
			int skillId = RxGlobalAssets.s_skillsCSV.GetRowNumberFromFirstColumnMapping(skillName);
			return skillId == -1 ? 0 : skillId;
		}
		
		public static string SkillIdToName(int skillId)
		{
			return RxGlobalAssets.s_skillsCSV.GetString(0, skillId);	// 0 based column, ID based row
		}

		/// <summary>
		/// Builds an ability name as skill name, an asterisk and a two-digit rank. Example: rank 3
		/// gives name*03, rank 12 gives name*12. A rank of -1 means the current effective rank.
		/// Ranks of 0 or less, or above 99, give null.
		/// </summary>
		public virtual string SkillIdToAbilityNameForLevel(int skillId, int rank = -1)
		{
			if (!IsValidSkillId(skillId))
				return null;

			if (rank < 0)
			{
				rank = GetSkillRank(skillId);
			}

			if (rank <= RX_ABILITIES_SKILL_LOCKED || rank > RX_ABILITIES_MAX_VALUES)
				return null;
		
			if (rank >= 1 && rank <= 9)
			{
				return SkillIdToName(skillId) + "*0" + rank;
			}
				
			return SkillIdToName(skillId) + "*" + rank;
		}

		/// <summary>
		/// Takes the text after the first asterisk as the rank. Example: name*03 gives 3. Null,
		/// empty or asterisk-free input gives -1.
		/// </summary>
		public static int ParseRankFromAbilityName(string abilityName)
		{
			if (!string.IsNullOrEmpty(abilityName))
			{
				string[] abilitySplitResult = abilityName.Split('*');
				if (abilitySplitResult.Length >= 2)
				{
					return PSConverter.ToInt((object)abilitySplitResult[1]);
				}
			}
			
			return -1;
		}

		/// <summary>
		/// Caches every name passed to AbilityNameToSkillName, including those that resolve to
		/// null, so each distinct name is parsed once.
		/// </summary>
		private static Dictionary<string, string> s_abilityNameToSkillNameMap = new Dictionary<string, string>();

		/// <summary>
		/// Strips a suffix from the asterisk onward when the asterisk is third or fifth from the
		/// end. Example: name*03 gives name. The three-character form is checked first, and any
		/// other shape maps to null.
		/// </summary>
		public static string AbilityNameToSkillName(string abilityName)
		{
			string skillName = null;

			if (abilityName == null)
				return null;

			if (s_abilityNameToSkillNameMap.ContainsKey(abilityName))
			{
				skillName = s_abilityNameToSkillNameMap[abilityName];
			}
			else if (abilityName.Length >= 3 && abilityName[abilityName.Length - 3] == '*')
			{
				skillName = abilityName.Substring(0, abilityName.Length - 3);
			}
			else if (abilityName.Length >= 5 && abilityName[abilityName.Length - 5] == '*')
			{
				skillName = abilityName.Substring(0, abilityName.Length - 5);
			}

			s_abilityNameToSkillNameMap[abilityName] = skillName;

			return skillName;
		}

		/// <summary>
		/// An unrecognized ability name resolves to a null skill name and then, through
		/// SkillNameToId, to id 0.
		/// </summary>
		public static int AbilityNameToSkillId(string abilityName)
		{
			string skillName = AbilityNameToSkillName(abilityName);
			
			return RxAbilities.SkillNameToId(skillName);
		}
		
		/// <summary>
		/// Gives 0 until the first state message arrives.
		/// </summary>
		public virtual int GetAvailablePoints()
		{
			return m_abilitiesStateMessage == null ? 0 : (int)m_abilitiesStateMessage.availablePoints;
		}

		public virtual _root.Vector<RxAbilities_GuildSkillLevel> GetGuildSkills()
		{
			if(m_abilitiesStateMessage != null)
			{
				if (m_abilitiesStateMessage.guildSkillLevels != null)
				{
					return m_abilitiesStateMessage.guildSkillLevels;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Linear search of the guild skill list by buffId; the first match wins and a missing
		/// entry gives level 0.
		/// </summary>
		public virtual int GetGuildSkillLevel(string skillId)
		{
			if (m_abilitiesStateMessage != null)
			{
				if (m_abilitiesStateMessage.guildSkillLevels != null)
				{
					for (int i = 0; i < m_abilitiesStateMessage.guildSkillLevels.length; ++i)
					{
						if (m_abilitiesStateMessage.guildSkillLevels[i].buffId == skillId)
						{
							return (int)m_abilitiesStateMessage.guildSkillLevels[i].level;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Stat types at or beyond RX_NUM_STATS read as 0 rather than indexing past the vector.
		/// </summary>
		public virtual int GetStatFromSkills(uint statType)
		{
			return PSConverter.ToInt(statType < RX_NUM_STATS ? m_statsFromSkills[statType] : 0d);
		}

		/// <summary>
		/// Row 0 is never a valid id because the id must be above 0 and below the CSV's row count.
		/// </summary>
		public static bool IsValidSkillId(int skillId)
		{
			return skillId > RX_ABILITIES_INVALID_SKILL_ID && skillId < RxGlobalAssets.s_skillsCSV.rows;
		}

		/// <summary>
		/// Returns a fresh vector each call, empty when no state has arrived, and skips entries
		/// with no action name.
		/// </summary>
		public virtual _root.Vector<string> GetActionBarAbilityNames()
		{
			_root.Vector<string> actionBar = new _root.Vector<string>(0u, false);
			
			RxAbilities_StateMessage msg = this.m_abilitiesStateMessage;
			if (msg != null)
			{
				foreach (RxAbilities_ActionBarEntry entry in msg.actionBar)
				{
					string entryActionName = entry.actionName;
					if (entryActionName != null)
					{
						actionBar.push(entryActionName);
					}
				}
			}
			
			return actionBar;
		}
		
		/// <summary>
		/// Must be called before discarding this instance so the transaction server stops
		/// delivering messages to it.
		/// </summary>
		public virtual void Delete()
		{
			RxTransactionServer.instance.RemoveListener(RX_MSG_ABILITIES_STATE, new Action<RxAbilities_StateMessage>(OnAbilitiesStateMessage));
		}

		/// <summary>
		/// Messages for other player indices are ignored. The current state moves to
		/// m_prevAbilitiesStateMessage before being replaced, so the post-load diff compares the
		/// two action bars.
		/// </summary>
		private void OnAbilitiesStateMessage(RxAbilities_StateMessage msg)
		{
			if (msg.playerIndex == m_playerIndex)
			{
				// store off the last state before we are about to update
				m_prevAbilitiesStateMessage = m_abilitiesStateMessage;
				
				//  update our state
				m_abilitiesStateMessage = msg;
				
				// The counter is raised by the full entry count first, so the post-load step runs
				// only once, after the last entry has been counted down.
				m_pendingGameDataLoads += msg.actionBar.length;
				foreach (RxAbilities_ActionBarEntry entry in msg.actionBar)
				{
					string gameDataNamespace = null;
					
					// An entry with no namespace, no name, or no started request is counted down
					// at once. When a request starts, AbilitiesStateMessageGameDataLoaded counts
					// it down later.
					if (gameDataNamespace == null ||
						entry.actionName == null ||
						!RxServerHostedTabularGameData.Request(gameDataNamespace, entry.actionName, new Action<string, string>(AbilitiesStateMessageGameDataLoaded)))
					{
						if ((m_pendingGameDataLoads -= 1) == 0)
							 ProcessAbilitiesStateMessagePostGameDataLoad();
					}
				}
			}
		}
		
		/// <summary>
		/// Callback for one completed game data request; the call that brings the counter to zero
		/// triggers the post-load step.
		/// </summary>
		private void AbilitiesStateMessageGameDataLoaded(string nameSpace, string name)
		{
			if ((m_pendingGameDataLoads -= 1) == 0)
				ProcessAbilitiesStateMessagePostGameDataLoad();
		}
		
		/// <summary>
		/// Applies the newest state once its game data loads are done: resets skill stats, diffs
		/// the action bars, loads or unloads effects and notifies listeners for the local player.
		/// </summary>
		private void ProcessAbilitiesStateMessagePostGameDataLoad()
		{
			
			//  Zero out stats from skill tree
			for (int iStat = 0; iStat < m_statsFromSkills.length; iStat++)
			{
				m_statsFromSkills[iStat] = 0;
			}

			//  Process abilities
			
			//  Add new abilities to player if any
			Dictionary<string, RxAbilities_ActionBarEntry> abilitiesToAdd = new Dictionary<string, RxAbilities_ActionBarEntry>();
			Dictionary<string, RxAbilities_ActionBarEntry> abilitiesToDel = new Dictionary<string, RxAbilities_ActionBarEntry>();
			
			// Collects ability-type entries from the new bar by name, so duplicate names collapse
			// to one entry.
			foreach (RxAbilities_ActionBarEntry entryAdd in m_abilitiesStateMessage.actionBar)
			{
				if (entryAdd.type == RX_ABILITIES_ACTIONBAR_TYPE_ABILITY && entryAdd.actionName != null)
				{
					abilitiesToAdd[entryAdd.actionName] = entryAdd;
				}
			}
			
			//  Make the abilitiesToDel object from the prevAbilitiesStateMessage
			if (m_prevAbilitiesStateMessage != null)
			{
				// Names present on both bars are dropped from the add set, and names only on the
				// old bar go to the delete set. Example: old bar A and B, new bar B and C gives
				// add C and delete A.
				foreach (RxAbilities_ActionBarEntry entryDel in m_prevAbilitiesStateMessage.actionBar)
				{
					if(entryDel.type == RX_ABILITIES_ACTIONBAR_TYPE_ABILITY && entryDel.actionName != null)
					{
						if (abilitiesToAdd.ContainsKey(entryDel.actionName))
						{
							abilitiesToAdd.Remove(entryDel.actionName);
						}
						else
						{
							abilitiesToDel[entryDel.actionName] = entryDel;
						}
					}
				}
			}
			
			RxHero hero = RxHero.FindPlayerByIndex(m_playerIndex);
			
			bool noErrors = true;
			_root.Vector<string> invalidAbilities = new _root.Vector<string>(0u, false);
           
			foreach (string abilityName in abilitiesToAdd.Keys)
			{
				// A name is valid if it has a row in the abilities CSV or, during PVP, in the PVP
				// abilities CSV. Invalid names are logged but still go through effect loading.
				if (!RxGlobalAssets.s_abilitiesCSV.RowExists(abilityName))
				{
                    if (!RxMaster.IsPVP() || !RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
                    {
						invalidAbilities.push(abilityName);
						noErrors = false;
					}
				}
				
				// Preload graphics if necessary.
				LoadOrUnloadAbilityVFX(abilityName, true, hero);
			}
			
			foreach (string abilityNameDel in abilitiesToDel.Keys)
			{
				if (!RxGlobalAssets.s_abilitiesCSV.RowExists(abilityNameDel))
				{
                    if (!RxMaster.IsPVP() || !RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityNameDel))
                    {
						invalidAbilities.push(abilityNameDel);
						noErrors = false;
					}
				}
				
				// Unload graphics if necessary.
				LoadOrUnloadAbilityVFX(abilityNameDel, false, hero);
			}
			
			if (!noErrors)
			{
				RxLog.Warning("invalid ability",
							  _root.Object_fn.Object(new string[] { "invalidAbilities",
																	"abilitiesToAdd",
																	"abilitiesToDel",
																	"abilitiesStateMessageActionBar",
																	"prevAbilitiesStateMessageActionBar" },
													 new object[] { invalidAbilities,
																	abilitiesToAdd,
																	abilitiesToDel,
																	(m_abilitiesStateMessage == null) ? null : m_abilitiesStateMessage.actionBar,
																	(m_prevAbilitiesStateMessage == null) ? null : m_prevAbilitiesStateMessage }));
			}

			// UI, game event and entity notifications go out only when this instance belongs to
			// the local simulation player.
			if (m_playerIndex == RxSimulation.GetPlayerIndex())
			{
				RxUI.OnAbilitiesUpdated();
				RxGameEventDispatcher.instance.OnLocalHeroAbilitiesUpdated();

				// broadcast to all entities that we need new loot created
				RxEntity.BroadcastMessage(new RxMessage_AbilitiesUpdated());
			}
		}
		
		public virtual bool IsConfigured()
		{
			return (m_abilitiesStateMessage != null);
		}

		/// <summary>
		/// Loads or unloads the sequences named by each ability field. For a hero, abilitySeq comes
		/// from the hero's own sequence lookup instead of the abilities data. Spawners are only
		/// queued on load and are not unloaded here.
		/// </summary>
		public static void LoadOrUnloadAbilityVFX(string abilityName, bool loading, RxActorState actor = null)
		{
			RxAssetManager asset = RxMain.instance.GetAssetManagerCurrentMap();
			string[] abilityFields = { "attack1", "impact", "reactSeq", "abilitySeq" };
			string[] abilitySpawnerFields = { "spawner" };
			
			foreach (string field1 in abilityFields)
			{
				string seqName;
				if (actor != null && actor is RxHero && field1 == "abilitySeq")
				{
					RxHero hero = actor as RxHero;
					seqName = hero.GetAbilitySequence(abilityName);
				}
				else
				{
					seqName = RxActor.GetStringFromAbilitiesData(field1, abilityName);
				}
				if (seqName != null)
				{
					RxSequence.LoadOrUnloadSeq(seqName, asset, loading);
				}
			}
			
			if (loading)
			{
				foreach (string field2 in abilitySpawnerFields)
				{
					string spawnerName = RxActor.GetStringFromAbilitiesData(field2, abilityName);
					if (spawnerName != null)
					{
						RxActorLoad.instance.QueueSpawnerLoad(spawnerName);
					}
				}
			}
		}
		
		/// <summary>
		/// Sums matching item counts across the inventories, skipping null entries, so a missing
		/// tab counts as zero.
		/// </summary>
		private static int CountItemsInInventories(string itemName, _root.Vector<RxInventory> inventories)
		{
			int count = 0;
		
			foreach (RxInventory inventory in inventories)
			{
				if (inventory != null)
				{
					count += inventory.GetNumItemsWithName(itemName);
				}
			}
			
			return count;
		}
		
		/// <summary>
		/// True when some rune for the skill has exactly one skillRunes store offer and the player
		/// owns at least the first currency price. Example: price 20, 15 owned in tab 0 and 5 in
		/// tab 1 gives true.
		/// </summary>
		protected static bool CanCraftAnyRune(string skillName)
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
			
				_root.Vector<RxInventory> playerInventories = new _root.Vector<RxInventory>(0u, false);
				playerInventories.push(RxInventoryManager.GetLocalPlayerInventory(InventoryTabId.INV_TAB_0_ID));
				playerInventories.push(RxInventoryManager.GetLocalPlayerInventory(InventoryTabId.INV_TAB_1_ID));
				
				flash.utils.Dictionary runesForSkill = RxAbilitiesForPlayer.GetSkillTreeForClass(player.GetPlayerClass()).GetRuneItemsForSkill(skillName);
				
				if (runesForSkill != null)
				foreach (object runeKey in runesForSkill.Keys)
				{
					string runeItemName = PSConverter.ToString(runeKey);
					_root.Vector<RxStore_OfferInfo> offers = RxStore.instance.GetOffersByStore("skillRunes", runeItemName);
					if (offers != null && offers.length == 1)
					{
						string currencyItemName = offers[0].currencyItems[0].currencyItem;
						int cost = (int)offers[0].currencyItems[0].price;
						int ownedCount = CountItemsInInventories(currencyItemName, playerInventories);
						if (ownedCount >= cost)
						{
							return true;
						}
					}
				}
				
			}
			
			return false;
		}
		
		/// <summary>
		/// Checks equipped runes first, then runes in the two inventory tabs. A rune matches when
		/// its skillName equals the given skill. It qualifies if its star level is 10 or more with
		/// a nonempty evolveditem, or, for tab runes only, if it fits exactly one equipment slot
		/// and that slot is empty.
		/// </summary>
		protected static bool CanEvolveOrEquipAnyRune(string skillName)
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{		
				//
				// check equipped inventory for a skill stat
				//
			
				RxInventory equipmentInventory = player.GetEquipmentInventory();
				if (equipmentInventory != null)
				{
					_root.Vector<RxItemRecord> equippedSkillRunes = equipmentInventory.GetAllItemsForType("skill_rune"); 
					if (equippedSkillRunes != null)
					{
						foreach (RxItemRecord skillRune in equippedSkillRunes)
						{
							if (skillRune != null)
							{
								string runeItemName = skillRune.GetBaseDefinition();
								string searchSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", runeItemName);
								if (searchSkillName == skillName)
								{
									// this one matches, check to see if it has an evolved rune
									if (RxGlobalAssets.s_enhancementPropertiesCSV.RowExists(runeItemName) &&
										RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt("starLevel", runeItemName, 0) >= 10)
									{
										string evolveditem = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedString("evolveditem", runeItemName);
										if (evolveditem != null && evolveditem.Length > 0)
										{
											return true;
										}
									}
									
								}
							}
						}
					}
				}
				// Get equippable skill runes
				_root.Vector<RxInventory> playerInventories = new _root.Vector<RxInventory>(0u, false);
				RxInventory playerTab0Inventory = RxInventoryManager.GetLocalPlayerInventory(InventoryTabId.INV_TAB_0_ID);
				RxInventory playerTab1Inventory = RxInventoryManager.GetLocalPlayerInventory(InventoryTabId.INV_TAB_1_ID);
				
				if (playerTab0Inventory != null)
				{
					playerInventories.push(playerTab0Inventory);
				}
				
				if (playerTab1Inventory != null)
				{
					playerInventories.push(playerTab1Inventory);
				}
				
				// look for any item that will fill a rune slot
				foreach (RxInventory runeInventory in playerInventories)
				{
					if (runeInventory != null)
					{			
						_root.Vector<RxItemRecord> skillRunes = runeInventory.GetAllItemsForType("skill_rune"); 
						if (skillRunes != null)
						{
							foreach (RxItemRecord skillRune in skillRunes)
							{
								if (skillRune != null)
								{
									
									string runeItemName = skillRune.GetBaseDefinition();
									string searchSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", runeItemName);
									if (searchSkillName == skillName)
									{
										// this one matches, check to see if it has an evolved rune
										if (RxGlobalAssets.s_enhancementPropertiesCSV.RowExists(runeItemName) &&
											RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt("starLevel", runeItemName, 0) >= 10)
										{
											string evolveditem = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedString("evolveditem", runeItemName);
											if (evolveditem != null && evolveditem.Length > 0)
											{
												return true;
											}
										}
										
										_root.Vector<int> equippableIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord(skillRune, false);
										if (equippableIndices != null && equippableIndices.length == 1)
										{
											if (equipmentInventory != null && equipmentInventory.GetItemAtIndex(equippableIndices[0]) == null) // check to make sure the slot is empty.
											{
												return true;
											}
										}
									}
								}
							}
						}
						
					}
				}
				
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns true at the first active skill in the class tree that is not level-locked and
		/// has a rune that can be crafted, evolved or equipped; with no local player, abilities or
		/// tree it is false.
		/// </summary>
		public static bool GetShowSkillRuneNotification()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				RxAbilitiesForPlayer playerAbilities = RxHeroLocal.GetAbilities();
				if (playerAbilities == null)
					return false;
				
				RxSkillTreeData tree = RxAbilitiesForPlayer.GetSkillTreeForClass(player.GetPlayerClass());
				if (tree == null)
					return false;
					
				_root.Vector<string> skills = tree.GetActiveSkills();
				
				// get a list of unlocked skills
				foreach (string skillName in skills)
				{

					int skillId = SkillNameToId(skillName);
					
					if (playerAbilities.IsSkillLockedDueToLevel(skillId)) 
						continue;
						
					// for each one check to see if they have runes that can be crafted, evolved or equipped
					if (CanCraftAnyRune(skillName) || CanEvolveOrEquipAnyRune(skillName))
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public static int GetSkillIdFromRunes(string skillRunesStr)
		{
			return -1;
		}
	}
}
