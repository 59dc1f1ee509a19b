using game.ui.core;

namespace game.messages.telemetry
{
	/// <summary>
	/// Screen ids for UI telemetry, the panel ids of the screens.
	/// </summary>
	public class RxTelemetryUIConstants : _root.Object
	{
		public const string SCREEN_BUFF_PANEL = RxGamePanelIds.PANEL_BUFF_PANEL;

		public RxTelemetryUIConstants()
		{
		}
	}
}
