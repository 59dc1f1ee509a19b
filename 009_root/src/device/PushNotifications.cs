/*
 * Connects the app to GCM push messaging and exposes the results as flash-style events from one
 * shared PushNotificationManager. Subscribe validates the device and manifest and registers
 * through GcmClient. GcmService then receives the callbacks and writes the token into the shared
 * manager, whose setter raises the registered or failed event. Incoming messages carry a JSON
 * "data" extra, whose alert text is handed to the activity to schedule a notification.
 * ProcessNotification keeps the payload as LaunchNotification when the activity is inactive, and
 * raises the received event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Gcm.Client;
using Intent = global::Android.Content.Intent;
using Context = global::Android.Content.Context;
using Activity = global::Android.App.Activity;
using Application = global::Android.App.Application;
using Toast = global::Android.Widget.Toast;
using Build = global::Android.OS.Build;
using Environment = global::Android.OS.Environment;
using Android.OS;

using PlayScript.DynamicRuntime;

using _root;

using flash.utils;
using miniJSON = MiniJson;
using String = System.String;

namespace device
{
	#region PushNotificationEvent
	public class PushNotificationEvent : flash.events.Event
	{
		public static String DEVICE_REGISTERED = "DEVICE_REGISTERED";
		public static String DEVICE_REGISTRATION_FAILED = "DEVICE_REGISTRATION_FAILED";
		/// <summary>
		/// These event type names are static fields that are not readonly, and listeners must
		/// register with these exact strings.
		/// </summary>
		public static String NOTIFICATION_RECIEVED = "NOTIFICATION_RECIEVED";

		public Dictionary data;
		public string deviceToken;

		public PushNotificationEvent(string type, string token) : base(type, false, false)
		{
			deviceToken = token;
		}

		public PushNotificationEvent(string type, Dictionary data) : base(type, false, false)
		{
			this.data = data;
		}
	}
	#endregion
	#region PushNotificationManager
	public class PushNotificationManager : flash.events.EventDispatcher
	{
		private static PushNotificationManager s_sharedManager = null;
		/// <summary>
		/// Created on first access and reused afterwards; GcmService always reaches the manager
		/// through this property.
		/// </summary>
		public static PushNotificationManager SharedManager
		{
			get
			{
				if (s_sharedManager == null)
				{
					s_sharedManager = new PushNotificationManager();
				}
				return s_sharedManager;
			}
		}

		private bool m_registrationComplete = false;
		public bool RegistrationComplete
		{
			get
			{
				return m_registrationComplete;
			}
		}

		private string m_devicePushToken = null;
		public string DevicePushToken
		{
			get
			{
				return m_devicePushToken;
			}
			// Any assignment marks registration complete, even null. A non-null token raises
			// DEVICE_REGISTERED and null raises DEVICE_REGISTRATION_FAILED, and each event is
			// dispatched only if a listener is attached at that moment.
			set
			{
				m_devicePushToken = value;
				m_registrationComplete = true;
				if (m_devicePushToken != null)
				{
					if (hasEventListener(PushNotificationEvent.DEVICE_REGISTERED))
						dispatchEvent(new PushNotificationEvent(PushNotificationEvent.DEVICE_REGISTERED, m_devicePushToken));
				}
				else
				{
					if (hasEventListener(PushNotificationEvent.DEVICE_REGISTRATION_FAILED))
						dispatchEvent(new PushNotificationEvent(PushNotificationEvent.DEVICE_REGISTRATION_FAILED, m_devicePushToken));
				}
			}
		}

		/// <summary>
		/// Holds a payload that arrived while the activity was inactive, so it can be read after
		/// the app comes to the foreground.
		/// </summary>
		private Dictionary m_launchNotification = null;
		public Dictionary LaunchNotification
		{
			get
			{
				return m_launchNotification;
			}
			set
			{
				m_launchNotification = value;
			}
		}

		public PushNotificationManager()
		{
		}

		// Subscribing will fetch a device token
		public void Subscribe()
		{
			// Every exception from the checks or from registration is swallowed, so a failure here
			// raises no event and RegistrationComplete stays false.
			try
			{
				var main = (Activity)NativeActivity.GetInstance();

                GcmClient.CheckDevice(main);
                GcmClient.CheckManifest(main);
                GcmClient.Register(main, GcmBroadcastReceiver.SENDER_IDS);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The launch notification is stored only when the activity is inactive. The received event
		/// is raised in both cases, as long as a listener exists.
		/// </summary>
		public void ProcessNotification(Dictionary data)
		{
			var nativeActivity = NativeActivity.GetInstance();
			if (!nativeActivity.IsActive)
			{
				LaunchNotification = data;
			}

			if (hasEventListener(PushNotificationEvent.NOTIFICATION_RECIEVED))
				dispatchEvent(new PushNotificationEvent(PushNotificationEvent.NOTIFICATION_RECIEVED, data));
		}

		// Displays a native alert. Do not use in production code
		public void ShowDebugAlert(string message)
		{
			// The toast is built and shown on the UI thread, pinned to the top of the screen with
			// no offset.
			var activity = (Activity)NativeActivity.GetInstance();
			activity.RunOnUiThread(() => 
				{
					var duration = global::Android.Widget.ToastLength.Long;
					var toast = Toast.MakeText(activity, message, duration);
					toast.SetGravity(global::Android.Views.GravityFlags.Top, 0, 0);
					toast.Show();
				});
		}
	}
	#endregion
}

namespace device
{
	#region GCMBroadcastReceiver
    /// <summary>
    /// Receives the GCM RECEIVE, REGISTRATION and RETRY intents, but only from senders that hold
    /// the SEND permission. GcmService does the actual handling.
    /// </summary>
    [global::Android.Content.BroadcastReceiverAttribute(
            Permission = "com.google.android.c2dm.permission.SEND")]
    [global::Android.App.IntentFilterAttribute(
        new string[] { "com.google.android.c2dm.intent.RECEIVE" }, 
        Categories = new string[] { "@PACKAGE_NAME@" })]
    [global::Android.App.IntentFilterAttribute(
        new string[] { "com.google.android.c2dm.intent.REGISTRATION" },
        Categories = new string[] { "@PACKAGE_NAME@" })]
    [global::Android.App.IntentFilterAttribute(
        new string[] { "com.google.android.gcm.intent.RETRY" },
        Categories = new string[] { "@PACKAGE_NAME@" })]
    public class GcmBroadcastReceiver: GcmBroadcastReceiverBase<GcmService>
	{
		public static string[] SENDER_IDS = { "YOUR_GCM_SENDER_ID" };
	}
	#endregion

	#region GCMService
	[global::Android.App.Service]
    public class GcmService: GcmServiceBase
	{
		/// <summary>
		/// The base service uses the same sender IDs that Subscribe registers with.
		/// </summary>
		public GcmService()
            : base(GcmBroadcastReceiver.SENDER_IDS)
		{
		}

		protected override void OnRegistered(Context context, string registrationId)
		{
			// A null registration id is ignored, so it never raises the failed event.
			if (registrationId != null)
				PushNotificationManager.SharedManager.DevicePushToken = registrationId;
		}

		protected override void OnUnRegistered(Context context, string registrationId)
		{
			// Unregistering clears the token, which goes through the setter and so raises
			// DEVICE_REGISTRATION_FAILED.
			PushNotificationManager.SharedManager.DevicePushToken = null;
		}

		protected override void OnMessage(Context context, Intent intent)
		{
			string data = null;
			// Only the "data" extra is used. Every other extra is just written to the console.
			if (intent != null && intent.Extras != null)
			{
				data = intent.Extras.GetString("data");
				foreach (string key in intent.Extras.KeySet())
				{   
					Java.Lang.Object value = intent.Extras.Get(key);
					Console.WriteLine("Key: {0}, Value: {1}", key, value);   
				}
			}     

			if (data != null)
			{
				// The payload must be a JSON object with an "alert" entry; a different top-level
				// type fails the cast.
				var d = (PlayScript.Expando.ExpandoObject)miniJSON.Json.Parse(data, false);
				var dict = playscript.utils.CollectionConverter.ConvertExpandoToFLDictionary(d);

				var alert = PSConverter.ToString(dict["alert"]);

				var main = (playscript.android.PlayScriptActivity)NativeActivity.GetInstance();
				// The current time is passed twice, once in seconds and once in milliseconds, with
				// the raw JSON attached as the last argument.
				int seconds = (int)(Java.Lang.JavaSystem.CurrentTimeMillis() / 1000);
				main.ScheduleNotification(seconds, Java.Lang.JavaSystem.CurrentTimeMillis(), "ElraTo", alert, "push", data);
			}
		}

		protected override bool OnRecoverableError(Context context, string errorId)
		{
			// Logs the error id and returns false to the GCM base class.
			Console.WriteLine("GCM Push Notification Recoverable Error - " + errorId);

			return false;
		}

		protected override void OnError(Context context, string errorId)
		{
			Console.WriteLine("GCM Push Notification Error - " + errorId);
		}
	}
	#endregion
}
