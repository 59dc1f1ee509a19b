using System;

using flash.utils;
using PlayScript;
using _root;

#if !UNIFIED
	using game.messages.battlepets;
	using engine.network;
#endif

namespace game.messages.battlepets
{
	/** @private **/
	public class RxBattlePets_BuildingRecord : RxNetMessageBase
	{
		
		public double upgradeStartTime = Double.NaN;
		
		public uint level;
		public double lastCollectionTime = Double.NaN;
		
		public new const bool fixedSize = false;
		
		public RxBattlePets_BuildingRecord()
		{
		}
		
		public override int GetBinarySize (double __referenceDate )
		{
			return GetSize_RxDate(upgradeStartTime, __referenceDate) + GetSize_RxDate(lastCollectionTime, __referenceDate) + 2;		}
		
		public override void ToBinary (ByteArray __data, double __referenceDate )
		{
			Write_RxDate(__data, upgradeStartTime, __referenceDate);
			Write_uint16(__data, level);
			Write_RxDate(__data, lastCollectionTime, __referenceDate);
		}
		
		public override void FromBinary (ByteArray __data, double __referenceDate )
		{
			upgradeStartTime = Read_RxDate(__data, __referenceDate);
			level = Read_uint16(__data);
			lastCollectionTime = Read_RxDate(__data, __referenceDate);
		}
	}
}
