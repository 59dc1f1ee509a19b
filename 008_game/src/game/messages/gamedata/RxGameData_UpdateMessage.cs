/*
 * Carries three strings, nameSpace, name and data, as a variable-size, uncompressed network
 * message with id 51740. GetBinarySize adds up the per-string sizes from RxNetMessageBase, and
 * ToBinary and FromBinary walk the fields in one shared order.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.gamedata{
	public class RxGameData_UpdateMessage : RxNetMessageBase
	{
		public const int messageId = 51740;
		public const bool fixedSize = false;

		public string nameSpace;
		public string name;
		public string data;

		public RxGameData_UpdateMessage() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_String(nameSpace)
				+ RxNetMessageBase.GetSize_String(name)
				+ RxNetMessageBase.GetSize_String(data)
				;
		}

		public override int GetId()
		{
			return (int)messageId;
		}

		public override bool IsFixedSize()
		{
			return (bool)fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The wire order is nameSpace, data, name, which differs from the declaration order.
			// FromBinary reads in the same order, so changing one side alone would swap name and
			// data.
			RxNetMessageBase.Write_String(__data, nameSpace);
			RxNetMessageBase.Write_String(__data, data);
			RxNetMessageBase.Write_String(__data, name);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			nameSpace = RxNetMessageBase.Read_String(__data);
			data = RxNetMessageBase.Read_String(__data);
			name = RxNetMessageBase.Read_String(__data);
		}
	}
}
