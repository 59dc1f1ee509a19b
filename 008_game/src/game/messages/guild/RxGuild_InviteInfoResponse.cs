/*
 * Returns a batch of guild invite data: invite records, a list of removed gukeys, guild summaries
 * and a type code. The wire order is guilds, removed, type, invites, not the declaration order.
 * FromBinary must follow it exactly because nothing in the stream labels the sections.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_InviteInfoResponse : RxNetMessageBase
	{
		public const int messageId = 49813;
		public const bool fixedSize = false;
		
		
		public Vector<RxGuild_Invite> invites;
		
		public Vector<string> removed;
		
		public Vector<RxGuild_Summary> guilds;
		
		public uint type;
		
		
		public RxGuild_InviteInfoResponse ()
		{
			// All three vectors start empty. The array readers take them as targets to fill, so
			// they must exist before FromBinary.
			invites = new Vector<RxGuild_Invite>(0);
			removed = new Vector<string>(0);
			guilds = new Vector<RxGuild_Summary>(0);
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Size is summed part by part: the type varint, both object arrays, which are sized
			// with their element types, and the removed gukey array.
			return GetSize_uintv(type) + GetSize_object_array(invites, typeof(RxGuild_Invite), __referenceDate) + GetSize_RxGukey_array(removed) + GetSize_object_array(guilds, typeof(RxGuild_Summary), __referenceDate);
		}

		public override int GetId () 
		{
			return messageId;
		}

		public override bool IsFixedSize () 
		{
			return false;
		}

		public override bool IsCompressed () 
		{
			return false;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			Write_object_array(__data, guilds, typeof(RxGuild_Summary), __referenceDate);
			Write_RxGukey_array(__data, removed);
			Write_uintv(__data, type);
			Write_object_array(__data, invites, typeof(RxGuild_Invite), __referenceDate);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			// Read in the same order as ToBinary writes; swapping any two calls would misread
			// every later byte.
			Read_object_array(__data, guilds, typeof(RxGuild_Summary), __referenceDate);
			Read_RxGukey_array(__data, removed);
			type = Read_uintv(__data);
			Read_object_array(__data, invites, typeof(RxGuild_Invite), __referenceDate);
		}
	}
}
