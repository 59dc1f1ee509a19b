/*
 * Sends one guild flag as variable-size message 31666, encoded with the variable-length uint
 * helpers.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_FlagUpdate : RxNetMessageBase
	{
		public const int messageId = 31666;
		public const bool fixedSize = false;

		public uint flag;

		public RxGuild_FlagUpdate() { }

		/// <summary>
		/// RxGuild_FlagChange fixes its body at one uint8. This size instead comes from
		/// GetSize_uintv, so it depends on the value of flag.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_uintv(flag)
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
			RxNetMessageBase.Write_uintv(__data, flag);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			flag = RxNetMessageBase.Read_uintv(__data);
		}
	}
}
