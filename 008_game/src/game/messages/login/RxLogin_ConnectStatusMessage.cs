using engine.network;
using flash.utils;
using _root;

namespace game.messages.login
{
	/// <summary>
	/// Since version 1.1, this message can be sent bidirectionally. The semantics of the message remains put of the
	/// status codes. Permitted status codes for this message are:
	/// STATUS_INCOMPATIBLE_PROTOCOL
	/// STATUS_CONNECT_SUCCEEDED
	/// STATUS_BAD_CONNECT_STRING
	/// A client can indicate to the server which protocol version it speaks with the given status codes. The server also
	/// confirms or denies the choice of protocol version with the specified status code.
	/// If the client does not send a ProtocolVersionMessage or this message before the login message, then the default
	/// protocol version (1.1) is assumed.
	/// </summary>
	public class RxLogin_ConnectStatusMessage : RxNetMessageBase
	{
		/// <summary>
		/// statusCode is a variable-length unsigned int, so small codes use fewer bytes.
		/// GetBinarySize asks for its size with GetSize_uintv.
		/// </summary>
		public uint statusCode;
		
		/// <summary>
		/// This cannot ever be an array id string (only used internally) it is only user string data
		/// </summary>
		public string statusString;
		
		public const int messageId = 4;
		
		public const bool fixedSize = false;
		
		public RxLogin_ConnectStatusMessage()
		{
		}
		
		/// <summary>
		/// There is no fixed part: the size is the varint status code plus the string.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_uintv(this.statusCode) + RxNetMessageBase.GetSize_String(this.statusString);
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLogin_ConnectStatusMessage.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The status code comes before the string. RxLogin_LoginStatusMessage relies on this
			// layout by calling the base and then appending its own byte.
			RxNetMessageBase.Write_uintv(__data, this.statusCode);
			RxNetMessageBase.Write_String(__data, this.statusString);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.statusCode = RxNetMessageBase.Read_uintv(__data);
			this.statusString = RxNetMessageBase.Read_String(__data);
		}
	}
}
