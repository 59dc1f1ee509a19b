/*
 * Describes one leaderboard attached to a special event: whether it is active or guild-based, its
 * type, its scoring rules, its display text and image, and a platform leaderboard id. Like the
 * schedule data, it has no message id and is carried inside RxSpecialEvents_EventScheduleUpdate.
 * The wire layout is a fixed, scrambled order shared by ToBinary and FromBinary, with the two
 * flags as single bytes and the two scores as int32 values.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvent_LeaderboardData : RxNetMessageBase
	{
		
		public string eventId = default(string);

		/// <summary>
		/// Stored as a uint but written with Write_uint8, so it takes one byte on the wire.
		/// isGuildLeaderboard is handled the same way.
		/// </summary>
		public uint isLeaderboardEventActive = (uint)(0);

		public uint isGuildLeaderboard = (uint)(0);

		public string leaderboardType = default(string);

		public string targetAction = default(string);

		public string leaderboardMissions = default(string);

		public string leaderboardBonusObjectives = default(string);

		public int leaderboardBaseScore = (int)(0);

		public int leaderboardBonusScore = (int)(0);

		public string leaderboardScoreMultStat = default(string);

		public string leaderboardDescription = default(string);

		public string leaderboardImage = default(string);

		public string leaderboardTitle = default(string);

		public string platformLeaderboardId = default(string);

		public string activity = default(string);

		public string testGroup = default(string);
		
		public const  bool fixedSize = false;

		public RxSpecialEvent_LeaderboardData() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The constant 10 covers the fixed-width fields: two uint8 flags (1 + 1) and two int32
			// scores (4 + 4). The strings are sized by their contents.
			return GetSize_String(eventId) + GetSize_String(leaderboardType) + GetSize_String(targetAction) + GetSize_String(leaderboardMissions) + GetSize_String(leaderboardBonusObjectives) + GetSize_String(leaderboardScoreMultStat) + GetSize_String(leaderboardDescription) + GetSize_String(leaderboardImage) + GetSize_String(leaderboardTitle) + GetSize_String(platformLeaderboardId) + GetSize_String(activity) + GetSize_String(testGroup) + 10;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The write order must stay identical to the read order in FromBinary. The flags and
			// scores sit between strings, so any shift garbles both the numbers and the text after
			// them.
			Write_String(__data, leaderboardScoreMultStat);
			Write_String(__data, leaderboardDescription);
			Write_String(__data, leaderboardTitle);
			Write_String(__data, testGroup);
			Write_String(__data, leaderboardType);
			Write_String(__data, activity);
			Write_String(__data, eventId);
			Write_String(__data, targetAction);
			Write_String(__data, leaderboardMissions);
			Write_uint8(__data, isGuildLeaderboard);
			Write_int32(__data, leaderboardBonusScore);
			Write_String(__data, leaderboardImage);
			Write_String(__data, leaderboardBonusObjectives);
			Write_int32(__data, leaderboardBaseScore);
			Write_uint8(__data, isLeaderboardEventActive);
			Write_String(__data, platformLeaderboardId);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Each assignment consumes bytes in the exact sequence in which ToBinary produced
			// them.
			leaderboardScoreMultStat = Read_String(__data);
			leaderboardDescription = Read_String(__data);
			leaderboardTitle = Read_String(__data);
			testGroup = Read_String(__data);
			leaderboardType = Read_String(__data);
			activity = Read_String(__data);
			eventId = Read_String(__data);
			targetAction = Read_String(__data);
			leaderboardMissions = Read_String(__data);
			isGuildLeaderboard = Read_uint8(__data);
			leaderboardBonusScore = Read_int32(__data);
			leaderboardImage = Read_String(__data);
			leaderboardBonusObjectives = Read_String(__data);
			leaderboardBaseScore = Read_int32(__data);
			isLeaderboardEventActive = Read_uint8(__data);
			platformLeaderboardId = Read_String(__data);
		}
	}

}
