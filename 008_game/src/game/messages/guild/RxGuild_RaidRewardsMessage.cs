/*
 * Carries the guild's raid rewards as one object array of RxGuild_RaidRewardData. Size, writing
 * and reading pass the same element type and reference date to the base array helpers. FromBinary
 * fills the existing rewards instance instead of replacing it.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;
	using _root;
	using Class = _root.Class;

	public class RxGuild_RaidRewardsMessage : RxNetMessageBase
	{
        /// <summary>
        /// Starts empty, so a new message serializes an empty array.
        /// </summary>
        public Vector<RxGuild_RaidRewardData> rewards = new Vector<RxGuild_RaidRewardData>(0);

        public const int messageId = 41875;

        public const bool fixedSize = false;

		public RxGuild_RaidRewardsMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_object_array(rewards, typeof(RxGuild_RaidRewardData), __referenceDate);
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

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
			Write_object_array(__data, rewards, typeof(RxGuild_RaidRewardData), __referenceDate);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			Read_object_array(__data, rewards, typeof(RxGuild_RaidRewardData), __referenceDate);
		}
	}
}
