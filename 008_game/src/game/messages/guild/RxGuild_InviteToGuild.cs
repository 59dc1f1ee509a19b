/*
 * Asks to invite a list of players, given as gukeys, together with an origin code. The origin
 * varint is written before the gukey array and read back in the same order.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_InviteToGuild : RxNetMessageBase
	{
		public const int messageId = 1290;
		public const bool fixedSize = false;
		
		
		public Vector<string> players;
		
		public uint origin;
		
		
		public RxGuild_InviteToGuild ()
		{
			// Created empty so FromBinary's array reader has a vector to fill in place.
			players = new Vector<string>(0);
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Both parts vary: the origin varint plus the gukey array, which grows with each
			// player.
			return GetSize_uintv(origin) + GetSize_RxGukey_array(players);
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
			Write_uintv(__data, origin);
			Write_RxGukey_array(__data, players);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			origin = Read_uintv(__data);
			Read_RxGukey_array(__data, players);
		}
	}
}
