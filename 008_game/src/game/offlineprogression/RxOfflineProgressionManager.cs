/*
 * Keeps the client's copy of offline apprentice quest progress from the server and answers UI
 * queries from it. HandleQuestStateUpdate stores the latest quest-state message, and every query
 * method reads that message's slot list through GetQuestStates. It also fires an
 * "offlineMissionUpdate" event for listeners. A pending apprentice level-up is held until the
 * caller clears it. Quest finish times are each slot's interaction date plus a table duration
 * reduced by a guild skill effect. MakeOneAvailableIfNecessary may change a slot locally and ask
 * the transaction server to do the same.
 */
using System;

using PlayScript;
using PlayScript.Expando;

using _root;

using game;
using game.messages.mission;
using game.mission;
using game.network;
using game.asset;
using game.managers;

using engine.core;
using engine.math;
using engine.resource;
using engine.localization;



using away3d.containers;









using flash.display;
using flash.errors;
using flash.events;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.utils;


namespace game.offlineprogression
{
	public class RxOfflineProgressionManager : EventDispatcher
	{
		/// <summary>
		/// The most recently constructed manager; null until one is built.
		/// </summary>
		private static RxOfflineProgressionManager s_instance;
		public static RxOfflineProgressionManager instance { get { return s_instance; }}
		
		private int m_squireLevel;
		private int m_squireExperience;
		private RxOfflineProgression_QuestState m_questStateMessage;
		private int m_apprenticeLevelUp;
		/// <summary>
		/// The constructor sets this to -1, which GetTimeForNextQuestUpdate treats as no update
		/// yet; each quest-state message replaces it with the server's value.
		/// </summary>
		private double m_questsLastUpdated = Double.NaN;	
		/// <summary>
		/// Local clock time of the last quest-state message, or of construction before any message
		/// arrives.
		/// </summary>
		private double m_lastQuestUpdate = Double.NaN;

		/// <summary>
		/// Tallies that CountQuestsStates refills; they are only current right after that call.
		/// </summary>
		private int m_numCompletedQuests;
		private int m_numAvailableQuests;
		private int m_numInProgressQuests;
		private int m_numUnavailableQuests;

		public RxOfflineProgressionManager()
		{
			s_instance = this;
			m_questsLastUpdated = -1;
			// -1 means no pending apprentice level-up, and GetNewApprenticeLevel returns it
			// unchanged.
			m_apprenticeLevelUp = -1;
			m_lastQuestUpdate = RxDate.Now();
		}
		
		public virtual void HandleQuestStateUpdate(RxOfflineProgression_QuestState msg)
		{
			m_lastQuestUpdate = RxDate.Now();
			m_squireLevel = msg.squireLevel;
			m_squireExperience = msg.squireXP;
            m_questsLastUpdated = msg.questsLastUpdated;
			m_questStateMessage = msg;

			if(hasEventListener("offlineMissionUpdate"))
				dispatchEvent(new RxMissionEvent ("offlineMissionUpdate"));
		}

		public virtual void HandleApprenticeLevelUp(RxOfflineProgression_ApprenticeLevelUp msg)
		{
			// Only the latest level is kept, so a second level-up before ClearApprenticeLevelUp
			// overwrites the first.
			m_apprenticeLevelUp = msg.newLevel;
		}

		public virtual int GetNewApprenticeLevel()
		{
			return m_apprenticeLevelUp;
		}

		public virtual void ClearApprenticeLevelUp()
		{
			m_apprenticeLevelUp = -1;
		}

		public virtual double GetLastQuestUpdateTime() 
		{
			return m_lastQuestUpdate;
		}

		public virtual int GetSquireLevel()
		{
			return m_squireLevel;
		}

		public virtual int GetSquireExperience()
		{
			return m_squireExperience;
		}

		public virtual double GetTimeForNextQuestUpdate()
		{
			double nextUpdateTime = -1;
			// Adds 86,400,000, which is 24 hours if the stamp is in milliseconds, the unit the
			// quest timers below use; the result stays -1 until a server message arrives.
			if(m_questsLastUpdated != -1)
				nextUpdateTime = m_questsLastUpdated + 86400000d;
			return nextUpdateTime;
		}

		public virtual Vector<RxOfflineProgression_SlotState> GetQuestStates()
		{
			// Before any message, callers get a new empty vector. Afterwards they get the stored
			// message's own slot vector, so changing a slot's state changes the cached data.
			if(m_questStateMessage == null)
				return new Vector<RxOfflineProgression_SlotState>();
			else
				return m_questStateMessage.slots;
		}

		private void CountQuestsStates()
		{
			m_numCompletedQuests = 0;
			m_numAvailableQuests = 0;
			m_numUnavailableQuests = 0;
			m_numInProgressQuests = 0;

			Vector<RxOfflineProgression_SlotState> questStates = GetQuestStates();
			// A slot whose state is none of the four counted strings is not counted.
			foreach(RxOfflineProgression_SlotState questState in questStates)
			{
				if(questState.state == "complete")
				{
					m_numCompletedQuests++;
				}
				else if(questState.state == "inprogress")
				{
					m_numInProgressQuests++;
				}
				else if(questState.state == "available")
				{
					m_numAvailableQuests++;
				}
				else if(questState.state == "unavailable")
				{
					m_numUnavailableQuests++;
				}
			}
		}

		public virtual void MakeOneAvailableIfNecessary()
		{
			CountQuestsStates();
			// Runs only when nothing is in progress or available but at least one slot is
			// unavailable; e.g. [complete, unavailable, unavailable] qualifies, and the second
			// slot gets opened.
			if(m_numInProgressQuests == 0 &&
				m_numAvailableQuests == 0 &&
				m_numUnavailableQuests != 0)

			{
				Vector<RxOfflineProgression_SlotState> questStates = GetQuestStates();
				foreach(RxOfflineProgression_SlotState questState in questStates)
				{
					// The first slot that isn't complete is marked available locally before the
					// request is sent, and the return limits this to one slot and one request.
					if(questState.state != "complete")
					{
						questState.state = "available";
						RxOfflineProgression_MakeAvailableRequest makeAvailableRequest = 
									new RxOfflineProgression_MakeAvailableRequest();
						makeAvailableRequest.questId = questState.questId;

						RxTransactionServer.instance.SendMessage(makeAvailableRequest);
						return;
					}
				}
			}
		}

		public virtual bool ShouldShowApprenticeLabel()
		{
			Vector<RxOfflineProgression_SlotState> questStates = GetQuestStates();
			foreach(RxOfflineProgression_SlotState questState in questStates)
			{
				// Returns true at the first in-progress or available slot; with no message there
				// are no slots, so it returns false.
				if(questState.state == "inprogress" || questState.state == "available")
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool IsApprenticeAvailable()
		{
			Vector<RxOfflineProgression_SlotState> questStates = GetQuestStates();
			foreach(RxOfflineProgression_SlotState questState in questStates)
			{
				if(questState.state == "available")
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool IsApprenticeQuestComplete()
		{
			Vector<RxOfflineProgression_SlotState> questStates = GetQuestStates();
   			double now = RxDate.Now();
			foreach(RxOfflineProgression_SlotState questState in questStates)
			{
				// Only in-progress slots can finish, and the method returns true as soon as any
				// one has reached its finish time.
				if(questState.state != "inprogress")
					continue;

				// The table value is in minutes, despite the variable name. It is cut by the guild
				// skill effect and truncated: 60 minutes with effect 0.25 gives 45, and 45 with
				// 0.1 gives 40 (from 40.5).
				int secondsNecessaryForQuest = RxGlobalAssets.s_offlineProgressionCSV.GetMappedInt("durationMinutes", questState.questId);
				secondsNecessaryForQuest = (int)(secondsNecessaryForQuest * (1d - RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(431)));

				// Converts minutes to milliseconds: 45 minutes puts the finish 2,700,000 after the
				// interaction date.
				double finishTime = questState.questInteractionDate + (double)secondsNecessaryForQuest * 1000d * 60d;
				if(now >= finishTime)
				{
					return true;
				}
			}
			return false;		
		}

		public virtual string GetTimeRemainingForOfflineQuest()
		{
			Vector<RxOfflineProgression_SlotState> questStates = GetQuestStates();
			double now = RxDate.Now();
			foreach(RxOfflineProgression_SlotState questState in questStates)
			{
				if(questState.state != "inprogress")
					continue;

				int secondsNecessaryForQuest = RxGlobalAssets.s_offlineProgressionCSV.GetMappedInt("durationMinutes", questState.questId);
				secondsNecessaryForQuest = (int)(secondsNecessaryForQuest * (1d - RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(431)));
				double finishTime = questState.questInteractionDate + (double)secondsNecessaryForQuest * 1000d * 60d;
				// In-progress slots that have already finished are skipped, so the first slot
				// still running decides the result.
				if(now < finishTime)
				{
					// Rounds up to whole seconds, so 1,500 ms left gives 2, and the display never
					// reads 0 while the quest is still running.
					int secondsLeft = (int)_root.Math.ceil((double)(finishTime - now) / 1000d);
					return RxLocalizedDate.SecondsFormattedWithPreset(secondsLeft, 11);
				}
			}
			// Returned when no slot is in progress or every in-progress slot has finished.
			return null;	
		}
	}
}
