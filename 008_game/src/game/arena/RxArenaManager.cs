
/*
 * Singleton cache of arena data pushed by the server: energy regen timing, crowns, last arena
 * rank, leaderboard ranks and scores keyed by id, and the earliest ready time. The Handle methods
 * write these fields and the Get methods read them back. NewArenaPrep resets the ready counter and
 * ready time before a match. StartMatchReceived counts down the start messages and then hides the
 * ready dialog and sends ReadyForMatch. Each constructed instance overwrites the static instance.
 */
using flash.events;
using flash.utils;
using PlayScript;



using engine.core;
using game.managers;
using game.network;
using game.messages.mission;
using game.ui3d.arena;
using game.ui3d.core;
using game.store;

namespace game.arena
{
	public class RxArenaManager : EventDispatcher
	{
		public static RxArenaManager instance{get{return s_instance;}}

		public RxArenaManager()
		{
			s_instance = this;
			// These -1 sentinels replace the NaN field initializers. m_readyTimeSync stays NaN
			// until NewArenaPrep runs.
			m_lastEnergyUpdate = -1;
			m_arenaLeaderboardRank = -1;
		}
		
		public virtual int GetNumberOfCrowns()
		{
			return this.m_numberOfCrowns;
		}
		
		public virtual double GetLastEnergyUpdate()
		{
			return this.m_lastEnergyUpdate;
		}
		
		public virtual int GetArenaRank()
		{
			return this.m_arenaRank;
		}
		
		public virtual double GetReadyTimeSync()
		{
			return this.m_readyTimeSync;
		}
		
		public virtual void ClearLeaderboardRanks()
		{
			this.m_leaderboardRanks = new flash.utils.Dictionary();
			this.m_leaderboardScores = new flash.utils.Dictionary();
		}
		
		public virtual void SetArenaLeaderboardRank(string leaderboardId, int rank, int score)
		{
			// The weekly arena-sum board is also copied into its own field, which
			// GetArenaLeaderboardRank returns.
			if(leaderboardId == "weeklyPlayerArenaSum")
			{
				this.m_arenaLeaderboardRank = rank;
			}
			this.m_leaderboardRanks[leaderboardId] = rank;
			this.m_leaderboardScores[leaderboardId] = score;
		}
		
		public virtual int GetArenaLeaderboardRank()
		{
			return this.m_arenaLeaderboardRank;
		}
		
		public virtual int GetLeaderboardRank(string leaderboardId)
		{
			if(RxLaunchParameters.GetBoolean("fakeLeaderboards"))
			{
				return 473;
			}
			
			// An id that was never set reads back as null and is reported as -1.
			if(null==this.m_leaderboardRanks[leaderboardId])
			{
				return -1;
			}
			return (int)(this.m_leaderboardRanks[leaderboardId]);
		}

		public virtual int GetLeaderboardScore(string leaderboardId)
		{
			if(null==this.m_leaderboardScores[leaderboardId])
			{
				return -1;
			}
			return (int)(this.m_leaderboardScores[leaderboardId]);
		}
		
		public virtual void HandleReadyTimeSync(RxArena_ReadyTimeSync msg)
		{
			// Only the earliest enterTime is kept: 5000, then 4800, then 4900 leaves 4800.
			// Comparisons with NaN are false, so no time is stored until NewArenaPrep sets -1.
			if(this.m_readyTimeSync == -1 || this.m_readyTimeSync > msg.enterTime)
			{
				this.m_readyTimeSync = msg.enterTime;
			}
		}
		
		public virtual double GetTimeUntilNextEnergy()
		{
			double timeSinceLastUpdate = RxDate.Now() - this.m_lastEnergyUpdate;
			// Despite its name, this value is the interval in milliseconds. The guild skill effect
			// then shortens it by a fraction.
			double updateIntervalMinutes = this.m_energyUpdateInterval * 60 * 1000;
			updateIntervalMinutes -= updateIntervalMinutes*RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(412);
			// Worked example: a 10-minute interval is 600000 ms. An effect of 0.1 cuts it to
			// 540000. With 240000 ms elapsed, 300000 ms remain, which is returned as 5 minutes. An
			// overdue regen returns -1.
			timeSinceLastUpdate = updateIntervalMinutes - timeSinceLastUpdate;
			
			if(timeSinceLastUpdate < 0)
			{
				return -1;
			}
 			timeSinceLastUpdate = (timeSinceLastUpdate/60)/1000;
			return timeSinceLastUpdate;
		}
		
		public virtual void HandleEnergyRegenUpdate(RxArena_EnergyRegenUpdate msg)
		{
			this.m_lastEnergyUpdate = msg.lastRegenTime;
			this.m_energyUpdateInterval = msg.regenInterval;
		}
		
		public virtual void HandleCrownUpdate(RxArena_CrownUpdate msg)
		{
			this.m_numberOfCrowns = (int)msg.numberOfCrowns;
		}
		
		public virtual void HandleArenaRankUpdate(RxArena_LastArenaRankUpdate msg)
		{
			this.m_arenaRank = (int)msg.arenaRank;
		}
		
		public virtual void NewArenaPrep()
		{
			// Two StartMatch messages are needed before the ready request goes out, unless one
			// arrives with force set to 1.
			this.m_allPlayersReady = 2;
			this.m_readyTimeSync = -1;
		}
		
		public virtual void StartMatchReceived(RxArena_StartMatch msg)
		{
			this.m_allPlayersReady--;
			
			if(this.m_allPlayersReady <= 0 || msg.force == 1)
			{
				RxArena_ReadyForMatch tRequest = new RxArena_ReadyForMatch();
				
				RxArenaMatchReady matchMsg = Rx3DDialogManager.instance.GetDialogByName("arenaMatchReady") as RxArenaMatchReady;
				// The ready request is sent only when the dialog is found.
				if(null!=matchMsg)
				{
					matchMsg.Hide(true);
					RxTransactionServer.instance.SendMessage(tRequest);
				}
			}
		}
		
		// stuff from server
		private double m_lastEnergyUpdate = double.NaN;
		private double m_energyUpdateInterval = double.NaN;
		private double m_readyTimeSync = double.NaN;
		
		private Dictionary m_leaderboardRanks = new Dictionary();
		private Dictionary m_leaderboardScores = new Dictionary();
		
		private int m_numberOfCrowns;
		private int m_arenaRank;
		private int m_arenaLeaderboardRank;
		
		private int m_allPlayersReady = 2;
		
		private static RxArenaManager s_instance;
	}
}
