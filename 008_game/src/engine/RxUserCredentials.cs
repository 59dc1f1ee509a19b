/*
 * Caches the player's id, channel, token and bucket from launch parameters in static fields when
 * Initialize runs; until then those getters return null and 0. The two remaining getters read
 * launch parameters directly on each call.
 */
using System.Text;
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;




using engine.core;


namespace engine
{
	namespace network
	{
		public class RxUserCredentials : _root.Object
		{
			private static string s_id;
			private static string s_channel;
			private static string s_token;
			private static int s_bucket;
			
			public RxUserCredentials() : base()
			{
			}
			
			public static void Initialize()
			{
				RxUserCredentials.s_id = RxLaunchParameters.GetString("rumble_id");
				
				RxUserCredentials.s_channel = RxLaunchParameters.GetString("rumble_channel");

				RxUserCredentials.s_token = RxLaunchParameters.GetString("rumble_token");

				RxUserCredentials.s_bucket = RxLaunchParameters.GetInt("rumble_bucket");
			}
			
			public static string GetID()
			{
				return RxUserCredentials.s_id;
			}
			
			public static string GetChannel()
			{
				return RxUserCredentials.s_channel;
			}
			
			public static string GetToken()
			{
				return RxUserCredentials.s_token;
			}
			
			public static int GetBucket()
			{
				return RxUserCredentials.s_bucket;
			}
			
			public static string GetRumPlayerGukey()
			{
				string rumPlayerGukey = RxLaunchParameters.GetString("player_gukey");
				
				// A missing player_gukey parameter falls back to the cached id, which is null
				// before Initialize.
				if (rumPlayerGukey == null)
				{
					rumPlayerGukey = RxUserCredentials.s_id;
				}
				
				return rumPlayerGukey;
			}

			public static string GetPlayerAccessToken()
            {
				return RxLaunchParameters.GetString("player_access_token");
            }
		}
	}
}
