/*
 * Returns a guild's gukey together with its members as variable-size message 39816. The gukey goes
 * first and the RxGuild_Member array second, in both ToBinary and FromBinary. The size adds the
 * array's helper-computed size to a fixed 16 bytes for the gukey.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
using _root;
namespace game.messages.guild{
	public class RxGuild_GuildMembersResponse : RxNetMessageBase
	{
		public const int messageId = 39816;
		public const bool fixedSize = false;

		public string guildGukey;
		/// <summary>
		/// Starts empty. FromBinary passes this same instance to Read_object_array and assigns
		/// nothing to the field.
		/// </summary>
		public Vector<RxGuild_Member> members = new Vector<RxGuild_Member>(0u, false);

		public RxGuild_GuildMembersResponse() { }

		public override int GetBinarySize(double __referenceDate)
		{
			return 0
				+ RxNetMessageBase.GetSize_object_array(members, typeof(RxGuild_Member), __referenceDate)
				+ 16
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
			RxNetMessageBase.Write_RxGukey(__data, guildGukey);
			RxNetMessageBase.Write_object_array(__data, members, typeof(RxGuild_Member), __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			guildGukey = RxNetMessageBase.Read_RxGukey(__data);
			RxNetMessageBase.Read_object_array(__data, members, typeof(RxGuild_Member), __referenceDate);
		}
	}
}
