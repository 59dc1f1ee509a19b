using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.social
{	
	///
	/// RxXIFFMessage represents a XIFF Personal Message.
	/// A message from one XIFF client to another.
	/// 
	/// <p>A <em>message</em> is a single instance or packet of informational data sent from one XIFF client to at least one other XIFF client, and possibly including the server or a server-side component.</p>
	/// <p>This is the most common type of XMPP communication and the message body can be any arbitrary form of String data.</p>
	/// @see http://www.igniterealtime.org/builds/xiff/asdocs/index.html
	/// 

	public class RxXIFFMessage : jabber.Message
	{
		/// <summary>
		/// Stored as the message field "rumble_screenName", so it travels with the message rather
		/// than living on this object.
		/// </summary>
		virtual public string screenName
		{
			get
			{
				return this.getField("rumble_screenName");
			}
			set
			{
				this.setField("rumble_screenName", value);
			}
		}
		
		public RxXIFFMessage( string msgScreenName, jabber.EscapedJID recipient = null, string msgID = null, string msgBody = null, string msgHTMLBody = null, string msgType = null, string msgSubject = null, string chatState = null ) : base( recipient, msgID, msgBody, msgHTMLBody, msgType, msgSubject, chatState )
		{
			// Assigned after the base constructor has run, so the field is written onto an already
			// built message.
			screenName = msgScreenName;
		}
	}

}
