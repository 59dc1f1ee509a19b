/*
 * Values for one XP bar animation: the level on completion, the target and maximum values, and a
 * duration defaulting to 0.5.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _AS3_RxBattlePetsInfoPanel_1066
{
	public class XpBarAnimationData : _root.Object
	{
		public int petLevelAtComplete;

		public double targetValue;

		public double maxValue;

		public double duration = (double).5;

		public XpBarAnimationData() : base()
		{
		}
	}
}
