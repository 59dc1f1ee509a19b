/*
 * Builds a crafting request from an operation code, embedded telemetry, a recipe id, a
 * purchased-slot count and seven variable-length lists of item keys. GetBinarySize adds the lists'
 * sizes, the telemetry's own size and 4 fixed bytes. ToBinary and FromBinary walk the fields in
 * one fixed order, which takes the numbered lists out of sequence.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.crafting
{
	public class RxCrafting_CraftRecipeRequest : RxNetMessageBase
	{
		/// <summary>
		/// The operation codes run from 0 to 3 and are sent in the one-byte operation field.
		/// </summary>
		public const uint OP_BUYOUT_RECIPE = 1;
		public const uint OP_INSTANT_FUSE_RECIPE = 3;
		public const uint OP_CRAFT_RECIPE = 0;
		
		public const uint RECIPE_DEFAULT_ID = 99;
		public const uint OP_PARTIAL_BUYOUT_RECIPE = 2;
		
		public const int messageId = 60634;

		public uint operation;
		/// <summary>
		/// Created up front because both serialization methods and GetBinarySize call into it with
		/// no null check.
		/// </summary>
		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
		/// <summary>
		/// The lists start empty, and Read_uintv_array fills the existing vector rather than
		/// returning a new one, so none of them may be null.
		/// </summary>
		public Vector<uint> templateItemGukeys = new Vector<uint>(0, false);
		public Vector<uint> inputItemGukeys5 = new Vector<uint>(0, false);
		public uint recipeId;
		public Vector<uint> inputItemGukeys3 = new Vector<uint>(0, false);
		public Vector<uint> inputItemGukeys4 = new Vector<uint>(0, false);
		public Vector<uint> inputItemGukeys6 = new Vector<uint>(0, false);
		public Vector<uint> inputItemGukeys1 = new Vector<uint>(0, false);
		public uint purchasedSlots;
		public Vector<uint> inputItemGukeys2 = new Vector<uint>(0, false);

		public const bool fixedSize = false;

		public RxCrafting_CraftRecipeRequest()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// 4 = 1 (operation) + 2 (recipeId) + 1 (purchasedSlots); the telemetry and the lists
			// are variable and are measured separately.
			return GetSize_uintv_array(templateItemGukeys) + GetSize_uintv_array(inputItemGukeys1) + GetSize_uintv_array(inputItemGukeys2) + GetSize_uintv_array(inputItemGukeys3) + GetSize_uintv_array(inputItemGukeys4) + GetSize_uintv_array(inputItemGukeys5) + GetSize_uintv_array(inputItemGukeys6) + telemetryInfo.GetBinarySize(__referenceDate) + 4;
		}

		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return false;
		}

		override public bool IsCompressed()
		{
			return false;
		}

		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_uint8(__data, operation);
			// The telemetry is nested inline right after the operation byte, so its own layout
			// shifts every later field.
			telemetryInfo.ToBinary(__data, __referenceDate);
			Write_uintv_array(__data, templateItemGukeys);
			// The numbered lists go out in the order 5, 3, 4, 6, 1, 2, and FromBinary reads them
			// in that order; reordering them on one side only would swap their contents.
			Write_uintv_array(__data, inputItemGukeys5);
			// recipeId is sent as two bytes, so only ids up to 65535 fit.
			Write_uint16(__data, recipeId);
			Write_uintv_array(__data, inputItemGukeys3);
			Write_uintv_array(__data, inputItemGukeys4);
			Write_uintv_array(__data, inputItemGukeys6);
			Write_uintv_array(__data, inputItemGukeys1);
			Write_uint8(__data, purchasedSlots);
			Write_uintv_array(__data, inputItemGukeys2);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			operation = Read_uint8(__data);
			telemetryInfo.FromBinary(__data, __referenceDate);
			Read_uintv_array(__data, templateItemGukeys);
			Read_uintv_array(__data, inputItemGukeys5);
			recipeId = Read_uint16(__data);
			Read_uintv_array(__data, inputItemGukeys3);
			Read_uintv_array(__data, inputItemGukeys4);
			Read_uintv_array(__data, inputItemGukeys6);
			Read_uintv_array(__data, inputItemGukeys1);
			purchasedSlots = Read_uint8(__data);
			Read_uintv_array(__data, inputItemGukeys2);
		}
	}
}
