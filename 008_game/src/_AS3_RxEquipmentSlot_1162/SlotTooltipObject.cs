/*
 * Mutable holder for one tooltip reference, shared and replaced through Get and Set; it starts as
 * null.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.controls;

namespace _AS3_RxEquipmentSlot_1162
{
	public class SlotTooltipObject : _root.Object
	{
		private RxTooltipBase mObject;

		public SlotTooltipObject() : base()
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
