/*
 * Caches the end-of-level data that the transaction server pushes to the client: level scoring
 * results, per-player statistics and per-map mastery scores. ResetAndAddTransactionServerListener
 * clears the cache and subscribes three handlers by message id. When scoring results arrive, the
 * handler stores them and derives per-statistic maximums from whichever statistics update is
 * cached at that moment. It then links each score entry to a party friend, moves the map's mastery
 * score forward and raises an event on the shared static dispatcher. Readers use static getters,
 * and mastery levels are measured against per-map thresholds read from the scoring CSV.
 */
using _root;

using flash.events;
using flash.utils;

using game.actor;
using game.asset;
using game.events;
using game.messages.progression;
using game.messages.statistics;
using game.network;

using engine.core;
using engine.social;

namespace game.scoring {
	
	public class RxSimulationScoreboard {
		
		/// <summary>
		/// Clears results, statistics, friend map, mastery table and the completion flag before
		/// subscribing, so a new session does not read data left from the last one.
		/// </summary>
		public static void ResetAndAddTransactionServerListener() {
			s_levelScoringResults = null;
			s_currentPlayerStats = null;
			s_friendMap = null;
			s_levelMasteryScores = new Object();
			s_levelComplete = false;
			
			RxTransactionServer.instance.AddListener((uint)RxProgression_InitialLevelMasteryStatus.messageId, OnInitialLevelMasteryStatus);
			RxTransactionServer.instance.AddListener((uint)RxStatistics_LevelScoringResults.messageId, OnLevelScoringResults);
			RxTransactionServer.instance.AddListener((uint)RxStatistics_PlayerStatisticsUpdate.messageId, OnPlayerStatsUpdate);
		}
		
		/// <summary>
		/// Fills the mastery table keyed by base map name; a repeated name keeps the last score in
		/// the message.
		/// </summary>
		private static void OnInitialLevelMasteryStatus(RxProgression_InitialLevelMasteryStatus msg) {
			if (msg != null) {
				string debugMsg = "Received Initial Level Mastery Status:\n";
				foreach (RxProgression_LevelMasteryData data in msg.levelMasteryData) {
					s_levelMasteryScores[data.baseMapName] = data.masteryScore;
					debugMsg += "- " + data.baseMapName + ": " + data.masteryScore + "\n";
				}
			}
		}

		/// <summary>
		/// One dispatcher serves every caller of addEventListener and removeEventListener below.
		/// </summary>
		private static flash.events.EventDispatcher s_eventDispatcher = new flash.events.EventDispatcher();

		/// <summary>
		/// Set when results arrive or when OnPlayerJoinedCompletedLevel is called; only the reset
		/// clears it.
		/// </summary>
		private static bool s_levelComplete = false;
		
		private static RxStatistics_LevelScoringResults s_levelScoringResults = null;
		
		/// <summary>
		/// Maps each statistic name to the highest value among the players in the latest results,
		/// as built by ParseMaxStatValues.
		/// </summary>
		static private Object s_maxPlayerStatistics;
		/// <summary>
		/// Keyed by the score entry objects themselves, so lookups must pass the same instance
		/// found in s_levelScoringResults.playerScores.
		/// </summary>
		static private Dictionary s_friendMap;
		/// <summary>
		/// Mastery score the map had before the latest results, returned by
		/// GetPreviousMasteryScore.
		/// </summary>
		static private uint s_prevMasteryScore;
		
		/// <summary>
		/// The results are stored and the level is marked complete first, because
		/// ParseMaxStatValues and CacheFriendInfo both read s_levelScoringResults.
		/// </summary>
		static private void OnLevelScoringResults(RxStatistics_LevelScoringResults msg) {
			s_levelScoringResults = msg;
			s_levelComplete = true;
			
			ParseMaxStatValues();
			CacheFriendInfo();
			
			if (msg != null) {
				// output debug info
				string debugMsg = "Received Level Scoring Results:\n";
				for (int i = 0; i < msg.playerScores.length; ++i) {
					RxStatistics_PlayerLevelScore score = msg.playerScores[i];
					debugMsg += " - Player " +  score.playerIndex;
					
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					debugMsg += (player != null && player.GetPlayerIndex() == score.playerIndex) ? "(me) : " : " :     ";
					
					// Ordinal suffix for the debug log, e.g. 2 gives "2nd" and 4 gives "4th".
					switch (score.place) {
						case 1: {
							debugMsg += "1st";
							break;
						}
						case 2: {
							debugMsg += "2nd";
							break;
						}
						case 3: {
							debugMsg += "3rd";
							break;
						}
						default: {
							debugMsg += score.place + "th";
							break;
						}
					}
					
					debugMsg += ", Total Score: " + score.scores[0] + " (" + score.timePlayedMultiplier + " mult), Gold: " + score.awardedGold + ", XP: " + score.awardedXP + "\n";
				}
				
				// The old score is read before the table is overwritten. For example, a table
				// holding 1200 and a message carrying 1500 log "1200 => 1500", store 1500 and save
				// 1200 as the previous score.
				uint prevMasteryScore = PlayScript.DynamicRuntime.PSConverter.ToUInt((object)s_levelMasteryScores[msg.updatedLevelMastery.baseMapName]);
				debugMsg += "My map mastery score for " + msg.updatedLevelMastery.baseMapName + " " + prevMasteryScore + " => " + msg.updatedLevelMastery.masteryScore + "\n";
				s_levelMasteryScores[msg.updatedLevelMastery.baseMapName] = msg.updatedLevelMastery.masteryScore;
				
				debugMsg += "Received map mastery platinum: " + msg.platinumAwarded + "\n";
				
				RxLog.Debug(debugMsg);
				
				s_prevMasteryScore = prevMasteryScore;
			}
			
			// Dispatches only when someone listens for this event type.
			if (s_eventDispatcher.hasEventListener(RxGameEvent.LEVEL_SCORING_RESULTS_EVENT)) {
				s_eventDispatcher.dispatchEvent(new RxGameEvent(RxGameEvent.LEVEL_SCORING_RESULTS_EVENT));
			}       
		}
		
		/// <summary>
		/// Per-player statistics come from the cached statistics update, not from the results, so
		/// the maximums are only as current as the last update. For example, deaths of 3 and 7 give
		/// 7, and players with no statistics add nothing.
		/// </summary>
		private static void ParseMaxStatValues() {
			if (s_levelScoringResults == null) {
				return;	
			}
			
			s_maxPlayerStatistics = new Object();
			
			foreach (RxStatistics_PlayerLevelScore playerScore in s_levelScoringResults.playerScores) {
				Vector<RxStatistics_Statistic> stats = GetStatisticsForPlayerIndex(playerScore.playerIndex);
				if (stats != null) {
					foreach (RxStatistics_Statistic stat in stats) {
						string statName = stat.name;
						double statValue = stat.value;
						
						// A name already seen with an equal or larger value is kept unchanged.
						if (s_maxPlayerStatistics.hasOwnProperty(statName) && s_maxPlayerStatistics[statName] >= statValue) {
							continue;
						}
						
						s_maxPlayerStatistics[statName] = statValue;
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilt from scratch on each results message, with one entry per score entry.
		/// </summary>
		private static void CacheFriendInfo() {
			s_friendMap = new Dictionary(false);
			foreach (RxStatistics_PlayerLevelScore scoreData in s_levelScoringResults.playerScores) {
				RxFriend friend = RxPartyManager.instance.GetFriendForPlayerIndex(scoreData.playerIndex);
				s_friendMap[scoreData] = friend;
			}
		}
		
		/// <summary>
		/// Returns null until results and the friend map both exist.
		/// </summary>
		public static RxFriend GetFriendForPlayerLevelScore(RxStatistics_PlayerLevelScore scoreData) {
			if (s_levelScoringResults != null && s_friendMap != null) {
				return s_friendMap[scoreData];
			}
			
			return null;
		}
		
		/// <summary>
		/// The stored double is cast to int, so 12.7 becomes 12; unknown names, or no results yet,
		/// give 0.
		/// </summary>
		public static int GetMaxPlayerValueForStatistic(string statName) {
			if (s_maxPlayerStatistics != null && s_maxPlayerStatistics.hasOwnProperty(statName)) {
				return (int)s_maxPlayerStatistics[statName];
			}
			return 0;
		}


		private static RxStatistics_PlayerStatisticsUpdate s_currentPlayerStats = null;

		/// <summary>
		/// Replaces the whole cached update, and the getters below read from it.
		/// </summary>
		private static void OnPlayerStatsUpdate(RxStatistics_PlayerStatisticsUpdate msg) {
			s_currentPlayerStats = msg;
			
			if (s_eventDispatcher.hasEventListener(RxGameEvent.PLAYER_STATS_UPDATED_EVENT)) {
				s_eventDispatcher.dispatchEvent(new RxGameEvent(RxGameEvent.PLAYER_STATS_UPDATED_EVENT));
			}			
		}
		
		/// <summary>
		/// Plain object used as a map from base map name to mastery score.
		/// </summary>
		static private Object s_levelMasteryScores = new Object();
		
		static public uint GetPreviousMasteryScore() {
			return s_prevMasteryScore;
		}
		
		/// <summary>
		/// A map with no entry counts as mastery 0.
		/// </summary>
		static public uint GetMasteryForMap(string mapName) {
			if (!s_levelMasteryScores.hasOwnProperty(mapName)) {
				return 0;
			}
			
			return s_levelMasteryScores[mapName];
		}
		
		/// <summary>
		/// Reads columns masteryScore1 through masteryScore5 from the map's CSV row, giving 0 for a
		/// missing value, and returns them in star order.
		/// </summary>
		static public Vector<uint> GetMasteryRequirementsForMap(string mapName) {
			Vector<uint> masteryRequirements = new Vector<uint>();
			for (int i = 0; i < NUM_MASTERY_STARS; ++i) {
				uint score = RxGlobalAssets.s_levelScoringCSV.GetMappedUInt("masteryScore" + (i + 1), mapName, 0);
				masteryRequirements.push(score);
			}
			
			return masteryRequirements;
		}
		
		public const int NUM_MASTERY_STARS = 5;
		/// <summary>
		/// Counts thresholds from the first one until one exceeds the score. For example,
		/// thresholds 100, 250, 500, 800, 1200 and a score of 600 give 3. A threshold of 0 always
		/// counts as met.
		/// </summary>
		static public int GetMasteryLevel(string mapName) {
			uint masteryScore = GetMasteryForMap(mapName);
			var masteryRequirements = GetMasteryRequirementsForMap(mapName);
			
			int masteryLevel = 0;
			for (int i = 0; i < masteryRequirements.length; ++i) {
				uint requirement = masteryRequirements[i];
				if (requirement > masteryScore) {
					break;
				}
				
				++masteryLevel;
			}
			
			return masteryLevel;
		}

		public static void OnPlayerJoinedCompletedLevel() {
			s_levelComplete = true;
		}

		public static bool IsLevelComplete() {
			return s_levelComplete;
		}

		public static RxStatistics_LevelScoringResults GetLevelScoreResults() {
			return s_levelScoringResults;
		}

		public static RxStatistics_PlayerStatisticsUpdate GetCurrentPlayerStatistics() {
			return s_currentPlayerStats;
		}

		/// <summary>
		/// Returns the match stats or, with lifetimeStat set, the lifetime stats of the first entry
		/// whose index matches. Returns null when no update is cached or the index is absent.
		/// </summary>
		public static Vector<RxStatistics_Statistic> GetStatisticsForPlayerIndex(int playerIndex, bool lifetimeStat=false) {
			if (s_currentPlayerStats == null) {
				return null;
			}
			
			foreach (RxStatistics_PlayerDataResults playerData in s_currentPlayerStats.results) {
				if (playerData.playerIndex == playerIndex) {
					return !lifetimeStat ? playerData.data.stats : playerData.lifetimeData.stats;
				}
			}

			return null;
		}

		/// <summary>
		/// Linear search by exact name; the first match wins.
		/// </summary>
		public static RxStatistics_Statistic GetSpecificStatisticForPlayerIndex(int playerIndex, string statName, bool lifetimeStat = false) {
			if (s_currentPlayerStats == null) {
				return null;
			}
			
			var stats = GetStatisticsForPlayerIndex(playerIndex, lifetimeStat);
			if (stats == null) {
				return null;
			}
			foreach (RxStatistics_Statistic stat in stats) {
				if (stat.name == statName) {
					return stat;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Builds fake results. Slot 0 is the local hero, slot 1 gets index -100 and later slots
		/// get -200. Gold and XP are 100*(partySize-i), so 3 players get 300, 200 and 100, and
		/// places run 3, 2, 1. The first score is score/(i+1). The mastery table gets
		/// masteryStart+score. No event is raised and the friend map is not rebuilt.
		/// </summary>
		static public void DEBUG_CreateLevelScoringResult(string mapName, int partySize, int masteryStart, int score) {
			RxStatistics_LevelScoringResults scoringResults = new RxStatistics_LevelScoringResults();
			scoringResults.platinumAwarded = 1;
			scoringResults.updatedLevelMastery = new RxProgression_LevelMasteryData();
			scoringResults.updatedLevelMastery.baseMapName = mapName;
			scoringResults.updatedLevelMastery.masteryScore = (uint)score;
			
			s_levelMasteryScores[mapName] = masteryStart + score;
			s_prevMasteryScore = (uint)masteryStart;

			scoringResults.playerScores = new Vector<RxStatistics_PlayerLevelScore>();
			for (int i = 0; i < partySize; ++i) {
				RxStatistics_PlayerLevelScore playerScore = new RxStatistics_PlayerLevelScore();
				if (i == 0) {
					playerScore.playerIndex = RxHeroLocal.FindPlayer().GetPlayerIndex();
				}
				else if (i == 1) {
					playerScore.playerIndex = -100;
				}
				else {
					playerScore.playerIndex = -200;
				}
				
				playerScore.awardedGold = (uint)(100*(partySize - i));
				playerScore.awardedXP = (uint)(100*(partySize - i));
				playerScore.timePlayedMultiplier = 1;
				playerScore.scores = new Vector<uint>(new double[] { score/(i + 1), 10000/(i + 1), 10000/(i + 1), 10000/(i + 1), 10000/(i + 1) });
				playerScore.place = (uint)(3 - i);
				
				scoringResults.playerScores.push(playerScore);
			}

			s_levelScoringResults = scoringResults;
			// The maximums come from the cached statistics, so DEBUG_CreatePlayerStats should run
			// first for them to be filled.
			ParseMaxStatValues();
		}

		/// <summary>
		/// Gives each player slot the listed statistic names with random whole values from 0 to 499
		/// in the match stats only. It uses the same index scheme as DEBUG_CreateLevelScoringResult
		/// and raises no event.
		/// </summary>
		static public void DEBUG_CreatePlayerStats(int partySize) {
			Array testStats = new Array(
			new string[] { "timePlayedSec", "deaths", "killsEnemyNPC", "killsChicken", "killsProp", "damageDealt", "damageReceived", "damageSingleHitMax", "crits", "superCrits", "questsCompleted" });

			RxStatistics_PlayerStatisticsUpdate newPlayerStats = new RxStatistics_PlayerStatisticsUpdate();

			for (int i = 0; i < partySize; ++i) {
				RxStatistics_PlayerDataResults playerData = new RxStatistics_PlayerDataResults();
				if (i == 0) {
					playerData.playerIndex = RxHeroLocal.FindPlayer().GetPlayerIndex();
				}
				else if (i == 1) {
					playerData.playerIndex = -100;
				}
				else {
					playerData.playerIndex = -200;
				}
				playerData.data = new RxStatistics_PlayerData();



				foreach (string s in testStats) {
					RxStatistics_Statistic stat = new RxStatistics_Statistic();
					stat.name = s;
					stat.value = (int)(Math.random() * 500);

					playerData.data.stats.push(stat);
				}

				newPlayerStats.results.push(playerData);
			}

			s_currentPlayerStats = newPlayerStats;
		}

		// Event Interface
		public static void addEventListener(string type, System.Delegate listener) {
			// Listeners receive the scoring-results and statistics-updated events raised by the
			// handlers above.
			s_eventDispatcher.addEventListener(type, listener);
		}

		public static void removeEventListener(string type, System.Delegate listener) {
			s_eventDispatcher.removeEventListener(type, listener);
		}
	}
}
