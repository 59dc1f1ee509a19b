using System;
using Android.App;
using Com.Platform101xp.Sdk;

namespace game.core
{
	/// <summary>
	/// The Android wrapper of the 101XP SDK: the shared instance the account manager calls once Init has run.
	/// Authorization results come back through a Platform101XPListener to the callback given to Init.
	/// </summary>
	public class Platform101XPWrapper : IPlatform101XPWrapper
	{
		public static void Init()
		{
			IPlatform101XPWrapper.s_instance = new Platform101XPWrapper();
		}

		public override void Init(Delegate callback)
		{
			Platform101XP.Init((Activity)_root.NativeActivity.GetInstance(), new Platform101XPListener(callback));
		}

		public override void LogIn()
		{
			Platform101XP.Authorize();
		}

		public override void LogOut()
		{
			Platform101XP.Logout();
		}
	}
}
