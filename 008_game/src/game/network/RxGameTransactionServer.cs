/*
 * Adapts the generic transaction server to the game by filling in login client details and routing
 * retry, timeout and post-login hooks to static game services. NewClientInfo builds a fresh
 * RxLogin_ClientInfo each call from platform capabilities, browser and credential helpers, launch
 * parameters, a stored bandwidth record and A/B test groups. The two static PSGetIndex fields are
 * created lazily and then shared by every instance for reading fields off the stored record. The
 * three remaining overrides each forward to one call elsewhere.
 */
using _root;
using engine.core;
using engine.network;
using game.graphics.away3d;
using game.messages.login;
using game.telemetry;
using PlayScript.DynamicRuntime;
using flash.system;

namespace game.network {
	public class RxGameTransactionServer : RxTransactionServer {
		private static PSGetIndex s_samplesIndex;
		private static PSGetIndex s_avgKbpsIndex;

		// ------------------------------------------------------------------------------
		public RxGameTransactionServer( string serverURL, int serverPort, RxNetMessageDistributor netMessageDistributor ) :
			base( serverURL, serverPort, netMessageDistributor ) {
		}

		// ------------------------------------------------------------------------------
		protected override RxLogin_ClientInfo NewClientInfo() {
			var retVal = new RxLogin_ClientInfo();
			retVal.target                  = RxTarget.GetTarget();
			retVal.device                  = RxTarget.IsMobile() ? RxFlashInfo.GetHardwareString() : "n/a";
			// The suffix is added only when 64-bit processes are supported, so a 64-bit Windows
			// string becomes the OS name plus " (64 bit)".
			retVal.os                      = Capabilities.os + ( !Capabilities.supports64BitProcesses ? string.Empty : " (64 bit)" );
			retVal.systemLanguage          = String.toUpperCase( Capabilities.language );
			retVal.browserName             = RxBrowserInfo.GetName();
			retVal.browserVersion          = RxBrowserInfo.GetVersion();
			retVal.socialNetwork           = RxUserCredentials.GetChannel();
			retVal.socialNetworkUserId     = RxUserCredentials.GetID();
			retVal.graphicsDriverType      = RxRenderer.eny();
			retVal.flashVersion            = RxFlashInfo.GetVersion();
			// As with the OS string, " (debugger)" is appended only for debugger players.
			retVal.flashType               = Capabilities.playerType + ( !Capabilities.isDebugger ? string.Empty : " (debugger)" );
			retVal.screenWidth             = PSConverter.ToInt( Capabilities.screenResolutionX );
			retVal.screenHeight            = PSConverter.ToInt( Capabilities.screenResolutionY );
			retVal.landingUrl              = RxLaunchParameters.GetString( "landing_url" );
			retVal.packageChannel          = RxLaunchParameters.GetString( "package_channel" );
			object cdnBandwidthData        = RxSharedObject.GetData( "ElraToBandwidth" );
			// Bandwidth fields are filled only when the stored value is truthy and owns a
			// "samples" property; otherwise they keep their default values.
			if( PSConverter.ToBoolean( cdnBandwidthData ) && PlayScript.Dynamic.hasOwnProperty( cdnBandwidthData, (object)"samples" ) ) {
				// The index helper is created on the first read and reused afterwards.
				if( s_samplesIndex == null ) {
					s_samplesIndex = new PSGetIndex();
				}
				retVal.cdnBandwidthNumSamples = s_samplesIndex.GetIndexToInt( cdnBandwidthData, "samples" );
				if( s_avgKbpsIndex == null ) {
					s_avgKbpsIndex = new PSGetIndex();
				}
				retVal.cdnBandwidthAvgKbps = s_avgKbpsIndex.GetIndexToInt( cdnBandwidthData, "avgKbps" );
			}

			var testGroups = RxABTestManager.instance.GetTestGroups();
			// Groups are comma-joined, so two groups A and B send "A,B"; an empty list sends the
			// literal text "null" rather than an empty string.
			retVal.testGroups = ( testGroups.length > 0u ? testGroups.join( "," ) : "null" );

			return retVal;
		}

		// ------------------------------------------------------------------------------
		protected override bool WillRetry() {
			// The retry decision belongs to RxLogin, which is given the value 5.
			return RxLogin.WillRetry( 5 );
		}

		// ------------------------------------------------------------------------------
		protected override void ResetTimeout() {
			RxSimulation.OnLoginTimeout();
		}

		// ------------------------------------------------------------------------------
		protected override void LoggedIn() {
			RxServerLog.SendRequest();
		}
	}
}
