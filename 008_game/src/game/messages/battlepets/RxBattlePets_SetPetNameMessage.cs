/*
 * Network message carrying a pet group and a pet name. Its size is the sum of the two string
 * sizes; it is variable-size, uncompressed and identified by the constant message id. ToBinary
 * writes the name before the group, and FromBinary reads them back in that same order. Because
 * this wire order differs from the field declaration order, the two methods must change together.
 */
namespace game.messages.battlepets
{
	public class RxBattlePets_SetPetNameMessage : engine.network.RxNetMessageBase
	{
		public    RxBattlePets_SetPetNameMessage()
		{
		}

		public const int messageId = 58681;
		public const bool fixedSize = false;
		public string petGroup;
		public string petName;
		public override int GetBinarySize(double __referenceDate) {
			return game.messages.battlepets.RxBattlePets_SetPetNameMessage.GetSize_String(this.petGroup) + game.messages.battlepets.RxBattlePets_SetPetNameMessage.GetSize_String(this.petName);
		}

		public override int GetId() {
			return (int)game.messages.battlepets.RxBattlePets_SetPetNameMessage.messageId;
		}

		public override bool IsFixedSize() {
			return game.messages.battlepets.RxBattlePets_SetPetNameMessage.fixedSize;
		}

		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			game.messages.battlepets.RxBattlePets_SetPetNameMessage.Write_String(__data, this.petName);
			game.messages.battlepets.RxBattlePets_SetPetNameMessage.Write_String(__data, this.petGroup);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.petName = game.messages.battlepets.RxBattlePets_SetPetNameMessage.Read_String(__data);
			this.petGroup = game.messages.battlepets.RxBattlePets_SetPetNameMessage.Read_String(__data);
		}

	}
}
