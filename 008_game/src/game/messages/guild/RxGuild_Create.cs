/*
 * Carries the fields for creating a guild: name, motto, motd, icon and invite permissions, sent as
 * variable-size message 40862. Helpers size the three strings and the variable-length uint, while
 * the icon counts as one byte because it travels as uint8.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_Create : RxNetMessageBase
	{
		public const int messageId = 40862;
		public const bool fixedSize = false;

		public string name;
		public string motto;
		public string motd;
		public uint icon;
		public uint invitePermissions;

		public RxGuild_Create() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// The final 1 is the single icon byte written by Write_uint8.
			return 0
				+ RxNetMessageBase.GetSize_String(name)
				+ RxNetMessageBase.GetSize_String(motto)
				+ RxNetMessageBase.GetSize_String(motd)
				+ RxNetMessageBase.GetSize_uintv(invitePermissions)
				+ 1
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
			// The order on the wire is motd, name, motto, invitePermissions, icon. FromBinary
			// reads the same sequence, so both must change together.
			RxNetMessageBase.Write_String(__data, motd);
			RxNetMessageBase.Write_String(__data, name);
			RxNetMessageBase.Write_String(__data, motto);
			RxNetMessageBase.Write_uintv(__data, invitePermissions);
			RxNetMessageBase.Write_uint8(__data, icon);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			motd = RxNetMessageBase.Read_String(__data);
			name = RxNetMessageBase.Read_String(__data);
			motto = RxNetMessageBase.Read_String(__data);
			invitePermissions = RxNetMessageBase.Read_uintv(__data);
			icon = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
