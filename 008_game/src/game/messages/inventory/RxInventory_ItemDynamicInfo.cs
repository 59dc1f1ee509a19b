/*
 * Holds an item's per-instance state (sockets, visibility, quantity, flags, experience) and
 * converts it to and from bytes. ToBinary and FromBinary share one field order, and GetBinarySize
 * adds the varint quantity and the socket shape array to 7 fixed bytes.
 */
using flash.utils;
using _root;
using game.messages.inventory;
using engine.network;

#pragma warning disable 109

namespace game.messages.inventory {
	public class RxInventory_ItemDynamicInfo : RxNetMessageBase {
		/// <summary>
		/// Bit values to test against flags, which is sent as a single byte.
		/// </summary>
		public const uint FLAG_IDENTIFIED = 1u;
		public const uint FLAG_BYPASS_LEVEL_LOCK = 2u;

		public uint flags;
		public uint numberOfSockets;
		public int experience;
		/// <summary>
		/// quantity and modelVisible default to 1 until FromBinary overwrites them.
		/// </summary>
		public uint quantity = 1u;
		public Vector<string> socketShapes = new Vector<string>(0u, false);
		public uint modelVisible = 1u;

		public new const bool fixedSize = false;

		public RxInventory_ItemDynamicInfo() {
		}

		public override int GetBinarySize
			(
				double __referenceDate
			) {
			// The 7 is numberOfSockets (1) + modelVisible (1) + flags (1) + experience (4).
			return RxNetMessageBase.GetSize_uintv(this.quantity) +
				RxNetMessageBase.GetSize_String_array(this.socketShapes) +
				7;
		}

		public override void ToBinary
			(
				ByteArray __data,
				double __referenceDate
			) {

			RxNetMessageBase.Write_uint8(__data, this.numberOfSockets);
			RxNetMessageBase.Write_uint8(__data, this.modelVisible);
			RxNetMessageBase.Write_uintv(__data, this.quantity);
			RxNetMessageBase.Write_String_array(__data, this.socketShapes);
			RxNetMessageBase.Write_uint8(__data, this.flags);
			RxNetMessageBase.Write_int32(__data, this.experience);
		}

		public override void FromBinary
			(
				ByteArray __data,
				double __referenceDate
			) {
			this.numberOfSockets = RxNetMessageBase.Read_uint8(__data);
			this.modelVisible = RxNetMessageBase.Read_uint8(__data);
			this.quantity = RxNetMessageBase.Read_uintv(__data);
			// Fills the existing socketShapes vector, so that field must be created at
			// construction and never set to null.
			RxNetMessageBase.Read_String_array(__data, this.socketShapes);
			this.flags = RxNetMessageBase.Read_uint8(__data);
			this.experience = RxNetMessageBase.Read_int32(__data);
		}
	}
}
