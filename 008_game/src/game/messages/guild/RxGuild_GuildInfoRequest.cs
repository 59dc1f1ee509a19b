/*
 * Requests information about one guild by its gukey, as fixed-size message 46023 with a 16-byte
 * body.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_GuildInfoRequest : RxNetMessageBase
	{
		public const int messageId = 46023;
		public const int binarySize = 16;
		public const bool fixedSize = true;

		public string guildGukey;

		public RxGuild_GuildInfoRequest() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// Always returns 16 without measuring; that is the size counted for one value written
			// by Write_RxGukey. RxGuild_GuildMembersResponse counts the same 16 for its gukey.
			return binarySize;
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
			RxNetMessageBase.Write_RxGukey(__data, guildGukey);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			guildGukey = RxNetMessageBase.Read_RxGukey(__data);
		}
	}
}
