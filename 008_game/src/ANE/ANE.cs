/*
 * Platform helpers and service facades for the Android build. ANEExit does the most work: it
 * controls the process, checks asset settings saved in preferences, and watches reachability. The
 * reachability watcher resolves a host and then reports network status to one EventDispatcher as
 * "platformReachability" StatusEvents. Most service classes expose a static instance field that
 * starts null and is set only by a subclass. The store and game-centre classes return fixed null,
 * false or zero values.
 */
using System;
using flash.events;
using _root;

namespace ANE
{
	using Object = _root.Object;
	/// <summary>
	/// Abstract tracker base whose static instance stays null until a subclass assigns s_instance,
	/// so callers must check instance for null before calling any of the abstract tracking methods.
	/// </summary>
	public abstract class AdjustIO
	{
		protected static AdjustIO s_instance = null;
		protected static bool s_enable = true;
		
		static public AdjustIO instance {
			get { return s_instance; }
		}
		
		public abstract void appDidLaunch(string appToken, string environment, string logLevel, bool eventBuffering);
		public abstract void trackEvent(string eventToken);
		public abstract void trackEvent(string eventToken, object parameters);
		public abstract void trackRevenue(double amountInCents);
		public abstract void trackRevenue(double amountInCents, string eventToken, object parameters);
	}
}

namespace ANE
{
	public class AirDeviceId
	{
		private static AirDeviceId sInstance = null;
		
		private string mAndroidAdId = null;
		private bool mAndroidIsLimitedAdTrackingEnabled = false;
		
		public AirDeviceId()
		{
		}
		
		/// <summary>
		/// Lazily creates one shared instance on first call and returns that same object
		/// afterwards.
		/// </summary>
		public static AirDeviceId getInstance()
		{
			if (sInstance == null)
				sInstance = new AirDeviceId();
			return sInstance;
		}
		
		public string getAndroidId()
		{
			return NativeActivity.GetInstance().GetDeviceId();
		}
		
		/// <summary>
		/// Returns null, and getAndroidIsLimitedAdTrackingEnabled returns false, until
		/// setAndroidAdInfo has stored values; the getters never query the device themselves.
		/// </summary>
		public string getAndroidAdId()
		{
			return mAndroidAdId;
		}
		
		public bool getAndroidIsLimitedAdTrackingEnabled()
		{
			return mAndroidIsLimitedAdTrackingEnabled;
		}
		
		public void setAndroidAdInfo(string adId, bool isLimitedAdTrackingEnabled)
		{
			mAndroidAdId = adId;
			mAndroidIsLimitedAdTrackingEnabled = isLimitedAdTrackingEnabled;
		}
		
		// Apple's advertising and vendor identifiers: an Android device has neither.
		public string getIDFA()
		{
			return null;
		}
		
		public string getIDFV()
		{
			return null;
		}
	}
}

namespace ANE
{
	using System.Diagnostics;
	using System.Net;
	using System.Threading.Tasks;
	using engine.core;
	using game.localization;
	using PlayScript;
	using _root;
	public class ANEExit {
		[System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="exit")]
		public static extern void exit(int status);
		
		public static void Exit() {
			Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
		}
		public static void Restart()
		{
			_root.NativeActivity.GetInstance().Restart();
		}
		
		/// <summary>
		/// Spins in an empty loop until the stopwatch passes ms, so the calling thread stays busy
		/// for the whole wait; zero or a negative ms returns after one check.
		/// </summary>
		public static void Sleep(int ms)
		{
			Stopwatch sw = Stopwatch.StartNew();
			do { } while (sw.ElapsedMilliseconds < ms);
			
		}
		
		/// <summary>
		/// The global dictionary is initialised before the lookup so that GetStringByName has
		/// loaded data to search.
		/// </summary>
		public static string GetDictionaryString(string key) 
		{
			RxGlobalStringDictionary.Init();
			return engine.localization.RxGlobalStringDictionary.GetStringByName(key);
		}

		/// <summary>
		/// Saved settings count only when the stored time string equals the current package update
		/// time, so reinstalling or updating the package makes them read as absent even though the
		/// path and hash are still stored.
		/// </summary>
		public static bool HasAssetSettings() {
			string savedTimeStr = flash.net.SharedObject.readPreference("assetSettingsTime");
			if (savedTimeStr == null) return false;
			string packageInfoUpdateTimeStr = NativeActivity.GetInstance().GetPackageInfoUpdateTime().ToString();
			if (savedTimeStr != packageInfoUpdateTimeStr) return false;
			
			string savedAssetPath = flash.net.SharedObject.readPreference("savedAssetPath");
			string savedManifestHash = flash.net.SharedObject.readPreference("savedManifestHash");
			if (savedAssetPath == null || savedManifestHash == null) return false;
			return true;
		}
		
		/// <summary>
		/// The timestamp is written as the current package update time, which is the value
		/// HasAssetSettings compares against on later launches.
		/// </summary>
		public static void SaveAssetSettings(string assetPath, string manifestHash) {
			var packageInfoUpdateTimeStr = NativeActivity.GetInstance().GetPackageInfoUpdateTime().ToString();
			flash.net.SharedObject.writePreference("savedAssetPath", assetPath);
			flash.net.SharedObject.writePreference("savedManifestHash", manifestHash);
			flash.net.SharedObject.writePreference("assetSettingsTime", packageInfoUpdateTimeStr);
		}
		
		public static string GetSavedAssetPath() {
			return flash.net.SharedObject.readPreference("savedAssetPath");
		}
		
		public static string GetSavedManifestHash() {
			return flash.net.SharedObject.readPreference("savedManifestHash");
		}
		
		public static double GetPhysicalMemory() {
			return NativeActivity.GetInstance().GetTotalMemory();
		}

		/// <summary>
		/// The single target that every queued status, started and resumed event is dispatched to;
		/// it is read when each queued action runs, so StartPlatformReachability must have set it
		/// first.
		/// </summary>
		static flash.events.EventDispatcher sStatusTarget = null;
		
		/// <summary>
		/// Subscribes to reachability changes and starts the async host lookup without waiting for
		/// it, so it returns true at once, before any status has been reported.
		/// </summary>
		public static bool StartPlatformReachability(EventDispatcher statusTarget, string reachableHost) 
		{
			sStatusTarget = statusTarget;
			Reachability.instance.ReachabilityChanged += OnReachabilityChanged;
			StartReachability(reachableHost);
			return true;
		}
		
		/// <summary>
		/// Only 4-byte IPv4 addresses are checked; IPv6 addresses return false. In the 172 test,
		/// the mask keeps the top four bits of the second byte, so 172.20 gives 20 &amp; 0xf0 = 16
		/// and counts as private, while 172.32 gives 32 and does not.
		/// </summary>
		private static bool IsPrivateIP(System.Net.IPAddress addr) {
			byte[] ip = addr.GetAddressBytes();
			if (ip.Length != 4) {
				return false;
			}
			if (ip[0] == 10) {
				// 10.x.x.x/8
				return true;
			}
			if (ip[0] == 172 && (ip[1] & 0xf0) == 16) {
				// 172.16.x.x/12
				return true;
			}
			if (ip[0] == 192 && ip[1] == 168) {
				// 192.168.x.x/16
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Retries DNS every three seconds until it gets a public address, then starts remote-host
		/// monitoring and reports "ReachableStarted". The first failure is silent, and each later
		/// one dispatches NotReachable: a failure at 0 s is quiet, the retry at 3 s sends
		/// NotReachable, and so on.
		/// </summary>
		private async static void StartReachability(string reachableHost) {
			System.Net.IPAddress hostIpAddress = null;
			System.Console.WriteLine("INFO: start reachability");
			bool firstWait = true;
			do {
				System.Console.WriteLine("INFO: looking up ip address for " + reachableHost);
				bool dnsSuccess = false;
				try {
					// An empty result makes addresses[0] throw, which the catch below logs and
					// treats like any other failed lookup.
					System.Net.IPAddress[] addresses = await System.Net.Dns.GetHostAddressesAsync(reachableHost).ConfigureAwait(false);
					hostIpAddress = addresses[0];
					// A private address is treated as a failed lookup, so the loop keeps waiting
					// for a public one.
					if (IsPrivateIP(hostIpAddress)) {
						// Dirty trick done by host providers is not dealed, we have to wait more later
						System.Console.WriteLine("INFO: DNS got private ip " + hostIpAddress);
					} else {
						dnsSuccess = true;
					}
				} catch (System.Exception e) {
					System.Console.WriteLine("INFO: DNS exception message " + e.Message);
				}
				if (dnsSuccess) {
					break;
				}
				if (firstWait) {
					firstWait = false;
				} else {
					DispatchReachabiltyStatus(NetworkStatus.NotReachable);
				}
				await Task.Delay(3000);
			} while (true);
			
			Reachability.instance.StartRemoteHostStatus(reachableHost, hostIpAddress);
			System.Console.WriteLine("INFO: reachability started");
			DispatchReachabilityStarted();
		}
		
		/// <summary>
		/// The event arguments are ignored; the current status is read again from Reachability.
		/// </summary>
		private static void OnReachabilityChanged(object sender, EventArgs args) {
			NetworkStatus status = Reachability.instance.RemoteHostStatus();
			DispatchReachabiltyStatus(status);
		}
		
		/// <summary>
		/// Anything other than WiFi or carrier data, including unknown values, is reported as
		/// "NotReachable".
		/// </summary>
		private static void DispatchReachabiltyStatus(NetworkStatus status) {
			var e = new StatusEvent("status",false,false, string.Empty, string.Empty);
			switch (status) {
				case NetworkStatus.ReachableViaWiFiNetwork:
					e.level = "ReachableViaWiFi";
					break;
				case NetworkStatus.ReachableViaCarrierDataNetwork:
					e.level = "ReachableViaWWAN";
					break;
				default:
					e.level = "NotReachable";
					break;
			}
			e.code = "platformReachability";
			// The dispatch is queued through URLLoader.enqueueAction rather than called directly
			// from this method, which can run inside the async DNS loop.
			flash.net.URLLoader.enqueueAction(()=>{sStatusTarget.dispatchEvent(e);});
		}

		public static void ResumePlatformReachability() {
			ResumeReachability();
		}

		/// <summary>
		/// Marks reachability as resumed, then waits about a second before queuing the
		/// "ReachableResumed" event.
		/// </summary>
		async private static void ResumeReachability() {
			Reachability.instance.Resumed = true;
			await Task.Delay(1000);
			DispatchReachabilityResumed();
		}
		
		private static void DispatchReachabilityResumed() {
			var e = new StatusEvent("status",false,false, string.Empty, string.Empty);
			e.level = "ReachableResumed";
			e.code = "platformReachability";
			flash.net.URLLoader.enqueueAction(()=>{sStatusTarget.dispatchEvent(e);});
		}
		
		private static void DispatchReachabilityStarted() {
			var e = new StatusEvent("status",false,false, string.Empty, string.Empty);
			e.level = "ReachableStarted";
			e.code = "platformReachability";
			flash.net.URLLoader.enqueueAction(()=>{sStatusTarget.dispatchEvent(e);});
		}		
		
		public static Array GetSystemLogs() {
			return new Array();
		}
	}
}

namespace ANE
{
	using _root;
	// Abstract base class for Facebook provider according to this page: http://developers.facebook.com/docs/reference/ios-sdk/current/index/
	
	using flash.events;
	
	/// <summary>
	/// Holds its own EventDispatcher and forwards listener calls to it, so listeners attach to this
	/// object rather than to a platform SDK class.
	/// </summary>
	public abstract class Facebook
	{
		public Facebook()
		{
			this.m_eventDispatcher = new flash.events.EventDispatcher();
		}
		
		// Implementation pattern
		protected static Facebook s_instance = null;
		
		private flash.events.EventDispatcher m_eventDispatcher;
		
		// Public interface
		public static Facebook getInstance()
		{
			// Returns null until a subclass constructor or initialiser assigns s_instance.
			return s_instance;
		}
		
		public abstract string appID{
			get;
		}
		
		public abstract bool logEnabled{
			get;
			set;
		}
		
		public abstract bool isSessionOpen{			
			get;
		}
		
		public abstract double expirationTimestamp{			
			get;
		}
		
		public abstract void init(string appId);
		
		// Session and request results the Android SDK hands back through FacebookCallbacks.
		public abstract void Call(string name, Xamarin.Facebook.Session session, Xamarin.Facebook.SessionState state, global::Java.Lang.Exception exception);
		
		public abstract void RequestCompletionHandler(string name, Xamarin.Facebook.Model.IGraphUser user, System.Collections.Generic.IList<Xamarin.Facebook.Model.IGraphUser> users, Xamarin.Facebook.Response response);
		
		public virtual bool isSupported{
			get{
				return false;
			}
		}
		
		public abstract void openSessionWithReadPermissions(Array permissions, Delegate callback, bool systemFlow = true);
		
		public abstract void RequestWritePermissions(Array permissionsRaw, Action<string, string> callback);
		
		public abstract void publishInstall(string appId);
		public abstract Array GetPermissions();

		public abstract void requestWithGraphPath(string graphPath, Object parameters, string httpMethod = "GET", Delegate callback = null );

		public abstract void dialog(string method, object parameters = null, Delegate callback = null, bool allowNativeUI = true );

		public abstract void trackEvent(string eventName);
		public abstract void trackEvent(string eventName, object parameters);
		public abstract void trackPurchase(double amount, string currency);

		public abstract void closeSessionAndClearTokenInformation();
		// Native Extension communication
		public virtual void OnActivated()
		{
		}
				
		// AS3 EventDispatcher methods:
		public void addEventListener(string type, Delegate listener)
		{
			// Registers without capture, at priority 0, with a strong reference, so a listener
			// stays attached until removeEventListener is called.
			m_eventDispatcher.addEventListener(type, listener, false, 0, false);
		}
		
		public void removeEventListener(string type, Delegate listener)
		{
			m_eventDispatcher.removeEventListener(type, listener, false);
		}
		
		public void dispatchEvent(flash.events.Event e)
		{
			m_eventDispatcher.dispatchEvent(e);
		}
	}
}
	
namespace ANE
{
	/// <summary>
	/// Every method is an empty virtual, so calls do nothing unless a subclass overrides them;
	/// instance stays null until one assigns s_instance.
	/// </summary>
	public class NorlarixTracker
	{
		protected static NorlarixTracker s_instance = null;
		
		public static NorlarixTracker instance {
			get { return s_instance; }
		}
		
		public virtual void setClientId(string userId)
		{
		}

		public virtual void uploadRegistration()
		{
		}

		public virtual void uploadPurchase(double revenue, string currency)
		{
		}
	}
}
	
namespace ANE
{
	using flash.events;
	using _root;
	
	/// <summary>
	/// An error event of the not-authenticated type that carries a message, which toString returns
	/// in place of the default text.
	/// </summary>
	internal class AuthError : flash.events.ErrorEvent {
		string mText = null;
		internal AuthError(string text) : base(GameKitBinding.LOCAL_PLAYER_NOT_AUTHENTICATED_EVENT) {
			mText = text;
		}
		override
		public string toString() {
			return mText;
		}
	}
	public class GameKitBinding : flash.events.EventDispatcher {
		// Events
		public static string LOCAL_PLAYER_AUTHENTICATED_EVENT = "local_player_authenticated";
		public static string LOCAL_PLAYER_NOT_AUTHENTICATED_EVENT = "local_player_not_authenticated";
		
		//Internals
		public static bool isSupported = false;
		/// <summary>
		/// Created once during static initialisation; authenticateLocalPlayer is empty, so neither
		/// authentication event is dispatched from this class and localPlayer stays null.
		/// </summary>
		public static GameKitBinding instance = new GameKitBinding();
		public LocalPlayer localPlayer;
		
		private GameKitBinding() {
			localPlayer = null;
		}
		
		public void authenticateLocalPlayer() {}
	}


	public class LocalPlayer {
		/// <summary>
		/// Never assigned here, so friends returns null.
		/// </summary>
		private Array mFriends;

		public string playerID {get { return null; }}
		public string alias {get { return null; }}
		public string displayName {get { return null; }}
		public bool underage {get { return false; }}
		public Array friends { get { return mFriends; }}
		
		public LocalPlayer() {
		}
	}

	// Google Analytics
	public class GoogleAnalyticsTracker
	{
		/// <summary>
		/// The initialiser and purchase delegates are injected from outside; Init and TrackPurchase
		/// do nothing until they are set, and setting one again replaces it.
		/// </summary>
		static Action s_initializer;
		public static void SetInitializer(Action init) { s_initializer = init; }
		public static void Init() { if (s_initializer != null) s_initializer(); }
		
		static Action<string, float> s_trackPurchaseDelegate;
		public static void SetTrackPurchaseDelegate(Action<string, float> d) { s_trackPurchaseDelegate = d; }
		public static void TrackPurchase(string productId, float price) { if (s_trackPurchaseDelegate != null) s_trackPurchaseDelegate(productId, price); }
	}

	// Google Play Games Services
	public abstract class GooglePlayServices : engine.core.RxISignal
	{
		static GooglePlayServices() { }
		protected static GooglePlayServices s_instance = null;

		public static GooglePlayServices instance { get { return s_instance; } }
		
		public abstract bool IsSignedIn();
		public abstract void OpenAchievements();
		public abstract void UnlockAchievement(string achievementId);
		public abstract void UpdateAchievement(string achievementId, int count);

		/// <summary>
		/// OnFinished signals this RxSignal, and OnReady hands callbacks to the same signal, so
		/// readiness is reported through it.
		/// </summary>
		protected engine.core.RxSignal m_signal = new engine.core.RxSignal();
		protected GooglePlayServices () { }
		protected void OnFinished() { m_signal.Signal(); }
		public virtual void OnReady(Delegate callback) { m_signal.OnReady(callback); }
	}
}
	
namespace ANE {
	using System;
	using flash.events;
	using _root;
	using Array = _root.Array;
	
	public class SkPriceLocale
	{
		public SkPriceLocale()
		{
		}
		
		public string localeIdentifier()
		{
			return null;
		}
		
	}
	
	/// <summary>
	/// Every property returns a fixed empty value: null strings and locale, and a price of zero.
	/// </summary>
	public class SKProduct
	{
		public SKProduct()
		{
		}

		public string productIdentifier
		{
			get {return null;}
		}
		
		public string localizedTitle
		{
			get { return null;}
		}
		
		public string localizedDescription
		{
			get { return null;}
		}
		
		public double price
		{
			get{ return 0;}
		}
		
		public SkPriceLocale priceLocale
		{
			get{return null;}
		}
	}	
	
	
	public class SKProductsRequest
	{
		public SKProductsRequest()
		{
		}
		
		/// <summary>
		/// Always returns null, so callers receive no request object to start.
		/// </summary>
		public static SKProductsRequest alloc_initWithProductIdentifiers_(Array ids)
		{
			return null;
		}
		public SKProductsRequestDelegate delegate_{ set {}}
		public void start()
		{
		}
		
	}

	public class IAP
	{
		public static bool isSupported = false;
		/// <summary>
		/// Reads the static SKPaymentQueue.canMakePayments on each access, while isSupported stays
		/// false.
		/// </summary>
		public bool canMakePayments { get {return SKPaymentQueue.canMakePayments; } }
		
		public static IAP instance = new IAP();
		
		public IAP()
		{
		}
	}	
}
