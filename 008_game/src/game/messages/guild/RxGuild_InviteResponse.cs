/*
 * Answers a single invite, identified by its gukey, with an action code.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_InviteResponse : RxNetMessageBase
	{
		public const int messageId = 1559;
		public const bool fixedSize = false;
		
		
		public string id;
		
		public uint action;
		
		
		public RxGuild_InviteResponse ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// 16 is the invite gukey; the rest is the varint size of action.
			return GetSize_uintv(action) + 16;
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
			// The action varint goes before the gukey, and FromBinary reads them in the same
			// order.
			Write_uintv(__data, action);
			Write_RxGukey(__data, id);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			action = Read_uintv(__data);
			id = Read_RxGukey(__data);
		}
	}
}
