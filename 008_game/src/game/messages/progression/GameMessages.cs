/*
 * Defines progression messages over RxNetMessageBase: string constants for map names and
 * map-change reasons, a debug request to unlock or complete a map, the initial level mastery list
 * with its per-map element, and a fixed-size map state record with bit flags. Each serializable
 * class writes and reads its fields in one matching sequence. Classes without a messageId, such as
 * RxProgression_LevelMasteryData, travel inside the arrays of other messages.
 */
using PlayScript;

using flash.errors;
using flash.utils;
using System.Security.Cryptography;
using engine.network;
using game.ui;
using game.data;

using game.constants;
using _root;

namespace game.messages.progression {
	/// <summary>
	/// Holds only string constants for map names and map-change reasons; it has no fields and no
	/// serialization overrides.
	/// </summary>
	public class RxProgression_Constants : engine.network.RxNetMessageBase {

		public const string MAP_NAME_HUB = "b01mhub";
		public const string MAP_NAME_INTRO = "intro";
		public const string MAP_REASON_MATCHED = "matched";
		public const string MAP_NAME_DEFAULT = "default";
		public const string MAP_REASON_LEAVE_PARTY = "leaveParty";
		public const string MAP_REASON_RECONNECT = "reconnect";
		public const string MAP_NAME_NONE = "none";
		public const string MAP_NAME_FIRST = "b01m001";
		public const string MAP_NAME_EMPTYLEVEL = "emptylevel";
		
		public RxProgression_Constants() : base() {
		}
	} // endclass
} // endpackage


namespace game.messages.progression {
	/// <summary>
	/// Debug request naming a map and whether to unlock it or mark it completed.
	/// </summary>
	public class RxProgression_DebugRequestUnlockMap : engine.network.RxNetMessageBase {
		
		new public const int messageId = 60149;
		new public const bool fixedSize = false;
		
		/// <summary>
		/// The two values accepted in complete: 0 unlocks the map, 1 completes it.
		/// </summary>
		public const uint UNLOCK_MAP = 0;
		public const uint COMPLETE_MAP = 1;
		public string mapName;
		public uint complete;
		
		public RxProgression_DebugRequestUnlockMap() : base() {
		}

		/// <summary>
		/// The 1 is the single byte of complete, written with Write_uint8; mapName varies in
		/// length.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(mapName) + 1;
		}
		
		public override int GetId()
		{
			return game.messages.progression.RxProgression_DebugRequestUnlockMap.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.progression.RxProgression_DebugRequestUnlockMap.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		/// <summary>
		/// The flag byte precedes the map name, and FromBinary reads it first.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_uint8(__data, complete);
          RxNetMessageBase.Write_String(__data, mapName);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			complete = RxNetMessageBase.Read_uint8(__data);
			mapName = RxNetMessageBase.Read_String(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.progression {
	/// <summary>
	/// Delivers the mastery scores for all levels at once as an array of
	/// RxProgression_LevelMasteryData.
	/// </summary>
	public class RxProgression_InitialLevelMasteryStatus : engine.network.RxNetMessageBase {
		
		new public const int messageId = 62128;
		new public const bool fixedSize = false;
		
		public Vector<game.messages.progression.RxProgression_LevelMasteryData> levelMasteryData = new Vector<game.messages.progression.RxProgression_LevelMasteryData>(0, false);
		
		public RxProgression_InitialLevelMasteryStatus() : base() {
		}

		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_object_array(levelMasteryData, typeof(game.messages.progression.RxProgression_LevelMasteryData), __referenceDate);
		}
		
		public override int GetId()
		{
			return game.messages.progression.RxProgression_InitialLevelMasteryStatus.messageId;
		}
		
		public override bool IsFixedSize() {
			return game.messages.progression.RxProgression_InitialLevelMasteryStatus.fixedSize;
		}
		
		public override bool IsCompressed() {
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_object_array(__data, levelMasteryData, typeof(game.messages.progression.RxProgression_LevelMasteryData), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			RxNetMessageBase.Read_object_array(__data, levelMasteryData, typeof(game.messages.progression.RxProgression_LevelMasteryData), __referenceDate);
		}
		
	} // endclass
} // endpackage


namespace game.messages.progression {
	/// <summary>
	/// One map's mastery score; it has no messageId and appears as an element of levelMasteryData.
	/// </summary>
	public class RxProgression_LevelMasteryData : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = false;
		
		public string baseMapName;
		public uint masteryScore;
		
		public RxProgression_LevelMasteryData() : base() {
		}

		/// <summary>
		/// Both parts vary in length, since masteryScore is a uintv, so there is no constant term.
		/// </summary>
		public override int GetBinarySize(double __referenceDate) {
			return RxNetMessageBase.GetSize_String(baseMapName) + RxNetMessageBase.GetSize_uintv(masteryScore);
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_String(__data, baseMapName);
          RxNetMessageBase.Write_uintv(__data, masteryScore);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			baseMapName = RxNetMessageBase.Read_String(__data);
			masteryScore = RxNetMessageBase.Read_uintv(__data);
		}
		
	} // endclass
} // endpackage


namespace game.messages.progression {
	/// <summary>
	/// A fixed-size record of a map row and its state flags; it overrides neither GetBinarySize nor
	/// GetId.
	/// </summary>
	public class RxProgression_MapState : engine.network.RxNetMessageBase {
		
		new public const bool fixedSize = true;

		/// <summary>
		/// The four state values 1, 2, 4 and 8 are distinct bits and combine with bitwise OR; for
		/// example, an unlocked and completed map has flags 1 | 2 = 3, and (flags &amp;
		/// STATE_COMPLETED) != 0 tests one state.
		/// </summary>
		public const uint STATE_NEW = 4;
		public const uint STATE_VIEWED = 8;

		/// <summary>
		/// 3 is the 2 bytes of the uint16 csvRow plus the 1 byte of the uint8 flags; it must change
		/// together with any field added to ToBinary.
		/// </summary>
		public const int binarySize = 3; // byte size of fixed-size message class game.messages.progression.RxProgression_MapState
		public const uint STATE_COMPLETED = 2;
		public const uint STATE_UNLOCKED = 1;
		
		public uint csvRow;

		/// <summary>
		/// Written with Write_uint8, so its meaningful range is 0 to 255; the defined states use
		/// only the low four bits.
		/// </summary>
		public uint flags;
		
		public RxProgression_MapState() : base() {
		}

		/// <summary>
		/// csvRow is written with Write_uint16, limiting it to 0 to 65535, and it precedes flags on
		/// the wire.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
          RxNetMessageBase.Write_uint16(__data, csvRow);
          RxNetMessageBase.Write_uint8(__data, flags);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
			csvRow = RxNetMessageBase.Read_uint16(__data);
			flags = RxNetMessageBase.Read_uint8(__data);
		}
		
	} // endclass
} // endpackage
