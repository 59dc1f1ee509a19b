// Stands in for the PlayScript runtime (Android host): _root.NativeActivity, the runtime's side
// of the application's activity. The main activity creates it with itself and calls OnCreate,
// OnPause and OnResume; the game reaches the activity through GetInstance() (as an Activity or
// Context, whose views, services, package and activity results are the main activity's, or cast
// to the PlayScriptActivity itself) and asks it for device facts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace _root
{
	public class NativeActivity : Activity
	{
		private static NativeActivity s_instance;

		private readonly Activity m_activity;
		private bool m_active;
		private bool m_bootLogoVisible = true;

		public NativeActivity(Activity activity)
		{
			m_activity = activity;
			s_instance = this;
		}

		public static NativeActivity GetInstance()
		{
			return s_instance;
		}

		/// <summary>The main activity, when it is a PlayScriptActivity.</summary>
		public static explicit operator playscript.android.PlayScriptActivity(NativeActivity nativeActivity)
		{
			return nativeActivity == null ? null : (playscript.android.PlayScriptActivity)nativeActivity.m_activity;
		}

		/// <summary>Between OnResume and OnPause.</summary>
		public bool IsActive
		{
			get { return m_active; }
		}

		/// <summary>Whether the splash image is still shown.</summary>
		public bool BootLogoVisible
		{
			get { return m_bootLogoVisible; }
		}

		/// <summary>
		/// Takes over the launch intent. When a local notification started the application, its data
		/// become launch parameters ("localNotification_" + name) and the application is sent
		/// notificationReceived on the first frame.
		/// </summary>
		public new void OnCreate(Bundle savedInstanceState)
		{
			Intent intent = m_activity.Intent;
			Intent = intent;
			Bundle extras = intent == null ? null : intent.Extras;
			if (extras != null && extras.GetString("type") == "local")
			{
				string data = extras.GetString("data");
				if (data != null)
				{
					try
					{
						using (JsonDocument doc = JsonDocument.Parse(data))
						{
							if (doc.RootElement.ValueKind == JsonValueKind.Object)
							{
								foreach (JsonProperty p in doc.RootElement.EnumerateObject())
								{
									string value = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
									flash.desktop.NativeApplication.nativeApplication.SetLaunchParameter("localNotification_" + p.Name, value);
								}
								string id = flash.desktop.NativeApplication.nativeApplication.GetLaunchParameter("localNotification_id");
								flash.desktop.NativeApplication.enqueueAction(() => flash.desktop.NativeApplication.nativeApplication.dispatchEvent(
									new flash.events.LocalNotificationEvent("notificationReceived", false, false, id, true)));
							}
						}
					}
					catch (JsonException)
					{
					}
				}
			}
		}

		public new void OnPause()
		{
			m_active = false;
		}

		public new void OnResume()
		{
			m_active = true;
		}

		/// <summary>The device's id: made once (64 random bits in hex, like ANDROID_ID) and kept in the preferences.</summary>
		public string GetDeviceId()
		{
			string id = flash.net.SharedObject.readPreference("playscript.deviceId");
			if (id == null)
			{
				byte[] bytes = new byte[8];
				System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
				id = Convert.ToHexString(bytes).ToLowerInvariant();
				flash.net.SharedObject.writePreference("playscript.deviceId", id);
			}
			return id;
		}

		/// <summary>The device's memory in bytes.</summary>
		public long GetTotalMemory()
		{
			return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
		}

		/// <summary>When the application was installed or last updated, in milliseconds since 1970.</summary>
		public long GetPackageInfoUpdateTime()
		{
			string file = System.Reflection.Assembly.GetEntryAssembly()?.Location;
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
			{
				file = typeof(NativeActivity).Assembly.Location;
			}
			DateTime written = string.IsNullOrEmpty(file) ? DateTime.UnixEpoch : File.GetLastWriteTimeUtc(file);
			return (long)(written - DateTime.UnixEpoch).TotalMilliseconds;
		}

		/// <summary>Takes the splash image away.</summary>
		public void HideBootLogo()
		{
			m_bootLogoVisible = false;
		}

		/// <summary>Raised when the game asks for the application to start over.</summary>
		public static event Action RestartRequested;

		/// <summary>Starts the application over: the activity finishes and the host starts it again.</summary>
		public void Restart()
		{
			m_activity.Finish();
			Action handler = RestartRequested;
			if (handler != null) handler();
		}

		// --- as an Activity, this is the main activity ------------------------------------------------

		public override string PackageName
		{
			get { return m_activity.PackageName; }
		}

		public override Android.Content.PM.PackageManager PackageManager
		{
			get { return m_activity.PackageManager; }
		}

		public override Java.Lang.Object GetSystemService(string name)
		{
			return m_activity.GetSystemService(name);
		}

		public override void SetContentView(View view)
		{
			m_activity.SetContentView(view);
		}

		public override void AddContentView(View view, ViewGroup.LayoutParams layoutParams)
		{
			m_activity.AddContentView(view, layoutParams);
		}

		public override void StartActivityForResult(Intent intent, int requestCode)
		{
			m_activity.StartActivityForResult(intent, requestCode);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			var host = m_activity as playscript.android.PlayScriptActivity;
			if (host != null) host.DeliverActivityResult(requestCode, resultCode, data);
		}

		public override void Finish()
		{
			m_activity.Finish();
		}

		public override void OnBackPressed()
		{
			m_activity.OnBackPressed();
		}
	}
}
