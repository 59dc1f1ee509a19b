/*
 * A Flash event that carries a player's rank and score on a given leaderboard id. The constructor
 * stores these values, and the getters return them unchanged.
 */
using flash.events;
using _global = PlayScript;
using _root;
namespace engine.social{
	public class RxLeaderboardEvent:Event {
		private int m_rank;

		private int m_score;

		private string m_leaderboardId;

		/// <summary>
		/// The default event type is the same string as ON_PLAYERLEADERBOARD_RANK.
		/// </summary>
		public const string ON_PLAYERLEADERBOARD_RANK = "onPlayerLeaderboardRank";public RxLeaderboardEvent(int rank, int score, string leaderboardId, string type = "onPlayerLeaderboardRank", bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable) {
			m_rank = rank;
			m_score = score;
			m_leaderboardId = leaderboardId;
		}
		public virtual int GetRank() {
			return this.m_rank;
		}

		public virtual int GetScore() {
			return this.m_score;
		}

		public virtual string GetLeaderboardId() {
			return this.m_leaderboardId;
		}
	}
}
