/*
 * Answers a preview request by echoing the requested name and then a full item description: a
 * string followed by the nested description's own bytes. The description object is created with
 * the message, and FromBinary decodes into that same instance rather than replacing it.
 */
namespace game.messages.inventory
{
	public class RxInventory_ItemPreviewResponse : engine.network.RxNetMessageBase
	{
		public string requestedName = null;
		public RxInventory_ItemDescription desc = new RxInventory_ItemDescription();
		public const System.Int32 messageId = 26894;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_ItemPreviewResponse()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The size adds the string's length to whatever the nested description reports for the
			// same reference date, so it follows any change to that type.
			return ((engine.network.RxNetMessageBase.GetSize_String(requestedName) + desc.GetBinarySize((__referenceDate))));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_ItemPreviewResponse.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_ItemPreviewResponse.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_String(__data, this.requestedName);
			// The nested object is written after the string and read after it in FromBinary, with
			// the reference date passed through unchanged.
			this.desc.ToBinary(__data, __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.requestedName = engine.network.RxNetMessageBase.Read_String(__data);
			this.desc.FromBinary(__data, __referenceDate);
		}
		
		
	}
	
}
