using flash.events;

namespace game.events
{
	/// <summary>
	/// Game state notification with no payload; the type says what happened. RxGameEventDispatcher
	/// sends most of them, the scoreboard the two below.
	/// </summary>
	public class RxGameEvent : Event
	{
		public const string LEVEL_SCORING_RESULTS_EVENT = "levelScoringResults";
		public const string PLAYER_STATS_UPDATED_EVENT = "playerStatsUpdated";

		public RxGameEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}

		public override Event clone()
		{
			return new RxGameEvent(type, bubbles, cancelable);
		}
	}
}
