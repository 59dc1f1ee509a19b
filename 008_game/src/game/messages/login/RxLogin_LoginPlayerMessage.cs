/*
 * Sends the login request: network name, user name, auth token, the previously failed login server
 * and a list of client info records. The strings go out in the order network, authToken,
 * failedLoginServer, userName, with the clientInfo array last, and FromBinary mirrors that order.
 */
using engine.network;
using flash.utils;
using _root;

namespace game.messages.login
{
	public class RxLogin_LoginPlayerMessage : RxNetMessageBase
	{
		public string network;
		
		public string userName;
		
		public string authToken;
		
		public string failedLoginServer;
		
		public const int messageId = 27190;
		
		public const bool fixedSize = false;
		
		/// <summary>
		/// Created empty and handed to Read_object_array, which fills this same instance; the field
		/// is never reassigned here.
		/// </summary>
		public Vector<RxLogin_ClientInfo> clientInfo = new Vector<RxLogin_ClientInfo>(0, false);
		
		public RxLogin_LoginPlayerMessage()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			// The array term gets the element type and the reference date so each
			// RxLogin_ClientInfo can report its own variable size.
			return RxNetMessageBase.GetSize_String(this.network) + RxNetMessageBase.GetSize_String(this.userName) + RxNetMessageBase.GetSize_String(this.authToken) + RxNetMessageBase.GetSize_object_array(this.clientInfo, typeof(RxLogin_ClientInfo), __referenceDate) + RxNetMessageBase.GetSize_String(this.failedLoginServer);
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLogin_LoginPlayerMessage.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, this.network);
			RxNetMessageBase.Write_String(__data, this.authToken);
			RxNetMessageBase.Write_String(__data, this.failedLoginServer);
			RxNetMessageBase.Write_String(__data, this.userName);
			// The element type is passed explicitly to the array helper, and the array must stay
			// after the four strings to match FromBinary.
			RxNetMessageBase.Write_object_array(__data, this.clientInfo, typeof(RxLogin_ClientInfo), __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.network = RxNetMessageBase.Read_String(__data);
			this.authToken = RxNetMessageBase.Read_String(__data);
			this.failedLoginServer = RxNetMessageBase.Read_String(__data);
			this.userName = RxNetMessageBase.Read_String(__data);
			RxNetMessageBase.Read_object_array(__data, this.clientInfo, typeof(RxLogin_ClientInfo), __referenceDate);
		}
	}
}
