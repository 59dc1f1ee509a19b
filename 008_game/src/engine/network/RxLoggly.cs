/*
 * Builds a diagnostic record for one log event by combining the caller's type, message, data and
 * callstack with user credentials, platform, browser, memory and render details and a shared
 * context object, then POSTs it as JSON to a log collection URL. LogListener does the whole job on
 * each call, and AddContext fills the static context object that every later record carries. If
 * JSON encoding throws, a reduced hand-built body is sent instead, with the data AMF-encoded as
 * Base64 text. Sending is fire-and-forget: completion or error only detaches the listeners, and
 * errors are traced.
 */
namespace engine.network
{
	using System;
	using PlayScript;
	using _root;
	using flash.events;
	using flash.utils;
	using flash.net;
	using flash.system;
	using engine.core;
	using engine.graphics;
	
	public class RxLoggly : _root.Object
	{
		/// <summary>
		/// Shared key/value map that AddContext fills and LogListener attaches under "context" to
		/// every record it sends.
		/// </summary>
		private static dynamic s_context = Object_fn.Object();
		
		public RxLoggly() : base()
		{
		}		
		
		/// <summary>
		/// The timestamp argument is formatted into executionTime, and the current date is sent
		/// both compact-formatted and as the raw value.
		/// </summary>
		public static void LogListener(string type, string message, dynamic data, string callstack, int timestamp)
		{
			// Declared before it is assigned so the lambda can name itself when it removes its own
			// listeners.
			Action<Event> OnEvent = null;
			
			var now = RxDate.Now();
			dynamic o = Object_fn.Object(
				new string[] {
					"type",
					"rumPlayer",
					"rumToken",
					"rumChannel",
					"deployment",
					"gameVersion",
					"country",
					"version",
					"message",
					"stack",
					"data",
					"context",
					"time",
					"time_ms",
					"executionTime",
					"os",
					"screenWidth",
					"screenHeight",
					"language",
					"flashVersion",
					"flashType",
					"flashDebugger",
					"browserName",
					"browserVersion",
					"memoryUsed",
					"memoryTotal",
					"peakDomainMemory",
					"graphicsProfile",
					"graphicsDriver"
				},
				new object[] {
					type,
					RxUserCredentials.GetID(),
					RxUserCredentials.GetToken(),
					RxUserCredentials.GetChannel(),
					RxPlatform.GetDeployment(),
					RxPlatform.GetGameVersion(),
					RxPlatform.GetCountry(),
					RxLaunchParameters.GetString("clientVersion"),
					message,
					callstack,
					data,
					s_context,
					RxDate.ToCompactString(now),
					now,
					RxDate.ToTimeString(timestamp),
					Capabilities.os + " (" + (!Capabilities.supports64BitProcesses? "32-bit" : "64-bit") + ")",
					Capabilities.screenResolutionX,
					Capabilities.screenResolutionY,
					_root.String.toUpperCase(Capabilities.language),
					RxFlashInfo.GetVersion(),
					Capabilities.playerType,
					!Capabilities.isDebugger? "false" : "true",
					RxBrowserInfo.GetName(),
					RxBrowserInfo.GetVersion(),
					RxSystemMemory.GetUsed(),
					RxSystemMemory.GetTotal(),
					RxDomainHeap.GetPeakAllocated(),
					RxRenderGlobals.GetProfile(),
					RxRenderGlobals.GetDriver()
				});
			
			// Added only when the launch parameter is present, so records from other launches omit
			// the key.
			if (RxLaunchParameters.Exists("package_version")) 
				o["packageVersion"] = RxLaunchParameters.GetString("package_version");
			
			// A loggly_url launch parameter overrides the built-in endpoint.
			string url = RxLaunchParameters.Exists("loggly_url") ? RxLaunchParameters.GetString("loggly_url") : "https://logs-01.loggly.com/inputs/YOUR-LOGGLY-TOKEN/tag/kr-client/";
			var req = new URLRequest(url);
			req.method = "POST";
			
			try
			{
				// If stringify throws on this record, the catch still sends type and message, with
				// the data encoded separately.
				req.data = _root.JSON.stringify(o, null);
			}
			catch (Exception)
			{
				string amfData;
				ByteArray dataBytes;
				
				amfData = null;
				if (data != null)
				{
					dataBytes = new ByteArray();
					try
					{
						// If AMF encoding also throws, placeholder text is sent in place of a
						// partly written buffer.
						dataBytes.writeObject(data);
					}
					catch (Exception) 
					{
						amfData = "AMF encoding failed";
					}
					
					if (amfData == null) 
						amfData = RxBase64.Encode(dataBytes);	
				}
				else
				{
					amfData = "null";
				}
				
				// fall back to a plain formatting approach with manually added amfdata
				req.data = "{\"type\":\"" + type + "\",\"message\":\"" + message + "\",\"AMFData\":\"" + amfData + "\"}";
			}
			
			var loader = new URLStream();
			OnEvent = (Event e) =>
			{	
				// Setting loader to null after the first event makes any later event do nothing.
				if (loader != null)
				{
					loader.removeEventListener(Event.COMPLETE, OnEvent);
					loader.removeEventListener(IOErrorEvent.IO_ERROR, OnEvent);
					loader.removeEventListener(SecurityErrorEvent.SECURITY_ERROR, OnEvent);
					
					switch (e.type)
					{
						case Event.COMPLETE:
							break;
						
						case IOErrorEvent.IO_ERROR:
						case SecurityErrorEvent.SECURITY_ERROR:
							trace_fn.trace("RxLoggly: Error on log event submission");
							break;	
					}
					
					loader = null;
				}
				
			};
			
			loader.addEventListener(Event.COMPLETE, OnEvent);
			loader.addEventListener(IOErrorEvent.IO_ERROR, OnEvent);
			loader.addEventListener(SecurityErrorEvent.SECURITY_ERROR, OnEvent);
			
			try
			{
				// A synchronous throw from load is traced and swallowed, so logging never passes
				// an exception on to its caller.
				loader.load(req);
			}
			catch (Exception)
			{
				trace_fn.trace("RxLoggly: Exception on log event submission");
			}
		}
		
		/// <summary>
		/// Setting an existing key replaces its value, and the change appears in every record sent
		/// afterwards.
		/// </summary>
		public static void AddContext(string key, string value)
		{
			s_context[key] = value;
		}
		
	}
}
