/*
 * Speaks HTTP/1.1 over a raw socket and queues requests so that only one is in flight at a time.
 * Get and Post serialize a request line, headers and body into a ByteArray, then push it and its
 * callback onto parallel queues. NextRequest sends the head of the queue once the socket is
 * connected and idle. Incoming bytes accumulate in m_response, and ParseResponse walks them
 * through header, chunk-size and chunk-data states, recording where the body slices lie. When a
 * reply ends, EndParsing joins the slices into m_payload, and OnDataReceived pops both queues,
 * invokes the callback with status, header lines and body, then sends the next request.
 */
using System;
using engine.core;
using flash.events;
using flash.utils;
using PlayScript;

using _root;
using PlayScript.DynamicRuntime;
using Array = _root.Array;
using String = _root.String;

namespace engine.network
{
	public class RxHTTPSocket : RxSocket
	{
		/// <summary>
		/// The parser states are: waiting for the blank line that ends the headers, reading a hex
		/// chunk-size line, and consuming body bytes counted by m_chunkRemaining.
		/// </summary>
		private static int PARSE_HTTP_HEADER = 0;
		private static int PARSE_CHUNK_HEADER = 1;
		private static int PARSE_CHUNK_DATA = 2;
		
		/// <summary>
		/// These queues run in parallel: index 0 holds the request on the wire and its callback, an
		/// Action&lt;int, Array, ByteArray&gt;, and both are shifted together when that reply ends.
		/// </summary>
		Vector<ByteArray>	m_requests = new Vector<ByteArray>();
		Vector<Delegate>	m_requestCallbacks = new Vector<Delegate>();
		
		string	m_userAgent;
		string	m_authorization;
		bool	m_active;
		
		int					m_statusCode;
		ByteArray			m_response;
		int					m_parseState;
		Array				m_headers;
		/// <summary>
		/// This is the byte offset in m_response of the next unparsed byte.
		/// </summary>
		int					m_nextData;
		bool 				m_chunked;
		int					m_chunkRemaining;
		
		/// <summary>
		/// These hold the start offset and length of each body slice inside m_response, which
		/// EndParsing joins in order.
		/// </summary>
		Vector<int>			m_chunkIndices;
		Vector<int>			m_chunkLengths;
		
		ByteArray			m_payload;
		
		public RxHTTPSocket(string userAgent) : base(3, 0, 15000)
		{
			m_userAgent = userAgent;
		}

		/// <summary>
		/// The credentials are stored as base64 of "username:password". Only requests built after
		/// this call carry them, because headers are written when Get or Post runs.
		/// </summary>
		virtual public void SetAuthorization(string username, string password)
		{
			ByteArray temp = new ByteArray();
			temp.writeUTFBytes(username + ":" + password);
			m_authorization = RxBase64.Encode(temp);
		}
		
		virtual public void Get(string url, string contentType, ByteArray payload, Delegate callback)
		{
			ByteArray request = new ByteArray();
			
			_writeMethod(request, "GET", url);
			_writeHost(request);
			_writeUserAgent(request);
			_writeContentType(request, contentType);
			_writeAuthorization(request);
			_writeEndOfHeader(request);
			_writePayload(request, payload);
			
			m_requests.push(request);
			m_requestCallbacks.push(callback);
			NextRequest();
		}
		
		virtual public void Post(string url, string contentType, ByteArray payload, Delegate callback)
		{
			ByteArray request = new ByteArray();
			
			_writeMethod(request, "POST", url);
			_writeHost(request);
			_writeUserAgent(request);
			_writeContentType(request, contentType);
			// Post needs a non-null payload because its length is read here; an empty payload
			// sends no Content-Length.
			_writeContentLength(request, payload);
			_writeAuthorization(request);
			_writeEndOfHeader(request);
			_writePayload(request, payload);
			
			m_requests.push(request);
			m_requestCallbacks.push(callback);
			NextRequest();
		}
		
		private void _writeMethod(ByteArray request, string method, string url) 
		{
			request.writeUTFBytes(method + " " + url + " HTTP/1.1\n");
		}
		
		private void _writeHost(ByteArray request) 
		{
			request.writeUTFBytes("Host: " + m_host + ":" + m_port + "\n");
		}
		
		private void _writeConnectionClose(ByteArray request) 
		{
			request.writeUTFBytes("Connection: close\n");
		}
		
		private void _writeUserAgent(ByteArray request) 
		{
			request.writeUTFBytes("User-Agent: " + m_userAgent + "\n");
		}
		
		private void _writeContentType(ByteArray request, string contentType) 
		{
			if (contentType != null) {
				request.writeUTFBytes("Content-Type: " + contentType + "\n");
			}
		}
		
		private void _writeContentLength(ByteArray request, ByteArray payload) 
		{
			int len = (int)payload.length;
			if (len > 0) {
				request.writeUTFBytes("Content-Length: " + len + "\n");
			}
		}

		private void _writeAuthorization(ByteArray request) 
		{
			if (m_authorization != null) {
				request.writeUTFBytes("Authorization: Basic " + m_authorization + "\n");
			}
		}
		
		private void _writeEndOfHeader(ByteArray request)
		{
			request.writeUTFBytes("\n");
		}
		
		private void _writePayload(ByteArray request, ByteArray payload) 
		{
			if (payload != null) {
				request.writeBytes(payload);
			}
		}
		
		private void NextRequest()
		{
			// Requests queued before the socket connects wait here until OnConnect calls back in.
			if (m_socket.connected && !m_active && m_requests.length > 0) {
				ByteArray data = m_requests[0];
				
				InitParsing();
				
				SendData(data);
				m_active = true;
			}
		}
		
		override protected void OnConnect(Event @event)
		{
			base.OnConnect(@event);
			
			// Clearing m_active on connect means the queue head, which stays unshifted until its
			// reply completes, is sent again after a reconnect.
			m_active = false;
			NextRequest();
		}
		
		override protected void OnDataReceived(ProgressEvent @event)
		{
			bool responseEnded = ParseResponse();
			
			if (responseEnded) {
				m_requests.shift();
				Delegate callback = m_requestCallbacks.shift();
				
				if (callback != null) {
					((Action<int, Array, ByteArray>)(callback))(m_statusCode, m_headers, m_payload);
				}
				
				m_active = false;
				NextRequest();
			}
		}
		
		private void InitParsing()
		{
			// This is the status reported when no HTTP/1.1 status line is found in the header.
			m_statusCode = 404;
			m_parseState = PARSE_HTTP_HEADER;
			m_response = new ByteArray();
			m_headers = null;
			
			m_chunkIndices = new Vector<int>();
			m_chunkLengths = new Vector<int>();
			m_chunked = false;
		}
		
		private bool ParseResponse()
		{
			if (m_response == null) {
				// no reply is pending; discard the stray bytes
				m_socket.readBytes(new ByteArray(), 0);
				return false;
			}
			
			// Newly available bytes are appended to the end of the buffer, so offsets stay valid
			// across calls.
			m_socket.readBytes(m_response, (uint)m_response.length);
			
			if (m_parseState == PARSE_HTTP_HEADER) {
				string response = m_response.toString();
				
				// In header state the whole buffer is rescanned on each call until the blank line
				// arrives. For example, "HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nhello" gives
				// status 200 and one slice of length 5 starting 4 bytes past headerEnd.
				int headerEnd = String.indexOf(response, "\r\n\r\n");
				
				if (headerEnd == -1) {
					// wait for more data
					return false;
				}
				
				string header = String.substring(response, 0, headerEnd);				
				
				m_headers = String.split(header, "\r\n");
				
				// Scanning stops at Content-Length or chunked encoding, so header lines after
				// those are not examined.
				foreach (string rxHeader in m_headers) {
					Array parts = String.split(rxHeader, " ");
					
					if ((string)(parts[0]) == "HTTP/1.1") {
						m_statusCode = PSConverter.ToInt(parseInt_fn.parseInt((string)(parts[1]), 0));
					}
					
					if ((string)(parts[0]) == "Content-Length:") {
						int contentLength = PSConverter.ToInt(parseInt_fn.parseInt((string)(parts[1]), 0));
						
						// This skips the four bytes of the blank-line terminator to reach the
						// first body byte.
						m_nextData = headerEnd + 4;
						
						m_chunkIndices.push(m_nextData);
						m_chunkLengths.push(contentLength);
						m_chunkRemaining = contentLength;
						m_parseState = PARSE_CHUNK_DATA;
						break;
					}
					
					if ((string)(parts[0]) == "Transfer-Encoding:") {
						if ((string)(parts[1]) == "chunked") {
							m_chunked = true;
							m_nextData = headerEnd + 4;
							m_parseState = PARSE_CHUNK_HEADER;
							break;
						}
					}
				}
				
				if (m_parseState == PARSE_HTTP_HEADER) {
					// just an http header, we only care about status
					EndParsing();
					return true;
				}
				
				if (!m_chunked && m_parseState == PARSE_CHUNK_DATA && m_chunkRemaining <= 0) {
					// empty body, nothing more to wait for
					EndParsing();
					return true;
				}
			}
			
			// This counts the buffered bytes not yet parsed; one call may step through several
			// chunk headers and bodies.
			int dataRemaining = (int)m_response.length - m_nextData;
			
			while (dataRemaining > 0) {
				
				if (m_parseState == PARSE_CHUNK_HEADER) {
					if (dataRemaining < 2) break;
					
					// The end of the size line is searched for within at most 128 bytes past
					// m_nextData.
					int tryNextBytes = (dataRemaining >= 128) ? 128 : dataRemaining;
					
					m_response.position = (uint)m_nextData;
					
					string nextString = m_response.readUTFBytes((uint)tryNextBytes);
					int lengthBeforeCr = String.indexOf(nextString, "\r\n");
					
					if (lengthBeforeCr == 0) {
						// full cr/lf - skip forward, we're waiting on a hex size line
						m_nextData += 2;
						dataRemaining -= 2; 
						continue;
					} else if (lengthBeforeCr != -1) {
						// header is prepended by "2B\r\n" for the length (example of a 43 byte chunk)
						m_nextData += lengthBeforeCr + 2;
						dataRemaining -= lengthBeforeCr + 2;
						
						// The peeked text gets a hex prefix so that parseInt reads the chunk size
						// from its leading hex digits.
						string hexCode = "0x" + nextString;
						
						int contentLength = PSConverter.ToInt(parseInt_fn.parseInt((string)hexCode, 0));
						if (contentLength == 0) {
							// end code
							EndParsing();
							return true;
						}
						
						m_chunkIndices.push(m_nextData);
						m_chunkLengths.push(contentLength);
						m_chunkRemaining = contentLength;
						m_parseState = PARSE_CHUNK_DATA;
					} else {
						// wait for more data
						break;
					}
				}
				
				if (m_parseState == PARSE_CHUNK_DATA) {
					// The slice offset was recorded earlier, but the state advances only once
					// every byte of the chunk has arrived.
					if (dataRemaining >= m_chunkRemaining) {
						m_nextData += m_chunkRemaining;
						dataRemaining -= m_chunkRemaining;

						// With Content-Length there is only one slice, so the reply ends here.
						if (!m_chunked) {
							EndParsing();
							return true; // we're done
						}
						
						m_parseState = PARSE_CHUNK_HEADER;
					} else {
						// wait for more data
						break;
					}
				}
			}
			
			return false;
		}
		
		private void EndParsing()
		{
			// The slices are concatenated, so chunks of 43 and 10 bytes give a 53-byte payload.
			// Nulling m_response afterwards makes stray bytes be discarded until the next request
			// starts.
			m_payload = new ByteArray();
			
			uint chunkCount = m_chunkIndices.length;
			for (int i=0;i<chunkCount;++i) {
				int index = m_chunkIndices[i];
				int len = m_chunkLengths[i];
				
				m_payload.writeBytes(m_response, (uint)index, (uint)len);
			}
			
			m_response = null;
			m_chunkIndices = null;
			m_chunkLengths = null;
		}
	}
}
