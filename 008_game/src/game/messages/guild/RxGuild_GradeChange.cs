/*
 * Sends a grade change as variable-size message 37242, carrying one unsigned grade value through
 * the variable-length uint helpers.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_GradeChange : RxNetMessageBase
	{
		public const int messageId = 37242;
		public const bool fixedSize = false;

		/// <summary>
		/// Nothing in this class checks the range of grade before it is written.
		/// </summary>
		public uint grade;

		public RxGuild_GradeChange() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_uintv(grade)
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
			RxNetMessageBase.Write_uintv(__data, grade);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			grade = RxNetMessageBase.Read_uintv(__data);
		}
	}
}
