/*
 * Groups three string constants on a message class that overrides none of the size, id or
 * serialization methods.
 */
using flash.utils;
using engine.network;

namespace game.messages.gamedata
{
	public class RxGameData_NameSpace : RxNetMessageBase
	{
		public const string QUEST = "quest";
		public const string MISSION = "mission";
		public const string MISSION_SCHEDULE = "missionschedule";

		public RxGameData_NameSpace()
		{
		}
	}
}
