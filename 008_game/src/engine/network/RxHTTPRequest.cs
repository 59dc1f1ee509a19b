/*
 * Wraps a URLStream so that one HTTP GET or POST runs at a time, and reports completion through a
 * callback that receives the request object. The constructor attaches the loader listeners, and
 * _IssueRequest fills the single URLRequest and starts the load. OnHTTPStatus records the status;
 * completion, I/O errors and security errors all end in OnComplete, which clears the active flag
 * and fires the callback once. The static helpers create a throwaway request and park the caller's
 * callback in s_requests, keyed by that request. They route completion through OnRequestComplete,
 * which calls the caller's callback and then Delete. While a load is active, the object rejects
 * both reuse and deletion.
 */
using System;
using engine.core;
using flash.events;
using flash.net;
using flash.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using Object = _root.Object;

namespace engine.network
{
	public class RxHTTPRequest : Object
	{
		public RxHTTPRequest()
		{
			m_active = false;
			m_request = new URLRequest();
			
			m_loader = new URLStream();
			m_loader.addEventListener(Event.COMPLETE, new Action<Event>(OnComplete), false, 0, false);
			m_loader.addEventListener("HttpStatusEvent", new Action<HTTPStatusEvent>(OnHTTPStatus), false, 0, false);
			m_loader.addEventListener(IOErrorEvent.IO_ERROR, new Action<IOErrorEvent>(OnIOError), false, 0, false);
			m_loader.addEventListener("SecurityErrorEvent", new Action<SecurityErrorEvent>(OnSecurityError), false, 0, false);
		}
		
		/// <summary>
		/// The callback must be an Action&lt;RxHTTPRequest&gt;, and the request's response can be
		/// read only inside it, because Delete drops the loader right after it returns.
		/// </summary>
		static public void Request(string url, string resource, string contentType, ByteArray payload, Delegate callback)
		{
			RxHTTPRequest request = new RxHTTPRequest();
			s_requests[request] = callback;
			request.Get(url, resource, contentType, payload, new Action<RxHTTPRequest>(OnRequestComplete));
		}
		
		static public void RequestPost(string url, string resource, string contentType, ByteArray payload, Delegate callback)
		{
			RxHTTPRequest request = new RxHTTPRequest();
			s_requests[request] = callback;
			request.PostData(url, resource, contentType, payload, new Action<RxHTTPRequest>(OnRequestComplete));
		}
		
		static public void RequestURLVariables(string url, string resource, URLVariables payload, Delegate callback)
		{
			RxHTTPRequest request = new RxHTTPRequest();
			s_requests[request] = callback;
			request.PostURLVariables(url, resource, payload, new Action<RxHTTPRequest>(OnRequestComplete));
		}
		
		static void OnRequestComplete(RxHTTPRequest request)
		{
			Delegate callback = (Delegate)s_requests[request];
			Support.Delete(s_requests, request);
			
			if (callback != null) {
				((Action<RxHTTPRequest>)(callback))(request);
			}
			
			request.Delete();
		}
		
		/// <summary>
		/// Deletion is refused while a load is in progress; otherwise the listeners are detached
		/// and the loader and request are released.
		/// </summary>
		virtual public void Delete()
		{
			if (m_active) {
				RxLog.Error("RxHTTPRequest: attempted to delete an active request", new { request = m_request.url });
				return;
			}
			
			m_loader.removeEventListener(Event.COMPLETE, new Action<Event>(OnComplete));
			m_loader.removeEventListener("HttpStatusEvent", new Action<HTTPStatusEvent>(OnHTTPStatus));
			m_loader.removeEventListener(IOErrorEvent.IO_ERROR, new Action<IOErrorEvent>(OnIOError));
			m_loader.removeEventListener("SecurityErrorEvent", new Action<SecurityErrorEvent>(OnSecurityError));
			
			m_loader = null;
			m_request = null;
		}
		
		/// <summary>
		/// Headers accumulate on the one URLRequest and are sent with every later request this
		/// object issues.
		/// </summary>
		virtual public void AddCustomHeader(string key, string value)
		{
			m_request.requestHeaders.push(new URLRequestHeader(key, value));
		}

		virtual public void Get(string url, string resource, string contentType, ByteArray payload, Delegate callback)
		{
			_IssueRequest(url, resource, URLRequestMethod.GET, contentType, payload, callback);
		}
		
		virtual public void PostData(string url, string resource, string contentType, ByteArray payload, Delegate callback)
		{
			_IssueRequest(url, resource, URLRequestMethod.POST, contentType, payload, callback);
		}
		
		virtual public void PostURLVariables(string url, string resource, URLVariables payload, Delegate callback)
		{
			_IssueRequest(url, resource, URLRequestMethod.POST, null, payload, callback);
		}
		
		private void _IssueRequest(string url, string resource, string method, string contentType, object payload, Delegate callback)
		{
			if (!m_active) {
				m_active = true;
				// This reset means a load that fails without reporting a status reads as 0, which
				// is UNKNOWN_ERROR.
				m_httpStatus = 0;
				m_callback = callback;
				
				m_request.method = method;
				// The url and resource are joined with no separator, so the caller supplies any
				// slash between them.
				m_request.url = url + resource;
				
				// A null contentType leaves whatever type the request already had.
				if (contentType != null) {
					m_request.contentType = contentType;
				}
				
				m_request.data = payload;
				
				try {
					m_loader.load(m_request);
				} catch(Exception) {
					engine.core.RxLog.Error("RxHTTPRequest: Exception on HTTP request", new { request = m_request.url });
					// When the load throws synchronously, the request completes at once and the
					// callback sees httpStatus 0.
					m_active = false;
					if(callback != null) {
						m_callback = null;
						((Action<RxHTTPRequest>)callback)(this);
					}
				}
			} else {
				// Reuse while active reports null to the callback instead of this object.
				RxLog.Error("RxHTTPRequest: attempt to re-use an active request object", new { url = url, resource = resource });
				if (callback != null) {
					((Action<RxHTTPRequest>)(callback))(null);
				}
			}
		}
		
		virtual public uint httpStatus {
			get { return (uint)m_httpStatus; }
		}
		
		virtual public IDataInput response {
			get { return m_loader; }
		}

		private void OnHTTPStatus(HTTPStatusEvent e)
		{
			m_httpStatus = e.status;
		}
		
		private void OnComplete(Event e)
		{
			m_active = false;
			
			if (m_callback != null) {
				// The callback is cleared before it is invoked, so a callback that issues a new
				// request on this object keeps its newly installed callback.
				Delegate delegateCopy = m_callback;
				m_callback = null;
				
				((Action<RxHTTPRequest>)(delegateCopy))(this);
			}
		}
		
		private void OnIOError(IOErrorEvent e)
		{
			RxLog.Error("RxHTTPRequest: I/O Error", new { request = m_request.url });
			// Errors take the normal completion path, so callers tell a failure apart by
			// httpStatus.
			OnComplete(null);
		}
		
		private void OnSecurityError(SecurityErrorEvent e)
		{
			RxLog.Error("RxHTTPRequest: Security Error", new { request = m_request.url });
			OnComplete(null);
		}
		
		URLStream		m_loader;
		URLRequest		m_request;
		bool			m_active;
		
		int				m_httpStatus;
		Delegate		m_callback;
		
		static Dictionary s_requests = new Dictionary(false);
	}
}
