/*
 * Asks to open the lockbox with the given id under message id 48390, with a type byte drawn from
 * the TYPE_ constants and a reopen byte. The wire order is id, type, reopen. GetBinarySize counts
 * id's variable length plus 2 for the two single-byte fields.
 */
namespace game.messages.inventory
{
	public class RxInventory_OpenLockboxRequest : engine.network.RxNetMessageBase
	{
		public System.UInt32 reopen = 0;
		public System.UInt32 id = 0;
		public System.UInt32 type = 0;
		public const System.Int32 messageId = 48390;
		public const System.Boolean fixedSize = false;
		/// <summary>
		/// Three type values, 0 to 2, all of which fit the uint8 that carries type.
		/// </summary>
		public const System.UInt32 TYPE_FREE = 0;
		public const System.UInt32 TYPE_STORE = 1;
		public const System.UInt32 TYPE_REWARD = 2;
		
		public RxInventory_OpenLockboxRequest()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_uintv(id) + 2));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_OpenLockboxRequest.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_OpenLockboxRequest.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uintv(__data, this.id);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.type);
			// reopen is written as a full unsigned byte with default 0. The code does not limit it
			// to 0 or 1.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.reopen);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.id = engine.network.RxNetMessageBase.Read_uintv(__data);
			this.type = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.reopen = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
		
		
	}
	
}
