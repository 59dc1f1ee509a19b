/*
 * Android side of the Play Games and advertising-id integration. Init installs this class as the
 * shared GooglePlayServices instance, and the static OnActivityResult casts that instance back to
 * this class. OnReady starts a background lookup of the advertising id, which is handed to
 * AirDeviceId before completion is signalled. Achievement calls act only while the API client is
 * connected; OpenAchievements instead queues itself and connects, and OnConnected runs the queue.
 * A failed connection that has a resolution starts a sign-in flow, whose activity result comes
 * back through OnActivityResult and reconnects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Gms.Common.Apis;
using Android.Gms.Games;
using Android.Gms.Common;
using Android.Gms.Ads.Identifier;
using Android.Util;
using Android.App;
using System.Threading;

namespace ANE
{
	public class GooglePlayServices_Droid : GooglePlayServices
	{
		public static void Init()
		{
			GooglePlayServices.s_instance = new GooglePlayServices_Droid ();
		}

		public override void OnReady(Delegate callback)
		{
			base.OnReady (callback);
			// Start is not awaited, so OnReady returns before the ad id lookup finishes.
			Start ();
		}

		private string mAdId;
		private bool mIsLimitedAdTrackingEnabled;

		// waits for ad id as it might take a while. sets the info into Starling once done.
		public async Task Start()
		{
			// The worker signals this exactly once, whether the lookup succeeds or fails. The loop
			// below polls it so the calling thread is not blocked.
			var evt = new CountdownEvent(1);
			Activity activity = (Activity)_root.NativeActivity.GetInstance ();
			ThreadPool.QueueUserWorkItem (state => { // seems its blocking for some time. so run it on a different thread.
				try {
					var adInfo = AdvertisingIdClient.GetAdvertisingIdInfo (activity); // seems its blocking for some time.
					mAdId = adInfo.Id;
					mIsLimitedAdTrackingEnabled = adInfo.IsLimitAdTrackingEnabled;
					System.Console.WriteLine ("will use ad id: " + mAdId);
				} catch (Exception) { // exception happens when the play services are not available (such as in kindle fire devices)
					System.Console.WriteLine ("will use ANDROID_ID for ad tracking");
				}
				evt.Signal ();
			});
			while(! evt.IsSet) { // wait till evt gets signalled.
				System.Console.WriteLine ("INFO: waiting for ad id info");
				await Task.Delay (50); // wait for 50 milliseconds
			}
			// If the lookup threw, both fields keep their earlier values, which are null and false
			// on a first run, and those values are passed on.
			AirDeviceId.getInstance ().setAndroidAdInfo (this.mAdId, this.mIsLimitedAdTrackingEnabled);

			OnFinished ();
		}

		const int RC_RESOLVE = 5000;
		const int RC_UNUSED = 5001;
		const int RC_SIGN_IN = 9001;

		const string TEST_ACHIEVEMENT_ID = "ACHIEVEMENT_ID_PLACEHOLDER";

		private IGoogleApiClient m_apiClient;
		private GoogleAPIListener m_apiListener;

		/// <summary>
		/// Actions waiting for a connection. OpenAchievements fills this list and OnConnected
		/// drains it.
		/// </summary>
		private List<Action> m_signinCallbacks = new List<Action>();

		public override bool IsSignedIn()
		{
			return m_apiClient != null && m_apiClient.IsConnected;
		}

		public override void OpenAchievements()
		{
			if(IsSignedIn()){ 
				var activity = (Activity)_root.NativeActivity.GetInstance();
				activity.StartActivityForResult(GamesClass.Achievements.GetAchievementsIntent (m_apiClient), RC_UNUSED);
			} else {
				// The whole call is retried after connecting, so the achievements intent is
				// started only once a connected client exists.
				m_signinCallbacks.Add(()=>this.OpenAchievements());
				this.SetupAPIClient();
			}
		}

		private void SetupAPIClient()
		{
			// Each call builds a fresh listener and client, replacing any client this instance
			// held before.
			m_apiListener = new GoogleAPIListener(this);
			
			m_apiClient = new GoogleApiClientBuilder((Context)_root.NativeActivity.GetInstance())
				.AddApi(GamesClass.Api)
				.AddScope(GamesClass.ScopeGames)
				.AddConnectionCallbacks(m_apiListener)
				.AddOnConnectionFailedListener(m_apiListener)
				.Build();
			
			m_apiClient.Connect();
		}

		public override void UnlockAchievement(string achievementId)
		{
			if(IsSignedIn()){ 
				this.DebugLog("Google Play Services - Unlocking Achievement - " + achievementId);
				GamesClass.Achievements.Unlock(m_apiClient, achievementId);
			} else {
				this.DebugLog("Google Play Services - Unable to Unlock - Not Signed in");
			}
		}

		public override void UpdateAchievement(string achievementId, int count)
		{
			if(IsSignedIn()){ 
				this.DebugLog("Google Play Services - Recording Progress - " + achievementId + " - " + count);
				GamesClass.Achievements.SetSteps(m_apiClient, achievementId, count);
			} else {
				this.DebugLog("Google Play Services - Unable to record Progress - Not Signed in");
			}
		}


		public static bool OnActivityResult(Activity activity, int requestCode, Result result, Intent data)
		{
			// Assumes Init has run; if s_instance is null or of another GooglePlayServices type,
			// this cast or call fails.
			return ((GooglePlayServices_Droid)s_instance).OnActivityResultImpl(activity, requestCode, result, data);
		}

		public bool OnActivityResultImpl(Activity activity, int requestCode, Result result, Intent data)
		{
			// Only sign-in results are consumed here. Other request codes, including RC_UNUSED
			// from the achievements screen, return false so the caller can handle them.
			if(requestCode == RC_SIGN_IN) {
				if(result == Result.Ok) {
					m_apiClient.Connect();
				}
				// The listed codes either log or force a disconnect and reconnect. Any other
				// result gets no handling beyond the Ok reconnect above.
				switch((int)result){
				case 10002: 
					this.DebugLog("GPS: Sign In Failed");
					break;
				case 10004: 
					this.DebugLog("GPS: Misconfigured");
					break;
				case 10001: 
					m_apiClient.Disconnect();
					m_apiClient.Connect();
					break;
				}
				return true;
			}
			
			return false;
		}

		public void OnConnected(Bundle connectionHint)
		{
			this.DebugLog("Google Play Services - Connection Successful");

			// The loop iterates a copy because a callback can add to m_signinCallbacks while it
			// runs, and changing the live list during enumeration would throw.
			List<Action> callbacks = new List<Action>(m_signinCallbacks);
			foreach(Action callback in callbacks){
				callback();
			}
			// The entries that ran are removed after all run, so each queued action runs once per successful connection.
			m_signinCallbacks.RemoveRange(0, callbacks.Count);
		}

		public void OnConnectionSuspended(int cause)
		{
			this.DebugLog("Google Play Services - Connection Suspended - " + cause);
		}

		public void OnConnectionFailed(ConnectionResult result)
		{
			this.DebugLog("Google Play Services - Connection Failed - " + result);
			// Without a resolution the failure is only logged, and queued actions keep waiting.
			if (result.HasResolution) {
				result.StartResolutionForResult ((Activity)_root.NativeActivity.GetInstance(), RC_SIGN_IN);
			}
		}

		private void DebugLog(string msg)
		{
			System.Console.WriteLine(msg);
			Log.Error("GPS", msg);
		}

		/// <summary>
		/// Derives from Java.Lang.Object so it can implement the Java callback interfaces, and it
		/// forwards each callback to the owning instance.
		/// </summary>
		private class GoogleAPIListener 
			: Java.Lang.Object , IGoogleApiClientConnectionCallbacks, IGoogleApiClientOnConnectionFailedListener, IGooglePlayServicesClientOnConnectionFailedListener
		{
			private GooglePlayServices_Droid m_gps;
			
			public GoogleAPIListener(GooglePlayServices_Droid gps)
			{
				this.m_gps = gps;
			}
			
			#region IGoogleApiClientConnectionCallbacks implementation
			
			public void OnConnected(Bundle connectionHint)
			{
				m_gps.OnConnected(connectionHint);
			}
			
			public void OnConnectionSuspended(int cause)
			{
				m_gps.OnConnectionSuspended(cause);
			}
			
			#endregion

			#region Implemented interfaces
			
			public void OnConnectionFailed(ConnectionResult result)
			{
				m_gps.OnConnectionFailed(result);
			}

			#endregion
		}
	}
}
