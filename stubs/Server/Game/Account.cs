// Stands in for the game server's account messages: the player's preferred server region
// (RxPlatform_SetPreferredRegionRequest, which the canvas then launches the player in) and avatar
// (RxPlatform_UpdateAvatar), kept in the player's state for the run. The client waits for no reply. The status
// message the server was started with (--status-message) goes in the tuning variables, as the client reads it.
using game.messages.platform;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The server region the player chose, or null for the deployment's default.</summary>
		public string Region;
		/// <summary>The avatar the player chose.</summary>
		public string AvatarId;
	}

	internal sealed partial class GameSession
	{
		/// <summary>The status message of the tuning variables (Settings.StatusMessage), or null.</summary>
		public static string StatusMessage;

		/// <summary>The tuning variables' status message: the client's JSON of a closable message, or null.</summary>
		private static string StatusMessageJson()
		{
			return StatusMessage == null ? null : System.Text.Json.JsonSerializer.Serialize(new { type = "message", message = StatusMessage });
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterAccount()
		{
			On<RxPlatform_SetPreferredRegionRequest>((session, request) =>
			{
				session.Player.Region = request.regionId;
				return "regionId=" + request.regionId;
			});
			On<RxPlatform_UpdateAvatar>((session, request) =>
			{
				session.Player.AvatarId = request.avatarId;
				return "avatarId=" + request.avatarId;
			});
		}
	}
}
