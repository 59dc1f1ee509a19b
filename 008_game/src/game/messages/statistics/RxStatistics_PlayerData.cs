/*
 * Holds a list of named statistics and serializes it as a single object array. It has no message
 * id and appears twice inside RxStatistics_PlayerDataResults.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_PlayerData : RxNetMessageBase
	{
		
		public  Vector<RxStatistics_Statistic> stats = new Vector<RxStatistics_Statistic>(0, false);
		
		public const  bool fixedSize = false;

		public RxStatistics_PlayerData() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_object_array(stats, typeof(RxStatistics_Statistic), __referenceDate);
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_object_array(__data, stats, typeof(RxStatistics_Statistic), __referenceDate);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Fills the stats vector in place with RxStatistics_Statistic entries instead of
			// replacing it.
			Read_object_array(__data, stats, typeof(RxStatistics_Statistic), __referenceDate);
		}
	}

}
