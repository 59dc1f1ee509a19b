/*
 * Requests an action on one guild member. It writes an action code as a varint and then the
 * member's player gukey, and reads them back in the same order.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_MemberAction : RxNetMessageBase
	{
		public const int messageId = 26116;
		public const bool fixedSize = false;
		
		
		public string player;
		
		public uint action;
		
		
		public RxGuild_MemberAction ()
		{
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// 16 is the gukey; the varint of action makes up the rest.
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
			Write_uintv(__data, action);
			Write_RxGukey(__data, player);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			action = Read_uintv(__data);
			player = Read_RxGukey(__data);
		}
	}
}
