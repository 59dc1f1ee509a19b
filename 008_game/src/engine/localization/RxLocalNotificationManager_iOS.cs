using game.core;

namespace engine.localization
{
	/// <summary>
	/// The iOS local notification manager. Its platform calls are reached only on iOS; elsewhere
	/// it is the shared manager as it stands.
	/// </summary>
	public class RxLocalNotificationManager_iOS : RxLocalNotificationManager
	{
	}
}
