/*
 * Holds one player-stats data record. All entries share a single static request throttle
 * constructed with 5000.
 */
namespace _AS3_RxPlayerStatsManager_366
{
	public class PlayerStatsEntry : _root.Object
	{
		public    PlayerStatsEntry()
		{
		}

		public game.messages.playerStats.RxPlayerStats_Data data;
		public static readonly engine.social.RxRequestThrottle updateThrottle = new engine.social.RxRequestThrottle(5000);
	}
}
