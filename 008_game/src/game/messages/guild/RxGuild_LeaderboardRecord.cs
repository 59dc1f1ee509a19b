/*
 * Holds one leaderboard row as a fixed 21-byte record: a 16-byte gukey, a one-byte isGuild value
 * and a 4-byte score, in that order both ways.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_LeaderboardRecord : RxNetMessageBase
	{
		public const int binarySize = 21;
		public const bool fixedSize = true;
		
		
		public string guild;
		
		public int isGuild;
		
		public int score;
		
		
		public RxGuild_LeaderboardRecord ()
		{
			// isGuild starts at 1. It is written as a signed byte, so it must fit in -128..127.
			isGuild = 1;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			Write_RxGukey(__data, this.guild);
			Write_int8(__data, isGuild);
			Write_int32(__data, score);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			this.guild = Read_RxGukey(__data);
			isGuild = Read_int8(__data);
			score = Read_int32(__data);
		}
	}
}
