/*
 * Tracks PvP match state for the client: the number of ready players, the earliest ready time,
 * energy regeneration timing, the rank and the current quest id. Handler methods take server
 * messages and update this state. Some replies and notices go out through the transaction server
 * or party chat. Listeners receive RxPvPEvent notifications. The constructor makes the newest
 * manager the static instance.
 */
using System;
using engine.core;
using engine.social;
using flash.events;
using _root;
using flash.utils;
using game.actor;
using game.messages.mission;
using game.network;
using engine.math;
using game.messages.quest;
using game.messages;
using game.quest;
using engine.resource;
using game.ui3d.core;
using game.ui3d.pvp;
using game.store;
using game.core;

namespace game.pvp 
{
	public class RxPvPManager : EventDispatcher
	{
		private static RxPvPManager s_instance;
		
		private int m_numPlayersReady;
		
		/// <summary>
		/// -1 means no time has been received; HandleReadyTimeSync keeps the earliest one, and it
		/// is set back to -1 once the match-ready dialog is hidden.
		/// </summary>
		private double m_readyTimeSync = -1;
		
		/// <summary>
		/// The constructor replaces NaN with -1, which GetTimeUntilNextEnergy reads as "no update
		/// received".
		/// </summary>
		private double m_lastEnergyUpdate = double.NaN;
		private double m_energyUpdateInterval = double.NaN;
		
		private string m_curquestId;
		
		private int m_pvpRank;
		
		private Vector<object> m_activityLog;
		
		private bool m_deathMatchRunning;
		
		public static RxPvPManager instance
		{
			get { return s_instance; }
		}
		
		public RxPvPManager ()
		{
			s_instance = this;
			
			m_activityLog = new Vector<object> (0, false);
			
			m_lastEnergyUpdate = -1;
		}

		/// <summary>
		/// Clears only the match-round state; the ready time, rank, energy timing and quest id are
		/// kept.
		/// </summary>
		public virtual void Reset()
		{
			m_numPlayersReady = 0;
			m_activityLog.length = 0;
			m_deathMatchRunning = false;
		}
		
		public virtual void AbandonMatch()
		{
			RxPvP_AbandonMatch msg = new RxPvP_AbandonMatch();
			RxTransactionServer.instance.SendMessage(msg);
		}
		
		public virtual void HandleEnergyRegenUpdate(RxPvP_EnergyRegenUpdate msg)
		{
			m_lastEnergyUpdate = msg.lastRegenTime;
			m_energyUpdateInterval = msg.regenInterval;
		}

		public virtual void HandleRankUpdate(RxPvP_LastPvPRankUpdate msg)
		{
			m_pvpRank = (int)msg.pvpRank;
		}
		
		public virtual int GetPvPRank()
		{
			return m_pvpRank;
		}

		/// <summary>
		/// Treats the interval as minutes and the timestamps as milliseconds, and returns minutes,
		/// or -1 when no update has arrived or energy is already due. For example, a 30-minute
		/// interval is 1,800,000 ms; a 0.2 hero bonus cuts it to 1,440,000. With 440,000 ms
		/// elapsed, 1,000,000 ms remain, which is about 16.7 minutes.
		/// </summary>
		public virtual double GetTimeUntilNextEnergy()
		{
			double timeUntilNextEnergy = -1;
			if (m_lastEnergyUpdate != -1)
			{
			    timeUntilNextEnergy = RxDate.Now (false) - m_lastEnergyUpdate;
			    double intervalInMS = m_energyUpdateInterval * 60 * 1000;
				
				RxHeroLocal hero = RxHeroLocal.FindPlayer ();
				if (hero != null)
				{
					intervalInMS -= intervalInMS * hero.GetStat (RxResourceType.AFFECT_DUEL_ENERGY_REGEN_TIME_BONUS);
				}
				
				timeUntilNextEnergy = intervalInMS - timeUntilNextEnergy;
				if (timeUntilNextEnergy < 0)
				{
					return -1;
				}
				
				timeUntilNextEnergy = timeUntilNextEnergy / 60 / 1000;//returning in minutes
			}
			return timeUntilNextEnergy;
		}
		
		public virtual double GetReadyTimeSync ()
		{
			return m_readyTimeSync;
		}
				
		public virtual void HandleReadyTimeSync (RxPvP_ReadyTimeSync msg)
		{
			if (m_readyTimeSync == -1 || m_readyTimeSync > msg.enterTime)
			{
				m_readyTimeSync = msg.enterTime;
			}
		}

		/// <summary>
		/// Each message counts one ready player. Once the count reaches the party size, or the
		/// message forces it, the ready dialog is hidden and a ready reply is sent, but only if the
		/// dialog exists. Listeners are notified for every message either way.
		/// </summary>
		public virtual void StartMatchReceived(RxPvP_StartMatch msg)
		{
			{
				m_numPlayersReady++;
				if (m_numPlayersReady >= RxPartyManager.instance.GetNumPartyMembers () || msg.force == 1)
				{
					RxPvPMatchReady dialog = Rx3DDialogManager.instance.GetDialogByName ("pvpMatchReady") as RxPvPMatchReady;
					if (dialog != null)
					{
						m_readyTimeSync = -1;
						dialog.Hide (true);
						
						RxPvP_ReadyForMatch msg2 = new RxPvP_ReadyForMatch();
						RxTransactionServer.instance.SendMessage(msg2);
					}
					
					
				}
			}
			
			if (hasEventListener(RxPvPEvent.MATCH_PLAYER_READY))
			{
				dispatchEvent (new RxPvPEvent (RxPvPEvent.MATCH_PLAYER_READY, msg.rumPlayerGukey));
			}
		}
		
		public virtual void SetCurrentQuestId(string questId)
		{
			m_curquestId = questId;
		}

		public virtual string GetCurrentQuestId()
		{
			return m_curquestId;
		}
		
		public virtual void DeathMatchStarted(string questId)
		{
			m_deathMatchRunning = true;
			SetCurrentQuestId(questId);

			if (hasEventListener(RxPvPEvent.MATCH_STARTED))
			{
				dispatchEvent (new RxPvPEvent (RxPvPEvent.MATCH_STARTED, "abc"));
			}
		}

		public virtual bool GetMatchRunning()
		{
			return m_deathMatchRunning;
		}

		/// <summary>
		/// Follows owner links until it reaches a hero, so a kill by an owned actor is credited to
		/// that hero. Only the local hero's death sends "pvp_deathmatch|&lt;killer key&gt;" to the
		/// party chat, and only when both the party room and the killer's friend entry are found.
		/// </summary>
		public virtual void HeroDeathDuringPvP(RxHero dead)
		{
			if(dead != null)
			{
				RxHero killer = null;
				RxFriend friend = null;
				RxActor killedBy = dead.GetKilledBy();
				while(killedBy != null && !(killedBy is RxHero))
				{
					killedBy = killedBy.m_owner;
				}
				if(killedBy != null)
				{
					killer = (killedBy as RxHero);
					if(killer.IsLocalHero())
					{
						friend = RxSocial.instance.GetLocalFriend();
					}
					else
					{
						friend = RxPartyManager.instance.GetFriendForPlayerIndex(killer.GetPlayerIndex(), false);
					}
				}
				
				if(friend == null)
				{
					RxLog.Warning("KilledByFriend is null", new _root.Object("killer", killer, "killedBy", killedBy));
				}
				
				if(dead.IsLocalHero())
				{
					RxFriend localFriend = RxSocial.instance.GetLocalFriend();
					
					string partyGroupKey = RxChatManager.instance.GetGukeyFromRoomId(RxChatManager.ROOM_ID_PARTY);
					if(partyGroupKey != null && friend != null)
					{
						string chatMsg = "pvp_deathmatch" + "|" + friend.GetRumKey();
						RxChatManager.instance.SendMessageToConversation(partyGroupKey, chatMsg);
					}
				}
				else
				{
					RxFriend localFriend = RxPartyManager.instance.GetFriendForPlayerIndex(dead.GetPlayerIndex(), false);
				}
			}	
		}
	}
}
