/*
 * Network message wrapping two nested records, the match data and its reroll cost, each created
 * empty at construction. Size calculation, serialization and deserialization all delegate to the
 * nested records in the same order, match data first, passing the reference date through
 * unchanged.
 */
namespace game.messages.petraiding
{
	public class RxPetRaiding_PetRaidingMatchMessage : engine.network.RxNetMessageBase
	{
		public    RxPetRaiding_PetRaidingMatchMessage()
		{
		}

		public const int messageId = 54022;
		public const bool fixedSize = false;
		/// <summary>
		/// Created up front because FromBinary fills these objects in place. Setting either to null
		/// would make every size and serialization call throw.
		/// </summary>
		public game.messages.petraiding.RxPetRaiding_MatchData matchData = new game.messages.petraiding.RxPetRaiding_MatchData();
		public game.messages.store.RxStore_CurrencyInfo matchRerollCost = new game.messages.store.RxStore_CurrencyInfo();
		public override int GetBinarySize(double __referenceDate) {
			return this.matchData.GetBinarySize(__referenceDate) + this.matchRerollCost.GetBinarySize(__referenceDate);
		}

		public override int GetId() {
			return (int)game.messages.petraiding.RxPetRaiding_PetRaidingMatchMessage.messageId;
		}

		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_PetRaidingMatchMessage.fixedSize;
		}

		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.matchData.ToBinary(__data, __referenceDate);
			this.matchRerollCost.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.matchData.FromBinary(__data, __referenceDate);
			this.matchRerollCost.FromBinary(__data, __referenceDate);
		}

	}
}
