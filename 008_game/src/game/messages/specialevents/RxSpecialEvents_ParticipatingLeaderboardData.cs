/*
 * Records one leaderboard the player takes part in: its name, end date, type and rank, written as
 * a date, a string, one byte and an int32.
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
	public class RxSpecialEvents_ParticipatingLeaderboardData : RxNetMessageBase
	{
		
		public string name = default(string);

		public double endDate = Double.NaN;

		public uint type = (uint)(0);

		/// <summary>
		/// Defaults to -1 until FromBinary reads a value, and the int32 encoding keeps negative
		/// values.
		/// </summary>
		public int rank = (int)(-1);
		
		public const  bool fixedSize = false;

		public RxSpecialEvents_ParticipatingLeaderboardData() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The 5 is the one-byte type plus the four-byte rank.
			return GetSize_String(name) + GetSize_RxDate(endDate, __referenceDate) + 5;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_RxDate(__data, endDate, __referenceDate);
			Write_String(__data, name);
			Write_uint8(__data, type);
			Write_int32(__data, rank);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			endDate = Read_RxDate(__data, __referenceDate);
			name = Read_String(__data);
			type = Read_uint8(__data);
			rank = Read_int32(__data);
		}
	}

}
