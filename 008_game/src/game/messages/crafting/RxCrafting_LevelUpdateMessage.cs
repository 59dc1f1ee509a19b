/*
 * Message pairing a crafting type name with a level. The body is the string followed by one byte,
 * so GetBinarySize returns the string's encoded size plus 1.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_LevelUpdateMessage : engine.network.RxNetMessageBase
	{
		public string craftingType;

		/// <summary>
		/// Sent as a uint8, so the wire form has room for levels 0 to 255 only.
		/// </summary>
		public uint level;

		public const int messageId = 64379;

		public const bool fixedSize = false;

		public RxCrafting_LevelUpdateMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_String(this.craftingType) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_LevelUpdateMessage.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_LevelUpdateMessage.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_String(__data, this.craftingType);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.level);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.craftingType = engine.network.RxNetMessageBase.Read_String(__data);
			this.level = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
	}
}
