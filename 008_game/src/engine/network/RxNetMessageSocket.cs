/*
 * Frames game messages over a socket and turns received bytes back into message objects. Each
 * frame is a 2-byte ID, then a variable-length size unless the message class is fixed-size, then
 * the payload. SendMessage serializes into a shared buffer and sends it only if the written size
 * matches the size the message declared. OnDataReceived is a resumable parser: the pending ID and
 * length live in fields, so a frame split across several data events is finished on a later call.
 * Connect, disconnect, message and error callbacks are invoked through the dynamic-runtime
 * invokers.
 */
namespace engine.network {
	using engine.core;
	using engine.types;
	using flash.events;
	using flash.utils;
	using System;
	using _root;
	
	public class RxNetMessageSocket : RxSocket
	{
		/// <summary>
		/// Largest payload size accepted in either direction; larger outgoing messages are dropped
		/// and larger incoming ones are reported as errors.
		/// </summary>
		private const uint MAX_MESSAGE_SIZE = 32767u;
		
		private static readonly PlayScript.DynamicRuntime.PSInvoke s_connectInvoker = new PlayScript.DynamicRuntime.PSInvoke(0);
		
		private static readonly PlayScript.DynamicRuntime.PSInvoke s_disconnectInvoker = new PlayScript.DynamicRuntime.PSInvoke(0);
		
		private static readonly PlayScript.DynamicRuntime.PSInvoke s_errorInvoker = new PlayScript.DynamicRuntime.PSInvoke(0);
		
		private static readonly PlayScript.DynamicRuntime.PSInvoke s_messageInvoker = new PlayScript.DynamicRuntime.PSInvoke(1);
		
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_fixedSizeGetter = new PlayScript.DynamicRuntime.PSGetMember("fixedSize");
		
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_binarySizeGetter = new PlayScript.DynamicRuntime.PSGetMember("binarySize");
		
		/// <summary>
		/// ID and length of the frame being parsed; -1 means that part has not been read yet.
		/// </summary>
		private int m_messageID;
		
		private int m_messageLength;
		
		/// <summary>
		/// Reused for every outgoing frame and for every incoming payload that is not compressed,
		/// so its contents last only until the next send or receive.
		/// </summary>
		private flash.utils.ByteArray m_messageBuffer;
		
		private RxUintvBuffer m_uintv;
		
		private Delegate m_messageCallback;
		
		private Delegate m_connectCallback;
		
		private Delegate m_disconnectCallback;
		
		private Delegate m_errorCallback;
		
		/// <summary>
		/// Taken when the ID arrives, not when the payload is complete, and passed to FromBinary.
		/// </summary>
		private double m_messageTime;
		
		/// <summary>
		/// ID of the last message delivered, included in the log when an unknown ID arrives.
		/// </summary>
		private int m_lastMessageID;
		
		public RxNetMessageSocket() : 
				base(1, 0, 15000)
		{
			m_messageBuffer = new flash.utils.ByteArray();
			m_uintv = new RxUintvBuffer();
			m_messageTime = double.NaN;
			m_lastMessageID = -1;
			m_messageBuffer.length = 32773u;
		}
		
		private void ResetMessage()
		{
			m_messageID = -1;
			m_messageLength = -1;
		}
		
		/// <summary>
		/// Does nothing at all when the socket is not connected, not even logging.
		/// </summary>
		public virtual void SendMessage(RxNetMessageBase msg)
		{
			double now = RxDate.Now(false);
			var id = msg.GetId();
			// The declared size is read before serializing and later compared with the bytes
			// ToBinary actually wrote.
			var length = msg.GetBinarySize(now);
			if (m_socket.connected)
			{
				if (length > MAX_MESSAGE_SIZE)
				{
					RxLog.Error("RxNetMessageSocket: Message length exceeds maximum; dropping message", _root.Object_fn.Object(new string[] {"id", "length"}, new object[] {id, length}));
					return;
				}
				// Rewinding to 0 overwrites the previous frame, and SendData sends only up to the
				// current position.
				m_messageBuffer.position = 0u;
				m_messageBuffer.writeShort((int)(id));
				if (!msg.IsFixedSize())
				{
					// Fixed-size messages carry no length on the wire; the receiver gets their
					// size from the class's binarySize.
					RxUintv.Put(m_messageBuffer, (uint)length);
				}
				var startPosition = (int)(m_messageBuffer.position);
				msg.ToBinary(m_messageBuffer, now);
				var endPosition = (int)(m_messageBuffer.position);
				var serializedLength = endPosition - startPosition;
				// On a mismatch nothing is sent, because the length prefix already written would
				// tell the receiver the wrong payload size.
				if (serializedLength == length)
				{
					SendData(m_messageBuffer, m_messageBuffer.position);
				}
				else
				{
					RxLog.Error("RxNetMessageSocket: Message length mismatch", _root.Object_fn.Object(new string[] {"id", "expected", "serialized"}, new object[] {id, length, serializedLength}));
				}

			}
		}
		
		public virtual void SetMessageCallback(Delegate callback)
		{
			m_messageCallback = callback;
		}
		
		public virtual void SetConnectCallback(Delegate callback)
		{
			m_connectCallback = callback;
		}
		
		public virtual void SetDisconnectCallback(Delegate callback)
		{
			m_disconnectCallback = callback;
		}
		
		public virtual void SetErrorCallback(Delegate callback)
		{
			m_errorCallback = callback;
		}
		
		override protected void OnConnect(flash.events.Event @event)
		{
			// Clears any half-parsed frame so the new connection starts at an ID.
			ResetMessage();
			base.OnConnect(@event);
			if (m_connectCallback != null)
			{
				s_connectInvoker.InvokeAction0(m_connectCallback);
			}

		}
		
		override protected void OnDisconnect(flash.events.Event @event)
		{
			base.OnDisconnect(@event);
			if (m_disconnectCallback != null)
			{
				s_disconnectInvoker.InvokeAction0(m_disconnectCallback);
			}

		}
		
		override protected void OnDataReceived(flash.events.ProgressEvent @event)
		{
			base.OnDataReceived(@event);
			// Each pass finishes at most one frame; it leaves the loop when more bytes are needed,
			// and parsing resumes on the next data event.
			while (m_socket.connected && m_socket.bytesAvailable > 0u)
			{
				// The ID is read only when both of its bytes are present.
				if (m_messageID < 0 && m_socket.bytesAvailable >= 2u)
				{
					try
					{
						m_messageID = (int)m_socket.readUnsignedShort();
					}
					catch (Exception ex)
					{
						Error e = PlayScript.Support.ConvertException(ex);
						ReportError("RxNetMessageSocket: Exception while reading ID", null, e);
						break;
					}
					
					var cls = RxNetMessageBase.GetMessageClass((uint)(m_messageID));
					if (cls == null)
					{
						ReportError("RxNetMessageSocket: Received message with unrecognized ID", _root.Object_fn.Object(new string[] {"id", "lastID"}, new object[] {m_messageID, m_lastMessageID}));
						return;
					}
					m_messageTime = RxDate.Now(false);
					// For fixed-size classes the length comes from the class, so the varint read
					// below is skipped.
					if (s_fixedSizeGetter.GetMemberImplicitToBoolean(cls))
					{
						m_messageLength = s_binarySizeGetter.GetMemberToInt(cls);
					}

				}
				if (m_messageID >= 0)
				{
					// Reads the varint one byte at a time; while Accumulate returns a negative
					// value the length is incomplete, so a length split across events continues
					// later.
					while (m_messageLength < 0 && m_socket.bytesAvailable > 0u)
					{
						try
						{
							m_messageLength = m_uintv.Accumulate(m_socket.readByte());
						}
						catch (Exception ex)
						{
							Error e = PlayScript.Support.ConvertException(ex);
							ReportError("RxNetMessageSocket: Exception while reading length", _root.Object_fn.Object(new string[] {"id"}, new object[] {m_messageID}), e);
							return;
						}
						
					}
					if (m_messageLength > MAX_MESSAGE_SIZE)
					{
						ReportError("RxNetMessageSocket: Received message length exceeds maximum", _root.Object_fn.Object(new string[] {"id", "length"}, new object[] {m_messageID, m_messageLength}));
						return;
					}

				}
				// Waits until the whole payload is buffered; a length of 0 still creates and
				// delivers the message.
				if (m_messageLength >= 0 && m_socket.bytesAvailable >= m_messageLength)
				{
					var cls = RxNetMessageBase.GetMessageClass(((uint)(m_messageID)));
					RxNetMessageBase msg;
					try { 
						// The message is built from its class with no constructor arguments, and
						// FromBinary then fills it.
						msg = (RxNetMessageBase)PlayScript.Support.DynamicNew(cls, new object[0]);
					} catch (Exception ex) {
						Error e = PlayScript.Support.ConvertException(ex);
						ReportError("RxNetMessageSocket: Exception on message instantiation", _root.Object_fn.Object(new string[] {"id"}, new object[] {m_messageID}), e);
						break;
					}
					
					if (m_messageLength > 0)
					{
						flash.utils.ByteArray buffer;
						// Compressed variable-size payloads are read into a new buffer and
						// zlib-inflated before parsing; fixed-size messages always use the shared
						// buffer.
						if (msg.IsCompressed() && !msg.IsFixedSize() ) 
						{
							buffer = new flash.utils.ByteArray();
							try 
							{
								m_socket.readBytes(buffer, 0u, ((uint)(m_messageLength)));
							} 
							catch (Exception ex) 
							{
								Error e = PlayScript.Support.ConvertException(ex);
								ReportError("RxNetMessageSocket: Exception while reading payload", _root.Object_fn.Object(new string[] {"id", "length"}, new object[] {m_messageID, m_messageLength}), e);
								break;
							}
							
							try {
								buffer.uncompress(CompressionAlgorithm.ZLIB);
							} catch (Exception ex) {
								Error e = PlayScript.Support.ConvertException(ex);
								ReportError("RxNetMessageSocket: Exception decompressing message", _root.Object_fn.Object(new string[] {"id", "length"}, new object[] {m_messageID, m_messageLength}), e);
								ResetMessage();
								break;
							}
							
							try {
								buffer.position = 0u;
								msg.FromBinary(buffer, m_messageTime);
							} catch (Exception ex) {
								Error e = PlayScript.Support.ConvertException(ex);
								string s = null;
								ReportError("RxNetMessageSocket: Exception during compressed message deserialization", 
								_root.Object_fn.Object(new string[] {"messageID", "messageLength", "bufferPosition", "bufferAvailable", "errorID", "bytes"}, new object[] {m_messageID, m_messageLength, buffer.position, buffer.bytesAvailable, e.errorID, s}), 
								e);
								// The parser state is reset after a decode failure; the payload
								// bytes have already been taken from the socket, so the next pass
								// starts at the next frame's ID.
								ResetMessage();
								break;
							}
							
						}
						else 
						{
							try 
							{
								m_socket.readBytes(m_messageBuffer, 0u, ((uint)(m_messageLength)));
							} 
							catch (Exception ex) 
							{
								Error e = PlayScript.Support.ConvertException(ex);
								ReportError("RxNetMessageSocket: Exception while reading payload", _root.Object_fn.Object(new string[] {"id", "length"}, new object[] {m_messageID, m_messageLength}), e);
								break;
							}
							
							try {
								m_messageBuffer.position = 0u;
								msg.FromBinary(m_messageBuffer, m_messageTime);
							} catch (Exception ex) {
								Error e = PlayScript.Support.ConvertException(ex);
								string s = null;
								ReportError("RxNetMessageSocket: Exception during message deserialization", 
								_root.Object_fn.Object(new string[] {"messageID", "messageLength", "bufferPosition", "bufferAvailable", "errorID", "bytes"}, new object[] {m_messageID, m_messageLength, m_messageBuffer.position, m_messageBuffer.bytesAvailable, e.errorID, s}), 
								e);
								ResetMessage();
								break;
							}
							
						}

					}
					if (m_messageCallback != null)
					{
						s_messageInvoker.InvokeAction1<RxNetMessageBase>(m_messageCallback, msg);
					}
					// Reset after delivery so the next pass expects a new ID.
					m_lastMessageID = m_messageID;
					ResetMessage();
				}
				else
				{
					break;
				}

			}
		}
		
		/// <summary>
		/// Logs the message and data, then calls the error callback with no arguments.
		/// </summary>
		private void ReportError(string message, object data, Error err=null)
		{
			RxLog.Error(message, data);
			if (m_errorCallback != null) {
				s_errorInvoker.InvokeAction0(m_errorCallback);
			}
		}
		
		/// <summary>
		/// Builds a space-separated hex dump of length bytes starting at offset, then restores the
		/// buffer's original position.
		/// </summary>
		public static string ByteArrayToString(flash.utils.ByteArray ba, uint offset, uint length)
		{
			uint currentOffset;
			
			string s;
			
			currentOffset = ba.position;
			s = string.Empty;
			ba.position = offset;
			uint i = 0u;
			while (i < length)
			{
				if (i > 0u)
				{
					s += " ";
				}

				uint d = ba.readUnsignedByte();
				// Adding 256 forces three hex digits, and substr(1, 2) keeps the last two, which
				// zero-pads the output: byte 10 gives 266, "10a", then "0a".
				s += _root.String.substr(_root.Extensions.toString(d + 256u, 16), 1, 2);
				
				i = i + 1u;
			}

			ba.position = currentOffset;
			return s;
		}
	}

}
