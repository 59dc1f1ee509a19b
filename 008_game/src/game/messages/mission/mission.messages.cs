/*
 * Defines the network message classes for character reset, achievements, arena, missions, offline
 * progression and PvP. Each class subclasses RxNetMessageBase and turns its public fields into
 * bytes and back through that base class's static Write_, Read_ and GetSize_ helpers. Every class
 * with a messageId returns it from GetId, reports its byte count from GetBinarySize, and returns
 * constant answers from IsFixedSize and IsCompressed. ToBinary and FromBinary visit the fields in
 * one shared order, which often differs from the order the fields are declared, so those two
 * methods alone define the wire layout. Date fields are sized, written and read against a
 * caller-supplied reference date, and two id-less classes serve only as elements of object arrays.
 */
using System.Runtime;
using engine.network;
using _root;
using flash.utils;
namespace game.messages.login
{
    /// <summary>
    /// Carries no payload, so the message id alone is the whole signal: size 0, fixed size, and
    /// ToBinary and FromBinary touch no bytes.
    /// </summary>
    public class RxLogin_ResetCharacterMessage : RxNetMessageBase
    {
        public const int messageId = 23596;
        // Fields
        // Size determination
        // Metadata
        public const int binarySize = 0;
        /// <summary>
        /// binarySize and fixedSize repeat what GetBinarySize and IsFixedSize return, so a change
        /// to one of them must be made to the other as well, or the two will disagree.
        /// </summary>
        public const bool fixedSize = true;
        // Default constructor
        public RxLogin_ResetCharacterMessage()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        /// <summary>
        /// Writes nothing, which matches the size of 0 reported above.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }

}
namespace game.messages.mission
{
    /// <summary>
    /// Reports progress on one achievement: an id, a counter, a completion value and two further
    /// string ids. The payload size varies because three of the fields are strings.
    /// </summary>
    public class RxAchievement_ProgressUpdate : RxNetMessageBase
    {
        public const int messageId = 41092;
        // Fields
        public string achievementId;
        public int count;
        /// <summary>
        /// Declared as uint but sent in a single byte by Write_uint8, so only values 0 to 255 fit
        /// the room the wire gives it.
        /// </summary>
        public uint complete;
        public string googlePlayId;
        public string gameCenterId;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxAchievement_ProgressUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The trailing 5 covers the fixed-width fields: 4 bytes for the int32 count plus 1
            // byte for the uint8 complete. Each string adds whatever GetSize_String reports for
            // it; for example, string sizes of 10, 3 and 3 give a total of 21.
            return RxNetMessageBase.GetSize_String(this.achievementId) + RxNetMessageBase.GetSize_String(this.googlePlayId) + RxNetMessageBase.GetSize_String(this.gameCenterId) + 5;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is achievementId, count, googlePlayId, complete, gameCenterId, which
            // interleaves strings with fixed fields. FromBinary must read in exactly this order,
            // or every field after a mismatch is decoded from the wrong bytes.
            RxNetMessageBase.Write_String(__data, this.achievementId);
            RxNetMessageBase.Write_int32(__data, this.count);
            RxNetMessageBase.Write_String(__data, this.googlePlayId);
            RxNetMessageBase.Write_uint8(__data, this.complete);
            RxNetMessageBase.Write_String(__data, this.gameCenterId);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            // Reads the fields in the same order ToBinary writes them.
            this.achievementId = RxNetMessageBase.Read_String(__data);
            this.count = RxNetMessageBase.Read_int32(__data);
            this.googlePlayId = RxNetMessageBase.Read_String(__data);
            this.complete = RxNetMessageBase.Read_uint8(__data);
            this.gameCenterId = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// Sends one int32 crown count, so the size is a constant 4 bytes.
    /// </summary>
    public class RxArena_CrownUpdate : RxNetMessageBase
    {
        public const int messageId = 60810;
        // Fields
        public int numberOfCrowns;

        // Size determination
        // Metadata
        public const int binarySize = 4;
        public const bool fixedSize = true;
        // Default constructor
        public RxArena_CrownUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // 4 bytes for the single int32; this matches binarySize above.
            return 4;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_int32(__data, this.numberOfCrowns);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.numberOfCrowns = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Sends a date and an int32 interval. The size is not fixed because the encoded width of the
    /// date comes from GetSize_RxDate and depends on the reference date.
    /// </summary>
    public class RxArena_EnergyRegenUpdate : RxNetMessageBase
    {
        public const int messageId = 11180;
        // Fields
        public double lastRegenTime = double.NaN;
        public int regenInterval;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxArena_EnergyRegenUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The date's size depends on both the value and __referenceDate, so the same reference
            // date must be passed here and to ToBinary; the +4 is the int32 regenInterval.
            return RxNetMessageBase.GetSize_RxDate(this.lastRegenTime, __referenceDate) + 4;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Writes the date first and the interval second. RxPvP_EnergyRegenUpdate carries the
            // same two fields in the opposite order, so the two layouts cannot be read with each
            // other's code.
            RxNetMessageBase.Write_RxDate(__data, this.lastRegenTime, __referenceDate);
            RxNetMessageBase.Write_int32(__data, this.regenInterval);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.lastRegenTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            this.regenInterval = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Sends an arena rank in one byte, so the size is a constant 1 and ranks above 255 do not fit.
    /// </summary>
    public class RxArena_LastArenaRankUpdate : RxNetMessageBase
    {
        public const int messageId = 49066;
        // Fields
        public uint arenaRank;

        // Size determination
        // Metadata
        public const int binarySize = 1;
        public const bool fixedSize = true;
        // Default constructor
        public RxArena_LastArenaRankUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 1;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_uint8(__data, this.arenaRank);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.arenaRank = RxNetMessageBase.Read_uint8(__data);
        }
    }

    /// <summary>
    /// A payload-free signal like the reset message: size 0, and nothing is written or read.
    /// </summary>
    public class RxArena_ReadyForMatch : RxNetMessageBase
    {
        public const int messageId = 43172;
        // Fields
        // Size determination
        // Metadata
        public const int binarySize = 0;
        public const bool fixedSize = true;
        // Default constructor
        public RxArena_ReadyForMatch()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }

    /// <summary>
    /// Carries a single date, so its whole size comes from the date encoding and there is no fixed
    /// part.
    /// </summary>
    public class RxArena_ReadyTimeSync : RxNetMessageBase
    {
        public const int messageId = 7541;
        // Fields
        public double enterTime = double.NaN;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxArena_ReadyTimeSync()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // No constant is added because the date is the only field; the result changes with
            // __referenceDate, so sizing and writing must use the same reference date.
            return RxNetMessageBase.GetSize_RxDate(this.enterTime, __referenceDate);
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_RxDate(__data, this.enterTime, __referenceDate);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.enterTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
        }
    }

    /// <summary>
    /// Carries one byte-wide value, force, so the size is a constant 1.
    /// </summary>
    public class RxArena_StartMatch : RxNetMessageBase
    {
        public const int messageId = 51731;
        // Fields
        public uint force;

        // Size determination
        // Metadata
        public const int binarySize = 1;
        public const bool fixedSize = true;
        // Default constructor
        public RxArena_StartMatch()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 1;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_uint8(__data, this.force);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.force = RxNetMessageBase.Read_uint8(__data);
        }
    }

    /// <summary>
    /// Another id-only signal with an empty payload.
    /// </summary>
    public class RxMission_BountiesGranted : RxNetMessageBase
    {
        public const int messageId = 9218;
        // Fields
        // Size determination
        // Metadata
        public const int binarySize = 0;
        public const bool fixedSize = true;
        // Default constructor
        public RxMission_BountiesGranted()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }

    /// <summary>
    /// Sends completed mission ids one page at a time, with the page's index and the total page
    /// count around the list.
    /// </summary>
    public class RxMission_CompletedMissionsUpdate : RxNetMessageBase
    {
        /// <summary>
        /// The serialization below never consults this constant; the array written is whatever
        /// completedMissions holds.
        /// </summary>
        public const int PAGE_SIZE = 256;
        public const int messageId = 28048;
        // Fields
        public Vector<string> completedMissions = new Vector<string>(0, false);
        public int pageIndex;
        public int numPages;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxMission_CompletedMissionsUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +8 covers the two int32 fields, pageIndex and numPages; the string array sizes
            // itself through GetSize_String_array.
            return RxNetMessageBase.GetSize_String_array(this.completedMissions) + 8;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The order is pageIndex, then the array, then numPages, so the page count sits after
            // a variable-length block and can only be read once the whole array has been consumed.
            RxNetMessageBase.Write_int32(__data, this.pageIndex);
            RxNetMessageBase.Write_String_array(__data, this.completedMissions);
            RxNetMessageBase.Write_int32(__data, this.numPages);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.pageIndex = RxNetMessageBase.Read_int32(__data);
            RxNetMessageBase.Read_String_array(__data, this.completedMissions);
            this.numPages = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Holds only constants: it has no messageId and overrides no serialization methods.
    /// </summary>
    public class RxMission_Constants : RxNetMessageBase
    {
        /// <summary>
        /// -1 lies outside the non-negative range of slot indexes and fits the int32 slot fields of
        /// the operation messages.
        /// </summary>
        public const int INVALID_SLOT = -1;
        /// <summary>
        /// The slot count is typed uint, while the slot fields elsewhere in this file are signed
        /// int.
        /// </summary>
        public const uint NUM_MISSION_SLOTS = 3;
        // Fields
        // Size determination
        // Metadata
        // Default constructor
        public RxMission_Constants()
        {
        }
    }

    /// <summary>
    /// Sends one int32 friend count at a constant 4 bytes.
    /// </summary>
    public class RxMission_FriendsListUpdated : RxNetMessageBase
    {
        public const int messageId = 50907;
        // Fields
        public int numFriends;

        // Size determination
        // Metadata
        public const int binarySize = 4;
        public const bool fixedSize = true;
        // Default constructor
        public RxMission_FriendsListUpdated()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_int32(__data, this.numFriends);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.numFriends = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Asks for a reward by schedule id and mission row. The size varies with the length of the
    /// schedule string.
    /// </summary>
    public class RxMission_GetRewardRequest : RxNetMessageBase
    {
        public const int messageId = 1304;
        public string scheduleId;
        public int missionRow;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxMission_GetRewardRequest()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +4 is the int32 missionRow; scheduleId is sized by GetSize_String.
            return RxNetMessageBase.GetSize_String(this.scheduleId) + 4;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // missionRow goes out before scheduleId, the reverse of the declaration order, and
            // FromBinary follows the same sequence.
            RxNetMessageBase.Write_int32(__data, this.missionRow);
            RxNetMessageBase.Write_String(__data, this.scheduleId);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.missionRow = RxNetMessageBase.Read_int32(__data);
            this.scheduleId = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// Returns the rewards as one string, so the whole size is that string's GetSize_String value.
    /// </summary>
    public class RxMission_GetRewardResponse : RxNetMessageBase
    {
        public const int messageId = 37160;
        public string combinedRewards;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxMission_GetRewardResponse()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return RxNetMessageBase.GetSize_String(this.combinedRewards);
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_String(__data, this.combinedRewards);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.combinedRewards = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// Holds only result codes and overrides no serialization methods. All codes from 0 to 8 fit in
    /// one byte, the width RxMission_OperationResult uses for its result field.
    /// </summary>
    public class RxMission_MissionOperationResult : RxNetMessageBase
    {
        public const uint SUCCESS = 0;
        public const uint ALREADY_UNLOCKED = 1;
        public const uint INSUFFICIENT_FUNDS = 2;
        public const uint INVALID_MISSION = 3;
        public const uint MISSION_UNAVAILABLE = 4;
        public const uint UNKNOWN_ERROR = 5;
        public const uint ALREADY_COMPLETED = 6;
        public const uint PREREQS_NOT_MET = 7;
        public const uint ALREADY_ACTIVE = 8;
        // Fields
        // Size determination
        // Metadata
        // Default constructor
        public RxMission_MissionOperationResult()
        {
        }
    }

    /// <summary>
    /// A schedule entry with no messageId or GetId override; it is serialized only as an element of
    /// RxMission_MissionScheduleUpdate.missions through the object-array helpers.
    /// </summary>
    public class RxMission_MissionScheduleData : RxNetMessageBase
    {
        // Fields
        public string missionId;
        public int missionRow;
        /// <summary>
        /// Each has-flag is written separately from its date, and both are always written whatever
        /// the flag holds, so an unset date (NaN by default) is still passed to Write_RxDate.
        /// </summary>
        public uint hasStartDate;
        public double startDate = double.NaN;
        public uint hasEndDate;
        public double endDate = double.NaN;
        public uint hasVisibleDate;
        public double visibleDate = double.NaN;
        public string eventId;
        public string scheduleId;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxMission_MissionScheduleData()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +7 is the int32 missionRow (4 bytes) plus the three uint8 has-flags (3 bytes).
            // The three dates and three strings size themselves, and the dates depend on
            // __referenceDate.
            return RxNetMessageBase.GetSize_String(this.missionId) + RxNetMessageBase.GetSize_RxDate(this.startDate, __referenceDate) + RxNetMessageBase.GetSize_RxDate(this.endDate, __referenceDate) + RxNetMessageBase.GetSize_RxDate(this.visibleDate, __referenceDate) + RxNetMessageBase.GetSize_String(this.eventId) + RxNetMessageBase.GetSize_String(this.scheduleId) + 7;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is scheduleId, eventId, endDate, visibleDate, missionRow,
            // hasVisibleDate, missionId, hasStartDate, startDate, hasEndDate. Each flag is not
            // next to its date, so reordering either list breaks decoding.
            RxNetMessageBase.Write_String(__data, this.scheduleId);
            RxNetMessageBase.Write_String(__data, this.eventId);
            RxNetMessageBase.Write_RxDate(__data, this.endDate, __referenceDate);
            RxNetMessageBase.Write_RxDate(__data, this.visibleDate, __referenceDate);
            RxNetMessageBase.Write_int32(__data, this.missionRow);
            RxNetMessageBase.Write_uint8(__data, this.hasVisibleDate);
            RxNetMessageBase.Write_String(__data, this.missionId);
            RxNetMessageBase.Write_uint8(__data, this.hasStartDate);
            RxNetMessageBase.Write_RxDate(__data, this.startDate, __referenceDate);
            RxNetMessageBase.Write_uint8(__data, this.hasEndDate);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            // Reads the ten fields in the same order ToBinary writes them, passing the same
            // reference date to each date read.
            this.scheduleId = RxNetMessageBase.Read_String(__data);
            this.eventId = RxNetMessageBase.Read_String(__data);
            this.endDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            this.visibleDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            this.missionRow = RxNetMessageBase.Read_int32(__data);
            this.hasVisibleDate = RxNetMessageBase.Read_uint8(__data);
            this.missionId = RxNetMessageBase.Read_String(__data);
            this.hasStartDate = RxNetMessageBase.Read_uint8(__data);
            this.startDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            this.hasEndDate = RxNetMessageBase.Read_uint8(__data);
        }
    }

    /// <summary>
    /// Sends a list of schedule entries; it is the only message in this file that reports itself as
    /// compressed.
    /// </summary>
    public class RxMission_MissionScheduleUpdate : RxNetMessageBase
    {
        public const int messageId = 61151;
        // Fields
        public Vector<RxMission_MissionScheduleData> missions = new Vector<RxMission_MissionScheduleData>(0, false);

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxMission_MissionScheduleUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The typeof argument tells the array helper which element class to size, and
            // __referenceDate is passed through so each entry's dates are sized the same way they
            // will be written.
            return RxNetMessageBase.GetSize_object_array(this.missions, typeof(RxMission_MissionScheduleData), __referenceDate);
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            // Returns true, unlike every other message here.
            return true;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Each element is written with the shared reference date, so FromBinary must be given
            // the same date to decode the entries' dates.
            RxNetMessageBase.Write_object_array(__data, this.missions, typeof(RxMission_MissionScheduleData), __referenceDate);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Read_object_array(__data, this.missions, typeof(RxMission_MissionScheduleData), __referenceDate);
        }
    }

    /// <summary>
    /// Asks the server to perform one mission operation on a mission and slot. The operation is
    /// sent as a single byte.
    /// </summary>
    public class RxMission_OperationRequest : RxNetMessageBase
    {
        /// <summary>
        /// All operation codes, 0 through 13, fit in the single byte Write_uint8 gives the
        /// operation field.
        /// </summary>
        public const uint OP_ACCEPT = 0;
        public const uint OP_COMPLETE = 1;
        public const uint OP_NOTIFY_FULLSCREEN = 2;
        public const uint OP_NOTIFY_TUTORIAL_COMPLETE = 3;
        public const uint OP_ACTIVATE_BOUNTY = 4;
        public const uint OP_UNLOCK_COMPLETED_MISSION = 5;
        public const uint OP_PURCHASE_TASK_COMPLETE = 6;
        public const uint OP_MARK_VIEWED = 7;
        public const uint OP_FAIL = 8;
        public const uint OP_DEBUG_ADVANCE = 9;
        public const uint OP_DEBUG_ADVANCE_TO = 10;
        public const uint OP_NOTIFY_NAME_CHANGE = 11;
        public const uint OP_REQUEST_REFRESH = 12;
        /// <summary>
        /// No operation: the debug console's fallback, numbered after the server's codes.
        /// </summary>
        public const uint OP_NONE = 13;
        public const int messageId = 59811;
        // Fields
        public string missionId;
        public int slot;
        // Size determination
        // Metadata
        public const bool fixedSize = false;
        /// <summary>
        /// Declared after the metadata constants, but it is the first field on the wire.
        /// </summary>
        public uint operation;

        // Default constructor
        public RxMission_OperationRequest()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +5 is the uint8 operation (1 byte) plus the int32 slot (4 bytes); missionId is
            // sized by GetSize_String.
            return RxNetMessageBase.GetSize_String(this.missionId) + 5;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is operation, missionId, slot, and FromBinary follows the same
            // sequence.
            RxNetMessageBase.Write_uint8(__data, this.operation);
            RxNetMessageBase.Write_String(__data, this.missionId);
            RxNetMessageBase.Write_int32(__data, this.slot);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.operation = RxNetMessageBase.Read_uint8(__data);
            this.missionId = RxNetMessageBase.Read_String(__data);
            this.slot = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Answers an operation request: it echoes the operation, mission and slot, and adds a one-byte
    /// result.
    /// </summary>
    public class RxMission_OperationResult : RxNetMessageBase
    {
        public const int messageId = 43136;
        // Fields
        public uint result;
        public int slot;
        public string missionId;
        // Size determination
        // Metadata
        public const bool fixedSize = false;
        public uint operation;

        // Default constructor
        public RxMission_OperationResult()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +6 is two uint8 fields, operation and result, plus the 4-byte int32 slot.
            return RxNetMessageBase.GetSize_String(this.missionId) + 6;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is operation, missionId, result, slot; the result byte sits between
            // the string and the slot.
            RxNetMessageBase.Write_uint8(__data, this.operation);
            RxNetMessageBase.Write_String(__data, this.missionId);
            RxNetMessageBase.Write_uint8(__data, this.result);
            RxNetMessageBase.Write_int32(__data, this.slot);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.operation = RxNetMessageBase.Read_uint8(__data);
            this.missionId = RxNetMessageBase.Read_String(__data);
            this.result = RxNetMessageBase.Read_uint8(__data);
            this.slot = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Reports the state of one mission slot: mission and schedule ids, flag bits, a task count, a
    /// state code, completed quest ids and the slot index.
    /// </summary>
    public class RxMission_SlotStateUpdateMessage : RxNetMessageBase
    {
        /// <summary>
        /// The state codes 0 to 4 fit in the single byte used for the state field.
        /// </summary>
        public const uint STATE_INVALID = 0;
        public const uint STATE_AVAILABLE = 1;
        public const uint STATE_IN_PROGRESS = 2;
        public const uint STATE_PENDING_COMPLETION = 3;
        public const uint STATE_PENDING_FAILURE = 4;
        /// <summary>
        /// The flags are separate bits meant to be ORed together; with both set, flags is 1 | 2 =
        /// 3. Only bits within the low byte have room, because flags is written with Write_uint8.
        /// </summary>
        public const uint FLAG_INITIAL_UPDATE = 0x00000001;
        public const uint FLAG_NEW = 0x00000002;
        public const int messageId = 6028;
        // Fields
        public string missionId;
        public string scheduleId;
        public uint flags;
        /// <summary>
        /// Written with the variable-width uintv helpers, so this field has no fixed share in the
        /// size.
        /// </summary>
        public uint taskCount;
        public uint state;
        public Vector<string> completedQuestIds = new Vector<string>(0, false);
        public int slot;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxMission_SlotStateUpdateMessage()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +6 is flags (1 byte), state (1 byte) and slot (4 bytes). taskCount is measured
            // by GetSize_uintv because its encoded width comes from its value.
            return RxNetMessageBase.GetSize_String(this.missionId) + RxNetMessageBase.GetSize_uintv(this.taskCount) + RxNetMessageBase.GetSize_String(this.scheduleId) + RxNetMessageBase.GetSize_String_array(this.completedQuestIds) + 6;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is missionId, scheduleId, flags, taskCount, state, completedQuestIds,
            // slot, and FromBinary reads it back in the same order.
            RxNetMessageBase.Write_String(__data, this.missionId);
            RxNetMessageBase.Write_String(__data, this.scheduleId);
            RxNetMessageBase.Write_uint8(__data, this.flags);
            RxNetMessageBase.Write_uintv(__data, this.taskCount);
            RxNetMessageBase.Write_uint8(__data, this.state);
            RxNetMessageBase.Write_String_array(__data, this.completedQuestIds);
            RxNetMessageBase.Write_int32(__data, this.slot);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.missionId = RxNetMessageBase.Read_String(__data);
            this.scheduleId = RxNetMessageBase.Read_String(__data);
            this.flags = RxNetMessageBase.Read_uint8(__data);
            this.taskCount = RxNetMessageBase.Read_uintv(__data);
            this.state = RxNetMessageBase.Read_uint8(__data);
            RxNetMessageBase.Read_String_array(__data, this.completedQuestIds);
            this.slot = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Sends the new level as one int32 at a constant 4 bytes.
    /// </summary>
    public class RxOfflineProgression_ApprenticeLevelUp : RxNetMessageBase
    {
        public const int messageId = 40786;
        // Fields
        public int newLevel;

        // Size determination
        // Metadata
        public const int binarySize = 4;
        public const bool fixedSize = true;
        // Default constructor
        public RxOfflineProgression_ApprenticeLevelUp()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_int32(__data, this.newLevel);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.newLevel = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// Carries one quest id string, so its size is that string's GetSize_String value.
    /// </summary>
    public class RxOfflineProgression_FinishQuest : RxNetMessageBase
    {
        public const int messageId = 11840;
        // Fields
        public string questId;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxOfflineProgression_FinishQuest()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return RxNetMessageBase.GetSize_String(this.questId);
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_String(__data, this.questId);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.questId = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// Has the same single-string layout as FinishQuest and StartQuest, so on the wire only the
    /// messageId tells these three messages apart.
    /// </summary>
    public class RxOfflineProgression_MakeAvailableRequest : RxNetMessageBase
    {
        public const int messageId = 30204;
        // Fields
        public string questId;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxOfflineProgression_MakeAvailableRequest()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return RxNetMessageBase.GetSize_String(this.questId);
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_String(__data, this.questId);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.questId = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// Sends the squire's level and XP, the per-slot quest states, and the time the quests were
    /// last updated.
    /// </summary>
    public class RxOfflineProgression_QuestState : RxNetMessageBase
    {
        public const int messageId = 45711;
        // Fields
        public Vector<RxOfflineProgression_SlotState> slots = new Vector<RxOfflineProgression_SlotState>(0, false);
        public int squireLevel;
        public int squireXP;
        public double questsLastUpdated = double.NaN;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxOfflineProgression_QuestState()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // The +8 covers the two int32 fields, squireLevel and squireXP. The date and the slot
            // array are sized with __referenceDate, because each slot carries its own date.
            return RxNetMessageBase.GetSize_RxDate(this.questsLastUpdated, __referenceDate) + RxNetMessageBase.GetSize_object_array(this.slots, typeof(RxOfflineProgression_SlotState), __referenceDate) + 8;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is squireXP, slots, questsLastUpdated, squireLevel. squireLevel
            // follows two variable-length parts, so it can only be read after both have been
            // consumed.
            RxNetMessageBase.Write_int32(__data, this.squireXP);
            RxNetMessageBase.Write_object_array(__data, this.slots, typeof(RxOfflineProgression_SlotState), __referenceDate);
            RxNetMessageBase.Write_RxDate(__data, this.questsLastUpdated, __referenceDate);
            RxNetMessageBase.Write_int32(__data, this.squireLevel);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.squireXP = RxNetMessageBase.Read_int32(__data);
            RxNetMessageBase.Read_object_array(__data, this.slots, typeof(RxOfflineProgression_SlotState), __referenceDate);
            this.questsLastUpdated = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            this.squireLevel = RxNetMessageBase.Read_int32(__data);
        }
    }

    /// <summary>
    /// A per-slot quest state with no messageId; it is serialized only as an element of
    /// RxOfflineProgression_QuestState.slots.
    /// </summary>
    public class RxOfflineProgression_SlotState : RxNetMessageBase
    {
        /// <summary>
        /// The state is sent as full text rather than a numeric code, so its size is the string's
        /// size and the receiving code must match these exact strings.
        /// </summary>
        public const string STATE_AVAILABLE = "available";
        public const string STATE_UNAVAILABLE = "unavailable";
        public const string STATE_IN_PROGRESS = "inprogress";
        public const string STATE_COMPLETE = "complete";
        // Fields
        public string questId;
        public string state;
        public double questInteractionDate = double.NaN;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxOfflineProgression_SlotState()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // Has no constant term because every field sizes itself: two strings and one date
            // measured against the reference date.
            return RxNetMessageBase.GetSize_String(this.questId) + RxNetMessageBase.GetSize_String(this.state) + RxNetMessageBase.GetSize_RxDate(this.questInteractionDate, __referenceDate);
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The wire order is state, questInteractionDate, questId, which differs from the
            // declaration order; FromBinary mirrors it.
            RxNetMessageBase.Write_String(__data, this.state);
            RxNetMessageBase.Write_RxDate(__data, this.questInteractionDate, __referenceDate);
            RxNetMessageBase.Write_String(__data, this.questId);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.state = RxNetMessageBase.Read_String(__data);
            this.questInteractionDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            this.questId = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// Carries a single quest id string, with the same layout as MakeAvailableRequest and
    /// FinishQuest.
    /// </summary>
    public class RxOfflineProgression_StartQuest : RxNetMessageBase
    {
        public const int messageId = 60331;
        // Fields
        public string questId;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxOfflineProgression_StartQuest()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return RxNetMessageBase.GetSize_String(this.questId);
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            RxNetMessageBase.Write_String(__data, this.questId);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.questId = RxNetMessageBase.Read_String(__data);
        }
    }

    /// <summary>
    /// An id-only signal: size 0, and nothing is written or read.
    /// </summary>
    public class RxPvP_AbandonMatch : RxNetMessageBase
    {
        public const int messageId = 15087;
        // Fields
        // Size determination
        // Metadata
        public const int binarySize = 0;
        public const bool fixedSize = true;
        // Default constructor
        public RxPvP_AbandonMatch()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return true;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }

    /// <summary>
    /// Carries the same two fields as RxArena_EnergyRegenUpdate but puts the int32 interval first
    /// and the date second on the wire.
    /// </summary>
    public class RxPvP_EnergyRegenUpdate : RxNetMessageBase
    {
        public const int messageId = 31327;
        // Fields
        public int regenInterval;
        public double lastRegenTime = double.NaN;

        // Size determination
        // Metadata
        public const bool fixedSize = false;
        // Default constructor
        public RxPvP_EnergyRegenUpdate()
        {
        }
        public override int GetBinarySize(double __referenceDate)
        {
            // Uses the same formula as the arena version, the date's size plus 4, because the
            // fields are the same even though their order differs.
            return RxNetMessageBase.GetSize_RxDate(this.lastRegenTime, __referenceDate) + 4;
        }
        public override int GetId()
        {
            return messageId;
        }
        public override bool IsFixedSize()
        {
            return false;
        }
        public override bool IsCompressed()
        {
            return false;
        }
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The interval goes first; a reader built for the arena layout would read these bytes
            // as a date and misread both fields.
            RxNetMessageBase.Write_int32(__data, this.regenInterval);
            RxNetMessageBase.Write_RxDate(__data, this.lastRegenTime, __referenceDate);
        }
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.regenInterval = RxNetMessageBase.Read_int32(__data);
            this.lastRegenTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
        }
    }

}
