/*
 * Answers with a player's guild state: the nested guild summary, the player's grade and flags, and
 * two reset dates. ToBinary and FromBinary share one field order that differs from the declaration
 * order. The summary is written inline through its own ToBinary, so its bytes sit between
 * nextWeekReset and grade.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.guild
{
	public class RxGuild_InfoResponse : RxNetMessageBase
	{
		public const int messageId = 38497;
		public const bool fixedSize = false;
		
		
		public string player;
		
		public RxGuild_Summary info;
		
		public uint grade;
		
		public uint flags;
		
		public double lastDayReset;
		
		public double nextWeekReset;
		
		
		public RxGuild_InfoResponse ()
		{
			// info is created up front because GetBinarySize, ToBinary and FromBinary all call
			// into it directly.
			info = new RxGuild_Summary();
			lastDayReset = double.NaN;
			nextWeekReset = double.NaN;
		}

		public override int GetBinarySize (double __referenceDate) 
		{
			// 17 is the 16-byte player gukey plus the one flags byte; grade, both dates and the
			// summary vary in size.
			return GetSize_uintv(grade) + GetSize_RxDate(lastDayReset, __referenceDate) + GetSize_RxDate(nextWeekReset, __referenceDate) + info.GetBinarySize(__referenceDate) + 17;
		}

		public override int GetId () 
		{
			return messageId;
		}

		public override bool IsFixedSize () 
		{
			return false;
		}

		public override bool IsCompressed () 
		{
			return false;
		}

		public override void ToBinary (ByteArray __data, double __referenceDate) 
		{
			Write_RxGukey(__data, player);
			// flags goes out as a single unsigned byte, so only values 0..255 fit.
			Write_uint8(__data, flags);
			Write_RxDate(__data, nextWeekReset, __referenceDate);
			info.ToBinary(__data, __referenceDate);
			Write_uintv(__data, grade);
			Write_RxDate(__data, lastDayReset, __referenceDate);
		}

		public override void FromBinary (ByteArray __data, double __referenceDate) 
		{
			player = Read_RxGukey(__data);
			flags = Read_uint8(__data);
			nextWeekReset = Read_RxDate(__data, __referenceDate);
			info.FromBinary(__data, __referenceDate);
			grade = Read_uintv(__data);
			lastDayReset = Read_RxDate(__data, __referenceDate);
		}
	}
}
