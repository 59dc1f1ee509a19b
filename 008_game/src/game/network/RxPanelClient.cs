using flash.events;
using flash.utils;
using _root;

using engine.core;
using engine.network;
using game.core;

namespace game.network
{
	public class RxPanelClient : RxSocket
	{
		public static RxPanelClient instance;
		private int m_messageLength;
		
		public RxPanelClient(string host, int port) : base(0, 0, 15000)
		{
			instance = this;
			Connect(host, port);
		}

		public virtual void SendObject(object @object)
		{
			ByteArray body = new ByteArray();
			
			body.position = 4;
			body.writeUTFBytes(JSON.stringify(@object));
			
			body.position = 0;
			body.writeInt((int)(body.length - 4));
			
			SendData(body);
		}
		
		protected override void OnConnect(Event @event)
		{
			base.OnConnect(@event);

			m_messageLength = 0;
			RxLog.Info("Connected to DevPanel");
			
			SendObject(Object_fn.Object(
				new string[] { "command", "text" },
				new object[] { "message", "ElraTo client connected" }
			));
		}
		
		protected override void OnDisconnect(Event @event)
		{
			base.OnDisconnect(@event);
			RxLog.Info("DevPanel connection dropped");
		}
		
		protected override void OnDataReceived(ProgressEvent @event)
		{
			base.OnDataReceived(@event);
			
			// There could be multiple messages, so keep processing them until we don't have enough bytes available.
			while(m_socket.bytesAvailable > 0)
			{
				// If we don't have a message length, we can read it in if we have 4 bytes available.
				if(m_messageLength == 0)
				{
					if(m_socket.bytesAvailable >= 4)
					{
						m_messageLength = m_socket.readInt();
					}
					else
					{
						// Not enough bytes available.
						return;
					}
				}
				
				// If we have a message length, but not yet the data, go until appropriate.
				if(m_messageLength != 0)
				{
					if(m_socket.bytesAvailable >= m_messageLength)
					{
						// We have enough bytes available, so create our command and parse it.
						string body = m_socket.readUTFBytes((uint)m_messageLength);
						dynamic command = JSON.parse(body);
						switch((string)command.command)
						{
							case "disconnect":
								RxLog.Info("DevPanel disconnected");
								break;
							case "command":
								RxGameCommandConsole.instance.Execute((string)command.text);
								break;
							default:
								RxLog.Info("Unknown command received from devpanel: "+command.command);
								break;
						}
						
						// Now we've processed the command. Reset so we read the next length.
						m_messageLength = 0;
					}
					else
					{
						// Not enough bytes available.
						return;
					}
				}
			}
		}
	}
}
