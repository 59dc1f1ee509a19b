/*
 * Requests activation of a raid by its string id as message 26663. The message is variable-size
 * because the string length sets its byte count, and the single field goes through the shared
 * string helpers in both directions.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_ActivateRaidRequest : RxNetMessageBase
	{
		public const int messageId = 26663;
		public const bool fixedSize = false;

		public string raidId;

		public RxGuild_ActivateRaidRequest() { }

		/// <summary>
		/// The size equals GetSize_String(raidId) alone, with nothing else counted here.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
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
