/*
 * Holds platform settings read from launch parameters and builds authenticated calls to the
 * platform's player, friends, invite, locale and push-notification endpoints. Initialize must run
 * first. It fills the static fields that the getters return, the two base URLs used by Request and
 * CanvasRequest, and s_gameID, which several calls send. Each call fills a URLVariables through
 * the typed SetVariable overloads and passes a resource path to Request, which hands it to
 * _Request and RxHTTPRequest. _Request turns the reply into parsed JSON and a status code and
 * gives both, with the original variables, to the caller's delegate.
 */
using System;
using _root;
using flash.events;
using flash.display;
using flash.text;
using flash.net;
using flash.utils;
using engine.core;
using device;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.network
{
	public class RxPlatform : _root.Object
	{
		/// <summary>
		/// Base URL for Request. Initialize appends a trailing "/" when it is missing, so resource
		/// paths are simply appended to it.
		/// </summary>
		private static string s_platformURL;
		private static string s_canvasURL = null;
		private static string s_gameID;
		private static string s_deployment = null;
		/// <summary>
		/// This field and s_country stay empty rather than null when their launch parameter is
		/// absent, because Initialize only overwrites them if Exists reports the key.
		/// </summary>
		private static string s_gameVersion = string.Empty;
		private static string s_country = string.Empty;
		
		public RxPlatform() : base()
		{
		}
		
		/// <summary>
		/// Reads the launch parameters into the static fields. It must run before any request,
		/// since Request joins s_platformURL with the resource path. isLocal only decides the
		/// deployment label: "local" when true, otherwise the normalized platform URL itself.
		/// </summary>
		public static void Initialize(bool isLocal)
		{
			s_gameID = RxLaunchParameters.GetString("game_gukey");
			s_platformURL = RxLaunchParameters.GetString("platform_url");
			// Example: a platform_url ending in "api" becomes "api/", so
			// "rapiGame/rumPlayer/update" joins as "api/rapiGame/rumPlayer/update". A value
			// already ending in "/" is kept as is.
			if (_root.String.charAt(s_platformURL, _root.String.get_length(s_platformURL) - 1) != "/")
			{
				s_platformURL = s_platformURL + "/";
			}
			s_canvasURL = RxLaunchParameters.GetString("canvas_url");
			
			if (RxLaunchParameters.Exists("game_version"))
			{
				s_gameVersion = RxLaunchParameters.GetString("game_version");
			}
			
			if (RxLaunchParameters.Exists("country"))
			{
				s_country = RxLaunchParameters.GetString("country");
			}
			
			if (isLocal)
			{
				s_deployment = "local";
			}
			else
			{
				s_deployment = s_platformURL;
			}
		}
		
		public static string GetPlatformURL()
		{
			return s_platformURL;
		}
		
		public static string GetCanvasURL()
		{
			return s_canvasURL;
		}
		
		public static string GetGameID()
		{
			return s_gameID;
		}
		
		/// <summary>
		/// Read from the launch parameters on every call instead of being cached by Initialize.
		/// </summary>
		public static string GetLegacyGameGukey()
		{
			return RxLaunchParameters.GetString("legacy_game_gukey");
		}
		
		public static string GetDeployment()
		{
			return s_deployment;
		}
		
		public static string GetGameVersion()
		{
			return s_gameVersion;
		}
		
		public static string GetCountry()
		{
			return s_country;
		}
		
		/// <summary>
		/// Sets a dynamic member called name on variables. Each overload stores the value with its
		/// own type (string, bool or int).
		/// </summary>
		private static void SetVariable(URLVariables variables, string name, string value)
		{
			new PSSetMember(name).SetMemberToString(variables, value);
		}
		
		private static void SetVariable(URLVariables variables, string name, bool value)
		{
			new PSSetMember(name).SetMemberToBoolean(variables, value);
		}
		
		private static void SetVariable(URLVariables variables, string name, int value)
		{
			new PSSetMember(name).SetMemberToInt(variables, value);
		}
		
		/// <summary>
		/// The rum key goes into the resource path, not into the variables. showNetworkProfiles is
		/// sent as a boolean true.
		/// </summary>
		public static void LoadRumPlayer(string rumKey, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			{
				SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
				SetVariable(requestVars, "showNetworkProfiles", true);
			}
			
			Request("rapiGame/rumPlayer/read/" + rumKey, requestVars, callback);
		}
		
		public static void UpdateRumPlayer(string rumKey, string screenName, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			{
				SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
				SetVariable(requestVars, "screenName", screenName);
			}
			
			Request("rapiGame/rumPlayer/update/" + rumKey, requestVars, callback);
		}
		
		/// <summary>
		/// Unlike the other player calls, this one identifies the player by gukey only and sends no
		/// access token.
		/// </summary>
		public static void GetReferralList(Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "gukey", RxUserCredentials.GetID());
			Request("rapiGame/rumPlayer/referralList", requestVars, callback);
		}
		
		/// <summary>
		/// The v2 friend calls build the path from the current player's ID. The _method field
		/// carries a verb ("get" here, "delete" in WipeoutFriendshipV2) as an ordinary request
		/// variable.
		/// </summary>
		public static void ListFriendshipsV2(Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "fields", "name,screenName,gukey,date,network_id");
			SetVariable(requestVars, "_method", "get");
			string resource = "v2/player/" + RxUserCredentials.GetID() + "/friends/list";
			Request(resource, requestVars, callback);
		}
		
		public static void ListFriendshipInvitesV2(Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "_method", "get");
			string resource = "v2/player/" + RxUserCredentials.GetID() + "/friends/invite";
			Request(resource, requestVars, callback);
		}
		
		/// <summary>
		/// Sends s_gameID as the game field, so Initialize must have run first or that field is
		/// null.
		/// </summary>
		public static void SendKRInviteToEmail(string email, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "type", "invite");
			SetVariable(requestVars, "game", s_gameID);
			SetVariable(requestVars, "email", email);
			RxLog.Info("RxPlatform SendKRInviteToEmail is called ", null);
			Request("invite/email", requestVars, callback);
		}
		
		/// <summary>
		/// Offer, accept and decline all use the invite path. An offer names the recipient as
		/// toPlayer, while accept and decline name the sender as fromPlayer under their own
		/// sub-paths.
		/// </summary>
		public static void OfferFriendshipV2(string to, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "toPlayer", to);
			string resource = "v2/player/" + RxUserCredentials.GetID() + "/friends/invite";
			Request(resource, requestVars, callback);
		}
		
		public static void AcceptFriendshipV2(string rumKey, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "fromPlayer", rumKey);
			string resource = "v2/player/" + RxUserCredentials.GetID() + "/friends/invite/accept";
			Request(resource, requestVars, callback);
		}
		
		public static void DeclineFriendshipV2(string rumKey, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "fromPlayer", rumKey);
			string resource = "v2/player/" + RxUserCredentials.GetID() + "/friends/invite/decline";
			Request(resource, requestVars, callback);
		}
		
		/// <summary>
		/// Uses the same toPlayer field as an offer, but on the friendship path with _method set to
		/// delete.
		/// </summary>
		public static void WipeoutFriendshipV2(string rumKey, Delegate callback)
		{
			var requestVars = new URLVariables(null);
			SetVariable(requestVars, "accessToken", RxUserCredentials.GetToken());
			SetVariable(requestVars, "channel", RxUserCredentials.GetChannel());
			SetVariable(requestVars, "toPlayer", rumKey);
			SetVariable(requestVars, "_method", "delete");
			string resource = "v2/player/" + RxUserCredentials.GetID() + "/friends/friendship";
			Request(resource, requestVars, callback);
		}
		
		/// <summary>
		/// Uses the player access token and the rum player gukey, unlike the friend calls, which
		/// use GetToken and GetID. No callback is taken; the reply is only logged at debug level.
		/// </summary>
		public static void UpdateUserPreferredLocale(string locale)
		{
			var requestVars = new URLVariables(null);
			{
				SetVariable(requestVars, "accessToken", RxUserCredentials.GetPlayerAccessToken());
				SetVariable(requestVars, "gukey", RxUserCredentials.GetRumPlayerGukey()); /* using rum gukey */
				SetVariable(requestVars, "game", s_gameID);
				SetVariable(requestVars, "preferredLocale", locale);
			}
			
			string resource = "rapiGame/rumPlayer/update";
			Request(resource, requestVars, new Action<object, URLVariables, int>((response, requestVars1, status) =>
			                               {
				RxLog.Debug("Save Preferred Locale Response", Object_fn.Object(new string[] { "response" }, new object[] { response }));
			}));
		}
		
		public static void UpdateUserPushToken()
		{
			string token = PushNotificationManager.SharedManager.DevicePushToken;
			RxLog.Debug("device push token: " + token);
			// Without a device token nothing is sent; the token line above is the only output.
			if (token != null)
			{
				var requestVars = new URLVariables(null);
				{
					SetVariable(requestVars, "accessToken", RxUserCredentials.GetPlayerAccessToken());
					SetVariable(requestVars, "game", s_gameID);
					SetVariable(requestVars, "token", token);
					// Date.timezoneOffset is in minutes, so dividing by 60 gives hours (an offset
					// of 300 becomes 5.0). The result is then converted for the int overload.
					SetVariable(requestVars, "tz", PSConverter.ToInt(new Date(null).timezoneOffset / 60.00));
					SetVariable(requestVars, "channel", RxLaunchParameters.GetString("rumble_channel"));
					SetVariable(requestVars, "sender_id", RxLaunchParameters.GetString("gcm_sender_id"));
				}
				
				string rumPlayerID = RxUserCredentials.GetRumPlayerGukey();
				// The path uses the rum player gukey, not GetID as the friend calls do.
				string resource = "v2/player/" + rumPlayerID + "/pushNotifications";
				Request(resource, requestVars, new Action<object, URLVariables, int>((response, requestVars1, status) =>
				                               {
					RxLog.Debug("Save Device Push Token Response: ", Object_fn.Object(new string[] { "response" }, new object[] { response }));
				}));
			}
		}
		
		/// <summary>
		/// Same as Request, but against s_canvasURL, which Initialize does not give a trailing
		/// slash.
		/// </summary>
		public static void CanvasRequest(string resource, URLVariables variables, Delegate callback, bool includeResponseText = false)
		{
			_Request(s_canvasURL, resource, variables, callback, includeResponseText);
		}
		
		public static void Request(string resource, URLVariables variables, Delegate callback, bool includeResponseText = false)
		{
			_Request(s_platformURL, resource, variables, callback, includeResponseText);
		}
		
		/// <summary>
		/// Whenever RxHTTPRequest reports back, the lambda calls callback (if not null), even on
		/// failure. json stays null when request is null, when the status is not 200, when the body
		/// is missing or when parsing throws. code is 0 only when request is null; otherwise it is
		/// the HTTP status. The delegate is invoked with (json, variables, code), or with (json,
		/// variables, code, text) when includeResponseText is set, so it must take exactly that
		/// many parameters.
		/// </summary>
		public static void _Request(string baseUrl, string resource, URLVariables variables, Delegate callback, bool includeResponseText = false)
		{
			RxHTTPRequest.RequestURLVariables(baseUrl, resource, variables, new Action<RxHTTPRequest>((request) =>
			                                                {
				object json = null;
				int code = 0;
				string text = null;
				
				if (request != null)
				{
					code = (int)(request.httpStatus);
					
					if (code == 200)
					{
						var response = request.response;
						if (response != null)
						{
							// Reads every available byte as UTF-8. text is kept even if parsing
							// fails, so an includeResponseText caller still gets the raw body
							// alongside a null json.
							text = response.readUTFBytes(response.bytesAvailable);
							try
							{
								json = JSON.parse(text, null);
							}
							catch (Exception)
							{
								RxLog.Error("RxPlatform: Exception while parsing response", Object_fn.Object(new string[] { "resource", "text" }, new object[] { resource, text }));
							}
						}
						else
						{
							RxLog.Error("RxPlatform: Empty response");
						}
					}
					else
					{
						RxLog.Error("RxPlatform: Unexpected HTTP status", Object_fn.Object(new string[] { "status", "resource", "error" }, new object[] { code, resource, request.response }));
					}
				}
				else
				{
					RxLog.Error("RxPlatform: Request failed", Object_fn.Object(new string[] { "resource" }, new object[] { resource }));
				}
				
				if (callback != null)
				{
					if (includeResponseText)
					{
						// variables is the same URLVariables instance that was sent with the
						// request.
						new PSInvoke(4).InvokeAction4<object, URLVariables, int, string>(callback, json, variables, code, text);
					}
					else
					{
						new PSInvoke(3).InvokeAction3<object, URLVariables, int>(callback, json, variables, code);
					}
				}
			}));
		}
	}
}
