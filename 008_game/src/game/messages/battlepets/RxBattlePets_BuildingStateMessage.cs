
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
	public class RxBattlePets_BuildingStateMessage : RxNetMessageBase
	{
		
		
		public RxBattlePets_BuildingState buildingState = new RxBattlePets_BuildingState();
		public Vector<RxBattlePets_ResourceLimit> resourceLimits = new Vector<RxBattlePets_ResourceLimit>();
		
		public new const int messageId = 20665;
		
		
		public new const bool fixedSize = false;
		
		public RxBattlePets_BuildingStateMessage()
		{
		}
		
		public override int GetBinarySize (double __referenceDate )
		{
			return buildingState.GetBinarySize(__referenceDate) + GetSize_object_array(resourceLimits, typeof(RxBattlePets_ResourceLimit), __referenceDate);		}
		
		public override int GetId ()
		{
			return messageId;
		}
		
		public override bool IsFixedSize ()
		{
			
			return fixedSize;
		}
		
		public override bool IsCompressed ()
		{
			
			return false;
		}
		
		public override void ToBinary (ByteArray __data, double __referenceDate )
		{
			buildingState.ToBinary(__data, __referenceDate);
			Write_object_array(__data, resourceLimits, typeof(RxBattlePets_ResourceLimit), __referenceDate);
		}
		
		public override void FromBinary (ByteArray __data, double __referenceDate )
		{
			buildingState.FromBinary(__data, __referenceDate);
			Read_object_array(__data, resourceLimits, typeof(RxBattlePets_ResourceLimit), __referenceDate);
		}
	}
}
