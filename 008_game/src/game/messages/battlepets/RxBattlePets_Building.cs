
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
	public class RxBattlePets_Building : RxNetMessageBase
	{
		
		public string instanceId;
		
		
		
		public string type;
		public RxBattlePets_BuildingRecord buildingRecord = new RxBattlePets_BuildingRecord();
		public string missionPrereq;
		public string buildingPrereq;
		
		public new const bool fixedSize = false;
		
		public RxBattlePets_Building()
		{
		}
		
		public override int GetBinarySize (double __referenceDate )
		{
			return buildingRecord.GetBinarySize(__referenceDate) + GetSize_String(instanceId) + GetSize_String(type) + GetSize_String(missionPrereq) + GetSize_String(buildingPrereq);		}
		
		public override void ToBinary (ByteArray __data, double __referenceDate )
		{
			buildingRecord.ToBinary(__data, __referenceDate);
			Write_String(__data, type);
			Write_String(__data, missionPrereq);
			Write_String(__data, instanceId);
			Write_String(__data, buildingPrereq);
		}
		
		public override void FromBinary (ByteArray __data, double __referenceDate )
		{
			buildingRecord.FromBinary(__data, __referenceDate);
			type = Read_String(__data);
			missionPrereq = Read_String(__data);
			instanceId = Read_String(__data);
			buildingPrereq = Read_String(__data);
		}
	}
}
