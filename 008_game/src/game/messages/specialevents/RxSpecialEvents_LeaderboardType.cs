/*
 * Names the two leaderboard kinds as uint constants, SOLO = 0 and GUILD = 1. The class carries no
 * data and does no serialization.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvents_LeaderboardType : RxNetMessageBase
	{
		
		public const  uint SOLO = 0;
		
		public const  uint GUILD = 1;

		public RxSpecialEvents_LeaderboardType() : base()
		{
		}
	}

}
