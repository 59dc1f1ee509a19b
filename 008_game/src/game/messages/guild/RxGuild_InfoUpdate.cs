/*
 * Sends one guild attribute change as a variable-length pair: a numeric field selector and a
 * string value, written and read in that order.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_InfoUpdate : RxNetMessageBase
	{
		public const int messageId = 5960;
		public const bool fixedSize = false;
		
		
		public uint @field;
		
		public string value;
		
		
		public RxGuild_InfoUpdate ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Both parts vary in length, so the total is the varint size of field plus the encoded
			// size of value.
			return GetSize_uintv(field) + GetSize_String(value);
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
			Write_uintv(__data, field);
			Write_String(__data, value);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			field = Read_uintv(__data);
			value = Read_String(__data);
		}
	}
}
