using System;

using PlayScript;
using _root;

#if !UNIFIED
	using game.ui3d.controls;
#endif

namespace _AS3_RxEquipmentSlot_935
{
	/** @private **/
	public class SlotTooltipObject : _root.Object
	{
		private RxTooltipBase mObject;
		
		public SlotTooltipObject()
		{
		}
		
		public virtual RxTooltipBase Get()
		{
			return mObject;
		}
		
		public virtual void Set(RxTooltipBase value)
		{
			mObject = value;
		}
	}
}
