/*
 * Sends two strings, nameSpace and name, as message 37943. Its size is the sum of the two string
 * sizes, so it reports a variable size.
 */
using flash.utils;
using engine.network;

namespace game.messages.gamedata
{
	public class RxGameData_RequestMessage : RxNetMessageBase
	{
		public string nameSpace;
		public string name;
		public const int messageId = 37943;
		public const bool fixedSize = false;

		public RxGameData_RequestMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(nameSpace) + GetSize_String(name);
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return false;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// Writes name before nameSpace. FromBinary reads in that same order, so changing only one
		/// side would swap the two values when they are received.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, name);
			Write_String(__data, nameSpace);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			name = Read_String(__data);
			nameSpace = Read_String(__data);
		}
	}
}
