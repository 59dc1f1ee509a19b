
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
	public class RxBattlePets_StartBuildingUpgradeMessage : RxNetMessageBase
	{
		
		public string instanceId;
		
		public new const int messageId = 34755;
		
		public new const bool fixedSize = false;
		
		public RxBattlePets_StartBuildingUpgradeMessage()
		{
		}
		
		public override int GetBinarySize (double __referenceDate )
		{
			return GetSize_String(instanceId);
		}
		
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
			Write_String(__data, instanceId);
		}
		
		public override void FromBinary (ByteArray __data, double __referenceDate )
		{
			instanceId = Read_String(__data);
		}
	}
}
