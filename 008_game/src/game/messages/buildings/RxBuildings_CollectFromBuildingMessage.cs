/*
 * Message 45520 whose payload is a vector of building instance id strings, so one message can name
 * several buildings.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_CollectFromBuildingMessage : RxNetMessageBase
	{
		public const int messageId = 45520;
		public const bool fixedSize = false;

		/// <summary>
		/// Starts as an empty vector so FromBinary can fill it in place.
		/// </summary>
		public _root.Vector<string> instanceIds = new _root.Vector<string>(0u, false);

		public RxBuildings_CollectFromBuildingMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String_array(instanceIds);
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String_array(__data, instanceIds);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Fills the existing vector rather than replacing it, so instanceIds must be non-null.
			RxNetMessageBase.Read_String_array(__data, instanceIds);
		}
	}
}
