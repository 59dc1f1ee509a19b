// Stands in for the PlayScript runtime (flash API): flash.net URLRequest, URLRequestHeader,
// URLRequestMethod, URLVariables, URLLoader (the action queue it shares with NativeApplication)
// and URLStream, which loads local files (relative paths from the application directory,
// file://, app:/ and app-storage:/ URLs) and HTTP(S) on a worker and reports back on the frame
// loop: httpStatus, then complete with the bytes readable, or ioError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using flash.events;
using flash.utils;

namespace flash.net
{
	public static class URLRequestMethod
	{
		public const string GET = "GET";
		public const string POST = "POST";
	}

	public class URLRequestHeader
	{
		public string name;
		public string value;

		public URLRequestHeader(string name = "", string value = "")
		{
			this.name = name;
			this.value = value;
		}
	}

	public class URLRequest
	{
		public string url;
		public string method = URLRequestMethod.GET;
		public object data;
		public string contentType = "application/x-www-form-urlencoded";
		public _root.Array requestHeaders = new _root.Array();

		public URLRequest(string url = null)
		{
			this.url = url;
		}
	}

	/// <summary>Name/value pairs for a query string or form body; the names are dynamic properties.</summary>
	public class URLVariables : _root.Object
	{
		public URLVariables(string source = null)
		{
			if (source != null) decode(source);
		}

		/// <summary>Adds the pairs of "a=1&amp;b=2"; a name given twice gets an Array of its values.</summary>
		public void decode(string source)
		{
			foreach (string pair in source.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				if (eq < 0)
				{
					throw new _root.Error("Error #2101: The String passed to URLVariables.decode() must be a URL-encoded query string containing name/value pairs.", 2101);
				}
				string name = Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '));
				string value = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
				if (ContainsKey(name))
				{
					var existing = this[name] as _root.Array;
					if (existing == null)
					{
						existing = new _root.Array();
						existing.push(this[name]);
						this[name] = existing;
					}
					existing.push(value);
				}
				else
				{
					this[name] = value;
				}
			}
		}

		/// <summary>"name=value&amp;..." URL-encoded.</summary>
		public override string toString()
		{
			var sb = new StringBuilder();
			foreach (string key in new List<string>(Keys))
			{
				object value = this[key];
				var array = value as _root.Array;
				if (array != null)
				{
					foreach (object item in array.ToArray()) Append(sb, key, item);
				}
				else
				{
					Append(sb, key, value);
				}
			}
			return sb.ToString();
		}

		private static void Append(StringBuilder sb, string key, object value)
		{
			if (sb.Length > 0) sb.Append('&');
			sb.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(PlayScript.DynamicRuntime.PSConverter.ToString(value) ?? "null"));
		}
	}

	public class URLLoader : EventDispatcher
	{
		/// <summary>Runs an action on the frame loop (the queue NativeApplication runs each frame).</summary>
		public static void enqueueAction(Action action)
		{
			flash.desktop.NativeApplication.enqueueAction(action);
		}
	}

	/// <summary>Where URLs and relative paths lead: files of the application, of its storage, or HTTP.</summary>
	internal static class Resources
	{
		// A kept-alive connection is let go before a server closes it (.NET's managed HttpListener: 15 s idle after a
		// first request), so that no request goes out on a connection that the server is closing.
		private static readonly Lazy<HttpClient> s_http = new Lazy<HttpClient>(() => new HttpClient(new SocketsHttpHandler { PooledConnectionIdleTimeout = TimeSpan.FromSeconds(10) }));

		internal static HttpClient Http
		{
			get { return s_http.Value; }
		}

		public static bool IsHttp(string url)
		{
			return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The local file a non-HTTP URL names.</summary>
		public static string LocalPath(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				return Uri.UnescapeDataString(new Uri(url).LocalPath);
			}
			if (url.StartsWith("app:/", StringComparison.Ordinal))
			{
				return Path.Combine(flash.filesystem.File.ApplicationDirectoryPath, Uri.UnescapeDataString(url.Substring(5).TrimStart('/')));
			}
			if (url.StartsWith("app-storage:/", StringComparison.Ordinal))
			{
				return Path.Combine(FlashRuntime.StorageDirectory, Uri.UnescapeDataString(url.Substring(13).TrimStart('/')));
			}
			if (Path.IsPathRooted(url)) return url;
			return Path.Combine(flash.filesystem.File.ApplicationDirectoryPath, url);
		}

		/// <summary>Builds the HTTP request of a URLRequest (variables go in the query for GET, in the body otherwise).</summary>
		public static HttpRequestMessage BuildHttp(URLRequest request)
		{
			string url = request.url;
			string method = string.IsNullOrEmpty(request.method) ? URLRequestMethod.GET : request.method.ToUpperInvariant();
			HttpContent content = null;
			object data = request.data;
			if (data != null)
			{
				if (method == URLRequestMethod.GET)
				{
					string query = data is ByteArray ? ((ByteArray)data).toString() : PlayScript.DynamicRuntime.PSConverter.ToString(data);
					if (query.Length > 0) url += (url.IndexOf('?') >= 0 ? "&" : "?") + query;
				}
				else
				{
					var bytes = data as ByteArray;
					if (bytes != null)
					{
						content = new ByteArrayContent((byte[])bytes.getRawArray().Clone());
					}
					else
					{
						content = new ByteArrayContent(Encoding.UTF8.GetBytes(PlayScript.DynamicRuntime.PSConverter.ToString(data)));
					}
					string type = data is URLVariables ? "application/x-www-form-urlencoded" : request.contentType;
					if (!string.IsNullOrEmpty(type))
					{
						content.Headers.TryAddWithoutValidation("Content-Type", type);
					}
				}
			}
			var message = new HttpRequestMessage(new HttpMethod(method), url);
			message.Content = content;
			if (request.requestHeaders != null)
			{
				foreach (object item in request.requestHeaders.ToArray())
				{
					var header = item as URLRequestHeader;
					if (header == null || string.IsNullOrEmpty(header.name)) continue;
					if (!message.Headers.TryAddWithoutValidation(header.name, header.value) && content != null)
					{
						content.Headers.Remove(header.name);
						content.Headers.TryAddWithoutValidation(header.name, header.value);
					}
				}
			}
			return message;
		}

	}

	public class URLStream : EventDispatcher, IDataInput
	{
		private ByteArray m_data = new ByteArray();
		private int m_generation;

		/// <summary>Starts loading; events follow on the frame loop.</summary>
		public void load(URLRequest request)
		{
			if (request == null || request.url == null)
			{
				throw new _root.TypeError("Error #2007: Parameter url must be non-null.", 2007);
			}
			int generation = ++m_generation;
			m_data = new ByteArray();
			string url = request.url;
			if (Resources.IsHttp(url))
			{
				HttpRequestMessage message = Resources.BuildHttp(request);
				Task.Run(async () =>
				{
					try
					{
						using (HttpResponseMessage response = await Resources.Http.SendAsync(message).ConfigureAwait(false))
						{
							byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							int status = (int)response.StatusCode;
							Post(generation, () =>
							{
								dispatchEvent(new HTTPStatusEvent(HTTPStatusEvent.HTTP_STATUS, false, false, status));
								if (generation != m_generation) return;
								if (status >= 400)
								{
									Fail(generation, "Error #2032: Stream Error. URL: " + url);
								}
								else
								{
									Complete(generation, body);
								}
							});
						}
					}
					catch (Exception)
					{
						Post(generation, () => Fail(generation, "Error #2032: Stream Error. URL: " + url));
					}
				});
			}
			else
			{
				string path = Resources.LocalPath(url);
				Task.Run(() =>
				{
					try
					{
						byte[] body = System.IO.File.ReadAllBytes(path);
						Post(generation, () =>
						{
							dispatchEvent(new Event(Event.OPEN));
							if (generation == m_generation) Complete(generation, body);
						});
					}
					catch (Exception)
					{
						Post(generation, () => Fail(generation, "Error #2032: Stream Error. URL: " + url));
					}
				});
			}
		}

		private void Post(int generation, Action action)
		{
			flash.desktop.NativeApplication.enqueueAction(() =>
			{
				if (generation == m_generation) action();
			});
		}

		private void Complete(int generation, byte[] body)
		{
			m_data.setRawArray(body);
			dispatchEvent(new Event(Event.COMPLETE));
		}

		private void Fail(int generation, string text)
		{
			dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, text, 2032));
		}

		/// <summary>Stops a load in progress; nothing more is reported for it.</summary>
		public void close()
		{
			m_generation++;
		}

		/// <summary>The loaded bytes, from the current read position on.</summary>
		public ByteArray getByteArray()
		{
			var result = new ByteArray();
			if (m_data.bytesAvailable > 0) m_data.readBytes(result, 0, m_data.bytesAvailable);
			result.position = 0;
			return result;
		}

		// --- IDataInput over the loaded bytes -----------------------------------------------------

		public uint bytesAvailable
		{
			get { return m_data.bytesAvailable; }
		}

		public uint readUnsignedByte() { return m_data.readUnsignedByte(); }
		public string readUTFBytes(uint length) { return m_data.readUTFBytes(length); }
	}

	/// <summary>navigateToURL(request): hands the URL to the platform, which opens it outside the application.</summary>
	public static class navigateToURL_fn
	{
		/// <summary>Receives each URL to open (the host sets it); without one the URL is written to the console.</summary>
		public static Action<string, string> Handler;

		public static void navigateToURL(URLRequest request, string window = null)
		{
			if (request == null || request.url == null)
			{
				throw new _root.TypeError("Error #2007: Parameter request must be non-null.", 2007);
			}
			string url = request.url;
			if (request.data != null && (request.method == null || request.method.ToUpperInvariant() == URLRequestMethod.GET))
			{
				string query = PlayScript.DynamicRuntime.PSConverter.ToString(request.data);
				if (query.Length > 0) url += (url.IndexOf('?') >= 0 ? "&" : "?") + query;
			}
			if (Handler != null) Handler(url, window);
			else Console.WriteLine("navigateToURL: " + url + (window != null ? " (" + window + ")" : ""));
		}
	}
}
