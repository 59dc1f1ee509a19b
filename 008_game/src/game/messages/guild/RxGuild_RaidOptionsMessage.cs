/*
 * Carries a list of raid descriptions as one object array. Size, writing and reading all delegate
 * to the base object-array helpers, with RxGuild_RaidData as the element type and the same
 * reference date.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;
	using _root;
	using Class = _root.Class;

	public class RxGuild_RaidOptionsMessage : RxNetMessageBase
	{
        /// <summary>
        /// Starts empty, and an empty list still goes through the same array helpers.
        /// </summary>
        public Vector<RxGuild_RaidData> raidOptions = new Vector<RxGuild_RaidData>(0);

        public const int messageId = 57407;

        public const bool fixedSize = false;

		public RxGuild_RaidOptionsMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_object_array(raidOptions, typeof(RxGuild_RaidData), __referenceDate);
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
			Write_object_array(__data, raidOptions, typeof(RxGuild_RaidData), __referenceDate);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			// Reads into the existing raidOptions instance rather than assigning a new one to the
			// field.
			Read_object_array(__data, raidOptions, typeof(RxGuild_RaidData), __referenceDate);
		}
	}
}
