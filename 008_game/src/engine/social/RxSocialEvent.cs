using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.social
{	
	///
	/// Events used by the NUI player interfaces system.
	/// 

	public class RxSocialEvent : flash.events.Event
	{
		/// <summary>
		/// Set only through the constructor and copied by clone; the removedFriends and newFriends
		/// lists below are also copied by clone.
		/// </summary>
		public _root.Vector<RxFriend> friends;
		public _root.Vector<string> removedFriends;
		public _root.Vector<string> newFriends;
		public bool online;
		public string rumKey;
		/// <summary>
		/// Defaults to true and is not passed through the constructor; clone copies it from the
		/// original event.
		/// </summary>
		public bool success = true;
		
		/** On online status update */
		public const string ONLINE_STATUS_CHANGED = "onlineStatusChanged";
		
		/** Friends loaded */
		public const string FRIENDS_LOADED = "friendsLoaded";
		
		/** Uninstalled friends loaded */
		public const string UNINSTALLED_FRIENDS_LOADED = "uninstalledFriendsLoaded";
		
		/** Friend added */
		public const string FRIEND_ADDED = "friendAdded";
		
		/** Friend removed */
		public const string FRIEND_REMOVED = "friendRemoved";
		
		/** Friendship Requests */
		public const string FRIENDSHIP_ACCEPT_RESPONSE = "friendshipAcceptResponse";

		
		/** Invites * */
		public const string INVITES_CHANGES = "invitesChanges";
		

		/** reports */
		public const string PLAYER_REPORTED = "playerReported";

		/** blocks */
		public const string PLAYER_BLOCKED = "playerBlocked";	
		
		public const string REFERRED_BY = "playerReferred";
		
		public const string REFERRALS_UPDATED = "playerReferralsUpdated";
		
		/// <summary>
		/// Only type, bubbles and cancelable reach the base Event; the rest are payload fields kept
		/// on this subclass.
		/// </summary>
		public RxSocialEvent( string type, bool bubbles = false, bool cancelable = false, _root.Vector<RxFriend> friends = null, bool online = false, string rumKey = null ) : base( type, bubbles, cancelable )
		{
			this.friends = friends;
			this.online = online;
			this.rumKey = rumKey;
		}
		
		
		/**
		 * Duplicate an instance of the Event subclass. 
		 * 
		 * 
		 * <p>You can set the <code>bubbles</code> and 
		 * <code>cancelable</code> parameters using the 
		 * <code>new RxSocialEvent()</code> constructor. While the cloned event has
		 * the same values for these properties, you can assign new values to 
		 * these properties after you call the <code>new 
		 * RxSocialEvent()</code> constructor.</p>
		 * 
		 * @return A new RxSocialEvent() object that is identical to the original. 
		 */ 
		override public flash.events.Event clone()
		{
			// Passes the same friends vector, not a copy, so the clone and the original share one
			// list.
			RxSocialEvent copy = new RxSocialEvent(type, bubbles, cancelable, friends, online, rumKey);
			copy.removedFriends = removedFriends;
			copy.newFriends = newFriends;
			copy.success = success;
			return copy;
		} /* function clone */
		
	}

}
