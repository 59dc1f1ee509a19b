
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
	public class RxBattlePets_ResourceLimit : RxNetMessageBase
	{
		
		
		public string resourceItemId;
		public int resourceLimit;
		
		public new const bool fixedSize = false;
		
		public RxBattlePets_ResourceLimit()
		{
		}
		
		public override int GetBinarySize (double __referenceDate )
		{
			return GetSize_String(resourceItemId) + 4;		}
		
		public override void ToBinary (ByteArray __data, double __referenceDate )
		{
			Write_String(__data, resourceItemId);
			Write_int32(__data, resourceLimit);
		}
		
		public override void FromBinary (ByteArray __data, double __referenceDate )
		{
			resourceItemId = Read_String(__data);
			resourceLimit = Read_int32(__data);
		}
	}
}
