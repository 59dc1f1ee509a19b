/*
 * Carries the result of a crafting request as a message: the echoed recipe id and operation, the
 * craft type and its parameter, failure bit flags, and an updated item description with its slot
 * index. GetBinarySize, ToBinary and FromBinary all cover the same seven fields. ToBinary and
 * FromBinary must keep an identical field order, because nothing on the wire marks where one field
 * ends and the next begins. The reader therefore has to consume exactly the bytes the writer
 * produced.
 */
using PlayScript;
using System;

namespace game.messages.crafting
{
	public class RxCrafting_CraftRecipeResponse : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// CraftRecipeResponse.failureFlags Flags
		/// </summary>
		public const uint FLAG_NO_AVAILABLE_ESCROW_SLOT = 1024u;

		/// <summary>
		/// The TYPE_ values 1, 2, 4, 8 and 16 are each a distinct single bit, like the FLAG_
		/// values.
		/// </summary>
		public const uint TYPE_FUSION_MEGA = 4u;

		public const uint FLAG_OTHER_ERROR = 32768u;

		public const uint FLAG_TRANSACTION_FAILED = 2048u;

		public const uint FLAG_INSUFFICIENT_CURRENCY = 512u;

		public const uint FLAG_BUYOUT_NOT_AVAILABLE = 4096u;

		public const uint FLAG_INVALID_INPUT_ITEM_4 = 64u;

		public const uint TYPE_FUSION_GREAT = 2u;

		public const uint TYPE_RESOCKET = 16u;

		public const uint FLAG_INSUFFICIENT_INVENTORY_SPACE = 8192u;

		public const uint FLAG_INVALID_INPUT_ITEM_3 = 32u;

		public const uint FLAG_INVALID_INPUT_ITEM_2 = 16u;

		public const uint FLAG_INVALID_INPUT_ITEM_1 = 8u;

		public const uint TYPE_EVOLUTION = 8u;

		public const uint FLAG_INVALID_INPUT_ITEM_6 = 256u;

		public const uint FLAG_INVALID_INPUT_ITEM_5 = 128u;

		public const uint FLAG_BUSY = 1u;

		public const uint FLAG_INVALID_RECIPE = 2u;

		public const uint FLAG_INELIGIBLE_CRAFTING_LEVEL = 4u;

		public const uint TYPE_FUSION_NORMAL = 1u;

		/// <summary>
		/// Holds a combination of FLAG_ bits and is sent as a uint16. Every FLAG_ value, from 1 up
		/// to 32768, is one bit within those 16 bits, so a single response can report several
		/// failures at once; for example, FLAG_INVALID_RECIPE 2 | FLAG_INSUFFICIENT_CURRENCY 512 =
		/// 514.
		/// </summary>
		public uint failureFlags;

		public uint requestedOperation;

		/// <summary>
		/// Created up front because FromBinary reads into this existing object rather than
		/// assigning a new one.
		/// </summary>
		public game.messages.inventory.RxInventory_ItemDescription updatedItemDesc = new game.messages.inventory.RxInventory_ItemDescription();

		public int requestedRecipeId;

		public uint craftType;

		public int craftTypeParam;

		public uint updatedItemSlotIndex;

		public const int messageId = 30449;

		public const bool fixedSize = false;

		public RxCrafting_CraftRecipeResponse()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The fixed 14 bytes are the six scalar fields: int32 4 + uint8 1 + int32 4 + uint16 2
			// + uint16 2 + uint8 1. Only the nested item description varies in size.
			return this.updatedItemDesc.GetBinarySize(__referenceDate) + 14;
		}

		public override int GetId()
		{
			return RxCrafting_CraftRecipeResponse.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_CraftRecipeResponse.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_int32(__data, this.requestedRecipeId);
			// requestedOperation and updatedItemSlotIndex go out as single bytes, so the wire form
			// has room for 0 to 255 only, even though the fields are uint.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.requestedOperation);
			engine.network.RxNetMessageBase.Write_int32(__data, this.craftTypeParam);
			engine.network.RxNetMessageBase.Write_uint16(__data, this.craftType);
			engine.network.RxNetMessageBase.Write_uint16(__data, this.failureFlags);
			// The item description sits between failureFlags and the slot index. Its own
			// FromBinary must consume exactly the bytes its ToBinary wrote, or the final byte is
			// read from the wrong place.
			this.updatedItemDesc.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.updatedItemSlotIndex);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.requestedRecipeId = engine.network.RxNetMessageBase.Read_int32(__data);
			this.requestedOperation = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.craftTypeParam = engine.network.RxNetMessageBase.Read_int32(__data);
			this.craftType = engine.network.RxNetMessageBase.Read_uint16(__data);
			this.failureFlags = engine.network.RxNetMessageBase.Read_uint16(__data);
			this.updatedItemDesc.FromBinary(__data, __referenceDate);
			this.updatedItemSlotIndex = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
	}
}
