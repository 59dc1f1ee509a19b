using game.messages.viewer;

namespace game.telemetry
{
	/// <summary>
	/// UI telemetry event kinds, the type codes RxViewer_NoteTelemetryEventMessage sends.
	/// </summary>
	public class RxTelemetry_Send_UI_Event : _root.Object
	{
		public const int TYPE_BUTTON_CLICK = (int)RxViewer_NoteTelemetryEventMessage.TYPE_UI_BUTTON_CLICK_EVENT;
		public const int TYPE_SKILL_RUNE = (int)RxViewer_NoteTelemetryEventMessage.TYPE_UI_ITEM_EQUIP_EVENT;
		public const int TYPE_KEYBOARD_PRESS = (int)RxViewer_NoteTelemetryEventMessage.TYPE_UI_KEY_SHORTCUT_EVENT;
		public const int TYPE_ITEM_CONSUMED = (int)RxViewer_NoteTelemetryEventMessage.TYPE_UI_ITEM_USE_EVENT;
		public const int TYPE_UI_WINDOW = (int)RxViewer_NoteTelemetryEventMessage.TYPE_STAGE_RESIZED;
		public const int TYPE_REFER_GAME = (int)RxViewer_NoteTelemetryEventMessage.TYPE_GAME_INVITES_SENT;
		public const int TYPE_FRIEND_INVITE_OPEN = (int)RxViewer_NoteTelemetryEventMessage.TYPE_FRIEND_REQUEST_OPENED;
		public const int TYPE_FRIEND_INVITE_CLOSE = (int)RxViewer_NoteTelemetryEventMessage.TYPE_FRIEND_REQUEST_CLOSED;
		public const int TYPE_FRIEND_INVITE_OPEN_FAILED = (int)RxViewer_NoteTelemetryEventMessage.TYPE_FRIEND_REQUEST_OPENED_FAILED;
		public const int TYPE_REFER_GAME_IOS = (int)RxViewer_NoteTelemetryEventMessage.TYPE_IOS_GAME_INVITES_SENT;

		public RxTelemetry_Send_UI_Event()
		{
		}
	}
}
