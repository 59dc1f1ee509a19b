/*
 * Loads the game's launch parameters in two stages, each retried with a shared backoff counter.
 * LoadLaunchParameters starts a canvas request carrying the player's channel identities and target
 * version, and ProcessLaunchResponse copies the reply's fields into RxLaunchParameters. If the
 * required fields are present, platform, telemetry and credentials are initialized and
 * GetAdditionalLaunchVariables asks the game server for its deployment JSON. When clientManifest
 * and clientVersion arrive, the stored callback is invoked. Failed attempts are rescheduled at
 * 250, 500 and 1000 ms; a further failure goes to MobileCanvasFailure, which hands the error to
 * RxClientError.
 */
using System;

using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using device;
using engine.core;
using engine.network;
using game.core;
using game.telemetry;

using flash.net;
using flash.utils;

namespace game
{
	public class RxPlatform_Canvas : _root.Object
	{
		// initially set to false, gets marked as true when it is used to load client properties
		static bool s_used;
		/// <summary>
		/// Set by LoadLaunchParameters and invoked with no arguments once the game-server stage
		/// succeeds.
		/// </summary>
		static Delegate s_doneCallback;
		static string s_packagedClientVersion;
		/// <summary>
		/// Shared by both stages; reset on load and after a successful canvas response. Each retry
		/// waits 250 &lt;&lt; s_retryCount ms and then increments it. Failures with the count at 0,
		/// 1 and 2 wait 250, 500 and 1000 ms, and the next failure, at 3, stops retrying: four
		/// attempts per stage.
		/// </summary>
		static int s_retryCount;
		
		public RxPlatform_Canvas() 
		{
		}

		#region Request

		/// <summary>
		/// Adds the credentials only when the object exists and carries either an id or a
		/// rumPlayer; other channels are left out of the identity list.
		/// </summary>
		private static void AppendChannel( _root.Array identity, dynamic obj )
		{
		    if ( obj != null )
			    if ( obj.id != null || obj.rumPlayer != null )
				    identity.push( obj );
		}

		/// <summary>
		/// Builds { identity: [...] } from the tmp, fb, rg and 101xp channels in that order; the
		/// array is empty if no channel has credentials.
		/// </summary>
		private static object GetUserInfo()
		{
			var identity = new _root.Array(); 
			AppendChannel( identity, RxAccountManager.instance.GetAccountCredentialsForChannel("tmp") );
			AppendChannel( identity, RxAccountManager.instance.GetAccountCredentialsForChannel("fb") );
			AppendChannel( identity, RxAccountManager.instance.GetAccountCredentialsForChannel("rg") );
			AppendChannel( identity, RxAccountManager.instance.GetAccountCredentialsForChannel("101xp") );
			dynamic o = Object_fn.Object();
			o.identity = identity;
			return o;
		}

		private static void GetLaunchVariables( string token )
		{
			RxLog.Info( "Canvas: Calling gameLaunch..." );
			// A package_branch other than "main" or "unknown" replaces target_version as the
			// version sent to the canvas. The comparison is case-sensitive.
			var targetVersion = RxLaunchParameters.GetString( "target_version" );
			if ( RxLaunchParameters.Exists ( "package_branch" ) )
			{
				string packageBranch = RxLaunchParameters.GetString( "package_branch" );
				if ( packageBranch != "main" && packageBranch != "unknown" )
				{
					targetVersion = packageBranch;
				}
			}

			var channel = RxUserCredentials.GetChannel();
			// Returns without retrying or reporting a failure, so the done callback is not reached
			// on this path.
			if ( channel == null || channel.Length == 0)
			{
				RxLog.Error( "RxPlatform_Canvas.GetLaunchVariables has no channel" );
				return;
			}

			var game_id = RxPlatform.GetGameID();
			// For example, channel "fb" and game ID "42" give the resource "fb/42.json".
			var resource = channel + "/" + game_id + ".json";
			
			var urlVariablesObj = new URLVariables();
			dynamic urlVariables = urlVariablesObj;

			// LoadLaunchParameters passes null, and every retry reuses the same token, so the
			// first branch is used only when a caller supplies a token.
			if ( token != null )
				urlVariables.mssk = token;
			else
			{
				var userInfo = GetUserInfo();
				var userInfoString = JSON.stringify( userInfo );
				urlVariables.userInfo = RxBase64.EncodeString( userInfoString );
			}

			urlVariables.targetVersion = targetVersion;
			
			RxLog.Debug( "resource: " + resource );
			RxLog.Debug( "params: " + PSConverter.ImplicitToString( urlVariablesObj ) );
			
			// Captured by the response closure, which subtracts it to measure the round trip sent
			// to funnel telemetry.
			double canvasRequestStartTime_ms = Double.NaN;
			canvasRequestStartTime_ms = getTimer_fn.getTimer();
			
			RxPlatform.CanvasRequest( resource, urlVariablesObj, 
										 new Action<object, URLVariables, int, string>( (
											dynamic response, 
											URLVariables variables, 
											int status,
											string responseStr ) =>
										 {
											 {
												 double gameLaunchTime_ms = getTimer_fn.getTimer() - canvasRequestStartTime_ms;
												 RxLog.Info( "Canvas: gameLaunch response received in " + gameLaunchTime_ms + " milliseconds");
												 RxFunnelTelemetry.SetCanvasResponseTime( gameLaunchTime_ms );
											 }
											 
											 // A null response skips all processing and goes
											 // straight to the retry logic below.
											 if ( response != null )
											 {
												 if ( ProcessLaunchResponse( response ) )
												 {
													// continue on success
													 
													if ( RxLaunchParameters.GetBoolean("mobileMaintenance") )
													{
														// mobileMaintenance was just written into the launch
														// parameters by ProcessLaunchResponse. When it is
														// set, the launch stops with a maintenance failure
														// and is not retried.
														var obj = Object_fn.Object( new[] { "userInfo", "targetVersion", "resource" },
																					new object[] { ((dynamic)variables).userInfo, ((dynamic)variables).targetVersion, resource } );
														var details = JSON.stringify( obj );
														MobileCanvasFailure( "mobile_maintenance", status, responseStr, details );
														return;
													}

													// These initializers run only after
													// ProcessLaunchResponse has stored the response
													// fields.
													RxPlatform.Initialize( RxLaunchEnvironment.IsLocal() );
													RxTelemetry.Initialize();
													RxUserCredentials.Initialize();
													RxFunnelTelemetry.SendEvent( "game_load_15_mobile_canvas_ok" );

													// Compares the stored package_branch with the
													// game_version taken from server.group; an obsolete
													// client stops here and no game-server request is
													// made.
													if ( IsClientObsolete() )
													{
														RxClientError.OnClientObsolete();
														return;
													}


													// Gives the game-server stage its own retry budget.
													s_retryCount = 0;

													RxLog.Info( "Canvas: gameLaunch successful...continuing..." );
													GetAdditionalLaunchVariables();

													return;	
												 }
												 else
												 {
													 // Only "geoblocked" gets a specific handler. All
													 // error responses, geoblocked included, still
													 // continue into the retry and failure logic below.
													 if ( response.hasOwnProperty( "errorCode" ) )
													 {
														if ( response.errorCode == "geoblocked" )
														{
															RxClientError.OnGeoblocked();
														}
													 }
													 else
													 {
														 RxLog.Warning( "Canvas: gameLaunch response was missing required fields", Object_fn.Object( new[] { "response" }, new object[] { responseStr } ) );
													 }
												 }								 
											 }
										
											RxLog.Info( "Canvas: gameLaunch failed..." );

											// Tell the Client to logout if we've tried to reconnect twice.
											if ( s_retryCount == 2 && status != 503 )
											{
												RxLog.Warning( "Canvas: Logging out due to gameLaunch failures");
												RxAccountManager.instance.Logout(false);
											}
											
											// Stop attempting to reconnect and show Canvas failure message 
											if ( s_retryCount >= 3 )
											{
												RxLog.Info( "Canvas: gameLaunch failed 3 times - presenting maintenance dialog...");
												var obj = Object_fn.Object( new[] { "userInfo", "targetVersion", "resource" },
																			new object[] { ((dynamic)variables).userInfo, ((dynamic)variables).targetVersion, resource } );
												var details = JSON.stringify( obj );
												MobileCanvasFailure( "mobile_platform_connection_failed", status, responseStr, details );
											}
											else
											{
												RxLog.Info("Canvas: gameLaunch retrying...");
												// The shift uses the counter before the
												// post-increment, giving the 250/500/1000 ms
												// sequence.
												setTimeout_fn.setTimeout( new Action( () =>
															{
																GetLaunchVariables( token );
															} ), 250 << s_retryCount++ );
											}

										 } ), true
									 );
		}

		/// <summary>
		/// Writes every recognized field that is present, but n counts only 13 of them: host, port,
		/// group, user id, user token, the three endpoints, chatHost, country, assetPath, requestId
		/// and cashinLoadUrl. Other keys are optional. Fields are written even when the count falls
		/// short, and keys absent from this response are not cleared.
		/// </summary>
		private static bool ProcessLaunchResponse( 
			dynamic response )
		{
			RxLog.Debug( "RxPlatform_Canvas.ProcessLaunchResponse response" );
			var n = 0;
			if ( response.hasOwnProperty( "server" ) )
			{
				var server = response.server;
				if ( server.hasOwnProperty( "host" ) )
				{
					_writeKey( "server_host", server.host ); n++;
				}
				if ( server.hasOwnProperty( "port" ) )
				{
					_writeKey( "server_port", server.port ); n++;
				}
				if ( server.hasOwnProperty("group" ) )
				{
					// Stored as game_version, which IsClientObsolete later compares with the
					// package branch.
					_writeKey( "game_version", server.group );
					n++;
				}
			}

			if ( response.hasOwnProperty("user" ) )
			{
				var user = response.user;
				if ( user.hasOwnProperty( "id" ) )
				{
					_writeKey( "rumble_id", user.id ); n++;
				}
				if ( user.hasOwnProperty( "token" ) )
				{
					_writeKey( "rumble_token", user.token ); n++;
				}
			}

			if ( response.hasOwnProperty( "channel" ) )
				_writeKey( "rumble_channel", response.channel );

			if ( response.hasOwnProperty( "platformEndpoint" ) )
			{
				_writeKey ( "platform_url", FixUrl( response.platformEndpoint ) ); n++;
			}
			
			if ( response.hasOwnProperty( "telemetryEndpoint" ) )
			{
				_writeKey ( "telemetry_url", FixUrl( response.telemetryEndpoint ) ); n++;
			}					
			
			if ( response.hasOwnProperty( "socialGraphEndpoint" ) )
			{
				_writeKey ( "rumble_graph_url", FixUrl( response.socialGraphEndpoint ) ); n++;
			}

			if ( response.hasOwnProperty( "chatHost" ) )
			{
				_writeKey ( "rumble_chat_server", response.chatHost ); n++;
			}
			if ( response.hasOwnProperty( "chatUsername" ) )
			{				
				_writeKey ( "rumble_chat_username", response.chatUsername ); 
			}

			if ( response.hasOwnProperty( "chatPassword" ) )
			{
				_writeKey ( "rumble_chat_password", response.chatPassword ); 
			}
			
			if ( response.hasOwnProperty( "country" ) )
			{
				_writeKey ( "country", response.country ); n++;
			}
			
			if ( response.hasOwnProperty( "assetPath" ) )
			{
				_writeKey ( "assetPath", FixUrl( response.assetPath )); n++;
			}
			
			if ( response.hasOwnProperty( "requestId" ) )
			{
				_writeKey ( "requestId", response.requestId ); n++;
			}
			
			if ( response.hasOwnProperty( "mobileMaintenance" ) )
			{
				_writeKey ( "mobileMaintenance", response.mobileMaintenance );
			}
			
			if ( response.hasOwnProperty( "mobileLaunchUrl" ) )
			{
				_writeKey ( "mobileLoginUrl", response.mobileLaunchUrl );
			}
			
			// Always written, so a missing flag is stored as the string "false" rather than left
			// unset.
			if ( response.hasOwnProperty( "torvaTorLoginEnabled" ) )
			{
				_writeKey ( "torvaTorLoginEnabled", response.torvaTorLoginEnabled );
			}
			else
			{
				_writeKey ( "torvaTorLoginEnabled", "false" );
			}
			
			if ( response.hasOwnProperty( "available_regions" ) )
			{
				_writeKey ( "available_regions", response.available_regions );
			}
			
			if ( response.hasOwnProperty( "current_region" ) )
			{
				_writeKey ( "current_region", response.current_region );
			}
			
			// The list form is stored under the key available_languages. The available_languages
			// field below is only logged.
			if (response.hasOwnProperty("available_languages_list"))
			{
				RxLog.Info("available languages list " + response.available_languages_list);
				_writeKey ( "available_languages", response.available_languages_list );   
			}

			if (response.hasOwnProperty("available_languages"))
			{
				RxLog.Info("available languages", Object_fn.Object( new[] { "available_languages" }, new object[] { response.available_languages } ));
			}

			if ( response.hasOwnProperty( "locale" ) )
			{
				_writeKey ( "locale", response.locale );
			}

			if ( response.hasOwnProperty( "playerAccessToken" ) )
			{
				_writeKey ( "player_access_token", response.playerAccessToken );
			}

			if ( response.hasOwnProperty( "playerGukey" ) )
			{
				_writeKey ( "player_gukey", response.playerGukey );
			}

			if ( response.hasOwnProperty( "gameGukey" ) )
			{
				_writeKey ( "game_gukey", response.gameGukey );
			}

			if ( response.hasOwnProperty( "legacyGameGukey" ) )
			{
				_writeKey ( "legacy_game_gukey", response.legacyGameGukey );
			}

			if ( response.hasOwnProperty( "chatDomains" ) )
			{
				// A string is stored as is; any other value is serialized to JSON so it can be
				// kept as a string parameter.
				object chatDomains = response.chatDomains;
				if ( chatDomains is string )
					_writeKey( "rumble_chat_domains", chatDomains as string);
				else
					_writeKey( "rumble_chat_domains", JSON.stringify( chatDomains ) );
			}

			if ( response.hasOwnProperty( "chatGlobal" ) )
			{
				_writeKey("chatGlobal", response.chatGlobal );
			}
			
			if ( response.hasOwnProperty( "chatParty" ) )
			{
				_writeKey("chatParty", response.chatParty );
			}
			
			if ( response.hasOwnProperty( "chatTown" ) )
			{
				_writeKey("chatTown", response.chatTown );
			}

			if ( response.hasOwnProperty( "chatGuild" ) )
			{
				_writeKey("chatGuild", response.chatGuild );
			}

			if ( response.hasOwnProperty( "mobileGlobalChatDisabledFilter" ) )
			{
				_writeKey("mobileGlobalChatDisabledFilter", response.mobileGlobalChatDisabledFilter );
			}

			if( response.hasOwnProperty( "updateAppURL" ) )
			{
				_writeKey("updateAppURL", response.updateAppURL );
			}

			if( response.hasOwnProperty("appleAppStoreUrl") )
			{
				_writeKey("appleAppStoreUrl", response.appleAppStoreUrl );
			}

			if( response.hasOwnProperty( "flashSaleTester" ) )
			{
				_writeKey("flashSaleTester", response.flashSaleTester );
			}
			
			if( response.hasOwnProperty( "flashSaleTestId" ) )
			{
				_writeKey("flashSaleTestId", response.flashSaleTestId );
			}

			if( response.hasOwnProperty( "iap_new_receipt" ) )
			{
				_writeKey("iap_new_receipt", response.iap_new_receipt );
			}
			
			if( response.hasOwnProperty( "fontExtraWidthFraction" ) )
			{
				_writeKey("fontExtraWidthFraction", response.fontExtraWidthFraction );
			}

			// Nested clientvars entries are flattened into top-level launch parameter keys.
			if( response.hasOwnProperty( "clientvars" ) )
			{
				var clientvars = response.clientvars; 

				if( clientvars.hasOwnProperty( "updateGoogleAppURL" ) )
				{
					_writeKey("updateGoogleAppURL", clientvars.updateGoogleAppURL );
				}

				if( clientvars.hasOwnProperty( "googleAppStoreUrl" ) )
				{
					_writeKey("googleAppStoreUrl", clientvars.googleAppStoreUrl );
				}

				if( clientvars.hasOwnProperty( "supportURL" ) )
				{
					_writeKey("supportURL", clientvars.supportURL );
				}

				if( clientvars.hasOwnProperty( "guildlinesURL" ) )
				{
					_writeKey("guildlinesURL", clientvars.guildlinesURL );
				}
			}

			if ( response.hasOwnProperty( "cashinLoadUrl" ) )
			{
				_writeKey ( "paywall_url", response.cashinLoadUrl );
				n++;
			}

			// Each counted key is tested once, so n can reach at most 13; any missing required
			// field makes the response invalid.
			if ( n == 13 )
				return true;
			return false;
		}

		/// <summary>
		/// The real value is always stored. Only the debug log masks keys containing "token" or
		/// "password" (case-sensitive), such as rumble_token, rumble_chat_password and
		/// player_access_token.
		/// </summary>
		private static void _writeKey( string key, string value )
		{
			RxLaunchParameters.WriteKey( key, value );
			bool isSecret = key != null && ( key.IndexOf( "token", StringComparison.Ordinal ) >= 0 || key.IndexOf( "password", StringComparison.Ordinal ) >= 0 );
			RxLog.Debug( "Canvas Parameter: " + key + " = " + ( isSecret ? "********" : value ) );
		}

		private static string FixUrl( string url )
		{
			string fixUrl = null;
			if ( url != null ){
				fixUrl = url;
				if ( fixUrl.Length > 0 && fixUrl[ fixUrl.Length - 1 ] != '/' )
					fixUrl += "/";
			}
			return fixUrl;
		}
		
		private static void GetAdditionalLaunchVariables()
		{
			var server_host = RxLaunchParameters.GetString( "server_host" );
			var game_server_url = "http://" + server_host  + ":8080";
			var game_server_resource = "/master_war/deployment.jsp";
			
			RxLog.Debug( "request launch variables from " + game_server_url );
			
			RxHTTPRequest.Request(
				game_server_url,
				game_server_resource,
				"application/json",
				null,
				new Action<RxHTTPRequest>( ( RxHTTPRequest request ) => {
					string responseText = null;
					object response = null;
					if ( request != null )
					{
						if ( request.response != null ) {
							// Reads every byte currently available and decodes it as UTF-8 text.
							responseText = request.response.readUTFBytes( request.response.bytesAvailable );
							try
							{
								response = JSON.parse( responseText );
							}
							catch( Exception )
							{
								RxLog.Error( "Illegal deployment response from game server", Object_fn.Object( new[] { "responseText", "server" }, new object[] { responseText, server_host } ) );
								// keep going we are going to fail see: response==null test
							}
							
							// A parse failure leaves response null, so this test fails and control
							// reaches the retry logic below.
							if ( response != null && ProcessServerResponse( response ) )
							{
								RxFunnelTelemetry.SendEvent("game_load_16_mobile_config_ok");

								RxLog.Debug( "launch variables", Object_fn.Object( new[] { "clientVersion", "clientManifest" }, new object[] { RxLaunchParameters.GetString("clientVersion"), RxLaunchParameters.GetString("clientManifest") } ) );
								
								// The push token is sent only once device registration has
								// completed.
								if ( PushNotificationManager.SharedManager.RegistrationComplete )
									RxPlatform.UpdateUserPushToken(); 

								// DynamicInvoke with no arguments requires the callback to take no
								// parameters.
								s_doneCallback.DynamicInvoke();
								return;
							}
						}
					}
					
					// After three retries, reports the failure with the full deployment URL as
					// context.
					if ( s_retryCount >= 3 )
					{
						var telemetryFailureReason = "mobile_game_server_connection_failed";
						MobileCanvasFailure( telemetryFailureReason, (int)request.httpStatus, responseText, game_server_url + game_server_resource );
					}
					else
					{
						// Same backoff as the canvas stage, counted from the reset made after the
						// canvas succeeded.
						setTimeout_fn.setTimeout( new Action( () => {
							GetAdditionalLaunchVariables();
						} ), 250 << s_retryCount++ );
					}

				} )
			);
		}
		
		// return true if valid response; false otherwise
		private static bool ProcessServerResponse( dynamic response )
		{
			// Valid only when both clientManifest and clientVersion are present; whichever one is
			// present is written either way.
			int n = 0;
			if( response.hasOwnProperty( "clientManifest" ) )
			{
				_writeKey( "clientManifest", response.clientManifest );
				n++;
			}
			
			if( response.hasOwnProperty( "clientVersion" ) )
			{
				_writeKey( "clientVersion", response.clientVersion );
				n++;
			}

			if ( n == 2 )
				return true;
			return false;
		}

		#endregion

		/// <summary>
		/// Entry point for the whole sequence. The packaged clientVersion is read here, before the
		/// game-server stage overwrites that key.
		/// </summary>
		public static void LoadLaunchParameters( Delegate callback )
		{
			s_used = true;
			s_retryCount = 0;
			s_doneCallback = callback;
		
			s_packagedClientVersion = RxLaunchParameters.GetString("clientVersion");

			GetLaunchVariables( null );
		}
		
		/// <summary>
		/// Reports whether loading was started, whatever its outcome.
		/// </summary>
		public static bool WasUsed()
		{
			return s_used;
		}

		/// <summary>
		/// Logs the reason, context, HTTP status and raw response, then passes the reason to
		/// RxClientError. No retry follows.
		/// </summary>
		private static void MobileCanvasFailure( string telemetryReason, int httpStatus, string responseStr, string contextData )
		{
			RxLog.Error("RxPlatform_Canvas::MobileCanvasFailure()", 
							Object_fn.Object( new[] { "telemetry_reason", "context", "http_status", "response" },
											  new object[] { telemetryReason, contextData, httpStatus, responseStr } ) );
			
			RxClientError.OnFailedToConnectToMobileCanvas( telemetryReason );
		}

		/// <summary>
		/// Compares values case-insensitively. A "main" branch and a game_version containing "dev"
		/// are never obsolete. Otherwise the client is obsolete when game_version does not contain
		/// the branch: branch "Release_5" with game_version "release_5_b" passes, but game_version
		/// "release_6" does not.
		/// </summary>
		private static bool IsClientObsolete()
		{

			string branch_lower = RxLaunchParameters.GetString("package_branch");
			if ( branch_lower != null )
			{
				branch_lower = _root.String.toLowerCase( branch_lower );
			}
			if ( branch_lower == "main" )
			{
				return false;
			}
			
			string game_version_lower = RxLaunchParameters.GetString("game_version");
			if ( game_version_lower != null )
			{	
				game_version_lower = _root.String.toLowerCase( game_version_lower );
			}
						
			if ( _root.String.indexOf( game_version_lower, "dev", 0 ) >= 0 )
			{
				return false;
			}
			
			if ( _root.String.indexOf( game_version_lower, branch_lower, 0 ) < 0 )
			{
				return true;
			}
			
			return false;
		}


	}
}
