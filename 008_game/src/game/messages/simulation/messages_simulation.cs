/*
 * Defines simulation-channel network messages, each a plain set of fields on an RxNetMessageBase
 * subclass that encodes itself to and decodes itself from a flash.utils.ByteArray. For every
 * class, GetBinarySize predicts the encoded byte count, ToBinary writes the fields in a fixed
 * order with the base-class helpers, and FromBinary reads them back in exactly that order, so the
 * two methods must stay in step. The order on the wire does not follow the order in which the
 * fields are declared. Nested messages, such as the telemetry info and the actor health states,
 * are encoded inline through their own methods with the same reference date, and their sizes are
 * added into the parent's size.
 */
using PlayScript;
using engine.network;
using _root;

using game.messages.simulation;
namespace game.messages.simulation {
	public class RxSimulation_PlayerRequestPaidRevive : RxNetMessageBase{
		/// <summary>
		/// Written with Write_uint8, so only values 0 to 255 fit the wire field even though the C#
		/// type is a full uint.
		/// </summary>
		public uint expectedCurrency;
		public int expectedPrice;
		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
		public const int messageId = 4403;
		/// <summary>
		/// The constant 5 is the uint8 currency (1 byte) plus the int32 price (4 bytes). The
		/// variable part is whatever the nested telemetry object reports for this reference date.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return this.telemetryInfo.GetBinarySize(__referenceDate) + 5; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		/// <summary>
		/// The telemetry block goes first, so a reader cannot reach the currency byte until the
		/// nested FromBinary has consumed the variable-length telemetry data.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			Write_uint8(__data, this.expectedCurrency);
			Write_int32(__data, this.expectedPrice);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// Fills the telemetryInfo instance created at construction in place, so the field must
			// not be null when decoding starts.
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.expectedCurrency = Read_uint8(__data);
			this.expectedPrice = Read_int32(__data);
		}
	}
	public class RxSimulation_PlayerReviveDataMessage : RxNetMessageBase{
		/// <summary>
		/// Starts as NaN until it is assigned or decoded. It is encoded with the RxDate helpers
		/// relative to __referenceDate, and isReviveDateValid travels beside it as a separate byte.
		/// </summary>
		public double reviveDate = double.NaN ;
		public uint isReviveDateValid;
		public string reviveDelayStartType;
		public uint paidReviveCurrency;
		public int paidRevivePrice;
		public const int messageId = 48770;
		/// <summary>
		/// The constant 6 is two uint8 fields (paidReviveCurrency and isReviveDateValid) plus the
		/// int32 price. The date size is computed against __referenceDate and the string size
		/// varies, so this message has no fixed size.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_RxDate(this.reviveDate, __referenceDate) + GetSize_String(this.reviveDelayStartType) + 6; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// The currency byte leads, then the date, the string, the validity byte and the price.
			// FromBinary repeats this sequence one line at a time.
			Write_uint8(__data, this.paidReviveCurrency);
			Write_RxDate(__data, this.reviveDate, __referenceDate);
			Write_String(__data, this.reviveDelayStartType);
			Write_uint8(__data, this.isReviveDateValid);
			Write_int32(__data, this.paidRevivePrice);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.paidReviveCurrency = Read_uint8(__data);
			// Both directions pass __referenceDate to the date helpers, so the encoder and decoder
			// should be given matching reference dates.
			this.reviveDate = Read_RxDate(__data, __referenceDate);
			this.reviveDelayStartType = Read_String(__data);
			this.isReviveDateValid = Read_uint8(__data);
			this.paidRevivePrice = Read_int32(__data);
		}
	}
	public class RxSimulation_PlayerVanitySkinOperationRequest : RxNetMessageBase{
		/// <summary>
		/// Operation codes: switching to a skin is 0 and the debug unlock is 1. The wing request
		/// uses the reverse numbering for its switch operation.
		/// </summary>
		public const uint OPERATION_DEBUG_UNLOCK_SKIN = 1;
		public const uint OPERATION_SWITCH_TO_SKIN = 0;
		public uint operation;
		public string vanitySkinName;
		public const int messageId = 59913;
		/// <summary>
		/// The +1 is the uint8 operation byte. The skin name adds its own string size.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.vanitySkinName) + 1; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		/// <summary>
		/// The string comes before the operation byte, and FromBinary relies on that order.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_String(__data, this.vanitySkinName);
			Write_uint8(__data, this.operation);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.vanitySkinName = Read_String(__data);
			this.operation = Read_uint8(__data);
		}
	}
	public class RxSimulation_PlayerVanitySkinStatus : RxNetMessageBase{
		/// <summary>
		/// Created empty at construction because FromBinary passes this existing instance to
		/// Read_String_array instead of assigning a new vector.
		/// </summary>
		public Vector<string> unlockedVanitySkinNames = new Vector<string>( 0u, false );
		public int playerIndex;
		public string currentVanitySkinName;
		public const int messageId = 25600;
		/// <summary>
		/// The +1 is the int8 playerIndex. The array and the current-skin string contribute their
		/// own sizes.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String_array(this.unlockedVanitySkinNames) + GetSize_String(this.currentVanitySkinName) + 1; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// playerIndex is sent as int8, so it must lie between -128 and 127 to survive the
			// round trip.
			Write_int8(__data, this.playerIndex);
			Write_String_array(__data, this.unlockedVanitySkinNames);
			Write_String(__data, this.currentVanitySkinName);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.playerIndex = Read_int8(__data);
			Read_String_array(__data, this.unlockedVanitySkinNames);
			this.currentVanitySkinName = Read_String(__data);
		}
	}
	public class RxSimulation_PlayerWingContributeToken : RxNetMessageBase{
		public string tokenType;
		public int tokenAmount;
		public const int messageId = 44002;
		/// <summary>
		/// The +4 is the int32 amount, which is written before the variable-length token type
		/// string.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.tokenType) + 4; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_int32(__data, this.tokenAmount);
			Write_String(__data, this.tokenType);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.tokenAmount = Read_int32(__data);
			this.tokenType = Read_String(__data);
		}
	}
	public class RxSimulation_PlayerWingOperationRequest : RxNetMessageBase{
		/// <summary>
		/// Here purchase is 0 and switch is 1, which is the opposite of the vanity skin request,
		/// where switch is 0.
		/// </summary>
		public const uint OPERATION_SWITCH_TO_WING = 1;
		public const uint OPERATION_PURCHASE_WING = 0;
		public uint operation;
		public string wingId;
		public const int messageId = 43199;
		/// <summary>
		/// The +1 is the uint8 operation byte, written after the wing id string.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.wingId) + 1; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_String(__data, this.wingId);
			Write_uint8(__data, this.operation);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.wingId = Read_String(__data);
			this.operation = Read_uint8(__data);
		}
	}
	public class RxSimulation_PlayerWingsStateMessage : RxNetMessageBase{
		public int skinLevel;
		public int skinContributed;
		public int statLevel;
		public int statContributed;
		public int wingMilestoneLevel;
		public const int messageId = 7135;
		/// <summary>
		/// 20 bytes are five int32 values. Because the size is fixed, adding a field means updating
		/// this constant as well as both codec methods.
		/// </summary>
		public const int binarySize = 20;
		public override int GetBinarySize(double __referenceDate) { return binarySize; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = true;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		/// <summary>
		/// The wire order is statContributed, statLevel, wingMilestoneLevel, skinContributed,
		/// skinLevel, which differs from the declaration order. FromBinary must keep this exact
		/// sequence.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_int32(__data, this.statContributed);
			Write_int32(__data, this.statLevel);
			Write_int32(__data, this.wingMilestoneLevel);
			Write_int32(__data, this.skinContributed);
			Write_int32(__data, this.skinLevel);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.statContributed = Read_int32(__data);
			this.statLevel = Read_int32(__data);
			this.wingMilestoneLevel = Read_int32(__data);
			this.skinContributed = Read_int32(__data);
			this.skinLevel = Read_int32(__data);
		}
	}
	public class RxSimulation_PlayerWingStatus : RxNetMessageBase{
		/// <summary>
		/// Allocated up front so that Read_String_array in FromBinary has a vector instance to
		/// fill.
		/// </summary>
		public Vector<string> unlockedWingIds = new Vector<string>( 0u, false );
		public string currentClassWingId;
		public int playerIndex;
		public const int messageId = 42897;
		public override int GetBinarySize(double __referenceDate) { return GetSize_String_array(this.unlockedWingIds) + GetSize_String(this.currentClassWingId) + 1; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// Unlike the vanity skin status, playerIndex comes last here, after the array and the
			// string, and the size formula counts it as the +1.
			Write_String_array(__data, this.unlockedWingIds);
			Write_String(__data, this.currentClassWingId);
			Write_int8(__data, this.playerIndex);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Read_String_array(__data, this.unlockedWingIds);
			this.currentClassWingId = Read_String(__data);
			this.playerIndex = Read_int8(__data);
		}
	}
	public class RxSimulation_Pong : RxNetMessageBase{
		public uint pingId;
		public const int messageId = 36161;
		/// <summary>
		/// The literal 2 repeats binarySize below (one uint16). Both must change together if the
		/// field width changes.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return 2; }
		public override int GetId() { return messageId; }
		public const int binarySize = 2;
		public const bool fixedSize = true;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// pingId is written as uint16, so ids above 65535 do not fit the wire field.
			Write_uint16(__data, this.pingId);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.pingId = Read_uint16(__data);
		}
	}
	public class RxSimulation_PurchaseInteractFailed : RxNetMessageBase{
		public int actorId;
		public const int messageId = 37914;
		/// <summary>
		/// The literal 4 matches binarySize and the single int32 actorId. Keep the two in step.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return 4; }
		public override int GetId() { return messageId; }
		public const int binarySize = 4;
		public const bool fixedSize = true;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_int32(__data, this.actorId);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.actorId = Read_int32(__data);
		}
	}
	public class RxSimulation_PurchasePromotionRequest : RxNetMessageBase{
		public string instanceId;
		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
		public const int messageId = 11686;
		/// <summary>
		/// There is no constant part: the size is the instanceId string plus whatever the nested
		/// telemetry object reports.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.instanceId) + this.telemetryInfo.GetBinarySize(__referenceDate); }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// The telemetry block follows the string here, the reverse of the paid revive request,
			// where it is written first.
			Write_String(__data, this.instanceId);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.instanceId = Read_String(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
		}
	}
	public class RxSimulation_PurchasePromotionResponse : RxNetMessageBase{
		/// <summary>
		/// Sent as uint16, so only flag bits that fit in 16 bits are carried.
		/// </summary>
		public uint failureFlags;
		public const int messageId = 63924;
		public override int GetBinarySize(double __referenceDate) { return 2; }
		public override int GetId() { return messageId; }
		public const int binarySize = 2;
		public const bool fixedSize = true;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_uint16(__data, this.failureFlags);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.failureFlags = Read_uint16(__data);
		}
	}
	public class RxSimulation_QueueAttackMessage : RxNetMessageBase{
		/// <summary>
		/// These caps equal the largest values the wire fields hold: comboCount is written as uint8
		/// (255) and streakCount as uint16 (65535).
		/// </summary>
		public const uint MAX_COMBO_COUNT = 255;
		public const uint MAX_STREAK_COUNT = 65535;
		/// <summary>
		/// Both health states are allocated at construction so FromBinary can fill them in place,
		/// and each is encoded inline at its own position in the stream.
		/// </summary>
		public RxSimulation_ActorHealthState attackerHealthStateAfterAttack = new RxSimulation_ActorHealthState();
		public RxSimulation_ActorHealthState targetHealthStateAfterAttack = new RxSimulation_ActorHealthState();
		/// <summary>
		/// The double fields start as NaN. pathHitTime is written with Write_float, so it comes
		/// back at float precision only, while the three damage values stay full doubles.
		/// </summary>
		public double pathHitTime = double.NaN ;
		public double baseDamageToTarget = double.NaN ;
		public double actualDamageToTarget = double.NaN ;
		public double actualThornsDamageToAttacker = double.NaN ;
		public int attackingActorId;
		public int targetActorId;
		public uint hitType;
		public uint originalHitType;
		public uint comboCount;
		public uint streakCount;
		public int flags;
		/// <summary>
		/// knockbackDestNode, attackAbilityId and attackingNode all go out as uint16, so values
		/// above 65535 do not fit.
		/// </summary>
		public uint knockbackDestNode;
		public uint attackAbilityId;
		public uint attackingNode;
		public const int messageId = 62779;
		/// <summary>
		/// Direct fields total 51 bytes: three doubles (24), four uint16 (8), three int32 (12), one
		/// float (4) and three uint8 (3). The remaining 36 of the 87 belong to the two nested
		/// health states, 18 each, which matches the per-state figures implied by the damage and
		/// heal messages.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return 87; }
		public override int GetId() { return messageId; }
		public const int binarySize = 87;
		public const bool fixedSize = true;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		/// <summary>
		/// The field order is interleaved and unrelated to the declarations. Any reordering,
		/// insertion or removal must be made identically in FromBinary and reflected in the 87
		/// constant, or every later field is read from the wrong offset.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_double(__data, this.actualDamageToTarget);
			Write_uint16(__data, this.attackAbilityId);
			Write_double(__data, this.actualThornsDamageToAttacker);
			this.targetHealthStateAfterAttack.ToBinary(__data, __referenceDate);
			Write_int32(__data, this.attackingActorId);
			Write_uint16(__data, this.streakCount);
			Write_uint16(__data, this.knockbackDestNode);
			this.attackerHealthStateAfterAttack.ToBinary(__data, __referenceDate);
			Write_float(__data, this.pathHitTime);
			Write_uint8(__data, this.originalHitType);
			Write_uint8(__data, this.hitType);
			Write_double(__data, this.baseDamageToTarget);
			Write_int32(__data, this.flags);
			Write_uint16(__data, this.attackingNode);
			Write_uint8(__data, this.comboCount);
			Write_int32(__data, this.targetActorId);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.actualDamageToTarget = Read_double(__data);
			this.attackAbilityId = Read_uint16(__data);
			this.actualThornsDamageToAttacker = Read_double(__data);
			this.targetHealthStateAfterAttack.FromBinary(__data, __referenceDate);
			this.attackingActorId = Read_int32(__data);
			this.streakCount = Read_uint16(__data);
			this.knockbackDestNode = Read_uint16(__data);
			this.attackerHealthStateAfterAttack.FromBinary(__data, __referenceDate);
			this.pathHitTime = Read_float(__data);
			this.originalHitType = Read_uint8(__data);
			this.hitType = Read_uint8(__data);
			this.baseDamageToTarget = Read_double(__data);
			this.flags = Read_int32(__data);
			this.attackingNode = Read_uint16(__data);
			this.comboCount = Read_uint8(__data);
			this.targetActorId = Read_int32(__data);
		}
	}
	public class RxSimulation_QueueBasicAbilityOverride : RxNetMessageBase{
		public string abilityName;
		public int targetActorId;
		public int originActorId;
		public uint abilityId;
		public string eventUniqueId;
		public const int messageId = 1766;
		/// <summary>
		/// The constant 10 is the uint16 abilityId (2) plus two int32 actor ids (8). eventUniqueId
		/// and abilityName each add their own string size.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.abilityName) + GetSize_String(this.eventUniqueId) + 10; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// Strings sit between fixed-width fields, so the decoder reaches originActorId only
			// after reading the whole eventUniqueId string.
			Write_uint16(__data, this.abilityId);
			Write_String(__data, this.eventUniqueId);
			Write_int32(__data, this.originActorId);
			Write_int32(__data, this.targetActorId);
			Write_String(__data, this.abilityName);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.abilityId = Read_uint16(__data);
			this.eventUniqueId = Read_String(__data);
			this.originActorId = Read_int32(__data);
			this.targetActorId = Read_int32(__data);
			this.abilityName = Read_String(__data);
		}
	}
	public class RxSimulation_QueueDamageOnTarget : RxNetMessageBase{
		public const uint MAX_COMBO_COUNT = 255;
		public const uint MAX_STREAK_COUNT = 65535;
		/// <summary>
		/// Starts as NaN and is sent as a full double, like elementalBonus.
		/// </summary>
		public double baseAmount = double.NaN ;
		public RxSimulation_ActorHealthState originHealthStateAfterAttack = new RxSimulation_ActorHealthState();
		public RxSimulation_ActorHealthState targetHealthStateAfterAttack = new RxSimulation_ActorHealthState();
		public double elementalBonus = double.NaN ;
		public uint comboCount;
		public uint streakCount;
		public int flags;
		public uint attackingNode;
		public string damageType;
		public int targetActorId;
		public int originActorId;
		public uint abilityId;
		public string eventUniqueId;
		public const int messageId = 37834;
		/// <summary>
		/// Direct fields total 35 bytes: three int32 (12), three uint16 (6), two doubles (16) and
		/// one uint8 comboCount (1). The other 36 are the two nested health states at 18 each, with
		/// the two strings added on top.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.damageType) + GetSize_String(this.eventUniqueId) + 71; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// eventUniqueId leads and the origin health state comes last. Its values are only
			// valid after every earlier field, including the damageType string, has been consumed.
			Write_String(__data, this.eventUniqueId);
			Write_int32(__data, this.flags);
			Write_uint16(__data, this.abilityId);
			Write_uint16(__data, this.attackingNode);
			this.targetHealthStateAfterAttack.ToBinary(__data, __referenceDate);
			Write_double(__data, this.elementalBonus);
			Write_uint16(__data, this.streakCount);
			Write_int32(__data, this.originActorId);
			Write_String(__data, this.damageType);
			Write_uint8(__data, this.comboCount);
			Write_double(__data, this.baseAmount);
			Write_int32(__data, this.targetActorId);
			this.originHealthStateAfterAttack.ToBinary(__data, __referenceDate);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.eventUniqueId = Read_String(__data);
			this.flags = Read_int32(__data);
			this.abilityId = Read_uint16(__data);
			this.attackingNode = Read_uint16(__data);
			this.targetHealthStateAfterAttack.FromBinary(__data, __referenceDate);
			this.elementalBonus = Read_double(__data);
			this.streakCount = Read_uint16(__data);
			this.originActorId = Read_int32(__data);
			this.damageType = Read_String(__data);
			this.comboCount = Read_uint8(__data);
			this.baseAmount = Read_double(__data);
			this.targetActorId = Read_int32(__data);
			this.originHealthStateAfterAttack.FromBinary(__data, __referenceDate);
		}
	}
	public class RxSimulation_QueueHealOnTarget : RxNetMessageBase{
		/// <summary>
		/// Held as a double but written with Write_float, so the amount is narrowed to float
		/// precision on the wire.
		/// </summary>
		public double baseAmount = double.NaN ;
		public RxSimulation_ActorHealthState targetHealthStateAfterHeal = new RxSimulation_ActorHealthState();
		public int targetActorId;
		public int originActorId;
		public uint abilityId;
		public string eventUniqueId;
		public const int messageId = 40367;
		/// <summary>
		/// The constant 32 is two int32 ids (8), the uint16 abilityId (2) and the float amount (4),
		/// plus 18 for the single nested health state.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.eventUniqueId) + 32; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			Write_String(__data, this.eventUniqueId);
			Write_int32(__data, this.originActorId);
			Write_uint16(__data, this.abilityId);
			Write_float(__data, this.baseAmount);
			Write_int32(__data, this.targetActorId);
			// The health state is the final block, so its encoding determines where the message
			// ends in the buffer.
			this.targetHealthStateAfterHeal.ToBinary(__data, __referenceDate);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			this.eventUniqueId = Read_String(__data);
			this.originActorId = Read_int32(__data);
			this.abilityId = Read_uint16(__data);
			this.baseAmount = Read_float(__data);
			this.targetActorId = Read_int32(__data);
			this.targetHealthStateAfterHeal.FromBinary(__data, __referenceDate);
		}
	}
	public class RxSimulation_QueueHitReactionOnTarget : RxNetMessageBase{
		/// <summary>
		/// All four doubles start as NaN and are written as floats, so they round-trip at float
		/// precision only.
		/// </summary>
		public double duration = double.NaN ;
		public double knockHeight = double.NaN ;
		public double knockSpeed = double.NaN ;
		public double knockAngle = double.NaN ;
		public string reaction;
		public int reactionType;
		public int originalReactionType;
		public int attackFlags;
		public string sequenceName;
		/// <summary>
		/// Encoded as uint16, as in the attack message, so node values above 65535 do not fit.
		/// </summary>
		public uint knockbackDestNode;
		public int targetActorId;
		public int originActorId;
		public uint abilityId;
		public string eventUniqueId;
		public const int messageId = 62525;
		/// <summary>
		/// The constant 40 is four floats (16), five int32 values (20) and two uint16 values (4).
		/// The three strings add their own sizes.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.reaction) + GetSize_String(this.sequenceName) + GetSize_String(this.eventUniqueId) + 40; }
		public override int GetId() { return messageId; }
		public const bool fixedSize = false;
		public override bool IsFixedSize() { return fixedSize; }
		public override bool IsCompressed() { return false; }
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// The three strings sit at different points in the stream, so the reader finds each
			// later field only by fully decoding every string before it. The order here and in
			// FromBinary must match exactly.
			Write_float(__data, this.knockHeight);
			Write_int32(__data, this.reactionType);
			Write_int32(__data, this.targetActorId);
			Write_uint16(__data, this.abilityId);
			Write_float(__data, this.knockSpeed);
			Write_int32(__data, this.originActorId);
			Write_String(__data, this.eventUniqueId);
			Write_float(__data, this.duration);
			Write_String(__data, this.sequenceName);
			Write_float(__data, this.knockAngle);
			Write_int32(__data, this.attackFlags);
			Write_int32(__data, this.originalReactionType);
			Write_uint16(__data, this.knockbackDestNode);
			Write_String(__data, this.reaction);
		}
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			// Each float read is widened back into a double field, so values set with more
			// precision before sending come back rounded.
			this.knockHeight = Read_float(__data);
			this.reactionType = Read_int32(__data);
			this.targetActorId = Read_int32(__data);
			this.abilityId = Read_uint16(__data);
			this.knockSpeed = Read_float(__data);
			this.originActorId = Read_int32(__data);
			this.eventUniqueId = Read_String(__data);
			this.duration = Read_float(__data);
			this.sequenceName = Read_String(__data);
			this.knockAngle = Read_float(__data);
			this.attackFlags = Read_int32(__data);
			this.originalReactionType = Read_int32(__data);
			this.knockbackDestNode = Read_uint16(__data);
			this.reaction = Read_String(__data);
		}
	}
}
