// Stand-in for Android.App.Application of Mono.Android (android.app.Application): the app's process-wide
// object. Android makes it before any activity; here it is made on first use of Application.Context.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
	[Register ("android/app/Application", DoNotGenerateAcw = true)]
	public class Application : ContextWrapper
	{
		static Context s_context;

		public Application ()
		{
		}

		protected Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>The application context of the process.</summary>
		public static Context Context {
			get {
				if (s_context == null)
					s_context = new Application ();
				return s_context;
			}
		}
	}
}
