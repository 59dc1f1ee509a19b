/*
 * Carries a joined-guild count as a fixed two-byte message.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_NumGuildsJoined : RxNetMessageBase
	{
		public const int messageId = 31061;
		public const int binarySize = 2;
		public const bool fixedSize = true;
		
		
		/// <summary>
		/// Sent as an unsigned 16-bit value, so counts from 0 to 65535 fit.
		/// </summary>
		public uint nGuildsJoined;
		
		
		public RxGuild_NumGuildsJoined ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Returns 2, the width of the uint16 written below; keep it equal to binarySize.
			return 2;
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
			Write_uint16(__data, nGuildsJoined);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			nGuildsJoined = Read_uint16(__data);
		}
	}
}
