/*
 * Sends a debug request to force activation of the raid named by raidId, as variable-size message
 * 5871. Its body layout, one string, matches RxGuild_ActivateRaidRequest, and the two differ in
 * their message id.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_DEBUG_ForceActivateRaidMessage : RxNetMessageBase
	{
		public const int messageId = 5871;
		public const bool fixedSize = false;

		public string raidId;

		public RxGuild_DEBUG_ForceActivateRaidMessage() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// The size is just the encoded raidId string.
			return 0
				+ RxNetMessageBase.GetSize_String(raidId)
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
			RxNetMessageBase.Write_String(__data, raidId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			raidId = RxNetMessageBase.Read_String(__data);
		}
	}
}
