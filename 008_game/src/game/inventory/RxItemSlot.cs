using game.ui3d.controls;

namespace game.inventory
{
	/// <summary>
	/// Item slot options. FlagOption names what a slot lets the player do with its item and
	/// gives, for each, the RxEquipmentSlot configuration bit that turns it on: dragging sends
	/// drag events, use and equip come from the item's contextual menu, and info (the relic shard
	/// info included) is the tooltip shown on roll-over.
	/// </summary>
	public class RxItemSlot : _root.Object
	{
		public class FlagOption : _root.Object
		{
			public const uint DRAG = RxEquipmentSlot.CONFIG_ENABLE_DRAG_EVENTS;
			public const uint USE = RxEquipmentSlot.CONFIG_AUTO_SHOW_CONTEXTUAL_UI;
			public const uint EQUIP = RxEquipmentSlot.CONFIG_AUTO_SHOW_CONTEXTUAL_UI;
			public const uint INFO = RxEquipmentSlot.CONFIG_AUTO_SHOW_TOOLTIP;
			public const uint INFORELICSHARD = RxEquipmentSlot.CONFIG_AUTO_SHOW_TOOLTIP;

			public FlagOption()
			{
			}
		}

		public RxItemSlot()
		{
		}
	}
}
