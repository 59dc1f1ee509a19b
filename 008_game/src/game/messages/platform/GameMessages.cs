/*
 * Defines platform and player-stats network messages plus a table of player class constants, all
 * derived from RxNetMessageBase. The serializable classes follow one pattern. GetBinarySize adds
 * the GetSize_ results of variable-width fields to a constant that covers the fixed-width ones,
 * ToBinary writes the fields in a set sequence, and FromBinary reads them back in that same
 * sequence. Top-level messages expose a messageId through GetId. RxPlatform_TimedBonusState and
 * RxPlayerStats_Data are nested as arrays inside RxPlatform_TimedBonusStateMessage and
 * RxPlayerStats_ResponseMessage, and RxPlatform_TokenCurrency likewise declares no id. Wire order
 * often differs from declaration order, so the ToBinary and FromBinary sequences, not the field
 * list, define the format.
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

namespace game.messages.platform {
	/// <summary>
	/// Announces that a player's avatar changed, as two strings: the player and the new avatar id.
	/// </summary>
	public class RxPlatform_PlayerAvatarUpdated : engine.network.RxNetMessageBase {
		
		new public const int messageId = 39780;
		new public const bool fixedSize = false;
		
		public string player;
		public string avatarId;
		
		public RxPlatform_PlayerAvatarUpdated() : base() {
		}

		/// <summary>
		/// Both fields are strings of varying length, so the size is the sum of two GetSize_String
		/// results with no constant term.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(player) + RxNetMessageBase.GetSize_String(avatarId);
		}
		
		public override int GetId()
		{
			return game.messages.platform.RxPlatform_PlayerAvatarUpdated.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.platform.RxPlatform_PlayerAvatarUpdated.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		/// <summary>
		/// player is written before avatarId and read back in the same order.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, player);
          RxNetMessageBase.Write_String(__data, avatarId);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			player = RxNetMessageBase.Read_String(__data);
			avatarId = RxNetMessageBase.Read_String(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// Holds only constants and has no serialization overrides; it derives from RxNetMessageBase
	/// but carries no fields.
	/// </summary>
	public class RxPlatform_PlayerClassConstants : engine.network.RxNetMessageBase {
		/// <summary>
		/// Class codes run knight 0, archer 1, wizard 2, invalid 3 and fake 4; each is distinct, so
		/// a class value can be compared directly against these.
		/// </summary>
		public const uint PLAYER_CLASS_ARCHER = 1;
		
		public const uint PLAYER_CLASS_INVALID = 3;
		
		public const uint PLAYER_CLASS_WIZARD = 2;
		public const uint PLAYER_CLASS_KNIGHT = 0;
		/// <summary>
		/// Each class has two subclasses, numbered 0 and 1, so a valid subclass index for any class
		/// lies in 0 to 1.
		/// </summary>
		public const int WIZARD_SUBCLASSES = 2;
		
		public const uint PLAYER_CLASS_FAKE = 4;

		/// <summary>
		/// Subclass numbers repeat across classes (berserker, hunter and elementalist are all 0;
		/// royalguard, assassin and darkmage are all 1), so a subclass number means something only
		/// together with its player class.
		/// </summary>
		public const int PLAYER_SUBCLASS_BERSERKER = 0;
		/// <summary>
		/// -1 lies outside every class's 0 to 1 range, which lets it stand for no subclass.
		/// </summary>
		public const int PLAYER_SUBCLASS_NONE = -1;
		public const int PLAYER_SUBCLASS_ASSASSIN = 1;
		public const int PLAYER_SUBCLASS_ROYALGUARD = 1;
		public const int ARCHER_SUBCLASSES = 2;
		
		public const int KNIGHT_SUBCLASSES = 2;
		public const int PLAYER_SUBCLASS_HUNTER = 0;
		public const int PLAYER_SUBCLASS_DARKMAGE = 1;
		public const int PLAYER_SUBCLASS_ELEMENTALIST = 0;
		
		
		/// <summary>
		/// String forms of the three playable classes; invalid and fake have no identifier here.
		/// </summary>
		public const string PLAYER_CLASS_KNIGHT_IDENTIFIER = "knight";
		public const string PLAYER_CLASS_WIZARD_IDENTIFIER = "wizard";
		public const string PLAYER_CLASS_ARCHER_IDENTIFIER = "archer";
		// Subclasses
		public const string PLAYER_SUBCLASS_ROYALGUARD_IDENTIFIER = "royalguard";
		public const string PLAYER_SUBCLASS_BERSERKER_IDENTIFIER = "berserker";
		/// <summary>
		/// The string counterpart of PLAYER_SUBCLASS_NONE, parallel to the numeric -1.
		/// </summary>
		public const string PLAYER_SUBCLASS_NONE_IDENTIFIER = "none";
		public const string PLAYER_SUBCLASS_ASSASSIN_IDENTIFIER = "assassin";
		public const string PLAYER_SUBCLASS_ELEMENTALIST_IDENTIFIER = "elementalist";
		public const string PLAYER_SUBCLASS_DARKMAGE_IDENTIFIER = "darkmage";
		public const string PLAYER_SUBCLASS_HUNTER_IDENTIFIER = "hunter";
		
		public RxPlatform_PlayerClassConstants() : base() {
		}
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// Sends the id of the region the player prefers, as a single string.
	/// </summary>
	public class RxPlatform_SetPreferredRegionRequest : engine.network.RxNetMessageBase {
		
		new public const int messageId = 27695;
		new public const bool fixedSize = false;
		
		public string regionId;
		
		public RxPlatform_SetPreferredRegionRequest() : base() {
		}

		/// <summary>
		/// The size is just the string size of regionId, so it varies with the id's length.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(regionId);
		}
		
		public override int GetId()
		{
			return game.messages.platform.RxPlatform_SetPreferredRegionRequest.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.platform.RxPlatform_SetPreferredRegionRequest.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, regionId);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			regionId = RxNetMessageBase.Read_String(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// Fieldless notification; its messageId is its only content.
	/// </summary>
	public class RxPlatform_SocialAONotification : engine.network.RxNetMessageBase {
		
		new public const int messageId = 36454;
		public const int binarySize = 0; // byte size of fixed-size message class game.messages.platform.RxPlatform_SocialAONotification
		new public const bool fixedSize = true;
		
		public RxPlatform_SocialAONotification() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return 0;
		}
		
		public override int GetId()
		{
			return game.messages.platform.RxPlatform_SocialAONotification.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.platform.RxPlatform_SocialAONotification.fixedSize;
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


namespace game.messages.platform {
	/// <summary>
	/// Asks to activate the timed bonus named by id.
	/// </summary>
	public class RxPlatform_TimedBonusActivateMessage : engine.network.RxNetMessageBase {
		
		new public const int messageId = 43635;
		new public const bool fixedSize = false;
		
		public string id;
		
		public RxPlatform_TimedBonusActivateMessage() : base() {
		}

		/// <summary>
		/// Only the id string contributes to the size.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(id);
		}
		
		public override int GetId()
		{
			return game.messages.platform.RxPlatform_TimedBonusActivateMessage.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.platform.RxPlatform_TimedBonusActivateMessage.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, id);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			id = RxNetMessageBase.Read_String(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// Describes one timed bonus; it has no messageId and travels as an element of
	/// RxPlatform_TimedBonusStateMessage's bonuses array.
	/// </summary>
	public class RxPlatform_TimedBonusState : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = false;
		
		public string id;
		public string offerId;
		/// <summary>
		/// duration and cooldown are the only int32 fields, which is where the 8 in GetBinarySize
		/// comes from.
		/// </summary>
		public int duration;
		public int cooldown;
		public string buffs;
		public string nextBuffs;
		public string icon;
		public string titleStringId;
		public string descriptionStringId;
		public string requirement;
		public string requirementParam;
		/// <summary>
		/// NaN until read or set, marking an expiry that has not been given yet.
		/// </summary>
		public double expiresAt = double.NaN;
		
		public RxPlatform_TimedBonusState() : base() {
		}

		/// <summary>
		/// Nine strings and one date are sized individually, and the trailing 8 covers the two
		/// int32 fields duration and cooldown; a new fixed-width field would need this constant
		/// raised.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(id) + RxNetMessageBase.GetSize_String(offerId) + RxNetMessageBase.GetSize_String(buffs) + RxNetMessageBase.GetSize_String(nextBuffs) + RxNetMessageBase.GetSize_String(icon) + RxNetMessageBase.GetSize_String(titleStringId) + RxNetMessageBase.GetSize_String(descriptionStringId) + RxNetMessageBase.GetSize_String(requirement) + RxNetMessageBase.GetSize_String(requirementParam) + RxNetMessageBase.GetSize_RxDate(expiresAt, __referenceDate) + 8;
		}
		
		/// <summary>
		/// This sequence is the wire format and does not follow the declaration order:
		/// titleStringId comes first, expiresAt sits between descriptionStringId and nextBuffs, and
		/// cooldown is last; FromBinary must list the same fields in the same order.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, titleStringId);
          RxNetMessageBase.Write_String(__data, offerId);
          RxNetMessageBase.Write_int32(__data, duration);
          RxNetMessageBase.Write_String(__data, buffs);
		  RxNetMessageBase.Write_String(__data, id);
		  RxNetMessageBase.Write_String(__data, requirementParam);
          RxNetMessageBase.Write_String(__data, requirement);
          RxNetMessageBase.Write_String(__data, icon);
          RxNetMessageBase.Write_String(__data, descriptionStringId);
          RxNetMessageBase.Write_RxDate(__data, expiresAt, __referenceDate);
          RxNetMessageBase.Write_String(__data, nextBuffs);
          RxNetMessageBase.Write_int32(__data, cooldown);
		}
		
		/// <summary>
		/// Mirrors ToBinary field for field; reading duration before offerId or any other
		/// reordering would shift every later value onto the wrong field.
		/// </summary>
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			titleStringId = RxNetMessageBase.Read_String(__data);
			offerId = RxNetMessageBase.Read_String(__data);
			duration = RxNetMessageBase.Read_int32(__data);
			buffs = RxNetMessageBase.Read_String(__data);
			id = RxNetMessageBase.Read_String(__data);
			requirementParam = RxNetMessageBase.Read_String(__data);
			requirement = RxNetMessageBase.Read_String(__data);
			icon = RxNetMessageBase.Read_String(__data);
			descriptionStringId = RxNetMessageBase.Read_String(__data);
			expiresAt = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			nextBuffs = RxNetMessageBase.Read_String(__data);
			cooldown = RxNetMessageBase.Read_int32(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// Carries the full list of timed bonus states as an array of RxPlatform_TimedBonusState.
	/// </summary>
	public class RxPlatform_TimedBonusStateMessage : engine.network.RxNetMessageBase {
		
		new public const int messageId = 32887;
		new public const bool fixedSize = false;
		
		/// <summary>
		/// FromBinary fills this existing instance through Read_object_array, so the field starts
		/// as an empty vector instead of null.
		/// </summary>
		public Vector<game.messages.platform.RxPlatform_TimedBonusState> bonuses = new Vector<game.messages.platform.RxPlatform_TimedBonusState>(0, false);
		
		public RxPlatform_TimedBonusStateMessage() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			// The size depends entirely on the array, each element being sized through its own
			// GetBinarySize.
			return RxNetMessageBase.GetSize_object_array(bonuses, typeof(game.messages.platform.RxPlatform_TimedBonusState), __referenceDate);
		}
		
		public override int GetId()
		{
			return game.messages.platform.RxPlatform_TimedBonusStateMessage.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.platform.RxPlatform_TimedBonusStateMessage.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_object_array(__data, bonuses, typeof(game.messages.platform.RxPlatform_TimedBonusState), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			RxNetMessageBase.Read_object_array(__data, bonuses, typeof(game.messages.platform.RxPlatform_TimedBonusState), __referenceDate);
		}
		
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// A currency name with an amount; it has no messageId, so it is meant to appear nested inside
	/// another message.
	/// </summary>
	public class RxPlatform_TokenCurrency : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = false;
		
		public string name;
		public int quantity;
		
		public RxPlatform_TokenCurrency() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			// The 4 covers quantity, the int32 field; name varies in length.
			return RxNetMessageBase.GetSize_String(name) + 4;
		}
		
		/// <summary>
		/// Here the string comes before the integer, unlike RxPetRaiding_Reward, which writes its
		/// quantity first.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
		  RxNetMessageBase.Write_String(__data, name);
          RxNetMessageBase.Write_int32(__data, quantity);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			name = RxNetMessageBase.Read_String(__data);
			quantity = RxNetMessageBase.Read_int32(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.platform {
	/// <summary>
	/// Sends the avatar id the player wants to switch to; RxPlatform_PlayerAvatarUpdated is the
	/// message that names a player together with an avatar.
	/// </summary>
	public class RxPlatform_UpdateAvatar : engine.network.RxNetMessageBase {
		
		new public const int messageId = 45477;
		new public const bool fixedSize = false;
		
		public string avatarId;
		
		public RxPlatform_UpdateAvatar() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(avatarId);
		}
		
		public override int GetId()
		{
			return game.messages.platform.RxPlatform_UpdateAvatar.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.platform.RxPlatform_UpdateAvatar.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, avatarId);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			avatarId = RxNetMessageBase.Read_String(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.playerStats {
	/// <summary>
	/// One player's statistics, sent as an element of RxPlayerStats_ResponseMessage's data array;
	/// it has no messageId.
	/// </summary>
	public class RxPlayerStats_Data : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = false;
		
		public string playerId;
		public string avatarId;
		public string guildId;
		public double lastActive = double.NaN;
		public uint playerLevel;
		public string lastCompletedMapId;
		public string lastCompletedMissionId;
		/// <summary>
		/// Written with Write_uint8, so it travels as a single byte.
		/// </summary>
		public uint hasCompletedReferralTriggerMission;
		
		public RxPlayerStats_Data() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			// Strings, the variable-length playerLevel and the date are sized individually; the
			// constant 33 covers the fields without a size helper here, namely guildId and
			// playerId written as RxGukey and the uint8 flag.
			return RxNetMessageBase.GetSize_String(avatarId) + RxNetMessageBase.GetSize_uintv(playerLevel) + RxNetMessageBase.GetSize_RxDate(lastActive, __referenceDate) + RxNetMessageBase.GetSize_String(lastCompletedMapId) + RxNetMessageBase.GetSize_String(lastCompletedMissionId) + 33;
		}
		
		/// <summary>
		/// The wire order starts with lastCompletedMissionId and ends with the referral flag,
		/// interleaving the two RxGukey ids with the strings; FromBinary repeats it exactly.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, lastCompletedMissionId);
          RxNetMessageBase.Write_uintv(__data, playerLevel);
          RxNetMessageBase.Write_RxGukey(__data, guildId);
		  RxNetMessageBase.Write_String(__data, lastCompletedMapId);
          RxNetMessageBase.Write_RxGukey(__data, playerId);
		  RxNetMessageBase.Write_String(__data, avatarId);
          RxNetMessageBase.Write_RxDate(__data, lastActive, __referenceDate);
          RxNetMessageBase.Write_uint8(__data, hasCompletedReferralTriggerMission);
		}
		
		/// <summary>
		/// Each read matches the corresponding write; the date uses the same __referenceDate as on
		/// the writing side.
		/// </summary>
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			lastCompletedMissionId = RxNetMessageBase.Read_String(__data);
			playerLevel = RxNetMessageBase.Read_uintv(__data);
			guildId = RxNetMessageBase.Read_RxGukey(__data);
			lastCompletedMapId = RxNetMessageBase.Read_String(__data);
			playerId = RxNetMessageBase.Read_RxGukey(__data);
			avatarId = RxNetMessageBase.Read_String(__data);
			lastActive = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			hasCompletedReferralTriggerMission = RxNetMessageBase.Read_uint8(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.playerStats {
	/// <summary>
	/// Asks for statistics of the players whose ids are listed.
	/// </summary>
	public class RxPlayerStats_RequestMessage : engine.network.RxNetMessageBase {
		
		new public const int messageId = 1281;
		new public const bool fixedSize = false;
		
		/// <summary>
		/// Ids are written with the RxGukey array helpers rather than as plain strings; FromBinary
		/// reads into this existing vector.
		/// </summary>
		public Vector<string> ids = new Vector<string>(0, false);
		
		public RxPlayerStats_RequestMessage() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			// The size comes entirely from GetSize_RxGukey_array over ids; there is no other
			// field.
			return RxNetMessageBase.GetSize_RxGukey_array(ids);
		}
		
		public override int GetId()
		{
			return game.messages.playerStats.RxPlayerStats_RequestMessage.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.playerStats.RxPlayerStats_RequestMessage.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_RxGukey_array(__data, ids);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			RxNetMessageBase.Read_RxGukey_array(__data, ids);
		}
		
	} // endclass
} // endpackage


namespace game.messages.playerStats {
	/// <summary>
	/// Answers a stats request with one RxPlayerStats_Data entry per player.
	/// </summary>
	public class RxPlayerStats_ResponseMessage : engine.network.RxNetMessageBase {
		
		new public const int messageId = 60905;
		new public const bool fixedSize = false;
		
		/// <summary>
		/// Read in place by Read_object_array; each element is converted by RxPlayerStats_Data's
		/// own ToBinary and FromBinary.
		/// </summary>
		public Vector<game.messages.playerStats.RxPlayerStats_Data> data = new Vector<game.messages.playerStats.RxPlayerStats_Data>(0, false);
		
		public RxPlayerStats_ResponseMessage() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_object_array(data, typeof(game.messages.playerStats.RxPlayerStats_Data), __referenceDate);
		}
		
		public override int GetId()
		{
			return game.messages.playerStats.RxPlayerStats_ResponseMessage.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.playerStats.RxPlayerStats_ResponseMessage.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_object_array(__data, data, typeof(game.messages.playerStats.RxPlayerStats_Data), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			RxNetMessageBase.Read_object_array(__data, data, typeof(game.messages.playerStats.RxPlayerStats_Data), __referenceDate);
		}
		
	} // endclass
} // endpackage
