/*
 * Wraps an inbox item together with a receiver name for message id 52379. The nested item writes
 * itself into the same buffer ahead of the receiver string, and its own reported size is added to
 * the string's size.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.social
{
	public class RxSocial_SendInboxMessage : RxNetMessageBase
	{
		
		public string receiver = default(string);
		
		public  RxSocial_InboxItem item = new RxSocial_InboxItem();

		public const  int messageId = 52379;

		public const  bool fixedSize = false;

		public RxSocial_SendInboxMessage() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(receiver) + item.GetBinarySize(__referenceDate);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxSocial_SendInboxMessage.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The item goes first on the wire even though receiver is declared first. FromBinary
			// repeats this order, and swapping either side alone would misalign every byte after
			// it.
			item.ToBinary(__data, __referenceDate);
			Write_String(__data, receiver);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			item.FromBinary(__data, __referenceDate);
			receiver = Read_String(__data);
		}
	}

}
