/*
 * Plain text fields for one local notification: id, title, message and confirm label. All start
 * null.
 */
namespace _AS3_RxLocalNotificationManager_348
{
	public class LocalNotificationData : _root.Object
	{
		public string id;
		public string confirmLabel;
		public string title;
		public string message;
		public    LocalNotificationData()
		{
		}
	}
}
