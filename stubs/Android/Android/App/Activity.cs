// Stand-in for Android.App.Activity of Mono.Android (android.app.Activity): a screen of the app. The
// lifecycle methods are the ones a subclass overrides and calls base on.
using System;
using Android.Views;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	[Register ("android/app/Activity", DoNotGenerateAcw = true)]
	public class Activity : ContextWrapper
	{
		public Activity ()
		{
			Context.PackageNameFromFirstActivity (GetType ());
		}

		protected Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Context.PackageNameFromFirstActivity (GetType ());
		}

		protected virtual void OnCreate (Bundle savedInstanceState)
		{
			lock (s_running) {
				if (!s_running.Contains (this))
					s_running.Add (this);
			}
		}

		// Added for the app (007_ANE): the activity keeps its intent, its content views (under a root that gives
		// them the window's token) and its lifecycle callbacks, which Instrumentation calls as Android's system
		// would. UI work asked for with RunOnUiThread runs at once, one piece at a time. No other activity can be
		// started here: StartActivityForResult answers at once with Result.Canceled, as when the user backs out.
		static readonly List<Activity> s_running = new List<Activity> ();
		static readonly object s_uiThread = new object ();

		Intent m_intent;
		ContentFrame m_content;
		bool m_finishing;

		public Intent Intent {
			get { return m_intent; }
			set { m_intent = value; }
		}

		public ComponentName ComponentName {
			get { return new ComponentName (this, GetType ()); }
		}

		public IWindowManager WindowManager {
			get { return (IWindowManager) GetSystemService (WindowService); }
		}

		public bool IsFinishing {
			get { return m_finishing; }
		}

		public virtual void Finish ()
		{
			m_finishing = true;
		}

		ContentFrame Content {
			get {
				if (m_content == null)
					m_content = new ContentFrame (this, new Binder ());
				return m_content;
			}
		}

		public virtual void SetContentView (View view)
		{
			Content.RemoveAllViews ();
			Content.AddView (view, view.LayoutParameters ?? new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		/// <summary>The view with the given id in the activity's window (Android.Resource.Id.Content is the content's root).</summary>
		public View FindViewById (int id)
		{
			return Content.FindViewById (id);
		}

		/// <summary>The view of the window that has focus (a text field being typed into); null when none has.</summary>
		public View CurrentFocus {
			get { return Content.FindFocus (); }
		}

		/// <summary>A touch of the screen, handed to the window's views; true when one handled it.</summary>
		public virtual bool DispatchTouchEvent (MotionEvent ev)
		{
			return Content.DispatchTouchEvent (ev);
		}

		public virtual void AddContentView (View view, ViewGroup.LayoutParams layoutParams)
		{
			Content.AddView (view, layoutParams);
		}

		public void RunOnUiThread (Action action)
		{
			lock (s_uiThread) {
				action ();
			}
		}

		public virtual void StartActivityForResult (Intent intent, int requestCode)
		{
			Android.Util.Log.Info ("ActivityManager", "no activity here to handle " + intent + "; result canceled");
			if (requestCode >= 0)
				DeliverResult (requestCode, Result.Canceled, null);
		}

		/// <summary>Hands the activity the result of one it started (a service's own screen, as billing's purchase screen), as Android does when that one finishes.</summary>
		internal void DeliverResult (int requestCode, Result resultCode, Intent data)
		{
			RunOnUiThread (() => OnActivityResult (requestCode, resultCode, data));
		}

		protected virtual void OnStart ()
		{
		}

		protected virtual void OnResume ()
		{
		}

		protected virtual void OnPause ()
		{
		}

		protected virtual void OnStop ()
		{
		}

		protected virtual void OnDestroy ()
		{
			lock (s_running) {
				s_running.Remove (this);
			}
		}

		protected virtual void OnNewIntent (Intent intent)
		{
		}

		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnBackPressed ()
		{
			Finish ();
		}

		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
		}

		internal void PerformCreate (Bundle savedInstanceState) { OnCreate (savedInstanceState); }
		internal void PerformStart () { OnStart (); }
		internal void PerformResume () { OnResume (); }
		internal void PerformPause () { OnPause (); }
		internal void PerformStop () { OnStop (); }
		internal void PerformDestroy () { OnDestroy (); }
		internal void PerformNewIntent (Intent intent) { OnNewIntent (intent); }

		/// <summary>
		/// The system (the host) starts an activity for an intent sent when none of its class is running; with no one
		/// set, the intent is dropped.
		/// </summary>
		public static Action<Type, Intent> Starting;

		/// <summary>Hands an intent to the running activity of the given class (as a new intent), else has it started.</summary>
		internal static void DeliverNewIntent (Type activityType, Intent intent)
		{
			Activity target = null;
			lock (s_running) {
				foreach (var a in s_running)
					if (activityType != null && activityType.IsInstanceOfType (a))
						target = a;
			}
			if (target != null)
				target.RunOnUiThread (() => target.PerformNewIntent (intent));
			else if (Starting != null)
				Starting (activityType, intent);
			else
				Android.Util.Log.Info ("ActivityManager", "no running activity for " + intent);
		}
	}
}
