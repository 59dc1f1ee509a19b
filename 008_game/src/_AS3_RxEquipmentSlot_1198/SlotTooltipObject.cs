/*
 * Holds one RxTooltipBase reference behind virtual Get and Set accessors, storing and returning
 * whatever is given, including null.
 */
using System;
using game.ui3d.controls;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

namespace _AS3_RxEquipmentSlot_1198
{
	public class SlotTooltipObject : _root.Object
	{
		private RxTooltipBase mObject;

		public virtual RxTooltipBase Get ()
		{
			return mObject;
		}

		public virtual void Set (RxTooltipBase value)
		{
			mObject = value;
		}
	}// end class
}// end package
