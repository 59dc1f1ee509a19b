/*
 * Pairs a participating-leaderboard record with an expiry date, reward id, image and header key,
 * forming one entry of the client leaderboard update. The nested record writes itself into the
 * same buffer, in the middle of this object's own fields.
 */
using System;
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvents_ClientLeaderboardData : RxNetMessageBase
	{
		
		public  RxSpecialEvents_ParticipatingLeaderboardData participatingData = new RxSpecialEvents_ParticipatingLeaderboardData();

		public double expiresAt = Double.NaN;

		public string rewardId = default(string);

		public string leaderboardImage = default(string);

		public string announceheader_id = default(string);
		
		public const  bool fixedSize = false;

		public RxSpecialEvents_ClientLeaderboardData() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// Adds the nested record's own size, which already includes its date and its fixed 5
			// bytes, to this object's three strings and one date.
			return participatingData.GetBinarySize(__referenceDate) + GetSize_String(rewardId) + GetSize_String(leaderboardImage) + GetSize_String(announceheader_id) + GetSize_RxDate(expiresAt, __referenceDate);
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The expiry date goes first, and the nested record sits between announceheader_id and
			// leaderboardImage. FromBinary follows exactly this sequence.
			Write_RxDate(__data, expiresAt, __referenceDate);
			Write_String(__data, rewardId);
			Write_String(__data, announceheader_id);
			participatingData.ToBinary(__data, __referenceDate);
			Write_String(__data, leaderboardImage);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			expiresAt = Read_RxDate(__data, __referenceDate);
			rewardId = Read_String(__data);
			announceheader_id = Read_String(__data);
			participatingData.FromBinary(__data, __referenceDate);
			leaderboardImage = Read_String(__data);
		}
	}

}
