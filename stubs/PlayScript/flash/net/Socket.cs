// Stands in for the PlayScript runtime (flash API): flash.net.Socket, a TCP connection. It
// connects on a worker (giving up after timeout milliseconds), receives on a worker into a
// buffer, and reports connect, socketData, close and ioError on the frame loop; writes are
// buffered until flush() sends them.
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using flash.events;
using flash.utils;

namespace flash.net
{
	/// <summary>
	/// Imitates a TCP socket. Connect runs on a worker task that is cancelled after timeout
	/// milliseconds, and Receive appends incoming bytes to the locked input buffer. Post queues
	/// events on the frame loop and drops those of an older generation once close or a new connect
	/// increments it. Writes collect in m_output until flush sends them.
	/// </summary>
	public class Socket : EventDispatcher, IDataInput, IDataOutput
	{
		private readonly object m_lock = new object();
		private TcpClient m_client;
		private NetworkStream m_stream;
		private int m_generation;
		private bool m_connected;
		private readonly ByteArray m_input = new ByteArray();
		private ByteArray m_output = new ByteArray();

		public Socket(string host = null, int port = 0)
		{
			timeout = 20000;
			if (host != null && port != 0) connect(host, port);
		}

		/// <summary>Milliseconds a connect may take before ioError.</summary>
		public uint timeout { get; set; }

		public bool connected
		{
			get { return m_connected; }
		}

		public void connect(string host, int port)
		{
			if (host == null || port <= 0 || port > 65535)
			{
				throw new _root.SecurityError("Error #2003: Invalid socket port number specified.", 2003);
			}
			CloseConnection();
			int generation = ++m_generation;
			var client = new TcpClient();
			m_client = client;
			int limit = (int)timeout;
			Task.Run(async () =>
			{
				try
				{
					using (var cts = new CancellationTokenSource(limit > 0 ? limit : Timeout.Infinite))
					{
						await client.ConnectAsync(host, port, cts.Token).ConfigureAwait(false);
					}
					NetworkStream stream = client.GetStream();
					Post(generation, () =>
					{
						m_stream = stream;
						m_connected = true;
						dispatchEvent(new Event(Event.CONNECT));
					});
					await Receive(generation, stream).ConfigureAwait(false);
				}
				catch (Exception)
				{
					client.Dispose();
					Post(generation, () =>
					{
						bool wasConnected = m_connected;
						m_connected = false;
						m_stream = null;
						if (wasConnected)
						{
							dispatchEvent(new Event(Event.CLOSE));
						}
						else
						{
							dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, "Error #2031: Socket Error. URL: " + host, 2031));
						}
					});
				}
			});
		}

		private async Task Receive(int generation, NetworkStream stream)
		{
			byte[] buffer = new byte[65536];
			while (true)
			{
				int read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
				if (read <= 0)
				{
					Post(generation, () =>
					{
						m_connected = false;
						m_stream = null;
						dispatchEvent(new Event(Event.CLOSE));
					});
					return;
				}
				lock (m_lock)
				{
					// Append after what is already buffered, keeping the read position.
					uint position = m_input.position;
					m_input.position = m_input.length;
					m_input.WriteArray(buffer, 0, read);
					m_input.position = position;
				}
				Post(generation, () => dispatchEvent(new ProgressEvent(ProgressEvent.SOCKET_DATA, false, false, read, 0)));
			}
		}

		private void Post(int generation, Action action)
		{
			flash.desktop.NativeApplication.enqueueAction(() =>
			{
				if (generation == m_generation) action();
			});
		}

		private void CloseConnection()
		{
			m_generation++;
			m_connected = false;
			m_stream = null;
			if (m_client != null)
			{
				m_client.Dispose();
				m_client = null;
			}
			lock (m_lock) m_input.clear();
			m_output = new ByteArray();
		}

		/// <summary>Closes the connection; no close event is sent for it.</summary>
		public void close()
		{
			if (!m_connected && m_client == null)
			{
				throw new _root.Error("Error #2002: Operation attempted on invalid socket.", 2002);
			}
			CloseConnection();
		}

		/// <summary>Sends what was written since the last flush.</summary>
		public void flush()
		{
			if (!m_connected || m_stream == null)
			{
				throw new flash.errors.IOError("Error #2002: Operation attempted on invalid socket.", 2002);
			}
			if (m_output.length == 0) return;
			byte[] bytes = m_output.getRawArray();
			m_output = new ByteArray();
			try
			{
				m_stream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				throw new flash.errors.IOError("Error #2002: Operation attempted on invalid socket. " + e.Message, 2002);
			}
		}

		// --- reading what was received ------------------------------------------------------------

		public uint bytesAvailable
		{
			get { lock (m_lock) return m_input.bytesAvailable; }
		}

		private T Read<T>(Func<ByteArray, T> read)
		{
			lock (m_lock)
			{
				T value = read(m_input);
				if (m_input.bytesAvailable == 0) m_input.clear();
				return value;
			}
		}

		public int readByte() { return Read(b => b.readByte()); }
		public uint readUnsignedByte() { return Read(b => b.readUnsignedByte()); }
		public uint readUnsignedShort() { return Read(b => b.readUnsignedShort()); }
		public int readInt() { return Read(b => b.readInt()); }
		public string readUTFBytes(uint length) { return Read(b => b.readUTFBytes(length)); }

		public void readBytes(ByteArray bytes, uint offset = 0, uint length = 0)
		{
			Read(b => { b.readBytes(bytes, offset, length); return true; });
		}

		// --- writing (sent by flush) -------------------------------------------------------------

		public void writeByte(int value) { m_output.writeByte(value); }
		/// <summary>
		/// Writes are buffered even while no connection is open, whereas Flash throws an IOError
		/// from its write methods when the socket is not open.
		/// </summary>
		public void writeBytes(ByteArray bytes, uint offset = 0, uint length = 0) { m_output.writeBytes(bytes, offset, length); }
	}
}
