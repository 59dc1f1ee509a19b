/*
 * Holds only string constants that name how a UI action was performed. It inherits
 * RxNetMessageBase but overrides none of its serialization methods.
 */
using engine.network;
namespace game.messages.viewer
{
    public class RxViewer_UIActionTelemetryType : RxNetMessageBase
    {
        public const string ACTION_ACTION_BAR = "action_bar";

        public const string ACTION_DRAG_TO_SLOT = "drag_to_slot";

        public const string ACTION_DRAG_TO_ACTOR = "drag_to_actor";

        public const string ACTION_EQUIP_BUTTON = "equip_button";

        public const string ACTION_RIGHT_CLICK = "right_click";
    }
}
