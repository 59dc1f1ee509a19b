using PlayScript;
using _root;
using playscript.utils;
namespace engine.core
{
	/// <summary>Provides information about the target device the application is running on.</summary><playerversion>Flash 9</playerversion><langversion>3.0</langversion>
	public class RxTarget : _root.Object
	{
		public RxTarget() : base()
		{
		}

		/// <summary>Retrieves the device type for the active target platform.</summary>
		/// <playerversion>Flash 9</playerversion>
		/// <langversion>3.0</langversion>
		/// <returns>A value indicating the platform the application is running on: "web", "phone", "tablet" or "desktop".</returns>
		public static string GetTarget()
		{
			// Every Is* helper compares against this value, so a type string outside the four
			// listed makes all of them false.
			return DeviceInfo.Type;
		}
		
		/// <summary>Retrieves whether or not the app is running inside a web browser.</summary>
		public static bool IsWeb()
		{
			return GetTarget() == "web";
		}
		
		/// <summary>Retrieves whether or not the app is running on a mobile device.</summary>
		public static bool IsMobile()
		{
			// Phone and tablet are the only types counted as mobile.
			return IsPhone() || IsTablet();
		}
		
		/// <summary>Retrieves whether or not the app is running on a mobile smartphone.</summary>
		public static bool IsPhone()
		{
			return GetTarget() == "phone";
		}
		
		/// <summary>Retrieves whether or not the app is running on a mobile tablet.</summary>
		public static bool IsTablet()
		{
			return GetTarget() == "tablet";
		}
		
		/// <summary>Retrieves whether or not the app is running in a standalone desktop environment.</summary>
		public static bool IsDesktop()
		{
			return GetTarget() == "desktop";
		}
	}
}
