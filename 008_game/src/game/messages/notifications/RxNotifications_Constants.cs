/*
 * Holds a single limit, MAX_NOTIFICATIONS, equal to 64; nothing in this class enforces it.
 */
using engine.network;

namespace game.messages.notifications
{
	public class RxNotifications_Constants : RxNetMessageBase
	{
		public const uint MAX_NOTIFICATIONS = 64u;

		public RxNotifications_Constants()
		{
		}
	}
}
