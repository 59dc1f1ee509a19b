/*
 * Holds one player's stats data, plus a single static request throttle shared by every entry.
 */
using _root;
using engine.social;
using game.messages.playerStats;

namespace _AS3_RxPlayerStatsManager_372
{
	public class PlayerStatsEntry : Object
	{
		public RxPlayerStats_Data data;
		public static readonly RxRequestThrottle updateThrottle = new RxRequestThrottle(5000, null);
	}
}
