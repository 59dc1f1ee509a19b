/*
 * Scores one player for a level: index, place, gold and XP awards, a time-played multiplier, and a
 * list of score values. Most counts use variable-length unsigned encoding, so the size grows with
 * the values.
 */
using System;
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_PlayerLevelScore : RxNetMessageBase
	{
		
		public int playerIndex = (int)(0);

		public uint place = (uint)(0);

		public uint awardedGold = (uint)(0);

		public uint awardedXP = (uint)(0);

		/// <summary>
		/// Stored as a double but written with Write_float, and GetBinarySize counts 4 bytes for
		/// it.
		/// </summary>
		public double timePlayedMultiplier = Double.NaN;
		
		public  Vector<uint> scores = new Vector<uint>(0, false);
				
		public const  bool fixedSize = false;

		public RxStatistics_PlayerLevelScore() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The 5 covers the one-byte playerIndex and the four-byte multiplier. All other fields
			// are sized by their values.
			return GetSize_uintv(place) + GetSize_uintv_array(scores) + GetSize_uintv(awardedGold) + GetSize_uintv(awardedXP) + 5;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// awardedXP comes before place and awardedGold here, unlike the declaration order.
			// FromBinary reads the same sequence.
			Write_int8(__data, playerIndex);
			Write_uintv(__data, awardedXP);
			Write_float(__data, timePlayedMultiplier);
			Write_uintv(__data, place);
			Write_uintv(__data, awardedGold);
			Write_uintv_array(__data, scores);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			playerIndex = Read_int8(__data);
			awardedXP = Read_uintv(__data);
			timePlayedMultiplier = Read_float(__data);
			place = Read_uintv(__data);
			awardedGold = Read_uintv(__data);
			Read_uintv_array(__data, scores);
		}
	}

}
