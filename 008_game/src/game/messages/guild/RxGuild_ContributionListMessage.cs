/*
 * Carries a list of RxGuild_ContributionData entries as message 51133. All three serialization
 * methods hand the whole vector and the element type to the object-array helpers of
 * RxNetMessageBase. They also pass the reference date through so each element can encode its
 * dates.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
using _root;
namespace game.messages.guild{
	public class RxGuild_ContributionListMessage : RxNetMessageBase
	{
		public const int messageId = 51133;
		public const bool fixedSize = false;

		/// <summary>
		/// Starts as an empty, non-fixed vector. FromBinary passes this same instance to
		/// Read_object_array and assigns nothing to the field, so the contents after reading come
		/// through that call.
		/// </summary>
		public Vector<RxGuild_ContributionData> contributions = new Vector<RxGuild_ContributionData>(0u, false);

		public RxGuild_ContributionListMessage() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_object_array(contributions, typeof(RxGuild_ContributionData), __referenceDate)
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
			RxNetMessageBase.Write_object_array(__data, contributions, typeof(RxGuild_ContributionData), __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Read_object_array(__data, contributions, typeof(RxGuild_ContributionData), __referenceDate);
		}
	}
}
