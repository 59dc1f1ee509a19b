//
//  RxSocial_InboxItem.cs
//
//  This is a C# implementation of the ActionScript RxSocial_InboxItem class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.social
{
	/**
	 * Metadata describing a single "external inbox item" that the player has received.
	 * 
	 * Each item contains a type-identifier string, which the client can use to customize UI-handling for specific message types,
	 * a creation date, a data string containing formatted data for the message, the gukey of the account that sent the message,
	 * and the itemId of the item in social that contains this item (so the user can delete them from the server when they are
	 * no longer relevant).
	 * 
	 * A list of inbox items is kept by the server in the player's social data object.
	 * A copy of this list is reported as part of the account info update to the client after logging in.
	 * 
	 * In V1 items are not deleted because the game client has no UI for it.
	 * So the server manages the size of the inbox by limiting the total number of inbox items a player can receive.
	 * Later, a UI can be developed to allow the player to handle their inbox on their own.
	 */
	public class RxSocial_InboxItem : engine.network.RxNetMessageBase
	{
		public String type;
		public String itemId;
		public Double creationDate = double.NaN;
		public String sender;
		public String data;
		/// <summary>
		/// persist defaults to 1 and is written as a variable-length uint, so its encoded size
		/// depends on its value.
		/// </summary>
		public UInt32 persist = 1;
		public UInt32 flags;
		public const String TYPE_VOUCHER_ITEM = "voucher";
		/// <summary>
		/// flags is a bit set sent as uint8: FLAG_VIEWED is bit 0 and FLAG_LOCAL is bit 1.
		/// </summary>
		public const UInt32 FLAG_VIEWED = 1;
		public const String TYPE_GUILD_REQUEST = "guildRequest";
		public const String TYPE_MESSAGE = "message";
		public const String TYPE_PET_RAID_RESULTS = "petRaidResults";
		public const UInt32 FLAG_LOCAL = 2;
		public const String TYPE_FRIEND_REQUEST = "friendRequest";
		
		public const bool fixedSize = false;
		
		public RxSocial_InboxItem()
		{
		}
		
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.type);
			__test += GetSize_String(this.itemId);
			__test += GetSize_RxDate(this.creationDate, __referenceDate);
			__test += GetSize_String(this.sender);
			__test += GetSize_String(this.data);
			__test += GetSize_uintv(this.persist);
			// The 1 fixed byte is flags; persist and the date have variable sizes and are counted
			// above.
			__test += 1;
			return __test;
		}
		
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			// The order is flags, persist, date, then the strings data, type, sender and itemId;
			// FromBinary mirrors it exactly.
			Write_uint8(__data, this.flags);
			Write_uintv(__data, this.persist);
			// creationDate is encoded relative to __referenceDate, so the writer and reader must
			// share that reference.
			Write_RxDate(__data, this.creationDate, __referenceDate);
			Write_String(__data, this.data);
			Write_String(__data, this.type);
			Write_String(__data, this.sender);
			Write_String(__data, this.itemId);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.flags = Read_uint8(__data);
			this.persist = Read_uintv(__data);
			this.creationDate = Read_RxDate(__data, __referenceDate);
			this.data = Read_String(__data);
			this.type = Read_String(__data);
			this.sender = Read_String(__data);
			this.itemId = Read_String(__data);
		}
		
	}
}
