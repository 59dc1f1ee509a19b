// Stand-in for Android.Content.Context of Mono.Android (android.content.Context): the app's environment.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public abstract class Context : Java.Lang.Object
	{
		protected Context ()
		{
		}

		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Added for the app (007_ANE/009_root): system services, one per process, made when first asked for; the
		// package name is that of the app's first activity's namespace (there is no manifest here) unless the
		// host sets one with SetPackageName.
		public const string AlarmService = "alarm";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string NotificationService = "notification";
		public const string WindowService = "window";

		static readonly Dictionary<string, Java.Lang.Object> s_services = new Dictionary<string, Java.Lang.Object> ();
		static string s_packageName;
		static Android.Content.PM.PackageManager s_packageManager;

		/// <summary>Sets the package name the app runs under (stand-in only: the host's choice, as a manifest's).</summary>
		public static void SetPackageName (string packageName)
		{
			s_packageName = packageName;
		}

		internal static void PackageNameFromFirstActivity (Type activityType)
		{
			if (s_packageName == null && activityType.Namespace != null)
				s_packageName = activityType.Namespace.ToLowerInvariant ();
		}

		public virtual string PackageName {
			get { return s_packageName ?? System.Reflection.Assembly.GetEntryAssembly ()?.GetName ().Name?.ToLowerInvariant (); }
		}

		public virtual Android.Content.PM.PackageManager PackageManager {
			get {
				lock (s_services) {
					if (s_packageManager == null)
						s_packageManager = new Android.Content.PM.PackageManager (PackageName);
					return s_packageManager;
				}
			}
		}

		public virtual Java.Lang.Object GetSystemService (string name)
		{
			lock (s_services) {
				Java.Lang.Object service;
				if (!s_services.TryGetValue (name, out service)) {
					switch (name) {
					case AlarmService: service = new Android.App.AlarmManager (); break;
					case NotificationService: service = new Android.App.NotificationManager (); break;
					case InputMethodService: service = new Android.Views.InputMethods.InputMethodManager (); break;
					case ConnectivityService: service = new Android.Net.ConnectivityManager (); break;
					case WindowService: service = new Android.Views.WindowManagerImpl (); break;
					default: return null;
					}
					s_services [name] = service;
				}
				return service;
			}
		}
	}
}
