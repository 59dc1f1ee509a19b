/*
 * Combines a data list, a lifetime data list and a player index into one record of the statistics
 * update.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_PlayerDataResults : RxNetMessageBase
	{
		
		public  RxStatistics_PlayerData data = new RxStatistics_PlayerData();
		
		public  RxStatistics_PlayerData lifetimeData = new RxStatistics_PlayerData();

		public int playerIndex = (int)(0);
		
		public const  bool fixedSize = false;

		public RxStatistics_PlayerDataResults() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The + 1 is the int8 playerIndex, and each nested data object adds the size of its
			// own statistic array.
			return data.GetBinarySize(__referenceDate) + lifetimeData.GetBinarySize(__referenceDate) + 1;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// playerIndex sits between the two nested lists. The sequence data, index, then
			// lifetimeData must match the order used in FromBinary.
			data.ToBinary(__data, __referenceDate);
			Write_int8(__data, playerIndex);
			lifetimeData.ToBinary(__data, __referenceDate);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			data.FromBinary(__data, __referenceDate);
			playerIndex = Read_int8(__data);
			lifetimeData.FromBinary(__data, __referenceDate);
		}
	}

}
