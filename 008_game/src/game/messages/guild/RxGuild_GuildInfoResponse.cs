/*
 * Returns one guild's summary as message 50647. It delegates sizing, writing and reading to an
 * embedded RxGuild_Summary.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_GuildInfoResponse : RxNetMessageBase
	{
		public const int messageId = 50647;
		public const bool fixedSize = false;

		/// <summary>
		/// Created together with the message so FromBinary can read into it directly. The reference
		/// date passes through unchanged to the summary.
		/// </summary>
		public RxGuild_Summary guild = new RxGuild_Summary();

		public RxGuild_GuildInfoResponse() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ guild.GetBinarySize(__referenceDate)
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
			guild.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			guild.FromBinary(__data, __referenceDate);
		}
	}
}
