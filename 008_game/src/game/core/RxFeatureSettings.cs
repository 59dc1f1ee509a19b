/*
 * Chooses login buttons from the user's channel. On xp-aos only the 101XP button shows, and only
 * when the enable_miveto_login launch flag is true. On any other channel the Facebook and RG
 * buttons show.
 */
using _root;
using engine.core;
using engine.network;
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.core
{	
	public class RxFeatureSettings : global::_root.Object
	{
		
		public static bool s_showLoginButtons = true;
		
		public RxFeatureSettings ()
		{
		}
		
		public static void Initialize ()
		{
		}
		
		public static bool ShowFBLoginButton ()
		{
			return RxUserCredentials.GetChannel() != "xp-aos";
		}
		
		public static bool ShowRGLoginButton ()
		{
			return RxUserCredentials.GetChannel() != "xp-aos";
		}
		
		public static bool Show101XPLoginButton ()
		{
			return RxLaunchParameters.GetBoolean("enable_miveto_login") == true && RxUserCredentials.GetChannel() == "xp-aos";
		}
	}
}
