/*
 * Sends statistics for several players as message 23909, with one RxStatistics_PlayerDataResults
 * entry each. Every entry nests two statistic lists and an index, all passed through the
 * object-array helpers.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_PlayerStatisticsUpdate : RxNetMessageBase
	{
		
		/// <summary>
		/// Starts empty. FromBinary populates this same vector rather than replacing it.
		/// </summary>
		public  Vector<RxStatistics_PlayerDataResults> results = new Vector<RxStatistics_PlayerDataResults>(0, false);

		public const  int messageId = 23909;

		public const  bool fixedSize = false;

		public RxStatistics_PlayerStatisticsUpdate() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_object_array(this.results, typeof(RxStatistics_PlayerDataResults), __referenceDate);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxStatistics_PlayerStatisticsUpdate.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_object_array(__data, this.results, typeof(RxStatistics_PlayerDataResults), __referenceDate);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			Read_object_array(__data, this.results, typeof(RxStatistics_PlayerDataResults), __referenceDate);
		}
	}

}
