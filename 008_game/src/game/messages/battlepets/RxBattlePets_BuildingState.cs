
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
	public class RxBattlePets_BuildingState : RxNetMessageBase
	{
		public Vector<RxBattlePets_Building> buildings = new Vector<RxBattlePets_Building>();
		
		public new const bool fixedSize = false;
		
		public RxBattlePets_BuildingState()
		{
		}
		
		public override int GetBinarySize (double __referenceDate )
		{
			return GetSize_object_array(buildings, typeof(RxBattlePets_Building), __referenceDate);		}
		
		public override void ToBinary (ByteArray __data, double __referenceDate )
		{
			Write_object_array(__data, buildings, typeof(RxBattlePets_Building), __referenceDate);
		}
		
		public override void FromBinary (ByteArray __data, double __referenceDate )
		{
			Read_object_array(__data, buildings, typeof(RxBattlePets_Building), __referenceDate);
		}
	}
}
