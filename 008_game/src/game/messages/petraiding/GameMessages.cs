/*
 * Defines the pet raiding network messages as subclasses of RxNetMessageBase. Each one converts
 * its public fields to and from a ByteArray through the base class's static GetSize_, Write_ and
 * Read_ helpers. In every class, GetBinarySize, ToBinary and FromBinary must cover the same
 * fields, and the last two must use the same sequence, because FromBinary consumes values in
 * exactly the order ToBinary wrote them. Top-level messages report a messageId through GetId.
 * RxPetRaiding_Reward and RxPetRaiding_RewardPackage declare no id and do not override GetId;
 * Reward travels as the element type of RewardPackage's array. Six of the messages have no fields
 * at all, so their id is all they convey.
 */
using PlayScript;

using flash.errors;
using flash.utils;
using engine.math;
using engine.network;
using _root;
using game.constants;
using game.data;
using game.ui;
using PlayScript.Error;
using flash.net;

namespace game.messages.petraiding {
	/// <summary>
	/// Carries two lists of RxPetRaiding_PetAssignment, attackers and then defenders; each
	/// element's own conversion is selected through the typeof argument passed to the array
	/// helpers.
	/// </summary>
	public class RxPetRaiding_PetAssignmentsMessage : engine.network.RxNetMessageBase {
		
		/// <summary>
		/// The new modifier marks this as hiding a same-named inherited member; GetId reads it
		/// through the full class name, so the value returned is this class's own constant.
		/// </summary>
		new public const int messageId = 32537;
		/// <summary>
		/// False because both array lengths vary, so the size has to be computed by GetBinarySize
		/// rather than taken from a binarySize constant.
		/// </summary>
		new public const bool fixedSize = false;
		
		/// <summary>
		/// FromBinary passes this existing vector to Read_object_array instead of assigning a new
		/// one, so the field is read into as it stands; the initializer gives it an empty instance
		/// to start from.
		/// </summary>
		public Vector<game.messages.petraiding.RxPetRaiding_PetAssignment> attackers = new Vector<game.messages.petraiding.RxPetRaiding_PetAssignment>(0, false);
		public Vector<game.messages.petraiding.RxPetRaiding_PetAssignment> defenders = new Vector<game.messages.petraiding.RxPetRaiding_PetAssignment>(0, false);
		
		public RxPetRaiding_PetAssignmentsMessage() : base() {
		}

		/// <summary>
		/// Only the two array sizes are summed, with no constant term, because the message has no
		/// fixed-width fields of its own.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_object_array(attackers, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate) + RxNetMessageBase.GetSize_object_array(defenders, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_PetAssignmentsMessage.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_PetAssignmentsMessage.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		/// <summary>
		/// Attackers are written before defenders, and FromBinary reads them in that same order;
		/// swapping one side only would load each list from the other's bytes.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_object_array(__data, attackers, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
          RxNetMessageBase.Write_object_array(__data, defenders, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			RxNetMessageBase.Read_object_array(__data, attackers, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
			RxNetMessageBase.Read_object_array(__data, defenders, typeof(game.messages.petraiding.RxPetRaiding_PetAssignment), __referenceDate);
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// A request with no payload: both conversions are empty and the size is 0, so the message id
	/// alone carries the request.
	/// </summary>
	public class RxPetRaiding_PurchaseResourcesForNewMatchRequest : engine.network.RxNetMessageBase {
		
		new public const int messageId = 56412;
		/// <summary>
		/// Must stay equal to what GetBinarySize returns; adding a field would mean changing this
		/// constant, GetBinarySize, fixedSize and both conversions together.
		/// </summary>
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.petraiding.RxPetRaiding_PurchaseResourcesForNewMatchRequest
		new public const bool fixedSize = true;
		
		public RxPetRaiding_PurchaseResourcesForNewMatchRequest() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_PurchaseResourcesForNewMatchRequest.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_PurchaseResourcesForNewMatchRequest.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		/// <summary>
		/// Nothing to write; the body is empty on purpose for a fieldless message, and FromBinary
		/// likewise reads nothing.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// Reports the raid energy regeneration interval together with the time of the last
	/// regeneration.
	/// </summary>
	public class RxPetRaiding_RaidEnergyUpdate : engine.network.RxNetMessageBase {
		
		new public const int messageId = 12004;
		new public const bool fixedSize = false;
		
		public int regenInterval;
		/// <summary>
		/// NaN until FromBinary fills it or a caller sets it, so an unread date can be told apart
		/// from any real timestamp.
		/// </summary>
		public double lastRegenTime = double.NaN;
		
		public RxPetRaiding_RaidEnergyUpdate() : base() {
		}

		/// <summary>
		/// The 4 stands for regenInterval, the one field written with Write_int32; the date part
		/// comes from GetSize_RxDate, which takes the same reference date as Write_RxDate, so
		/// GetBinarySize and ToBinary should be given the same __referenceDate.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_RxDate(lastRegenTime, __referenceDate) + 4;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_RaidEnergyUpdate.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_RaidEnergyUpdate.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		/// <summary>
		/// The interval goes out before the date and FromBinary reads it first; the date is both
		/// written and read relative to __referenceDate.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_int32(__data, regenInterval);
          RxNetMessageBase.Write_RxDate(__data, lastRegenTime, __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			regenInterval = RxNetMessageBase.Read_int32(__data);
			lastRegenTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// Carries the single timestamp at which a raid completes.
	/// </summary>
	public class RxPetRaiding_RaidTimestampUpdate : engine.network.RxNetMessageBase {
		
		new public const int messageId = 36386;
		new public const bool fixedSize = false;
		
		public double raidCompleteAt = double.NaN;
		
		public RxPetRaiding_RaidTimestampUpdate() : base() {
		}

		/// <summary>
		/// The whole size is the date's size, computed against __referenceDate, so it should be
		/// called with the value later passed to ToBinary.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_RxDate(raidCompleteAt, __referenceDate);
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_RaidTimestampUpdate.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_RaidTimestampUpdate.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_RxDate(__data, raidCompleteAt, __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			raidCompleteAt = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// A fieldless request; the message id is its entire content.
	/// </summary>
	public class RxPetRaiding_RequestExistingMatch : engine.network.RxNetMessageBase {
		
		new public const int messageId = 21899;
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.petraiding.RxPetRaiding_RequestExistingMatch
		new public const bool fixedSize = true;
		
		public RxPetRaiding_RequestExistingMatch() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_RequestExistingMatch.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_RequestExistingMatch.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// A fieldless request with the same empty layout as the other request messages here; only
	/// messageId distinguishes it.
	/// </summary>
	public class RxPetRaiding_RequestNewMatch : engine.network.RxNetMessageBase {
		
		new public const int messageId = 60939;
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.petraiding.RxPetRaiding_RequestNewMatch
		new public const bool fixedSize = true;
		
		public RxPetRaiding_RequestNewMatch() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_RequestNewMatch.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_RequestNewMatch.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// Fieldless: GetBinarySize returns 0 and neither conversion touches the ByteArray.
	/// </summary>
	public class RxPetRaiding_RequestOfflineRaidResults : engine.network.RxNetMessageBase {
		
		new public const int messageId = 48844;
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.petraiding.RxPetRaiding_RequestOfflineRaidResults
		new public const bool fixedSize = true;
		
		public RxPetRaiding_RequestOfflineRaidResults() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_RequestOfflineRaidResults.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_RequestOfflineRaidResults.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// Fieldless message identified only by its messageId.
	/// </summary>
	public class RxPetRaiding_ResetCooldowns : engine.network.RxNetMessageBase {
		
		new public const int messageId = 3319;
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.petraiding.RxPetRaiding_ResetCooldowns
		new public const bool fixedSize = true;
		
		public RxPetRaiding_ResetCooldowns() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_ResetCooldowns.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_ResetCooldowns.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// An element type with no messageId and no GetId or IsFixedSize override, used inside
	/// RxPetRaiding_RewardPackage's resourceRewards array.
	/// </summary>
	public class RxPetRaiding_Reward : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = false;
		
		public string resourceType;
		public int quantity;
		
		public RxPetRaiding_Reward() : base() {
		}

		/// <summary>
		/// The 4 covers quantity, written with Write_int32; resourceType varies in length, so its
		/// size comes from GetSize_String.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(resourceType) + 4;
		}
		
		/// <summary>
		/// On the wire quantity precedes resourceType, the reverse of the declaration order, and
		/// FromBinary follows the wire order.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_int32(__data, quantity);
		  RxNetMessageBase.Write_String(__data, resourceType);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			quantity = RxNetMessageBase.Read_int32(__data);
			resourceType = RxNetMessageBase.Read_String(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// Bundles the medal exchange for each possible winner with a list of resource rewards; it has
	/// no messageId of its own.
	/// </summary>
	public class RxPetRaiding_RewardPackage : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = false;
		
		public int medalExchangeIfAttackerWins;
		public int medalExchangeIfDefenderWins;
		public Vector<game.messages.petraiding.RxPetRaiding_Reward> resourceRewards = new Vector<game.messages.petraiding.RxPetRaiding_Reward>(0, false);
		
		public RxPetRaiding_RewardPackage() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			// The 8 covers the two int32 medal fields; the reward list's size comes from
			// GetSize_object_array, which sizes each RxPetRaiding_Reward element.
			return RxNetMessageBase.GetSize_object_array(resourceRewards, typeof(game.messages.petraiding.RxPetRaiding_Reward), __referenceDate) + 8;
		}
		
		/// <summary>
		/// Both medal values precede the array; FromBinary relies on this, since it reads two int32
		/// values before handing the rest to Read_object_array.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_int32(__data, medalExchangeIfAttackerWins);
          RxNetMessageBase.Write_int32(__data, medalExchangeIfDefenderWins);
          RxNetMessageBase.Write_object_array(__data, resourceRewards, typeof(game.messages.petraiding.RxPetRaiding_Reward), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			medalExchangeIfAttackerWins = RxNetMessageBase.Read_int32(__data);
			medalExchangeIfDefenderWins = RxNetMessageBase.Read_int32(__data);
			RxNetMessageBase.Read_object_array(__data, resourceRewards, typeof(game.messages.petraiding.RxPetRaiding_Reward), __referenceDate);
		}
		
	} // endclass
} // endpackage


namespace game.messages.petraiding {
	/// <summary>
	/// Fieldless message identified only by its messageId.
	/// </summary>
	public class RxPetRaiding_Surrender : engine.network.RxNetMessageBase {
		
		new public const int messageId = 52038;
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.petraiding.RxPetRaiding_Surrender
		new public const bool fixedSize = true;
		
		public RxPetRaiding_Surrender() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.petraiding.RxPetRaiding_Surrender.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.petraiding.RxPetRaiding_Surrender.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
		}
		
	} // endclass
} // endpackage
