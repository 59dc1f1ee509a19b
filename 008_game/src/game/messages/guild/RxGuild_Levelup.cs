/*
 * Announces a guild level as a fixed one-byte message.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_Levelup : RxNetMessageBase
	{
		public const int messageId = 38975;
		public const int binarySize = 1;
		public const bool fixedSize = true;
		
		
		/// <summary>
		/// Sent as a single unsigned byte, so only levels 0 through 255 fit.
		/// </summary>
		public uint level;
		
		
		public RxGuild_Levelup ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Returns 1 directly to match binarySize; keep the two equal if the field's width
			// changes.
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
			Write_uint8(__data, level);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			level = Read_uint8(__data);
		}
	}
}
