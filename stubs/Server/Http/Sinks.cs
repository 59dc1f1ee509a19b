// Stands in for the services that only take in what the client sends: the telemetry collector (the client's
// game.telemetry.RxTelemetry posts to <telemetry_url>rapiEvent/noteEvent the variables ts, event, game and data, a
// base64 of the event's JSON) and the log collector (engine.network.RxLoggly posts each warning and error as a JSON
// body to loggly_url). Both are written to this server's console.
using System;
using System.Text;
using System.Text.Json;

namespace Server.Http
{
	public sealed class Sinks
	{
		private readonly Action<string> m_log;

		public Sinks(Action<string> log)
		{
			m_log = log;
		}

		/// <summary>/telemetry/rapiEvent/noteEvent</summary>
		public Reply Telemetry(Request request)
		{
			if (request.Segments.Length != 3 || request.Segments[1] != "rapiEvent" || request.Segments[2] != "noteEvent")
			{
				return Reply.NotFound(request.Path);
			}
			string data = request.Variables["data"];
			string text;
			try
			{
				text = data == null ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(data.Replace(' ', '+')));
			}
			catch (FormatException)
			{
				text = data;
			}
			m_log("[telemetry] " + request.Variables["event"] + " (game " + request.Variables["game"] + "): " + text);
			return Reply.Json("{\"success\":true}");
		}

		/// <summary>/loggly/...</summary>
		public Reply Log(Request request)
		{
			string body = request.BodyText;
			string line = body;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(body))
				{
					JsonElement root = document.RootElement;
					JsonElement type, message, data;
					line = (root.TryGetProperty("type", out type) ? type.ToString() : "?") + ": "
						+ (root.TryGetProperty("message", out message) ? message.ToString() : "")
						+ (root.TryGetProperty("data", out data) && data.ValueKind != JsonValueKind.Null ? " " + data.GetRawText() : "");
				}
			}
			catch (JsonException)
			{
			}
			m_log("[log] " + line);
			return Reply.Json("{\"response\":\"ok\"}");
		}
	}
}
