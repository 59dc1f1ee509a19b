/*
 * Wraps a single item description as network message 6387, uncompressed and of variable size.
 * Size, writing and reading all delegate straight to desc, so the message body is the
 * description's own wire format with nothing added.
 */
using flash.utils;
using _root;
using game.messages.inventory;
using engine.network;

#pragma warning disable 109

namespace game.messages.inventory {
	public class RxInventory_ItemDescriptionUpdateMessage : RxNetMessageBase {
		public RxInventory_ItemDescription desc = new RxInventory_ItemDescription();

		public new const int messageId = 6387;

		public new const bool fixedSize = false;

		public RxInventory_ItemDescriptionUpdateMessage() {
		}

		public override int GetBinarySize
			(
				double __referenceDate
			) {

			return this.desc.GetBinarySize(__referenceDate);
		}

		public override int GetId() {
			// Must stay equal to the messageId constant above.
			return 6387;
		}

		public override bool IsFixedSize() {
			return false;
		}

		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary
			(
				ByteArray __data,
				double __referenceDate
			) {

			this.desc.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary
			(
				ByteArray __data,
				double __referenceDate
			) {

			this.desc.FromBinary(__data, __referenceDate);
		}
	}
}
