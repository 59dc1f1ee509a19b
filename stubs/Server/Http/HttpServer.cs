// Stands in for the game's HTTP servers, all on the same ports of 127.0.0.1 (8080: the client asks deployment.jsp at
// http://<server_host>:8080, the port fixed in its code; and 80, Settings.PublicPort), told apart by the first
// segment of the path:
//   /cdn/<hash>                         the content host (Cdn/CdnContent)
//   /canvas/<channel>/<game>.json       the canvas's game launch (Canvas)
//   /master_war/deployment.jsp          the game server's deployment page (Canvas)
//   /platform/...                       the platform and its social graph (Platform)
//   /telemetry/rapiEvent/noteEvent      the telemetry collector (Sinks)
//   /loggly/...                         the log collector the client posts warnings and errors to (Sinks)
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Server.Http
{
	/// <summary>One request as the handlers see it: method, path and its segments, the body, and the variables of the
	/// query string and of a form body.</summary>
	public sealed class Request
	{
		public string Method;
		public string Path;
		public string[] Segments;
		public NameValueCollection Variables = new NameValueCollection();
		public byte[] Body;

		public string BodyText
		{
			get { return Encoding.UTF8.GetString(Body); }
		}
	}

	/// <summary>What a handler answers.</summary>
	public sealed class Reply
	{
		public int Status = 200;
		public string ContentType = "application/json";
		public byte[] Body = new byte[0];

		public static Reply Json(string json, int status = 200)
		{
			return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json) };
		}

		public static Reply Bytes(byte[] bytes)
		{
			return new Reply { ContentType = "application/octet-stream", Body = bytes };
		}

		public static Reply NotFound(string what)
		{
			return Json("{\"success\":false,\"errorText\":" + JsonText.Quote("not found: " + what) + "}", 404);
		}
	}

	public sealed class HttpServer
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly Func<Request, Reply> m_route;
		private readonly Action<string> m_log;

		private HttpServer(Func<Request, Reply> route, Action<string> log)
		{
			m_route = route;
			m_log = log;
		}

		/// <summary>Starts listening on http://host:port/ for each port and returns at once; requests are answered on the thread pool.</summary>
		public static HttpServer Start(string host, int[] ports, Func<Request, Reply> route, Action<string> log)
		{
			var server = new HttpServer(route, log);
			foreach (int port in ports)
				server.m_listener.Prefixes.Add("http://" + host + ":" + port + "/");
			server.m_listener.Start();
			Task.Run(server.Accept);
			return server;
		}

		public void Stop()
		{
			m_listener.Close();
		}

		private async Task Accept()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest http = context.Request;
			Reply reply;
			try
			{
				var request = new Request();
				request.Method = http.HttpMethod;
				request.Path = http.Url.AbsolutePath;
				request.Segments = request.Path.Trim('/').Split('/');
				using (var body = new MemoryStream())
				{
					http.InputStream.CopyTo(body);
					request.Body = body.ToArray();
				}
				request.Variables.Add(HttpUtility.ParseQueryString(http.Url.Query));
				string contentType = http.ContentType ?? "";
				if (request.Body.Length > 0 && contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				{
					request.Variables.Add(HttpUtility.ParseQueryString(request.BodyText));
				}
				reply = m_route(request);
			}
			catch (Exception e)
			{
				m_log("[http] " + http.HttpMethod + " " + http.Url.PathAndQuery + " failed: " + e);
				reply = Reply.Json("{\"success\":false,\"errorText\":" + JsonText.Quote(e.Message) + "}", 500);
			}
			try
			{
				HttpListenerResponse response = context.Response;
				response.StatusCode = reply.Status;
				response.ContentType = reply.ContentType;
				response.ContentLength64 = reply.Body.Length;
				response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				response.Close();
			}
			catch (Exception e)
			{
				m_log("[http] " + http.Url.PathAndQuery + ": the reply could not be sent (" + e.Message + ")");
			}
		}
	}

	/// <summary>JSON text helpers for the handlers' replies.</summary>
	public static class JsonText
	{
		public static string Quote(string value)
		{
			return System.Text.Json.JsonSerializer.Serialize(value);
		}
	}
}
