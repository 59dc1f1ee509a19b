/*
 * Delivers level results as message 34379: one score record per player, the updated level mastery
 * data and the platinum awarded. The mastery data is serialized first, then the score array, then
 * platinum as a variable-length unsigned value. FromBinary reads in that same order.
 */
using _root;
using flash.utils;
using game.messages.progression;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_LevelScoringResults : RxNetMessageBase
	{
		
		public  Vector<RxStatistics_PlayerLevelScore> playerScores = new Vector<RxStatistics_PlayerLevelScore>(0, false);
		
		public  RxProgression_LevelMasteryData updatedLevelMastery = new RxProgression_LevelMasteryData();

		public uint platinumAwarded = (uint)(0);

		public const  int messageId = 34379;

		public const  bool fixedSize = false;

		public RxStatistics_LevelScoringResults() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// Platinum is sized with GetSize_uintv, so its byte count varies with its value rather
			// than being a fixed 4 bytes.
			return GetSize_object_array(this.playerScores, typeof(RxStatistics_PlayerLevelScore), __referenceDate) + updatedLevelMastery.GetBinarySize(__referenceDate) + GetSize_uintv(platinumAwarded);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxStatistics_LevelScoringResults.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// Mastery is written before playerScores even though it is declared after it. Reading
			// the array first would misparse both.
			updatedLevelMastery.ToBinary(__data, __referenceDate);
			Write_object_array(__data, this.playerScores, typeof(RxStatistics_PlayerLevelScore), __referenceDate);
			Write_uintv(__data, platinumAwarded);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			updatedLevelMastery.FromBinary(__data, __referenceDate);
			Read_object_array(__data, this.playerScores, typeof(RxStatistics_PlayerLevelScore), __referenceDate);
			platinumAwarded = Read_uintv(__data);
		}
	}

}
