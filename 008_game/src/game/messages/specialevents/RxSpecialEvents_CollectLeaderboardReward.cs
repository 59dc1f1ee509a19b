/*
 * Requests a leaderboard reward by name under message id 15224. The payload is only the
 * leaderboardName string, so sizing, writing and reading each handle that one field.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvents_CollectLeaderboardReward : RxNetMessageBase
	{
		
		public string leaderboardName = default(string);

		public const  int messageId = 15224;

		public const  bool fixedSize = false;

		public RxSpecialEvents_CollectLeaderboardReward() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(leaderboardName);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxSpecialEvents_CollectLeaderboardReward.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, leaderboardName);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Overwrites leaderboardName with the decoded string, and nothing else is read.
			leaderboardName = Read_String(__data);
		}
	}

}
