/*
 * Network message reporting pet raiding state: win, loss and medal counts, an enabled flag held as
 * an int, and attacker and defender assignment lists. The binary size is the two list sizes plus a
 * fixed part for the four int fields. ToBinary and FromBinary share one order: losses, defenders,
 * isEnabled, wins, attackers, medals. That order differs from declaration order, and a mismatch
 * between the two methods would misread every later field.
 */
namespace game.messages.petraiding
{
	public class RxPetRaiding_PetRaidingStateMessage : engine.network.RxNetMessageBase
	{
		public    RxPetRaiding_PetRaidingStateMessage()
		{
		}

		public const int messageId = 64976;
		public const bool fixedSize = false;
		public int wins;
		/// <summary>
		/// FromBinary passes these existing vectors to Read_object_array instead of assigning new
		/// ones, so both lists must stay non-null.
		/// </summary>
		public _root.Vector<game.messages.petraiding.RxPetRaiding_PetAssignment> attackers = new _root.Vector<game.messages.petraiding.RxPetRaiding_PetAssignment>(0u, false);
		public int losses;
		public _root.Vector<game.messages.petraiding.RxPetRaiding_PetAssignment> defenders = new _root.Vector<game.messages.petraiding.RxPetRaiding_PetAssignment>(0u, false);
		/// <summary>
		/// Sent as a 32-bit int rather than a boolean.
		/// </summary>
		public int isEnabled;
		public int medals;
		public override int GetBinarySize(double __referenceDate) {
			// The constant 16 covers the four int32 fields at 4 bytes each, so adding or removing
			// an int field means changing it.
			return game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.GetSize_object_array(this.attackers, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate) + game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.GetSize_object_array(this.defenders, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate) + 16;
		}

		public override int GetId() {
			return (int)game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.messageId;
		}

		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.fixedSize;
		}

		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Write_int32(__data, this.losses);
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Write_object_array(__data, this.defenders, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Write_int32(__data, this.isEnabled);
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Write_int32(__data, this.wins);
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Write_object_array(__data, this.attackers, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Write_int32(__data, this.medals);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.losses = game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Read_int32(__data);
			// Both lists are read into the vectors already held in the fields, using the element
			// type given here.
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Read_object_array(__data, this.defenders, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
			this.isEnabled = game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Read_int32(__data);
			this.wins = game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Read_int32(__data);
			game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Read_object_array(__data, this.attackers, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
			this.medals = game.messages.petraiding.RxPetRaiding_PetRaidingStateMessage.Read_int32(__data);
		}

	}
}
