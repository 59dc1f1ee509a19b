/*
 * Describes one guild member's scores, experience values, grade and player gukey, and serves as
 * the element type of RxGuild_MembersResponse.members. Fields are written as score,
 * leaderboardScore, skillXp, xp, grade, player, and FromBinary reads them in the same order.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_Member : RxNetMessageBase
	{
		public const bool fixedSize = false;
		
		
		public string player;
		
		public int score;
		
		public int xp;
		
		public int leaderboardScore;
		
		public uint grade;
		
		public int skillXp;
		
		
		public RxGuild_Member ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// 32 is four 4-byte ints plus the 16-byte gukey; grade adds its varint length.
			return GetSize_uintv(grade) + 32;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			Write_int32(__data, score);
			Write_int32(__data, leaderboardScore);
			Write_int32(__data, skillXp);
			Write_int32(__data, xp);
			Write_uintv(__data, grade);
			Write_RxGukey(__data, player);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			score = Read_int32(__data);
			leaderboardScore = Read_int32(__data);
			skillXp = Read_int32(__data);
			xp = Read_int32(__data);
			grade = Read_uintv(__data);
			player = Read_RxGukey(__data);
		}
	}
}
