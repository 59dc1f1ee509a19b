/*
 * Returns a guild's member list together with removed entries, a type code, the guild's experience
 * and its leaderboard score. The wire order is members, guildXp, removed, type, leaderboardScore.
 * FromBinary must read in that same order, because nothing in the stream marks where one section
 * ends.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_MembersResponse : RxNetMessageBase
	{
		public const int messageId = 62791;
		public const bool fixedSize = false;
		
		
		public Vector<RxGuild_Member> members;
		
		public Vector<string> removed;
		
		public uint type;
		
		public int guildXp;
		
		public int leaderboardScore;
		
		
		public RxGuild_MembersResponse ()
		{
			members = new Vector<RxGuild_Member>(0);
			// removed is serialized with the plain string array helpers, not the gukey helpers.
			// GetBinarySize must therefore size it with GetSize_String_array, as it does.
			removed = new Vector<string>(0);
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// 8 covers the two 4-byte ints, guildXp and leaderboardScore; the member array,
			// removed strings and type vary.
			return GetSize_uintv(type) + GetSize_object_array(members, typeof(RxGuild_Member), __referenceDate) + GetSize_String_array(removed) + 8;
		}

		public override int GetId () 
		{
			return messageId;
		}

		public override bool IsFixedSize () 
		{
			return false;
		}

		public override bool IsCompressed () 
		{
			return false;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			Write_object_array(__data, members, typeof(RxGuild_Member), __referenceDate);
			Write_int32(__data, guildXp);
			Write_String_array(__data, this.removed);
			Write_uintv(__data, type);
			Write_int32(__data, leaderboardScore);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			Read_object_array(__data, members, typeof(RxGuild_Member), __referenceDate);
			guildXp = Read_int32(__data);
			Read_String_array(__data, removed);
			type = Read_uintv(__data);
			leaderboardScore = Read_int32(__data);
		}
	}
}
