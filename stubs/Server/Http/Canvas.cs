// Stands in for the canvas (the platform's game launch service) and the game server's deployment page.
// The canvas: the client's game.RxPlatform_Canvas posts to <canvas_url><channel>/<game>.json the variables
// userInfo (base64 of JSON {identity:[{id, ...}, ...]}: the accounts the device holds) or mssk (a session), and
// targetVersion; it reads a 200 JSON reply holding all 13 of server.host, server.port, server.group, user.id,
// user.token, platformEndpoint, telemetryEndpoint, socialGraphEndpoint, chatHost, country, assetPath, requestId
// and cashinLoadUrl (each read as a string), and optional ones (current_region and available_regions: the server
// region; available_languages_list; locale: the player's preferred locale; mobileMaintenance; playerGukey,
// playerAccessToken). This canvas launches the player of the first identity, pointing every endpoint at this
// machine's servers, in the region the player chose on the game server (Game/Account.cs), else the default one.
// deployment.jsp: asked (GET) at http://<server.host>:8080/master_war/deployment.jsp; the client reads JSON
// {clientManifest: the hash of main.mf on the content host, clientVersion}.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Server.Http
{
	public sealed class Canvas
	{
		private readonly Settings m_settings;
		private readonly Accounts m_accounts;
		private readonly Func<string> m_mainManifestHash;
		private readonly Action<string> m_log;

		public Canvas(Settings settings, Accounts accounts, Func<string> mainManifestHash, Action<string> log)
		{
			m_settings = settings;
			m_accounts = accounts;
			m_mainManifestHash = mainManifestHash;
			m_log = log;
		}

		/// <summary>/canvas/&lt;channel&gt;/&lt;game&gt;.json</summary>
		public Reply Launch(Request request)
		{
			if (request.Segments.Length != 3 || !request.Segments[2].EndsWith(".json", StringComparison.Ordinal))
			{
				return Reply.NotFound(request.Path);
			}
			string channel = request.Segments[1];
			string game = request.Segments[2].Substring(0, request.Segments[2].Length - 5);

			Accounts.Account account = null;
			string session = request.Variables["mssk"];
			if (session != null)
			{
				account = m_accounts.FindBySession(session);
			}
			else
			{
				string deviceId = FirstIdentity(request.Variables["userInfo"]);
				if (deviceId != null)
				{
					account = m_accounts.ForIdentity(channel, deviceId);
				}
			}
			if (account == null)
			{
				m_log("[canvas] " + channel + "/" + game + ": no account to launch (no identity, or an unknown session)");
				return Reply.Json("{\"success\":false,\"errorText\":\"no account\"}", 403);
			}
			string region = Game.Player.Get(account.Id).Region ?? m_settings.Region;
			m_log("[canvas] launch " + channel + "/" + game + " for player " + account.Id + " in region " + region + (account.Locale != null ? ", locale " + account.Locale : "") + (m_settings.Maintenance ? " (maintenance)" : "") + " (targetVersion " + (request.Variables["targetVersion"] ?? "none") + ")");

			string baseUrl = m_settings.BaseUrl;
			var reply = new Dictionary<string, object>
			{
				{ "server", new Dictionary<string, string>
					{
						{ "host", m_settings.Host },
						{ "port", m_settings.GamePort.ToString() },
						{ "group", m_settings.ServerGroup },
					}
				},
				{ "user", new Dictionary<string, string>
					{
						{ "id", account.Id },
						{ "token", account.Token },
					}
				},
				{ "platformEndpoint", baseUrl + "platform/" },
				{ "telemetryEndpoint", baseUrl + "telemetry/" },
				{ "socialGraphEndpoint", baseUrl + "platform/social/" },
				{ "chatHost", m_settings.Host },
				{ "country", m_settings.Country },
				{ "assetPath", baseUrl + "cdn/" },
				{ "requestId", Guid.NewGuid().ToString("N") },
				{ "cashinLoadUrl", baseUrl + "platform/cashin/" },
				{ "current_region", region },
				{ "available_regions", m_settings.Regions },
				{ "available_languages_list", m_settings.Languages },
				{ "playerGukey", account.Id },
				{ "playerAccessToken", account.Token },
			};
			if (account.Locale != null)
			{
				reply["locale"] = account.Locale;
			}
			if (m_settings.Maintenance)
			{
				reply["mobileMaintenance"] = "true";
			}
			return Reply.Json(JsonSerializer.Serialize(reply));
		}

		/// <summary>/master_war/deployment.jsp</summary>
		public Reply Deployment(Request request)
		{
			var reply = new Dictionary<string, string>
			{
				{ "clientManifest", m_mainManifestHash() },
				{ "clientVersion", m_settings.ClientVersion },
			};
			m_log("[deployment] clientManifest " + reply["clientManifest"] + ", clientVersion " + reply["clientVersion"]);
			return Reply.Json(JsonSerializer.Serialize(reply));
		}

		/// <summary>The id of the first identity of a userInfo variable, or null.</summary>
		private static string FirstIdentity(string userInfo)
		{
			if (string.IsNullOrEmpty(userInfo))
			{
				return null;
			}
			try
			{
				string base64 = userInfo.Replace(' ', '+');
				base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
				string json = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					JsonElement identity;
					if (!document.RootElement.TryGetProperty("identity", out identity) || identity.ValueKind != JsonValueKind.Array)
					{
						return null;
					}
					foreach (JsonElement entry in identity.EnumerateArray())
					{
						JsonElement id;
						if (entry.ValueKind == JsonValueKind.Object && entry.TryGetProperty("id", out id) && id.ValueKind != JsonValueKind.Null)
						{
							return id.ToString();
						}
					}
				}
			}
			catch (FormatException)
			{
			}
			catch (JsonException)
			{
			}
			return null;
		}
	}
}
