/*
 * Turns server-sent local notification lists into device notifications, using a CSV asset whose
 * rows supply each notification's type, id and localization keys. The handler registered by
 * AddTransactionServerListeners cancels everything, maps each entry's CSV type to a builder,
 * checks the built message, passes the result through ScheduleNotification into QueueNotification,
 * and finally calls SaveQueuedNotifications. Queueing, cancelling, listing and saving are empty
 * virtual hooks here, and the lazily created singleton is the subclass that can override them.
 * Every scheduling path does nothing until the CSV is loaded. Launch parameters are read for
 * telemetry and cleared on suspend, and resume asks the server for a fresh list.
 */
using System.Linq;
using System.Collections.Generic;
using game.localization;
using flash.desktop;

using game.messages.notifications;
using game.messages.viewer;
using game.network;
using game.asset;
using game.inventory;

using engine.core;
using engine.localization;
using engine.asset;

using _AS3_RxLocalNotificationManager_354;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
namespace game.core
{
	/// <summary>
	/// Base local notification manager class.
	/// </summary>
	public class RxLocalNotificationManager : Object
	{

		#region Variables
		/// <summary>
		/// Filled lazily by the instance getter; protected so subclasses can see the shared
		/// instance.
		/// </summary>
		protected static RxLocalNotificationManager s_instance;
		
		/** Singleton notification manager instance. */
		public static RxLocalNotificationManager instance{
			get{
				// The first access creates the instance, so later calls return the same object.
				if(s_instance == null)
				{
					CreateInstance();
				}
				return s_instance;
			}
		}
		#endregion
		
		#region Notification Type Variables

		/// <summary>
		/// Built on the first update that has a non-null type, then reused. The four building types
		/// all map to 8, so one builder serves them; the capacity of 13 matches the entry count.
		/// </summary>
		private static Dictionary<string, int> s_notificationTypes;
		/// <summary>
		/// These strings must match the CSV "type" column exactly, because the dictionary lookup
		/// uses the default case-sensitive string comparison.
		/// </summary>
		private const string TYPE_GENERAL = "general";
		private const string TYPE_PVP_ENERGY_FULL = "pvpEnergyFull";
		private const string TYPE_TOURNAMENT_ENERGY_FULL = "tournamentEnergyFull";
		private const string TYPE_OFFLINE_QUEST = "offlineQuest";
		private const string TYPE_ITEM_OFFER = "itemOffer";
		private const string TYPE_EVENT_SCHEDULE = "eventSchedule";
		private const string TYPE_LEADERBOARD_REWARD = "leaderboardReward";
		private const string TYPE_DAILY_LOGIN_BONUS = "dailyLoginBonus";
		private const string TYPE_BUILDING_UPGRADE_COMPLETE = "buildingUpgradeComplete";
		private const string TYPE_BUILDING_RESOURCES_FULL = "buildingResourcesFull";
		private const string TYPE_BUILDING_SCROLLS_READY = "buildingScrollsReady";
		private const string TYPE_BUILDING_REFINERY_READY = "buildingRefineryReady";
		private const string TYPE_GUILD_CONTRIBUTION_FREE = "guildContributionAvailableFree";

		#endregion

		public RxLocalNotificationManager()
		{
			
		}

		/// <summary>
		/// Creates the instance of the local notification manager.
		/// </summary>
		private static void CreateInstance()
		{
			// The singleton is always an RxLocalNotificationManager_iOS, so calls made through
			// instance dispatch to that class's overrides of the virtual hooks.
			s_instance = new RxLocalNotificationManager_iOS();
		}

		public virtual void AddTransactionServerListeners()
		{
			// Must be called before the server sends updates, or OnNotificationUpdateMessage never
			// runs.
			RxTransactionServer.instance.AddListener(RxNotifications_LocalNotificationUpdate.messageId, new System.Action<RxNotifications_LocalNotificationUpdate>(OnNotificationUpdateMessage));
		}

		public virtual void RemoveTransactionServerListeners()
		{
			RxTransactionServer.instance.RemoveListener(RxNotifications_LocalNotificationUpdate.messageId, new System.Action<RxNotifications_LocalNotificationUpdate>(OnNotificationUpdateMessage));
		}

		#region Telemetry

		/**
		 * Looks for params that indicate the user has launched the app via a local notification and if so returns a 
		 * RxViewer_LaunchNotification message containing the telemetry information.
		 * @return A RxViewer_LaunchNotification message containing launch notification tracking info (or null if didn't occur).
		 * */
		public static RxViewer_LaunchNotification GetTelemetryInfo()
		{
			RxViewer_LaunchNotification info = null;

			// This launch parameter is present only when the app was opened from a local
			// notification. A normal launch leaves it null and the method returns null.
			string notificationId = NativeApplication.nativeApplication.GetLaunchParameter( "localNotification_id" );
			if ( notificationId != null )
			{
				string messageId = NativeApplication.nativeApplication.GetLaunchParameter( "localNotification_messageId" );
				// The fire date stays in milliseconds and is copied unchanged into timestamp.
				double fireDateMs = NativeApplication.nativeApplication.GetLaunchParameterAsNumber( "localNotification_fireDateMs" );
				info = new RxViewer_LaunchNotification();
				// Joins the two parameters with "|". For example, id "abc" and message id "m1"
				// give "abc|m1". A missing message id is concatenated as an empty string.
				info.id = notificationId + "|" + messageId;
				info.method = "local";
				info.message = messageId;
				info.timestamp = fireDateMs;
			}

			return info;
		}

		#endregion


		/// <summary>
		/// This method is where notification information is prepared from the back-end message if presenting strings and dates only.
		/// Queueing information has been decoupled from message information should the platform need more data to handle all 
		/// the message data.
		/// LocalNotificationInfo provided by the server.
		/// </summary>
		private void OnNotificationUpdateMessage(RxNotifications_LocalNotificationUpdate msg)
		{
			// Checked before cancelling anything, so an update that arrives before the CSV loads
			// leaves the currently scheduled notifications in place.
			if(!IsNotificationCSVLoaded())
			{
				return;
			}
			int numScheduled = 0;

			RxAssetCSV csv = RxGlobalAssets.s_localNotificationsCSV;
			Vector<RxNotifications_LocalNotificationInfo> notifications = msg.notifications;
			// The server list replaces the whole schedule rather than adding to it, so everything
			// is cleared before rebuilding.
			CancelAllNotifications();
			for (int i = 0; i < notifications.length; i++)
			{
				RxNotifications_LocalNotificationInfo notificationData = notifications[(uint)i];
				// csvRow indexes into the notifications CSV. Its "type" column chooses the builder
				// below.
				string type = csv.GetColString("type", (int)notificationData.csvRow);
				LocalNotificationData notification = null;
				if(type != null)
				{
					if(s_notificationTypes == null)
					{
						s_notificationTypes = new Dictionary<string, int>(13){
							{TYPE_GENERAL, 0 },
							{TYPE_PVP_ENERGY_FULL, 1},
							{TYPE_TOURNAMENT_ENERGY_FULL, 2},
							{TYPE_ITEM_OFFER, 3},
							{TYPE_EVENT_SCHEDULE, 4},
							{TYPE_OFFLINE_QUEST, 5},
							{TYPE_LEADERBOARD_REWARD, 6},
							{TYPE_DAILY_LOGIN_BONUS, 7},
							{TYPE_BUILDING_UPGRADE_COMPLETE, 8},
							{TYPE_BUILDING_RESOURCES_FULL, 8}, 
							{TYPE_BUILDING_SCROLLS_READY, 8},
							{TYPE_BUILDING_REFINERY_READY, 8},
							{TYPE_GUILD_CONTRIBUTION_FREE, 9}
						};
					}
					int notificationNumber;
					// An unknown type is logged and notification stays null, so that entry is
					// skipped further down.
					if(s_notificationTypes.TryGetValue(type, out notificationNumber))
					{
						switch(notificationNumber)
						{
							case 0: notification = GetBasicNotificationInfo(notificationData); break;
							case 1: notification = GetPvPEnergyFullNotificationData(notificationData); break;
							case 2: notification = GetTournamentEnergyFullNotificationData(notificationData); break;
                            case 3: notification = GetItemOfferNotificationData(notificationData); break;
                            case 4: notification = GetEventScheduleNotificationData(notificationData); break;
                            case 5: notification = GetOfflineQuestNotificationData(notificationData); break;
							case 6: notification = GetLeaderboardRewardNotificationData(notificationData); break;
							case 7: notification = GetDailyLoginBonusNotificationData(notificationData); break;
							case 8: notification = GetBuildingNotificationData(notificationData); break;
							case 9: notification = GetGuildContributionAvailableData(notificationData); break;
						}
					}
					else
					{
						ReportCSVErrorWithObject("Invalid local notification type.", Object_fn.Object(new string[]{
							"notificationType", "row"
						}, new object[]{type, notificationData.csvRow}));
					}
				}
				else
				{
						ReportCSVErrorWithObject("Invalid local notification type.", Object_fn.Object(new string[]{
							"notificationType", "row"
						}, new object[]{type, notificationData.csvRow}));
				}

				// A null result (unknown or missing type) fails this test, so only entries with a
				// built notification are scheduled.
				if(notification is LocalNotificationData)
				{
					//Schedule a system notification
					if(!CheckMessageString(((LocalNotificationData)notification).message, (int)notificationData.csvRow))
					{
						// An empty or missing message is logged by CheckMessageString and the
						// entry is skipped without counting toward the cap.
						continue;
					}
					// Milliseconds are converted to fractional seconds, so 1500 ms becomes 1.5.
					// The badge is the entry's 1-based position in the server list, so skipped
					// entries still advance it.
					ScheduleNotification(((LocalNotificationData)notification).id,
					                     (int)notificationData.csvRow,
					                     (double)notificationData.fireDateInMs / 1000.0,
					                     ((LocalNotificationData)notification).title, 
					                     ((LocalNotificationData)notification).message, 
					                     badgeCount: i+1,
					                    confirmLabel: ((LocalNotificationData)notification).confirmLabel);
					numScheduled++;
					// Scheduling stops after 64 notifications succeed. Remaining server entries
					// are ignored, but the save below still runs.
					if(numScheduled == 64)
					{
						break;
					}
				}
			}
		
			// Runs once after the loop, whether it ended normally or through the cap.
			SaveQueuedNotifications();
		}

		/// <summary>
		/// Schedules a local notification.
		/// 
		/// </summary>
		/// <param name='fireDateInSecs'>When the notification should fire in seconds since epoch.</param>
		/// <param name='title'>Title of local notification(only displayed if there is a inbox).</param>
		/// <param name='message'>Local notification body.</param>
		/// <param name='confirmLabel'>Confirm button string.</param>
		/// <param name='badgeCount'>Badge count.</param>
		/// <param name='extraParams'>Extra data stored with the notification.</param>
		public virtual void ScheduleNotification(string id, int csvRow, double fireDateInSecs, string title, string message, int badgeCount, string confirmLabel = null, object extraParams = null)
		{
			// The CSV is needed here as well, because the type and message columns are read from
			// the given row.
			if(!IsNotificationCSVLoaded())
			{
				return;
			}

			// Cancelling by id first means scheduling the same id again replaces the earlier
			// notification instead of duplicating it.
			this.CancelNotification(id);
			// A falsy extraParams, such as null, is replaced by a new empty object. An object
			// passed by the caller is modified in place.
			if(!PSConverter.ToBoolean(extraParams))
			{
				extraParams = Object_fn.Object();
			}

			// Type and messageId always come from the CSV row, not from the caller. messageId is
			// the raw "message" column value, not the localized text that is passed as message.
			string type = RxGlobalAssets.s_localNotificationsCSV.GetColString("type", csvRow);
			((dynamic)extraParams).id = id;
			((dynamic)extraParams).type = type;
			((dynamic)extraParams).csvRow = csvRow;
			((dynamic)extraParams).messageId = RxGlobalAssets.s_localNotificationsCSV.GetColString("message", csvRow);
			
			// Bundles the display data and extraParams into one record for the platform
			// QueueNotification hook.
			RxDeviceNotification notification = new RxDeviceNotification();
			notification.id = id;
			notification.type = type;
			notification.csvRow = csvRow;
			notification.confirmLabel = confirmLabel;
			notification.title = title;
			notification.message = message;
			notification.fireDateInSecs = fireDateInSecs;
			notification.extraParams = extraParams;
			notification.badgeCount = badgeCount;

			QueueNotification(notification);
		}

		public virtual void RequestLocalNotificationUpdate()
		{
			RxNotifications_RequestLocalNotificationUpdate request = new RxNotifications_RequestLocalNotificationUpdate();
			// Nothing is sent when no transaction server instance exists.
			if(RxTransactionServer.instance != null)
			{
				RxTransactionServer.instance.SendMessage(request);
			}
		}
			
		/// <summary>
		/// Placeholder function for when a type of notification is spawned, usefull for page/message keeping play-testers in touch with whats going on whilst they're out and about.
		/// </summary>
		public virtual void OnNotificationTriggered()
		{

		}

		#region Lifecycle

		public virtual void OnSuspend()
		{
			// Clears the launch markers, so that GetTelemetryInfo after a later resume does not
			// report the same notification launch again.
			NativeApplication.nativeApplication.RemoveLaunchParameter( "localNotification_id" );
			NativeApplication.nativeApplication.RemoveLaunchParameter( "localNotification_messageId" );
			NativeApplication.nativeApplication.RemoveLaunchParameter( "localNotification_fireDateMs" );
			if(IsNotificationCSVLoaded())
			{
			}
		}

		public virtual void OnResume()
		{
			// A fresh list is requested only when a server exists and is logged in. The request
			// goes through the singleton rather than this object.
			if(RxTransactionServer.instance != null && RxTransactionServer.instance.IsLoggedIn())
			{
				instance.RequestLocalNotificationUpdate();
			}
		}

		#endregion

		#region Notification Data Methods

		/// <summary>
		/// Reads the id straight from the CSV. The title, message and confirmLabel columns hold
		/// localization keys, which are resolved through GetStringByName with no substitution
		/// arguments.
		/// </summary>
		protected virtual LocalNotificationData GetBasicNotificationInfo(RxNotifications_LocalNotificationInfo info)
		{
			LocalNotificationData alert = new LocalNotificationData();
			alert.id = RxGlobalAssets.s_localNotificationsCSV.GetColString("id", (int)info.csvRow);
			alert.title  = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("title", (int)info.csvRow));
			alert.message = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("message", (int)info.csvRow));
			alert.confirmLabel = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("confirmLabel", (int)info.csvRow));
			return alert;
		}

		protected virtual LocalNotificationData GetPvPEnergyFullNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			return GetBasicNotificationInfo(info);
		}
		
		protected virtual LocalNotificationData GetTournamentEnergyFullNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			return GetBasicNotificationInfo(info);
		}

		protected virtual LocalNotificationData GetGuildContributionAvailableData(RxNotifications_LocalNotificationInfo info)
		{
			return GetBasicNotificationInfo(info);
		}

		protected virtual LocalNotificationData GetItemOfferNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			LocalNotificationData alert = new LocalNotificationData();
			dynamic paramData = GetParamObjectFromNotificationInfo(info);
			// The id joins the CSV id, the offerId param and the recurrence with "|". For example,
			// "offer", 42 and 1 give "offer|42|1", so different offers or recurrences do not
			// cancel one another by id.
			alert.id = RxGlobalAssets.s_localNotificationsCSV.GetColString("id", (int)info.csvRow) + "|" + PSConverter.ImplicitToString((object)paramData.offerId) + "|" + PSConverter.ImplicitToString((object)info.recurrence);

			// A non-empty announceheader_id param is localized and preferred. Otherwise the name
			// comes from the itemName param through the inventory display-name lookup.
			string itemName = paramData.announceheader_id != null && paramData.announceheader_id != string.Empty
			                  ? RxLocalizationManager.GetStringByName(paramData.announceheader_id)
			                  : RxInventoryUtils.GetItemDisplayName(paramData.itemName);
			// itemName is the single substitution argument for both title and message.
			alert.title  = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("title", (int)info.csvRow), Array_fn.Array(itemName));
			alert.message = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("message", (int)info.csvRow), Array_fn.Array(itemName));
			alert.confirmLabel = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("confirmLabel", (int)info.csvRow));
			return alert;
		}

		protected virtual LocalNotificationData GetEventScheduleNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			LocalNotificationData alert = new LocalNotificationData();
			dynamic paramData = GetParamObjectFromNotificationInfo(info);
			// Built like the item-offer id, but with the eventId param in the middle.
			alert.id = RxGlobalAssets.s_localNotificationsCSV.GetColString("id", (int)info.csvRow) + "|" + PSConverter.ImplicitToString((object)paramData.eventId) + "|" + PSConverter.ImplicitToString((object)info.recurrence);
			// The announceheader_id param value is passed directly as the substitution argument,
			// without being localized first.
			alert.title  = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("title", (int)info.csvRow), Array_fn.Array(paramData.announceheader_id));
			alert.message = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("message", (int)info.csvRow), Array_fn.Array(paramData.announceheader_id));
			alert.confirmLabel = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("confirmLabel", (int)info.csvRow));
			return alert;
		}

		protected virtual LocalNotificationData GetLeaderboardRewardNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			LocalNotificationData alert = new LocalNotificationData();
			dynamic paramData = GetParamObjectFromNotificationInfo(info);
			// Same id shape as event schedules: CSV id, then eventId, then recurrence.
			alert.id = RxGlobalAssets.s_localNotificationsCSV.GetColString("id", (int)info.csvRow) + "|" + PSConverter.ImplicitToString((object)paramData.eventId) + "|" + PSConverter.ImplicitToString((object)info.recurrence);
			// The params title is itself a localization key. It is resolved first, then
			// substituted into both title and message.
			string title = RxLocalizationManager.GetStringByName(paramData.title);
			alert.title = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("title", (int)info.csvRow), Array_fn.Array(title));
			alert.message = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("message", (int)info.csvRow), Array_fn.Array(title));
			alert.confirmLabel = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("confirmLabel", (int)info.csvRow));
			return alert;
		}

		protected virtual LocalNotificationData GetOfflineQuestNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			return GetBasicNotificationInfo(info);
		}

		protected virtual LocalNotificationData GetDailyLoginBonusNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			return GetBasicNotificationInfo(info);
		}

		protected virtual LocalNotificationData GetBuildingNotificationData(RxNotifications_LocalNotificationInfo info)
		{
			LocalNotificationData alert = new LocalNotificationData();
			dynamic paramData = GetParamObjectFromNotificationInfo(info);
			// The id is the CSV id alone, so two building notifications from the same row share an
			// id, and the later one replaces the earlier through CancelNotification.
			alert.id = RxGlobalAssets.s_localNotificationsCSV.GetColString("id", (int)info.csvRow);
			
			// The localized building name is substituted only into the message; the title takes no
			// arguments.
			string buildingName = RxLocalizationManager.GetStringByName(paramData.building_name_locale_id);
			alert.title = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("title", (int)info.csvRow));
			alert.message = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("message", (int)info.csvRow), Array_fn.Array(buildingName));
			alert.confirmLabel = RxLocalizationManager.GetStringByName(RxGlobalAssets.s_localNotificationsCSV.GetColString("confirmLabel", (int)info.csvRow));
			return alert;
		}

		private object GetParamObjectFromNotificationInfo(RxNotifications_LocalNotificationInfo info)
		{
			// Flattens the key/value param list into one dynamic object. With duplicate keys the
			// last value wins. Null or empty params give an empty object.
			dynamic result = Object_fn.Object();
			if(info.@params != null && info.@params.length > 0)
			{
				foreach(RxNotifications_LocalNotificationParam param in info.@params)
				{
					result[param.key] = param.value;
				}
			}
			return result;
		}

		private bool CheckMessageString(string message, int csvRow)
		{
			// A null or zero-length message logs the CSV id and row and returns false; any other
			// string returns true.
			if(message == null || message.Length == 0)
			{
				ReportCSVErrorWithObject("Notification doesn't have a valid message.", Object_fn.Object(new string[]{
					"id", "row"
				},new object[]{
					RxGlobalAssets.s_localNotificationsCSV.GetColString("id", csvRow), 
					csvRow
				}));
			}
			else
			{
				return true;
			}
			return false;
		}

		private void ReportCSVErrorWithObject(string message, dynamic data)
		{
			// Copies the type, id and row properties of data into a fresh object for RxLog.Error.
			RxLog.Error(message, Object_fn.Object(new string[]{
				"type", "id", "row"
			}, new object[]{
				data.type, data.id, data.row
			}));
		}

		#endregion

		private bool IsNotificationCSVLoaded()
		{
			// The CSV must both exist and report itself loaded; every scheduling path depends on
			// this.
			return RxGlobalAssets.s_localNotificationsCSV != null && RxGlobalAssets.s_localNotificationsCSV.IsLoaded();
		}
		
		#region Abstract Methods

		/// <summary>
		/// Empty here. Scheduled notifications reach the device only through subclass overrides of
		/// this and the hooks below.
		/// </summary>
		protected virtual void QueueNotification(RxDeviceNotification notification)
		{
			// Implemented on platforms
		}

		public virtual void CancelNotification(string id)
		{
			// Implemented on platforms
		}

		public virtual void CancelAllNotifications()
		{
			// Implemented on platforms
		}

		public virtual void PrintLocalNotifications(Array typeFilter)
		{
			// Implemented on platforms
		}

		public virtual Vector<RxDeviceNotification> GetQueuedNotifications(Array typeFilter= null)
		{
			// The base version returns the default value; a platform override supplies the real
			// list.
			return default(Vector<RxDeviceNotification>);
		}

		protected virtual void SaveQueuedNotifications()
		{
			// Implemented on platforms
		}

		#endregion

	}
}
