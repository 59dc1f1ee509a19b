/*
 * Files bug reports by posting a JSON issue to an issue-creation REST endpoint over one shared
 * RxHTTPRequest. Initialize runs once: it stores the base URL and the upper-cased project key, and
 * installs a Basic Authorization header on the shared request. SubmitBug must run after it. Each
 * report prefixes the summary with its type and appends the optional collector's text to the
 * description. When the status is 201, the issue key from the reply is logged.
 */
using System;
using engine.core;
using flash.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using Object = _root.Object;
using String = _root.String;

namespace engine.network
{
	public class RxJiraClient : Object
	{
		static public void Initialize(string name, string url, string username, string password, string projectKey, Delegate collector)
		{
			// Later calls are ignored, so the first settings stay in effect.
			if (s_initialized)
				return;
			
			s_initialized = true;
			
			s_url = url;
			s_projectName = name;
			s_projectKey = String.toUpperCase(projectKey);
			s_collector = collector;
			
			s_request = new RxHTTPRequest();
			
			var auth = RxBase64.EncodeString(username + ":" + password);
			s_request.AddCustomHeader("Authorization", "Basic " + auth);
		}
		
		static public void SubmitBug(string summary, string description, string type = "Unknown")
		{
			// The shared request rejects reuse while a post is in flight, so an overlapping
			// submission reaches this handler with null and is logged as failed.
			Action<RxHTTPRequest> _OnBugPosted = (RxHTTPRequest request) => 
			{
				if (request != null && request.httpStatus == RxHTTPStatusCodes.CREATED) {
					var response = request.response;
					if (response != null) {
						string responseStr = response.readUTFBytes(response.bytesAvailable);
						
						if (responseStr != null && String.get_length(responseStr) > 0) {
							dynamic response_object = JSON.parse(responseStr);
							engine.core.RxLog.Info("Jira Bug " + (string)response_object.key + " accepted");
						} else {
							engine.core.RxLog.Error("RxJiraClient: Invalid bug submission response.");
						}
					} else {
						engine.core.RxLog.Info("Jira Bug submission failed");
					}
				} else {
					engine.core.RxLog.Info("Jira Bug submission failed");
				}
			};
			
			string info = "";
			if (s_collector != null) {
				// The collector must be a Func<object> that returns a string.
				info = (string)((Func<object>)(s_collector))();
			}
			
			summary = "[ReportType:" + type + "] " + summary;
			description = description + "\n\n" + info;
			
			dynamic data = new Object();
			data.fields = new Object();
			data.fields.project = new Object();
			data.fields.project.key = s_projectKey;
			data.fields.summary = summary;
			data.fields.description = description;
			data.fields.issuetype = new Object();
			data.fields.issuetype.id = 1;
			
			
		
			string text = JSON.stringify(data);
			
			ByteArray payload = new ByteArray();
			payload.writeUTFBytes(text);

			s_request.PostData(s_url, "/rest/api/2/issue/", "application/json", payload, _OnBugPosted);
		}
		
		static RxHTTPRequest s_request;
		static string s_projectName;
		static string s_projectKey;
		static Delegate s_collector;
		static string s_url;
		static bool s_initialized;
	}
}
