/*
 * Event that hands listeners an RxFriend through its public friend field, with a type string such
 * as UPDATE or INITIALIZED.
 */
using engine.core;
using flash.events;
namespace engine.social
{
	public class RxFriendEvent : flash.events.Event
	{
		public  const string UPDATE = "RxFriend_update";
		
		public  const string INITIALIZED = "RxFriend_initialized";
		
		public RxFriend friend;
		
		public RxFriendEvent( RxFriend friend,  string type,  bool bubbles = false,  bool cancelable = false) :base( type, bubbles, cancelable)
		{
			this.friend = friend;
		}
	}

}
