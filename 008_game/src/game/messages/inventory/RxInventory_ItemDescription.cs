/*
 * Describes one inventory item for the network and converts it to and from a ByteArray. It
 * combines four nested records (static, summary, dynamic and presentation info) with its own
 * price, stat and custom attribute fields. GetBinarySize, ToBinary and FromBinary each visit all
 * of them. ToBinary and FromBinary walk the fields in one fixed order that differs from the
 * declaration order, so the two must always change together. The LOCATION_* and KEY_* constants
 * name equipment slots as numbers and as strings, and no code in this class reads them.
 */
using flash.utils;
using System;
using _root;
using game.messages.inventory;
using game.messages.inventoryPresentation;
using engine.network;
using game.messages;

#pragma warning disable 109

namespace game.messages.inventory {
	public class RxInventory_ItemDescription : RxNetMessageBase {
		/// <summary>
		/// Slot numbers are not grouped by body area and run from 0 (LOCATION_HAND_SECONDARY) up to
		/// 60; LOCATION_MAX is 61, one past the highest listed slot.
		/// </summary>
		public const uint LOCATION_CAPE = 13u;
		public const string KEY_SPRITE = "sprite";
		public const uint LOCATION_CLOTHING_CAPE = 20u;
		public const string KEY_CAPE = "cape";
		public const uint LOCATION_EARRING_1 = 24u;
		public const uint LOCATION_EARRING_2 = 25u;
		public const string KEY_TER_TANK = "ter_tank";
		public const uint LOCATION_HEAD = 6u;
		/// <summary>
		/// Keys name slot families rather than single slots: there is one KEY_EARRING for both
		/// earring locations, and KEY_FINGER, KEY_CHARM and KEY_SKILL_RUNE likewise each stand for
		/// several locations.
		/// </summary>
		public const string KEY_EARRING = "earring";
		public const uint LOCATION_SKILL_RUNE_18 = 60u;
		public const uint LOCATION_HAND_SECONDARY = 0u;
		public const uint LOCATION_TER_DAMAGE = 54u;
		public const uint LOCATION_SHOULDERS = 3u;
		public const string KEY_BELT = "belt";
		public const uint LOCATION_TOURNAMENT_WISP = 45u;
		public const string KEY_FEET = "feet";
		public const string KEY_TOURNAMENT_WISP = "tournament_wisp";
		public const string KEY_CLOTHING_HELM = "clothing_helm";
		public const uint LOCATION_CHARM_1 = 7u;
		public const uint LOCATION_CHARM_2 = 8u;
		public const string KEY_PRI_DAMAGE = "pri_damage";
		public const string KEY_CLOTHING_BOOTS = "clothing_boots";
		public const string KEY_PRI_TANK = "pri_tank";
		public const uint LOCATION_HAND_PRIMARY = 1u;
		public const uint LOCATION_BELT = 26u;
		public const uint LOCATION_CLOTHING_GLOVES = 19u;
		/// <summary>
		/// The hand keys differ from the constant names: primary is "main", secondary is "off", and
		/// the clothing hand slots use "clothing_main" and "clothing_off".
		/// </summary>
		public const string KEY_HAND_PRIMARY = "main";
		public const uint LOCATION_TALISMAN = 28u;
		public const uint LOCATION_FINGER_2 = 12u;
		public const uint LOCATION_FINGER_1 = 11u;
		public const string KEY_HEAD = "head";
		public const string KEY_TER_SUPPORT = "ter_support";
		public const uint LOCATION_FACE = 10u;
		public const uint LOCATION_SEC_SUPPORT = 52u;
		public const string KEY_SHOULDERS = "shoulders";
		public const uint LOCATION_CROWN = 27u;
		public const string KEY_SKILL_RUNE = "skill_rune";
		public const string KEY_CLOTHING_BANNER = "clothing_banner";
		public const uint LOCATION_CLOTHING_BOOTS = 18u;
		public const uint LOCATION_PRI_DAMAGE = 48u;
		public const uint LOCATION_CLOTHING_HAND_PRIMARY = 22u;
		public const string KEY_TALISMAN = "talisman";
		public const string KEY_TER_DAMAGE = "ter_damage";
		public const uint LOCATION_NECK = 9u;
		public const string KEY_TROPHY = "trophy";
		public const string KEY_CLOTHING_CAPE = "clothing_cape";
		public const uint LOCATION_SPRITE = 30u;
		public const string KEY_CLOTHING_SHOULDERS = "clothing_shoulders";
		public const uint LOCATION_EVENT_WISP = 46u;
		public const uint LOCATION_CLOTHING_CHEST = 17u;
		public const string KEY_BODY = "body";
		public const uint LOCATION_TER_TANK = 53u;
		public const uint LOCATION_MAX = 61u;
		public const uint LOCATION_SEC_DAMAGE = 51u;
		public const uint LOCATION_CLASS_INSIGNIA = 56u;
		public const uint INVENTORY_INVALID = 65535u;
		public const uint LOCATION_FEET = 5u;
		public const string KEY_SEC_DAMAGE = "sec_damage";
		public const uint LOCATION_SEC_TANK = 50u;
		public const uint LOCATION_HANDS = 4u;
		public const string KEY_CLASS_INSIGNIA = "class_insignia";
		public const string KEY_SEC_TANK = "sec_tank";
		public const string KEY_CLOTHING_GLOVES = "clothing_gloves";
		public const string KEY_CLOTHING_HAND_PRIMARY = "clothing_main";
		public const uint LOCATION_CURIO = 29u;
		public const string KEY_CROWN = "crown";
		public const uint LOCATION_BODY = 2u;
		public const uint LOCATION_SKILL_RUNE_10 = 40u;
		public const uint LOCATION_SKILL_RUNE_11 = 41u;
		public const uint LOCATION_SKILL_RUNE_12 = 42u;
		public const uint LOCATION_SKILL_RUNE_13 = 43u;
		public const uint LOCATION_SKILL_RUNE_14 = 44u;
		public const uint LOCATION_SKILL_RUNE_15 = 57u;
		public const uint LOCATION_SKILL_RUNE_16 = 58u;
		public const uint LOCATION_SKILL_RUNE_17 = 59u;
		public const string KEY_CLOTHING_CHEST = "clothing_chest";
		public const string KEY_FINGER = "finger";
		public const uint LOCATION_SKILL_RUNE_8 = 38u;
		public const uint LOCATION_SKILL_RUNE_9 = 39u;
		public const uint LOCATION_SKILL_RUNE_6 = 36u;
		public const uint LOCATION_SKILL_RUNE_7 = 37u;
		public const uint LOCATION_SKILL_RUNE_4 = 34u;
		public const uint LOCATION_SKILL_RUNE_5 = 35u;
		public const uint LOCATION_SKILL_RUNE_2 = 32u;
		public const uint LOCATION_SKILL_RUNE_3 = 33u;
		/// <summary>
		/// Rune slots 1 to 14 are contiguous at 31 to 44, but slots 15 to 18 sit at 57 to 60. So
		/// LOCATION_SKILL_RUNE_1 + n - 1 is right only up to n = 14; n = 15 gives 45, which is
		/// LOCATION_TOURNAMENT_WISP.
		/// </summary>
		public const uint LOCATION_SKILL_RUNE_1 = 31u;
		public const string KEY_SEC_SUPPORT = "sec_support";
		public const uint LOCATION_PRI_TANK = 47u;
		public const string KEY_CURIO = "curio";
		public const uint LOCATION_CLOTHING_HAND_SECONDARY = 23u;
		public const string KEY_NECK = "neck";
		public const uint LOCATION_TER_SUPPORT = 55u;
		public const string KEY_EVENT_WISP = "event_wisp";
		public const string KEY_CHARM = "charm";
		public const uint LOCATION_CLOTHING_SHOULDERS = 16u;
		public const string KEY_HANDS = "hands";
		public const uint LOCATION_PRI_SUPPORT = 49u;
		public const uint LOCATION_TROPHY = 14u;
		public const string KEY_FACE = "face";
		public const string KEY_PRI_SUPPORT = "pri_support";
		public const uint LOCATION_CLOTHING_BANNER = 21u;
		public const uint LOCATION_CLOTHING_HELM = 15u;
		public const string KEY_CLOTHING_HAND_SECONDARY = "clothing_off";
		public const string KEY_HAND_SECONDARY = "off";

		/// <summary>
		/// The nested records are created up front so FromBinary can fill them in place; setting
		/// one to null makes all three serialization methods throw.
		/// </summary>
		public RxInventory_ItemStaticInfo staticInfo = new RxInventory_ItemStaticInfo();
		public RxInventory_ItemSummaryInfo summaryInfo = new RxInventory_ItemSummaryInfo();
		public RxInventory_ItemDynamicInfo dynamicInfo = new RxInventory_ItemDynamicInfo();
		public RxInventoryPresentation_Info presentationInfo = new RxInventoryPresentation_Info();
		public uint gukey;
		/// <summary>
		/// armor and damage start as NaN, not 0, and ToBinary writes them as they stand, so a
		/// description whose stats were never set is sent with NaN.
		/// </summary>
		public double armor = Double.NaN;
		public double damage = Double.NaN;
		/// <summary>
		/// FromBinary reads into both custom attribute vectors in place, so they must stay
		/// non-null; names and magnitudes go out as separate arrays at different points in the
		/// stream.
		/// </summary>
		public Vector<string> customAttributeNames = new Vector<string>(0u, false);
		public int cost;
		public int sell;
		public int sellCurrency;
		public string sellItem;
		public Vector<double> customAttributeMagnitudes = new Vector<double>(0u, false);

		/// <summary>
		/// Defaults to -1 and travels as one signed byte through Write_int8 and Read_int8.
		/// </summary>
		public int highPriorityPlayer = -1;

		public new const bool fixedSize = false;

		public RxInventory_ItemDescription() {
		}

		public override int GetBinarySize
			(
				double __referenceDate
			) {

			// The total is each variable-length part, measured by its helper or nested
			// GetBinarySize, plus 22 bytes for the fixed-width fields. Adding or widening a fixed
			// field means changing that constant as well as both serializers.
			return RxNetMessageBase.GetSize_uintv(this.gukey) +
				this.staticInfo.GetBinarySize(__referenceDate) +
				this.summaryInfo.GetBinarySize(__referenceDate) +
				this.dynamicInfo.GetBinarySize(__referenceDate) +
				this.presentationInfo.GetBinarySize(__referenceDate) +
				RxNetMessageBase.GetSize_String_array(this.customAttributeNames) +
				RxNetMessageBase.GetSize_float_array(this.customAttributeMagnitudes) +
				RxNetMessageBase.GetSize_String(this.sellItem) +
			22;
		}

		public override void ToBinary
			(
				ByteArray __data,
				double __referenceDate
			) {

			// This write sequence is the wire format. Any field moved or added here must be moved
			// or added at the same point in FromBinary, or every later field is read from the
			// wrong bytes.
			this.staticInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_String(__data, this.sellItem);
			RxNetMessageBase.Write_String_array(__data, this.customAttributeNames);
			this.presentationInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_int32(__data, this.sellCurrency);
			RxNetMessageBase.Write_float(__data, this.armor);
			RxNetMessageBase.Write_float(__data, this.damage);
			// gukey uses the variable-length uintv encoding, so its size depends on its value and
			// is measured in GetBinarySize rather than counted in the 22.
			RxNetMessageBase.Write_uintv(__data, this.gukey);
			RxNetMessageBase.Write_int8(__data, this.highPriorityPlayer);
			RxNetMessageBase.Write_int32(__data, this.cost);
			this.dynamicInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_int32(__data, this.sell);
			this.summaryInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_float_array(__data, this.customAttributeMagnitudes);
		}

		public override void FromBinary
			(
				ByteArray __data,
				double __referenceDate
			) {

			// Nested records and vectors are filled in place, while plain fields are overwritten,
			// so defaults such as NaN armor or -1 highPriorityPlayer last only until a read.
			this.staticInfo.FromBinary(__data, __referenceDate);
			this.sellItem = RxNetMessageBase.Read_String(__data);
			RxNetMessageBase.Read_String_array(__data, this.customAttributeNames);
			this.presentationInfo.FromBinary(__data, __referenceDate);
			this.sellCurrency = RxNetMessageBase.Read_int32(__data);
			this.armor = RxNetMessageBase.Read_float(__data);
			this.damage = RxNetMessageBase.Read_float(__data);
			this.gukey = RxNetMessageBase.Read_uintv(__data);
			this.highPriorityPlayer = RxNetMessageBase.Read_int8(__data);
			this.cost = RxNetMessageBase.Read_int32(__data);
			this.dynamicInfo.FromBinary(__data, __referenceDate);
			this.sell = RxNetMessageBase.Read_int32(__data);
			this.summaryInfo.FromBinary(__data, __referenceDate);
			RxNetMessageBase.Read_float_array(__data, this.customAttributeMagnitudes);
		}
	}
}
