/*
 * Signals a guild join or leave with a single byte, making this a fixed one-byte message.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	/// <summary>
	/// Generated when the player joins or leaves a guild.
	/// </summary>
	public class RxGuild_MembershipChange : RxNetMessageBase
	{
		public const int messageId = 6758;
		public const int binarySize = 1;
		public const bool fixedSize = true;
		
		
		/// <summary>
		/// isJoin travels as one unsigned byte, so any value from 0 to 255 comes back unchanged.
		/// </summary>
		public uint isJoin;
		
		
		public RxGuild_MembershipChange ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Kept equal to binarySize; both must change if the width of isJoin changes.
			return 1;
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
			Write_uint8(__data, isJoin);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			isJoin = Read_uint8(__data);
		}
	}
}
