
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
	public class RxBattlePets_DebugUpgradeAllBuildingsToMax : RxNetMessageBase
	{
		
		public new const int messageId = 65508;
		public new const int binarySize = 0;
		public new const bool fixedSize = true;
		
		public RxBattlePets_DebugUpgradeAllBuildingsToMax()
		{
		}
		
		public  override int GetBinarySize(double __referenceDate)
		{
			return 0;		}
		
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
		
		public override void ToBinary (ByteArray __data, double __referenceDate)
		{}
		
		public override void FromBinary ( ByteArray __data, double __referenceDate)
		{}
	}
}
