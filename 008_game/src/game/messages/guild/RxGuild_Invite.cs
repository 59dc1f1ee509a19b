/*
 * Describes one guild invitation: its own gukey, the guild and player gukeys, a type code and a
 * creation date. RxGuild_InviteInfoResponse uses it as the element type of its invites array.
 * Serialization writes type first and the date last, and FromBinary mirrors that order.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_Invite : RxNetMessageBase
	{
		public const bool fixedSize = false;
		
		
		public string id;
		
		public string guild;
		
		public string player;
		
		public uint type;
		
		public double dateCreated;
		
		
		public RxGuild_Invite ()
		{
			dateCreated = double.NaN;
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// 48 covers the three 16-byte gukeys; type and the date add their variable sizes.
			return GetSize_uintv(type) + GetSize_RxDate(dateCreated, __referenceDate) + 48;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			Write_uintv(__data, type);
			Write_RxGukey(__data, player);
			Write_RxGukey(__data, id);
			Write_RxGukey(__data, this.guild);
			Write_RxDate(__data, dateCreated, __referenceDate);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			type = Read_uintv(__data);
			player = Read_RxGukey(__data);
			id = Read_RxGukey(__data);
			this.guild = Read_RxGukey(__data);
			dateCreated = Read_RxDate(__data, __referenceDate);
		}
	}
}
