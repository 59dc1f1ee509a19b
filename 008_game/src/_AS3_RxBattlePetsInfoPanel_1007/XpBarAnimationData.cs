/*
 * Data for one XP bar animation. Duration defaults to 0.50, and the other fields start at zero.
 */
namespace _AS3_RxBattlePetsInfoPanel_1007
{
	public class XpBarAnimationData: _root.Object
	{
		public double duration = 0.50;
		public    XpBarAnimationData()
		{
		}

		public int petLevelAtComplete;
		public double targetValue;
		public double maxValue;
	}
}
