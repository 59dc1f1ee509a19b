/*
 * Carries one guild member's experience figures with the player and guild gukeys as a fixed
 * 40-byte message. ToBinary and FromBinary walk the fields as playerExperience, guildGukey,
 * playerGukey, memberExperience, which is not the declaration order, so any change to one method
 * has to be made to the other as well.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_GuildMemberXpSync : RxNetMessageBase
	{
		public const int messageId = 63169;
		/// <summary>
		/// 40 is two 4-byte ints plus two 16-byte gukeys.
		/// </summary>
		public const int binarySize = 40;
		public const bool fixedSize = true;
		
		
		public string playerGukey;
		
		public string guildGukey;
		
		public int playerExperience;
		
		public int memberExperience;
		
		
		public RxGuild_GuildMemberXpSync ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			return binarySize;
		}

		public override int GetId () 
		{
			return messageId;
		}

		public override bool IsFixedSize () 
		{
			return true;
		}

		public override bool IsCompressed () 
		{
			return false;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			// The stream holds no field tags, so FromBinary must keep this exact order.
			Write_int32(__data, playerExperience);
			Write_RxGukey(__data, guildGukey);
			Write_RxGukey(__data, playerGukey);
			Write_int32(__data, memberExperience);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			playerExperience = Read_int32(__data);
			guildGukey = Read_RxGukey(__data);
			playerGukey = Read_RxGukey(__data);
			memberExperience = Read_int32(__data);
		}
	}
}
