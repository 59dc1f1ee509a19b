/*
 * Reports a failed guild invite as a list of gukeys, a code for what kind of id they are, and an
 * error code. Fields go on the wire as ids, idType, error, and FromBinary reads them back in that
 * order.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_InviteError : RxNetMessageBase
	{
		public const int messageId = 26731;
		public const bool fixedSize = false;
		
		
		public Vector<string> ids;
		
		public uint idType;
		
		public uint error;
		
		
		public RxGuild_InviteError ()
		{
			// Read_RxGukey_array fills the vector passed to it rather than returning a new one, so
			// the vector must exist before FromBinary runs.
			ids = new Vector<string>(0);
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// Every part varies in size: two varints plus the gukey array.
			return GetSize_uintv(idType) + GetSize_RxGukey_array(ids) + GetSize_uintv(error);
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
			Write_RxGukey_array(__data, ids);
			Write_uintv(__data, idType);
			Write_uintv(__data, error);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			Read_RxGukey_array(__data, ids);
			idType = Read_uintv(__data);
			error = Read_uintv(__data);
		}
	}
}
