/*
 * Wraps one tooltip reference behind Get and Set so it can be shared and replaced as a single
 * object. Get returns null until Set is called.
 */
namespace _AS3_RxEquipmentSlot_1080
{
	public class SlotTooltipObject : _root.Object
	{
		public    SlotTooltipObject()
		{
		}

		public virtual game.ui3d.controls.RxTooltipBase Get()
		{
			return mObject;
		}

		public virtual void Set(game.ui3d.controls.RxTooltipBase value)
		{
			mObject = value;
		}

		private game.ui3d.controls.RxTooltipBase mObject;
	}
}
